using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base
{
    /// <summary>
    /// Navigates the navigation page that the app shows as its main page.
    /// </summary>
    public class Navigator : INavigator
    {
        private static INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task PushPageAsync(Page page)
        {
            return PushPageAsync(page, true);
        }

        public Task PushPageAsync(Page page, bool animated)
        {
            return Navigation.PushAsync(page, animated);
        }

        public async Task PushPageAsync(Page page, bool animated, bool removePrevius)
        {
            var previous = Navigation.NavigationStack.LastOrDefault();

            await Navigation.PushAsync(page, animated);

            if (removePrevius && previous != null)
            {
                Navigation.RemovePage(previous);
            }
        }

        public Task<Page> PopPageAsync(bool animated = true)
        {
            return Navigation.PopAsync(animated);
        }

        public Task PopToRootAsync(bool animated = true)
        {
            return Navigation.PopToRootAsync(animated);
        }
    }
}
