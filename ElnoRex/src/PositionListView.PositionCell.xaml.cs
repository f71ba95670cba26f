/*
 * Builds, in code, the list cell for one position: a grid whose left column shows the symbol name,
 * side icon, code, exchange and flag, and whose right column holds two overlapping panels
 * (valuation and quantity/account) whose visibility is bound to the owning list's
 * CurrentCellIndex. parentValues must be filled before LoadDataTemplate runs. StaticResource walks
 * it to resolve styles and converters, falling back to the application's resources. ListReference
 * uses it to find the owning PositionListView. Item values come from indexer bindings into the KV
 * property of each cell's binding context. Theme colours are attached as dynamic resources.
 */
using AppCommon.Controls;
using AppCommon.Views;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using ElnoRex.Controls;

namespace ElnoRex.Views
{
	public partial class PositionListView : PositionListViewBase, IOnClose
	{
        private sealed partial class PositionCellTemplate
        {
            /// <summary>
            /// Chain of enclosing objects used for resource lookup and for finding the owning
            /// PositionListView. Order matters, because the first VisualElement holding a key wins.
            /// It must be assigned before LoadDataTemplate, since LINQ's OfType throws
            /// ArgumentNullException on a null source.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Resolves a resource once, at build time. Each VisualElement in parentValues is tried
            /// in array order, then Application.Current.Resources. Non-visual entries in the array
            /// are skipped.
            /// </summary>
            object StaticResource(string key)
            {
                object value;
                // An element with a null Resources dictionary is skipped, not treated as a miss
                // that ends the search.
                foreach (var element in this.parentValues.OfType<VisualElement>())
                {
                    if (element.Resources != null && element.Resources.TryGetValue(key, out value))
                        return value;
                }
                // Application-level resources are the last fallback. If there is no current
                // Application, this step is skipped and the lookup fails.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // A missing key is not swallowed. The exception leaves LoadDataTemplate, so no
                // cell is produced when any style or converter key below is absent.
                throw new KeyNotFoundException(key);
            }

            /// <summary>
            /// The cast throws InvalidCastException if the key resolves to something that is not an
            /// IValueConverter, so converter keys must name converter resources.
            /// </summary>
            IValueConverter Converter(string key)
            {
                return (IValueConverter)this.StaticResource(key);
            }

            /// <summary>
            /// Takes the first PositionListView in parentValues and returns its _list_ as an
            /// explicit binding source. If no such owner is present, null is returned and passed as
            /// the Source of the CurrentCellIndex bindings.
            /// </summary>
            object ListReference()
            {
                var owner = this.parentValues.OfType<PositionListView>().FirstOrDefault();
                return owner != null ? owner._list_ : null;
            }

            /// <summary>
            /// Each call builds a fresh, independent cell tree and repeats every resource lookup.
            /// Nothing is cached between calls, so all keys must be resolvable every time a cell is
            /// created.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                // The outer grid has two rows: the content, and a one-unit separator row beneath
                // it. The horizontal margin of 15 insets both the content and the separator from
                // the list edges.
                var rowGrid = new Grid
                {
                    Margin = new Thickness(15, 0),
                    Padding = new Thickness(0),
                    RowSpacing = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // Star row takes all height left after the fixed separator row. For example, a
                // 61-unit cell with RowSpacing 1 gives 61 − 1 − 1 = 59 to the content.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                // The style is resolved here, so a missing "ListViewRowPadding" key aborts cell
                // creation before any child is built.
                var contentGrid = new Grid
                {
                    RowSpacing = 1,
                    Style = (Style)this.StaticResource("ListViewRowPadding"),
                };
                Grid.SetRow(contentGrid, 0);
                // Rows split 3:2. With 51 units of height and RowSpacing 1, the 50 remaining units
                // become 30 and 20.
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                // Columns split 3:4, so of 70 units of width (before spacing), the symbol block
                // gets 30 and the right-hand panels get 40.
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

                // 銘柄
                var symbolStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 2,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // The symbol block spans both content rows so name and info stack vertically in
                // the left column, independent of the 3:2 row split.
                Grid.SetRow(symbolStack, 0);
                Grid.SetRowSpan(symbolStack, 2);
                Grid.SetColumn(symbolStack, 0);

                var symbolNameLabel = new Label
                {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)this.StaticResource("Grid_Data_SymbolName"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                // Indexer path: reads the "SymbolName" entry from the KV property of the item
                // bound to the cell.
                symbolNameLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolName]"));
                symbolStack.Children.Add(symbolNameLabel);

                var symbolInfoGrid = new Grid
                {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                };
                symbolInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                symbolInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                symbolInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Both side images occupy column 0 of the info grid. Only their visibility
                // bindings, through the strComp converter with parameters "1" and "2" on
                // KV.[Side], determine which one is drawn there.
                var sellImage = new Image { Source = "sell.png" };
                Grid.SetColumn(sellImage, 0);
                sellImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("KV.[Side]", converter: this.Converter("strComp"), converterParameter: "1"));
                symbolInfoGrid.Children.Add(sellImage);

