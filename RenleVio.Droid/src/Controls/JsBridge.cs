/*
 * Receives calls from page JavaScript and passes them to the renderer's HybridWebView element or
 * to an external app. It holds the renderer through a weak reference, so calls arriving after the
 * renderer has been collected do nothing.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Webkit;
using RenleVio.Presentation.Base.Controls;
using Java.Interop;
using Xamarin.Forms.Platform.Android;

namespace RenleVio.Droid.Controls
{
    public class JsBridge : Java.Lang.Object
    {
        private readonly WeakReference<HybridWebViewRenderer> _hybridWebViewRenderer;
        protected readonly Handler _handler;

        public JsBridge(HybridWebViewRenderer hybridRenderer)
        {
            _hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
            _handler = new Handler(Looper.MainLooper);
        }

        /// <summary>
        /// Exported as invokeAction; the data goes straight to the element's InvokeAction without
        /// switching threads.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            if (_hybridWebViewRenderer != null &&
                _hybridWebViewRenderer.TryGetTarget(out HybridWebViewRenderer hybridRenderer))
            {
                hybridRenderer.Element?.InvokeAction(data);
            }
        }

        [JavascriptInterface]
        [Export("openSystemBrowserCSharp")]
        public void OpenSystemBrowserCSharp(string data)
        {
            if (_hybridWebViewRenderer.TryGetTarget(out HybridWebViewRenderer hybridRenderer))
            {
                // WebView calls interface methods on a background thread, so opening the browser
                // is posted to the main looper.
                _handler.Post(() => OpenSystemBrowser(data));
            }
        }

        protected void OpenSystemBrowser(string url)
        {
            try
            {
                // ActionView hands the URL to whichever app handles it. Any parse or start failure
                // is swallowed, so an unopenable URL has no effect.
                var uri = Android.Net.Uri.Parse(url);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(uri);
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
            }
            catch (System.Exception) { }
        }
    }
}
