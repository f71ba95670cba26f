/*
 * Builds the list cell for one ranking row in code. The cell is a ViewCell whose outer grid stacks
 * a 64-unit data row over a 1-unit separator row. The data row holds, from left to right, the
 * rank, a thin vertical rule, the symbol, the current price, and a value with its unit. Text comes
 * from bindings into the item's KV indexer under the keys Rank, v1 and Unit. Styles, sizes and
 * converters are fetched through FindStaticResource, so a missing key stops the cell from being
 * built.
 */
namespace ElnoRex.Views.Ranking
{
    using System.Reactive.Linq;

    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    using AppCommon;
    using AppCommon.Controls;

    // ElnoRex.Views.Ranking.Ranking601View
    public partial class Ranking601View : ElnoRex.Views.Ranking.RankingViewBase
    {
        private sealed partial class RankingRowTemplate
        {
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // Each cell gets its own name scope, so the "_grid" name registered below resolves
                // within this cell only.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                // Each cell is 64 + 1 = 65 units tall, and the zero RowSpacing keeps the separator
                // directly under the data row.
                var _grid = new Grid
                {
                    StyleId = "_grid",
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("64") },
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1") },
                    },
                };
                nameScope.RegisterName("_grid", _grid);

                var tapGesture = new TapGestureRecognizer();
                // The recognizer sits on the outer grid, which spans both rows, and forwards taps
                // to root's handler.
                tapGesture.Tapped += root.TapGestureRecognizer_Tapped;
                _grid.GestureRecognizers.Add(tapGesture);

                var numberColumn = new ColumnDefinition();
                // A binding with path "." and a resource as its source binds Width to the resource
                // object itself, so the rank column's width follows RankingNumberWidth.
                numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: FindStaticResource("RankingNumberWidth")));

                // The three star columns split the leftover width equally. For example, with a
                // 360-wide row and a 40-wide rank column, the 1-wide separator column leaves 319,
                // so each star column gets about 106.3.
                var dataGrid = new Grid
                {
                    Style = (Style)FindStaticResource("Ranking_DataRowGrid"),
                    ColumnDefinitions =
                    {
                        numberColumn,
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") },
                    },
                };
                Grid.SetRow(dataGrid, 0);

                var rankLabel = new Label
                {
                    FontFamily = (string)FindStaticResource("NumFontName"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    Style = (Style)FindStaticResource("LLabel"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                Grid.SetColumn(rankLabel, 0);
                // The indexer path reads the "Rank" entry of the binding context's KV property.
                rankLabel.SetBinding(Label.TextProperty, new Binding("KV.[Rank]"));
                rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                dataGrid.Children.Add(rankLabel);

                var verticalSeparator = new SeparaterView
                {
                    Margin = new Thickness(0, 4),
                    Direction = SeparaterView.LineDirection.Vertical,
                    VerticalOptions = LayoutOptions.Fill,
                };
                Grid.SetColumn(verticalSeparator, 1);
                // A dynamic resource lets this rule follow later changes to SeparateLineColor.
                verticalSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                dataGrid.Children.Add(verticalSeparator);

                var symbolCell = new RankingSymbolCellView();
                Grid.SetRow(symbolCell, 0);
                Grid.SetColumn(symbolCell, 2);
                dataGrid.Children.Add(symbolCell);

                var curPriceCell = new RankingCellCurPriceView();
                Grid.SetColumn(curPriceCell, 3);
                dataGrid.Children.Add(curPriceCell);

                // The "auto" column sizes to the unit text, and the value takes the remaining
                // width, right-aligned against the unit.
                var valueGrid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") },
                    },
                };
                Grid.SetColumn(valueGrid, 4);

                var valueLabel = new AdjustLabel
                {
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                    Style = (Style)FindStaticResource("Grid_Data_Value"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                Grid.SetColumn(valueLabel, 0);
                // Text and colour both derive from the same v1 entry through different converters,
                // and the text converter receives the row's outer grid as its parameter.
                valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[v1]", converter: (IValueConverter)FindStaticResource("RankingConv"), converterParameter: _grid));
                valueLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[v1]", converter: (IValueConverter)FindStaticResource("PMColorConv")));
                valueGrid.Children.Add(valueLabel);

                var unitLabel = new Label
                {
                    Margin = new Thickness(0, 4),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                    Style = (Style)FindStaticResource("Ranking_Data_Unit"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                Grid.SetColumn(unitLabel, 1);
                // The font size follows the SFont resource object through the same "." binding
                // pattern used for the rank column width.
                unitLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: FindStaticResource("SFont")));
                unitLabel.SetBinding(Label.TextProperty, new Binding("KV.[Unit]"));
                valueGrid.Children.Add(unitLabel);

                dataGrid.Children.Add(valueGrid);
                _grid.Children.Add(dataGrid);

                // This colour is read once while the cell is built, so unlike the vertical rule it
                // does not track later changes to SeparateLineColor.
                var bottomSeparator = new SeparaterView
                {
                    BackgroundColor = (Color)FindStaticResource("SeparateLineColor"),
                    HeightRequest = 1,
                };
                Grid.SetRow(bottomSeparator, 1);
                _grid.Children.Add(bottomSeparator);

                cell.View = _grid;
                return cell;
            }

            /// <summary>
            /// Searches parentValues in order and returns the first match, then falls back to
            /// application resources. Every call to LoadDataTemplate repeats these lookups.
            /// </summary>
            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Entries that are not VisualElements, or that have no resource
                        // dictionary, are skipped.
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // If Application.Current is null, the lookup falls through to the exception.
                var appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue(key, out var appValue))
                    return appValue;

                // When the key is found nowhere, the exception is raised instead of returning
                // null, so callers never cast a null resource.
                throw new XamlParseException($"StaticResource not found for key {key}", new XmlLineInfo());
            }
        }
    }
}
