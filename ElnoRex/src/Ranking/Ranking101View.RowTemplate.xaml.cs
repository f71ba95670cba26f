/*
 * Builds one row of the ranking list in code and returns it as a ViewCell. The row's outer grid
 * has a 64-unit data row and a 1-unit bottom separator. The data row holds the rank number, a
 * vertical divider, a symbol cell view, a current price view, and a value with its unit. Texts and
 * colors are bound to keys of the item's KV indexer. Styles and other resources come from
 * FindStaticResource, which searches parentValues and then the application resources.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;
using AppCommon.Converters;

using ElnoRex.Converters;
using ElnoRex.Views;

namespace ElnoRex.Views.Ranking
{
    public partial class Ranking101View : RankingViewBase
    {
        private sealed partial class RankingRowTemplate
        {
            internal object LoadDataTemplate()
            {
                ViewCell viewCell = new ViewCell();
                NameScope nameScope = new NameScope();
                // Giving the cell its own name scope means names registered below, such as
                // "_grid", belong to this row only, so many rows can be built from the same
                // template without clashing.
                NameScope.SetNameScope(viewCell, nameScope);

                Grid grid = new Grid
                {
                    Margin = new Thickness(0.0),
                    Padding = new Thickness(0.0),
                    RowSpacing = 0.0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                ((INameScope)nameScope).RegisterName("_grid", grid);
                // Row 0 holds the data row grid. Row 1 is the one-unit line that the bottom
                // separator fills further down.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(64) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // Every row built here sends its taps to the same handler on root. Attaching the
                // recognizer to the outer grid makes a tap anywhere on the row reach it.
                tapGestureRecognizer.Tapped += root.TapGestureRecognizer_Tapped;
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                Grid dataRowGrid = new Grid();
                Grid.SetRow(dataRowGrid, 0);
                dataRowGrid.Style = (Style)FindStaticResource("Ranking_DataRowGrid");

                ColumnDefinition numberColumn = new ColumnDefinition();
                // Binding "." with a Source makes the column width take the value of the
                // RankingNumberWidth resource, instead of a fixed number written here.
                numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".") { Source = FindStaticResource("RankingNumberWidth") });
                dataRowGrid.ColumnDefinitions.Add(numberColumn);
                dataRowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                // The three star columns split whatever width is left equally. For example, with a
                // 40-unit number column and a 341-unit row, 300 units remain after 40 + 1, so each
                // column gets 100.
                dataRowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                dataRowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                dataRowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Label rankLabel = new Label();
                Grid.SetColumn(rankLabel, 0);
                rankLabel.FontFamily = (string)FindStaticResource("NumFontName");
                rankLabel.HorizontalOptions = LayoutOptions.Center;
                rankLabel.Style = (Style)FindStaticResource("LLabel");
                // The path indexes the bound item's KV with the key "Rank", so the bound item must
                // expose KV with that key for the label to show text.
                rankLabel.SetBinding(Label.TextProperty, "KV.[Rank]");
                rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                rankLabel.VerticalOptions = LayoutOptions.Center;
                dataRowGrid.Children.Add(rankLabel);

                SeparaterView separaterView = new SeparaterView();
                Grid.SetColumn(separaterView, 1);
                separaterView.Margin = new Thickness(0.0, 4.0);
                separaterView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                separaterView.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
                separaterView.VerticalOptions = LayoutOptions.Fill;
                dataRowGrid.Children.Add(separaterView);

                RankingSymbolCellView rankingSymbolCellView = new RankingSymbolCellView();
                Grid.SetRow(rankingSymbolCellView, 0);
                Grid.SetColumn(rankingSymbolCellView, 2);
                dataRowGrid.Children.Add(rankingSymbolCellView);

                RankingCellCurPriceView rankingCellCurPriceView = new RankingCellCurPriceView();
                Grid.SetColumn(rankingCellCurPriceView, 3);
                dataRowGrid.Children.Add(rankingCellCurPriceView);

                Grid valueGrid = new Grid
                {
                    ColumnSpacing = 0.0,
                    RowSpacing = 0.0
                };
                Grid.SetColumn(valueGrid, 4);
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // The value column is star-sized and the unit column is Auto. The unit takes only
                // the width it needs, and the right-aligned value fills the rest up to it.
                valueGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                AdjustLabel valueLabel = new AdjustLabel();
                Grid.SetColumn(valueLabel, 0);
                valueLabel.HorizontalTextAlignment = TextAlignment.End;
                valueLabel.Style = (Style)FindStaticResource("Grid_Data_Value");
                // The converter receives the row's outer grid as its parameter, so it can work
                // with the row as well as the v1 value.
                valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[v1]")
                {
                    Converter = (IValueConverter)FindStaticResource("RankingConv"),
                    ConverterParameter = grid
                });
                // The same v1 value is bound a second time, and PMColorConv turns it into the text
                // color.
                valueLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[v1]")
                {
                    Converter = (IValueConverter)FindStaticResource("PMColorConv")
                });
                valueLabel.VerticalTextAlignment = TextAlignment.Center;
                valueGrid.Children.Add(valueLabel);

                Label unitLabel = new Label();
                Grid.SetColumn(unitLabel, 1);
                unitLabel.Margin = new Thickness(0.0, 4.0);
                // This uses the same Source pattern as the number column, so the font size follows
                // the SFont resource value.
                unitLabel.SetBinding(Label.FontSizeProperty, new Binding(".") { Source = FindStaticResource("SFont") });
                unitLabel.HorizontalTextAlignment = TextAlignment.End;
                unitLabel.Style = (Style)FindStaticResource("Ranking_Data_Unit");
                unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
                unitLabel.VerticalTextAlignment = TextAlignment.Center;
                valueGrid.Children.Add(unitLabel);

                dataRowGrid.Children.Add(valueGrid);
                grid.Children.Add(dataRowGrid);

                SeparaterView bottomSeparator = new SeparaterView();
                Grid.SetRow(bottomSeparator, 1);
                // The color is read once when the row is built. The vertical divider above uses
                // SetDynamicResource, so only the divider follows later changes to
                // SeparateLineColor.
                bottomSeparator.BackgroundColor = (Color)FindStaticResource("SeparateLineColor");
                bottomSeparator.HeightRequest = 1.0;
                grid.Children.Add(bottomSeparator);

                viewCell.View = grid;
                return viewCell;
            }

            private object FindStaticResource(string key)
            {
                // Entries in parentValues are checked in order and the first one that holds the
                // key wins. Only VisualElement and Application entries have resources to search,
                // and other entries are skipped.
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        ResourceDictionary resources = (parent as VisualElement)?.Resources ?? (parent as Application)?.Resources;
                        if (resources != null && resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }
                // Application resources are checked only after no entry in parentValues holds the
                // key.
                ResourceDictionary applicationResources = Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out object applicationValue))
                {
                    return applicationValue;
                }
                // A missing key stops the row from being built instead of returning null, which
                // callers would otherwise cast to Style, Color or string.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
