/*
 * Turns an attributed string into a FormattedString. Each attribute names a registered style key
 * plus a start and a length, and becomes one Span with that style's font, size, color and
 * attributes. Styles must be registered with SetFmt before conversion. AttrStrToFmtConverter
 * exposes this one-way for bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELSALIN.Model;
using Xamarin.Forms;
using static MELSALIN.Model.ModelCommonUtil;

namespace AppCommon.Utils
{
    public static class AttrStrUtil
    {
        public static FormattedString ToFmtStr(ModelCommonUtil.AttrStr attrStr)
        {
            try
            {
                // An unknown style key or an out-of-range substring is logged and yields an empty
                // Span, so the other spans still appear.
                var spans = attrStr.Attrs.Select(attr =>
                {
                    try
                    {
                        var (fontFam, fontSize, color, attrs) = _attrDic[attr.Item1];

                        // Item2 is the start index and Item3 the length; (key, 2, 3) on "abcdefg"
                        // takes "cde".
                        string str = attrStr.Str.Substring(attr.Item2, attr.Item3);
                        return new Span { Text = str, FontFamily = fontFam, FontSize = fontSize, ForegroundColor = color, FontAttributes = attrs };
                    }
                    catch (Exception e2)
                    {
                        MELSALIN.Common.Log.error(string.Format($"attr={attr.Item1},{attr.Item2},{attr.Item3}\r\n{e2.ToString()}"));
                        return new Span();
                    }
                });

                var fmt = new FormattedString();
                foreach (var span in spans) fmt.Spans.Add(span);
                return fmt;
            }
            catch (Exception e)
            {
                // Catches failures outside a single attribute, such as a null attrStr or null
                // Attrs, and returns an empty FormattedString.
                MELSALIN.Common.Log.error(e.ToString());
                return new FormattedString();
            }
        }
        public static void SetFmt(string attrKey, string fontFamily, double fontSize, Xamarin.Forms.Color color, Xamarin.Forms.FontAttributes attr = FontAttributes.None)
        {
            // Registering an existing key replaces its style; spans built earlier keep their
            // copied values.
            _attrDic[attrKey] = Tuple.Create(fontFamily, fontSize, color, attr);
        }
        static Dictionary<string, Tuple<string, double, Xamarin.Forms.Color, FontAttributes>> _attrDic = new Dictionary<string, Tuple<string, double, Xamarin.Forms.Color, FontAttributes>>();
    }

    public class AttrStrToFmtConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return AttrStrUtil.ToFmtStr((AttrStr)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
