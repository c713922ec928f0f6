using System.Windows.Input;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// One choice of a settings row: its text over a background image that shows while it is
    /// selected. A tap runs Command with the control's AutomationId, which names the choice.
    /// </summary>
    public class TripSettingsButton : ContentView
    {
        public static readonly BindableProperty SelectedProperty =
            BindableProperty.Create(
                nameof( Selected ),
                typeof( bool ),
                typeof( TripSettingsButton )
            );

        public static readonly BindableProperty SelectedBackgroundImageProperty =
            BindableProperty.Create(
                nameof( SelectedBackgroundImage ),
                typeof( ImageSource ),
                typeof( TripSettingsButton )
            );

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                nameof( Text ),
                typeof( string ),
                typeof( TripSettingsButton )
            );

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof( Command ),
                typeof( ICommand ),
                typeof( TripSettingsButton )
            );

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(
                nameof( FontSize ),
                typeof( double ),
                typeof( TripSettingsButton ),
                -1d
            );

        public TripSettingsButton()
        {
            var background = new Image { Aspect = Aspect.Fill };
            background.SetBinding( Image.SourceProperty, new Binding( nameof( SelectedBackgroundImage ), source: this ) );
            background.SetBinding( IsVisibleProperty, new Binding( nameof( Selected ), source: this ) );

            var button = new Button { BackgroundColor = Color.Transparent, TextColor = Color.White };
            button.SetBinding( Button.TextProperty, new Binding( nameof( Text ), source: this ) );
            button.SetBinding( Button.FontSizeProperty, new Binding( nameof( FontSize ), source: this ) );
            button.Clicked += ( sender, args ) => Command?.Execute( AutomationId );

            Content = new Grid { Children = { background, button } };
        }

        public bool Selected
        {
            get => (bool) GetValue( SelectedProperty );
            set => SetValue( SelectedProperty, value );
        }

        public ImageSource SelectedBackgroundImage
        {
            get => (ImageSource) GetValue( SelectedBackgroundImageProperty );
            set => SetValue( SelectedBackgroundImageProperty, value );
        }

        public string Text
        {
            get => (string) GetValue( TextProperty );
            set => SetValue( TextProperty, value );
        }

        public ICommand Command
        {
            get => (ICommand) GetValue( CommandProperty );
            set => SetValue( CommandProperty, value );
        }

        public double FontSize
        {
            get => (double) GetValue( FontSizeProperty );
            set => SetValue( FontSizeProperty, value );
        }
    }
}
