/*
 * Builds the list template for one trade-history card: each cell gets its own 25-row, two-column
 * grid that draws a border, header shading and separator lines, then fills a header and ten
 * title/value rows from the bound item. Every value is bound through the item's KV indexer by a
 * string key. Some values are turned into text, colour or an image by converters found in the page
 * resources. Numeric values are formatted by a format string passed as the converter parameter.
 * Children are added in a fixed order (backgrounds, separators, border, then content), so later
 * content draws over the earlier layers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;
using AppCommon.Controls;

namespace ElnoRex.Views
{
    public partial class TradeHistoryPageView : TradeHistoryPageViewBase
    {
        /// <summary>
        /// Returns the template typed as object. Its factory runs once for each cell the list
        /// creates, so no view instance is shared between rows, and each cell's bindings resolve
        /// against that cell's own item.
        /// </summary>
        protected object LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // The card grid becomes this cell's View at the end of the factory, so everything
                // below is built before the cell is returned.
                var cell = new ViewCell();

                // Row map: row 0 is the top line, row 1 the header, row 2 the line under it, row 3
                // an auto-sized band, and row 4 another "1" row. After that, the odd rows 5 to 23
                // each hold one title/value pair, and the even rows 6 to 24 sit between them as
                // line rows. Columns split the width 2:3 between titles and values, with
                // ColumnSpacing 0 so shading and lines meet without gaps.
                var grid = new Grid() {
                    Padding = new Thickness(15, 10),
                    ColumnSpacing = 0,
                    RowDefinitions = {
                        new RowDefinition() { Height = GridLength.Parse("1")}, // 0 ボーダーライン
                        new RowDefinition() { Height = GridLength.Parse("1*")}, // 1 ヘッダー部分
                        new RowDefinition() { Height = GridLength.Parse("1")}, // 2 ボーダーライン
                        new RowDefinition() { Height = GridLength.Parse("auto")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                        new RowDefinition() { Height = GridLength.Parse("1*")},
                        new RowDefinition() { Height = GridLength.Parse("1")},
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition(){ Width = GridLength.Parse("2*")},
                        new ColumnDefinition(){ Width = GridLength.Parse("3*")},
                    },
                };
                // These three shaded panels use the five-argument Add form (left, right, top,
                // bottom, with right and bottom exclusive). So 0,2,1,2 covers both columns of row
                // 1 only, and the next panel covers both columns of row 3.
                grid.Children.Add(new Grid()
                    .Also(x => x.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor")), 0, 2, 1, 2);
                grid.Children.Add(new Grid()
                    .Also(x => x.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor")), 0, 2, 3, 4);
                // Shades only the title column, from row 4 through row 23 (bottom 24 is
                // exclusive), giving the left column its own background behind the titles.
                grid.Children.Add(new Grid()
                    .Also(x => x.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor")), 0, 1, 4, 24);
                // Horizontal lines go in the even rows 0, 2 and 6 through 22, each spanning both
                // columns. They are added after the shaded panels, so they draw above the shading.
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 0, 1);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 2, 3);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 6, 7);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 8, 9);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 10, 11);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 12, 13);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 14, 15);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 16, 17);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 18, 19);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 20, 21);
                grid.Children.Add(new SeparaterView {
                    Style = StaticResource("HSep") as Style,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                }, 0, 2, 22, 23);
                // Outline of the whole card: 0,2,0,25 spans every column and all 25 rows. It is
                // added after the shading and lines so its 0.5 stroke sits above them. Its stroke
                // colour is a dynamic resource, so it follows a change of that resource at run
                // time.
                grid.Children.Add(new RoundRectView() {
                    CornerRadius = 0,
                    StrokeWidth = 0.50f,
                }.Also(x => x.SetDynamicResource(RoundRectView.StrokeColorProperty, "SeparateLineColor")), 0, 2, 0, 25);
                // The header row stacks the symbol name and a code/flag group side by side,
                // centred vertically in row 1 and inset 5 on each side.
                var hgrid = new StackLayout() {
                    Margin = new Thickness(5, 0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The symbol name uses AdjustLabel with MinimumFontSize 1 and the SI_Name style.
                // Its text colour is set as a dynamic resource after construction.
                var hAdjLabel = new AdjustLabel() {
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    MinimumFontSize = 1f,
                    Style = StaticResource("SI_Name") as Style,
                };
                hAdjLabel.SetBinding(Label.TextProperty, "KV.[SymbolName]");
                hAdjLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                hAdjLabel.VerticalOptions = LayoutOptions.Center;
                hgrid.Children.Add(hAdjLabel);
                // Two auto-width columns keep the symbol code and its image next to each other at
                // their natural widths.
                var hgrid2 = new Grid() {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions = {
                        new ColumnDefinition() { Width = GridLength.Parse("Auto")},
                        new ColumnDefinition() { Width = GridLength.Parse("Auto")},
                    },
                };
                // The font size is read from the application resources and unboxed to double. A
                // missing key or a non-double value makes the template factory throw when the cell
                // is created.
                var hSymLabel = new Label() {
                    FontSize = (double)App.Current.Resources["SFont"],
                    HorizontalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.NoWrap,
                };
                hSymLabel.SetBinding(Label.TextProperty, "KV.[SymbolCode]");
                hSymLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
                hSymLabel.VerticalOptions = LayoutOptions.Center;
                hgrid2.Children.Add(hSymLabel);
                var hSideConvImage = new Image {
                    HeightRequest = 20.0,
                };
                // The image comes from the item's SecurityType passed through the FlagConv
                // converter. Both HeightRequest and WidthRequest are 20, giving a 20 by 20 slot in
                // column 1 beside the code.
                hSideConvImage.SetBinding(Image.SourceProperty, new Binding("KV.[SecurityType]", converter:Resources["FlagConv"] as IValueConverter));
                hSideConvImage.VerticalOptions = LayoutOptions.Center;
                hSideConvImage.WidthRequest = 20.0;
                hgrid2.Children.Add(hSideConvImage, 1, 0);
                hgrid.Children.Add(hgrid2);
                // The header group spans both columns of row 1, the same area as the first shaded
                // panel.
                grid.Children.Add(hgrid, 0, 2, 1, 2);
                // Title labels use the three-argument Add form (view, column, row) and the
                // Title_Label style. They sit in column 0 of odd rows. For example, this one,
                // meaning trade type, goes in row 5.
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "取引種別",
                }, 0, 5);
                // Unlike the other values, the trade type text spans both columns of row 5 and is
                // aligned to the end, so a long value can reach back under the title column
                // instead of being limited to the 3* column.
                grid.Children.Add(new Label {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[TradeSummaryCodeText]")), 0, 2, 5, 6);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "商品区分",
                }, 0, 7);
                // This row shows the product category as the item's SecurityTypeText. The same
                // SecurityType also drives the header flag image.
                grid.Children.Add(new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[SecurityTypeText]")), 1, 7);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "売買",
                }, 0, 9);
                // Buy/sell shows SideText as its text, but its colour comes from the separate Side
                // key through SideColorConv. The colour therefore follows the item's side value,
                // not the display text.
                grid.Children.Add(new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[SideText]"))
                .Also(x => x.SetBinding(Label.TextColorProperty, "KV.[Side]", converter:Resources["SideColorConv"] as IValueConverter)), 1, 9);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "口座",
                }, 0, 11);
                grid.Children.Add(new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[AccountTypeText]")), 1, 11);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "数量",
                }, 0, 13);
                // Each amount row places a number label and a unit label together in a horizontal
                // stack aligned to the end of column 1, so the unit sits right after the number.
                var hgrid3 = new StackLayout() {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                };
                // The quantity is formatted with #,0.## (group separators, at most two decimals).
                // In a culture that groups with commas, 1234.567 shows as 1,234.57 and 5 shows as
                // 5. The unit comes from the item's QtyUnit.
                var hqtyLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, new Binding("KV.[Qty]", converter:Resources["Str2FmtDecConv"] as IValueConverter, converterParameter:"{0:#,0.##}")))
                .Also(x => x.VerticalTextAlignment = TextAlignment.Center);
                hgrid3.Children.Add(hqtyLabel);
                var hqtyUnitLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[QtyUnit]"));
                hgrid3.Children.Add(hqtyUnitLabel);
                grid.Children.Add(hgrid3, 1, 13);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "平均約定単価",
                }, 0, 15);
                var hgrid4 = new StackLayout() {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                };
                // The average execution price allows up to four decimals under #,0.####. For
                // example, 1234.56789 shows as 1,234.5679 and 1500 as 1,500. PriceUnit supplies
                // the unit label.
                var hpriceLabel = new AdjustLabel {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, new Binding("KV.[Price]", converter:Resources["Str2FmtDecConv"] as IValueConverter, converterParameter:"{0:#,0.####}")))
                .Also(x => x.SetDynamicResource(Label.TextColorProperty, "ContentMainColor"))
                .Also(x => x.VerticalTextAlignment = TextAlignment.Center);
                hgrid4.Children.Add(hpriceLabel);
                var hpriceUnitLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[PriceUnit]"));
                hgrid4.Children.Add(hpriceUnitLabel);
                grid.Children.Add(hgrid4, 1, 15);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "受渡金額",
                }, 0, 17);
                var hgrid5 = new StackLayout() {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                };
                // The delivery amount uses N0, so it shows with no decimals. For example, 98765.4
                // shows as 98,765 under comma grouping. Its unit is bound from DeliveryValueUnit.
                var hdelValueLabel = new AdjustLabel {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, new Binding("KV.[DeliveryValue]", converter:Resources["Str2FmtDecConv"] as IValueConverter, converterParameter:"{0:N0}")))
                .Also(x => x.SetDynamicResource(Label.TextColorProperty, "ContentMainColor"))
                .Also(x => x.VerticalTextAlignment = TextAlignment.Center);
                hgrid5.Children.Add(hdelValueLabel);
                var hdelValueUnitLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[DeliveryValueUnit]"));
                hgrid5.Children.Add(hdelValueUnitLabel);
                grid.Children.Add(hgrid5, 1, 17);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "手数料(税込)",
                }, 0, 19);
                var hgrid6 = new StackLayout() {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                };
                // The commission (tax included) is also formatted with N0 and coloured by the
                // ContentMainColor dynamic resource, like the other amount labels.
                var hcommissionLabel = new AdjustLabel {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, new Binding("KV.[TotalCommission]", converter:Resources["Str2FmtDecConv"] as IValueConverter, converterParameter:"{0:N0}")))
                .Also(x => x.SetDynamicResource(Label.TextColorProperty, "ContentMainColor"))
                .Also(x => x.VerticalTextAlignment = TextAlignment.Center);
                hgrid6.Children.Add(hcommissionLabel);
                // This is the only unit fixed in the template: the yen sign text. The quantity,
                // price and delivery amount units are all bound from the item.
                var hcommissionUnitLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                    Text = "円",
                };
                hgrid6.Children.Add(hcommissionUnitLabel);
                grid.Children.Add(hgrid6, 1, 19);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "約定日",
                }, 0, 21);
                // The execution date in row 21 comes from the item's prepared ExecutionDayText
                // string. No converter or format is applied here.
                grid.Children.Add(new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[ExecutionDayText]")), 1, 21);
                grid.Children.Add(new Label {
                    Style = Resources["Title_Label"] as Style,
                    Text = "受渡日",
                }, 0, 23);
                // The delivery date fills the last title/value row, 23. The only thing below it is
                // row 24, which the outline covers.
                grid.Children.Add(new Label {
                    HorizontalTextAlignment = TextAlignment.End,
                }.Also(x => x.SetBinding(Label.TextProperty, "KV.[DelivDayText]")), 1, 23);
                cell.View = grid;
                return cell;
            });
        }
    }
}
