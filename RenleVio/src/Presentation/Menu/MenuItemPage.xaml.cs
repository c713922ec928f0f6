/*
 * Shows one menu item: the constructor builds the XAML view, hides the navigation bar and hands
 * the item to the view model, and the page slides in from the bottom.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenleVio.Domain.Models;

using RenleVio.Presentation.Base;

using FormsControls.Base;

namespace RenleVio.Presentation.Menu
{
    public class MenuItemPageBase : ViewPage<MenuItemViewModel> { }

    public partial class MenuItemPage : MenuItemPageBase, IAnimationPage
    {
        public MenuItemPage(Domain.Models.MenuItem menuItem)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            ViewModel.Init(menuItem);
        }

        public void OnAnimationStarted(bool isPopAnimation) { }

        public void OnAnimationFinished(bool isPopAnimation) { }

        /// <summary>
        /// Async void because it is an event handler; PopAsync removes this page and returns to the
        /// one beneath it on the navigation stack.
        /// </summary>
        async void BackButtonClicked(object sender, System.EventArgs args) { await Navigation.PopAsync(); }

        public IPageAnimation PageAnimation
        {
            get { return new SlidePageAnimation { Subtype = AnimationSubtype.FromBottom, Duration = AnimationDuration.Medium }; }
        }
    }
}
