using System;
using System.Globalization;
using Xamarin.Forms;

namespace RenleVio.Presentation.Base.Converters
{
    /// <summary>
    /// Turns the event arguments into the item selected in a list, for a
    /// command parameter.
    /// </summary>
    public class SelectedListItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((SelectedItemChangedEventArgs) value).SelectedItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
