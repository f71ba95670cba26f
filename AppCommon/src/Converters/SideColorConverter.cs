/*
 * Maps a side code to a color: "1" gives DownColor, "2" gives UpColor, and any other text gives
 * white.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class SideColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value.ToString();
            return s == "1" ? UIUtil.ToColor("DownColor") : s == "2" ? UIUtil.ToColor("UpColor") : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
