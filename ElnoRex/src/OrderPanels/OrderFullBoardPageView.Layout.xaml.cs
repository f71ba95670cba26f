/*
 * Builds the order board page's resources, styles and grid layout in code, binds each section to
 * view model paths, then sets the grid as the page content.
 */
using System.Collections.Generic;
using Xamarin.Forms;   

namespace ElnoRex.Views.OrderPanels {
	public partial class OrderFullBoardPageView : AppCommon.Views.OrderPanels.OrderFullBoardPageViewBase {
		private void InitializeComponent() {
			var resources = new ResourceDictionary();
			Resources = resources;
			SetDynamicResource(VisualElement.BackgroundColorProperty, "NavBarBgColor");

			var boolToColor = new AppCommon.Converters.BoolToColorConverter();
			boolToColor.FalseColor = (Color)FindStaticResource("BtnTxtColor");
			boolToColor.TrueColor = (Color)FindStaticResource("AccentColor");
			resources.Add("bToC", boolToColor);

			var sideToColor = new AppCommon.Converters.SideToColorConverter();
			sideToColor.BuyColor = (Color)FindStaticResource("NotifyBuyTitleColor");
			sideToColor.SellColor = (Color)FindStaticResource("NotifySellTitleColor");
			resources.Add("sideColor", sideToColor);

			var labelStyle = new Style(typeof(Label)) { BasedOn = (Style)FindStaticResource("LabelBase") };
			labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("ContentMainColor") });
			labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			resources.Add(labelStyle);

