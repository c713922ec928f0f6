/*
 * Answers platform queries from shared code on Android: platform name, locale, orientation, screen
 * size in dp, app version, and overlay and background-location permissions. OpenApp opens a URL
 * with ActionView, pins links matched by IsGoogleMapsUrl and IsWazeUrl to their packages, and
 * turns cityguide: links into a route command. If no installed activity can handle the result, it
 * opens the store page for the matching app instead. Permission requests go through the current
 * activity cast to MainActivity.
 */
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using RenleVio.Data.Services;
using RenleVio.Helpers;
using Plugin.Permissions.Abstractions;
using System;
using System.Threading.Tasks;
using Application = Android.App.Application;
using AppResources = RenleVio.Resx.AppResources;

namespace RenleVio.Droid.Services
{
    public class PlatformStuff : IPlatformStuff
    {
        public string GetPlatformType()
        {
            return "android";
        }

        public string GetPlatformLanguageCode()
        {
            return Java.Util.Locale.Default.Language;
        }

        public string GetPlatformLocale()
        {
            // The Java locale prints as language_COUNTRY, so "en_US" becomes the tag "en-US".
            return $"{Java.Util.Locale.Default}".Replace("_", "-");
        }

        public DeviceOrientation GetCurrentOrientation()
        {
            var orientation = Application.Context.GetSystemService("window")
                .JavaCast<Android.Views.IWindowManager>()
                .DefaultDisplay.Rotation;

            // Rotation is measured from the display's natural orientation; a quarter turn (90 or
            // 270) counts as landscape, and 0 or 180 counts as portrait.
            return orientation == Android.Views.SurfaceOrientation.Rotation90 ||
                orientation == Android.Views.SurfaceOrientation.Rotation270
                ? DeviceOrientation.Landscape
                : DeviceOrientation.Portrait;
        }

        public ScreenSize GetSrceenSize()
        {
            var resources = Application.Context.Resources;
            var size = new ScreenSize();

            // Pixels divided by density give dp, truncated by the cast. For example, 1080 px at
            // density 2.625 is 411.43, which becomes 411.
            size.Width = (int)(resources.DisplayMetrics.WidthPixels / resources.DisplayMetrics.Density);
            size.Height = (int)(resources.DisplayMetrics.HeightPixels / resources.DisplayMetrics.Density);

            return size;
        }

        public void OpenApp(string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            // If parsing yields no Uri, nothing is started.
            if (uri == null)
            {
                return;
            }

            var intent = new Intent(Intent.ActionView, uri);

            // The checks are tried in order. A match only pins a package or swaps the intent; any
            // other URL keeps the plain ActionView intent.
            if (IsGoogleMapsUrl(uri))
            {
                intent.SetPackage("com.google.android.apps.maps");
            }
            else if (IsCityGuideUrl(uri))
            {
                // If the cityguide link has no usable route point, the plain ActionView intent on
                // the original URI is kept.
                var uriCityGuideIntent = BuildCityGuideIntent(url);
                if (uriCityGuideIntent != null)
                {
                    intent = uriCityGuideIntent;
                }
            }
            else if (IsWazeUrl(uri))
            {
                intent.SetPackage("com.waze");
            }

            var activities = Application.Context.PackageManager.QueryIntentActivities(intent, 0);
            // When no activity matches, the URI is replaced by the store page for the app its
            // scheme or host points to. An unrecognised URI keeps its value, and the intent is
            // rebuilt without a package either way.
            if (activities.Count == 0)
            {
                if (Is2gisUrl(uri))
                {
                    uri = Android.Net.Uri.Parse("market://details?id=ru.dublgis.dgismobile");
                }
                else if (IsGoogleMapsUrl(uri))
                {
                    uri = Android.Net.Uri.Parse("market://details?id=com.google.android.apps.maps");
                }
                else if (IsYandexUrl(uri))
                {
                    uri = Android.Net.Uri.Parse("market://details?id=ru.yandex.yandexnavi");
                }
                else if (IsCityGuideUrl(uri))
                {
                    uri = Android.Net.Uri.Parse("market://details?id=cityguide.probki.net");
                }
                else if (IsWazeUrl(uri))
                {
                    uri = Android.Net.Uri.Parse("market://details?id=com.waze");
                }

                intent = new Intent(Intent.ActionView, uri);
            }

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        public string GetVersion()
        {
            Context context = Application.Context;
            // Reads the VersionName from the app's own package info.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public Task<PermissionStatus> CheckAndroidOverlayPermission()
        {
            // The overlay permission is checked only on Android 10 (Q) and later; earlier versions
            // always report Granted.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {

                if (Android.Provider.Settings.CanDrawOverlays(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity))
                {
                    return Task.FromResult(PermissionStatus.Granted);
                }
                return Task.FromResult(PermissionStatus.Denied);
            }
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<PermissionStatus> RequestAndroidManageOverlayPermission()
        {
            return (Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as MainActivity).RequestSystemAlertPermission();
        }

        [AndroidX.Annotations.RequiresApiAttribute(Value = (int)BuildVersionCodes.Q)]
        public Task<PermissionStatus> RequestAndroidBackgroundLocationPermission()
        {
            return (Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as MainActivity).RequestBackgroundLocationPermission();
        }

        private Intent BuildCityGuideIntent(string url)
        {
            var uri = new System.Uri(url);

            // The route point comes from the URL's "finish" query value; a missing or empty value
            // yields null, and the caller then keeps the plain intent.
            if (!uri.ParseQueryString().TryGetValue("finish", out string cityguideRoutePointsQuery))
            {
                return null;
            }

            if (string.IsNullOrEmpty(cityguideRoutePointsQuery))
            {
                return null;
            }

            string[] cityguideRoutePoints = cityguideRoutePointsQuery.Split(',');

            // Exactly two comma-separated parts are required. For example, "55.75,37.61" gives the
            // text "cgcmd setroute 1 55.75 37.61", while one part or three parts yield null.
            if (cityguideRoutePoints.Length != 2)
            {
                return null;
            }

            var latitude = cityguideRoutePoints[0];
            var longitude = cityguideRoutePoints[1];

            var cityguideIntent = new Intent(Intent.ActionSend);
            cityguideIntent.SetType("vnd.android.cursor.item/vnd.net.probki.cityguide.cmd");
            cityguideIntent.SetPackage("cityguide.probki.net");
            cityguideIntent.PutExtra(Intent.ExtraText, $"cgcmd setroute 1 {latitude} {longitude}");

            return cityguideIntent;
        }

        private bool Is2gisUrl(Android.Net.Uri uri)
        {
            return uri.Scheme == "dgis";
        }

        private bool IsGoogleMapsUrl(Android.Net.Uri uri)
        {
            // The authority must match exactly, so a "google.com" or "maps.google.com" host is not
            // treated as a maps link.
            return uri.Scheme == "https" && uri.Authority == "www.google.com";
        }

        private bool IsYandexUrl(Android.Net.Uri uri)
        {
            return uri.Scheme == "yandexnavi";
        }

        private bool IsCityGuideUrl(Android.Net.Uri uri)
        {
            return uri.Scheme == "cityguide";
        }

        private bool IsWazeUrl(Android.Net.Uri uri)
        {
            return uri.Scheme == "https" && uri.Authority == "waze.com";
        }

        public bool IsAtLeastAndroidR(){
            // R is API 30.
            return Build.VERSION.SdkInt >= BuildVersionCodes.R;
        }
    }
}
