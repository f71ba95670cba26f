/*
 * Builds one list row in code for a table of CFD rates. The left column holds a symbol image, the
 * symbol code and the day's change. The middle and right columns hold the bid and ask prices with
 * up/down arrows, and the high and low prices sit below them. Every value is bound to a key of the
 * `KV` indexer on the row's binding context. Styles and converters come from LookupResource, which
 * checks the page's resources before the application's. The outer grid is passed as the converter
 * parameter to the price, change and arrow converters.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AppCommon.Controls;
using AppCommon.Views;
using ElnoRex.Controls;

namespace ElnoRex.Views
{
    public partial class CfdRateSymbolPageView : PageViewBase
    {
        /// <summary>
        /// 銘柄ごとのレート行を生成します
        /// </summary>
        private ViewCell CreateRateCell()
        {
            // Each call builds a fresh set of controls. bidPrice and askPrice are created up front
            // so that they can be registered by name before they are laid out.
            var cell = new ViewCell();
            var grid = new Grid();
            var bidPrice = new AdjustLabel();
            var askPrice = new AdjustLabel();

            INameScope nameScope = new NameScope();
            // The name scope is attached to the cell, so `_grid`, `_bidPrice` and `_askPrice` are
            // scoped to this row. Rows built by repeated calls can reuse the same names without
            // clashing.
            NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("_grid", grid);
            // StyleId is given the same string as the registered name, so either lookup finds the
            // same element.
            grid.StyleId = "_grid";
            nameScope.RegisterName("_bidPrice", bidPrice);
            bidPrice.StyleId = "_bidPrice";
            nameScope.RegisterName("_askPrice", askPrice);
            askPrice.StyleId = "_askPrice";

            grid.Margin = new Thickness(0, 0, 5, 0);
            grid.ColumnSpacing = 2;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.RowSpacing = 0;
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Row 1 is fixed at one unit to match the separator's HeightRequest of 1. Row 0 takes
            // all remaining height for the rate content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var content = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Style = LookupResource<Style>("ListViewRowPadding"),
            };
            // The star rows split the height 2:1:2. For a 50-unit tall content area this gives 20,
            // 10 and 20. Prices span the top two rows, and high, low and the change sit in the
            // bottom row.
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            // The columns are symbol info (6*), bid (two 3* columns), bid arrow (15 fixed), ask
            // (two 3* columns) and ask arrow (15 fixed). With ColumnSpacing 0 and 210 units left
            // after the fixed 30, the star total of 18 gives 70 for column 0 and 35 for each price
            // column.
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });

            // 銘柄画像
            var imageGrid = new Grid { Margin = new Thickness(15, 4, 15, 0) };
            // The image is confined to row 0 of column 0, above the symbol code.
            Grid.SetRow(imageGrid, 0);
            Grid.SetColumn(imageGrid, 0);
            imageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            imageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            imageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            imageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var symbolImage = new CPImage
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
            };
            Grid.SetColumn(symbolImage, 0);
            Grid.SetColumnSpan(symbolImage, 5);
            Grid.SetRowSpan(symbolImage, 2);
            // The image source is derived from the Symbol value by the CfdConv converter. The code
            // label below shows the same value as plain text.
            symbolImage.SetBinding(CPImage.ImageSourceProperty,
                new Binding("KV.[Symbol]", converter: LookupResource<IValueConverter>("CfdConv")));
            imageGrid.Children.Add(symbolImage);
            content.Children.Add(imageGrid);

            // 銘柄コード
            var symbolCode = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                Style = LookupResource<Style>("Grid_Data_SymbolCode"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetRow(symbolCode, 1);
            Grid.SetColumn(symbolCode, 0);
            symbolCode.SetBinding(Label.TextProperty, new Binding("KV.[Symbol]"));
            content.Children.Add(symbolCode);

            // 前日比
            var changedStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
            };
            Grid.SetRow(changedStack, 2);
            Grid.SetColumn(changedStack, 0);

            // The title text is fixed. Its colour is a dynamic resource, so it follows changes to
            // `TextColor2` while the page is shown.
            var changedTitle = new AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = LookupResource<Style>("FX_val"),
                Text = "前日比：",
                VerticalTextAlignment = TextAlignment.End,
            };
            changedTitle.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            changedStack.Children.Add(changedTitle);

            var changedPrice = new AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = LookupResource<Style>("FX_val"),
                VerticalTextAlignment = TextAlignment.End,
            };
            // Text and colour both read `ChangedPrice`, so they update together. PriceConvSigned
            // formats the value with the outer grid as its parameter, and PMColorConv picks the
            // colour from the same value.
            changedPrice.SetBinding(Label.TextProperty,
                new Binding("KV.[ChangedPrice]", converter: LookupResource<IValueConverter>("PriceConvSigned"), converterParameter: grid));
            changedPrice.SetBinding(Label.TextColorProperty,
                new Binding("KV.[ChangedPrice]", converter: LookupResource<IValueConverter>("PMColorConv")));
            changedStack.Children.Add(changedPrice);
            content.Children.Add(changedStack);

            // 売値
            Grid.SetRow(bidPrice, 0);
            Grid.SetRowSpan(bidPrice, 2);
            Grid.SetColumn(bidPrice, 1);
            Grid.SetColumnSpan(bidPrice, 2);
            bidPrice.HorizontalTextAlignment = TextAlignment.Center;
            bidPrice.SetBinding(BlinkLabel.BlinkFormattedTextProperty,
                new Binding("KV.[Bid]", converter: LookupResource<IValueConverter>("PriceConv"), converterParameter: grid));
            bidPrice.Style = LookupResource<Style>("FX_Price1");
            content.Children.Add(bidPrice);

            // The arrow sits in the fixed 15-unit column 3 and is centred over the bid's two rows.
            // BArrowConv turns the Bid value into its direction.
            var bidArrow = new UpDownArrow { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(bidArrow, 0);
            Grid.SetRowSpan(bidArrow, 2);
            Grid.SetColumn(bidArrow, 3);
            bidArrow.SetBinding(UpDownArrow.UpDownProperty,
                new Binding("KV.[Bid]", converter: LookupResource<IValueConverter>("BArrowConv"), converterParameter: grid));
            content.Children.Add(bidArrow);

            // 高値
            var highPrice = new AdjustLabel();
            Grid.SetRow(highPrice, 2);
            Grid.SetColumn(highPrice, 1);
            Grid.SetColumnSpan(highPrice, 2);
            // The string format "高値：{0}" is applied to the PriceConv result. The label is
            // bottom-aligned in row 2, directly under the bid.
            highPrice.SetBinding(BlinkLabel.BlinkFormattedTextProperty,
                new Binding("KV.[HighPrice]", converter: LookupResource<IValueConverter>("PriceConv"), converterParameter: grid, stringFormat: "高値：{0}"));
            highPrice.HorizontalTextAlignment = TextAlignment.Center;
            highPrice.Style = LookupResource<Style>("FX_val");
            highPrice.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            highPrice.VerticalTextAlignment = TextAlignment.End;
            content.Children.Add(highPrice);

            // 買値
            Grid.SetRow(askPrice, 0);
            Grid.SetRowSpan(askPrice, 2);
            Grid.SetColumn(askPrice, 4);
            Grid.SetColumnSpan(askPrice, 2);
            askPrice.HorizontalTextAlignment = TextAlignment.Center;
            askPrice.SetBinding(BlinkLabel.BlinkFormattedTextProperty,
                new Binding("KV.[Ask]", converter: LookupResource<IValueConverter>("PriceConv"), converterParameter: grid));
            askPrice.Style = LookupResource<Style>("FX_Price1");
            content.Children.Add(askPrice);

            // The ask arrow uses AArrowConv rather than BArrowConv, and sits in the fixed column
            // 6.
            var askArrow = new UpDownArrow { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(askArrow, 0);
            Grid.SetRowSpan(askArrow, 2);
            Grid.SetColumn(askArrow, 6);
            askArrow.SetBinding(UpDownArrow.UpDownProperty,
                new Binding("KV.[Ask]", converter: LookupResource<IValueConverter>("AArrowConv"), converterParameter: grid));
            content.Children.Add(askArrow);

            // 安値
            var lowPrice = new AdjustLabel();
            Grid.SetRow(lowPrice, 2);
            Grid.SetColumn(lowPrice, 4);
            Grid.SetColumnSpan(lowPrice, 2);
            lowPrice.SetBinding(BlinkLabel.BlinkFormattedTextProperty,
                new Binding("KV.[LowPrice]", converter: LookupResource<IValueConverter>("PriceConv"), converterParameter: grid, stringFormat: "安値：{0}"));
            lowPrice.HorizontalTextAlignment = TextAlignment.Center;
            lowPrice.Style = LookupResource<Style>("FX_val");
            lowPrice.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            lowPrice.VerticalTextAlignment = TextAlignment.End;
            content.Children.Add(lowPrice);

            // Content is added without a row setting, so it lands in the outer grid's row 0, the
            // star row.
            grid.Children.Add(content);

            // 区切り線
            var separater = new SeparaterView { HeightRequest = 1 };
            // The separator fills the one-unit row 1. Its colour is a dynamic resource, so it
            // tracks theme changes.
            Grid.SetRow(separater, 1);
            separater.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
            grid.Children.Add(separater);

            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// The page's own Resources are searched first, so a page-level entry overrides an
        /// application-level one with the same key. When Resources is null or lacks the key,
        /// Application.Current.Resources is indexed directly. A key missing there fails with an
        /// exception rather than returning default. A value of the wrong type throws on the cast in
        /// either branch.
        /// </summary>
        private T LookupResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
