/*
 * Builds the account asset summary page in code. A shortage warning and shortage list are both
 * bound to IsShortageSub.Value, and four item lists under section headers are bound to the asset
 * collections. Deposit and withdrawal buttons are bound to NyukinCmd and SyukkinCmd. Everything
 * sits inside a NeedLoginContView with a NeedLoginView cover, and small helpers build the repeated
 * headers, titles, lists and buttons.
 */
using System.Collections.Generic;
using AppCommon.Controls;
using AppCommon.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	public partial class AccountAssetSummaryPageView : AppCommon.Views.PageViewBase
	{

		/// <summary>
		/// Builds the page in code. Converters, templates and the button style are added to
		/// Resources first, because later GetStaticResource calls resolve against this dictionary.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("highlightColorConv", new CapacityHighlightColortConverter());
			resources.Add("Str2FmtDecConv", new StringToFormattedDecimalConverter());
			resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());
			resources.Add("pMColorConv", new CapacityPMColorConverter());
			resources.Add("unitConv", new AcAssetSumConverter());
			resources.Add("IDtoColorConv", new IDtoColorConverter());
			resources.Add("nametoStyleConv", new NameToStyleConverter());

			var rowTemplate = new DataTemplate(LoadRowTemplate);
			resources.Add("rowTemplate", rowTemplate);
			var coloredRowTemplate = new DataTemplate(LoadColoredRowTemplate);
			resources.Add("colordRowTemplate", coloredRowTemplate);
			var shortageTemplate = new DataTemplate(LoadShortageTemplate);
			resources.Add("shortageTemplate", shortageTemplate);

			var buttonStyle = new Style(typeof(Button));
			buttonStyle.BasedOn = (Style)GetStaticResource("Xamarin.Forms.Button");
			buttonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = GetStaticResource("JpFontName") });
			buttonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("BtnTxtColor") });
			buttonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("AccentOffColor") });
			var buttonFontSize = new OnPlatform<double>
			{
				Android = 12d,
				WinPhone = 12d,
				iOS = 14d,
			};
			buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = buttonFontSize });
			buttonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = GetStaticResource("BtnHeight") });
			buttonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 0d) });
			resources.Add(buttonStyle);

			SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");

			// Shortage warning
			var shortageWarningGrid = new Grid();
			shortageWarningGrid.Margin = new Thickness(4d);
			shortageWarningGrid.SetBinding(VisualElement.IsVisibleProperty, "IsShortageSub.Value");

			var warningStack = new StackLayout();
			Grid.SetRow(warningStack, 0);
			warningStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
			warningStack.Orientation = StackOrientation.Horizontal;
			warningStack.Style = (Style)GetStaticResource("StackLayout_InnerPadding");

			var warningImage = new TintedImage();
			warningImage.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("warning.png"));
			warningImage.SetValue(TintedImage.TintColorProperty, Color.Red);
			warningStack.Children.Add(warningImage);

			var warningLabel = new Label
			{
				Text = "ご入金ください。",
				TextColor = Color.Red,
				VerticalTextAlignment = TextAlignment.Center,
			};
			warningStack.Children.Add(warningLabel);
			shortageWarningGrid.Children.Add(warningStack);

			// Shortage list
			var shortageStack = new StackLayout();
			shortageStack.SetBinding(VisualElement.IsVisibleProperty, "IsShortageSub.Value");

			var shortageHeader = new Label();
			shortageHeader.HorizontalOptions = LayoutOptions.Start;
			shortageHeader.HorizontalTextAlignment = TextAlignment.Start;
			shortageHeader.Style = (Style)GetStaticResource("Grid_Header_Label");
			shortageHeader.Text = "不足金";
			shortageHeader.VerticalTextAlignment = TextAlignment.Center;
			shortageStack.Children.Add(shortageHeader);

			var shortageItems = new AppCommon.Views.ItemsView();
			shortageItems.ItemTemplate = shortageTemplate;
			shortageItems.SetBinding(AppCommon.Views.ItemsViewBase.SourceProperty, "ShortageItems");
			shortageStack.Children.Add(shortageItems);

			// Asset summary
			var summaryStack = new StackLayout();

			var assetHeader = CreateSectionHeader();
			assetHeader.Orientation = StackOrientation.Horizontal;
			assetHeader.Children.Add(CreateSectionTitle("お預り資産"));

			var receiveDateLabel = new Label();
			Grid.SetColumn(receiveDateLabel, 1);
			receiveDateLabel.Style = (Style)GetStaticResource("AAS_Title");
			receiveDateLabel.SetBinding(Label.TextProperty, "ReceiveDateSub.Value");
			receiveDateLabel.VerticalTextAlignment = TextAlignment.Center;
			assetHeader.Children.Add(receiveDateLabel);
			summaryStack.Children.Add(assetHeader);

			summaryStack.Children.Add(CreateItemsView(rowTemplate, "AssetItems"));
			summaryStack.Children.Add(CreateItemsView(rowTemplate, "RtTradableItems"));

			var marginHeader = CreateSectionHeader();
			marginHeader.Children.Add(CreateSectionTitle("リアルタイム保証金預託率(参考値)"));
			summaryStack.Children.Add(marginHeader);
			summaryStack.Children.Add(CreateItemsView(rowTemplate, "RtMarginItems"));

			var collateralHeader = CreateSectionHeader();
			collateralHeader.Children.Add(CreateSectionTitle("代用有価証券状況"));
			summaryStack.Children.Add(collateralHeader);
			summaryStack.Children.Add(CreateItemsView(coloredRowTemplate, "FxSubInfoItems"));

			var scrollContent = new StackLayout();
			scrollContent.Children.Add(shortageWarningGrid);
			scrollContent.Children.Add(shortageStack);
			scrollContent.Children.Add(summaryStack);

			var scrollView = new ScrollView();
			scrollView.Content = scrollContent;

			// Deposit / withdrawal buttons
			var buttonGrid = new Grid();
			Grid.SetColumnSpan(buttonGrid, 2);
			buttonGrid.RowSpacing = 4d;
			buttonGrid.Style = (Style)GetStaticResource("Grid_TabButton");
			buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40d) });
			buttonGrid.Children.Add(CreateTabButton(0, "NyukinCmd", "入金"));
			buttonGrid.Children.Add(CreateTabButton(1, "SyukkinCmd", "出金"));

			var mainContent = new StackLayout();
			mainContent.Children.Add(scrollView);
			mainContent.Children.Add(buttonGrid);

			var loginContainer = new NeedLoginContView();
			loginContainer.MainContent = mainContent;
			loginContainer.Cover = new ElnoRex.Controls.NeedLoginView();

			SetValue(ContentView.ContentProperty, loginContainer);
		}

		/// <summary>
		/// Every section header gets the same vertical padding and the LightHeaderBgColor
		/// background, set as a dynamic resource so a change to that resource updates it.
		/// </summary>
		private StackLayout CreateSectionHeader()
		{
			var header = new StackLayout();
			header.Padding = new Thickness(0d, 5d);
			header.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
			header.VerticalOptions = LayoutOptions.Fill;
			return header;
		}

		private Label CreateSectionTitle(string text)
		{
			var title = new Label();
			title.HorizontalOptions = LayoutOptions.Start;
			title.HorizontalTextAlignment = TextAlignment.Start;
			title.Style = (Style)GetStaticResource("AAS_Title");
			title.Text = text;
			title.VerticalTextAlignment = TextAlignment.Center;
			return title;
		}

		/// <summary>
		/// Each list binds its Source to a path on the page's binding context, so one helper serves
		/// AssetItems, RtTradableItems, RtMarginItems and FxSubInfoItems.
		/// </summary>
		private AppCommon.Views.ItemsView CreateItemsView(DataTemplate template, string sourcePath)
		{
			var itemsView = new AppCommon.Views.ItemsView();
			itemsView.ItemTemplate = template;
			itemsView.SetBinding(AppCommon.Views.ItemsViewBase.SourceProperty, sourcePath);
			return itemsView;
		}

		/// <summary>
		/// Columns 0 and 1 place the deposit and withdrawal buttons side by side in buttonGrid,
		/// each bound to its command by path.
		/// </summary>
		private RButton CreateTabButton(int column, string commandPath, string text)
		{
			var button = new RButton();
			Grid.SetColumn(button, column);
			button.SetDynamicResource(RButton.BackColorProperty, "AccentOffColor");
			button.SetBinding(RButton.CommandProperty, commandPath);
			// A corner radius of -1 is passed as is to RButton.
			button.SetValue(RButton.CornerRadiusProperty, -1d);
			button.SetValue(RButton.TextProperty, text);
			button.SetDynamicResource(RButton.TextColorProperty, "BtnTxtColor");
			return button;
		}

		/// <summary>
		/// Looks up a static resource the way XAML StaticResource does: first this page's
		/// dictionary, then the application's. A missing key throws KeyNotFoundException instead of
		/// returning null, so a typo fails at page construction.
		/// </summary>
		private object GetStaticResource(string key)
		{
			object value;
			// The page's own dictionary is checked first, so a key defined both here and in the
			// application resources resolves to the page's value.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException("StaticResource not found for key " + key);
		}

		// The three row templates: a plain row (AccountAssetSummary.xaml.cs), a row coloured by its
		// ID (AccountAssetSummaryPageView.ColoredRow.xaml.cs) and the shortage card (AccountAssetSummaryPageView.ShortageCard.xaml.cs).
		private object LoadRowTemplate() => CreateAssetSummaryItem();

		/// <summary>
		/// A DataTemplate calls its loader each time it makes a row, so each loader must return a
		/// new view per call.
		/// </summary>
		private object LoadColoredRowTemplate() => LoadDataTemplate();

		private object LoadShortageTemplate() => CreateAssetSummaryTemplate();
	}
}
