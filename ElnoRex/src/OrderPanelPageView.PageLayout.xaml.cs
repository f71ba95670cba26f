/*
 * Builds an order entry page in code. Page resources are added first, then a three-row grid holds
 * a symbol header, a scrolling panel of labelled input sections with separators between them, and
 * a footer button bound to OrderCmd. Most controls bind to sub-viewmodel paths on the page's
 * binding context. The main grid and an overlay share rootElement, and four elements are
 * registered by name at the end.
 */
using System.ComponentModel.Design;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPanelPageView : AppCommon.Views.OrderPanelPageViewBase

    {
        /// <summary>
        /// Self-reference assigned first thing in InitializeComponent, so it is set before any
        /// other element is built.
        /// </summary>
        private OrderPanelPageView @this;
        /// <summary>
        /// Holds mainGrid and then oWrapV, so the overlay is drawn over the form.
        /// </summary>
        private Grid rootElement;
        private SymbolInfoView sInfoView;
        /// <summary>
        /// Kept as a field so nisaLabel can bind its IsEnabled to this switch's IsToggled.
        /// </summary>
        private Switch ordAsNISA;
        private AppCommon.Views.SwitchView tankaSwitchView;
        private AppCommon.Controls.OverwrapView oWrapV;


        /// <summary>
        /// Builds the whole page in code. Resources are added before the styles that read them,
        /// since FindStaticResource returns null for a key not yet present.
        /// </summary>
        private void InitializeComponent()
        {
            @this = this;

            Resources = new ResourceDictionary();
            Resources.Add("nOptToS", new AppCommon.Views.NumOptToStrVConverter());
            Resources.Add("SBOnBtnColor", Color.FromRgb(220, 16, 91));
            Resources.Add("SBPnlColor", Color.White);
            Resources.Add("UturnBtnColor", Color.FromRgb(220, 16, 91));
            Resources.Add("UturnPnlColor", Color.FromRgb(220, 16, 91));
            Resources.Add("DoneOnBtnColor", Color.FromRgb(220, 16, 91));

            var titleLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)FindStaticResource("MLabel")
            };
            titleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColor2") });
            titleLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            titleLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            titleLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5) });
            Resources.Add("TitleLabel", titleLabelStyle);

            var separatorStyle = new Style(typeof(AppCommon.Controls.SeparaterView));
            separatorStyle.Setters.Add(new Setter { Property = AppCommon.Controls.SeparaterView.BorderColorProperty, Value = new DynamicResource("SeparateLineColor") });
            separatorStyle.Setters.Add(new Setter { Property = AppCommon.Controls.SeparaterView.DirectionProperty, Value = AppCommon.Controls.SeparaterView.LineDirection.Horizontal });
            separatorStyle.Setters.Add(new Setter { Property = AppCommon.Controls.SeparaterView.StrokeWidthProperty, Value = 0.5f });
            separatorStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 10) });
            Resources.Add("OpnCellSeparateLine", separatorStyle);

            SetDynamicResource(BackgroundColorProperty, "NavBarBgColor");

            var mainGrid = new Grid { RowSpacing = 2 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Symbol header
            var headerGrid = new Grid();
            headerGrid.SetDynamicResource(BackgroundColorProperty, "ContentBgColor");
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var headerBar = new Label { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };
            Grid.SetRow(headerBar, 0);
            headerBar.SetDynamicResource(BackgroundColorProperty, "SBPnlColor");
            headerGrid.Children.Add(headerBar);

            sInfoView = new SymbolInfoView();
            Grid.SetRow(sInfoView, 1);
            sInfoView.SetBinding(BindingContextProperty, "SInfoVM");
            headerGrid.Children.Add(sInfoView);

            mainGrid.Children.Add(headerGrid);

            // Order inputs
            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(scrollView, 1);
            scrollView.SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var panelGrid = new Grid { Margin = new Thickness(15, 0), Padding = new Thickness(0), RowSpacing = 0 };
            for (int i = 0; i < 17; i++)
            {
                panelGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var assetView = new OrderPanels.AssetView();
            Grid.SetRow(assetView, 0);
            Grid.SetColumnSpan(assetView, 2);
            assetView.SetBinding(BindingContextProperty, "AvCapInfos");
            panelGrid.Children.Add(assetView);

            panelGrid.Children.Add(CreateSeparator(1));

            // Account type
            var accountLabel = CreateTitleLabel("口座区分");
            Grid.SetRow(accountLabel, 2);
            Grid.SetColumn(accountLabel, 0);
            accountLabel.SetBinding(IsVisibleProperty, "OrdAsNISAVisible");
            panelGrid.Children.Add(accountLabel);

            var accountPanel = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(accountPanel, 2);
            Grid.SetColumn(accountPanel, 1);
            accountPanel.SetBinding(IsVisibleProperty, "OrdAsNISAVisible");

            ordAsNISA = new Switch { HorizontalOptions = LayoutOptions.Start };
            ordAsNISA.SetBinding(IsEnabledProperty, "OrdAsNISAEnableSub.Value");
            ordAsNISA.SetBinding(Switch.IsToggledProperty, "OrdAsNISASub.Value");
            accountPanel.Children.Add(ordAsNISA);

            var nisaLabel = new Label
            {
                BindingContext = ordAsNISA,
                Style = (Style)FindStaticResource("MLabel"),
                Text = "NISA口座で発注する",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            nisaLabel.SetBinding(IsEnabledProperty, "IsToggled");
            nisaLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            accountPanel.Children.Add(nisaLabel);

            panelGrid.Children.Add(accountPanel);

            var accountSeparator = CreateSeparator(3);
            accountSeparator.SetBinding(IsVisibleProperty, "OrdAsNISAVisible");
            panelGrid.Children.Add(accountSeparator);

            // Margin type
            var marginLabel = CreateTitleLabel("信用区分");
            Grid.SetRow(marginLabel, 4);
            Grid.SetColumn(marginLabel, 0);
            marginLabel.SetBinding(IsVisibleProperty, "IsSinyou");
            panelGrid.Children.Add(marginLabel);

            var marginGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)FindStaticResource("Grid_OrdPnlButton")
            };
            Grid.SetRow(marginGrid, 4);
            Grid.SetColumn(marginGrid, 1);
            marginGrid.SetBinding(IsVisibleProperty, "IsSinyou");
            marginGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            marginGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            marginGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var marginTypeButton = new OPTBtnView { HorizontalOptions = LayoutOptions.FillAndExpand };
            marginTypeButton.SetBinding(BindingContextProperty, "MrgnTTPickBtnVM");
            marginGrid.Children.Add(marginTypeButton);

            panelGrid.Children.Add(marginGrid);

            var marginSeparator = CreateSeparator(5);
            marginSeparator.SetBinding(IsVisibleProperty, "IsSinyou");
            panelGrid.Children.Add(marginSeparator);

            // Quantity
            var quantityLabel = CreateTitleLabel("数量");
            Grid.SetRow(quantityLabel, 6);
            Grid.SetColumn(quantityLabel, 0);
            panelGrid.Children.Add(quantityLabel);

            var quantityBox = new NumBoxView { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(quantityBox, 6);
            Grid.SetColumn(quantityBox, 1);
            quantityBox.SetBinding(BindingContextProperty, "NumNBox");
            panelGrid.Children.Add(quantityBox);

            panelGrid.Children.Add(CreateSeparator(7));

            // Price
            var priceLabel = CreateTitleLabel("価格");
            Grid.SetRow(priceLabel, 8);
            Grid.SetColumn(priceLabel, 0);
            panelGrid.Children.Add(priceLabel);

            var priceGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(priceGrid, 8);
            Grid.SetColumn(priceGrid, 1);
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var priceTypeGrid = new Grid { Style = (Style)FindStaticResource("Grid_OrdPnlButton") };
            Grid.SetRow(priceTypeGrid, 0);
            for (int i = 0; i < 3; i++)
            {
                var priceTypeButton = new OrderPanels.OrdPnlBtnView();
                Grid.SetColumn(priceTypeButton, i);
                priceTypeButton.SetBinding(BindingContextProperty, "SJBtnVMs.[" + i + "]");
                priceTypeGrid.Children.Add(priceTypeButton);
            }
            priceGrid.Children.Add(priceTypeGrid);

            tankaSwitchView = new AppCommon.Views.SwitchView();
            Grid.SetRow(tankaSwitchView, 1);
            priceGrid.Children.Add(tankaSwitchView);

            panelGrid.Children.Add(priceGrid);

            panelGrid.Children.Add(CreateSeparator(9));

            // Repayment / sale reservation
            var uTurnTitlePanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(uTurnTitlePanel, 10);
            Grid.SetColumn(uTurnTitlePanel, 0);
            uTurnTitlePanel.SetBinding(IsVisibleProperty, "UTurnVisible");
            uTurnTitlePanel.SetBinding(OpacityProperty, new Binding("UTurnEnableSub.Value", converter: (IValueConverter)FindStaticResource("OpaqueConv")));

            var repayLabel = CreateTitleLabel("返済予約");
            repayLabel.SetBinding(IsVisibleProperty, "IsSinyou");
            uTurnTitlePanel.Children.Add(repayLabel);

            var sellLabel = CreateTitleLabel("売却予約");
            sellLabel.SetBinding(IsVisibleProperty, new Binding("IsSinyou", converter: (IValueConverter)FindStaticResource("inverter")));
            uTurnTitlePanel.Children.Add(sellLabel);

            panelGrid.Children.Add(uTurnTitlePanel);

            var uTurnPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(uTurnPanel, 10);
            Grid.SetColumn(uTurnPanel, 1);
            uTurnPanel.SetBinding(IsVisibleProperty, "UTurnVisible");
            uTurnPanel.SetBinding(OpacityProperty, new Binding("UTurnEnableSub.Value", converter: (IValueConverter)FindStaticResource("OpaqueConv")));

            var uTurnSwitch = new Switch { HorizontalOptions = LayoutOptions.Start };
            uTurnSwitch.SetBinding(IsEnabledProperty, "UTurnEnableSub.Value");
            uTurnSwitch.SetBinding(Switch.IsToggledProperty, "UTurn");
            uTurnPanel.Children.Add(uTurnSwitch);

            var uTurnDetailPanel = new StackLayout { Orientation = StackOrientation.Horizontal };
            uTurnDetailPanel.SetBinding(IsVisibleProperty, "UTurn");

            var uTurnView = new OrderPanels.UTurnView { HorizontalOptions = LayoutOptions.FillAndExpand };
            uTurnView.SetBinding(BindingContextProperty, "UTurnVM");
            uTurnDetailPanel.Children.Add(uTurnView);

            uTurnPanel.Children.Add(uTurnDetailPanel);

            panelGrid.Children.Add(uTurnPanel);

            panelGrid.Children.Add(CreateSeparator(11));

            // Order expiry
            var expiryLabel = CreateTitleLabel("注文期限");
            Grid.SetRow(expiryLabel, 12);
            Grid.SetColumn(expiryLabel, 0);
            panelGrid.Children.Add(expiryLabel);

            var expiryGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)FindStaticResource("Grid_OrdPnlButton")
            };
            Grid.SetRow(expiryGrid, 12);
            Grid.SetColumn(expiryGrid, 1);
            expiryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            expiryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            expiryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            expiryGrid.Children.Add(CreateExpiryButton(0, "ToujituBtnVM"));
            expiryGrid.Children.Add(CreateExpiryButton(1, "KonsyuutyuuBtnVM"));
            expiryGrid.Children.Add(CreateExpiryButton(2, "KikansiteiBtnVM"));

            panelGrid.Children.Add(expiryGrid);

            panelGrid.Children.Add(CreateSeparator(13));

            // Skip confirmation
            var omitConfirmLabel = CreateTitleLabel("確認画面を省略");
            Grid.SetRow(omitConfirmLabel, 14);
            Grid.SetColumn(omitConfirmLabel, 0);
            panelGrid.Children.Add(omitConfirmLabel);

            var omitConfirmSwitch = new Switch { HorizontalOptions = LayoutOptions.Start };
            Grid.SetRow(omitConfirmSwitch, 14);
            Grid.SetColumn(omitConfirmSwitch, 1);
            omitConfirmSwitch.SetBinding(Switch.IsToggledProperty, "OmitConfirmSub.Value");
            panelGrid.Children.Add(omitConfirmSwitch);

            panelGrid.Children.Add(CreateSeparator(15));

            var bottomSpacer = new Label { HeightRequest = 60, VerticalOptions = LayoutOptions.End };
            Grid.SetRow(bottomSpacer, 16);
            panelGrid.Children.Add(bottomSpacer);

            scrollView.Content = panelGrid;
            mainGrid.Children.Add(scrollView);

            // Footer
            var footerGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(15, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(footerGrid, 2);
            footerGrid.SetDynamicResource(BackgroundColorProperty, "FooterPanelColor");
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var orderButton = new Button
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White
            };
            Grid.SetRow(orderButton, 0);
            orderButton.SetDynamicResource(BackgroundColorProperty, "DoneOnBtnColor");
            orderButton.SetBinding(Button.CommandProperty, "OrderCmd");
            orderButton.SetBinding(Button.TextProperty, "BtnTitleSub.Value");
            footerGrid.Children.Add(orderButton);

            mainGrid.Children.Add(footerGrid);

            rootElement = new Grid();
            rootElement.Children.Add(mainGrid);

            oWrapV = new AppCommon.Controls.OverwrapView();
            oWrapV.SetBinding(BindingContextProperty, "OverWrapSub");
            rootElement.Children.Add(oWrapV);

            // OrderPanelPageViewBase finds these by name.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            foreach (var (name, e) in new (string, object)[] { ("rootElement", rootElement), ("sInfoView", sInfoView), ("tankaSwitchView", tankaSwitchView), ("oWrapV", oWrapV) })
                nameScope.RegisterName(name, e);

            Content = rootElement;
        }

        /// <summary>
        /// Looks in the page's own Resources first, then application resources; returns null when
        /// neither has the key, so callers' casts give a null style.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// The style is looked up when the label is created, so "TitleLabel" must already be in
        /// Resources.
        /// </summary>
        private Label CreateTitleLabel(string text)
        {
            return new Label
            {
                Style = (Style)FindStaticResource("TitleLabel"),
                Text = text
            };
        }

        /// <summary>
        /// Spans both columns so the line runs under label and input alike.
        /// </summary>
        private AppCommon.Controls.SeparaterView CreateSeparator(int row)
        {
            var separator = new AppCommon.Controls.SeparaterView
            {
                Style = (Style)FindStaticResource("OpnCellSeparateLine")
            };
            Grid.SetRow(separator, row);
            Grid.SetColumnSpan(separator, 2);
            return separator;
        }

        /// <summary>
        /// column runs from 0 to 2, matching expiryGrid's 5:3:5 star columns.
        /// </summary>
        private OrderPanels.OrdPnlBtnView CreateExpiryButton(int column, string path)
        {
            var button = new OrderPanels.OrdPnlBtnView { HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetColumn(button, column);
            button.SetBinding(BindingContextProperty, path);
            // Binds font size to the "MFont" resource object itself through the "." path.
            button.SetBinding(AppCommon.Views.OPTBtnViewBase.FontSizeProperty, new Binding(".", source: FindStaticResource("MFont")));
            return button;
        }
    }
}
