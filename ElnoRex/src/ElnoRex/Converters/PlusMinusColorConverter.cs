/*
 * Chooses a color from the sign of a decimal or numeric string: negative gives MinusColor,
 * positive gives PlusColor, and zero or unparseable input gives DefColor. Each color name is
 * resolved through UIUtil.ToColor.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using AppCommon;

namespace ElnoRex.Converters
{
    public class PlusMinusColorConverter : IValueConverter
    {
        public string MinusColor { get; set; }
        public string PlusColor { get; set; }
        public string DefColor { get; set; }

        /// <summary>
        /// The constructor sets default color names; setting the properties afterwards replaces
        /// them.
        /// </summary>
        public PlusMinusColorConverter()
        {
            MinusColor = "DownColor";
            PlusColor = "UpColor";
            DefColor = "TextColor1";
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal nv;
            if (value is decimal)
            {
                nv = (decimal)value;
            }
            else
            {
                // Any value that is not a decimal is cast to string. A failed parse returns
                // DefColor, so "abc" looks the same as "0".
                if (!decimal.TryParse((string)value, out nv)) return UIUtil.ToColor(DefColor);
            }

            if (nv < 0)
                return UIUtil.ToColor(MinusColor);
            else if (0 < nv)
                return UIUtil.ToColor(PlusColor);
            else
                return UIUtil.ToColor(DefColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
