/*
 * Builds the forex page in code. It fills the page's resources with converters, styles and a
 * per-platform row height, then stacks three parts: an update-time bar, a four-column header and a
 * pull-to-refresh list whose rows come from RateRowTemplate. The order of steps matters because
 * LookupResource searches the page's dictionary first and throws when a key is missing, so every
 * resource must be added before anything looks it up.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;

using ElnoRex.Converters;


namespace ElnoRex.Views
{
	public partial class ForexPageView : ForexPageViewBase
	{

		private void InitializeComponent()
		{
			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);

			list = new ListView(ListViewCachingStrategy.RecycleElement);
			nameScope.RegisterName("list", list);
			list.StyleId = "list";

			var resources = new ResourceDictionary();
			Resources = resources;

			resources.Add("SmallFontSize", new OnPlatform<double> { iOS = 20d, Android = 20d, WinPhone = 20d });
			resources.Add("LargeFontSize", new OnPlatform<double> { iOS = 36d, Android = 36d, WinPhone = 36d });
			resources.Add("PMColorConv", new ElnoRex.Converters.PlusMinusColorConverter());
			resources.Add("Str2FmtDecConv", new StringToFormattedDecimalConverter());
			resources.Add("Str2FmtDtConv", new StringToFormattedDateTimeConverter());
			resources.Add("FlagPierConv", new FlagConverter());
			resources.Add("AArrowConv", new ArrowConverter { KVKey = "Ask" });
			resources.Add("BArrowConv", new ArrowConverter { KVKey = "Bid" });
			resources.Add("AskColorConv", new ArrowColorConverter { KVKey = "Ask" });
			resources.Add("BidColorConv", new ArrowColorConverter { KVKey = "Bid" });
			resources.Add("forexPriceConv1", CreateForexPriceConverter(true));
			resources.Add("forexPriceConv2", CreateForexPriceConverter(false));
			resources.Add("PriceConvSigned", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = true });

			var headerStyle = new Style(typeof(Grid)) { BasedOn = LookupResource<Style>("Xamarin.Forms.Grid") };
			headerStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("HeaderBgColor") });
			headerStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0d) });
			headerStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d) });
			headerStyle.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 0d });
			resources.Add("FX_Header", headerStyle);

			var price1Style = new Style(typeof(Label)) { BasedOn = LookupResource<Style>("Grid_Data_Price") };
			price1Style.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
			price1Style.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
			price1Style.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
			price1Style.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			price1Style.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			resources.Add("FX_Price1", price1Style);

			var price2Style = new Style(typeof(Label)) { BasedOn = LookupResource<Style>("Grid_Data_Price") };
			price2Style.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
			price2Style.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
			price2Style.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 0d) });
			price2Style.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			price2Style.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			resources.Add("FX_Price2", price2Style);

			var arrowStyle = new Style(typeof(Label)) { BasedOn = LookupResource<Style>("Grid_Data_Price") };
			arrowStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
			arrowStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new OnPlatform<double> { iOS = 17d, Android = 20d, WinPhone = 20d } });
			arrowStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
			arrowStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
			arrowStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			arrowStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			resources.Add("FX_Arrow", arrowStyle);

			var diffStyle = new Style(typeof(Label));
			diffStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = LookupResource("LFont") });
			diffStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
			diffStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
			diffStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			diffStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			diffStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = LookupResource("NumFontName") });
			diffStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = CreatePlatformFontAttributes() });
			diffStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0d, 0d, 0d, 4d) });
			resources.Add("FX_Diff", diffStyle);

			var rowHeight = new OnPlatform<int> { iOS = 58, Android = 62, WinPhone = 62 };
			resources.Add("FX_RowHeight", rowHeight);

			SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");

			var content = new StackLayout { Spacing = 0d };

			var updateTimeBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End
			};

			var updateTimeTitle = new Label
			{
				Text = "更新時間",
				VerticalTextAlignment = TextAlignment.End,
				HorizontalTextAlignment = TextAlignment.Center,
				Style = LookupResource<Style>("UpdateTime_Label")
			};
			Grid.SetRow(updateTimeTitle, 0);
			Grid.SetColumn(updateTimeTitle, 0);
			updateTimeBar.Children.Add(updateTimeTitle);

			var serverTime = new BlinkLabel();
			Grid.SetRow(serverTime, 0);
			Grid.SetColumn(serverTime, 1);
			serverTime.SetBinding(BlinkLabel.BlinkTextProperty, new Binding(
				"ResultObj.KV.[ServerTime]",
				converter: LookupResource<IValueConverter>("Str2FmtDtConv"),
				converterParameter: "yyyyMMddHHmmss@yyyy/MM/dd HH:mm:ss"));
			serverTime.Style = LookupResource<Style>("UpdateTime_Label");
			updateTimeBar.Children.Add(serverTime);

			content.Children.Add(updateTimeBar);

			var header = new Grid
			{
				Margin = new Thickness(0d),
				Padding = new Thickness(0d, 5d)
			};
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
			header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
			header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			header.Children.Add(CreateHeaderLabel("通貨", 0));
			header.Children.Add(CreateHeaderLabel("Bid", 1));
			header.Children.Add(CreateHeaderLabel("Ask", 2));
			header.Children.Add(CreateHeaderLabel("前日比", 3));
			content.Children.Add(header);

			list.SetBinding(ListView.ItemsSourceProperty, new Binding("ResultList"));
			list.SetBinding(ListView.RowHeightProperty, new Binding(".", source: rowHeight));
			list.ItemSelected += ItemSelected;
			list.IsPullToRefreshEnabled = true;
			list.SetBinding(ListView.RefreshCommandProperty, new Binding("PTRVM.ReloadCmd"));
			list.SetBinding(ListView.IsRefreshingProperty, new Binding("PTRVM.IsReloading"));
			list.VerticalOptions = LayoutOptions.FillAndExpand;

			var itemTemplate = new DataTemplate();
			var templateLoader = new RateRowTemplate
			{
				parentValues = new object[] { itemTemplate, list, content, this },
				root = this
			};
			((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			list.ItemTemplate = itemTemplate;
			content.Children.Add(list);

			Content = content;
		}

		/// <summary>
		/// Both price converters share fonts and colour and differ only in IsUpper. SmallFontSize
		/// and LargeFontSize must already be in Resources before this is called.
		/// </summary>
		private ElnoRex.Converters.ForexPriceStrConverter2 CreateForexPriceConverter(bool isUpper)
		{
			return new ElnoRex.Converters.ForexPriceStrConverter2
			{
				FontFamily = LookupResource<string>("NumFontName"),
				SmallFontSize = LookupResource<double>("SmallFontSize"),
				LargeFontSize = LookupResource<double>("LargeFontSize"),
				ForegroundColor = "ForexPriceColor",
				IsUpper = isUpper,
				SmallFontAttributes = CreatePlatformFontAttributes(),
				LargeFontAttributes = CreatePlatformFontAttributes()
			};
		}

		/// <summary>
		/// Bold is used on Android and WinPhone, while iOS keeps no attributes.
		/// </summary>
		private static OnPlatform<FontAttributes> CreatePlatformFontAttributes()
		{
			return new OnPlatform<FontAttributes>
			{
				iOS = FontAttributes.None,
				Android = FontAttributes.Bold,
				WinPhone = FontAttributes.Bold
			};
		}

		private Label CreateHeaderLabel(string text, int column)
		{
			var label = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				Text = text,
				Style = LookupResource<Style>("Grid_Header_Label"),
				VerticalOptions = LayoutOptions.Fill,
				VerticalTextAlignment = TextAlignment.Center
			};
			// Only the column is set; the row stays at 0, which is the header's single Auto row.
			Grid.SetColumn(label, column);
			return label;
		}

		private T LookupResource<T>(string key)
		{
			var value = LookupResource(key);
			// An OnPlatform<T> resource is returned through its implicit conversion, so the
			// current platform's value comes back rather than the wrapper object.
			if (value is OnPlatform<T> platformValue)
				return platformValue;
			// A value that is neither OnPlatform<T> nor T makes this cast throw
			// InvalidCastException.
			return (T)value;
		}

		/// <summary>
		/// The page's own Resources are searched before the application's, so a local key hides a
		/// global one. A key found in neither throws KeyNotFoundException, which stops page
		/// construction.
		/// </summary>
		private object LookupResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			// Application.Current is checked for null so that a lookup still reaches the
			// KeyNotFoundException below instead of failing with a null reference.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
