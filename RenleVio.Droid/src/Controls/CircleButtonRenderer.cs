/*
 * Gives CircleButton elements on Android a fixed drawable background in place of the standard
 * button background.
 */
using Android.Annotation;
using Android.Content;
using Android.OS;
using RenleVio.Presentation.Base.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using RenleVio.Droid.Controls;

[assembly: ExportRenderer(typeof(CircleButton), typeof(CircleButtonRenderer))]
namespace RenleVio.Droid.Controls
{
    public class CircleButtonRenderer : ButtonRenderer
    {
        public CircleButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Only a CircleButton gets the drawable; when NewElement is null or is some other
            // Button, the native control keeps its background.
            if (e.NewElement is CircleButton circleButton)
            {
                Control.SetBackgroundResource(Resource.Drawable.circle_button_bg);
            }
        }
    }
}
