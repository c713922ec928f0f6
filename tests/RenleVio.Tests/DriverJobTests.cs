using System;
using System.IO;
using System.Threading.Tasks;
using RenleVio.Resx;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// Signing in and out, location, permissions, positions, pushes.
    /// </summary>
    public class DriverJobTests
    {
        private static readonly string[] PickKyivAndAllow =
            { "tap Киев", "tap Выбрать", "tap Подтвердить", "allow", "tap Принять", "allow", "allow" };

        [Fact]
        public async Task SignInAndOut_SendsAndDropsTokenAndKeepsCookiesForNextStart()
        {
            // The dispatch server writes each request it answers on a line of the console.
            var console = Console.Out;
            var requests = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(requests));
            try
            {
                await using (var phone = await Phone.StartAsync())
                {
                    var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, "token tok-1", "screen", Phone.SignIn, "wait 7");
                    var signedIn = await phone.DispatchAsync("dispatch/state");
                    var nextStart = await phone.RunAsync("", "link https://kyiv.driver-portal.example/e/?lang=ru&androapp=2", "wait 6");
                    var signedOut = await phone.DispatchAsync("dispatch/state");

                    Assert.DoesNotContain("[settingsmenu]", output.After("screen").First("screen:"));
                    Assert.Contains("[settingsmenu]", output.After(Phone.SignIn).First("screen:"));
                    Assert.Contains("\"driver1\":{\"tok-1\":\"1\"}", signedIn);
                    Assert.Equal("web: finished https://kyiv.driver-portal.example/workpage//mainapp/?lang=ru&androapp=2 \"Главная\"",
                        nextStart.First("web: finished"));
                    Assert.DoesNotContain("[settingsmenu]", nextStart.After("link https://kyiv.driver-portal.example/e/?lang=ru&androapp=2").First("screen:"));
                    Assert.Contains("\"tokens\":{}", signedOut);
                    Assert.Single(requests.ToString().Split('\n'), line => line.Contains("addtoken/") && line.Contains("devicetoken=tok-1&"));
                    Assert.DoesNotContain("drvcookie", File.ReadAllText(Path.Combine(phone.DataFolder, "files", "Settings.json")));
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public async Task LocationSwitch_FlipsSettingIconAndWarning()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, "tap locationoff", "tap Принять", "tap locationon");

                Assert.Equal("dialog: \"Ваше местоположение будет определяться, когда приложение неактивно.\" [Принять]",
                    output.After("tap locationoff").First("dialog:"));
                Assert.Contains("[locationon]", output.After("tap locationoff").First("screen:"));
                Assert.Equal("dialog: \"Ваше местоположение не будет определяться, когда приложение неактивно.\" [Принять]",
                    output.After("tap locationon").First("dialog:"));
                Assert.Contains("[locationoff]", output.After("tap locationon").First("screen:"));
            }
        }

        [Fact]
        public async Task ColdStartPermissions_AskOverlayDisclosureThenLocationAndStartReporting()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", PickKyivAndAllow);

                Assert.Equal($"dialog: \"{AppResources.AndroidOverlayPermissionRationalMessage}\" [Подтвердить] [Отмена]",
                    output.After("tap Выбрать").First("dialog:"));
                Assert.StartsWith("settings: android.settings.action.MANAGE_OVERLAY_PERMISSION", output.After("tap Подтвердить").First("settings:"));
                Assert.Equal($"dialog: \"Местоположение\" \"{AppResources.LocationProminentDisclosureMessage}\" [Принять]",
                    output.After("tap Подтвердить").First("dialog:"));
                Assert.Equal("permission: android.permission.ACCESS_COARSE_LOCATION, android.permission.ACCESS_FINE_LOCATION (allow or deny)",
                    output.After("tap Принять").First("permission:"));
                Assert.Equal("permission: android.permission.ACCESS_BACKGROUND_LOCATION (allow or deny)",
                    output.After("tap Принять").After("allow").First("permission:"));
                output.After("tap Принять").After("allow").After("allow").First("service: GeoService created");
            }
        }

        [Fact]
        public async Task ColdStartPermissions_RefusedShowDeniedMessagesThenRationaleNextTime()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", "tap Киев", "tap Выбрать", "tap Подтвердить", "deny", "tap Принять",
                    "tap Принять", "deny", "tap Принять", "deny");
                var nextStart = await phone.RunAsync("", "tap Подтвердить", "back", "tap Принять", "tap Принять");

                Assert.Equal($"dialog: \"{AppResources.AndroidOverlayPermissionDeniedMessage}\" [Принять]", output.After("deny").First("dialog:"));
                Assert.Equal($"dialog: \"{AppResources.LocationPermissionDeniedMessage}\" [Принять]",
                    output.After("tap Принять").After("deny").First("dialog:"));
                Assert.False(output.After("tap Принять").After("deny").After("deny").Has("service:"));
                Assert.Equal($"dialog: \"{AppResources.LocationPermissionRationalMessage}\" [Принять]",
                    nextStart.After("back").After("tap Принять").After("tap Принять").First("dialog:"));
            }
        }

        [Fact]
        public async Task ColdStartPermissions_BelowAndroid11AskLocationAlwaysAtOnce()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("--sdk 29", "tap Киев", "tap Выбрать", "tap Отмена", "tap Принять", "allow");

                Assert.Equal("permission: android.permission.ACCESS_COARSE_LOCATION, android.permission.ACCESS_FINE_LOCATION, " +
                    "android.permission.ACCESS_BACKGROUND_LOCATION (allow or deny)", output.After("tap Принять").First("permission:"));
                Assert.False(output.After("allow").Has("permission:"));
                output.After("allow").First("service: GeoService created");
            }
        }

        [Fact]
        public async Task PositionReporting_SendsFixesAndBringsAppFrontOnOrder()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", PickKyivAndAllow, Phone.SignIn, "tap locationoff", "tap Принять",
                    "gps 50.45 30.52 12 90", "wait 4.5", "home",
                    new Func<Task>(() => phone.DispatchAsync("dispatch/order?driver=driver1&text=Order-1")),
                    "wait 4.5", "tap locationon", "tap Принять", "home");
                var state = await phone.DispatchAsync("dispatch/state");

                Assert.Contains("Геопозиция - Да. Авторизован - Да.", output.After("wait 4.5").First("notification: foreground GeoService"));
                Assert.Contains("\"positions\":{\"driver1\":{\"lat\":50.45,\"lon\":30.52,\"accuracy\":12,\"heading\":90,", state);
                Assert.Equal("notification: [alarm] \"Новый заказ\" \"Order-1\", sound default", output.After("home").First("notification: [alarm]"));
                output.After("home").First("app: MainActivity.OnStart");
                output.After("tap locationon").After("home").First("service: GeoService destroyed");
            }
        }

        [Fact]
        public async Task PositionReporting_DropsFixLessAccurateThanDesired()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", PickKyivAndAllow, Phone.SignIn, "gps 50.45 30.52 150", "wait 4.5");

                Assert.Contains("Геопозиция - Нет. Авторизован - Да.", output.After("wait 4.5").First("notification: foreground GeoService"));
                Assert.Contains("\"positions\":{}", await phone.DispatchAsync("dispatch/state"));
            }
        }

        [Fact]
        public async Task PushMessages_ShowOnTheSoundsChannelOnlyWithTitleAndMessage()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, "push title=Заказ;message=Вокзал;sound=neworder.mp3",
                    "push title=Готово;message=Клиент ждёт;sound=ready.mp3", "push title=Новости;message=Привет;sound=other.mp3",
                    "push message=Без заголовка");

                Assert.Equal("notification: [alarm_schedule_on] \"Заказ\" \"Вокзал\", sound android.resource://com.renlevio.driver/raw/alarm_schedule_on",
                    output.After("push title=Заказ;message=Вокзал;sound=neworder.mp3").First("notification:"));
                Assert.StartsWith("notification: [geo_ping] \"Готово\"", output.After("push title=Готово;message=Клиент ждёт;sound=ready.mp3").First("notification:"));
                Assert.StartsWith("notification: [alarm] \"Новости\"", output.After("push title=Новости;message=Привет;sound=other.mp3").First("notification:"));
                Assert.False(output.After("push message=Без заголовка").Has("notification:"));
            }
        }
    }
}
