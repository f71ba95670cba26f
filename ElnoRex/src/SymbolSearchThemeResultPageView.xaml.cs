/*
 * Builds this page's controls in code: tabs above a SwitchView that holds the result list and the
 * theme detail.
 */
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;
using Xamarin.Forms;
using ElnoRex.Controls;
using ElnoRex.Converters;

namespace ElnoRex.Views
{
    // 銘柄 or テーマ検索結果
    public partial class SymbolSearchThemeResultPageView : SymbolSearchThemeResultPageViewBase
    {
        /// <summary>
        /// Assigns the _switchView, _list, _header, list, _detail, _switchViewTheme, _oneTheme,
        /// _twoThemes and _relatedThemes fields.
        /// </summary>
        private void InitializeComponent()
        {
            var appResources = Application.Current.Resources;

            var resources = new ResourceDictionary();
            Resources = resources;
            var plusMinusColorConverter = new ElnoRex.Converters.PlusMinusColorConverter();
            var formattedDecimalConverter = new StringToFormattedDecimalConverter();
            resources.Add("PMColorConv", plusMinusColorConverter);
            resources.Add("Str2FmtDecConv", formattedDecimalConverter);
            resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());
            resources.Add("PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false });
            resources.Add("ArrowConv", new ArrowConverter { KVKey = "Price" });
            resources.Add("ArrowColorConv", new ArrowColorConverter { KVKey = "Price" });
            resources.Add("RelateDegreeConv", new RelateDegreeConverter
            {
                Color1 = (Color)appResources["AccentColor"],
                Color2 = Color.Gray,
                FontFamily = (string)appResources["JpFontName"],
                FontSize = 24d,
                MaxCount = 3
            });
            resources.Add("SecTUnitConv", new SecTToUnitConverter());
            resources.Add("FlagConv", new SecTFlagConverter { ExceptJp = true });
            resources.Add("FlagConvAll", new SecTFlagConverter { ExceptJp = false });
            resources.Add("SecTBConv", new SecTToBoolConverter { Invert = false, IsJp = true });
            resources.Add("SecTBConvInv", new SecTToBoolConverter { Invert = true, IsJp = true });

            var rootGrid = new Grid();
            rootGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // タブ
            var tabGrid = new Grid { Style = (Style)appResources["Grid_TabButton"] };
            Grid.SetRow(tabGrid, 0);
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var tabFrame = new RoundRectView { HeightRequest = 40d };
            Grid.SetColumnSpan(tabFrame, 5);
            tabFrame.SetValue(RoundRectView.CornerRadiusProperty, 20f);
            tabFrame.SetDynamicResource(RoundRectView.StrokeColorProperty, "ContentMainColor");
            tabFrame.SetValue(RoundRectView.StrokeWidthProperty, 0.5f);
            tabGrid.Children.Add(tabFrame);

            var tabSeparator = new SeparaterView { Margin = new Thickness(0d, 5d) };
            Grid.SetColumn(tabSeparator, 2);
            tabSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentMainColor");
            tabSeparator.SetValue(SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical);
            tabGrid.Children.Add(tabSeparator);

            var listTabButton = new TabButton();
            Grid.SetColumn(listTabButton, 1);
            listTabButton.SetBinding(BindableObject.BindingContextProperty, "ListBtnVM");
            tabGrid.Children.Add(listTabButton);

            var detailTabButton = new TabButton();
            Grid.SetColumn(detailTabButton, 3);
            detailTabButton.SetBinding(BindableObject.BindingContextProperty, "DetailBtnVM");
            tabGrid.Children.Add(detailTabButton);

            rootGrid.Children.Add(tabGrid);

            _switchView = new SwitchView();
            Grid.SetRow(_switchView, 1);

            // 銘柄一覧
            _list = new Grid();
            _list.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _list.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _list.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _list.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var resultCountLabel = new Label
            {
                Margin = new Thickness(15d, 0d),
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)appResources["ResponceCount_Label"]
            };
            Grid.SetRow(resultCountLabel, 0);
            resultCountLabel.SetBinding(Label.TextProperty, "ResultCnt.Value");
            _list.Children.Add(resultCountLabel);

