/*
 * Builds in code the visual tree for one ranking row: an outer grid with a data row and a thin
 * separator row beneath it. The data row lays out a rank number, a vertical divider, symbol
 * details and a chart in four columns. Styles, fonts and converters come from FindResource, which
 * checks the owning view's resources before the application's. Label texts bind to keyed entries
 * of the binding context's KV property, so the row shows whichever item becomes its context. A tap
 * recognizer on the outer grid forwards taps to root's TapGestureRecognizer_Tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rxx = System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Grid = Xamarin.Forms.Grid;
using Xamarin.Forms.Internals;
using AppCommon.Controls;
using AppCommon.Views;
namespace ElnoRex.Views.Ranking
{
    public partial class Ranking401View : RankingViewBase
    {
        private sealed partial class UpperTemplateLoader
        {
            /// <summary>
            /// Looks the key up in root's Resources first and falls back to
            /// Application.Current.Resources when root or its dictionary is null or lacks the key.
            /// The fallback uses the dictionary indexer, which throws KeyNotFoundException if the
            /// key is missing there too; it does not return null.
            /// </summary>
            object FindResource(string key)
            {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Each call builds a fresh tree and subscribes a fresh recognizer to root's handler,
            /// so rows never share elements. Root is dereferenced here without the null check that
            /// FindResource makes, so it must be set before this runs.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += root.TapGestureRecognizer_Tapped;

                // Row 0, 100 units high, holds the data; row 1, one unit high, holds the
                // horizontal separator.
                var grid = new Grid
                {
                    StyleId = "_grid",
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(100) },
                        new RowDefinition { Height = new GridLength(1) },
                    },
                };
                grid.GestureRecognizers.Add(tap);

                var numberColumn = new ColumnDefinition();
                // Path "." with the resource as source binds the column width to the resource
                // object itself rather than to one of its properties.
                numberColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding(".", source: FindResource("RankingNumberWidth")));

                // Columns are 0 for the rank, 1 for the one-unit divider, and 2 and 3 for the
                // symbol details and the chart. The last two split the remaining width equally.
                // For example, a 400-wide row with a 60-wide number column leaves (400 - 60 - 1) /
                // 2 = 169.5 for each, before any spacing the style may add.
                var rowGrid = new Grid
                {
                    Style = (Style)FindResource("Ranking_DataRowGrid"),
                    ColumnDefinitions =
                    {
                        numberColumn,
                        new ColumnDefinition { Width = new GridLength(1) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                };
                Grid.SetRow(rowGrid, 0);

                var rankLabel = new Label
                {
                    FontFamily = (string)FindResource("NumFontName"),
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    Style = (Style)FindResource("LLabel"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                };
                // "KV.[Rank]" reads the KV property of the binding context and then its indexer
                // with the key "Rank"; the other labels use the same pattern with their own keys.
                rankLabel.SetBinding(Label.TextProperty, "KV.[Rank]");
                // A dynamic resource keeps tracking later changes to ContentMainColor, unlike
                // values from FindResource, which are read once while the tree is built.
                rankLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                Grid.SetColumn(rankLabel, 0);
                rowGrid.Children.Add(rankLabel);

                //区切線
                var columnSeparator = new SeparaterView
                {
                    Margin = new Thickness(0, 4),
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 1,
                };
                columnSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                // The separator draws vertically here; width 1 and the vertical margin of 4 leave
                // a short gap at its top and bottom.
                columnSeparator.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
                Grid.SetColumn(columnSeparator, 1);
                rowGrid.Children.Add(columnSeparator);

                //銘柄情報
                var symbolGrid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    },
                };
                Grid.SetRow(symbolGrid, 0);
                Grid.SetColumn(symbolGrid, 2);

                var symbolCodeLabel = new Label
                {
                    Style = (Style)FindResource("Grid_Data_SymbolCode"),
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.End,
                };
                symbolCodeLabel.SetBinding(Label.TextProperty, "KV.[SymbolCode]");

                var exchangeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("Grid_Data_Exchange"),
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.End,
                };
                exchangeLabel.SetBinding(Label.TextProperty, "KV.[ExchangeDivision]");

                var codeStack = new StackLayout
                {
                    Margin = new Thickness(0, 4),
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        symbolCodeLabel,
                        exchangeLabel,
                    },
                };
                Grid.SetRow(codeStack, 0);
                symbolGrid.Children.Add(codeStack);

                var nameLabel = new Label
                {
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("Grid_Data_SymbolName"),
                    VerticalOptions = LayoutOptions.Center,
                };
                nameLabel.SetBinding(Label.TextProperty, "KV.[Name]");
                Grid.SetRow(nameLabel, 1);
                Grid.SetColumn(nameLabel, 0);
                symbolGrid.Children.Add(nameLabel);

                // HorizontalOptions Start sizes the grid to its content, so the auto-width unit
                // column sits right after the value instead of at the far edge.
                var valueGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                };
                Grid.SetRow(valueGrid, 2);

                var valueLabel = new AdjustLabel
                {
                    Style = (Style)FindResource("Ranking_Data_ValueXL"),
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                };
                // The outer grid is passed as the converter parameter, so RankingConv receives the
                // row's root element together with the v1 value; PriceConv and PriceConvSigned
                // below are given the same parameter.
                valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[v1]",
                    converter: FindResource("RankingConv") as IValueConverter,
                    converterParameter: grid));
                valueLabel.SetDynamicResource(Label.TextColorProperty, "TextColor1");
                valueGrid.Children.Add(valueLabel);

                var unitLabel = new Label
                {
                    Style = (Style)FindResource("Ranking_Data_Unit"),
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                };
                // Like the number column width, the font size binds to the SFont resource object
                // itself through the "." path.
                unitLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: FindResource("SFont")));
                unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
                Grid.SetColumn(unitLabel, 1);
                valueGrid.Children.Add(unitLabel);

                symbolGrid.Children.Add(valueGrid);

                var priceGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                };
                Grid.SetRow(priceGrid, 3);

                var priceLabel = new AdjustLabel
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)FindResource("Grid_Data_Price"),
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                };
                priceLabel.SetBinding(Label.TextProperty, new Binding("KV.[Price]",
                    converter: FindResource("PriceConv") as IValueConverter,
                    converterParameter: grid));
                priceGrid.Children.Add(priceLabel);

                //変化値を表示
                var changeLabel = new AdjustLabel
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)FindResource("Grid_Data_ChangeVal"),
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                };
                // ChangedPrice drives two bindings: this one formats the text through the signed
                // converter, and the next one picks the text color through PMColorConvd, with no
                // converter parameter.
                changeLabel.SetBinding(Label.TextProperty, new Binding("KV.[ChangedPrice]",
                    converter: FindResource("PriceConvSigned") as IValueConverter,
                    converterParameter: grid));
                changeLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[ChangedPrice]",
                    converter: FindResource("PMColorConvd") as IValueConverter));
                Grid.SetColumn(changeLabel, 1);
                priceGrid.Children.Add(changeLabel);

                symbolGrid.Children.Add(priceGrid);

                rowGrid.Children.Add(symbolGrid);

                // InputTransparent makes the chart ignore touches, so they go to the elements
                // beneath it.
                var chartView = new KVOwnerChartView
                {
                    InputTransparent = true,
                };
                // Only the column is set, so the chart stays in row 0 of rowGrid, its only row.
                Grid.SetColumn(chartView, 3);
                rowGrid.Children.Add(chartView);

                grid.Children.Add(rowGrid);

                // Unlike the vertical divider, this color is read once from the resource, so a
                // later change to SeparateLineColor updates the divider but not this line.
                var rowSeparator = new SeparaterView
                {
                    BackgroundColor = (Color)FindResource("SeparateLineColor"),
                };
                // Row 1 is fixed at one unit high, so this separator is drawn as a one-unit line
                // under the data row.
                Grid.SetRow(rowSeparator, 1);
                grid.Children.Add(rowSeparator);

                // The method returns the outer grid typed as object, and the caller receives the
                // whole row with its gesture recognizer already attached.
                return grid;
            }
        }
    }
}
