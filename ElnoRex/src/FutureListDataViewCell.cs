/*
 * Defines list cells whose shown text comes from their own bindable properties. The base class
 * declares the string and colour properties, and Show creates labels bound back to them with the
 * cell itself as the binding source. Each subclass constructor chooses which labels fill the four
 * value slots and calls Build once. Build places them beside the name in a three-column grid and
 * sets View. Properties a subclass never shows, such as OpenPrice or RefPrice, still accept values
 * but display nothing.
 */
using Xamarin.Forms;

// The two row cells FutureListPageView.xaml puts in its lists: the
// values the XAML binds to each, laid out like the page's headers. _list1's row (header 銘柄名 /
// 現在値 / 前日比) shows the name, the price with its arrow, the change and the quote time;
// _list2's row (銘柄名 / 売気配 / 買気配) shows the name, the ask and the bid with their quantities.
namespace ElnoRex.Views
{
    public abstract class FutureListDataViewCellBase : ViewCell
    {
        /// <summary>
        /// Every text property shares this factory: string type, this base class as the declaring
        /// type, and an empty-string default, so an unset value shows as blank rather than null.
        /// </summary>
        static BindableProperty Text(string name) =>
            BindableProperty.Create(name, typeof(string), typeof(FutureListDataViewCellBase), "");

        public static readonly BindableProperty SymbolNameProperty = Text("SymbolName");
        public static readonly BindableProperty PriceProperty = Text("Price");
        public static readonly BindableProperty PriceArrowProperty = Text("PriceArrow");
        /// <summary>
        /// Both colour properties default to Color.Default, which leaves the label's normal text
        /// colour in place until a binding supplies one.
        /// </summary>
        public static readonly BindableProperty PriceArrowColorProperty =
            BindableProperty.Create("PriceArrowColor", typeof(Color), typeof(FutureListDataViewCellBase), Color.Default);
        public static readonly BindableProperty PrevDayDiffProperty = Text("PrevDayDiff");
        public static readonly BindableProperty PrevDayDiffColorProperty =
            BindableProperty.Create("PrevDayDiffColor", typeof(Color), typeof(FutureListDataViewCellBase), Color.Default);
        public static readonly BindableProperty QuoteDateTimeProperty = Text("QuoteDateTime");
        public static readonly BindableProperty VolumeProperty = Text("Volume");
        public static readonly BindableProperty BidPriceProperty = Text("BidPrice");
        public static readonly BindableProperty BidQtyProperty = Text("BidQty");
        public static readonly BindableProperty AskPriceProperty = Text("AskPrice");
        public static readonly BindableProperty AskQtyProperty = Text("AskQty");
        public static readonly BindableProperty OpenPriceProperty = Text("OpenPrice");
        public static readonly BindableProperty HighPriceProperty = Text("HighPrice");
        public static readonly BindableProperty LowPriceProperty = Text("LowPrice");
        public static readonly BindableProperty RefPriceProperty = Text("RefPrice");

        /// <summary>
        /// Each wrapper only forwards to GetValue/SetValue, so bindings and code share one stored
        /// value; the casts rely on the property types declared above.
        /// </summary>
        public string SymbolName { get => (string)GetValue(SymbolNameProperty); set => SetValue(SymbolNameProperty, value); }
        public string Price { get => (string)GetValue(PriceProperty); set => SetValue(PriceProperty, value); }
        public string PriceArrow { get => (string)GetValue(PriceArrowProperty); set => SetValue(PriceArrowProperty, value); }
        public Color PriceArrowColor { get => (Color)GetValue(PriceArrowColorProperty); set => SetValue(PriceArrowColorProperty, value); }
        public string PrevDayDiff { get => (string)GetValue(PrevDayDiffProperty); set => SetValue(PrevDayDiffProperty, value); }
        public Color PrevDayDiffColor { get => (Color)GetValue(PrevDayDiffColorProperty); set => SetValue(PrevDayDiffColorProperty, value); }
        public string QuoteDateTime { get => (string)GetValue(QuoteDateTimeProperty); set => SetValue(QuoteDateTimeProperty, value); }
        public string Volume { get => (string)GetValue(VolumeProperty); set => SetValue(VolumeProperty, value); }
        public string BidPrice { get => (string)GetValue(BidPriceProperty); set => SetValue(BidPriceProperty, value); }
        public string BidQty { get => (string)GetValue(BidQtyProperty); set => SetValue(BidQtyProperty, value); }
        public string AskPrice { get => (string)GetValue(AskPriceProperty); set => SetValue(AskPriceProperty, value); }
        public string AskQty { get => (string)GetValue(AskQtyProperty); set => SetValue(AskQtyProperty, value); }
        public string OpenPrice { get => (string)GetValue(OpenPriceProperty); set => SetValue(OpenPriceProperty, value); }
        public string HighPrice { get => (string)GetValue(HighPriceProperty); set => SetValue(HighPriceProperty, value); }
        public string LowPrice { get => (string)GetValue(LowPriceProperty); set => SetValue(LowPriceProperty, value); }
        public string RefPrice { get => (string)GetValue(RefPriceProperty); set => SetValue(RefPriceProperty, value); }

