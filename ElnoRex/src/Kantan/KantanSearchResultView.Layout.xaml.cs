/*
 * Builds the keyword search results page in code. InitializeComponent registers converters, label
 * styles and the filter and cell templates, then lays out four rows. The first is a header with
 * keyword entry, theme info, condition strip and sort picker, and the second holds three filter
 * toggles. The third is a results cell where the list, a prompt label, an empty-result view and a
 * loading overlay overlap, and their visibility bindings decide what shows. The list's visibility
 * is bound to NothingVisSub.Value through the inverter converter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AppCommon.Views;
using static AppCommon.Constants;
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon;
using ElnoRex.Converters;


namespace ElnoRex.Views.Kantan
{
	public partial class KantanSearchResultView : PageViewBase
	{
		/// <summary>
		/// Each of these is assigned while InitializeComponent runs and stays null before that.
		/// </summary>
		private Entry _input;
		private RButton search;
		private Button _condBtn;
		private ListView _list;
		private Label _defaultLabel;
		private NothingDataView _nothingView;


        // Runs from OnBindingContextChanged (KantanSearchResultView.xaml.cs).
        private void SetListContextFromDataView()
        {
            // ContextがセットされたらDataView.Contextにセットし直す
            if (BindingContext != null && BindingContext is DataView)
            {
                // The list's rows bind against the inner Context of a DataView rather than the
                // page's own BindingContext; any other context type leaves the list's context
                // unchanged.
                _list.BindingContext = (BindingContext as DataView).Context;
            }
        }

        private object FindResource(string key)
        {
            // Page-local resources shadow application-wide ones with the same key; a key found in
            // neither throws from the Application.Current lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Resources must be registered before the styles and views below look them up through
        /// FindResource, so this order matters.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("hitTypeConv", new SearchTypeToImageConverter());
            Resources.Add("colorConv", new DecToHexColorConverter());
            Resources.Add("secTToUnitConv", new SimpleSecTToUnitConverter());
            Resources.Add("secTFlagConv", new SimpleSecTFlagConverter { ExceptJp = true });
            Resources.Add("SecTBConv", new SecTToBoolConverter { IsJp = true });
            Resources.Add("FilterBtnFace", CreateIconButtonTemplate());

            var labelStyle = new Style(typeof(Label)) { BasedOn = (Style)FindResource("SLabel") };
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            labelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            Resources.Add(labelStyle);

            var symbolLabel = new Style(typeof(Label)) { BasedOn = (Style)FindResource("Grid_Data_SymbolName") };
            symbolLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            symbolLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            symbolLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            Resources.Add("symbolLabel", symbolLabel);

            var valLabel = new Style(typeof(AdjustLabel)) { BasedOn = (Style)FindResource("LabelNum") };
            valLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("LLFont") });
            valLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            valLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            valLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            valLabel.Setters.Add(new Setter { Property = VisualElement.InputTransparentProperty, Value = true });
            Resources.Add("valLabel", valLabel);

            var valLabel2 = new Style(typeof(AdjustLabel)) { BasedOn = (Style)FindResource("LabelNum") };
            valLabel2.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("LFont") });
            valLabel2.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            valLabel2.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            valLabel2.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            valLabel2.Setters.Add(new Setter { Property = VisualElement.InputTransparentProperty, Value = true });
            Resources.Add("valLabel2", valLabel2);

            var midashiLabel = new Style(typeof(Label)) { BasedOn = (Style)FindResource("LLabel") };
            midashiLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
            midashiLabel.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 20d });
            Resources.Add("midashiLabel", midashiLabel);

            Resources.Add("cellTempl", new ControlTemplate(() => LoadDataTemplate().CreateContent()));

            var root = new Grid
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // 検索条件エリア
            var header = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(header, 0);

            var inputGrid = new Grid
            {
                Margin = new Thickness(15, 5),
                ColumnSpacing = 5,
            };
            inputGrid.SetBinding(VisualElement.IsVisibleProperty, "InputVisSub.Value");
            inputGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            inputGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
            inputGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });

            var inputBg = new RoundRectView
            {
                CornerRadius = 18f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                StrokeWidth = 0f,
            };
            inputBg.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryBgColor");
            inputBg.SetDynamicResource(RoundRectView.StrokeColorProperty, "EntryBgColor");
            inputGrid.Children.Add(inputBg);

            _input = new Entry
            {
                Margin = new Thickness(10, 0),
                Placeholder = "キーワード",
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            _input.SetBinding(Entry.FontSizeProperty, new Binding(".", source: FindResource("MFont")));
            _input.SetDynamicResource(Entry.PlaceholderColorProperty, "PlaceHolderColor");
            _input.SetBinding(Entry.TextProperty, "KeywordSub.Value");
            _input.SetDynamicResource(Entry.TextColorProperty, "TextColor3");
            inputGrid.Children.Add(_input);

            search = new RButton
            {
                CornerRadius = 18d,
                ImageSource = ImageSource.FromFile("search.png"),
            };
            Grid.SetRow(search, 0);
            Grid.SetColumn(search, 1);
            search.SetDynamicResource(RButton.BackColorProperty, "AccentOffColor");
            search.SetDynamicResource(RButton.TextColorProperty, "ContentMainColor");
            inputGrid.Children.Add(search);

            header.Children.Add(inputGrid);

            var themeInfo = new StackLayout
            {
                Padding = new Thickness(15, 5, 15, 0),
                Orientation = StackOrientation.Horizontal,
            };
            themeInfo.SetBinding(VisualElement.IsVisibleProperty, "ThemeInfoVisSub.Value");

            var themeName = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)FindResource("midashiLabel"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            themeName.SetBinding(Label.TextProperty, "ThemeSub.Value.Name");
            themeInfo.Children.Add(themeName);

            var themeDetailBtn = new Button
            {
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                BorderRadius = 18,
                BorderWidth = 0.5,
                FontSize = (double)FindResource("MFont"),
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.End,
                Text = "テーマ解説",
                WidthRequest = 80,
            };
            themeDetailBtn.SetBinding(Button.CommandProperty, "ToThemeDetail");
            themeDetailBtn.SetDynamicResource(Button.TextColorProperty, "ContentMainColor");
            themeInfo.Children.Add(themeDetailBtn);

            header.Children.Add(themeInfo);

            var condGrid = new Grid
            {
                Padding = new Thickness(15, 0),
                ColumnSpacing = 0,
            };
            condGrid.SetBinding(VisualElement.IsVisibleProperty, "CondVisSub.Value");
            condGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            condGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            condGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            condGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var condTrad = new Label
            {
                Margin = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                MinimumWidthRequest = 30,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(condTrad, 0);
            condTrad.SetBinding(Label.TextProperty, "CondTradVSub.Value");
            condGrid.Children.Add(condTrad);

            var sep1 = new SeparaterView
            {
                Style = (Style)FindResource("VESep"),
                WidthRequest = 1,
            };
            condGrid.Children.Add(sep1);

            var condChange = new Label
            {
                Margin = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                MinimumWidthRequest = 30,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(condChange, 1);
            condChange.SetBinding(Label.TextProperty, "CondChangeRSub.Value");
            condGrid.Children.Add(condChange);

            var sep2 = new SeparaterView
            {
                MinimumWidthRequest = 30,
                Style = (Style)FindResource("VESep"),
                WidthRequest = 1,
            };
            Grid.SetColumn(sep2, 1);
            condGrid.Children.Add(sep2);

            var condStock = new Label
            {
                Margin = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn(condStock, 2);
            condStock.SetBinding(Label.TextProperty, "CondStockHSub.Value");
            condGrid.Children.Add(condStock);

            _condBtn = new Button
            {
                BorderColor = Color.Black,
                BorderRadius = 18,
                BorderWidth = 0.5,
                FontSize = (double)FindResource("MFont"),
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.End,
                Text = "条件を絞る",
                WidthRequest = 80,
            };
            Grid.SetColumn(_condBtn, 3);
            _condBtn.SetBinding(Button.CommandProperty, "ToConditionCmd");
            _condBtn.SetBinding(VisualElement.IsVisibleProperty, "CondBtnVisSub.Value");
            _condBtn.SetDynamicResource(Button.TextColorProperty, "ContentMainColor");
            condGrid.Children.Add(_condBtn);

            header.Children.Add(condGrid);

            var sortArea = new StackLayout
            {
                Padding = new Thickness(15, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
            };

            var sortLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindResource("midashiLabel"),
                Text = "並べ替え:",
                VerticalOptions = LayoutOptions.Center,
            };
            sortArea.Children.Add(sortLabel);

            var sortPicker = new OPTBtnView
            {
                AsPicker = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            sortPicker.SetBinding(BindableObject.BindingContextProperty, "SortPickVM");
            sortArea.Children.Add(sortPicker);

            header.Children.Add(sortArea);

            root.Children.Add(header);

            // 絞り込みボタン
            var filterGrid = new Grid
            {
                Padding = new Thickness(15, 5),
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            Grid.SetRow(filterGrid, 1);
            filterGrid.SetBinding(VisualElement.IsVisibleProperty, "FilterVisSub.Value");

            filterGrid.Children.Add(CreateFilterButton(0, "SymbolChk", "symbol.png"));
            filterGrid.Children.Add(CreateFilterButton(1, "KeywordChk", "keywd.png"));
            filterGrid.Children.Add(CreateFilterButton(2, "ThemeChk", "thema.png"));

            root.Children.Add(filterGrid);

            // 検索結果
            _list = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = false,
                RowHeight = 200,
            };
            Grid.SetRow(_list, 2);
            _list.SetBinding(VisualElement.IsVisibleProperty, new Binding("NothingVisSub.Value", converter: (IValueConverter)FindResource("inverter")));
            _list.SetBinding(ListView.ItemsSourceProperty, "SymbolPairList");
            _list.Behaviors.Add(new NotSelectableListViewBehavior());
            _list.ItemTemplate = new DataTemplate(LoadResultCell);
            root.Children.Add(_list);

            _defaultLabel = new Label
            {
                Margin = new Thickness(50, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("LLabel"),
                Text = "銘柄名・コード・キーワードを2文字以上入力し検索してください",
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetRow(_defaultLabel, 2);
            _defaultLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
            _defaultLabel.SetBinding(VisualElement.IsVisibleProperty, "DefaultVisSub.Value");
            _defaultLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            root.Children.Add(_defaultLabel);

            _nothingView = new NothingDataView
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRow(_nothingView, 2);
            _nothingView.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
            _nothingView.SetBinding(VisualElement.IsVisibleProperty, "NothingVisSub.Value");
            root.Children.Add(_nothingView);

            var loading = new LoadingDataView();
            Grid.SetRow(loading, 2);
            loading.SetBinding(BindableObject.BindingContextProperty, "LoadingVM");
            root.Children.Add(loading);

            var needLogin = new NeedLoginDelayView { BackgroundColor = Color.Transparent };
            Grid.SetRow(needLogin, 3);
            root.Children.Add(needLogin);

            Content = root;
        }

        /// <summary>
        /// Builds one filter toggle whose BindingContext is the sub-view-model at contextPath, such
        /// as SymbolChk, so each button takes its on/off state from its own object; FilterBtnFace
        /// must already be registered.
        /// </summary>
        private OPTBtnView CreateFilterButton(int column, string contextPath, string image)
        {
            var button = new OPTBtnView
            {
                DefaultTemplate = (ControlTemplate)FindResource("FilterBtnFace"),
            };
            // The column alone places each filter button; all three share the grid's single row.
            Grid.SetColumn(button, column);
            button.SetBinding(BindableObject.BindingContextProperty, contextPath);
            button.SetValue(OPTBtnView.ImageSourceProperty, ImageSource.FromFile(image));
            // Both colours are dynamic resources, so a theme change recolours the buttons without
            // rebuilding them.
            button.SetDynamicResource(OPTBtnViewBase.OffBtnColorProperty, "ContentMainColor");
            button.SetDynamicResource(OPTBtnViewBase.OnBtnColorProperty, "AccentColor");
            return button;
        }

    }
}
