// Stand-in for Android.Webkit of Mono.Android: a web view that fetches pages through the device's
// network and calls the app's clients as Android does, and the cookie store it shares with the
// device's HTTP stack. Pages are not rendered and their scripts do not run.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using DeviceHost;
using Newtonsoft.Json;

namespace Android.Webkit
{
    public interface IValueCallback : IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState
        {
            On
        }

        public bool JavaScriptEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }

        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;

        public int TextZoom { get; set; } = 100;

        public void SetGeolocationEnabled(bool flag)
        {
        }

        public void SetPluginState(PluginState state)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
#pragma warning disable CS0612
            return ShouldOverrideUrlLoading(view, request.Url.ToString());
#pragma warning restore CS0612
        }

        [Obsolete]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
    }

    public static class GeolocationPermissions
    {
        public interface ICallback : IJavaObject
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class PermissionRequest : Java.Lang.Object
    {
        public string[] GetResources()
        {
            return new string[0];
        }

        public void Grant(string[] resources)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient()
        {
        }

        protected WebChromeClient(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }

        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
        }

        public virtual void OnPermissionRequest(PermissionRequest request)
        {
        }

        /// <summary>
        /// Without an override the page's file input gets no answer.
        /// </summary>
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
        {
            return false;
        }

        public class FileChooserParams : Java.Lang.Object
        {
        }
    }

    /// <summary>
    /// Loads pages through the device's network (its hosts and cookies, redirects followed) and
    /// reports each load to its clients on the main thread.
    /// </summary>
    public class WebView : Android.Views.ViewGroup
    {
        private readonly Dictionary<string, Java.Lang.Object> _interfaces = new Dictionary<string, Java.Lang.Object>();
        private WebViewClient _client = new WebViewClient();
        private WebChromeClient _chromeClient = new WebChromeClient();
        private int _loadId;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public string Title { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            _client = client;
        }

        public void SetWebChromeClient(WebChromeClient client)
        {
            _chromeClient = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            _interfaces[interfaceName] = obj;
        }

        public void RemoveJavascriptInterface(string interfaceName)
        {
            _interfaces.Remove(interfaceName);
        }

        /// <summary>
        /// Scripts don't run here; the device prints each one the app hands the page.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            Device.Current.Print("web", "script " + script);
        }

        public void StopLoading()
        {
            _loadId++;
        }

        public void Reload()
        {
            if (Url != null)
            {
                LoadUrl(Url);
            }
        }

        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:"))
            {
                EvaluateJavascript(url.Substring("javascript:".Length), null);
                return;
            }

            var loadId = ++_loadId;
            Url = url;
            Title = null;
            Device.Current.Print("web", "started " + url);
            _client.OnPageStarted(this, url, null);
            ReportProgress(10);
            Task.Run(async () =>
            {
                var page = await Network.FetchPageAsync(url);
                Device.Current.Post(() =>
                {
                    if (loadId != _loadId)
                    {
                        return;
                    }

                    Url = page.Url;
                    Title = Regex.Match(page.Body, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value;
                    if (page.Error != null)
                    {
                        Device.Current.Print("web", "error " + page.Url + " " + page.Error);
                    }

                    ReportProgress(100);
                    Device.Current.Print("web", "finished " + page.Url + " \"" + Title + "\"");
                    _client.OnPageFinished(this, page.Url);
                });
            });
        }

        /// <summary>
        /// The driver follows a link on the page: the client may take it over, else it loads here.
        /// </summary>
        internal void FollowLink(string url)
        {
            var uri = Android.Net.Uri.Parse(url);
#pragma warning disable CS0612
            var overridden = (int)Android.OS.Build.VERSION.SdkInt >= 24
                ? _client.ShouldOverrideUrlLoading(this, new WebResourceRequest(uri))
                : _client.ShouldOverrideUrlLoading(this, url);
#pragma warning restore CS0612
            if (!overridden)
            {
                LoadUrl(url);
            }
        }

        /// <summary>
        /// The driver taps the page's file input; the answer is printed as the page receives it.
        /// </summary>
        internal void ChooseFile()
        {
            var callback = new PrintingValueCallback();
            if (!_chromeClient.OnShowFileChooser(this, callback, new WebChromeClient.FileChooserParams()))
            {
                Device.Current.Print("web", "upload not handled");
            }
        }

        internal Java.Lang.Object GetJavascriptInterface(string name)
        {
            return _interfaces.TryGetValue(name, out var obj) ? obj : null;
        }

        private void ReportProgress(int progress)
        {
            Device.Current.Print("web", "progress " + progress);
            _chromeClient.OnProgressChanged(this, progress);
        }

        private class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
        {
            public WebResourceRequest(Android.Net.Uri url)
            {
                Url = url;
            }

            public Android.Net.Uri Url { get; }
        }

        private class PrintingValueCallback : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value)
            {
                Device.Current.Print("web", "upload answered " + (value?.ToString() ?? "null"));
            }
        }
    }

    public class CookieSyncManager : Java.Lang.Object
    {
        public static CookieSyncManager Instance { get; private set; }

        public static CookieSyncManager CreateInstance(Context context)
        {
            return Instance = new CookieSyncManager();
        }

        public void StartSync()
        {
        }

        public void StopSync()
        {
        }

        public void Sync()
        {
            CookieManager.Instance.Flush();
        }
    }

    /// <summary>
    /// Cookies per host, as a browser keeps them; written to the data folder by Flush.
    /// </summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, Dictionary<string, string>> _cookies;

        private CookieManager(Dictionary<string, Dictionary<string, string>> cookies)
        {
            _cookies = cookies;
        }

        public static CookieManager Instance => Device.Current.CookieManager;

        private static string StorePath => Path.Combine(Device.Current.Settings.DataFolder, "cookies.json");

        /// <summary>
        /// The store as the last Flush left it in the data folder.
        /// </summary>
        internal static CookieManager Load()
        {
            return new CookieManager(File.Exists(StorePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(StorePath))
                : new Dictionary<string, Dictionary<string, string>>());
        }

        /// <summary>
        /// The cookies for an address or a bare host name, as "name=value; name2=value2", or null.
        /// </summary>
        public string GetCookie(string url)
        {
            lock (_cookies)
            {
                return _cookies.TryGetValue(GetHost(url), out var cookies) && cookies.Count > 0
                    ? string.Join("; ", cookies.Select(cookie => cookie.Key + "=" + cookie.Value))
                    : null;
            }
        }

        public void SetCookie(string url, string value)
        {
            var parts = value.Split(';');
            var pair = parts[0].Split(new[] { '=' }, 2);
            var name = pair[0].Trim();
            if (name.Length == 0)
            {
                return;
            }

            var expired = parts.Skip(1).Select(part => part.Trim().ToLowerInvariant())
                .Any(part => part == "max-age=0" || part.StartsWith("expires=thu, 01 jan 1970"));
            lock (_cookies)
            {
                var host = GetHost(url);
                if (!_cookies.TryGetValue(host, out var cookies))
                {
                    _cookies[host] = cookies = new Dictionary<string, string>();
                }

                if (expired)
                {
                    cookies.Remove(name);
                }
                else
                {
                    cookies[name] = pair.Length > 1 ? pair[1].Trim() : string.Empty;
                }
            }
        }

        public void SetCookie(string url, string value, IValueCallback callback)
        {
            SetCookie(url, value);
            Device.Current.Post(() => callback?.OnReceiveValue(new Java.Lang.Boolean(true)));
        }

        public void RemoveAllCookie()
        {
            lock (_cookies)
            {
                _cookies.Clear();
            }
        }

        public void RemoveAllCookies(IValueCallback callback)
        {
            RemoveAllCookie();
            Device.Current.Post(() => callback?.OnReceiveValue(new Java.Lang.Boolean(true)));
        }

        public void Flush()
        {
            lock (_cookies)
            {
                File.WriteAllText(StorePath, JsonConvert.SerializeObject(_cookies));
            }
        }

        private static string GetHost(string url)
        {
            return url.Contains("://") ? new Uri(url).Host : url.Split('/')[0];
        }
    }
}
