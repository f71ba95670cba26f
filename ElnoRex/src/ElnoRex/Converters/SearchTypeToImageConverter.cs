/*
 * Turns a search type number, given as an int or a numeric string, into one of three bundled icon
 * images, so types 1 to 5 each show an icon and any other value shows none; conversion runs one
 * way only.
 */
using System;
using System.Globalization;
using AppCommon;
using Xamarin.Forms;

namespace ElnoRex.Converters
{
    public class SearchTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unparseable strings set v to 0 through TryParse, which falls to the default case.
            int v = -1;
            // Boxed ints are used directly; any other value, including null, goes through a string
            // cast, so non-string input parses as 0.
            if (value is int)
            {
                v = (int)value;
            }
            else
            {
                int.TryParse(value as string, out v);
            }

            switch (v)
            {
                // Types 1 to 3 share one icon.
                case 1:
                case 2:
                case 3:
                    return ImageSource.FromFile("symbol.png");
                case 4:
                    return ImageSource.FromFile("keywd.png");
                case 5:
                    return ImageSource.FromFile("thema.png");
                default:
                    // Unknown types return no image.
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
