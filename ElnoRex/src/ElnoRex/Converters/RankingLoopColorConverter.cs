/*
 * Cycles through four fixed colors by an integer parsed from the bound string. For example, "5"
 * gives 5 % 4 = 1, which is Lavender.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace ElnoRex.Converters
{
    public class RankingLoopColorConverter : IValueConverter
    {

        public Color[] Colors = new Color[] { Color.SkyBlue, Color.Lavender, Color.YellowGreen, Color.LemonChiffon };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var v = value as string;
            int c = 0;
            // Null or unparseable input leaves c at 0 and gives the first color.
            int.TryParse(v, out c);

            return Colors[c % Colors.Length];

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
