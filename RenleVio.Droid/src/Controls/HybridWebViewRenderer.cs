/*
 * Renders HybridWebView as a native Android WebView. The WebView is created once with JavaScript,
 * DOM storage and geolocation enabled and a transparent background. ExtWebViewClient reports page
 * start and finish, GeoWebChromeClient reports progress and handles permissions and photo uploads,
 * and a JsBridge is registered under "jsBridge". The element's EvaluateScript, Reload and LoadUrl
 * events drive the WebView, while the clients call back into OnStartLoading, OnLoadingFinished and
 * OnProgressChanged, which forward to the element. After every finished page, two JavaScript
 * wrapper functions are injected so page script can call into C# through the bridge.
 */
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using System;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Graphics;
using AndroidColor = Android.Graphics.Color;
using RenleVio.Presentation.Base.Controls;
using RenleVio.Droid.Controls;

[assembly: Xamarin.Forms.ExportRenderer(typeof(HybridWebView), typeof(HybridWebViewRenderer))]
namespace RenleVio.Droid.Controls
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, WebView>
    {
        /// <summary>
        /// The injected wrapper functions call jsBridge.invokeAction and
        /// jsBridge.openSystemBrowserCSharp, so this name must match the prefix they use.
        /// </summary>
        public const string AndroidJsInterfaceName = "jsBridge";
        private ExtWebViewClient _webViewClient;
        private GeoWebChromeClient _webChromeClient;
        /// <summary>
        /// Set on the first Dispose call so cleanup and unsubscription run only once.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Page script calls invokeCSharpOpenApp(data), which passes the data to
        /// JsBridge.InvokeAction.
        /// </summary>
        private const string JavaScriptFunction = "function invokeCSharpOpenApp(data){jsBridge.invokeAction(data);}";
        private readonly string OpenSystemBrowserFunction = "function openSystemBrowserCSharp(data){jsBridge.openSystemBrowserCSharp(data);}";

        public HybridWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            // The native WebView is built only when none exists yet; later element changes reuse
            // it and only rebind events and the bridge.
            if (Control == null)
            {
                _webViewClient = new ExtWebViewClient(this);

                var webView = new WebView(Context)
                {
                    LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
                };

                webView.SetBackgroundColor(AndroidColor.Transparent);
                webView.SetWebViewClient(_webViewClient);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.Settings.SetGeolocationEnabled(true);
                webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
                webView.Settings.SetPluginState(WebSettings.PluginState.On);
                // 100 means no scaling at first; the element's TextZoom replaces this value once
                // an element is bound.
                webView.Settings.TextZoom = 100;

                // MediaPlaybackRequiresUserGesture appeared in API 17. "> JellyBean" (16) means 17
                // or later, so media can start without a tap on those versions.
                if (Build.VERSION.SdkInt > BuildVersionCodes.JellyBean)
                {
                    webView.Settings.MediaPlaybackRequiresUserGesture = false;
                }

                _webChromeClient = new GeoWebChromeClient();
                // The back-reference lets the chrome client deliver progress events to this
                // renderer.
                _webChromeClient.SetRenderer(this);
                webView.SetWebChromeClient(_webChromeClient);

                SetNativeControl(webView);
            }

            // The old element's bridge registration, cleanup and event handlers are removed, so it
            // no longer drives this WebView.
            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface(AndroidJsInterfaceName);
                var hybridWebView = e.OldElement;
                hybridWebView.Cleanup();
                hybridWebView.EvaluateScriptEvent -= Element_EvaluateScriptEvent;
                hybridWebView.ReloadEvent -= Reload;
                hybridWebView.LoadUrlEvent -= LoadUrl;
            }

            if (e.NewElement != null)
            {
                var hybridWebView = e.NewElement;
                hybridWebView.EvaluateScriptEvent += Element_EvaluateScriptEvent;
                hybridWebView.ReloadEvent += Reload;
                hybridWebView.LoadUrlEvent += LoadUrl;

                Control.Settings.TextZoom = hybridWebView.TextZoom;
                // A new JsBridge is added per element; it holds this renderer only through a weak
                // reference.
                Control.AddJavascriptInterface(new JsBridge(this), AndroidJsInterfaceName);
                // By this point base.OnElementChanged has set Element to the new element, so its
                // Uri is loaded right after binding.
                Control.LoadUrl(Element.Uri);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (sender is HybridWebView hybridWebView)
            {
                var webView = this.Control;
                if (webView != null)
                {
                    // Only TextZoom and Uri are mirrored; a changed Uri starts a new load.
                    if (e.PropertyName == HybridWebView.TextZoomProperty.PropertyName)
                    {
                        webView.Settings.TextZoom = hybridWebView.TextZoom;
                    }
                    else
                    if (e.PropertyName == HybridWebView.UriProperty.PropertyName)
                    {
                        webView.LoadUrl(hybridWebView.Uri);
                    }
                }
            }
        }

        internal void OnStartLoading(WebViewNavigatedEventArgs args)
        {
            Element?.OnLoadingStarted(args);
        }

        internal void OnLoadingFinished(WebViewNavigatedEventArgs args)
        {
            Element?.OnLoadingFinished(args);
            // The helpers are injected after every finished load, because a new page no longer has
            // the functions defined for the previous one.
            InjectJs(JavaScriptFunction);
            InjectJs(OpenSystemBrowserFunction);
        }

        internal void OnProgressChanged(WebViewProgressEventArgs args)
        {
            Element?.OnProgressChanged(args);
        }

        private void Element_EvaluateScriptEvent(object sender, JavaScriptEventArgs e)
        {
            // A null argument or null script ends in InjectJs's empty-script check and does
            // nothing.
            InjectJs(e?.Script);
        }

        private void LoadUrl(object sender, LoadUrlEventArgs args)
        {
            var url = args?.Url;
            // A null or empty URL is ignored, so the current page stays loaded.
            if (!string.IsNullOrEmpty(url))
            {
                Control?.LoadUrl(url);
            }
        }

        private void Reload(object sender, EventArgs args)
        {
            Control?.Reload();
        }

        private void InjectJs(string script)
        {
            if (Control == null || string.IsNullOrEmpty(script))
            {
                return;
            }

            try
            {
                // EvaluateJavascript exists from API 19 and runs here with a null result callback.
                // Older versions run the script by loading it as a javascript: URL.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                {
                    Control.EvaluateJavascript(script, null);
                }
                else
                {
                    Control.LoadUrl("javascript:" + script);
                }
            }
            catch (ObjectDisposedException ex)
            {
                // If the native view has already been disposed, the failure is reported to App
                // Center instead of being thrown to the caller.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            _isDisposed = true;

            // Teardown runs only on an explicit dispose with a bound element. It stops loading,
            // cleans up the element, unsubscribes, and disposes both clients so they drop their
            // renderer references.
            if (disposing && Element != null)
            {
                Control?.StopLoading();
                Element.Cleanup();
                Element.EvaluateScriptEvent -= Element_EvaluateScriptEvent;
                Element.ReloadEvent -= Reload;
                Element.LoadUrlEvent -= LoadUrl;

                _webViewClient?.Dispose();
                _webChromeClient?.Dispose();
            }

            // The base dispose runs last, after the element and clients have been released.
            base.Dispose(disposing);
        }
    }
}
