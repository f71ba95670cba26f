/*
 * Builds, in code, the list cell that each row of the symbol list shows, and looks up the styles
 * and converters it needs by key. LoadDataTemplate nests grids: an outer grid holds the row
 * content above a one-pixel separator. The content grid puts the symbol details on the left and
 * two alternative panels on the right, one for price and change and one for ask and bid. Item
 * fields are read through indexer bindings on KV of the row's binding context, while the panels'
 * visibility follows CurrentCellIndex on _list. Every static style and converter is fetched
 * through FindStaticResource, so a missing key throws while the cell is being built.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;
using AppCommon.Converters;

namespace ElnoRex.Views
{
    public partial class SymbolListSheetView : AppCommon.Views.SymbolListSheetViewBase
    {
        /// <summary>
        /// Returns a new ViewCell on every call, so each row gets its own control tree and
        /// bindings. Nothing here sets a binding context, so the item bindings resolve against
        /// whatever context the list gives the cell.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Outer row container: the star row takes the content and the fixed one-pixel row
            // holds the separator. This same grid is passed as the converter parameter to the
            // price, arrow, ask and bid converters below.
            var grid = new Grid
            {
                StyleId = "_grid",
                Margin = new Thickness(15, 0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(1) },
                },
            };

            // Splits width 3:4 between the symbol details and the value panels. For example, a
            // 350-wide area gives about 150 and 200 before column spacing.
            var content = new Grid
            {
                Style = (Style)FindStaticResource("ListViewRowPadding"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                },
            };

            // Symbol name, code, exchange and type flag
            var symbolArea = new Grid
            {
                Margin = new Thickness(0, 1),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                },
            };
            // Spanning both content rows lets the name and code stack use the full row height on
            // the left.
            Grid.SetRow(symbolArea, 0);
            Grid.SetRowSpan(symbolArea, 2);
            Grid.SetColumn(symbolArea, 0);

            var symbolName = new Label { Style = (Style)FindStaticResource("Grid_Data_SymbolNameS") };
            Grid.SetRow(symbolName, 0);
            Grid.SetColumn(symbolName, 0);
            // 'KV.[SymbolNameS]' is an indexer path: it reads the item's KV property and indexes
            // it with the key SymbolNameS. Every other item binding in this method follows the
            // same pattern.
            symbolName.SetBinding(Label.TextProperty, new Binding("KV.[SymbolNameS]"));
            symbolArea.Children.Add(symbolName);

            // Horizontal strip under the name holding code, exchange and flag side by side.
            var codeRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(codeRow, 1);
            Grid.SetColumn(codeRow, 0);

            var symbolCode = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_SymbolCode"),
                VerticalOptions = LayoutOptions.Center,
            };
            symbolCode.SetBinding(Label.TextProperty, new Binding("KV.[SymbolForDisp]"));
            codeRow.Children.Add(symbolCode);

            var exchange = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_Exchange"),
                VerticalOptions = LayoutOptions.Center,
            };
            exchange.SetBinding(Label.TextProperty, new Binding("KV.[ExchangeNameForDisp]"));
            codeRow.Children.Add(exchange);

            var flag = new FileImage
            {
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
            };
            // The image source is chosen by FlagConv from SecurityType. The unit label below reads
            // the same field through a different converter.
            flag.SetBinding(FileImage.SourceProperty,
                new Binding("KV.[SecurityType]", converter: (IValueConverter)FindStaticResource("FlagConv")));
            codeRow.Children.Add(flag);

            symbolArea.Children.Add(codeRow);
            content.Children.Add(symbolArea);

            // Price, time and change (cell index 0)
            var priceArea = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(15) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
            };
            // No row is set, so it starts at row 0 and spans both rows of the right-hand column,
            // the same place quoteArea occupies.
            Grid.SetRowSpan(priceArea, 2);
            Grid.SetColumn(priceArea, 1);
            // Both right-hand panels bind IsVisible to CurrentCellIndex on _list rather than to
            // the item, using strComp with "0" here and "1" for quoteArea. The converter's result
            // for the list's current index therefore decides which panel a row shows.
            priceArea.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CurrentCellIndex",
                    converter: (IValueConverter)FindStaticResource("strComp"),
                    converterParameter: "0",
                    source: _list));

            // The price text takes the remaining width and the unit label only what it needs.
            var priceRow = new Grid
            {
                ColumnSpacing = 3,
                VerticalOptions = LayoutOptions.Center,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };
            Grid.SetRow(priceRow, 0);
            Grid.SetColumn(priceRow, 0);

            var price = new AdjustLabel { Style = (Style)FindStaticResource("Grid_Data_Price") };
            // The value goes to BlinkTextProperty rather than Text. PriceConv receives the outer
            // row grid as its parameter instead of a format string.
            price.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[Price]",
                    converter: (IValueConverter)FindStaticResource("PriceConv"),
                    converterParameter: grid));
            price.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            priceRow.Children.Add(price);

            var unit = new Label { Style = (Style)FindStaticResource("Grid_Data_Unit") };
            Grid.SetColumn(unit, 1);
            unit.SetBinding(Label.TextProperty,
                new Binding("KV.[SecurityType]", converter: (IValueConverter)FindStaticResource("SecTUnitConv")));
            priceRow.Children.Add(unit);

            priceArea.Children.Add(priceRow);

            // Placed in the fixed 15-wide middle column between price and change. Its UpDown value
            // is derived by ArrowConv from the same Price field as the price label.
            var arrow = new UpDownArrow { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(arrow, 0);
            Grid.SetColumn(arrow, 1);
            arrow.SetBinding(UpDownArrow.UpDownProperty,
                new Binding("KV.[Price]",
                    converter: (IValueConverter)FindStaticResource("ArrowConv"),
                    converterParameter: grid));
            priceArea.Children.Add(arrow);

            var priceTime = new BlinkLabel { Style = (Style)FindStaticResource("Grid_Data_Time") };
            Grid.SetRow(priceTime, 1);
            Grid.SetColumn(priceTime, 0);
            // The parameter joins two .NET date patterns with '@': a 14-digit year-to-second
            // pattern and an hour:minute pattern.
            priceTime.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[PriceTime]",
                    converter: (IValueConverter)FindStaticResource("Str2FmtDtConv"),
                    converterParameter: "yyyyMMddHHmmss@HH:mm"));
            priceTime.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            priceTime.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            priceArea.Children.Add(priceTime);

            var changedPrice = new AdjustLabel { Style = (Style)FindStaticResource("Grid_Data_Price") };
            Grid.SetRow(changedPrice, 0);
            Grid.SetColumn(changedPrice, 2);
            changedPrice.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[ChangedPrice]",
                    converter: (IValueConverter)FindStaticResource("PriceConvSigned"),
                    converterParameter: grid));
            changedPrice.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            // Text and colour come from the same field through separate bindings. PriceConvSigned
            // formats the text while PMColorConv picks the colour from ChangedPrice.
            changedPrice.SetBinding(Label.TextColorProperty,
                new Binding("KV.[ChangedPrice]", converter: (IValueConverter)FindStaticResource("PMColorConv")));
            changedPrice.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            priceArea.Children.Add(changedPrice);

            var changedRatio = new BlinkLabel { Style = (Style)FindStaticResource("Grid_Data_ChangePar") };
            Grid.SetRow(changedRatio, 1);
            Grid.SetColumn(changedRatio, 2);
            // The format has three sections, for positive, negative and zero values. Applied as a
            // composite format, 1234.5 becomes "+1,234.5%".
            changedRatio.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[ChangedRatio]",
                    converter: (IValueConverter)FindStaticResource("Str2FmtDecConv"),
                    converterParameter: "{0:+#,0.##; -#,0.##; 0.##}%"));
            changedRatio.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            changedRatio.SetBinding(Label.TextColorProperty,
                new Binding("KV.[ChangedRatio]", converter: (IValueConverter)FindStaticResource("PMColorConv")));
            priceArea.Children.Add(changedRatio);

            content.Children.Add(priceArea);

            // Ask and bid (cell index 1)
            var quoteArea = new Grid();
            // quoteArea has no row or column definitions. The Grid lays out the rows and columns
            // its four labels ask for, indices 0 and 1 each.
            Grid.SetRowSpan(quoteArea, 2);
            Grid.SetColumn(quoteArea, 1);
            quoteArea.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CurrentCellIndex",
                    converter: (IValueConverter)FindStaticResource("strComp"),
                    converterParameter: "1",
                    source: _list));

            var ask = new AdjustLabel { Style = (Style)FindStaticResource("Grid_Data_AskBid") };
            Grid.SetRow(ask, 0);
            Grid.SetColumn(ask, 0);
            ask.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[Ask]",
                    converter: (IValueConverter)FindStaticResource("PriceConv"),
                    converterParameter: grid));
            ask.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            // DownColor and UpColor are set as dynamic resources, so unlike the FindStaticResource
            // values they follow later changes to those resource entries. The ask side uses
            // DownColor and the bid side UpColor.
            ask.SetDynamicResource(Label.TextColorProperty, "DownColor");
            quoteArea.Children.Add(ask);

            var askVolume = new BlinkLabel { Style = (Style)FindStaticResource("Grid_Data_Volume") };
            Grid.SetRow(askVolume, 1);
            Grid.SetColumn(askVolume, 0);
            // "{0:N0}" gives group separators and no decimals. For example, 12345.6 shows as
            // "12,346" in a culture using comma grouping.
            askVolume.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[AskVolume]",
                    converter: (IValueConverter)FindStaticResource("Str2FmtDecConv"),
                    converterParameter: "{0:N0}"));
            askVolume.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            askVolume.SetDynamicResource(Label.TextColorProperty, "DownColor");
            askVolume.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            quoteArea.Children.Add(askVolume);

            var bid = new AdjustLabel { Style = (Style)FindStaticResource("Grid_Data_AskBid") };
            Grid.SetRow(bid, 0);
            Grid.SetColumn(bid, 1);
            bid.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[Bid]",
                    converter: (IValueConverter)FindStaticResource("PriceConv"),
                    converterParameter: grid));
            bid.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            bid.SetDynamicResource(Label.TextColorProperty, "UpColor");
            quoteArea.Children.Add(bid);

            var bidVolume = new BlinkLabel { Style = (Style)FindStaticResource("Grid_Data_Volume") };
            Grid.SetRow(bidVolume, 1);
            Grid.SetColumn(bidVolume, 1);
            bidVolume.SetBinding(BlinkLabel.BlinkTextProperty,
                new Binding("KV.[BidVolume]",
                    converter: (IValueConverter)FindStaticResource("Str2FmtDecConv"),
                    converterParameter: "{0:N0}"));
            bidVolume.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.End);
            bidVolume.SetDynamicResource(Label.TextColorProperty, "UpColor");
            bidVolume.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            quoteArea.Children.Add(bidVolume);

            content.Children.Add(quoteArea);

            // Content fills the outer star row; the separator is added next into row 1.
            grid.Children.Add(content);

            var separator = new SeparaterView { HeightRequest = 1 };
            Grid.SetRow(separator, 1);
            // Bound dynamically like the ask and bid colours, so a change to SeparateLineColor
            // repaints existing rows.
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
            grid.Children.Add(separator);

            // Wrapping the grid in a ViewCell gives the list a cell it can host. It is returned as
            // object to the caller.
            var cell = new ViewCell { View = grid };
            return cell;
        }

        /// <summary>
        /// Looks up a key in the view's own Resources first, then in the application's, so a key
        /// present in both returns the view's value. It throws KeyNotFoundException naming the key
        /// when neither has it. Callers cast the result, so an entry of the wrong type fails there
        /// with an InvalidCastException.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Application.Current is checked for null before its dictionary is read.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