                var buyImage = new Image { Source = "buy.png" };
                Grid.SetColumn(buyImage, 0);
                buyImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("KV.[Side]", converter: this.Converter("strComp"), converterParameter: "2"));
                symbolInfoGrid.Children.Add(buyImage);

                var symbolCodeLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)this.StaticResource("Grid_Data_SymbolCode"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetColumn(symbolCodeLabel, 1);
                // Middle of three equal columns. Code, side icon and exchange each get a third of
                // the left column's width.
                symbolCodeLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolForDisp]"));
                symbolInfoGrid.Children.Add(symbolCodeLabel);

                var exchangeStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetColumn(exchangeStack, 2);

                var exchangeLabel = new Label
                {
                    Style = (Style)this.StaticResource("Grid_Data_Exchange"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The exchange name's visibility comes from KV.[Commodity] via strComp with "2",
                // while its text comes from KV.[ExchangeName], so the two values are bound
                // independently.
                exchangeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("KV.[Commodity]", converter: this.Converter("strComp"), converterParameter: "2"));
                exchangeLabel.SetBinding(Label.TextProperty, new Binding("KV.[ExchangeName]"));
                exchangeStack.Children.Add(exchangeLabel);

                var flagImage = new FileImage
                {
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The flag source is derived from KV.[SecurityType] by the FlagConv converter
                // rather than bound to a file name directly.
                flagImage.SetBinding(FileImage.SourceProperty, new Binding("KV.[SecurityType]", converter: this.Converter("FlagConv")));
                exchangeStack.Children.Add(flagImage);

                symbolInfoGrid.Children.Add(exchangeStack);
                symbolStack.Children.Add(symbolInfoGrid);
                contentGrid.Children.Add(symbolStack);

                // 評価
                var valuationGrid = new Grid();
                // Valuation panel sits in the right column across both rows. The quantity panel
                // below is placed in exactly the same cell.
                Grid.SetRowSpan(valuationGrid, 2);
                Grid.SetColumn(valuationGrid, 1);
                // Visibility depends on the list's CurrentCellIndex, not on the item. Source is
                // the owning list, so one change there flips this panel in every cell at once. The
                // quantity panel uses parameter "1" for the same comparison.
                valuationGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrentCellIndex", converter: this.Converter("strComp"), converterParameter: "0", source: this.ListReference()));
                valuationGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
                valuationGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

                var priceGrid = new Grid { ColumnSpacing = 3 };
                Grid.SetRow(priceGrid, 0);
                Grid.SetColumn(priceGrid, 0);
                priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Auto column sizes to the unit text, and the star column gives the price whatever
                // width remains.
                priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var priceLabel = new AdjustLabel
                {
                    Style = (Style)this.StaticResource("Grid_Data_Price"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // Read as a .NET composite format with positive, negative and zero sections,
                // 1234.567 gives "1,234.57", -0.5 gives "-0.5" and 0 gives "0".
                priceLabel.SetBinding(BlinkLabel.BlinkTextProperty, new Binding("KV.[CalculatedPrice]", converter: this.Converter("Str2FmtDecConv"), converterParameter: "{0:#,0.##;-#,0.##;0.##}"));
                priceGrid.Children.Add(priceLabel);

                var unitLabel = new Label { Style = (Style)this.StaticResource("Grid_Data_Unit") };
                Grid.SetColumn(unitLabel, 1);
                // The unit text is derived from KV.[SecurityType] through SecTUnitConv, the same
                // field that drives the flag image.
                unitLabel.SetBinding(Label.TextProperty, new Binding("KV.[SecurityType]", converter: this.Converter("SecTUnitConv")));
                priceGrid.Children.Add(unitLabel);

                valuationGrid.Children.Add(priceGrid);

                var positionPriceLabel = new AdjustLabel
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_Value"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(positionPriceLabel, 1);
                Grid.SetColumn(positionPriceLabel, 0);
                // With "{0:#,0.##}", 98765.4 renders as "98,765.4". Values with no fractional part
                // drop the decimal point.
                positionPriceLabel.SetBinding(Label.TextProperty, new Binding("KV.[PositionPrice]", converter: this.Converter("Str2FmtDecConv"), converterParameter: "{0:#,0.##}"));
                // A dynamic resource, unlike the StaticResource lookups, keeps following the
                // "TextColor2" entry if it is replaced later.
                positionPriceLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
                valuationGrid.Children.Add(positionPriceLabel);

                var profitOrLossLabel = new AdjustLabel
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_Price"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(profitOrLossLabel, 0);
                Grid.SetColumn(profitOrLossLabel, 1);
                // "N0" rounds to whole units with grouping, so 12345.6 shows as "12,346".
                profitOrLossLabel.SetBinding(BlinkLabel.BlinkTextProperty, new Binding("KV.[ProfitOrLoss]", converter: this.Converter("Str2FmtDecConv"), converterParameter: "{0:N0}"));
                // Text and colour are both bound to the same KV.[ProfitOrLoss] entry, so the
                // PMColorConv colour always tracks the value displayed.
                profitOrLossLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[ProfitOrLoss]", converter: this.Converter("PMColorConv")));
                valuationGrid.Children.Add(profitOrLossLabel);

                var profitOrLossPercentLabel = new BlinkLabel
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_ChangePar"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(profitOrLossPercentLabel, 1);
                Grid.SetColumn(profitOrLossPercentLabel, 1);
                // The key is bound as spelled, "ProfifOrLossPercent". With the explicit sign
                // sections and full-width percent sign, 3.5 renders as "+3.50％" and -0.25 as
                // "-0.25％".
                profitOrLossPercentLabel.SetBinding(BlinkLabel.BlinkTextProperty, new Binding("KV.[ProfifOrLossPercent]", converter: this.Converter("Str2FmtDecConv"), converterParameter: "{0:+#,0.00;-#,0.00;0.00}％"));
                profitOrLossPercentLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[ProfifOrLossPercent]", converter: this.Converter("PMColorConv")));
                valuationGrid.Children.Add(profitOrLossPercentLabel);

                contentGrid.Children.Add(valuationGrid);

                // 数量・区分
                var quantityGrid = new Grid();
                Grid.SetRowSpan(quantityGrid, 2);
                Grid.SetColumn(quantityGrid, 1);
                // Same panel position as the valuation grid. Only the CurrentCellIndex comparison
                // with "1" instead of "0" separates the two.
                quantityGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CurrentCellIndex", converter: this.Converter("strComp"), converterParameter: "1", source: this.ListReference()));
                quantityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
                quantityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

                var leavesQtyLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_Value"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(leavesQtyLabel, 0);
                Grid.SetColumn(leavesQtyLabel, 0);
                // Held quantities use "{0:N0}", so 1500 shows as "1,500". The hold quantity below
                // uses the same format in the second row.
                leavesQtyLabel.SetBinding(Label.TextProperty, new Binding("KV.[LeavesQty]", converter: this.Converter("Str2FmtDecConv"), converterParameter: "{0:N0}"));
                leavesQtyLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
                quantityGrid.Children.Add(leavesQtyLabel);

                var holdQtyLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_Value"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(holdQtyLabel, 1);
                Grid.SetColumn(holdQtyLabel, 0);
                holdQtyLabel.SetBinding(Label.TextProperty, new Binding("KV.[HoldQty]", converter: this.Converter("Str2FmtDecConv"), converterParameter: "{0:N0}"));
                holdQtyLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
                quantityGrid.Children.Add(holdQtyLabel);

                var cashAccountStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };
                Grid.SetRow(cashAccountStack, 0);
                Grid.SetColumn(cashAccountStack, 1);
                // This stack and marginAccountTypeLabel share row 0, column 1. IsGenbutsuConv and
                // IsSinyouConv on KV.[Commodity] govern which of them is shown.
                cashAccountStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("KV.[Commodity]", converter: this.Converter("IsGenbutsuConv")));

                var cashAccountTypeLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_TypeData"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                cashAccountTypeLabel.SetBinding(Label.TextProperty, new Binding("KV.[AccountTypeForDisp]"));
                cashAccountTypeLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                cashAccountStack.Children.Add(cashAccountTypeLabel);

                var infoGrid = new Grid { HorizontalOptions = LayoutOptions.End };
                // The info icon's wrapper is shown or hidden from KV.[FundTypesName] via
                // FundTToBConv, while the account type beside it stays governed by the stack's own
                // binding.
                infoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("KV.[FundTypesName]", converter: this.Converter("FundTToBConv")));

                var infoImage = new CPImage
                {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 20,
                };
                infoImage.SetValue(CPImage.ImageSourceProperty, "info.png");

                var infoTap = new TapGestureRecognizer();
                // No source is given, so the command resolves against the cell's binding context:
                // the item must expose SomeCommand for the tap to do anything.
                infoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SomeCommand"));
                // "." passes the whole bound item as the command parameter, not a single KV entry.
                infoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                infoImage.GestureRecognizers.Add(infoTap);

                infoGrid.Children.Add(infoImage);
                cashAccountStack.Children.Add(infoGrid);
                quantityGrid.Children.Add(cashAccountStack);

                var marginAccountTypeLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_TypeData"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(marginAccountTypeLabel, 0);
                Grid.SetColumn(marginAccountTypeLabel, 1);
                // The text is the same KV.[AccountTypeForDisp] as the stack's label above; only
                // the visibility converter differs.
                marginAccountTypeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("KV.[Commodity]", converter: this.Converter("IsSinyouConv")));
                marginAccountTypeLabel.SetBinding(Label.TextProperty, new Binding("KV.[AccountTypeForDisp]"));
                marginAccountTypeLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                quantityGrid.Children.Add(marginAccountTypeLabel);

