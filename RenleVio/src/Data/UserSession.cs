/*
 * Holds the driver's session state. The cold-start flag and the current city live only in memory,
 * while every other value is read from and written straight to ISettings on each access, so it
 * persists across restarts. Several properties are derived: Domain from the city, the language
 * code from the stored language, and the geolocation accuracy from whether the last visited URL is
 * a waiting-for-order page. Enum settings are stored as ints, and zero or a negative number counts
 * as unset and is replaced by a default.
 */
using RenleVio.Domain.Models;
using RenleVio.Presentation.Base.Controls;

using Plugin.Settings.Abstractions;

using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RenleVio.Data
{
    public class UserSession
    {
        private readonly ISettings _settings;
        public UserSession(ISettings settings)
        {
            _settings = settings;
        }

        public bool IsColdStart { get; set; } = true;

        public City CurrentCity { get; set; }

        /// <summary>
        /// Trims the city's domain. With no city or no domain it falls back to a fixed default
        /// host, so the value is never null.
        /// </summary>
        public string Domain => CurrentCity?.Domain?.Trim() ?? "driver-portal.example";

        public bool IsBackgroundUpdatesEnabled
        {
            get => _settings.GetValueOrDefault(Keys.IsBackgroundUpdatesEnabled, false);
            set => _settings.AddOrUpdateValue(Keys.IsBackgroundUpdatesEnabled, value);
        }

        public bool IsLocationPermissionGranted
        {
            get => _settings.GetValueOrDefault(Keys.IsLocationPermissionGranted, false);
            set => _settings.AddOrUpdateValue(Keys.IsLocationPermissionGranted, value);
        }

        private const double DefaultGeoLocationAccuracy = 100D;
        private const double WaitingOrderGeoLocationAccuracy = 500D;
        /// <summary>
        /// Chooses 500 when the last visited URL has a waitingorder or waitingorderapp segment, and
        /// 100 otherwise.
        /// </summary>
        public double DesiredAccuracy => IsLastVisitedUrlWaitingForOrder ? WaitingOrderGeoLocationAccuracy : DefaultGeoLocationAccuracy;

        public Language SelectedLang
        {
            get
            {
                int code = _settings.GetValueOrDefault(Keys.SelectedLanguageCode, 0);
                // Any positive stored int is cast without a check. For example, 0 (never set)
                // gives Russian, while a positive value outside the GetCode switch makes
                // SelectedLangCode throw.
                return code > 0 ? (Language)code : Language.Russian;
            }
            set => _settings.AddOrUpdateValue(Keys.SelectedLanguageCode, (int)value);
        }

        public string SelectedLangCode => SelectedLang.GetCode();

        public string LastVisitedUrl
        {
            get => _settings.GetValueOrDefault(Keys.LastVisitedUrl, null);
            set => _settings.AddOrUpdateValue(Keys.LastVisitedUrl, value);
        }

        public bool IsLastVisitedUrlLogin => IsContainsInPath("e/", LastVisitedUrl);

        public bool IsLastVisitedUrlWaitingForOrder => 
            IsContainsInPath("waitingorderapp/", LastVisitedUrl) ||
            IsContainsInPath("waitingorder/", LastVisitedUrl);

        private bool IsContainsInPath(string value, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            
            // A non-empty string that is not an absolute URI makes this constructor throw
            // UriFormatException.
            Uri uri = new Uri(url);

            return uri.Segments.Contains(value);
        }

        public WebViewTextZoom SelectedWebViewTextZoom
        {
            get
            {
                int zoom = _settings.GetValueOrDefault(Keys.SelectedFontSize, 0);
                return zoom > 0 ? (WebViewTextZoom)zoom : WebViewTextZoom.Medium;
            }
            set => _settings.AddOrUpdateValue(Keys.SelectedFontSize, (int)value);
        }

        public NewOrderNotificationType SelectedNewOrderNotificationType
        {
            get
            {
                int type = _settings.GetValueOrDefault(Keys.SelectedNewOrderNotificationType, 0);
                return type > 0 ? (NewOrderNotificationType)type : NewOrderNotificationType.OpenApp;
            }
            set => _settings.AddOrUpdateValue(Keys.SelectedNewOrderNotificationType, (int)value);
        }

        public bool IsPermissionRequested
        {
            get => _settings.GetValueOrDefault(Keys.IsPermissionRequested, false);
            set => _settings.AddOrUpdateValue(Keys.IsPermissionRequested, value);
        }

        public bool IsNavigating
        {
            get => _settings.GetValueOrDefault(Keys.IsNavigating, false);
            set => _settings.AddOrUpdateValue(Keys.IsNavigating, value);
        }
        
        private static class Keys
        {
            public const string IsLocationPermissionGranted = nameof(IsLocationPermissionGranted);
            public const string IsBackgroundUpdatesEnabled = nameof(IsBackgroundUpdatesEnabled);
            public const string SelectedLanguageCode = nameof(SelectedLanguageCode);
            /// <summary>
            /// Unlike the other keys, this one is not the property name. Renaming any key string
            /// loses the values already stored under it.
            /// </summary>
            public const string SelectedNewOrderNotificationType = "NewOrderNotificationType";
            public const string LastVisitedUrl = nameof(LastVisitedUrl);
            public const string SelectedFontSize = nameof(SelectedFontSize);
            public const string IsPermissionRequested = nameof(IsPermissionRequested);
            public const string IsNavigating = nameof(IsNavigating);
        }
    }

    public static class LanguageExtensions
    {
        /// <summary>
        /// Maps each supported language to the code sent in lang query parameters, with Ukrainian
        /// mapping to ua. Any other value throws.
        /// </summary>
        public static string GetCode(this Language language)
        {
            switch (language)
            {
                case Language.Azerbaijani:
                    return "az";
                case Language.Russian:
                    return "ru";
                case Language.English:
                    return "en";
                case Language.Ukrainian:
                    return "ua";
                default:
                    throw new ArgumentOutOfRangeException("Unknown Language:" + language);
            }
        }
    }
}
