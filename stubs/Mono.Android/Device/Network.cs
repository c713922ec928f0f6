// Part of the Android host stand-in: the device's network. Host names reach this machine only
// through the hosts setting; cookies come from and go to the web view's CookieManager.

using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Webkit;

namespace DeviceHost
{
    /// <summary>
    /// The device's HTTP stack, shared by its web views and the app's HTTP client.
    /// </summary>
    public static class Network
    {
        private static readonly HttpMessageInvoker Client = new HttpMessageInvoker(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            UseCookies = false
        });

        private static int _inFlight;

        internal static bool Busy => _inFlight > 0;

        /// <summary>
        /// Sends the request to the address the device resolves its host to; a host the settings
        /// don't name fails as an unresolved name.
        /// </summary>
        public static async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref _inFlight);
            try
            {
                var address = request.RequestUri;
                var target = Device.Current.Settings.Resolve(address)
                    ?? throw new HttpRequestException("net::ERR_NAME_NOT_RESOLVED (" + address.Host + ")");
                request.RequestUri = target;
                request.Headers.Host = address.Authority;
                var cookies = CookieManager.Instance.GetCookie(address.AbsoluteUri);
                if (cookies != null)
                {
                    request.Headers.Add("Cookie", cookies);
                }

                var response = await Client.SendAsync(request, cancellationToken);
                if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
                {
                    foreach (var setCookie in setCookies)
                    {
                        CookieManager.Instance.SetCookie(address.AbsoluteUri, setCookie);
                    }
                }

                request.RequestUri = address;
                return response;
            }
            finally
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }

        /// <summary>
        /// Fetches a page as a browser does, following redirects; a failure gives an empty page
        /// with the error.
        /// </summary>
        internal static async Task<(string Url, string Body, string Error)> FetchPageAsync(string url)
        {
            var address = new Uri(url);
            try
            {
                for (var hops = 0; hops < 10; hops++)
                {
                    using (var response = await SendAsync(new HttpRequestMessage(HttpMethod.Get, address), CancellationToken.None))
                    {
                        if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null)
                        {
                            address = new Uri(address, response.Headers.Location);
                            url = address.AbsoluteUri;
                            continue;
                        }

                        return (url, await response.Content.ReadAsStringAsync(), null);
                    }
                }

                return (url, string.Empty, "net::ERR_TOO_MANY_REDIRECTS");
            }
            catch (Exception e)
            {
                return (url, string.Empty, e.Message);
            }
        }
    }
}
