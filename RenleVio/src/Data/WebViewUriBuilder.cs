/*
 * Builds the https web-view addresses for login, the home page and menu items on a given domain
 * host, adding lang and a platform marker to the query.
 */
using System;

namespace RenleVio.Data
{
    public class WebViewUriBuilder
    {
        public Uri GetLoginUri(string domain, string lang = null)
        {
            UriBuilder uriBuilder = new UriBuilder("https", domain)
            {
                Path = "e/"
            };
            
            if (lang != null)
            {
                string query = "lang=" + lang;

                query += "&" + AddDeviceParameter();
            
                uriBuilder.Query = query;
            }
            
            return uriBuilder.Uri;
        }
        
        public Uri GetHomeUri(string domain, string lang)
        {
            UriBuilder uriBuilder = new UriBuilder("https", domain)
            {
                Path = "/workpage//mainapp/"
            };
            
            string query = "lang=" + lang;
            
            query += "&" + AddDeviceParameter();
            
            uriBuilder.Query = query;
            
            return uriBuilder.Uri;
        }
        
        public Uri GetMenuItemUri(string domain, string path, string lang)
        {
            return new Uri("https://" + domain + path + "&lang=" + lang);
        }

        private string AddDeviceParameter()
        {
            // Every platform other than iOS gets the Android marker.
            return Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS ? "iosapp=1" : "androapp=2";
        }
    }
}
