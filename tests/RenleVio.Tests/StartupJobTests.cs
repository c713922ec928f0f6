using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// Launch, the city list, picking a city and the home page.
    /// </summary>
    public class StartupJobTests
    {
        [Fact]
        public async Task Launch_CreatesChannelsAndShowsStartupPage()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("");

                Assert.Equal("app: MainApplication.OnCreate", output.Lines[0]);
                output.First("notification: channel alarm_schedule_on \"Выход на линию\" created");
                Assert.Equal("screen: StartupPage | <NewBg> <LogoGray> (spinner)", output.First("screen:"));
            }
        }

        [Fact]
        public async Task CityList_ShowsCitiesAndRetriesAfterConnectionError()
        {
            await using (var phone = await Phone.StartAsync(serverUp: false))
            {
                var output = await phone.RunAsync("", new System.Func<Task>(phone.StartServerAsync), "tap Повтроить");

                Assert.Equal("dialog: \"Ошибка соединения\" [Повтроить]", output.First("dialog:"));
                Assert.Equal("screen: SelectCityPage | <NewBg> \"Выберите город\" list: {\"Киев\"} {\"Одесса\"} {\"Харьков\"} <ButtonBg> [Выбрать](disabled)",
                    output.After("tap Повтроить").First("screen:"));
            }
        }

        [Fact]
        public async Task PickCity_MarksOneCityAndOpensHomeNowAndAtNextStart()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", "tap Одесса", "tap Харьков", "tap Выбрать", "tap Отмена", "tap Принять", "deny", "tap Принять", "deny");
                var nextStart = await phone.RunAsync("");

                Assert.Contains("{\"Одесса\"} {\"Харьков\" <CheckedMark>} <ButtonBg> [Выбрать] ", output.After("tap Харьков").First("screen:") + " ");
                output.After("tap Выбрать").First("screen: HomePage");
                Assert.False(nextStart.Has("screen: SelectCityPage"));
                Assert.Contains("web https://kharkiv.driver-portal.example/e/?lang=ru&androapp=2", nextStart.First("screen: HomePage"));
            }
        }

        [Fact]
        public async Task HomePage_LoadsLoginHomeRefreshAndLastPage()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var output = await phone.RunAsync("", Phone.PickKyivAndRefuse, Phone.SignIn, "tap home", "tap refresh", "rotate");
                var nextStart = await phone.RunAsync("");

                Assert.Contains("web https://kyiv.driver-portal.example/e/?lang=ru&androapp=2 \"Вход водителя\" zoom 100 height 556",
                    output.After("tap Выбрать").Lines.TakeWhile(line => !line.StartsWith("input:")).Last(line => line.StartsWith("screen:")));
                Assert.Equal("web: started https://kyiv.driver-portal.example/workpage//mainapp/?lang=ru&androapp=2",
                    output.After("tap home").First("web: started"));
                Assert.Equal("web: progress 10", output.After("tap home").First("web: progress"));
                Assert.Equal("web: started https://kyiv.driver-portal.example/workpage//mainapp/?lang=ru&androapp=2",
                    output.After("tap refresh").First("web: started"));
                Assert.EndsWith("height 276", output.After("rotate").First("screen:"));
                Assert.Equal("web: started https://kyiv.driver-portal.example/workpage//mainapp/?lang=ru&androapp=2",
                    nextStart.First("web: started"));
            }
        }
    }
}
