/*
 * Builds the refine-search result page in code. The page resources come first, then a four-row
 * grid: count label, tappable header, pull-to-refresh list, and login prompt. The header's right
 * part is a SwitchView that holds two label pairs and spans the last two columns. The count label
 * and the list hide through inverter when NothingVisible is true, and the no-data label shows
 * instead. A loading view lies over the list's row, and RegisterNames runs last, once every named
 * field is set.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using MELSALIN.Model;

using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Effects;
using AppCommon.Views;

using ElnoRex.Converters;

namespace ElnoRex.Views
{
	public partial class SymbolRefineSearchResultPageView : AppCommon.Views.SymbolRefineSearchResultPageViewBase
	{
		/// <summary>
		/// Resources are replaced first because every later FindStaticResource call relies on them.
		/// </summary>
		private void InitializeComponent()
		{
			// ページ内リソース
			Resources = new ResourceDictionary
			{
				{ "PMColorConv", new ElnoRex.Converters.PlusMinusColorConverter() },
				{ "Str2FmtDecConv", new StringToFormattedDecimalConverter() },
				{ "OrdPriceConv", new OrdPriceConverter() },
				{ "BStrToStrConv", new BoolStrToStrConverter { FalseValue = "なし", TrueValue = "あり" } },
				{ "SecTUnitConv", new SecTToUnitConverter() },
				{ "FlagConv", new SecTFlagConverter { ExceptJp = true } },
				{ "PriceConv", new PriceWithNumOfDecConverter { KVKey = "NumberOfDecimals", Signed = false } },
			};
			SetDynamicResource(BackgroundColorProperty, "ContentBgColor");

			var inverter = (IValueConverter)FindStaticResource("inverter");

			var layoutGrid = new Grid();
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// 件数
			var resultCountLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				Style = (Style)FindStaticResource("ResponceCount_Label"),
			};
			Grid.SetRow(resultCountLabel, 0);
			resultCountLabel.SetBinding(IsVisibleProperty, new Binding("NothingVisible", converter: inverter));
			resultCountLabel.SetBinding(Label.TextProperty, "ResultCnt.Value");
			layoutGrid.Children.Add(resultCountLabel);

			// ヘッダー
			_header = new Grid { Style = (Style)FindStaticResource("Grid_Header") };
			Grid.SetRow(_header, 1);
			_header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			_header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			_header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

			var headerTap = new TapGestureRecognizer();
			headerTap.Tapped += HeaderTapped;
			_header.GestureRecognizers.Add(headerTap);

			_header.Children.Add(CreateHeaderLabel("銘柄/コード/市場", 0, LayoutOptions.Start));

			_switchViewHeader = new SwitchView();
			Grid.SetColumn(_switchViewHeader, 1);
			Grid.SetColumnSpan(_switchViewHeader, 2);

			_header1 = new Grid();
			_header1.Children.Add(CreateHeaderLabel("利回り", 0, LayoutOptions.Center));
			_header1.Children.Add(CreateHeaderLabel("最低投資額", 1, LayoutOptions.Center));
			_switchViewHeader.Children.Add(_header1);

			_header2 = new Grid();
			_header2.Children.Add(CreateHeaderLabel("現在値", 0, LayoutOptions.Center));
			_header2.Children.Add(CreateHeaderLabel("優待", 1, LayoutOptions.Center));
			_switchViewHeader.Children.Add(_header2);

			_header.Children.Add(_switchViewHeader);

			var nextArrow = new TintedImage
			{
				HorizontalOptions = LayoutOptions.End,
				Source = "arrow_next.png",
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 15d,
			};
			Grid.SetRow(nextArrow, 0);
			Grid.SetColumn(nextArrow, 2);
			nextArrow.SetDynamicResource(TintedImage.TintColorProperty, "ContentMainColor");
			_header.Children.Add(nextArrow);

			layoutGrid.Children.Add(_header);

			// 検索結果リスト
			_list = new CellSwitchListView(ListViewCachingStrategy.RecycleElement);
			Grid.SetRow(_list, 2);
			_list.IsPullToRefreshEnabled = true;
			_list.SetBinding(ListView.IsRefreshingProperty, "PTRVM.IsReloading");
			_list.SetBinding(IsVisibleProperty, new Binding("NothingVisible", converter: inverter));
			_list.ItemSelected += ItemSelected;
			_list.SetBinding(ListView.ItemsSourceProperty, "ResultList");
			_list.SetBinding(ListView.RefreshCommandProperty, "PTRVM.ReloadCmd");
			_list.RowHeight = 60;
			_list.Effects.Add(new RemoveSectionHeaderTopPaddingEffect());

			var itemTemplateLoader = new ItemTemplateLoader { root = this };
			var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
			itemTemplateLoader.parentValues = new object[] { itemTemplate, _list, layoutGrid, this };
			_list.ItemTemplate = itemTemplate;

			layoutGrid.Children.Add(_list);

			// データなし
			var noDataLabel = new Label
			{
				Margin = new Thickness(0d, 50d),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Text = "該当するデータはありません",
				TextColor = (Color)FindStaticResource("TextColor2"),
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetRow(noDataLabel, 2);
			noDataLabel.SetBinding(IsVisibleProperty, "NothingVisible");
			layoutGrid.Children.Add(noDataLabel);

			var loadingView = new LoadingDataView();
			Grid.SetRow(loadingView, 2);
			loadingView.SetBinding(BindingContextProperty, "LoadingVM");
			layoutGrid.Children.Add(loadingView);

			var needLoginView = new NeedLoginDelayView { BackgroundColor = Color.Transparent };
			Grid.SetRow(needLoginView, 3);
			layoutGrid.Children.Add(needLoginView);

			Content = layoutGrid;
			RegisterNames();
		}

		/// <summary>
		/// Puts the label in header row 0 at the given column and styles it with Grid_Header_Label,
		/// which throws if no dictionary has that key.
		/// </summary>
		private Label CreateHeaderLabel(string text, int column, LayoutOptions horizontalOptions)
		{
			var label = new Label
			{
				HorizontalOptions = horizontalOptions,
				Style = (Style)FindStaticResource("Grid_Header_Label"),
				Text = text,
			};
			Grid.SetRow(label, 0);
			Grid.SetColumn(label, column);
			return label;
		}

		/// <summary>
		/// Looks up the page's own resources first, then the application's, so a page-level key
		/// shadows an app-wide one of the same name. Throws KeyNotFoundException rather than
		/// returning null, so the casts at the call sites fail fast on a missing key.
		/// </summary>
		private object FindStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null &&
				Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}

		/// <summary>
		/// These hide base-class members with new, so base code still sees its own fields, not
		/// these.
		/// </summary>
		new protected CellSwitchListView _list;
		new protected SwitchView _switchViewHeader;
		new protected Grid _header;
		new protected Grid _header1;
		protected Grid _header2;
	}
}
