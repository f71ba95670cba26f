/*
 * Colors a numeric string red when it parses as a negative decimal; zero, positive values, null
 * and text that does not parse get TextColor1.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class CapacityPMColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal d = 0;
            // The value is cast to string, so the binding must supply text; TryParse uses the
            // current culture's number format.
            if (decimal.TryParse((string)value, out d) && d < 0)
            {
                return Color.Red;
            }

            return UIUtil.ToColor("TextColor1");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
