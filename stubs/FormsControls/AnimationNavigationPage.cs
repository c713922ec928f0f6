// Stand-in for the AnimationNavigationPage package, which is not served here: its navigation page
// and the animation contracts the pages implement. The device draws no animations, so the page
// navigates as Xamarin.Forms' own NavigationPage does.

using Xamarin.Forms;

namespace FormsControls.Base
{
    public enum AnimationType
    {
        Fade,
        Slide
    }

    public enum AnimationSubtype
    {
        FromRight,
        FromTop,
        FromBottom
    }

    public enum AnimationDuration
    {
        Short,
        Normal,
        Medium
    }

    public interface IPageAnimation
    {
        AnimationType Type { get; set; }

        AnimationSubtype Subtype { get; set; }

        AnimationDuration Duration { get; set; }
    }

    public class PageAnimation : IPageAnimation
    {
        public AnimationType Type { get; set; }

        public AnimationSubtype Subtype { get; set; }

        public AnimationDuration Duration { get; set; }
    }

    public class SlidePageAnimation : PageAnimation
    {
        public SlidePageAnimation()
        {
            Type = AnimationType.Slide;
        }
    }

    /// <summary>
    /// A page that names the animation it is shown with.
    /// </summary>
    public interface IAnimationPage
    {
        IPageAnimation PageAnimation { get; }

        void OnAnimationStarted(bool isPopAnimation);

        void OnAnimationFinished(bool isPopAnimation);
    }

    public class AnimationNavigationPage : NavigationPage
    {
        public AnimationNavigationPage(Page root) : base(root)
        {
        }
    }
}

namespace FormsControls.Droid
{
    public static class Main
    {
        /// <summary>
        /// Registers the package's Android renderer; the device's platform needs none.
        /// </summary>
        public static void Init(Android.Content.Context context)
        {
        }
    }
}
