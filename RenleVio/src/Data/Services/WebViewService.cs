/*
 * Turns the URIs built by WebViewUriBuilder into strings for the web view and adds no logic of its
 * own; the login, home and menu-item addresses differ only in which builder method is called.
 */
namespace RenleVio.Data.Services
{
    public class WebViewService
    {
        private readonly WebViewUriBuilder _webViewUriBuilder;

        public WebViewService(WebViewUriBuilder webViewUriBuilder)
        {
            _webViewUriBuilder = webViewUriBuilder;
        }

        public string GetLoginUrl(string domain, string lang = null)
        {
            return _webViewUriBuilder.GetLoginUri(domain, lang).ToString();
        }
        
        public string GetHomeUrl(string domain, string lang)
        {
            return _webViewUriBuilder.GetHomeUri(domain, lang).ToString();
        }
        
        public string GetMenuItemUrl(string domain, string path, string lang)
        {
            return _webViewUriBuilder.GetMenuItemUri(domain, path, lang).ToString();
        }
    }
}
