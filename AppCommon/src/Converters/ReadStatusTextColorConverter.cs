/*
 * Picks a text color from a read flag: Read when the value's text parses as true, and UnRead for
 * false or any non-boolean text. Both colors come only from the settable properties, so the
 * declaring page must set them.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class ReadStatusTextColorConverter : IValueConverter
    {
        public Xamarin.Forms.Color UnRead { get; set; }
        public Xamarin.Forms.Color Read { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var iRead = UnRead;
            var b = false;
            if (bool.TryParse(value.ToString(),out b) && b)
            {
                iRead = Read;
            }
            return iRead;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
