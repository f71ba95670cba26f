using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    /// <summary>
    /// Formats a number given as text with the composite format in the parameter, e.g. "1234.5"
    /// with "{0:#,0.##}株" gives "1,234.5株". Text that is not a number shows "-", as
    /// StringToFormattedDateTimeConverter does for dates; a leading "{}" (XAML's escape) is dropped.
    /// </summary>
    public class StringToFormattedDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (decimal.TryParse(value?.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d))
                // A parameter may start with XAML's "{}" escape, which is no part of the format.
                return string.Format(culture, ((string)parameter ?? "{0}").StartsWith("{}") ? ((string)parameter).Substring(2) : (string)parameter ?? "{0}", d);
            return "-";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
