using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RenleVio.Resx;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// The menu, its settings, the page's links and the Back key.
    /// </summary>
    public class PageJobTests
    {
        private const string Apps = "--apps \"com.android.chrome=http,https;com.android.vending=market;com.android.dialer=tel;" +
            "com.google.android.apps.maps=www.google.com;cityguide.probki.net=cityguide\"";

        [Fact]
        public async Task Menu_ShowsSessionItemsAndLoadsTappedItemInHome()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, Phone.SignIn, "tap settingsmenu", "tap Баланс",
                    "tap settingsmenu", "tap newcrossbutton", "tap settingsmenu", "back");

                Assert.Contains("list: {\"Баланс\" <ic_keyboard_arrow_right_white>} {\"История заказов\" <ic_keyboard_arrow_right_white>}",
                    output.After("tap settingsmenu").First("screen: MenuPage | <NewBg> [settingsmenu] \"Меню\" [newcrossbutton] list: {"));
                Assert.Equal("web: started https://kyiv.driver-portal.example/workpage//balance/?view=1&lang=ru",
                    output.After("tap Баланс").First("web: started"));
                output.After("tap newcrossbutton").First("screen: HomePage");
                output.After("back").First("screen: HomePage");
            }
        }

        [Fact]
        public async Task Menu_ForLostSessionAlertsConnectionError()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, Phone.SignIn,
                    new System.Func<Task>(phone.StartServerAsync), "tap settingsmenu");

                Assert.Equal("dialog: \"Ошибка соединения\" [Ок]", output.After("tap settingsmenu").First("dialog:"));
            }
        }

        [Fact]
        public async Task MenuSettings_ChangeLanguageTextZoomAndOrderType()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, Phone.SignIn, "tap settingsmenu", "tap English",
                    "tap settingsmenu", "tap Крупный", "tap Сообщение", "tap newcrossbutton", "tap settingsmenu");

                Assert.Equal("web: started https://kyiv.driver-portal.example/workpage//mainapp/?lang=en&androapp=2",
                    output.After("tap English").First("web: started"));
                Assert.Contains("list: {\"Balance\"", output.After("tap English").After("tap settingsmenu").First("screen: MenuPage | <NewBg> [settingsmenu] \"Меню\" [newcrossbutton] list: {"));
                Assert.Contains("zoom 150", output.After("tap newcrossbutton").First("screen: HomePage"));
                output.After("tap newcrossbutton").First("web: started https://kyiv.driver-portal.example/workpage//mainapp/?lang=en");
                Assert.EndsWith("[Открытие приложения] <TripSettingsButtonBg> [Сообщение] \"v1.4.2\"",
                    output.After("tap newcrossbutton").After("tap settingsmenu").First("screen: MenuPage"));
            }
        }

        [Fact]
        public async Task NavigatorLinks_OpenTheNavigatorOrItsStorePage()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync(Apps, Phone.PickKyivAndRefuse,
                    "js jsBridge.invokeAction https://www.google.com/maps/dir/?api=1&destination=50.4,30.5", "back",
                    "js jsBridge.invokeAction https://waze.com/ul?ll=50.4,30.5", "back",
                    "js jsBridge.invokeAction cityguide://route?finish=50.4,30.5");

                Assert.EndsWith("package com.google.android.apps.maps -> com.google.android.apps.maps", output.First("intent:"));
                Assert.Equal("intent: android.intent.action.VIEW market://details?id=com.waze -> com.android.vending",
                    output.After("js jsBridge.invokeAction https://waze.com/ul?ll=50.4,30.5").First("intent:"));
                Assert.Equal("intent: android.intent.action.SEND package cityguide.probki.net type vnd.android.cursor.item/vnd.net.probki.cityguide.cmd " +
                    "android.intent.extra.TEXT=cgcmd setroute 1 50.4 30.5 -> cityguide.probki.net",
                    output.After("js jsBridge.invokeAction cityguide://route?finish=50.4,30.5").First("intent:"));
            }
        }

        [Fact]
        public async Task SystemBrowser_OpensTheAddressInTheBrowser()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, "js jsBridge.openSystemBrowserCSharp https://example.com/help");

                Assert.Equal("intent: android.intent.action.VIEW https://example.com/help -> com.android.chrome", output.First("intent:"));
            }
        }

        [Fact]
        public async Task PhoneLinks_CallWithPermissionDialWithoutAndStayOnPage()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync(Apps, Phone.PickKyivAndRefuse, "link tel:+380441234567", "deny", "back", "screen",
                    "link tel:+380441234567", "tap Принять", "allow");

                Assert.Equal("permission: android.permission.CALL_PHONE (allow or deny)", output.After("link tel:+380441234567").First("permission:"));
                Assert.Equal("intent: android.intent.action.DIAL tel:+380441234567 -> com.android.dialer", output.After("deny").First("intent:"));
                Assert.Contains("web https://kyiv.driver-portal.example/e/?lang=ru&androapp=2", output.After("screen").First("screen:"));
                Assert.Equal($"dialog: \"{AppResources.PhonePermissionRationalMessage}\" [Принять]", output.After("screen").First("dialog:"));
                Assert.Equal("intent: android.intent.action.CALL tel:+380441234567 -> com.android.dialer", output.After("allow").First("intent:"));
            }
        }

        [Fact]
        public async Task PhotoUpload_HandsPhotoAddressToPageOrEmptyWhenRefused()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, "upload", "deny", "tap Принять",
                    "upload", "tap Принять", "allow", new Func<Task>(() =>
                    {
                        // The external storage goes away: its folder can't be made.
                        Directory.Delete(Path.Combine(phone.DataFolder, "external"), true);
                        return File.WriteAllTextAsync(Path.Combine(phone.DataFolder, "external"), "");
                    }), "upload");

                Assert.Equal($"dialog: \"{AppResources.CameraPermissionDeniedMessage}\" [Принять]", output.After("upload").First("dialog:"));
                Assert.Equal("web: upload answered []", output.After("upload").First("web: upload"));
                output.After("allow").First("intent: android.media.action.IMAGE_CAPTURE -> camera, photo saved to ");
                Assert.StartsWith("web: upload answered [content://com.renlevio.driver.fileprovider/my_images/JPEG_",
                    output.After("allow").First("web: upload"));
                Assert.Equal("web: upload answered []", output.After("allow").After("upload").First("web: upload"));
            }
        }

        [Fact]
        public async Task BackKey_OnHomeToastsThenClosesWithinFiveSeconds()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, "back", "wait 5.5", "back", "back");

                var afterFiveSeconds = output.After("wait 5.5");

                Assert.Equal("toast: Нажмите «Назад» ещё раз, чтобы выйти", output.After("back").First("toast:"));
                Assert.Equal(new[] { "input: back", "toast: Нажмите «Назад» ещё раз, чтобы выйти", "input: back" },
                    afterFiveSeconds.Lines.Take(3));
                afterFiveSeconds.First("app: MainActivity.OnDestroy");
            }
        }
    }
}
