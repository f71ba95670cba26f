using System;
using System.Globalization;
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Converters
{
    /// <summary>
    /// A ranking's value (KV "v1" of a row) as text, named by ElnoRex's ranking views, which pass
    /// the row's grid as the parameter. A number is written in the row's
    /// "Format" (the ranking's composite format, RankingUtil.key2ctmKV); otherwise it gets thousands
    /// separators and keeps its own decimals. No value gives "-"; other text is shown as it is.
    /// </summary>
    public class RankingValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "-";
            var s = value.ToString();
            if (!decimal.TryParse(s, out var d)) return s;
            var row = (parameter as View)?.BindingContext as KVOwner;
            if (row != null && row.KV.Map.ContainsKey("Format"))
                return string.Format(row.KV["Format"], d);
            return d.ToString("#,0.############");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
