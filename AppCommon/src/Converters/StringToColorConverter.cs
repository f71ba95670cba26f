/*
 * Maps a bound string to a color by finding the first entry in a settable key-to-color list whose
 * key matches, and falls back to a color built from UnknownColor when no entry matches. Only the
 * string-to-color direction is supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Util;

namespace AppCommon.Converters
{
    public class StringToColorConverter : IValueConverter
    {
        private ICollection<KeyToColor> _keyToColors = new List<KeyToColor>();

        public ICollection<KeyToColor> KeyToColors
        {
            get { return _keyToColors; }
            set { _keyToColors = value; }
        }

        public string UnknownColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            // A value that is not a string becomes a null key, so it matches only an entry whose
            // Key is null.
            var c = KeyToColors.FirstOrDefault(kc => kc.Key == key);
            if (c == null)
            {
                return UIUtil.ToColor(UnknownColor);
            }
            return c.Color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
