using System;
using System.Globalization;
using Xamarin.Forms;

// Named by SymbolRefineSearchResultPageView (its "BStrToStrConv", the benefit column's HasYuutai).
namespace ElnoRex.Converters
{
    /// <summary>
    /// "true"/"false" text (a KV value such as HasYuutai) or a bool to TrueValue or FalseValue;
    /// anything else that is not true counts as false.
    /// </summary>
    public class BoolStrToStrConverter : IValueConverter
    {
        public string TrueValue { get; set; }
        public string FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var b = value is bool v ? v : bool.TryParse(value as string, out var p) && p;
            return b ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
