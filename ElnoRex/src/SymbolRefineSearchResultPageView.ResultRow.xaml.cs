/*
 * Builds, in code, the cell used for each row of a symbol search result list, returning a ViewCell
 * whose outer grid holds a content area and a thin separator. The content area shows the item's
 * name, code, exchange and a flag image on the left. On the right, two panels stacked in the same
 * place are each shown or hidden by binding the list's CurrentCellIndex through one converter,
 * with parameter "0" or "1". All row data comes from bindings into the item's KV indexer, mostly
 * through converters. Every style, converter and color is fetched by key through GetResource.
 */
using AppCommon.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolRefineSearchResultPageView : AppCommon.Views.SymbolRefineSearchResultPageViewBase
    {

        /// <summary>
        /// Looks a key up in the page's own Resources first and falls back to the application-wide
        /// dictionary, so a page-level entry overrides an application one with the same key.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            // Reached when the page has no Resources or lacks the key; the application
            // dictionary's indexer is then the only source.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Each cast of a GetResource result below (Style, IValueConverter, Color) throws at build
        /// time if the key maps to a value of another type.
        /// </summary>
        private ViewCell LoadDataTemplate()
        {
            var cell = new ViewCell();

            var grid = new Grid
            {
                Margin = new Thickness(15, 0),
                RowSpacing = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Row 0 takes all remaining height for the content, while row 1 is fixed at one unit
            // for the separator line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var contentGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                Style = (Style)GetResource("ListViewRowPadding"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentGrid, 0);
            // Content rows split the height 2:1, so in a 60-unit tall area the name row gets 40
            // and the code/exchange row 20.
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Columns split the width 3:4: left for identity fields, right for the switchable
            // value panels; in 350 units that is 150 and 200.
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

            var nameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)GetResource("Grid_Data_SymbolName"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 0);
            // The bracketed path indexes into the KV property with the string key, so the row item
            // must expose KV with a string indexer.
            nameLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolName]"));
            contentGrid.Children.Add(nameLabel);

            // Code, exchange and flag sit side by side in the second content row under the name.
            var infoStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(infoStack, 1);
            Grid.SetColumn(infoStack, 0);

            var codeLabel = new Label
            {
                Style = (Style)GetResource("Grid_Data_SymbolCode"),
                VerticalOptions = LayoutOptions.Center
            };
            codeLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolCode]"));
            infoStack.Children.Add(codeLabel);

            var exchangeLabel = new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Style = (Style)GetResource("Grid_Data_Exchange"),
                VerticalOptions = LayoutOptions.Center
            };
            exchangeLabel.SetBinding(Label.TextProperty, new Binding("KV.[ExchangeName]"));
            infoStack.Children.Add(exchangeLabel);

            var flagImage = new FileImage
            {
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            // The flag image source is derived from SecurityType by the FlagConv converter rather
            // than bound to a path.
            flagImage.SetBinding(FileImage.SourceProperty, new Binding("KV.[SecurityType]", converter: (IValueConverter)GetResource("FlagConv")));
            infoStack.Children.Add(flagImage);

            contentGrid.Children.Add(infoStack);

            var yieldGrid = new Grid();
            Grid.SetRowSpan(yieldGrid, 2);
            Grid.SetColumn(yieldGrid, 1);
            // Bound to _list, not to the row item, so every row's panel reacts together when
            // CurrentCellIndex on _list changes.
            yieldGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrentCellIndex", converter: (IValueConverter)GetResource("strComp"), converterParameter: "0", source: _list));

            var yieldLabel = new Label
            {
                Margin = new Thickness(0, 0, 12, 0),
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)GetResource("Grid_Data_Price"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(yieldLabel, 0);
            // Read as a .NET format string with positive, negative and zero sections: 1234.5 gives
            // "1,234.5%", -3 gives "-3%", 0 gives "0%".
            yieldLabel.SetBinding(Label.TextProperty, new Binding("KV.[HaitouRimawari]", converter: (IValueConverter)GetResource("Str2FmtDecConv"), converterParameter: "{0:#,0.##;-#,0.##;0.##}%"));
            yieldGrid.Children.Add(yieldLabel);

            var minimumTradeGrid = new Grid
            {
                ColumnSpacing = 3,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(minimumTradeGrid, 1);
            // Value column takes the spare width while the unit column sizes to its text, keeping
            // units right-aligned next to the number.
            minimumTradeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            minimumTradeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // AdjustLabel fills its column and right-aligns the text so numbers line up at the
            // unit label.
            var minimumTradeLabel = new AdjustLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)GetResource("Grid_Data_Price"),
                VerticalTextAlignment = TextAlignment.Center
            };
            // The outer row grid itself is handed to PriceConv as the converter parameter; the
            // same is done for the price label below.
            minimumTradeLabel.SetBinding(Label.TextProperty, new Binding("KV.[MinimumTradeValue]", converter: (IValueConverter)GetResource("PriceConv"), converterParameter: grid));
            minimumTradeGrid.Children.Add(minimumTradeLabel);

            var minimumTradeUnitLabel = new Label { Style = (Style)GetResource("Grid_Data_Unit") };
            Grid.SetColumn(minimumTradeUnitLabel, 1);
            // The unit text is derived from SecurityType, the same field that picks the flag
            // image.
            minimumTradeUnitLabel.SetBinding(Label.TextProperty, new Binding("KV.[SecurityType]", converter: (IValueConverter)GetResource("SecTUnitConv")));
            minimumTradeGrid.Children.Add(minimumTradeUnitLabel);

            yieldGrid.Children.Add(minimumTradeGrid);
            contentGrid.Children.Add(yieldGrid);

            var priceGrid = new Grid
            {
                ColumnSpacing = 3,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(priceGrid, 2);
            Grid.SetColumn(priceGrid, 1);
            // Uses the same converter and source as yieldGrid with parameter "1", so which panel
            // is visible depends on what strComp returns for each parameter.
            priceGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrentCellIndex", converter: (IValueConverter)GetResource("strComp"), converterParameter: "1", source: _list));

            var priceValueGrid = new Grid();
            // Price and its unit share column 0 of priceGrid; the HasYuutai text goes to column 1.
            Grid.SetColumn(priceValueGrid, 0);
            priceValueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            priceValueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var priceLabel = new AdjustLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)GetResource("Grid_Data_Price"),
                VerticalTextAlignment = TextAlignment.Center
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("KV.[CalculatedPrice]", converter: (IValueConverter)GetResource("PriceConv"), converterParameter: grid));
            priceValueGrid.Children.Add(priceLabel);

            var priceUnitLabel = new Label { Style = (Style)GetResource("Grid_Data_Unit") };
            Grid.SetColumn(priceUnitLabel, 1);
            priceUnitLabel.SetBinding(Label.TextProperty, new Binding("KV.[SecurityType]", converter: (IValueConverter)GetResource("SecTUnitConv")));
            priceValueGrid.Children.Add(priceUnitLabel);

            priceGrid.Children.Add(priceValueGrid);

            var benefitLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)GetResource("Grid_Data_Label"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(benefitLabel, 1);
            // HasYuutai is turned into display text by BStrToStrConv.
            benefitLabel.SetBinding(Label.TextProperty, new Binding("KV.[HasYuutai]", converter: (IValueConverter)GetResource("BStrToStrConv")));
            priceGrid.Children.Add(benefitLabel);

            contentGrid.Children.Add(priceGrid);
            grid.Children.Add(contentGrid);

            // Placed in the one-unit row 1 of the outer grid, below the content.
            var separator = new SeparaterView { BorderColor = (Color)GetResource("SeparateLineColor") };
            Grid.SetRow(separator, 1);
            grid.Children.Add(separator);

            // The outer grid becomes the cell's view; a fresh tree is built on each call, so cells
            // share no controls.
            cell.View = grid;
            return cell;
        }
    }
}
