/*
 * Builds the visual tree for one ranking row in code. The outer grid holds a data row and a
 * one-unit separator line, and a tap anywhere on the row goes to the owning view's handler. The
 * data row has four columns: a rank number, a vertical separator, a stacked text block and a
 * chart. Every text element binds to a key of the KV indexer on the binding context. Styles,
 * widths, colors and converters are looked up through FindResource, which tries the owning view's
 * resources before the application's.
 */
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views.Ranking
{	
	public partial class Ranking801View : RankingViewBase
	{
        private sealed partial class DataTemplateLoader
        {
            /// <summary>
            /// Each call creates a new, independent element tree and returns its outer grid;
            /// nothing is cached, so every row gets its own controls, name scope and tap
            /// recognizer.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Each row gets its own name scope, so registering "_grid" in every row never
                // clashes with the same name in another row.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("_grid", grid);
                grid.StyleId = "_grid";
                RowDefinition rowDefinition = new RowDefinition();
                // A plain number converts to an absolute length, so row 0 is fixed at 100 units
                // for the data and row 1 at 1 unit for the bottom separator line.
                rowDefinition.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("100"));
                grid.RowDefinitions.Add(rowDefinition);
                RowDefinition rowDefinition2 = new RowDefinition();
                rowDefinition2.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1"));
                grid.RowDefinitions.Add(rowDefinition2);
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The recognizer sits on the outer grid, so a tap anywhere in the row, including
                // over child views that let input through, reaches the owning view's handler.
                tapGestureRecognizer.Tapped += root.TapGestureRecognizer_Tapped;
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                Grid grid2 = new Grid();
                grid2.SetValue(Grid.RowProperty, 0);
                grid2.Style = (Style)FindResource("Ranking_DataRowGrid");
                ColumnDefinition columnDefinition = new ColumnDefinition();
                // Binding with Path "." and a Source makes the width the resource object itself,
                // so every row's rank column follows the single RankingNumberWidth resource.
                columnDefinition.SetBinding(ColumnDefinition.WidthProperty, new Binding
                {
                    Path = ".",
                    Source = FindResource("RankingNumberWidth")
                });
                grid2.ColumnDefinitions.Add(columnDefinition);
                // Columns after the rank are a 1-unit column for the vertical line and two star
                // columns that split what is left equally; for a 400-unit row with a 40-unit rank
                // column, each star column gets (400 - 40 - 1) / 2 = 179.5.
                ColumnDefinition columnDefinition2 = new ColumnDefinition();
                columnDefinition2.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1"));
                grid2.ColumnDefinitions.Add(columnDefinition2);
                ColumnDefinition columnDefinition3 = new ColumnDefinition();
                columnDefinition3.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
                grid2.ColumnDefinitions.Add(columnDefinition3);
                ColumnDefinition columnDefinition4 = new ColumnDefinition();
                columnDefinition4.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
                grid2.ColumnDefinitions.Add(columnDefinition4);

                Label label = new Label();
                label.SetValue(Grid.ColumnProperty, 0);
                label.FontFamily = (string)FindResource("NumFontName");
                label.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                label.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                label.Style = (Style)FindResource("LLabel");
                // The path indexes the KV property of the row's binding context with the key Rank;
                // the other labels below read their own keys the same way.
                label.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[Rank]"
                });
                // A dynamic resource, unlike a FindResource lookup, keeps tracking
                // ContentMainColor, so the text color changes if that resource is replaced later.
                label.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                label.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                label.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                grid2.Children.Add(label);

                SeparaterView separaterView = new SeparaterView();
                separaterView.SetValue(Grid.ColumnProperty, 1);
                // Thickness(0, 4) means no horizontal margin and 4 units top and bottom, so the
                // vertical line stops short of the row edges.
                separaterView.SetValue(View.MarginProperty, new Thickness(0.0, 4.0));
                separaterView.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                // Vertical direction plus a width request of 1 makes the line fill the 1-unit
                // column reserved for it.
                separaterView.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
                separaterView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                separaterView.SetValue(VisualElement.WidthRequestProperty, 1.0);
                grid2.Children.Add(separaterView);

                // The text block in column 2 has an auto row sized to the code and exchange line,
                // then three equal star rows for the name, the value with its unit and the price
                // with its change.
                Grid grid3 = new Grid();
                grid3.SetValue(Grid.RowProperty, 0);
                grid3.SetValue(Grid.ColumnProperty, 2);
                RowDefinition rowDefinition3 = new RowDefinition();
                rowDefinition3.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("auto"));
                grid3.RowDefinitions.Add(rowDefinition3);
                RowDefinition rowDefinition4 = new RowDefinition();
                rowDefinition4.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
                grid3.RowDefinitions.Add(rowDefinition4);
                RowDefinition rowDefinition5 = new RowDefinition();
                rowDefinition5.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
                grid3.RowDefinitions.Add(rowDefinition5);
                RowDefinition rowDefinition6 = new RowDefinition();
                rowDefinition6.SetValue(RowDefinition.HeightProperty, new GridLengthTypeConverter().ConvertFromInvariantString("1*"));
                grid3.RowDefinitions.Add(rowDefinition6);

                // Despite its name this is a horizontal StackLayout, so the code and exchange
                // labels sit side by side in the block's auto row.
                StackLayout grid4 = new StackLayout
                {
                    Margin = new Thickness(0.0, 4.0),
                    Orientation = StackOrientation.Horizontal
                };
                grid4.SetValue(Grid.RowProperty, 0);
                Label label2 = new Label();
                label2.Style = (Style)FindResource("Grid_Data_SymbolCode");
                label2.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[SymbolCode]"
                });
                // Both labels align text to the end so they line up at the bottom of the shared
                // line.
                label2.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
                grid4.Children.Add(label2);
                Label label3 = new Label();
                // Tail truncation cuts a long exchange text with an ellipsis rather than wrapping
                // it onto a second line.
                label3.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                label3.Style = (Style)FindResource("Grid_Data_Exchange");
                label3.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[ExchangeDivision]"
                });
                label3.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("End"));
                grid4.Children.Add(label3);
                grid3.Children.Add(grid4);

                Label label4 = new Label();
                label4.SetValue(Grid.RowProperty, 1);
                // The block defines no columns, so column 0 is its single default column and the
                // name spans the full width.
                label4.SetValue(Grid.ColumnProperty, 0);
                label4.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Start"));
                label4.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                label4.Style = (Style)FindResource("Grid_Data_SymbolName");
                label4.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[Name]"
                });
                label4.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                grid3.Children.Add(label4);

                // Two auto columns keep the unit directly beside the value, however wide the value
                // text becomes.
                Grid grid5 = new Grid();
                grid5.SetValue(Grid.RowProperty, 2);
                grid5.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                ColumnDefinition columnDefinition5 = new ColumnDefinition();
                columnDefinition5.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                grid5.ColumnDefinitions.Add(columnDefinition5);
                ColumnDefinition columnDefinition6 = new ColumnDefinition();
                columnDefinition6.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                grid5.ColumnDefinitions.Add(columnDefinition6);
                AdjustLabel label5 = new AdjustLabel();
                label5.Style = (Style)FindResource("Ranking_Data_ValueXL");
                // The outer row grid is handed to RankingConv as its parameter, so the converter
                // receives the row element along with the v1 value.
                label5.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[v1]",
                    Converter = (IValueConverter)FindResource("RankingConv"),
                    ConverterParameter = grid
                });
                // The same v1 key is bound a second time through PMColorConvd, so the value's
                // color is derived from the value itself.
                label5.SetBinding(Label.TextColorProperty, new Binding
                {
                    Path = "KV.[v1]",
                    Converter = (IValueConverter)FindResource("PMColorConvd")
                });
                label5.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                label5.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                grid5.Children.Add(label5);
                Label label6 = new Label();
                label6.SetValue(Grid.ColumnProperty, 1);
                label6.SetValue(View.MarginProperty, new Thickness(0.0, 4.0));
                // This binding is a local value, so it wins over any font size setter in the
                // Ranking_Data_Unit style applied afterwards.
                label6.SetBinding(Label.FontSizeProperty, new Binding
                {
                    Path = ".",
                    Source = FindResource("SFont")
                });
                label6.Style = (Style)FindResource("Ranking_Data_Unit");
                label6.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[Unit]"
                });
                label6.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                label6.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                grid5.Children.Add(label6);
                grid3.Children.Add(grid5);

                // The price sits in the star column and the change in the auto column after it,
                // and the whole grid aligns to the start of the row.
                Grid grid6 = new Grid();
                grid6.SetValue(Grid.RowProperty, 3);
                grid6.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                grid6.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                ColumnDefinition columnDefinition7 = new ColumnDefinition();
                columnDefinition7.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("*"));
                grid6.ColumnDefinitions.Add(columnDefinition7);
                ColumnDefinition columnDefinition8 = new ColumnDefinition();
                columnDefinition8.SetValue(ColumnDefinition.WidthProperty, new GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                grid6.ColumnDefinitions.Add(columnDefinition8);
                AdjustLabel label7 = new AdjustLabel();
                label7.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                label7.Style = (Style)FindResource("Grid_Data_Price");
                label7.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[Price]",
                    Converter = (IValueConverter)FindResource("PriceConv"),
                    ConverterParameter = grid
                });
                label7.SetDynamicResource(Label.TextColorProperty, "TextColor1");
                label7.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                label7.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                grid6.Children.Add(label7);
                AdjustLabel label8 = new AdjustLabel();
                label8.SetValue(Grid.ColumnProperty, 1);
                label8.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                label8.Style = (Style)FindResource("Grid_Data_ChangeVal");
                // The change uses PriceConvSigned instead of PriceConv and also receives the outer
                // grid as its parameter.
                label8.SetBinding(Label.TextProperty, new Binding
                {
                    Path = "KV.[ChangedPrice]",
                    Converter = (IValueConverter)FindResource("PriceConvSigned"),
                    ConverterParameter = grid
                });
                // The change is colored by PMColorConvd from the same ChangedPrice key, the way v1
                // is colored above.
                label8.SetBinding(Label.TextColorProperty, new Binding
                {
                    Path = "KV.[ChangedPrice]",
                    Converter = (IValueConverter)FindResource("PMColorConvd")
                });
                label8.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
                label8.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                grid6.Children.Add(label8);
                grid3.Children.Add(grid6);
                grid2.Children.Add(grid3);

                KVOwnerChartView chartView = new KVOwnerChartView();
                chartView.SetValue(Grid.ColumnProperty, 3);
                // With input transparency set, touches on the chart pass through, so tapping the
                // chart still raises the row's tap handler.
                chartView.SetValue(VisualElement.InputTransparentProperty, true);
                grid2.Children.Add(chartView);
                grid.Children.Add(grid2);

                SeparaterView separaterView2 = new SeparaterView();
                separaterView2.SetValue(Grid.RowProperty, 1);
                // The bottom line reads SeparateLineColor once at build time, unlike the vertical
                // line above, which keeps tracking the resource dynamically.
                separaterView2.BackgroundColor = (Color)FindResource("SeparateLineColor");
                grid.Children.Add(separaterView2);

                return grid;
            }

            /// <summary>
            /// When a key exists in both places, the owning view's resources win over the
            /// application-wide ones. If the key is in neither, the application dictionary's
            /// indexer throws, and the callers' casts throw if the value has a different type.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
