/*
 * Stacks five parts in a six-row grid, with the buttons' row taking the leftover height. The
 * overlay is added last and spans all six rows, so it draws above them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views.OrderPanels
{
    // Order2WayPageView has its code-behind and the generated row template of its asset list
    // (KeyValueRowTemplate, in Order2WayPageView.g.cs) but no Views/OrderPanels/Order2WayPageView.xaml;
    // the page is built here in code from the order-panel views. It shows one symbol's
    // two-way order (Order2WayVM): the symbol, the buying power rows (AvCapInfos, one
    // KeyValueRowTemplate row each), the held sell/buy positions, the quantity, the sell and buy
    // buttons, and the overlay (oWrapV, looked up by name in Order2WayPageViewBase).
    public partial class Order2WayPageView
    {
        private sealed partial class KeyValueRowTemplate
        {
            /// <summary>
            /// InitializeComponent fills this with the row template, the asset list, the grid and
            /// the page, in that order.
            /// </summary>
            internal object[] parentValues;
        }

        /// <summary>
        /// Attaches a NameScope to the page, so the overlay registered at the end can be found as
        /// oWrapV.
        /// </summary>
        void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var symbolInfo = new SymbolInfoView();
            symbolInfo.SetBinding(BindingContextProperty, "SInfoVM");
            mainGrid.Children.Add(symbolInfo, 0, 0);

            var assetView = new AssetView();
            var rowTemplate = new DataTemplate();
            var rowLoader = new KeyValueRowTemplate { parentValues = new object[] { rowTemplate, assetView, mainGrid, this } };
            ((IDataTemplate)rowTemplate).LoadTemplate = rowLoader.LoadDataTemplate;
            assetView.ItemTemplate = rowTemplate;
            assetView.SetBinding(BindingContextProperty, "AvCapInfos");
            mainGrid.Children.Add(assetView, 0, 1);

            mainGrid.Children.Add(new PosSumViewS(), 0, 2);

            var quantityGrid = new Grid { Padding = new Thickness(15, 0) };
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var quantityLabel = new Label { Style = (Style)Application.Current.Resources["MLabel"], Text = "数量", VerticalOptions = LayoutOptions.Center };
            quantityLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            quantityGrid.Children.Add(quantityLabel, 0, 0);
            var numBox = new NumBoxView { HorizontalOptions = LayoutOptions.FillAndExpand };
            numBox.SetBinding(BindingContextProperty, "OrderNumBoxVM");
            quantityGrid.Children.Add(numBox, 1, 0);
            mainGrid.Children.Add(quantityGrid, 0, 3);

            mainGrid.Children.Add(new Order2wayBtnView { VerticalOptions = LayoutOptions.Start }, 0, 4);

            var footerGrid = new Grid { Padding = new Thickness(15, 5) };
            footerGrid.SetDynamicResource(BackgroundColorProperty, "FooterPanelColor");
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var orderListButton = new Button { Text = MELSALIN.Model.Environment.VN_OrderList };
            orderListButton.SetBinding(Button.CommandProperty, "NavToOListCmd");
            footerGrid.Children.Add(orderListButton, 0, 0);
            var omitConfirmLabel = new Label
            {
                Style = (Style)Application.Current.Resources["MLabel"],
                Text = "確認画面を省略",
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
            };
            omitConfirmLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            footerGrid.Children.Add(omitConfirmLabel, 1, 0);
            var omitConfirmSwitch = new Switch();
            omitConfirmSwitch.SetBinding(Switch.IsToggledProperty, "OmitConfirmSub.Value");
            footerGrid.Children.Add(omitConfirmSwitch, 2, 0);
            mainGrid.Children.Add(footerGrid, 0, 5);

            var overwrap = new AppCommon.Controls.OverwrapView();
            Grid.SetRowSpan(overwrap, 6);
            overwrap.SetBinding(BindingContextProperty, "OverWrapSub");
            mainGrid.Children.Add(overwrap);
            ((INameScope)nameScope).RegisterName("oWrapV", overwrap);

            Content = mainGrid;
        }
    }
}
