using System;
using System.Globalization;
using RenleVio.Presentation.Base.Controls;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Converters
{
    /// <summary>
    /// Turns the event arguments into a web view's load progress, for a
    /// command parameter.
    /// </summary>
    public class WebViewProgressConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((WebViewProgressEventArgs) value).Progress;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
