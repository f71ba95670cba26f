using System;
using System.Globalization;
using AppCommon;
using Xamarin.Forms;

// Converters the views name (XAML with assembly=ElnoRex, and code that builds the same views).
namespace ElnoRex.Converters
{
    /// <summary>
    /// "true"/"false" text (a KV value such as IsActive) or a bool to a colour. TrueColor and
    /// FalseColor are an application colour key ("TextColor2") or a colour ("#ffffff").
    /// </summary>
    public class BoolStrToColorConverter : IValueConverter
    {
        public string TrueColor { get; set; }
        public string FalseColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var b = value is bool v ? v : bool.TryParse(value as string, out var p) && p;
            return UIUtil.ToColor(b ? TrueColor : FalseColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A board row's IsEven to its background: BaseColor on even rows, AltColor on odd ones
    /// (application colour keys or colours).
    /// </summary>
    public class StripedBackgroundIndexConverter : IValueConverter
    {
        public string BaseColor { get; set; }
        public string AltColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return UIUtil.ToColor(value is bool isEven && isEven ? BaseColor : AltColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Security type (SecT, its number or its text) to visibility: with IsJp true for Japanese
    /// stocks, otherwise for US stocks; Invert gives the opposite (the "-" shown in their place).
    /// </summary>
    public class SecTToBoolConverter : IValueConverter
    {
        public bool IsJp { get; set; }
        public bool Invert { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var target = IsJp ? MELSALIN.Model.BaseDef.SecT.Kabushiki : MELSALIN.Model.BaseDef.SecT.US_Kabushiki;
            var b = SecTConverterUtil.ObjecToSecT(value, out var secT) && secT == target;
            return Invert ? !b : b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Null or empty text shows as "-".</summary>
    public class NullOrEmptyToHyphenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value?.ToString();
            return string.IsNullOrEmpty(s) ? "-" : s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The stock price analysis' peer comparison (how the price stands against its peers) to its
    /// caption, in the words AnalysisValuationRatingConverter uses; null shows "-".
    /// </summary>
    public class AnalysisComparisonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;
            if (string.IsNullOrEmpty(s))
                return "-";
            switch (s.ToLower())
            {
                case "overvalue":
                case "high":
                    return "割高";
                case "undervalue":
                case "low":
                    return "割安";
                default:
                    return "計算対象外";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The chart's layout (ChartVM.Layout) to the visibility of its zoom buttons: the expand button
    /// shows while the chart sits in its tab (layoutToVisible), the shrink button while it fills
    /// the screen (layoutFullToVisible, Full set).
    /// </summary>
    public class ChartLayoutToVisibleConverter : IValueConverter
    {
        public bool Full { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is MELSALIN.Model.ChartUtil.ChartLayout l && (Full ? l.IsCLFull : l.IsCLInTab);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A symbol's temporary post (SymbolInfoVM.TemporaryPostSub) to the header's text: the number
    /// when one is set, nothing for 0.
    /// </summary>
    public class TemporaryPostConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int i && i != 0 ? i.ToString(CultureInfo.InvariantCulture) : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

namespace ElnoRex.Views.OrderPanels
{
    /// <summary>The replace panel's SellingShort flag (0 none) shows its row when set.</summary>
    public class SellingShortToVisConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int i && i != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>The replace panel's SellingShort flag to its caption ("空売り" when set).</summary>
    public class SellingShortToSConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int i && i != 0 ? "空売り" : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
