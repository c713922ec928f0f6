using Autofac;
using Android.Content;
using Splat;
using Android.Views.InputMethods;
using RenleVio.Domain.Services;
using RenleVio.Data.Network;
using ModernHttpClient;
using RenleVio.Data.Cache;
using RenleVio.Diagnostic;
using RenleVio.Droid.Events;
using RenleVio.Data.Injections;
using RenleVio.Domain.Injections;
using RenleVio.Domain.Messaging.Events;
using RenleVio.Infrastructure.Messaging.Events;
using RenleVio.Domain.Validations;
using RenleVio.Domain.Settings;
using MediatR;
using RenleVio.Data.Services;
using Android.Runtime;
using RenleVio.Droid.Services;
using RenleVio.Domain.Gateways;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RenleVio.Droid
{
	/// <summary>
	/// Registers the Android implementations of platform services on top of the shared
	/// registrations made by the base setup.
	/// </summary>
	public class Setup : AppSetup
	{
		protected override void RegisterDependencies(ContainerBuilder cb)
		{
			// Base registrations run first, so the platform types registered after them take
			// precedence for the same interfaces.
			base.RegisterDependencies(cb);

			cb.RegisterType<PlatformStuff>().As<IPlatformStuff>().SingleInstance();
			cb.RegisterType<CookieService>().As<ICookieService>().SingleInstance();
			cb.RegisterType<GeoLocationService>().As<IGeoLocationService>().SingleInstance();

			// Not marked SingleInstance, so each resolution gets a new settings object.
			cb.RegisterType<SettingsImplementation>().As<ISettings>();
		}
	}
}