        /// <summary>A label showing one of the cell's own properties.</summary>
        protected Label Show(BindableProperty p, TextAlignment align = TextAlignment.End)
        {
            var l = new Label { HorizontalTextAlignment = align, VerticalTextAlignment = TextAlignment.Center };
            // Binding by PropertyName with source: this makes the label follow the cell's own
            // property rather than the row's BindingContext; for example, Show(PriceProperty)
            // yields a label bound to path "Price" on the cell.
            l.SetBinding(Label.TextProperty, new Binding(p.PropertyName, source: this));
            return l;
        }

        /// <summary>Name in the 3* column over two lines, the values in the two 2* columns.</summary>
        protected void Build(View col1Top, View col1Bottom, View col2Top, View col2Bottom)
        {
            var g = new Grid { RowSpacing = 0, Padding = new Thickness(10, 2) };
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            g.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            // The name uses the left, right, top, bottom overload to sit in column 0 and span rows
            // 0 up to 2 (exclusive), so it covers both rows.
            g.Children.Add(Show(SymbolNameProperty, TextAlignment.Start), 0, 1, 0, 2);
            g.Children.Add(col1Top, 1, 0);
            g.Children.Add(col1Bottom, 1, 1);
            g.Children.Add(col2Top, 2, 0);
            g.Children.Add(col2Bottom, 2, 1);
            // Assigning View is what makes the grid the cell's content, so a subclass that skips
            // Build shows nothing.
            View = g;
        }
    }

    /// <summary>_list1's row: price and arrow, change (coloured), quote time.</summary>
    public class FutureListDataViewCell : FutureListDataViewCellBase
    {
        public FutureListDataViewCell()
        {
            var arrow = Show(PriceArrowProperty);
            // The arrow's colour needs its own binding because Show binds only the text.
            arrow.SetBinding(Label.TextColorProperty, new Binding(nameof(PriceArrowColor), source: this));
            // End alignment keeps the price and arrow flush right in their column, with 2 units of
            // spacing between them.
            var price = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Spacing = 2 };
            price.Children.Add(Show(PriceProperty));
            price.Children.Add(arrow);
            var diff = Show(PrevDayDiffProperty);
            diff.SetBinding(Label.TextColorProperty, new Binding(nameof(PrevDayDiffColor), source: this));
            // The price with its arrow goes above the quote time in column 1, and the coloured
            // change goes above the volume in column 2.
            Build(price, Show(QuoteDateTimeProperty), diff, Show(VolumeProperty));
        }
    }

    /// <summary>_list2's row: ask over its quantity, bid over its quantity.</summary>
    public class FutureListDataViewCell2 : FutureListDataViewCellBase
    {
        public FutureListDataViewCell2()
        {
            var ask = Show(AskPriceProperty);
            // Ask and bid colours come from the DownColor and UpColor dynamic resources, so they
            // follow resource changes at run time rather than any cell property.
            ask.SetDynamicResource(Label.TextColorProperty, "DownColor");
            var bid = Show(BidPriceProperty);
            bid.SetDynamicResource(Label.TextColorProperty, "UpColor");
            Build(ask, Show(AskQtyProperty), bid, Show(BidQtyProperty));
        }
    }
}
