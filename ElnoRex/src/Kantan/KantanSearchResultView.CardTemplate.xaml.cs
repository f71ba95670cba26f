/*
 * Builds in code the data template for one search-result card. The card has a coloured, rounded
 * header showing the symbol name. Below it is a white body with the minimum investment, an
 * optional dividend yield, and a right-hand column holding icons, a relatedness arc and a toggle
 * button. LoadDataTemplate lays out the card and its value column, then appends the column that
 * CreateLeftIconLayout builds. Every value reaches the card through TemplateBinding paths under
 * BindingContext, many of them through converters looked up in the page's resources, so those
 * resource keys must exist whenever a card is created.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using AppCommon.Views;
using AppCommon.Converters;
using AppCommon.Controls;

using ElnoRex.Controls;

namespace ElnoRex.Views.Kantan
{
    public partial class KantanSearchResultView : PageViewBase
    {
        /// <summary>
        /// Returns a template rather than a view, so a list can call the factory once for every
        /// card it needs.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            // The lambda runs again for each card, so every card gets its own controls and
            // bindings and shares no view instances with other cards. The resource lookups inside
            // it also repeat for every card.
            return new DataTemplate(() =>
            {
                // The column widths are a fixed 10-unit left gutter, a star column for the values
                // and an Auto column sized by the icon column. Children refer to rows 0 to 2
                // without declaring them.
                var grid = new Grid()
                {
                    ColumnDefinitions = 
                    {
                        new ColumnDefinition() { Width  = new GridLength(10, GridUnitType.Absolute) },
                        new ColumnDefinition() { Width  = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition() { Width  = new GridLength(1, GridUnitType.Auto) },
                    },
                    Margin = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0,
                };
                Grid.SetRow(grid, 0);

                // 枠
                var frame = new RoundRectView 
                { 
                    CornerRadius        = 20.0f,
                    InputTransparent    = true,
                    StrokeWidth         = 0.0f,
                };
                // The coloured background covers the header row and the first body row across all
                // three columns. Its rounded bottom corners are hidden later by the white layers
                // drawn over row 1.
                Grid.SetRowSpan(frame, 2);
                Grid.SetColumnSpan(frame, 3);
                frame.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding()
                {
                    Converter = (IValueConverter)this.Resources["colorConv"],
                    Path = "BindingContext.Color", 
                });
                grid.Children.Add(frame);

                // A white rounded layer over rows 1 and 2 gives the card its rounded bottom
                // corners. Being added after the frame, it draws on top of it.
                var roundBack = new RoundRectView 
                { 
                    BackgroundColor     = Color.White,
                    CornerRadius        = 20.0f,
                    InputTransparent    = true,
                    StrokeWidth         = 0.0f,
                };
                Grid.SetRow(roundBack, 1);
                Grid.SetRowSpan(roundBack, 2);
                Grid.SetColumnSpan(roundBack, 3);
                grid.Children.Add(roundBack);

                // 白背景
                var whiteBack = new RoundRectView 
                { 
                    BackgroundColor     = Color.White,
                    CornerRadius        = 0.0f,
                    InputTransparent    = true,
                    StrokeWidth         = 0.0f,
                };
                // A square white layer over row 1 alone, added last among the backgrounds. It
                // covers both the frame's lower rounded corners and roundBack's upper ones, so
                // header and body meet on a straight edge.
                Grid.SetRow(whiteBack, 1);
                Grid.SetColumnSpan(whiteBack, 3);
                grid.Children.Add(whiteBack);

                // 銘柄名副題
                var symbolLabel = new Label
                {
                    Margin          = new Thickness(10),
                    LineBreakMode   = LineBreakMode.TailTruncation,
                    Style           = (Style)this.Resources["symbolLabel"],
                };
                // TailTruncation keeps a long name on one line in row 0 instead of pushing the
                // body down.
                Grid.SetRow(symbolLabel, 0);
                Grid.SetColumnSpan(symbolLabel, 3);
                // SymbolName
                symbolLabel.SetBinding(Label.TextProperty, new TemplateBinding()
                {
                    Path = "BindingContext.SymbolName"
                });
                grid.Children.Add(symbolLabel);

                // 欄
                var valueGrid = new Grid
                {
                    Margin              = new Thickness(0, 0, 0, 10),
                    HorizontalOptions   = LayoutOptions.FillAndExpand,
                    RowSpacing          = 2,
                    VerticalOptions     = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    },
                };
                // The value column starts in row 1 and runs through row 2. Its inner rows are a
                // 10-unit spacer, then label/value pairs (rows 1-2 and 3-4). No child uses its
                // second, Auto column.
                Grid.SetRow(valueGrid, 1);
                Grid.SetRowSpan(valueGrid, 2);
                Grid.SetColumn(valueGrid, 1);

                // 最低投資額
                var minInvestLabel = new Label
                {
                    HorizontalOptions   = LayoutOptions.StartAndExpand,
                    Text                = "最低投資額",
                };
                // Fixed caption. Only the value below it is bound.
                Grid.SetRow(minInvestLabel, 1);
                valueGrid.Children.Add(minInvestLabel);

                // 最低投資額 読み取り
                var minInvestLayout = new StackLayout
                {
                    HorizontalOptions   = LayoutOptions.FillAndExpand,
                    Orientation         = StackOrientation.Horizontal,
                    Spacing             = 0,
                    VerticalOptions     = LayoutOptions.StartAndExpand,
                };
                // Places the amount and its unit side by side with no spacing between them.
                Grid.SetRow(minInvestLayout, 2);

                // The converter receives "{0:#,0.##}" as its parameter. Under .NET formatting this
                // pattern groups thousands and keeps at most two decimals, so 12345.678 would read
                // 12,345.68.
                var minInvestValue = new AdjustLabel
                {
                    HorizontalOptions   = LayoutOptions.Start,
                    Style               = (Style)this.Resources["valLabel"],
                };
                // EzTradableValue
                minInvestValue.SetBinding(Label.TextProperty, new TemplateBinding()
                {
                    Converter = (IValueConverter)FindResource("Str2FmtDecConv"),
                    ConverterParameter = "{0:#,0.##}",
                    Path = "BindingContext.EzTradableValue", 
                });
                minInvestLayout.Children.Add(minInvestValue);

                // VerticalOptions End keeps the unit on the bottom edge of the taller value text.
                // With a Binding's StringFormat, the converted result X is shown as X～.
                var unitLabel = new Label
                {
                    HorizontalOptions   = LayoutOptions.StartAndExpand,
                    LineBreakMode       = LineBreakMode.NoWrap, 
                    VerticalOptions     = LayoutOptions.End, 
                };
                // SecurityTypeInt
                unitLabel.SetBinding(Label.TextProperty, new TemplateBinding()
                {
                    Converter = (IValueConverter)this.Resources["secTToUnitConv"],
                    StringFormat    = "{0}～", 
                    Path = "BindingContext.SecurityTypeInt", 
                });
                minInvestLayout.Children.Add(unitLabel);
                // Added only after both children are in it, so the row position set earlier is the
                // one in effect.
                valueGrid.Children.Add(minInvestLayout);

                // 配当利回り
                var yieldLabel = new Label
                {
                    HorizontalOptions   = LayoutOptions.StartAndExpand,
                    Text = "配当利回り",
                };
                // Caption and value below share the same IsVisible binding on SecurityTypeInt, so
                // they show or hide together.
                Grid.SetRow(yieldLabel, 3);
                // SecurityTypeInt
                yieldLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding()
                {
                    Converter = (IValueConverter)this.Resources["SecTBConv"],
                    Path = "BindingContext.SecurityTypeInt", 
                });
                valueGrid.Children.Add(yieldLabel);

                // 配当利回り 読み取り
                var yieldValue = new AdjustLabel
                {
                    HorizontalOptions   = LayoutOptions.StartAndExpand,
                    Style               = (Style)this.Resources["valLabel2"],
                };
                // Unlike the minimum-investment value, this parameter appends a percent sign, e.g.
                // 3.5 would read 3.5%.
                Grid.SetRow(yieldValue, 4);
                // SecurityTypeInt
                yieldValue.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding()
                {
                    Converter = (IValueConverter)this.Resources["SecTBConv"],
                    Path = "BindingContext.SecurityTypeInt", 
                });
                // HaitouRimawari
                yieldValue.SetBinding(Label.TextProperty, new TemplateBinding()
                {
                    Converter = (IValueConverter)FindResource("Str2FmtDecConv"),
                    ConverterParameter = "{0:#,0.##}%",
                    Path = "BindingContext.HaitouRimawari", 
                });
                valueGrid.Children.Add(yieldValue);

                // Child order sets drawing order. The value column and then the icon column are
                // drawn over the three background layers, which are InputTransparent so touches
                // pass to what lies beneath them.
                grid.Children.Add(valueGrid);
                // Goes into column 2, the Auto column, so its own width decides how much space the
                // values keep.
                grid.Children.Add(CreateLeftIconLayout());

                return grid;
            });
        }

        ///<summary>アイコンレイアウト作成</summary> 
        private View CreateLeftIconLayout()
        {
            // Rows split the height 2:3:2. The middle row gets the most space because it holds the
            // arc.
            var layout = new Grid
            {
                Margin = new Thickness(10),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                },
            };
            // Spans rows 1 and 2, so the icon column sits beside the value column, below the
            // header.
            Grid.SetRow(layout, 1);
            Grid.SetRowSpan(layout, 2);
            Grid.SetColumn(layout, 2);

            // 税、制度アイコン
            var securityTypeIcon = new Image 
            { 
                HeightRequest = 20, 
                HorizontalOptions = LayoutOptions.End, 
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20, 
            };
            // SecurityTypeInt
            securityTypeIcon.SetBinding(Image.SourceProperty, new TemplateBinding()
            {
                Converter = (IValueConverter)this.Resources["secTFlagConv"],
                Path = "BindingContext.SecurityTypeInt", 
            });
            // Row 0, the top of the column. The source comes from SecurityTypeInt through
            // secTFlagConv.
            layout.Children.Add(securityTypeIcon);

            // 関連度部分
            var relateGrid = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                },
            };
            // Visibility is read straight from the Value of RelateDegreeVisSub, with no converter.
            Grid.SetRow(relateGrid, 1);
            // RelateDegreeVisSub
            relateGrid.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding {
                Path = "BindingContext.RelateDegreeVisSub.Value", 
            });

            var relateTitle = new Label
            {
                FontSize = (double)FindResource("SSFont"),
                Text = "関連度", 
            };
            Grid.SetRow(relateTitle, 0);
            relateGrid.Children.Add(relateTitle);

            // Arc and percentage label share row 1, so the label, added later, draws centred on
            // top of the arc. The sub-stroke colour is a light grey with equal channels.
            var relateArc = new DrawArcView 
            { 
                HeightRequest = 35, 
                SubStrokeColor = new Color(0.9176470637321472, 0.9176470637321472, 0.9176470637321472, 1), 
                WidthRequest = 35, 
            };
            Grid.SetRow(relateArc, 1);
            // RelateDegree
            relateArc.SetBinding(DrawArcView.AnglePercentProperty, new TemplateBinding {
                Path = "BindingContext.RelateDegree", 
            });
            // A dynamic resource, so the arc stroke follows any later replacement of AccentColor.
            relateArc.SetDynamicResource(DrawArcView.StrokeColorProperty, "AccentColor");
            relateGrid.Children.Add(relateArc);

            var relateValue = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center, 
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center, 
            };
            // Fills its cell and centres its text, so a RelateDegree of 75 shows "75%" in the
            // middle of the arc.
            Grid.SetRow(relateValue, 1);
            // RelateDegree
            relateValue.SetBinding(Label.TextProperty, new TemplateBinding {
                StringFormat = "{0}%",
                Path = "BindingContext.RelateDegree", 
            });
            relateGrid.Children.Add(relateValue);
            layout.Children.Add(relateGrid);

            // 人アイコン
            var hitIcon = new Image 
            { 
                HeightRequest = 20, 
                HorizontalOptions = LayoutOptions.End, 
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20, 
            };
            // Shares row 1 with the relatedness grid. Each has its own visibility path, and when
            // both are visible they overlap.
            Grid.SetRow(hitIcon, 1);
            // HitIconVisSub
            hitIcon.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding {
                Path = "BindingContext.HitIconVisSub.Value", 
            });
            // Type
            hitIcon.SetBinding(Image.SourceProperty, new TemplateBinding()
            {
                Converter = (IValueConverter)this.Resources["hitTypeConv"],
                Path = "BindingContext.Type", 
            });
            layout.Children.Add(hitIcon);

            var toggleButton = new SymbolListToggleButton
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 20,
            };
            // The button's BindingContext is replaced with SymbolListToggleBtnVM, so any bindings
            // inside SymbolListToggleButton resolve against that object rather than the result
            // item.
            Grid.SetRow(toggleButton, 2);
            // SymbolListToggleBtnVM
            toggleButton.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding
            {
                Path = "BindingContext.SymbolListToggleBtnVM",
            });
            layout.Children.Add(toggleButton);

            return layout;
        }
    }
}
