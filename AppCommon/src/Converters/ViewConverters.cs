using System;
using System.Globalization;
using Xamarin.Forms;
using MELSALIN.Model.BaseDef;

// Converters that ElnoRex's views name in AppCommon.Converters (assembly=AppCommon).
namespace AppCommon.Converters
{
    /// <summary>An order side to BuyColor or SellColor; anything else gives Color.Default.</summary>
    public class SideToColorConverter : IValueConverter
    {
        public Color BuyColor { get; set; }
        public Color SellColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Side side)
                return side == Side.Buy ? BuyColor : SellColor;
            return Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>Visible when the side's button model is there (not null).</summary>
    public class SideVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A (can select, selected) pair to the check image: "selected.png" or "unselected.png", and no
    /// image when the item cannot be selected.
    /// </summary>
    public class SelectedStatusImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var canAndSelected = value as Tuple<bool, bool>;
            if (canAndSelected == null || !canAndSelected.Item1)
                return null;
            return ImageSource.FromFile(canAndSelected.Item2 ? "selected.png" : "unselected.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>Text on one line: each line break (CRLF, LF or CR) is taken out.</summary>
    public class MultiLineToSingleTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;
            if (s == null) return value;
            return s.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// An order's expiry day as a date: "yyyyMMdd" text becomes "yyyy/MM/dd"; other text is shown
    /// as it is.
    /// </summary>
    public class ExpireDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value?.ToString();
            if (DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
                return dt.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
