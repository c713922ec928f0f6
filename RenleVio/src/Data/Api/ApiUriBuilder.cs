/*
 * Builds GET URIs for the driver API, all on the fixed https host, each with a path and a
 * hand-built query string that ApiClient sends. Values are interpolated as they are, and numbers
 * are formatted with the current culture, so commas can appear. ApiClient.FixUri later turns those
 * commas into dots.
 */
using Plugin.Geolocator.Abstractions;
using System;

namespace RenleVio.Data.Api
{
    public class ApiUriBuilder
    {
        public const string DefaultScheme = "https";
        public const string DefaultDomain = "driver-api.example";

        /// <summary>
        /// The cookie is optional. When it is null or empty only lang is sent, e.g. lang=en;
        /// otherwise &amp;cookie= and its value are appended.
        /// </summary>
        public Uri GetCitiesUri(string lang, string cookie = "")
        {
            var builder = new UriBuilder(DefaultScheme, DefaultDomain);
            builder.Path = "root//cities/";
            var query = $"lang={lang}";

            if (!string.IsNullOrEmpty(cookie))
                query += $"&cookie={cookie}";

            builder.Query = query;

            return builder.Uri;
        }

        public Uri GetMenuItemsUri(string domain, string cookie, string lang)
        {
            var builder = new UriBuilder(DefaultScheme, DefaultDomain);
            builder.Path = "workpage//menu/";
            var query = $"cookie={ cookie }";
            query += $"&lang=" + lang;

            builder.Query = query;

            return builder.Uri;
        }

        /// <summary>
        /// Encodes the fix in the path as latitude, longitude, accuracy, heading and Unix time, in
        /// that order, and the path ends with a double slash. Accuracy and heading are truncated to
        /// whole numbers, e.g. 12.9 becomes 12.
        /// </summary>
        public Uri GetSendPositionUri(string domain, Position position, string cookie)
        {
            var builder = new UriBuilder(DefaultScheme, DefaultDomain);
            builder.Path = "workpage//checkneworders/";
            builder.Path += $"{position.Latitude}/";
            builder.Path += $"{position.Longitude}/";                                            // 2- долгота
            builder.Path += $"{(int)position.Accuracy}/";                                        // 3- точность
            builder.Path += $"{(int)position.Heading}/";
            // Whole seconds since the Unix epoch, taken after converting the timestamp to UTC; a
            // timestamp 100.7 seconds after the epoch gives 100.
            var unixTime = (int)((position.Timestamp.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);  // время в формате unix
            builder.Path += $"{unixTime}//";

            var query = "drvapp=1";
            query += $"&cookie={cookie}";

            builder.Query = query;

            return builder.Uri;
        }

        /// <summary>
        /// The subscribe and unsubscribe URIs share the same query and differ only in the addtoken
        /// or deletetoken path.
        /// </summary>
        public Uri GetSubscriberForNotificationsUri(string domain, string cookie, string deviceToken, string type)
        {
            var builder = new UriBuilder(DefaultScheme, DefaultDomain);
            builder.Path = "resttokens//addtoken/";

            var query = "driver=1";
            query += $"&cookie={cookie}";
            query += $"&devicetoken={deviceToken}";
            query += $"&type=" + type;            

            builder.Query = query;

            return builder.Uri;
        }

        public Uri GetUnsubscribeFromNotificationsUri(string domain, string cookie, string deviceToken, string type)
        {
            var builder = new UriBuilder(DefaultScheme, DefaultDomain);
            builder.Path = "resttokens//deletetoken/";

            var query = "driver=1";
            query += $"&cookie={cookie}";
            query += $"&devicetoken={deviceToken}";
            query += $"&type=" + type;

            builder.Query = query;

            return builder.Uri;
        }
    }
}
