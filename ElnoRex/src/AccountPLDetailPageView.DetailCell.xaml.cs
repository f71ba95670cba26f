/*
 * Builds, in code rather than XAML, the view tree for one row of a profit-and-loss detail list and
 * returns it wrapped in a ViewCell. LoadDataTemplate lays out a 13-row, 4-column Grid in layers:
 * header backgrounds first, then thin separator lines, then an outer frame, then a title bar and
 * ten caption and value pairs. Later children draw over earlier ones, so this order decides what
 * is visible. Every bound view reads an indexer path under KV on the BindingContext the cell
 * receives, several through converters and format strings fetched from resources by key. Colors
 * are set as dynamic resources, so they follow resource changes made after the cell is built.
 */
using System;
using AppCommon.Views;
using Xamarin.Forms;

using AppCommon.Controls;
using AppCommon.Utils;

namespace ElnoRex.Views
{
    public partial class AccountPLDetailPageView : AppCommon.Views.AccountPLDetailPageViewBase
    {
        private sealed partial class DetailCellTemplate
        {
            /// <summary>
            /// Each call creates a new Grid and new child views with no shared state, so one call
            /// yields one independent cell. Rows alternate: even indexes 0 through 12 are 1-unit
            /// absolute rows that carry the separator lines, and odd indexes 1 through 11 size to
            /// their content. Row 1 is the title bar and rows 3, 5, 7, 9 and 11 are field rows.
            /// Columns 0 and 2 are fixed 80-unit caption columns, and columns 1 and 3 split the
            /// remaining width equally as value columns.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // ベースビュー
                Grid grid = new Grid()
                {
                    Padding = new Thickness(15, 10),
                    RowDefinitions =
                    {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) },
                    },
                    ColumnDefinitions =
                    {
                    new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(80, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                };

                // 見出し背景
                var titleBackground = new Grid();
                // SetDynamicResource ties the color to the LightHeaderBgColor key, so replacing
                // that resource later recolors cells already built; all three header backgrounds
                // share this key.
                titleBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
                // The five-argument Add takes left, right, top and bottom, with right and bottom
                // exclusive, so 0, 4, 1, 2 covers all four columns in row 1 only, the title bar
                // row. Backgrounds are added first so every later child is drawn on top of them.
                grid.Children.Add(titleBackground,
                    0, //Left
                    4, //Right
                    1, //Top
                    2 //Bottom
                    );

                var leftHeaderBackground = new Grid();
                leftHeaderBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
                // Bottom 13 is one past the last row, so this background runs from row 2 through
                // row 12 in column 0, separator rows included, shading the whole left caption
                // column as one strip; the next background does the same for column 2.
                grid.Children.Add(leftHeaderBackground,
                    0, //Left
                    1, //Right
                    2, //Top
                    13 //Bottom
                    );

                var rightHeaderBackground = new Grid();
                rightHeaderBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
                grid.Children.Add(rightHeaderBackground,
                    2, //Left
                    3, //Right
                    2, //Top
                    13 //Bottom
                    );

                // 区切り線
                Func<SeparaterView> newSeparater = () =>
                {
                    // A view can have only one parent, so each separator position needs its own
                    // instance, and this factory builds a new one per call. FillAndExpand lets the
                    // line fill the 1-unit row it is placed in.
                    var separater = new SeparaterView() { VerticalOptions = LayoutOptions.FillAndExpand };
                    separater.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
                    return separater;
                };

                // Seven separators go into the even rows 0, 2, 4, 6, 8, 10 and 12, each spanning
                // all four columns: one line above the title bar, one between each pair of content
                // rows and one below the last.
                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    0, //Top
                    1 //Bottom
                    );

                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    2, //Top
                    3 //Bottom
                    );

                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    4, //Top
                    5 //Bottom
                    );

                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    6, //Top
                    7 //Bottom
                    );

                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    8, //Top
                    9 //Bottom
                    );

                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    10, //Top
                    11 //Bottom
                    );

                grid.Children.Add(newSeparater(),
                    0, //Left
                    4, //Right
                    12, //Top
                    13 //Bottom
                    );

                // 外枠
                var frame = new RoundRectView();
                // The frame is added after the backgrounds and separators, so its outline is drawn
                // on top of them.
                frame.SetValue(RoundRectView.CornerRadiusProperty, 0f);
                frame.SetDynamicResource(RoundRectView.StrokeColorProperty, "SeparateLineColor");
                frame.SetValue(RoundRectView.StrokeWidthProperty, 0.2f);
                grid.Children.Add(frame,
                    0, //Left
                    4, //Right
                    0, //Top
                    12 //Bottom
                );

                // 上部タイトルバー（銘柄情報）
                var symbolName = new AdjustLabel()
                {
                    Margin = new Thickness(5),
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)StaticResource("SI_Name"),
                    VerticalOptions = LayoutOptions.Center
                };
                // A path of the form KV.[Key] reads the KV member of the BindingContext and then
                // its indexer with the given string key; every value label below uses this form
                // with its own key.
                symbolName.SetBinding(Label.TextProperty,
                    new Binding("KV.[SymbolName]"));

                // StartAndExpand gives the code label the spare width in the horizontal stack,
                // which pushes the flag image to the right end of the title bar while the name
                // stays at the left.
                var symbolCode = new Label()
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)StaticResource("SLabel"),
                    VerticalOptions = LayoutOptions.Center
                };
                symbolCode.SetBinding(Label.TextProperty,
                    new Binding("KV.[SymbolCode]"));
                symbolCode.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");

                var flag = new Image()
                {
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center
                };
                // The image source comes from the SecurityType value through the FlagConv
                // resource; because of the as cast, a resource under that key that is not an
                // IValueConverter leaves the binding with no converter.
                flag.SetBinding(Image.SourceProperty,
                    new Binding()
                    {
                        Converter = StaticResource("FlagConv") as IValueConverter,
                        Path = "KV.[SecurityType]",
                    });

                // The stack spans all four columns of row 1, drawn over the title background added
                // earlier.
                grid.Children.Add(new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        symbolName,
                        symbolCode,
                        flag,
                    }
                },
                    0, //Left
                    4, //Right
                    1, //Top
                    2 //Bottom
                );

                // 商品区分ヘッダー
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "商品区分",

                },
                    0, //Column
                    3//Row
                );

                // Each field follows one pattern: a fixed-text caption styled Title_Label, and a
                // right-aligned value label in the next column bound to one key. The two-argument
                // Add places a view in a single cell, given as column then row. Left-half fields
                // use columns 0 and 1, right-half fields columns 2 and 3, both in rows 3 to 11.
                var l1 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                // The security type text is bound as is, with no converter or format string.
                l1.SetBinding(Label.TextProperty,
                    new Binding("KV.[SecurityTypeText]"));

                grid.Children.Add(l1,
                    1, //Column
                    3//Row
                );

                // 売買区分   
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "売買区分",

                },
                    0, //Column
                    5//Row
                );

                var l2 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                // The text and the text color of this label read the same Side value, the text
                // through CodeConv with the parameter "Side" and the color through SideColorConv,
                // so both update together when the value changes.
                l2.SetBinding(Label.TextProperty,
                    new Binding()
                    {
                        Converter = StaticResource("CodeConv") as IValueConverter,
                        ConverterParameter = "Side",
                        Path = "KV.[Side]",
                    });

                l2.SetBinding(Label.TextColorProperty,
                    new Binding()
                    {
                        Converter = StaticResource("SideColorConv") as IValueConverter,
                        Path = "KV.[Side]",
                    });

                grid.Children.Add(l2,
                    1, //Column
                    5//Row
                );

                // 源泉徴収
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "源泉徴収",

                },
                    0, //Column
                    7//Row
                );

                var l3 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                l3.SetBinding(Label.TextProperty,
                   new Binding("KV.[WithholdingText]"));

                grid.Children.Add(l3,
                    1, //Column
                    7//Row
                );

                // 譲渡日
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "譲渡日",

                },
                    0, //Column
                    9//Row
                );

                var l4 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                l4.SetBinding(Label.TextProperty,
                  new Binding("KV.[DelivDayText]"));

                grid.Children.Add(l4,
                    1, //Column
                    9//Row
                );

                // 取得日 				
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "取得日",

                },
                    0, //Column
                    11//Row
                );

                var l5 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                l5.SetBinding(Label.TextProperty,
                  new Binding("KV.[AcquisitionDayText]"));

                grid.Children.Add(l5,
                    1, //Column
                    11//Row
                );

                // 取引種別
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "取引種別",

                },
                    2, //Column
                    3//Row
                );

                // Only this value label sets VerticalTextAlignment to Center, so its text sits in
                // the vertical middle of its row when the row is taller than the text.
                var l6 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                l6.SetBinding(Label.TextProperty,
                  new Binding("KV.[TradeDetailCodeText]"));

                grid.Children.Add(l6,
                    3, //Column
                    3//Row
                );

                // 数量
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "数量",

                },
                    2, //Column
                    5//Row
                );

                var l7 = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                // The converter parameter is a composite format string with the pattern #,0.## and
                // a unit suffix. Formatting 1234.5 with it gives "1,234.5株" and 1000 gives
                // "1,000株": thousands separators, at most two decimals, and trailing zeros
                // dropped.
                l7.SetBinding(Label.TextProperty,
                   new Binding()
                   {
                       Converter = StaticResource("Str2FmtDecConv") as IValueConverter,
                       Path = "KV.[Qty]",
                       ConverterParameter = "{0:#,0.##}株",
                   });

                grid.Children.Add(l7,
                    3, //Column
                    5//Row
                );

                // 譲渡金額 ヘッダー
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "譲渡金額",

                },
                    2, //Column
                    7//Row
                );

                var lcash = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                // Same pattern as the quantity with 円 as the suffix, so 2500000 gives
                // "2,500,000円".
                lcash.SetBinding(Label.TextProperty,
                   new Binding()
                   {
                       Converter = StaticResource("Str2FmtDecConv") as IValueConverter,
                       Path = "KV.[TransferValue]",
                       ConverterParameter = "{0:#,0.##}円",
                   });

                grid.Children.Add(lcash,
                    3, //Column
                    7//Row
                );

                // 譲渡損益 ヘッダー
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "譲渡損益",

                },
                    2, //Column
                    9//Row
                );

                // 譲渡損益 利確or損切り
                var lpm = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                // The three format sections cover positive, negative and zero values in that
                // order, with no decimals: 12345.6 gives "+12,346円", -500 gives "-500円" and 0
                // gives "0円". A nonzero value that rounds to zero, such as -0.4, is formatted by
                // the zero section as "0円", not "-0円".
                lpm.SetBinding(Label.TextProperty,
                   new Binding()
                   {
                       Converter = StaticResource("Str2FmtDecConv") as IValueConverter,
                       Path = "KV.[CapitalGain]",
                       ConverterParameter = "{0:+#,0;-#,0;0}円",
                   });

                // The color reads the same CapitalGain value as the text, through PMColorConv, so
                // both update together when the value changes.
                lpm.SetBinding(Label.TextColorProperty,
                    new Binding()
                    {
                        Converter = StaticResource("PMColorConv") as IValueConverter,
                        Path = "KV.[CapitalGain]",

                    });

                grid.Children.Add(lpm,
                    3, //Column
                    9//Row
                );

                // 取得金額 ヘッダー
                grid.Children.Add(new Label()
                {
                    Style = (Style)StaticResource("Title_Label"),
                    Text = "取得金額",

                },
                    2, //Column
                    11//Row
                );

                var lacc = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.End,
                };

                // Same pattern as the transfer amount, so fractional values up to two places still
                // show: 1500.75 gives "1,500.75円".
                lacc.SetBinding(Label.TextProperty,
                   new Binding()
                   {
                       Converter = StaticResource("Str2FmtDecConv") as IValueConverter,
                       Path = "KV.[AcquisitionValue]",
                       ConverterParameter = "{0:#,0.##}円",
                   });

                grid.Children.Add(lacc,
                    3, //Column
                    11//Row
                );

                // The grid becomes the cell's only view. A BindingContext set on the returned
                // ViewCell flows to the grid and from there to every bound label and the flag
                // image; nothing resolves before that.
                return new ViewCell { View = grid };
            }
        }
    }
}
