/*
 * Builds in code the list-row template for the exchange symbol list and hands it back as a
 * ViewCell. The outer grid holds the row content above a one-unit separator. The content grid
 * carries two flag images, the symbol code, the change from the previous day, bid and ask prices
 * split into two labels with an up/down arrow, and high and low labels. Three helpers place and
 * bind the repeated price, arrow and range pieces, and every binding reads an entry of the "KV"
 * indexer on the cell's binding context. Styles and converters come from FindStaticResourceOrNull,
 * which checks page resources before application resources.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExchangeSymbolPageView : PageViewBase, IDisposable
    {

        // Row of the symbol list: flags, code, change, bid/ask with arrows, high and low
        private ViewCell CreateSymbolCell()
        {
            var cell = new ViewCell();
            // Each cell gets its own NameScope, so the names registered below ("_grid",
            // "_bidPrice" and the rest) belong to this row and do not clash with the same names
            // registered by every other row built here.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            var grid = new Grid
            {
                StyleId = "_grid",
                Margin = new Thickness(0, 0, 5, 0),
                ColumnSpacing = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
            };
            ((INameScope)nameScope).RegisterName("_grid", grid);
            // Row 0 takes all remaining height for the content, and row 1 is exactly one unit tall
            // to hold the separator added at the end.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var rowGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Style = (Style)FindStaticResourceOrNull("ListViewRowPadding"),
            };
            // Rows split height 2:1:2. In a 50-unit content area that gives rows of 20, 10 and 20:
            // flags on top, the symbol code in the middle, and the change, high and low labels at
            // the bottom.
            rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            // Column 0 is the symbol block, columns 1–3 are bid upper, bid lower and bid arrow,
            // and 4–6 are the same for ask. The two 15-unit arrow columns are fixed and the 21
            // stars share the rest. At 330 units wide, 300 remain, so column 0 gets about 85.7 and
            // each 3-star column about 42.9.
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });

            // Flags
            var flagGrid = new Grid { Margin = new Thickness(15, 4, 15, 0) };
            Grid.SetRow(flagGrid, 0);
            Grid.SetColumn(flagGrid, 0);
            // The four equal columns total 8 stars. The first flag spans columns 0–2 (three
            // quarters), the second spans 1–2, and column 3 stays empty.
            for (int i = 0; i < 4; i++)
            {
                flagGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            }

            var firstFlag = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Start };
            Grid.SetColumn(firstFlag, 0);
            Grid.SetColumnSpan(firstFlag, 3);
            // Both flags bind the same symbol entry through the same converter, and only the
            // converter parameter differs ("0" here, "1" for the second flag).
            firstFlag.SetBinding(Image.SourceProperty,
                new Binding("KV.[Symbol]", converter: (IValueConverter)FindStaticResourceOrNull("FlagConv"), converterParameter: "0"));
            flagGrid.Children.Add(firstFlag);

            // The top margin and end alignment push this flag down, while the first flag sits at
            // the start, so the two images overlap at an offset.
            var secondFlag = new Image
            {
                Margin = new Thickness(0, 6, 0, 0),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.End,
            };
            Grid.SetColumn(secondFlag, 1);
            Grid.SetColumnSpan(secondFlag, 2);
            secondFlag.SetBinding(Image.SourceProperty,
                new Binding("KV.[Symbol]", converter: (IValueConverter)FindStaticResourceOrNull("FlagConv"), converterParameter: "1"));
            flagGrid.Children.Add(secondFlag);
            rowGrid.Children.Add(flagGrid);

            // Symbol code
            var symbolLabel = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResourceOrNull("Grid_Data_SymbolCode"),
            };
            Grid.SetRow(symbolLabel, 1);
            Grid.SetColumn(symbolLabel, 0);
            symbolLabel.SetBinding(Label.TextProperty, new Binding("KV.[Symbol]"));
            rowGrid.Children.Add(symbolLabel);

            // Change from previous day
            var changeStack = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            Grid.SetRow(changeStack, 2);
            Grid.SetColumn(changeStack, 0);

            var changeCaption = new AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)FindStaticResourceOrNull("FX_val"),
                Text = "前日比：",
                VerticalTextAlignment = TextAlignment.End,
            };
            // A dynamic resource rather than a fixed color, so the caption follows later changes
            // to the "TextColor2" resource entry.
            changeCaption.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            changeStack.Children.Add(changeCaption);

            var changeValue = new AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)FindStaticResourceOrNull("FX_val"),
                VerticalTextAlignment = TextAlignment.End,
            };
            // The converter receives the outer grid as its parameter, as the price, arrow and
            // range converters below do. The color converter that follows gets no parameter.
            changeValue.SetBinding(Label.TextProperty,
                new Binding("KV.[ChangedPrice]", converter: (IValueConverter)FindStaticResourceOrNull("PriceConvSigned"), converterParameter: grid));
            changeValue.SetBinding(Label.TextColorProperty,
                new Binding("KV.[ChangedPrice]", converter: (IValueConverter)FindStaticResourceOrNull("PMColorConv")));
            changeStack.Children.Add(changeValue);
            rowGrid.Children.Add(changeStack);

            // Bid
            var bidPrice = CreatePriceLabel(grid, "KV.[Bid]", "forexPriceConv1", "FX_Price1", 1);
            bidPrice.StyleId = "_bidPrice";
            ((INameScope)nameScope).RegisterName("_bidPrice", bidPrice);
            rowGrid.Children.Add(bidPrice);

            var bidPriceLower = CreatePriceLabel(grid, "KV.[Bid]", "forexPriceConv2", "FX_Price2", 2);
            bidPriceLower.StyleId = "_bidPriceLower";
            ((INameScope)nameScope).RegisterName("_bidPriceLower", bidPriceLower);
            rowGrid.Children.Add(bidPriceLower);

            rowGrid.Children.Add(CreateArrow(grid, "KV.[Bid]", "BArrowConv", 3));

            // The high label starts in column 1 and spans two columns, so it sits in row 2 under
            // the two bid labels. The low label below uses columns 4–5 under ask.
            rowGrid.Children.Add(CreateRangeLabel(grid, "KV.[HighPrice]", "高値：{0}", 1));

            // Ask
            var askPrice = CreatePriceLabel(grid, "KV.[Ask]", "forexPriceConv1", "FX_Price1", 4);
            askPrice.StyleId = "_askPrice";
            ((INameScope)nameScope).RegisterName("_askPrice", askPrice);
            rowGrid.Children.Add(askPrice);

            var askPriceLower = CreatePriceLabel(grid, "KV.[Ask]", "forexPriceConv2", "FX_Price2", 5);
            askPriceLower.StyleId = "_askPriceLower";
            ((INameScope)nameScope).RegisterName("_askPriceLower", askPriceLower);
            rowGrid.Children.Add(askPriceLower);

            rowGrid.Children.Add(CreateArrow(grid, "KV.[Ask]", "AArrowConv", 6));

            rowGrid.Children.Add(CreateRangeLabel(grid, "KV.[LowPrice]", "安値：{0}", 4));

            grid.Children.Add(rowGrid);

            // HeightRequest 1 matches the outer grid's one-unit second row.
            var separator = new SeparaterView { HeightRequest = 1 };
            Grid.SetRow(separator, 1);
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
            grid.Children.Add(separator);

            // No binding context is set here, so the KV bindings resolve once the list assigns one
            // to the cell.
            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// Prices span rows 0–1, beside the flags and symbol code and above the range labels. The
        /// value goes to BlinkLabel's BlinkFormattedText property rather than Text.
        /// </summary>
        private AdjustLabel CreatePriceLabel(Grid grid, string path, string converterKey, string styleKey, int column)
        {
            var label = new AdjustLabel { Style = (Style)FindStaticResourceOrNull(styleKey) };
            Grid.SetRow(label, 0);
            Grid.SetRowSpan(label, 2);
            Grid.SetColumn(label, column);
            label.SetBinding(BlinkLabel.BlinkFormattedTextProperty,
                new Binding(path, converter: (IValueConverter)FindStaticResourceOrNull(converterKey), converterParameter: grid));
            return label;
        }

        private UpDownArrow CreateArrow(Grid grid, string path, string converterKey, int column)
        {
            // Centered vertically across the same two rows the price labels span.
            var arrow = new UpDownArrow { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(arrow, 0);
            Grid.SetRowSpan(arrow, 2);
            Grid.SetColumn(arrow, column);
            arrow.SetBinding(UpDownArrow.UpDownProperty,
                new Binding(path, converter: (IValueConverter)FindStaticResourceOrNull(converterKey), converterParameter: grid));
            return arrow;
        }

        /// <summary>
        /// The binding applies the "PriceConv" converter first and then the format, so a converted
        /// value lands in the {0} slot of the caption text passed in.
        /// </summary>
        private AdjustLabel CreateRangeLabel(Grid grid, string path, string stringFormat, int column)
        {
            var label = new AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResourceOrNull("FX_val"),
                VerticalTextAlignment = TextAlignment.End,
            };
            Grid.SetRow(label, 2);
            Grid.SetColumn(label, column);
            Grid.SetColumnSpan(label, 2);
            label.SetBinding(BlinkLabel.BlinkFormattedTextProperty,
                new Binding(path, converter: (IValueConverter)FindStaticResourceOrNull("PriceConv"), converterParameter: grid, stringFormat: stringFormat));
            // Set after the style, so this dynamic color applies on top of whatever the "FX_val"
            // style sets.
            label.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            return label;
        }

        private object FindStaticResourceOrNull(string key)
        {
            object value;
            // Page resources are searched first, so a page entry overrides an application entry
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // Both Application.Current and its Resources are checked for null before the lookup.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key yields null, and the casts at each call site accept it. A style
            // becomes null, and a binding with no converter passes the raw value through.
            return null;
        }

    }
}
