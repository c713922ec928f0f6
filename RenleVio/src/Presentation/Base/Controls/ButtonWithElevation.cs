using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// A button with a bindable ElevationEnabled that the markup sets.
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
