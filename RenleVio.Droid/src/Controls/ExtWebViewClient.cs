/*
 * Forwards WebView page-start and page-finish events to the owning HybridWebViewRenderer and
 * intercepts tel: links. When phone permission is granted, a tel: link places the call directly;
 * otherwise the dialer opens with the number filled in. Every other scheme returns false, so the
 * WebView loads it itself.
 */
using Android.Annotation;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Webkit;
using AppResources = RenleVio.Resx.AppResources;
using System;
using Autofac;
using RenleVio.Container;
using RenleVio.Presentation.Base.Controls;
using RenleVio.Utils;
using Android.Runtime;
using Plugin.Permissions;
using Microsoft.AppCenter.Crashes;

namespace RenleVio.Droid.Controls
{
    public class ExtWebViewClient : WebViewClient
    {
        private readonly EasyPermissions _easyPermissions;
        private HybridWebViewRenderer _renderer;

        protected ExtWebViewClient(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {   }

        /// <summary>
        /// EasyPermissions is resolved from a short-lived Autofac scope when the client is built
        /// and is kept for later tel: links.
        /// </summary>
        public ExtWebViewClient(HybridWebViewRenderer renderer)
        {
            _renderer = renderer;
            using (var scope = AppContainer.Container.BeginLifetimeScope())
            {
                _easyPermissions = scope.Resolve<EasyPermissions>();
            }
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            // The null-conditional skips the callback once Dispose has cleared the renderer
            // reference.
            _renderer?.OnStartLoading(new WebViewNavigatedEventArgs(url));
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            _renderer?.OnLoadingFinished(new WebViewNavigatedEventArgs(url));
        }

        /// <summary>
        /// Both overloads share PerformCallOrDial, so the newer request-based callback and the
        /// string-based one behave the same.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return PerformCallOrDial(request.Url);
        }

        [TargetApi(Value = (int)BuildVersionCodes.M)]
        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return PerformCallOrDial(Android.Net.Uri.Parse(url));
        }

        private bool PerformCallOrDial(Android.Net.Uri uri)
        {
            if (uri.Scheme == "tel")
            {
                // Inside this async void, exceptions are caught and reported to App Center,
                // because one escaping here would not reach any caller.
                async void action()
                {
                    try
                    {
                        // Granted permission selects ActionCall, which places the call
                        // immediately; a refusal selects ActionDial, which only shows the number
                        // in the dialer.
                        var intentAction = await _easyPermissions.CheckAndRequestPermission<PhonePermission>(
                            Plugin.Permissions.Abstractions.Permission.Phone,
                            AppResources.PhonePermissionRationalMessage)
                            ? Android.Content.Intent.ActionCall
                            : Android.Content.Intent.ActionDial;
                        var intent = new Android.Content.Intent(intentAction);
                        intent.SetData(uri);
                        Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
                    }
                    catch(Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }
                // The action is posted to the main looper, so the permission prompt and
                // StartActivity run on the UI thread while this callback returns at once.
                new Handler(Looper.MainLooper!).Post(action);
                // Returning true stops the WebView from trying to load the tel: URL as a page.
                return true;
            }
            // false lets the WebView handle navigation normally for every non-tel scheme.
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Clearing the renderer makes later page callbacks no-ops instead of reaching a
                // disposed renderer.
                _renderer = null;
            }
        }
    }
}
