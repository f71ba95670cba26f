using System;
using System.Globalization;
using Xamarin.Forms;

namespace ElnoRex.Converters
{
    /// <summary>
    /// True when the bound value's text is Value: the position row's IsGenbutsuConv ("1", cash)
    /// and IsSinyouConv ("2", margin) test KV.[Commodity] with it.
    /// </summary>
    public class StringIsConverter : IValueConverter
    {
        public string Value { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && string.Equals(value.ToString(), Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// True when the bound text is not empty: the position row's FundTToBConv shows the fund
    /// info icon only for a position that names its fund types (KV.[FundTypesName]).
    /// </summary>
    public class NotEmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