			var buttonStyle = new Style(typeof(Button));
			buttonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("BtnTxtColor") });
			buttonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("AccentOffColor") });
			buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FindStaticResource("MFont") });
			buttonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = FindStaticResource("BtnHeight") });
			buttonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
			resources.Add(buttonStyle);

			var titleLabelStyle = new Style(typeof(Label)) { BasedOn = (Style)FindStaticResource("SLabel") };
			titleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("ContentMainColor") });
			titleLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
			titleLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
			titleLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			resources.Add("AV_TitileLabel", titleLabelStyle);

			var valueLabelStyle = new Style(typeof(Label)) { BasedOn = (Style)FindStaticResource("LLabel") };
			valueLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("NumFontName") });
			var valueFontAttributes = new OnPlatform<FontAttributes> {
				Android = FontAttributes.Bold,
				WinPhone = FontAttributes.Bold,
				iOS = FontAttributes.None
			};
			valueLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = valueFontAttributes });
			resources.Add("AV_ValueLabel", valueLabelStyle);

			var mainGrid = new Grid { RowSpacing = 0 };
			mainGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var symbolInfo = new SymbolInfoView();
			Grid.SetRow(symbolInfo, 0);
			symbolInfo.SetBinding(BindingContextProperty, new Binding("SInfoVM"));
			mainGrid.Children.Add(symbolInfo);

			var navBarLine = new Grid();
			Grid.SetRow(navBarLine, 1);
			navBarLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "NavBarBgColor");
			mainGrid.Children.Add(navBarLine);

			var assetView = new AssetView();
			Grid.SetRow(assetView, 2);
			assetView.SetBinding(BindingContextProperty, new Binding("AvCapInfos"));
			mainGrid.Children.Add(assetView);

			var profitGrid = new Grid { Margin = new Thickness(15, 0), ColumnSpacing = 2 };
			Grid.SetRow(profitGrid, 3);
			profitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			profitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var profitTitle = new Label {
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = (Style)FindStaticResource("AV_TitileLabel"),
				Text = "評価損益"
			};
			Grid.SetColumn(profitTitle, 0);
			profitGrid.Children.Add(profitTitle);

			var profitStack = new StackLayout {
				HorizontalOptions = LayoutOptions.End,
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			Grid.SetColumn(profitStack, 1);

			var profitValue = new Label { Style = (Style)FindStaticResource("AV_ValueLabel") };
			profitValue.SetBinding(Label.TextProperty, new Binding("PSumDSub.Value.UrPLnounit"));
			profitValue.SetBinding(Label.TextColorProperty, new Binding("PSumDSub.Value.UrPLV", converter: (IValueConverter)FindStaticResource("PMColorConv")));
			profitValue.VerticalOptions = LayoutOptions.StartAndExpand;
			profitStack.Children.Add(profitValue);

			var profitUnit = new Label {
				Margin = new Thickness(2, 4, 4, 4),
				Style = (Style)FindStaticResource("Grid_Data_Unit"),
				Text = "円",
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			profitStack.Children.Add(profitUnit);
			profitGrid.Children.Add(profitStack);

			var profitSeparator = new AppCommon.Controls.SeparaterView();
			Grid.SetColumnSpan(profitSeparator, 2);
			profitSeparator.Style = (Style)FindStaticResource("HESep");
			profitGrid.Children.Add(profitSeparator);
			mainGrid.Children.Add(profitGrid);

			var separator1 = new AppCommon.Controls.SeparaterView();
			Grid.SetRow(separator1, 3);
			separator1.Style = (Style)FindStaticResource("HESep");
			mainGrid.Children.Add(separator1);

			var subCtrl = new OrderFullBoardSubCtrlView();
			Grid.SetRow(subCtrl, 4);
			mainGrid.Children.Add(subCtrl);

			var separator2 = new AppCommon.Controls.SeparaterView();
			Grid.SetRow(separator2, 4);
			separator2.Style = (Style)FindStaticResource("HESep");
			mainGrid.Children.Add(separator2);

			var orderNaviGrid = new Grid { Padding = new Thickness(15, 0) };
			Grid.SetRow(orderNaviGrid, 0);
			Grid.SetRowSpan(orderNaviGrid, 2);
			orderNaviGrid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("OrderNaviSideSub.Value", converter: sideToColor));
			orderNaviGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderNaviVisibleSub.Value"));
			orderNaviGrid.RowSpacing = 0;

			var orderNaviStack = new StackLayout { VerticalOptions = LayoutOptions.Center };
			var orderNaviTitle = new Label { Style = (Style)FindStaticResource("LLabel") };
			orderNaviTitle.SetBinding(Label.TextProperty, new Binding("NaviTitleSub.Value"));
			orderNaviTitle.TextColor = Color.White;
			orderNaviStack.Children.Add(orderNaviTitle);

			var orderNaviContent = new Label { Style = (Style)FindStaticResource("MLabel") };
			orderNaviContent.SetBinding(Label.TextProperty, new Binding("NaviContentSub.Value"));
			orderNaviContent.TextColor = Color.White;
			orderNaviContent.VerticalOptions = LayoutOptions.Center;
			orderNaviStack.Children.Add(orderNaviContent);
			orderNaviGrid.Children.Add(orderNaviStack);
			mainGrid.Children.Add(orderNaviGrid);

			var correctNaviGrid = new Grid { Padding = new Thickness(15, 0) };
			Grid.SetRow(correctNaviGrid, 0);
			Grid.SetRowSpan(correctNaviGrid, 2);
			correctNaviGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
			correctNaviGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("CorrectNaviVisibleSub.Value"));
			correctNaviGrid.RowSpacing = 0;

			var correctNaviStack = new StackLayout { VerticalOptions = LayoutOptions.Center };
			var correctNaviTitle = new Label { Style = (Style)FindStaticResource("LLabel") };
			correctNaviTitle.SetBinding(Label.TextProperty, new Binding("NaviTitleSub.Value"));
			correctNaviTitle.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			correctNaviStack.Children.Add(correctNaviTitle);

			var correctNaviContent = new Label { Style = (Style)FindStaticResource("MLabel") };
			correctNaviContent.SetBinding(Label.TextProperty, new Binding("NaviContentSub.Value"));
			correctNaviContent.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			correctNaviContent.VerticalOptions = LayoutOptions.Center;
			correctNaviStack.Children.Add(correctNaviContent);
			correctNaviGrid.Children.Add(correctNaviStack);
			mainGrid.Children.Add(correctNaviGrid);

			var quantityGrid = new Grid { Padding = new Thickness(15, 0) };
			Grid.SetRow(quantityGrid, 5);
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
			quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var quantityLabel = new Label {
				FontSize = (double)FindStaticResource("MFont"),
				HorizontalOptions = LayoutOptions.Start,
				Text = "数量"
			};
			quantityLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			quantityLabel.VerticalOptions = LayoutOptions.Center;
			quantityLabel.WidthRequest = 80;
			quantityGrid.Children.Add(quantityLabel);

			var numBox = new NumBoxView();
			Grid.SetColumn(numBox, 1);
			numBox.SetBinding(BindingContextProperty, new Binding("OrderNumBoxVM"));
			numBox.HorizontalOptions = LayoutOptions.FillAndExpand;
			quantityGrid.Children.Add(numBox);
			mainGrid.Children.Add(quantityGrid);

			var boardGrid = new Grid();
			Grid.SetRow(boardGrid, 6);
			boardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			boardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var headerGrid = new Grid { Margin = new Thickness(0, 1), ColumnSpacing = 1 };
			Grid.SetRow(headerGrid, 0);
			headerGrid.Style = (Style)FindStaticResource("Grid_Header");
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var sellOrderHeader = new Label {
				HorizontalOptions = LayoutOptions.Center,
				Style = (Style)FindStaticResource("Grid_Header_Label"),
				Text = "売注文"
			};
			Grid.SetColumn(sellOrderHeader, 0);
			headerGrid.Children.Add(sellOrderHeader);

			var sellQuantityHeader = new Label {
				HorizontalOptions = LayoutOptions.Center,
				Style = (Style)FindStaticResource("Grid_Header_Label"),
				Text = "売数量"
			};
			Grid.SetColumn(sellQuantityHeader, 1);
			headerGrid.Children.Add(sellQuantityHeader);

			var buyQuantityHeader = new Label {
				HorizontalOptions = LayoutOptions.Center,
				Style = (Style)FindStaticResource("Grid_Header_Label"),
				Text = "買数量"
			};
			Grid.SetColumn(buyQuantityHeader, 3);
			headerGrid.Children.Add(buyQuantityHeader);

			var buyOrderHeader = new Label {
				HorizontalOptions = LayoutOptions.Center,
				Style = (Style)FindStaticResource("Grid_Header_Label"),
				Text = "買注文"
			};
			Grid.SetColumn(buyOrderHeader, 4);
			headerGrid.Children.Add(buyOrderHeader);
			boardGrid.Children.Add(headerGrid);

			var boardList = new OrderFullBoardListView();
			Grid.SetRow(boardList, 1);
			boardList.SetBinding(BindingContextProperty, new Binding("RowsVM"));
			boardGrid.Children.Add(boardList);
			mainGrid.Children.Add(boardGrid);

			var footerGrid = new Grid { Margin = new Thickness(0), Padding = new Thickness(15, 5) };
			footerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "FooterPanelColor");
			Grid.SetRow(footerGrid, 7);
			footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var allPricesButton = new Button();
			Grid.SetColumn(allPricesButton, 0);
			allPricesButton.SetValue(Button.BorderRadiusProperty, 16);
			allPricesButton.SetBinding(Button.CommandProperty, new Binding("ZenYobineCmd"));
			allPricesButton.HeightRequest = 32;
			allPricesButton.Text = "全呼値";
			footerGrid.Children.Add(allPricesButton);

			var omitConfirmLabel = new Label { FontSize = (double)FindStaticResource("MFont") };
			Grid.SetColumn(omitConfirmLabel, 1);
			omitConfirmLabel.Style = (Style)FindStaticResource("MLabel");
			omitConfirmLabel.Text = "確認画面を省略";
			omitConfirmLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
			omitConfirmLabel.HorizontalTextAlignment = TextAlignment.End;
			omitConfirmLabel.VerticalTextAlignment = TextAlignment.Center;
			footerGrid.Children.Add(omitConfirmLabel);

			var omitConfirmSwitch = new Switch();
			Grid.SetColumn(omitConfirmSwitch, 2);
			omitConfirmSwitch.SetBinding(Switch.IsToggledProperty, new Binding("OmitConfirmSub.Value"));
			footerGrid.Children.Add(omitConfirmSwitch);
			mainGrid.Children.Add(footerGrid);

			var overwrap = new AppCommon.Controls.OverwrapView();
			Grid.SetRowSpan(overwrap, 8);
			overwrap.SetBinding(BindingContextProperty, new Binding("OverWrapSub"));
			mainGrid.Children.Add(overwrap);

			sInfoView = symbolInfo;
			_zenyobineBtn = allPricesButton;
			oWrapV = overwrap;

			SetValue(ContentView.ContentProperty, mainGrid);
		}

		/// <summary>
		/// Checks page resources before application resources and throws if neither has the key, so
		/// keyed styles like AV_TitileLabel must be added before anything looks them up.
		/// </summary>
		private object FindStaticResource(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException("Static resource not found: " + key);
		}
	}
}
