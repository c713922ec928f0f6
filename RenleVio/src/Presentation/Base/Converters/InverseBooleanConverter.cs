/*
 * Bindable converter that negates a boolean in both directions.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boolean; any other type makes the cast throw.
            return !((bool) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool) value);
        }
    }
}
