/*
 * Adds Android service implementations to the Autofac registrations made by AppSetup.
 */
using Autofac;
using Android.Content;
using Splat;
using ModernHttpClient;
using RenleVio.Data.Cache;
using RenleVio.Diagnostic;
using MediatR;
using RenleVio.Data.Services;
using Android.Runtime;
using RenleVio.Droid.Services;
using RenleVio.Domain.Gateways;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Net.Http;

namespace RenleVio.Droid
{
	public class Setup : AppSetup
	{
		protected override void RegisterDependencies(ContainerBuilder cb)
		{
			// Base registrations come first, and Autofac uses the last registration of a service,
			// so these override earlier ones.
			base.RegisterDependencies(cb);

			cb.RegisterType<PlatformStuff>().As<IPlatformStuff>().SingleInstance();
			cb.RegisterType<CookieService>().As<ICookieService>().SingleInstance();
			cb.RegisterType<GeoLocationService>().As<IGeoLocationService>().SingleInstance();
			// With no lifetime set, each resolve builds a new HttpClient over the native message
			// handler.
			cb.Register(c => new HttpClient(new NativeMessageHandler()));

			cb.RegisterType<SettingsImplementation>().As<ISettings>();
		}
	}
}
