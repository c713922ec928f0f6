using FormsControls.Base;
using RenleVio.Container;
using RenleVio.Presentation.Startup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace RenleVio
{
    /// <summary>
    /// Builds the container from the platform's setup and starts on StartupPage inside the
    /// animated navigation page.
    /// </summary>
    public partial class App : Application
    {
        public App(AppSetup setup)
        {
            InitializeComponent();

            AppContainer.Container = setup.CreateContainer();
            MainPage = new AnimationNavigationPage(new StartupPage());
        }

        /// <summary>
        /// Set by the page in front: true where Back leaves the app rather than the page.
        /// </summary>
        public static bool IsMainPage { get; set; }

        /// <summary>
        /// True while the app is started or resumed, false while it sleeps.
        /// </summary>
        public static bool IsActive { get; private set; }

        protected override void OnStart()
        {
            IsActive = true;
        }

        protected override void OnResume()
        {
            IsActive = true;
        }

        protected override void OnSleep()
        {
            IsActive = false;
        }
    }
}
