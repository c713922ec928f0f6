/*
 * Wraps an inner button and a background image in an absolute layout so the control can show an
 * image behind its text and change its text color and image when disabled. Font size, font
 * attributes, text color and background image setters write straight through to the inner
 * controls. Text, FontFamily and IsEnabled are applied in the OnPropertyChanged override, so they
 * reach the inner button whether they are set through the property or through a binding. Taps on
 * the inner button are raised again as this control's Clicked event and then run Command.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace RenleVio.Presentation.Base.Controls
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ExtendedButton : AbsoluteLayout
    {
        /// <summary>
        /// Bindable so a command can be bound from XAML; a tap reads it back through the Command
        /// property.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof( Command ),
                typeof( ICommand ),
                typeof( ExtendedButton )
            );

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                nameof( Text ),
                typeof( string ),
                typeof( ExtendedButton )
            );

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(
                nameof( FontFamily ),
                typeof( string ),
                typeof( ExtendedButton )
            );

        /// <summary>
        /// Starts as gray unless DisabledTextColor is set, and is applied to the inner button
        /// whenever IsEnabled changes to false.
        /// </summary>
        private Color    _disabledTextColor = Color.Gray;
        /// <summary>
        /// Holds the last value given to TextColor so that enabling the control again can restore
        /// it.
        /// </summary>
        private Color    _textColor;
        private ImageSource _backgroundImage;
        /// <summary>
        /// Optional; the background image is swapped on an IsEnabled change only when this is
        /// non-null.
        /// </summary>
        private ImageSource _disabledBackgroundImage;

        public ExtendedButton()
        {
            InitializeComponent();

            // Transparent so the background image placed behind the button shows through it.
            InternalButton.BackgroundColor = Color.Transparent;
	        InternalButton.Clicked += OnClicked;
        }

        public event EventHandler<EventArgs> Clicked;

        /// <summary>
        /// Handlers receive the inner button as the sender, while Command receives this control as
        /// its parameter; Clicked handlers run before the command does.
        /// </summary>
        private void OnClicked( object sender, EventArgs e )
        {
            Clicked?.Invoke( sender, e );
            Command?.Execute( this );
        }

        public Color TextColor
        {
            set
            {
                if ( _textColor == value )
                {
                    return;
                }

                // Stored as well as applied, because the IsEnabled case needs it to put back the
                // enabled color.
                InternalButton.TextColor = _textColor = value;
                OnPropertyChanged();
            }
        }

        public Color DisabledTextColor
        {
            set
            {
                if ( _disabledTextColor == value )
                {
                    return;
                }

                // Only stored here; it reaches the inner button the next time IsEnabled changes,
                // not right away.
                _disabledTextColor = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// FontSize and FontAttributes are write-only pass-throughs with no stored value and no
        /// change notification.
        /// </summary>
        public double FontSize
        {
            set => InternalButton.FontSize = value;
        }

        public FontAttributes FontAttributes
        {
            set => InternalButton.FontAttributes = value;
        }

        public ImageSource BackgroundImage
        {
            set
            {
                if ( Equals( _backgroundImage, value ) )
                {
                    return;
                }

                InternalBackgroundImage.Source = _backgroundImage = value;
                OnPropertyChanged();
            }
        }

        public ImageSource DisabledBackgroundImage
        {
            set
            {
                if ( Equals( _disabledBackgroundImage, value ) )
                {
                    return;
                }

                _disabledBackgroundImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reached from the setters below and from SetValue, so bound values for Text and
        /// FontFamily end up here too; any other property name gets only the base notification.
        /// </summary>
        protected override void OnPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            base.OnPropertyChanged( propertyName );

            switch ( propertyName )
            {
                case nameof( IsEnabled ):
                    InternalButton.TextColor = IsEnabled ? _textColor : _disabledTextColor;
                    InternalButton.IsEnabled = IsEnabled;

                    // With no disabled image, the current image stays in place in both states; for
                    // example, disabling a control that has only BackgroundImage set changes just
                    // the text color.
                    if ( _disabledBackgroundImage != null )
                    {
                        InternalBackgroundImage.Source = IsEnabled ? _backgroundImage : _disabledBackgroundImage;
                        break;
                    }

                    break;
                case nameof( Text ):
                    InternalButton.Text = Text;
                    break;
                case nameof( FontFamily ):
                    InternalButton.FontFamily = FontFamily;
                    break;
            }
        }

        public ICommand Command
        {
            get => (ICommand) GetValue( CommandProperty );
            set
            {
                if ( Equals( Command, value ) )
                {
                    return;
                }

                SetValue( CommandProperty, value );
                OnPropertyChanged();
            }
        }

        public string Text
        {
            get => (string) GetValue( TextProperty );
            set
            {
                // Ordinal comparison, so strings that differ only by case count as a change and
                // are forwarded.
                if ( string.Equals( Text, value, StringComparison.Ordinal ) )
                {
                    return;
                }

                SetValue( TextProperty, value );
                OnPropertyChanged();
            }
        }

        public string FontFamily
        {
            get => (string) GetValue( FontFamilyProperty );
            set
            {
                if ( string.Equals( FontFamily, value, StringComparison.Ordinal ) )
                {
                    return;
                }

                SetValue( FontFamilyProperty, value );
                OnPropertyChanged();
            }
        }
    }
}
