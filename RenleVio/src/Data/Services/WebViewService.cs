using System;

namespace RenleVio.Data.Services
{
    /// <summary>
    /// Turns the builder's URIs into strings for the web view.
    /// </summary>
    public class WebViewService
    {
        private readonly WebViewUriBuilder _webViewUriBuilder;

        public WebViewService(WebViewUriBuilder webViewUriBuilder)
        {
            _webViewUriBuilder = webViewUriBuilder;
        }

        /// <summary>
        /// Without a language the login URL carries no query at all, not even the device flag.
        /// </summary>
        public string GetLoginUrl(string domain, string lang = null)
        {
            Uri uri = _webViewUriBuilder.GetLoginUri(domain, lang);
            
            return uri.ToString();
        }
        
        public string GetHomeUrl(string domain, string lang)
        {
            Uri uri = _webViewUriBuilder.GetHomeUri(domain, lang);
            
            return uri.ToString();
        }
        
        public string GetMenuItemUrl(string domain, string path, string lang)
        {
            Uri uri = _webViewUriBuilder.GetMenuItemUri(domain, path, lang);
            
            return uri.ToString();
        }
    }
}
