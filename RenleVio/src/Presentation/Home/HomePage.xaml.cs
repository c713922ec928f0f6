/*
 * Code-behind for a full-screen page that hosts a WebView driven by messages from HomeViewModel.
 * While the page is visible it subscribes to reload, load-URL and orientation messages and hands
 * each one to the WebView. It unsubscribes when hidden, so messages sent after that never reach
 * it.
 */
using RenleVio.Data.Services;
using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenleVio.Presentation.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : HomePageBase, IAnimationPage
    {
        public HomePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public IPageAnimation PageAnimation
        {
            get
            {
                // A new slide-from-top animation object is built on every read.
                return new SlidePageAnimation
                {
                    Subtype = AnimationSubtype.FromTop,
                    Duration = AnimationDuration.Short,
                };
            }
        }

        protected override void OnAppearing()
        {
            App.IsMainPage = true;

            MessagingCenter.Subscribe<HomeViewModel>(this, "WebViewReload", ReloadWebView);
            MessagingCenter.Subscribe<HomeViewModel, string>(this, "WebViewLoadUrl", LoadUrl);
            MessagingCenter.Subscribe<HomeViewModel, ScreenSize>(this, "OrientationChanged", OnOrientationChanged);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Each type-argument pair must match its Subscribe call, or that subscription stays
            // registered.
            MessagingCenter.Unsubscribe<HomeViewModel>(this, "WebViewReload");
            MessagingCenter.Unsubscribe<HomeViewModel, string>(this, "WebViewLoadUrl");
            MessagingCenter.Unsubscribe<HomeViewModel, ScreenSize>(this, "OrientationChanged");

            base.OnDisappearing();
        }

        private void LoadUrl(HomeViewModel sender, string url)
        {
            WebView.LoadUrl(url);
        }

        private void ReloadWebView(HomeViewModel sender)
        {
            WebView.Reload();
        }

        private void OnOrientationChanged(HomeViewModel sender, ScreenSize screenSize)
        {
            // Gives the WebView whatever height the toolbar and progress bar leave free: screen
            // 800, toolbar 56, padding 8 and 8, progress container 4 gives 724.
            WebView.HeightRequest = screenSize.Height - (Toolbar.Height + Toolbar.Padding.Top + Toolbar.Padding.Bottom + ProgressBarContainer.Height);
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }
    }
}
