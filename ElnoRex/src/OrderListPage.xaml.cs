/*
 * Builds the order list page in code: converters and styles go into the page resources, then a
 * three-row grid holds a tab bar, a tappable two-part column header and a pull-to-refresh list,
 * all bound to view model paths. The header grids and the list are kept in fields. Tab groups come
 * from CreateTabGrid, and header labels come from CreateHeaderLabel.
 */
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElnoRex.Controls;
using MELSALIN.Common;

namespace ElnoRex.Views
{ 
    public partial class OrderListPageView : OrderListPageViewBase, System.IDisposable
    {
        /// <summary>
        /// The list, the empty-result label, the message label, the too-many panel and the loading
        /// view all share row 2, and their visibility bindings decide which one shows. The
        /// rowHeight instance is both stored as a resource and bound to the list's RowHeight.
        /// </summary>
        private void InitializeComponent()
        {
            var rowHeight = new OnPlatform<int> { Android = 84, WinPhone = 84, iOS = 84 };

            var resources = new ResourceDictionary
            {
                { "PMColorConv", new ElnoRex.Converters.PlusMinusColorConverter() },
                { "Str2FmtDecConv", new AppCommon.Converters.StringToFormattedDecimalConverter() },
                { "Str2FmtDtConv", new AppCommon.Converters.StringToFormattedDateTimeConverter() },
                { "SideColorConv", new AppCommon.Converters.SideColorConverter() },
                { "CodeConv", new AppCommon.Converters.CodeConverter() },
                { "StateBgColorConv", new AppCommon.Converters.OrderStateBgColorConverter() },
                { "bToStateTxtColorConv", new ElnoRex.Converters.BoolStrToColorConverter { FalseColor = "ContentBgColor", TrueColor = "#ffffff" } },
                { "bToTxtColorConv", new ElnoRex.Converters.BoolStrToColorConverter { FalseColor = "TextColor4", TrueColor = "TextColor2" } },
                { "bToBgColorConv", new ElnoRex.Converters.BoolStrToColorConverter { FalseColor = "FinishBgColor", TrueColor = "#00000000" } },
                { "bToFrmBgColorConv", new ElnoRex.Converters.BoolStrToColorConverter { FalseColor = "FinishBgColor", TrueColor = "ActivFrmBgColor" } },
                { "OrdPriceConv", new AppCommon.Converters.OrdPriceConverter() },
                { "ExpireDConv", new AppCommon.Converters.ExpireDayConverter() },
                { "OrderList_RowHeight", rowHeight },
                { "MarginTTConv", new ElnoRex.Converters.MarginTradeTypeConverter() },
                { "CmdyComv", new CmdyToBoolConverter() },
                { "SecTUnitConv", new ElnoRex.Converters.SecTToUnitConverter() },
                { "FlagConv", new ElnoRex.Converters.SecTFlagConverter { ExceptJp = true } },
                { "OrdPriceTBConv", new OrdPriceToBoolConverter() },
            };
            Resources = resources;

            var buttonStyle = new Style(typeof(Button))
            {
                BasedOn = (Style)Application.Current.Resources["Xamarin.Forms.Button"],
                Setters =
                {
                    new Setter { Property = Button.FontFamilyProperty, Value = Application.Current.Resources["JpFontName"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("AccentOffColor") },
                    new Setter { Property = Button.FontSizeProperty, Value = new OnPlatform<double> { Android = 12d, WinPhone = 12d, iOS = 14d } },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = Application.Current.Resources["BtnHeight"] },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) },
                },
            };
            resources.Add(buttonStyle);

