using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Controls
{
    /// <summary>
    /// The content of a list row: its text and, while selected, the accessory image beside it.
    /// The text takes the activated colour while selected and the default colour otherwise.
    /// </summary>
    public class SelectionStyleCell : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                nameof( Text ),
                typeof( string ),
                typeof( SelectionStyleCell )
            );

        public static readonly BindableProperty SelectedProperty =
            BindableProperty.Create(
                nameof( Selected ),
                typeof( bool ),
                typeof( SelectionStyleCell ),
                propertyChanged: OnColorChanged
            );

        public static readonly BindableProperty ActivatedTextColorProperty =
            BindableProperty.Create(
                nameof( ActivatedTextColor ),
                typeof( Color ),
                typeof( SelectionStyleCell ),
                Color.White,
                propertyChanged: OnColorChanged
            );

        public static readonly BindableProperty DefaultTextColorProperty =
            BindableProperty.Create(
                nameof( DefaultTextColor ),
                typeof( Color ),
                typeof( SelectionStyleCell ),
                Color.White,
                propertyChanged: OnColorChanged
            );

        public static readonly BindableProperty TextFontSizeProperty =
            BindableProperty.Create(
                nameof( TextFontSize ),
                typeof( double ),
                typeof( SelectionStyleCell ),
                -1d
            );

        public static readonly BindableProperty AccesoryImageProperty =
            BindableProperty.Create(
                nameof( AccesoryImage ),
                typeof( ImageSource ),
                typeof( SelectionStyleCell )
            );

        private readonly Label _label;

        public SelectionStyleCell()
        {
            _label = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            _label.SetBinding( Label.TextProperty, new Binding( nameof( Text ), source: this ) );
            _label.SetBinding( Label.FontSizeProperty, new Binding( nameof( TextFontSize ), source: this ) );

            var accessory = new Image { VerticalOptions = LayoutOptions.Center };
            accessory.SetBinding( Image.SourceProperty, new Binding( nameof( AccesoryImage ), source: this ) );
            accessory.SetBinding( IsVisibleProperty, new Binding( nameof( Selected ), source: this ) );

            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _label, accessory } };
            UpdateTextColor();
        }

        public string Text
        {
            get => (string) GetValue( TextProperty );
            set => SetValue( TextProperty, value );
        }

        public bool Selected
        {
            get => (bool) GetValue( SelectedProperty );
            set => SetValue( SelectedProperty, value );
        }

        public Color ActivatedTextColor
        {
            get => (Color) GetValue( ActivatedTextColorProperty );
            set => SetValue( ActivatedTextColorProperty, value );
        }

        public Color DefaultTextColor
        {
            get => (Color) GetValue( DefaultTextColorProperty );
            set => SetValue( DefaultTextColorProperty, value );
        }

        public double TextFontSize
        {
            get => (double) GetValue( TextFontSizeProperty );
            set => SetValue( TextFontSizeProperty, value );
        }

        public ImageSource AccesoryImage
        {
            get => (ImageSource) GetValue( AccesoryImageProperty );
            set => SetValue( AccesoryImageProperty, value );
        }

        private static void OnColorChanged( BindableObject bindable, object oldValue, object newValue )
        {
            ( (SelectionStyleCell) bindable ).UpdateTextColor();
        }

        private void UpdateTextColor()
        {
            _label.TextColor = Selected ? ActivatedTextColor : DefaultTextColor;
        }
    }
}
