using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// A button whose platform renderer may give it a raised look; ElevationEnabled turns that
    /// off.
    /// </summary>
    public class ButtonWithElevation : Button
    {
        public static readonly BindableProperty ElevationEnabledProperty =
            BindableProperty.Create(
                nameof( ElevationEnabled ),
                typeof( bool ),
                typeof( ButtonWithElevation ),
                true
            );

        public bool ElevationEnabled
        {
            get => (bool) GetValue( ElevationEnabledProperty );
            set => SetValue( ElevationEnabledProperty, value );
        }
    }
}
