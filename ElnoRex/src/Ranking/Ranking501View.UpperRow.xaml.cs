/*
 * Builds the row template for a ranking list, where each item becomes a ViewCell holding a two-row
 * grid: a 64-unit data row and a 1-unit bottom separator. The data row has five columns: rank
 * number, vertical divider, symbol cell, current-price cell and a nested value-plus-unit grid.
 * Text comes from bindings into the item's KV indexer under the keys Rank, v1 and Unit. A tap
 * anywhere on the row goes to TapGestureRecognizer_Tapped. CreateDataTemplate must run before the
 * list renders rows, since it is what assigns DataTemplate.
 */
using AppCommon.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;
using AppCommon.Views.Ranking;

namespace ElnoRex.Views.Ranking
{
    public partial class Ranking501View : RankingViewBase
    {
        /// <summary>ランキング行のデータテンプレート作成</summary>
        public void CreateDataTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every row gets its own
            // controls and its own Tapped subscription.
            DataTemplate = new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(64) },
                        new RowDefinition { Height = new GridLength(1) },
                    }
                };

                //セルごと選択
                TapGestureRecognizer tapObj = new TapGestureRecognizer();
                tapObj.Tapped += TapGestureRecognizer_Tapped;
                // The recognizer sits on the outer grid, so taps on the bottom separator also
                // count as a tap on the row.
                grid.GestureRecognizers.Add(tapObj);

                var numberColumn = new ColumnDefinition();
                // The "." path with an explicit source binds the width to the resource value
                // itself, not to a property of the row's item.
                numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: App.Current.Resources["RankingNumberWidth"]));

                // After the rank column and the 1-unit divider, the three star columns split the
                // remaining width equally; with a 360 width and a 40 rank width that is
                // (360-40-1)/3, about 106 each, before any padding or spacing the style adds.
                var dataGrid = new Grid
                {
                    Style = (Style)App.Current.Resources["Ranking_DataRowGrid"],
                    ColumnDefinitions =
                    {
                        numberColumn,
                        new ColumnDefinition { Width = new GridLength(1) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    }
                };
                Grid.SetRow(dataGrid, 0);

                //順位
                var numLabel = new Label { FontFamily = (string)App.Current.Resources["NumFontName"], HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, Style = (Style)App.Current.Resources["LLabel"] };
                Grid.SetColumn(numLabel, 0);
                // The path "KV.[Rank]" reads the indexer of the item's KV member with the key
                // Rank.
                numLabel.SetBinding(Label.TextProperty, new Binding("KV.[Rank]"));
                // A dynamic resource re-applies the colour when the resource is replaced, unlike
                // the one-time lookups of TextColor1 and SeparateLineColor further down.
                numLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                numLabel.VerticalTextAlignment = TextAlignment.Center;
                dataGrid.Children.Add(numLabel);

                //区切り線
                var sepaLine = new SeparaterView { Margin = new Thickness(0, 4) };
                Grid.SetColumn(sepaLine, 1);
                sepaLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                sepaLine.Direction = SeparaterView.LineDirection.Vertical;
                sepaLine.VerticalOptions = LayoutOptions.Fill;
                dataGrid.Children.Add(sepaLine);

                //コードと銘柄名
                var symbol = new RankingSymbolCellView();
                Grid.SetRow(symbol, 0);
                Grid.SetColumn(symbol, 2);
                dataGrid.Children.Add(symbol);

                //現在値等の価格
                var cellPrice = new RankingCellCurPriceView();
                Grid.SetColumn(cellPrice, 3);
                dataGrid.Children.Add(cellPrice);

                //up-downデータ
                var updowndata = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = GridLength.Auto },
                    }
                };
                Grid.SetColumn(updowndata, 4);

                var updownData1 = new AdjustLabel { HorizontalTextAlignment = TextAlignment.End, Style = (Style)App.Current.Resources["Grid_Data_Value"] };
                Grid.SetColumn(updownData1, 0);
                // The converter receives the outer row grid as its parameter, so the value's
                // conversion can see the containing row as well as the raw v1 value.
                updownData1.SetBinding(Label.TextProperty, new Binding("KV.[v1]", converter: (IValueConverter)StaticRes("RankingConv"), converterParameter: grid));
                updownData1.TextColor = (Color)App.Current.Resources["TextColor1"];
                updownData1.VerticalTextAlignment = TextAlignment.Center;
                updowndata.Children.Add(updownData1);

                // The unit column is Auto-sized, so it takes only its text width and the value
                // label in the star column fills the rest, with its text pushed against the unit.
                var updown2 = new Label { Margin = new Thickness(0, 4) };
                Grid.SetColumn(updown2, 1);
                updown2.SetBinding(Label.FontSizeProperty, new Binding(".", source: App.Current.Resources["SFont"]));
                updown2.HorizontalTextAlignment = TextAlignment.End;
                updown2.Style = (Style)Application.Current.Resources["Ranking_Data_Unit"];
                updown2.SetBinding(Label.TextProperty, new Binding("KV.[Unit]"));
                updown2.VerticalTextAlignment = TextAlignment.Center;
                updowndata.Children.Add(updown2);

                dataGrid.Children.Add(updowndata);

                grid.Children.Add(dataGrid);

                //最下部の区切り線
                var underLine = new SeparaterView();
                Grid.SetRow(underLine, 1);
                // Unlike the vertical divider, this colour is read once at creation and does not
                // follow later resource changes.
                underLine.BackgroundColor = (Color)App.Current.Resources["SeparateLineColor"];
                underLine.HeightRequest = 1;
                grid.Children.Add(underLine);

                // The grid has to be wrapped in a ViewCell, because that is the cell type the list
                // expects the template to return.
                return new ViewCell { View = grid };
            });
        }
    }
}
