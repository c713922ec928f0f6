/*
 * Wraps HTTP GET calls to the driver API. Each public method asks ApiUriBuilder for a URI and
 * sends it through GetStringAsync. It then either returns the raw body or deserializes a JSON
 * object and takes one list from it. GetStringAsync first rewrites the URI with FixUri, then
 * decodes the body as UTF-8.
 */
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RenleVio.Data.Api
{
    public class ApiClient
    {
        private readonly HttpClient _httpClient;
        private readonly ApiUriBuilder _uriBuilder;

        public ApiClient(HttpClient httpClient, ApiUriBuilder apiUriBuilder)
        {
            _httpClient = httpClient;
            // Sets the timeout on the injected client, so it applies to every request that
            // instance sends. It must be set before that client sends its first request.
            _httpClient.Timeout = TimeSpan.FromSeconds(10.0);
            _uriBuilder = apiUriBuilder;
        }

        public async Task<List<Domain.Models.City>> GetCitiesAsync(string lang)
        {
            var uri = _uriBuilder.GetCitiesUri(lang);
            var json = await GetStringAsync(uri);

            var raw = JsonConvert.DeserializeObject<Dictionary<string, List<Domain.Models.City>>>(json);

            // The body must be a JSON object with a "Cities" key; if the key is missing, the
            // dictionary indexer throws KeyNotFoundException.
            return raw["Cities"];
        }

        public async Task<string> SendPositionAsync(string domain, Position position, string cookie, CancellationToken? token = null)
        {
            var uri = _uriBuilder.GetSendPositionUri(domain, position, cookie);

            return await GetStringAsync(uri, token);
        }

        public async Task<IList<Domain.Models.MenuItem>> GetMenuItemsAsync(string domain, string cookie, string lang)
        {
            var uri = _uriBuilder.GetMenuItemsUri(domain, cookie, lang);
            var json = await GetStringAsync(uri);

            var raw = JsonConvert.DeserializeObject<Dictionary<string, List<Domain.Models.MenuItem>>>(json);

            return raw["Menu"];
        }

        public async Task<string> SubscribeForNotificationsAsync(string domain, string deviceToken, string cookie, string type)
        {
            var uri = _uriBuilder.GetSubscriberForNotificationsUri(domain, cookie, deviceToken, type);

            return await GetStringAsync(uri);
        }

        public async Task<string> UnsubscribeFromNotificationsAsync(string domain, string deviceToken, string cookie, string type)
        {
            var uri = _uriBuilder.GetUnsubscribeFromNotificationsUri(domain, cookie, deviceToken, type);

            return await GetStringAsync(uri);
        }

        public async Task<string> GetStringAsync(Uri uri, CancellationToken? token = null)
        {
            try
            {
                uri = FixUri(uri);

                HttpResponseMessage webResponse = null;

                // With a token, the call completes once headers arrive and the token can cancel
                // it; the body is then read in full below.
                if (token.HasValue)
                    webResponse = await _httpClient.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token.Value);
                else
                    webResponse = await _httpClient.GetAsync(uri);

                var bytes = await webResponse.Content.ReadAsByteArrayAsync();
                return Encoding.GetEncoding("utf-8").GetString(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Turns every comma into a dot and every "&amp;&amp;" into "&amp;" across the whole URI.
        /// For example, a culture-formatted latitude 40,41 becomes 40.41.
        /// </summary>
        private Uri FixUri(Uri uri)
        {
            return new Uri(uri.AbsoluteUri.Replace(",", ".").Replace("&&", "&"));
        }
    }
}