            var priceStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)Application.Current.Resources["LabelNum"],
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Application.Current.Resources["LLFont"] },
                },
            };
            resources.Add("OrderList_Price", priceStyle);

            // OrderListPageViewBase looks its named elements up when the view model is bound
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, new Xamarin.Forms.Internals.NameScope());
            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");

            var header = new Grid();
            var switchViewHeader = new SwitchView();
            var header1 = new Grid { InputTransparent = true };
            var header2 = new Grid { InputTransparent = true };
            var list = new AppCommon.Controls.CellSwitchListView(ListViewCachingStrategy.RecycleElement) { IsPullToRefreshEnabled = true };
            _header = header;
            _switchViewHeader = switchViewHeader;
            _header1 = header1;
            _header2 = header2;
            _list = list;

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Tab bar
            var tabBar = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(tabBar, 0);

            var tabGrid = new Grid { Style = (Style)Application.Current.Resources["Grid_TabButton"] };
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var tabFrame = new AppCommon.Controls.RoundRectView { Margin = new Thickness(0), HeightRequest = 40 };
            Grid.SetColumnSpan(tabFrame, 3);
            tabFrame.SetValue(AppCommon.Controls.RoundRectView.CornerRadiusProperty, 20f);
            tabFrame.SetDynamicResource(AppCommon.Controls.RoundRectView.StrokeColorProperty, "ContentMainColor");
            tabFrame.SetValue(AppCommon.Controls.RoundRectView.StrokeWidthProperty, 0.5f);
            tabGrid.Children.Add(tabFrame);

            tabGrid.Children.Add(CreateTabGrid("FullBtnVisible", "SSVM", "ISVM", "FSVM", "OSVM"));
            tabGrid.Children.Add(CreateTabGrid("StockBtnVisible", "SSVM", "ISVM"));
            tabGrid.Children.Add(CreateTabGrid("DerivBtnVisible", "FSVM", "OSVM"));
            tabBar.Children.Add(tabGrid);

            var infoImage = new CPImage
            {
                Margin = new Thickness(0, 0, 15, 0),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 30,
            };
            infoImage.SetValue(CPImage.ImageSourceProperty, "info.png");
            var infoTap = new TapGestureRecognizer();
            infoTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowExRateCmd");
            infoImage.GestureRecognizers.Add(infoTap);
            tabBar.Children.Add(infoImage);
            mainGrid.Children.Add(tabBar);

            // Column header
            Grid.SetRow(header, 1);
            header.Style = (Style)Application.Current.Resources["Grid_HeaderMulti"];
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var headerTap = new TapGestureRecognizer();
            headerTap.Tapped += HeaderTapped;
            header.GestureRecognizers.Add(headerTap);

            var stateLabel = CreateHeaderLabel("状態/銘柄/コード", 0, 0);
            stateLabel.HorizontalTextAlignment = TextAlignment.Start;
            stateLabel.VerticalTextAlignment = TextAlignment.Center;
            header.Children.Add(stateLabel);

            var sideLabel = CreateHeaderLabel("売買/口座/取引/市場", 1, 0);
            sideLabel.HorizontalTextAlignment = TextAlignment.Start;
            sideLabel.VerticalTextAlignment = TextAlignment.Center;
            header.Children.Add(sideLabel);

            Grid.SetRowSpan(switchViewHeader, 2);
            Grid.SetColumn(switchViewHeader, 1);
            Grid.SetColumnSpan(switchViewHeader, 2);

            header1.SetDynamicResource(VisualElement.BackgroundColorProperty, "HeaderBgColor");
            header1.Children.Add(CreateHeaderLabel("注文数量", 0, 0));
            header1.Children.Add(CreateHeaderLabel("約定数量", 1, 0));
            header1.Children.Add(CreateHeaderLabel("現在値", 0, 1));
            header1.Children.Add(CreateHeaderLabel("注文価格", 1, 1));
            switchViewHeader.Children.Add(header1);

            Grid.SetColumnSpan(header2, 2);
            header2.SetDynamicResource(VisualElement.BackgroundColorProperty, "HeaderBgColor");
            header2.Children.Add(CreateHeaderLabel("更新日時", 0, 0));
            header2.Children.Add(CreateHeaderLabel("注文有効期限", 1, 0));
            var marginTypeLabel = CreateHeaderLabel("信用区分", 0, 1);
            marginTypeLabel.SetBinding(VisualElement.IsVisibleProperty, "ISVM.OnSub.Value");
            header2.Children.Add(marginTypeLabel);
            var marginNoteLabel = CreateHeaderLabel("備考", 1, 1);
            marginNoteLabel.SetBinding(VisualElement.IsVisibleProperty, "ISVM.OnSub.Value");
            header2.Children.Add(marginNoteLabel);
            var stockNoteLabel = CreateHeaderLabel("備考", 0, 1);
            Grid.SetRowSpan(stockNoteLabel, 2);
            stockNoteLabel.SetBinding(VisualElement.IsVisibleProperty, "SSVM.OnSub.Value");
            header2.Children.Add(stockNoteLabel);
            switchViewHeader.Children.Add(header2);
            header.Children.Add(switchViewHeader);

            var arrowImage = new AppCommon.Controls.TintedImage
            {
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                Source = ImageSource.FromFile("arrow_next.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 15,
            };
            Grid.SetRow(arrowImage, 0);
            Grid.SetRowSpan(arrowImage, 2);
            Grid.SetColumn(arrowImage, 2);
            arrowImage.SetDynamicResource(AppCommon.Controls.TintedImage.TintColorProperty, "HeaderTxtColor");
            header.Children.Add(arrowImage);
            mainGrid.Children.Add(header);

            // Order list
            Grid.SetRow(list, 2);
            list.SetBinding(ListView.IsRefreshingProperty, "PTRVM.IsReloading");
            list.SetBinding(VisualElement.IsVisibleProperty, "ListVisible");
            list.ItemSelected += ItemSelected;
            list.SetBinding(ListView.ItemsSourceProperty, "ResultList");
            list.SetBinding(ListView.RefreshCommandProperty, "PTRVM.ReloadCmd");
            list.SetBinding(ListView.RowHeightProperty, new Binding(".", source: rowHeight));
            list.Effects.Add(new AppCommon.Effects.RemoveSectionHeaderTopPaddingEffect());
            list.ItemTemplate = new DataTemplate(CreateItemCell);
            mainGrid.Children.Add(list);

            var nothingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)Application.Current.Resources["LLabel"],
                Text = "該当するデータはありません",
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetRow(nothingLabel, 2);
            nothingLabel.SetBinding(VisualElement.IsVisibleProperty, "NothingVisible");
            nothingLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            mainGrid.Children.Add(nothingLabel);

            var messageLabel = new Label
            {
                Margin = new Thickness(20),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["LLabel"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            Grid.SetRow(messageLabel, 2);
            messageLabel.SetBinding(VisualElement.IsVisibleProperty, "MessageVisible");
            messageLabel.SetBinding(Label.TextProperty, "ResultObj.KV.[Message]");
            messageLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            mainGrid.Children.Add(messageLabel);

            var tooManyPanel = new StackLayout { Margin = new Thickness(0, 50) };
            Grid.SetRow(tooManyPanel, 2);
            tooManyPanel.SetBinding(VisualElement.IsVisibleProperty, "TooMenyItemsVisible");

            var tooManyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)Application.Current.Resources["MLabel"],
                Text = "照会件数が200件を超えているため、表示できません。",
            };
            tooManyLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            tooManyPanel.Children.Add(tooManyLabel);

            var refineLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)Application.Current.Resources["MLabel"],
                Text = "条件を指定して絞込を行ってください。",
            };
            refineLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            tooManyPanel.Children.Add(refineLabel);

            var refineButton = new Button { Text = "条件を絞り込む" };
            refineButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "AccentColor");
            refineButton.SetBinding(Button.CommandProperty, "RefineViewShowCmd");
            refineButton.SetDynamicResource(Button.TextColorProperty, "OrdRegBtnColor");
            tooManyPanel.Children.Add(refineButton);
            mainGrid.Children.Add(tooManyPanel);

            var loadingView = new LoadingDataView();
            Grid.SetRow(loadingView, 2);
            loadingView.SetBinding(BindableObject.BindingContextProperty, "LoadingVM");
            mainGrid.Children.Add(loadingView);

            Content = new AppCommon.Controls.NeedLoginContView
            {
                MainContent = mainGrid,
                Cover = new NeedLoginView(),
            };
        }

        private static Grid CreateTabGrid(string visiblePath, params string[] tabPaths)
        {
            var grid = new Grid { Margin = new Thickness(0) };
            // Column 1 of the tab bar lies between its two 5-unit padding columns; every tab group
            // stacks there, and the visibility binding decides which one shows.
            Grid.SetRow(grid, 0);
            Grid.SetColumn(grid, 1);
            grid.SetBinding(VisualElement.IsVisibleProperty, visiblePath);

            // Tabs sit in even columns and one-unit separators in the odd columns between them, so
            // n tabs need 2n-1 columns; four tabs give seven columns, with tabs at 0, 2, 4, 6.
            for (int i = 0; i < tabPaths.Length; i++)
            {
                if (i > 0)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            // Starting at 1 means a single tab gets no separator, and an empty tabPaths yields a
            // grid with no columns.
            for (int i = 1; i < tabPaths.Length; i++)
            {
                var separator = new AppCommon.Controls.SeparaterView { Margin = new Thickness(0, 5) };
                // Separator i goes between tab i-1 (column 2i-2) and tab i (column 2i), so i=1
                // lands in column 1.
                Grid.SetColumn(separator, i * 2 - 1);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentMainColor");
                separator.SetValue(AppCommon.Controls.SeparaterView.DirectionProperty, AppCommon.Controls.SeparaterView.LineDirection.Vertical);
                grid.Children.Add(separator);
            }

            for (int i = 0; i < tabPaths.Length; i++)
            {
                var tab = new TabButton();
                Grid.SetColumn(tab, i * 2);
                // Each tab binds to its own sub-view-model path, such as "SSVM", so the
                // TabButton's bindings resolve against that object.
                tab.SetBinding(BindableObject.BindingContextProperty, tabPaths[i]);
                grid.Children.Add(tab);
            }

            return grid;
        }

        /// <summary>
        /// The row comes before the column, so (1, 0) means row 1, column 0.
        /// </summary>
        private static Label CreateHeaderLabel(string text, int row, int column)
        {
            var label = new Label
            {
                Style = (Style)Application.Current.Resources["Grid_Header_Label"],
                Text = text,
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }
    }
}
