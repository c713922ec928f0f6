/*
 * Starts and stops the GeoService Android service through the current activity. Both calls build
 * the same explicit intent, so a stop reaches the service a start launched.
 */
using Android.Content;
using RenleVio.Domain.Gateways;
using MediatR;
using Plugin.CurrentActivity;

namespace RenleVio.Droid.Services
{
	public class GeoLocationService : IGeoLocationService
	{
		public void StartListiningForUpdates()
		{
			var currentActivity = CrossCurrentActivity.Current.Activity;
			var intent = new Intent(currentActivity, typeof(GeoService));
			currentActivity.StartService(intent);
		}

		public void StopListiningForUpdates()
		{
			var currentActivity = CrossCurrentActivity.Current.Activity;
			var intent = new Intent(currentActivity, typeof(GeoService));
			currentActivity.StopService(intent);
		}
	}
}