            _header = new Grid { Style = (Style)appResources["Grid_Header"] };
            Grid.SetRow(_header, 1);
            _header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            _header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            _header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var symbolHeaderLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)appResources["Grid_Header_Label"],
                Text = "銘柄/コード/市場"
            };
            Grid.SetRow(symbolHeaderLabel, 0);
            Grid.SetColumn(symbolHeaderLabel, 0);
            _header.Children.Add(symbolHeaderLabel);

            var priceHeaderLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)appResources["Grid_Header_Label"],
                Text = "現在値"
            };
            Grid.SetRow(priceHeaderLabel, 0);
            Grid.SetColumn(priceHeaderLabel, 1);
            _header.Children.Add(priceHeaderLabel);

            var relateHeaderLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)appResources["Grid_Header_Label"],
                Text = "関連度"
            };
            Grid.SetRow(relateHeaderLabel, 0);
            Grid.SetColumn(relateHeaderLabel, 2);
            _header.Children.Add(relateHeaderLabel);

            _list.Children.Add(_header);

            list = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                Margin = new Thickness(0d),
                RowHeight = 120,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(list, 2);
            list.SetBinding(VisualElement.IsVisibleProperty, new Binding("NothingVisible.Value", converter: (IValueConverter)appResources["negate"]));
            list.ItemSelected += ItemSelected;
            list.SetBinding(ListView.ItemsSourceProperty, "ResultList");
            var resultItemTemplate = new DataTemplate();
            var resultItemTemplateLoader = new ResultItemTemplateLoader
            {
                parentValues = new object[] { resultItemTemplate, list, _list, _switchView, rootGrid, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)resultItemTemplate).LoadTemplate = resultItemTemplateLoader.LoadDataTemplate;
            list.ItemTemplate = resultItemTemplate;
            _list.Children.Add(list);

            var nothingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)appResources["LLabel"],
                Text = "該当するデータはありません",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(nothingLabel, 2);
            nothingLabel.SetBinding(VisualElement.IsVisibleProperty, "NothingVisible.Value");
            nothingLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            _list.Children.Add(nothingLabel);

            var loadingView = new LoadingDataView();
            Grid.SetRow(loadingView, 2);
            loadingView.SetBinding(BindableObject.BindingContextProperty, "LoadingVM");
            _list.Children.Add(loadingView);

            var needLoginView = new NeedLoginDelayView { BackgroundColor = Color.Transparent };
            Grid.SetRow(needLoginView, 3);
            _list.Children.Add(needLoginView);

            _switchView.Children.Add(_list);

            // テーマ詳細
            _detail = new Grid { Margin = new Thickness(15d, 0d) };
            _detail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _detail.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var themeImage = new Image
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Fill,
                Opacity = 0.9,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(themeImage, 0);
            Grid.SetRowSpan(themeImage, 2);
            themeImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
            themeImage.SetBinding(Image.SourceProperty, "CurrentTheme.ImageL");
            _detail.Children.Add(themeImage);

            var themeScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var themeGrid = new Grid
            {
                Margin = new Thickness(0d, 40d),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(themeGrid, 0);
            themeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            themeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            themeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            themeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            themeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            themeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var themeBackground = new BoxView { Opacity = 0.5 };
            Grid.SetRow(themeBackground, 0);
            Grid.SetRowSpan(themeBackground, 4);
            Grid.SetColumnSpan(themeBackground, 2);
            themeBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
            themeGrid.Children.Add(themeBackground);

            var themeNameLabel = new AdjustLabel
            {
                Margin = new Thickness(25d, 20d, 5d, 10d),
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)appResources["ExLLabel"],
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(themeNameLabel, 0);
            themeNameLabel.SetBinding(Label.TextProperty, "CurrentTheme.Name");
            themeNameLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            themeGrid.Children.Add(themeNameLabel);

            var changedRatioLabel = new Label
            {
                Margin = new Thickness(5d, 20d, 25d, 10d),
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)appResources["LLabel"],
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetColumn(changedRatioLabel, 1);
            changedRatioLabel.SetBinding(Label.TextProperty, new Binding("CurrentTheme.ChangedRatio", converter: formattedDecimalConverter, converterParameter: "{0:+#,0.00; -#,0.00; 0.00}%"));
            changedRatioLabel.SetBinding(Label.TextColorProperty, new Binding("CurrentTheme.ChangedRatio", converter: plusMinusColorConverter));
            themeGrid.Children.Add(changedRatioLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(25d, 10d, 25d, 10d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumnSpan(descriptionLabel, 2);
            descriptionLabel.SetBinding(Label.TextProperty, "CurrentTheme.Description");
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            themeGrid.Children.Add(descriptionLabel);

            var relatedMarketLabel = new Label
            {
                Margin = new Thickness(25d, 0d, 0d, 0d),
                Text = "関連市場"
            };
            Grid.SetRow(relatedMarketLabel, 2);
            relatedMarketLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            themeGrid.Children.Add(relatedMarketLabel);

            var relatedMarkets = new AppCommon.Views.ItemsView { Margin = new Thickness(25d, 0d, 0d, 25d) };
            Grid.SetRow(relatedMarkets, 3);
            relatedMarkets.SetValue(ItemsViewBase.OrientationProperty, StackOrientation.Horizontal);
            relatedMarkets.SetBinding(ItemsViewBase.SourceProperty, "CurrentTheme.RelatedSecTInt");
            var relatedMarketTemplate = new DataTemplate();
            var relatedMarketTemplateLoader = new RelatedMarketTemplateLoader
            {
                parentValues = new object[] { relatedMarketTemplate, relatedMarkets, themeGrid, themeScroll, _detail, _switchView, rootGrid, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)relatedMarketTemplate).LoadTemplate = relatedMarketTemplateLoader.LoadDataTemplate;
            relatedMarkets.SetValue(ItemsViewBase.ItemTemplateProperty, relatedMarketTemplate);
            themeGrid.Children.Add(relatedMarkets);

            themeScroll.Content = themeGrid;
            _detail.Children.Add(themeScroll);

            _switchViewTheme = new SwitchView
            {
                Margin = new Thickness(0d, 5d),
                HeightRequest = 40d,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(_switchViewTheme, 1);

            // テーマ1件
            _oneTheme = new Grid
            {
                Margin = new Thickness(5d, 0d),
                Padding = new Thickness(0d)
            };

            var oneThemeButton = new Button { Text = "" };
            oneThemeButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentOffColor");
            oneThemeButton.SetBinding(Button.CommandProperty, "FirstThemeCmd");
            _oneTheme.Children.Add(oneThemeButton);

            var oneThemeLabel = new Label
            {
                Margin = new Thickness(8d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            oneThemeLabel.SetBinding(Label.TextProperty, "FirstTheme.Value.Value.Name");
            oneThemeLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            var oneThemeTap = new TapGestureRecognizer();
            oneThemeTap.SetBinding(TapGestureRecognizer.CommandProperty, "FirstThemeCmd");
            oneThemeLabel.GestureRecognizers.Add(oneThemeTap);
            _oneTheme.Children.Add(oneThemeLabel);

            _switchViewTheme.Children.Add(_oneTheme);

            // テーマ2件
            _twoThemes = new Grid { Margin = new Thickness(5d, 0d) };

            var firstThemeGrid = new Grid
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d)
            };
            Grid.SetColumn(firstThemeGrid, 0);

            var firstThemeButton = new Button
            {
                Margin = new Thickness(0d),
                HeightRequest = 40d
            };
            firstThemeButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentOffColor");
            firstThemeButton.SetBinding(Button.CommandProperty, "FirstThemeCmd");
            firstThemeGrid.Children.Add(firstThemeButton);

            var firstThemeLabel = new Label
            {
                Margin = new Thickness(8d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            firstThemeLabel.SetBinding(Label.TextProperty, "FirstTheme.Value.Value.Name");
            firstThemeLabel.SetDynamicResource(Label.TextColorProperty, "BtnTxtColor");
            var firstThemeTap = new TapGestureRecognizer();
            firstThemeTap.SetBinding(TapGestureRecognizer.CommandProperty, "FirstThemeCmd");
            firstThemeLabel.GestureRecognizers.Add(firstThemeTap);
            firstThemeGrid.Children.Add(firstThemeLabel);

            _twoThemes.Children.Add(firstThemeGrid);

            var secondThemeGrid = new Grid
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d)
            };
            Grid.SetColumn(secondThemeGrid, 1);

            var secondThemeButton = new Button
            {
                Margin = new Thickness(0d),
                HeightRequest = 40d
            };
            secondThemeButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentOffColor");
            secondThemeButton.SetBinding(Button.CommandProperty, "SecondThemeCmd");
            secondThemeGrid.Children.Add(secondThemeButton);

            var secondThemeLabel = new Label
            {
                Margin = new Thickness(8d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            secondThemeLabel.SetBinding(Label.TextProperty, "SecondTheme.Value.Value.Name");
            secondThemeLabel.SetDynamicResource(Label.TextColorProperty, "BtnTxtColor");
            var secondThemeTap = new TapGestureRecognizer();
            secondThemeTap.SetBinding(TapGestureRecognizer.CommandProperty, "SecondThemeCmd");
            secondThemeLabel.GestureRecognizers.Add(secondThemeTap);
            secondThemeGrid.Children.Add(secondThemeLabel);

            _twoThemes.Children.Add(secondThemeGrid);

            _switchViewTheme.Children.Add(_twoThemes);

            // 関連テーマ
            _relatedThemes = new Button
            {
                Margin = new Thickness(5d, 0d),
                HeightRequest = 40d,
                Text = "関連テーマ"
            };
            _relatedThemes.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentOffColor");
            _relatedThemes.SetBinding(Button.CommandProperty, "RelatedThemeCmd");
            _relatedThemes.SetDynamicResource(Button.TextColorProperty, "BtnTxtColor");
            _switchViewTheme.Children.Add(_relatedThemes);

            _detail.Children.Add(_switchViewTheme);

            _switchView.Children.Add(_detail);

            rootGrid.Children.Add(_switchView);

            Content = rootGrid;
        }
    }
}
