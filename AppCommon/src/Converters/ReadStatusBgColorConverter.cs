/*
 * Picks a row background from a read flag. When the value's text parses as true (bool.TryParse
 * ignores case), the row gets SubTabBgColor; false or non-boolean text gets ContentBgColor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class ReadStatusBgColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var iRead = UIUtil.ToColor("ContentBgColor");
            var b = false;
            if (bool.TryParse(value.ToString(), out b) && b)
            {
                iRead = UIUtil.ToColor("SubTabBgColor");
            }
            return iRead;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
