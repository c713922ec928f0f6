using System;
using System.Globalization;
using RenleVio.Presentation.Base.Controls;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Converters
{
    /// <summary>
    /// Turns the event arguments into the address a web view navigated to,
    /// for a command parameter.
    /// </summary>
    public class NavigatedUrlConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((WebViewNavigatedEventArgs) value).Url;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
