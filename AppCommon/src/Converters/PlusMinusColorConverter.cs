/*
 * Maps a signed number to a color: negative gives MinusColor, positive gives PlusColor, and zero
 * or unparseable text gives DefColor. The constructor fills the three colors from the DownColor,
 * UpColor and TextColor1 resources, and the settable properties can replace them, for example from
 * XAML.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AppCommon.Converters
{
    public class PlusMinusColorConverter : IValueConverter
    {
        public Color MinusColor { get; set; }
        public Color PlusColor { get; set; }
        public Color DefColor { get; set; }

        public PlusMinusColorConverter()
        {
            this.MinusColor = UIUtil.ToColor("DownColor");
            this.PlusColor = UIUtil.ToColor("UpColor");
            this.DefColor = UIUtil.ToColor("TextColor1");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal d = 0;
            // A boxed decimal is used directly; any other value is cast to string and parsed, so
            // the binding must yield a decimal or a string.
            if (value is decimal)
            {
                d = (decimal)value;
            }
            else if (!decimal.TryParse((string)value, out d))
            {
                // Text that the current culture cannot parse gets the same color as zero.
                return DefColor;
            }

            if(d < 0)
            {
                return MinusColor;
            }
            else if(0 < d)
            {
                return PlusColor;
            }
            else
            {
                return DefColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
