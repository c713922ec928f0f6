using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using RenleVio.Container;
using RenleVio.Domain.Models;
using RenleVio.Presentation.Base;
using RenleVio.Presentation.Menu;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// The menu item page. Nothing in the app pushes MenuItemPage, so this test takes the
    /// caller's part, through the app's navigator on the running app.
    /// </summary>
    [Collection(InProcess.Name)]
    public class MenuItemPageJobTests
    {
        [Fact]
        public async Task MenuItemPage_ShowsTitleAndAddressAndItsBackAreaReturns()
        {
            await using (var phone = await Phone.StartAsync())
            {
                var writer = new StringWriter();
                var device = phone.CreateDevice(writer);
                device.Launch(typeof(Droid.MainActivity).Assembly);
                foreach (var line in Phone.PickKyivAndRefuse.Append(Phone.SignIn))
                {
                    device.Input(line);
                }

                device.Run(() => AppContainer.Container.Resolve<INavigator>()
                    .PushPageAsync(new MenuItemPage(new MenuItem { Name = "Баланс", Link = "/workpage//balance/?view=1" })));
                device.Print("input", "tap settingsmenu");
                device.Input("tap settingsmenu");
                device.Input("quit");
                var output = new Output(writer.ToString().Split('\n'));

                Assert.Contains("\"Баланс\" web https://kyiv.driver-portal.example/workpage//balance/?view=1&lang=ru",
                    output.First("screen: MenuItemPage"));
                output.After("tap settingsmenu").First("screen: HomePage");
            }
        }
    }
}
