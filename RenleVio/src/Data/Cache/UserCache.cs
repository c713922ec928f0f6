/*
 * Keeps three user strings (raw cookies, the current cookie and the device token) in the injected
 * ISettings store, each under its own fixed key, so they outlast this object.
 */
using Plugin.Settings.Abstractions;

namespace RenleVio.Data.Cache
{
    public class UserCache
    {
        private readonly ISettings _settings;

        /// <summary>
        /// Changing any of these key strings orphans values already written under the old key.
        /// </summary>
        private const string RawCookiesKey = "rawCookies";
        private const string CookieKey = "cookie";
        private const string DeviceTokenKey = "deviceToken";
        
        public UserCache(ISettings settings)
        {
            _settings = settings;
        }
        
        public string RawCookies
        {
            // Reads return null until a value has been set, because null is passed as the default.
            get => _settings.GetValueOrDefault(RawCookiesKey, null);
            set => _settings.AddOrUpdateValue(RawCookiesKey, value);
        }
        
        public string Cookie
        {
            get => _settings.GetValueOrDefault(CookieKey, null);
            set => _settings.AddOrUpdateValue(CookieKey, value);
        }

        public string DeviceToken
        {
            get => _settings.GetValueOrDefault(DeviceTokenKey, null);
            set => _settings.AddOrUpdateValue(DeviceTokenKey, value);
        }
    }
}
