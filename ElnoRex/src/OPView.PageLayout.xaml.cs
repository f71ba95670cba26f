/*
 * Builds a page with a call/put header above a list, all in code. InitializeComponent first fills
 * the page resources with styles and converters, then lays out the header grid and a recycling
 * ListView that has pull-to-refresh. The constructor attaches its selection handler only after
 * this, because the list must exist by then.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class OPView : AppCommon.Views.OPViewBase
    {
        /// <summary>
        /// Assigned only in InitializeComponent; its rows come from OptionRowTemplate, with this
        /// page as root.
        /// </summary>
        private ListView list;

        public OPView ()
		{
			// Must run before the handler below is attached, since it creates list; without it
			// this.list would be null.
			InitializeComponent ();
            // Clearing the selection right after it is set means tapping the same row again still
            // raises ItemSelected; the null check skips the second event caused by the reset
            // itself.
            this.list.ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem != null)
                {
                    ((ListView)sender).SelectedItem = null;
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Looks in this page's resources first, then the application's, and throws when neither
        /// holds the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        /// <summary>
        /// Resources must be assigned before styles below are built, so later lookups can find
        /// page-level entries.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            var headerLabelStyle = new Style(typeof(Label))
            {
                BasedOn = (Style)FindStaticResource("Grid_Header_Label")
            };
            headerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("SFont") });
            resources.Add("OPView_Header_Label", headerLabelStyle);

            var buttonStyle = new Style(typeof(Button))
            {
                BasedOn = (Style)FindStaticResource("Xamarin.Forms.Button")
            };
            buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FindStaticResource("SFont") });
            buttonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            resources.Add(buttonStyle);

            resources.Add("ListBkColorConv", new AppCommon.Converters.OPViewBackgroundColorConverter());
            resources.Add("Str2FmtDecConv", new AppCommon.Converters.StringToFormattedDecimalConverter());
            resources.Add("ATMConv", new AppCommon.Converters.ATMConverter());
            resources.Add("CArrowConv", new AppCommon.Converters.ArrowConverter { KVKey = "CALL_Price" });
            resources.Add("CArrowColorConv", new AppCommon.Converters.ArrowColorConverter { KVKey = "CALL_Price" });
            resources.Add("PArrowConv", new AppCommon.Converters.ArrowConverter { KVKey = "PUT_Price" });
            resources.Add("PArrowColorConv", new AppCommon.Converters.ArrowColorConverter { KVKey = "PUT_Price" });
            resources.Add("PMColorConv", new ElnoRex.Converters.PlusMinusColorConverter());

            var gridStyle = new Style(typeof(Grid));
            gridStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
            gridStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0) });
            gridStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            resources.Add(gridStyle);

            var stackLayoutStyle = new Style(typeof(StackLayout));
            stackLayoutStyle.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });
            stackLayoutStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0) });
            stackLayoutStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            resources.Add(stackLayoutStyle);

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("NumFontName") });
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("MFont") });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("TextColor2") });
            labelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(2, 0) });
            labelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            labelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add(labelStyle);

            var adjustLabelStyle = new Style(typeof(AppCommon.Controls.AdjustLabel));
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("NumFontName") });
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = FindStaticResource("MFont") });
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("TextColor2") });
            adjustLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(2, 0) });
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            adjustLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            adjustLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            adjustLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resources.Add(adjustLabelStyle);

            var arrowLabelStyle = new Style(typeof(AppCommon.Controls.AdjustLabel))
            {
                BasedOn = (Style)FindStaticResource("AppCommon.Controls.AdjustLabel")
            };
            arrowLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            arrowLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            arrowLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            arrowLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            resources.Add("ArrowLabel", arrowLabelStyle);

            SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");

            Label CreateHeaderLabel(int row, string text)
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = text,
                    Style = (Style)FindStaticResource("OPView_Header_Label")
                };
                Grid.SetRow(label, row);
                return label;
            }

            Grid CreateHeaderGrid(int row, int column)
            {
                var grid = new Grid
                {
                    Padding = new Thickness(4),
                    Style = (Style)FindStaticResource("Grid_Header")
                };
                Grid.SetRow(grid, row);
                Grid.SetColumn(grid, column);
                return grid;
            }

            var rootGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 1
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var headerGrid = new Grid { ColumnSpacing = 1 };
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumnSpan(headerGrid, 3);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var callTitleGrid = new Grid { Padding = new Thickness(2) };
            Grid.SetRow(callTitleGrid, 0);
            Grid.SetColumn(callTitleGrid, 0);
            Grid.SetColumnSpan(callTitleGrid, 2);
            callTitleGrid.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", source: FindStaticResource("OrdBuyTitleColor")));
            var callTitleLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "コール",
                TextColor = Color.White
            };
            Grid.SetRow(callTitleLabel, 0);
            callTitleLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: FindStaticResource("MFont")));
            callTitleGrid.Children.Add(callTitleLabel);
            headerGrid.Children.Add(callTitleGrid);

            var putTitleGrid = new Grid { Padding = new Thickness(2) };
            Grid.SetRow(putTitleGrid, 0);
            Grid.SetColumn(putTitleGrid, 3);
            Grid.SetColumnSpan(putTitleGrid, 2);
            putTitleGrid.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", source: FindStaticResource("OrdSellTitleColor")));
            var putTitleLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "プット",
                TextColor = Color.White
            };
            Grid.SetRow(putTitleLabel, 0);
            putTitleLabel.SetBinding(Label.FontSizeProperty, new Binding(".", source: FindStaticResource("MFont")));
            putTitleGrid.Children.Add(putTitleLabel);
            headerGrid.Children.Add(putTitleGrid);

            var callQuoteGrid = CreateHeaderGrid(1, 0);
            callQuoteGrid.Children.Add(CreateHeaderLabel(0, "売気配"));
            callQuoteGrid.Children.Add(CreateHeaderLabel(1, "買気配"));
            headerGrid.Children.Add(callQuoteGrid);

            var callPriceGrid = CreateHeaderGrid(1, 1);
            callPriceGrid.Children.Add(CreateHeaderLabel(0, "現在値"));
            callPriceGrid.Children.Add(CreateHeaderLabel(1, "前日比"));
            headerGrid.Children.Add(callPriceGrid);

            var centerGrid = new Grid
            {
                Style = (Style)FindStaticResource("Grid_Header"),
                RowSpacing = 2
            };
            Grid.SetRow(centerGrid, 0);
            Grid.SetColumn(centerGrid, 2);
            Grid.SetRowSpan(centerGrid, 2);
            var centerLabel = new Label
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource("OPView_Header_Label")
            };
            centerLabel.SetBinding(Label.TextProperty, new Binding("SPOrderBVM.NameSub.Value"));
            var centerTap = new TapGestureRecognizer();
            centerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SPOrderBVM.Command"));
            centerLabel.GestureRecognizers.Add(centerTap);
            centerGrid.Children.Add(centerLabel);
            headerGrid.Children.Add(centerGrid);

            var putPriceGrid = CreateHeaderGrid(1, 3);
            putPriceGrid.RowSpacing = 2;
            putPriceGrid.Children.Add(CreateHeaderLabel(0, "現在値"));
            putPriceGrid.Children.Add(CreateHeaderLabel(1, "前日比"));
            headerGrid.Children.Add(putPriceGrid);

            var putQuoteGrid = CreateHeaderGrid(1, 4);
            putQuoteGrid.RowSpacing = 2;
            putQuoteGrid.Children.Add(CreateHeaderLabel(0, "売気配"));
            putQuoteGrid.Children.Add(CreateHeaderLabel(1, "買気配"));
            headerGrid.Children.Add(putQuoteGrid);

            rootGrid.Children.Add(headerGrid);

            list = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "list"
            };
            Grid.SetRow(list, 1);
            Grid.SetColumnSpan(list, 3);
            list.SetBinding(ListView.RowHeightProperty, new Binding(".", source: FindStaticResource("ListViewRowHeight")));
            list.SetBinding(ListView.ItemsSourceProperty, new Binding("ResultList"));
            list.ItemSelected += ItemSelected;
            list.SetBinding(VisualElement.IsVisibleProperty, new Binding("Visible"));
            list.IsPullToRefreshEnabled = true;
            list.SetBinding(ListView.RefreshCommandProperty, new Binding("PTRVM.ReloadCmd"));
            list.SetBinding(ListView.IsRefreshingProperty, new Binding("PTRVM.IsReloading"));
            list.ItemTemplate = new DataTemplate(new OptionRowTemplate { root = this }.LoadDataTemplate);
            rootGrid.Children.Add(list);

            Content = rootGrid;
        }
    }
}
