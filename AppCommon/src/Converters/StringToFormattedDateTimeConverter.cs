/*
 * Reformats a date string between two formats given in the parameter as "input@output", for
 * example "yyyyMMdd@yyyy/MM/dd". A value that does not match the input format exactly, or whose
 * year is 9999, is shown as "-".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class StringToFormattedDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must contain '@'; without it, ps has one element and reading ps[1]
            // throws.
            var ps = ((string)parameter).Split('@');

            var inFmt = ps[0];
            var outFmt = ps[1];

            // The null provider makes TryParseExact use the current culture, while the output uses
            // the binding's culture.
            if (DateTime.TryParseExact((string)value, inFmt, null, DateTimeStyles.None, out DateTime dt))
            {
                if (dt.Year == 9999)
                    return "-";
                return dt.ToString(outFmt, culture);
            }
            else
                return "-";

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
