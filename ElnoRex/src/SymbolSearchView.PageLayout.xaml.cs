/*
 * Lays out the symbol search page in code: the resources, then a five-row grid. The rows are the
 * entry with its search button, the result count, a separator line, the column header, and a
 * shared star row. In that row, one recycling list binds IsVisible to Selectable and the other to
 * its inverse through inverter. Both are bound to ResultList and send selection to ItemSelected.
 * Their container hides when NothingVisible is true. The hint, no-results and loading views share
 * the same cell.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Concurrency;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;


using AppCommon.Views;
using MisaNo.UI.Primitive;
using Trading.Chart;
using MELSALIN.Common;
using AppCommon.Controls;
using AppCommon.Converters;
using ElnoRex.Converters;

namespace ElnoRex.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SymbolSearchView : PageViewBase
	{
		/// <summary>
		/// Rows: search input, count, 1-unit separator, header, then the star row shared by lists,
		/// hint, no-results and loading views.
		/// </summary>
		Grid _forSearch;
		Grid _searchGrid;
		Entry _input;
		RButton search;
		ListView list;
		ListView selectableList;
		Label _defaultLabel;
		NothingDataView _nothingView;

		/// <summary>
		/// Looks up the page's own resources first, then the application-wide ones; throws
		/// KeyNotFoundException when neither has the key.
		/// </summary>
		object FindStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException("StaticResource not found for key " + key);
		}

		// The two result-row templates: the plain row (SymbolSearchView.ResultRow.xaml.cs) and the row with a
		// selection mark (SelectableResultRowTemplate, SymbolSearchView.SelectableResultRow.xaml.cs).
		private object LoadListItemTemplate() => LoadDataTemplate();

		/// <summary>
		/// Each selectable row template gets the page's resource dictionary and the page itself
		/// through parentValues, which are set before LoadDataTemplate runs.
		/// </summary>
		private object LoadSelectableListItemTemplate() => new SelectableResultRowTemplate { parentValues = new object[] { Resources, this } }.LoadDataTemplate();

		private sealed partial class SelectableResultRowTemplate
		{
			internal object[] parentValues;
		}

		/// <summary>
		/// Resources are replaced and filled before any FindStaticResource call, so page keys like
		/// "CodeConv" resolve.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("CodeConv", new CodeConverter());
			var keywordHighlightConv = new KeywordHighlightConverter();
			keywordHighlightConv.HighlightColor = (Xamarin.Forms.Color)FindStaticResource("AccentColor");
			resources.Add("KeywordHighlightConv", keywordHighlightConv);
			resources.Add("FlagConv", new SecTFlagConverter { ExceptJp = true });

			this.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");

			_forSearch = new Grid { RowSpacing = 0d };
			_forSearch.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			_forSearch.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			_forSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			_forSearch.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			_forSearch.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			// Search input row
			_searchGrid = new Grid
			{
				Margin = new Thickness(15d, 5d),
				ColumnSpacing = 5d,
			};
			Grid.SetRow(_searchGrid, 0);
			_searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			_searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
			_searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });

			var inputBackground = new RoundRectView();
			inputBackground.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryBgColor");
			inputBackground.SetValue(RoundRectView.CornerRadiusProperty, 18f);
			inputBackground.HorizontalOptions = LayoutOptions.FillAndExpand;
			inputBackground.SetDynamicResource(RoundRectView.StrokeColorProperty, "EntryBgColor");
			inputBackground.SetValue(RoundRectView.StrokeWidthProperty, 0f);
			_searchGrid.Children.Add(inputBackground);

			_input = new Entry { Margin = new Thickness(10d, 0d) };
			_input.SetBinding(Entry.FontSizeProperty, new Binding(".", source: FindStaticResource("MFont")));
			_input.Placeholder = "銘柄名・コード・キーワード";
			_input.SetDynamicResource(Entry.PlaceholderColorProperty, "PlaceHolderColor");
			_input.Text = "";
			_input.SetDynamicResource(Entry.TextColorProperty, "TextColor3");
			_input.VerticalOptions = LayoutOptions.CenterAndExpand;
			_searchGrid.Children.Add(_input);

			search = new RButton();
			Grid.SetRow(search, 0);
			Grid.SetColumn(search, 1);
			search.SetDynamicResource(RButton.BackColorProperty, "AccentOffColor");
			search.SetValue(RButton.CornerRadiusProperty, 18d);
			search.SetValue(RButton.ImageSourceProperty, ImageSource.FromFile("search.png"));
			search.SetDynamicResource(RButton.TextColorProperty, "ContentMainColor");
			_searchGrid.Children.Add(search);

			_forSearch.Children.Add(_searchGrid);

			// Result count row
			var countGrid = new Grid();
			Grid.SetRow(countGrid, 1);
			countGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			countGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			countGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			countGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var resultTitle = new Label();
			Grid.SetColumn(resultTitle, 0);
			resultTitle.Style = (Style)FindStaticResource("ResponceCount_Label");
			resultTitle.Text = "検索結果";
			resultTitle.HorizontalTextAlignment = TextAlignment.End;
			countGrid.Children.Add(resultTitle);

			var resultCount = new Label();
			Grid.SetColumn(resultCount, 1);
			resultCount.Style = (Style)FindStaticResource("ResponceCount_Label");
			resultCount.SetBinding(Label.TextProperty, new Binding("ResultCount"));
			resultCount.HorizontalTextAlignment = TextAlignment.End;
			countGrid.Children.Add(resultCount);

			var resultUnit = new Label();
			Grid.SetColumn(resultUnit, 2);
			resultUnit.Style = (Style)FindStaticResource("ResponceCount_Label");
			resultUnit.Text = "件";
			resultUnit.HorizontalTextAlignment = TextAlignment.End;
			countGrid.Children.Add(resultUnit);

			_forSearch.Children.Add(countGrid);

			// Separator
			var separator = new Label();
			Grid.SetRow(separator, 2);
			separator.Style = (Style)FindStaticResource("CellSeparateLine");
			_forSearch.Children.Add(separator);

			// Header row
			var headerGrid = new Grid();
			Grid.SetRow(headerGrid, 3);
			headerGrid.Style = (Style)FindStaticResource("Grid_Header");
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

			var symbolHeader = new Label();
			Grid.SetColumn(symbolHeader, 0);
			symbolHeader.HorizontalTextAlignment = TextAlignment.Start;
			symbolHeader.Style = (Style)FindStaticResource("Grid_Header_Label");
			symbolHeader.Text = "銘柄/コード/市場";
			symbolHeader.VerticalOptions = LayoutOptions.Center;
			headerGrid.Children.Add(symbolHeader);

			var industryHeader = new Label();
			Grid.SetColumn(industryHeader, 1);
			industryHeader.HorizontalTextAlignment = TextAlignment.Start;
			industryHeader.Style = (Style)FindStaticResource("Grid_Header_Label");
			industryHeader.Text = "業種";
			industryHeader.VerticalOptions = LayoutOptions.Center;
			headerGrid.Children.Add(industryHeader);

			var keywordHeader = new Label();
			Grid.SetColumn(keywordHeader, 2);
			keywordHeader.HorizontalTextAlignment = TextAlignment.Start;
			keywordHeader.Style = (Style)FindStaticResource("Grid_Header_Label");
			keywordHeader.Text = "キーワード";
			keywordHeader.VerticalOptions = LayoutOptions.Center;
			headerGrid.Children.Add(keywordHeader);

			_forSearch.Children.Add(headerGrid);

			// Result lists
			var listGrid = new Grid();
			Grid.SetRow(listGrid, 4);
			listGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("NothingVisible", converter: (IValueConverter)FindStaticResource("inverter")));
			listGrid.VerticalOptions = LayoutOptions.FillAndExpand;

			list = new ListView(ListViewCachingStrategy.RecycleElement);
			list.SetBinding(VisualElement.IsVisibleProperty, new Binding("Selectable", converter: (IValueConverter)FindStaticResource("inverter")));
			list.ItemSelected += ItemSelected;
			list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ResultList"));
			list.RowHeight = 60;
			list.VerticalOptions = LayoutOptions.FillAndExpand;
			list.ItemTemplate = new DataTemplate(LoadListItemTemplate);
			listGrid.Children.Add(list);

			selectableList = new ListView(ListViewCachingStrategy.RecycleElement);
			selectableList.SetBinding(VisualElement.IsVisibleProperty, new Binding("Selectable"));
			selectableList.ItemSelected += ItemSelected;
			selectableList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ResultList"));
			selectableList.RowHeight = 60;
			selectableList.VerticalOptions = LayoutOptions.FillAndExpand;
			selectableList.ItemTemplate = new DataTemplate(LoadSelectableListItemTemplate);
			listGrid.Children.Add(selectableList);

			_forSearch.Children.Add(listGrid);

			// Hint shown before searching
			_defaultLabel = new Label();
			Grid.SetRow(_defaultLabel, 4);
			_defaultLabel.Margin = new Thickness(50d, 0d);
			_defaultLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
			_defaultLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			_defaultLabel.Style = (Style)FindStaticResource("LLabel");
			_defaultLabel.Text = "銘柄名・コード・キーワードを2文字以上入力し検索してください";
			_defaultLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
			_defaultLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
			_forSearch.Children.Add(_defaultLabel);

			_nothingView = new NothingDataView();
			Grid.SetRow(_nothingView, 4);
			_nothingView.Margin = new Thickness(0d);
			_nothingView.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
			_nothingView.SetBinding(VisualElement.IsVisibleProperty, new Binding("NothingVisible"));
			_nothingView.VerticalOptions = LayoutOptions.FillAndExpand;
			_forSearch.Children.Add(_nothingView);

			var loadingView = new LoadingDataView();
			Grid.SetRow(loadingView, 4);
			loadingView.SetBinding(BindableObject.BindingContextProperty, new Binding("LoadingVM"));
			_forSearch.Children.Add(loadingView);

			SetValue(ContentView.ContentProperty, _forSearch);
		}
    }
}
