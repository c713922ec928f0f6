/*
 * Startup screen shown without a navigation bar; it supplies a short fade animation from the right
 * to the page-animation framework and does nothing when that animation starts or finishes.
 */
using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenleVio.Presentation.Startup
{
    public partial class StartupPage : StartupPageBase, IAnimationPage
    {
        public StartupPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Each read of this property builds a new animation object.
        /// </summary>
        public IPageAnimation PageAnimation =>
            new PageAnimation()
            {
                Type = AnimationType.Fade,
                Subtype = AnimationSubtype.FromRight,
                Duration = AnimationDuration.Short
            };

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }
    }
}
