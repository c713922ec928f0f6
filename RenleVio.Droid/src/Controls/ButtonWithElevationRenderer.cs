/*
 * Replaces the background of every Xamarin.Forms Button on Android with a drawable taken from the
 * current theme. On API 21 and later it uses the borderless selectable-item background; on older
 * versions it uses the bounded one.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using RenleVio.Droid.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Button), typeof(ButtonWithElevationRenderer))]
namespace RenleVio.Droid.Controls
{
    public class ButtonWithElevationRenderer : ButtonRenderer
    {
        private readonly Handler handler = new Handler(Looper.MainLooper);

        public ButtonWithElevationRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            var typedValue = new TypedValue();
            // The borderless attribute is used only from API 21 (Lollipop); older versions fall
            // back to the bounded selectable-item background.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Context!.Theme!.ResolveAttribute(Resource.Attribute.selectableItemBackgroundBorderless, typedValue, true);
            }
            else
            {
                Context!.Theme!.ResolveAttribute(Resource.Attribute.selectableItemBackground, typedValue, true);
            }

            // Because ResolveAttribute is called with resolveRefs set to true, ResourceId holds
            // the drawable's id, and that drawable replaces the button's default background.
            Control!.SetBackgroundResource(typedValue.ResourceId);
        }
    }
}
