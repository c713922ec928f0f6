using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Settings.Abstractions;
using RenleVio.Data;
using RenleVio.Data.Api;
using RenleVio.Data.Cache;
using RenleVio.Data.Services;
using RenleVio.Domain.Models;
using RenleVio.Droid.Services;
using RenleVio.Helpers;
using RenleVio.Presentation.Base.Controls;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// The session's fallbacks and address rules, the API client's parsing and addresses, the menu
    /// and city caches, and reading the portal cookie.
    /// </summary>
    [Collection(InProcess.Name)]
    public class DataTests
    {
        private readonly MemorySettings _settings = new MemorySettings();

        [Fact]
        public void UserSession_FallsBackWhenNothingValidIsStored()
        {
            var session = new UserSession(_settings);
            _settings.AddOrUpdateValue("SelectedFontSize", -3);

            Assert.Equal(Language.Russian, session.SelectedLang);
            Assert.Equal("ru", session.SelectedLangCode);
            Assert.Equal(WebViewTextZoom.Medium, session.SelectedWebViewTextZoom);
            Assert.Equal(NewOrderNotificationType.OpenApp, session.SelectedNewOrderNotificationType);
            Assert.Equal("driver-portal.example", session.Domain);

            session.SelectedLang = Language.Ukrainian;
            session.CurrentCity = new City { Domain = " odesa.driver-portal.example " };
            Assert.Equal("ua", session.SelectedLangCode);
            Assert.Equal("odesa.driver-portal.example", session.Domain);
        }

        [Fact]
        public void UserSession_TellsLoginAndWaitingPagesByPathSegment()
        {
            var session = new UserSession(_settings)
            {
                LastVisitedUrl = "https://kyiv.driver-portal.example/e/?lang=ru&androapp=2"
            };
            Assert.True(session.IsLastVisitedUrlLogin);
            Assert.Equal(100, session.DesiredAccuracy);

            session.LastVisitedUrl = "https://kyiv.driver-portal.example/workpage//waitingorder/?lang=ru";
            Assert.False(session.IsLastVisitedUrlLogin);
            Assert.Equal(500, session.DesiredAccuracy);

            session.LastVisitedUrl = "https://kyiv.driver-portal.example/workpage//mainapp/?page=e/";
            Assert.False(session.IsLastVisitedUrlLogin);
        }

        [Fact]
        public void Addresses_OfApiAndWebView()
        {
            Xamarin.Forms.Forms.Init(null, null);
            var api = new ApiUriBuilder();
            var webView = new WebViewService(new WebViewUriBuilder());

            Assert.Equal("https://driver-api.example/root//cities/?lang=ua", api.GetCitiesUri("ua").AbsoluteUri);
            Assert.Equal("https://driver-api.example/workpage//menu/?cookie=c1&lang=en", api.GetMenuItemsUri("d", "c1", "en").AbsoluteUri);
            Assert.Equal("https://driver-api.example/resttokens//addtoken/?driver=1&cookie=c1&devicetoken=t1&type=1",
                api.GetSubscriberForNotificationsUri("d", "c1", "t1", "1").AbsoluteUri);
            Assert.Equal("https://driver-api.example/resttokens//deletetoken/?driver=1&cookie=c1&devicetoken=t1&type=1",
                api.GetUnsubscribeFromNotificationsUri("d", "c1", "t1", "1").AbsoluteUri);
            Assert.Equal("https://kyiv.example/e/?lang=ru&androapp=2", webView.GetLoginUrl("kyiv.example", "ru"));
            Assert.Equal("https://kyiv.example/e/", webView.GetLoginUrl("kyiv.example"));
            Assert.Equal("https://kyiv.example/workpage//mainapp/?lang=ru&androapp=2", webView.GetHomeUrl("kyiv.example", "ru"));
            Assert.Equal("https://kyiv.example/workpage//balance/?view=1&lang=en",
                webView.GetMenuItemUrl("kyiv.example", "/workpage//balance/?view=1", "en"));
        }

        [Fact]
        public async Task ApiClient_SendsPositionWithDotsWhateverTheCulture()
        {
            var server = new FakeServer(uri => "Заказ 7");
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("uk-UA");
            try
            {
                var order = await new ApiClient(new HttpClient(server), new ApiUriBuilder()).SendPositionAsync("d",
                    new Position { Latitude = 50.45, Longitude = 30.52, Accuracy = 12.9, Heading = 90.5, Timestamp = DateTimeOffset.FromUnixTimeSeconds(86400) },
                    "c1");

                Assert.Equal("Заказ 7", order);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal("https://driver-api.example/workpage//checkneworders/50.45/30.52/12/90/86400//?drvapp=1&cookie=c1",
                server.Requests.Single().AbsoluteUri);
        }

        [Fact]
        public async Task ApiClient_ReadsCitiesAndMenuUnderTheirKeys()
        {
            var client = new ApiClient(new HttpClient(new FakeServer(uri => uri.AbsolutePath.Contains("cities")
                ? "{\"Cities\":[{\"id\":2,\"name\":\"Одесса\",\"domain\":\"odesa.driver-portal.example\",\"center_lat\":46.48}]}"
                : "{\"Menu\":[{\"name\":\"Баланс\",\"link\":\"/workpage//balance/?view=1\"}]}")), new ApiUriBuilder());

            var city = (await client.GetCitiesAsync("ru")).Single();
            var item = (await client.GetMenuItemsAsync("d", "c1", "ru")).Single();

            Assert.Equal((2, "Одесса", "odesa.driver-portal.example", 46.48), (city.Id, city.Name, city.Domain, city.CenterLatitude));
            Assert.Equal(("Баланс", "/workpage//balance/?view=1"), (item.Name, item.Link));
            var wrongKey = new ApiClient(new HttpClient(new FakeServer(uri => "{\"Items\":[]}")), new ApiUriBuilder());
            await Assert.ThrowsAsync<KeyNotFoundException>(() => wrongKey.GetMenuItemsAsync("d", "c1", "ru"));
        }

        [Fact]
        public async Task MenuService_KeepsMenuForSameCookieAndFetchesAnewForAnother()
        {
            InProcess.UseDataFolder();
            var server = new FakeServer(uri => "{\"Menu\":[{\"name\":\"Баланс\",\"link\":\"/b/?v=1\"}]}");
            var service = new MenuService(new ApiClient(new HttpClient(server), new ApiUriBuilder()), new UserCache(_settings));

            await service.GetMenuItems("d", "c1", "ru");
            await service.GetMenuItems("d", "c1", "ru");
            Assert.True(await service.IsMenuItemsPersisted());
            await service.GetMenuItems("d", "c2", "ru");

            Assert.Equal(new[] { "c1", "c2" }, server.Requests.Select(uri => uri.ParseQueryString()["cookie"]));
        }

        [Fact]
        public async Task CityService_KeepsCitiesApartByLanguage()
        {
            InProcess.UseDataFolder();
            var server = new FakeServer(uri => "{\"Cities\":[{\"id\":1,\"name\":\"Киев\"}]}");
            var service = new CityService(new ApiClient(new HttpClient(server), new ApiUriBuilder()));

            await service.GetCitiesAsync("ru");
            await service.GetCitiesAsync("en");
            await service.GetCitiesAsync("ru");

            Assert.Equal(new[] { "ru", "en" }, server.Requests.Select(uri => uri.ParseQueryString()["lang"]));
        }

        [Fact]
        public async Task CookieService_ReadsPortalCookieWholeWhenItsValueHoldsEquals()
        {
            await using (var phone = await Phone.StartAsync(serverUp: false))
            {
                var device = phone.CreateDevice(new StringWriter());
                var cookies = new CookieService();
                device.Run(() => cookies.SetCookie("kyiv.driver-portal.example", "lang=ru; drvcookie=YWJjZA=="));
                device.Input("quit");

                Assert.Equal("YWJjZA==", cookies.GetCookie("kyiv.driver-portal.example"));
            }
        }

        [Fact]
        public void ParseQueryString_ReadsRawValuesAndRefusesRepeatedNames()
        {
            var query = new Uri("https://h/maps/?finish=50.4,30.5&to=a%20b#x=1").ParseQueryString();

            Assert.Equal(new Dictionary<string, string> { ["finish"] = "50.4,30.5", ["to"] = "a%20b" }, query);
            Assert.Throws<ArgumentException>(() => new Uri("https://h/?a=1&a=2").ParseQueryString());
        }

        private sealed class FakeServer : HttpMessageHandler
        {
            private readonly Func<Uri, string> _answer;

            public FakeServer(Func<Uri, string> answer)
            {
                _answer = answer;
            }

            public List<Uri> Requests { get; } = new List<Uri>();

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests.Add(request.RequestUri);
                return Task.FromResult(new HttpResponseMessage { Content = new StringContent(_answer(request.RequestUri)) });
            }
        }

        private sealed class MemorySettings : ISettings
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => (bool)_values.GetValueOrDefault(key, defaultValue);

            public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => (int)_values.GetValueOrDefault(key, defaultValue);

            public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => (string)_values.GetValueOrDefault(key, defaultValue);

            public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value);

            public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value);

            public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);

            private bool Set(string key, object value)
            {
                _values[key] = value;
                return true;
            }
        }
    }
}
