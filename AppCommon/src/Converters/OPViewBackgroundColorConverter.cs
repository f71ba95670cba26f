/*
 * Gives list rows alternating background colors from the position of the row's item in the
 * ListView passed as the converter parameter. The position is found by walking ItemsSource from
 * the start and comparing references, so each call costs time in proportion to the row's index.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class OPViewBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var i = 0;
            foreach (var iv in (parameter as ListView).ItemsSource)
            {
                if (iv != value)
                {
                    i++;
                }
                else
                {
                    // For example, the first item (i = 0) gets BorderColor2 and the second gets
                    // BorderColor1.
                    return i % 2 == 0 ? UIUtil.ToColor("BorderColor2") : UIUtil.ToColor("BorderColor1");
                }
            }
            // Reached only when the value is not found in ItemsSource.
            return Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