                var marginTradeTypeLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_TypeData"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                Grid.SetRow(marginTradeTypeLabel, 1);
                Grid.SetColumn(marginTradeTypeLabel, 1);
                // Trade type is converted from KV.[MarginTradeType] by MarginTTConv. It occupies
                // row 1, column 1, the same cell as fundTypeLabel.
                marginTradeTypeLabel.SetBinding(Label.TextProperty, new Binding("KV.[MarginTradeType]", converter: this.Converter("MarginTTConv")));
                marginTradeTypeLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                quantityGrid.Children.Add(marginTradeTypeLabel);

                var fundTypeLabel = new AdjustLabel
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    Style = (Style)this.StaticResource("Grid_Data_TypeData"),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // Same cell as marginTradeTypeLabel. Neither carries a visibility binding, so both
                // are laid out in that position.
                Grid.SetRow(fundTypeLabel, 1);
                Grid.SetColumn(fundTypeLabel, 1);
                fundTypeLabel.SetBinding(Label.TextProperty, new Binding("KV.[FundTypesNameShort]"));
                fundTypeLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
                quantityGrid.Children.Add(fundTypeLabel);

                contentGrid.Children.Add(quantityGrid);
                rowGrid.Children.Add(contentGrid);

                // Height 1 matches the fixed one-unit row reserved for it in the outer grid.
                var separator = new SeparaterView { HeightRequest = 1 };
                Grid.SetRow(separator, 1);
                // Colour is a dynamic resource, so a later change to "SeparateLineColor" recolours
                // existing separators.
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                rowGrid.Children.Add(separator);

                // The outer grid becomes the cell's only view. Bindings without an explicit source
                // resolve against whatever binding context the cell receives.
                cell.View = rowGrid;
                return cell;
            }
        }
    }

}
