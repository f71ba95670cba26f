using Xamarin.Forms;
using AppCommon.Views;
using AppCommon.Converters;

namespace ElnoRex.Views
{
    // PriceInfoView has its code-behind but no Views/PriceInfoView.xaml; the layout
    // is built here in code. The panel heads the
    // futures and options detail views, bound to their ResultObj (a KVOwner whose keys the detail
    // reply gives as "Symbol_<name>"): price and change, the session's prices and volume, and the
    // three rows PriceInfoViewBase shows or hides (trade value, ask and bid with their volumes).
    public partial class PriceInfoView
    {
        View _tradValue, _askVolume, _bidVolume;

        protected override View TradValue => _tradValue;
        protected override View AskVolume => _askVolume;
        protected override View BidVolume => _bidVolume;

        static readonly IValueConverter Fmt = new StringToFormattedDecimalConverter();

        void InitializeComponent()
        {
            var rows = new StackLayout { Spacing = 0 };
            rows.Children.Add(Row("現在値", "Symbol_Price", "{0:#,0.##}"));
            rows.Children.Add(Row("前日比", "Symbol_ChangedPrice", "{0:+#,0.##;-#,0.##;0}", "Symbol_ChangedRatio", "({0:+#,0.00;-#,0.00;0.00}%)"));
            rows.Children.Add(Row("始値", "Symbol_OpenPrice", "{0:#,0.##}"));
            rows.Children.Add(Row("高値", "Symbol_HighPrice", "{0:#,0.##}"));
            rows.Children.Add(Row("安値", "Symbol_LowPrice", "{0:#,0.##}"));
            rows.Children.Add(Row("出来高", "Symbol_Volume", "{0:N0}"));
            rows.Children.Add(_tradValue = Row("売買代金", "Symbol_TradValue", "{0:N0}"));
            rows.Children.Add(_askVolume = Row("売気配", "Symbol_Ask", "{0:#,0.##}", "Symbol_AskVolume", "({0:N0})"));
            rows.Children.Add(_bidVolume = Row("買気配", "Symbol_Bid", "{0:#,0.##}", "Symbol_BidVolume", "({0:N0})"));
            Content = rows;
        }

        /// <summary>Caption on the left, the key's value (and a second one after it) on the right.</summary>
        static View Row(string caption, string key, string fmt, string key2 = null, string fmt2 = null)
        {
            var g = new Grid { Padding = new Thickness(10, 4), ColumnSpacing = 4 };
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var title = new Label { Text = caption, VerticalTextAlignment = TextAlignment.Center };
            title.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            g.Children.Add(title, 0, 0);
            var values = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Spacing = 4 };
            values.Children.Add(Value(key, fmt));
            if (key2 != null)
                values.Children.Add(Value(key2, fmt2));
            g.Children.Add(values, 1, 0);
            return g;
        }

        static Label Value(string key, string fmt)
        {
            var l = new Label { HorizontalTextAlignment = TextAlignment.End, VerticalTextAlignment = TextAlignment.Center };
            l.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            l.SetBinding(Label.TextProperty, new Binding("KV.[" + key + "]", converter: Fmt, converterParameter: fmt));
            return l;
        }
    }
}
