using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElnoRex.Converters
{
    /// <summary>
    /// True when the bound value reads as the parameter (e.g. KV.[Side] "1" against ConverterParameter=1),
    /// so of two markers bound to the same value only the matching one shows.
    /// </summary>
    public class StringCompareConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && parameter != null && string.Equals(value.ToString(), parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
