/*
 * Builds the trade history page in code: styles, a search box bound to SearchWord and SearchCmd,
 * the result counts, and a list that shares its row with the no-data and loading views, all inside
 * a login container.
 */
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;
using ElnoRex.Controls;
using ElnoRex.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElnoRex.Views
{
	public partial class TradeHistoryPageView: AppCommon.Views.TradeHistoryPageViewBase
	{
		private void InitializeComponent()
		{
			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("Str2FmtDecConv", new StringToFormattedDecimalConverter());
			resources.Add("SideColorConv", new SideColorConverter());
			resources.Add("FlagConv", new SecTFlagConverter { ExceptJp = true });

			var adjustLabelStyle = new Style(typeof(AdjustLabel));
			adjustLabelStyle.BasedOn = (Style)StaticResource("MLabel");
			adjustLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("NumFontName") });
			adjustLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
			adjustLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
			adjustLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			adjustLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
			resources.Add(adjustLabelStyle);

			var labelStyle = new Style(typeof(Label));
			labelStyle.BasedOn = (Style)StaticResource("MLabel");
			labelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("NumFontName") });
			labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
			labelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
			labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
			resources.Add(labelStyle);

			var titleLabelStyle = new Style(typeof(Label));
			titleLabelStyle.BasedOn = (Style)StaticResource("MLabel");
			titleLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("ContentMainColor") });
			titleLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
			titleLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			titleLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5, 5) });
			resources.Add("Title_Label", titleLabelStyle);

			var stackLayoutStyle = new Style(typeof(StackLayout));
			stackLayoutStyle.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });
			stackLayoutStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
			stackLayoutStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0) });
			resources.Add(stackLayoutStyle);

			// Search box
			var searchBack = new RoundRectView();
			searchBack.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryBgColor");
			searchBack.SetValue(RoundRectView.CornerRadiusProperty, 18f);
			searchBack.HorizontalOptions = LayoutOptions.FillAndExpand;
			searchBack.SetDynamicResource(RoundRectView.StrokeColorProperty, "EntryBgColor");
			searchBack.SetValue(RoundRectView.StrokeWidthProperty, 0f);

			_input = new Entry();
			_input.Margin = new Thickness(10, 0);
			_input.SetBinding(Entry.FontSizeProperty, new Binding(".", source: StaticResource("MFont")));
			_input.Placeholder = "銘柄名・コード";
			_input.SetDynamicResource(Entry.PlaceholderColorProperty, "PlaceHolderColor");
			_input.SetBinding(Entry.TextProperty, new Binding("SearchWord"));
			_input.SetDynamicResource(Entry.TextColorProperty, "TextColor3");
			_input.VerticalOptions = LayoutOptions.CenterAndExpand;

			search = new RButton();
			Grid.SetRow(search, 0);
			Grid.SetColumn(search, 1);
			search.SetDynamicResource(RButton.BackColorProperty, "AccentOffColor");
			search.SetBinding(RButton.CommandProperty, new Binding("SearchCmd"));
			search.SetValue(RButton.CornerRadiusProperty, 18d);
			search.SetValue(RButton.ImageSourceProperty, ImageSource.FromFile("search.png"));
			search.SetDynamicResource(RButton.TextColorProperty, "ContentMainColor");

			var searchGrid = new Grid
			{
				Margin = new Thickness(0),
				ColumnSpacing = 5,
				VerticalOptions = LayoutOptions.Center,
			};
			Grid.SetRow(searchGrid, 0);
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
			searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });
			searchGrid.Children.Add(searchBack);
			searchGrid.Children.Add(_input);
			searchGrid.Children.Add(search);

			var searchArea = new Grid
			{
				Margin = new Thickness(1),
				Padding = new Thickness(15, 5),
				RowSpacing = 5,
			};
			Grid.SetRow(searchArea, 0);
			searchArea.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
			searchArea.Children.Add(searchGrid);

			// Result count
			var overLabel = new Label();
			Grid.SetRow(overLabel, 1);
			overLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOverSub.Value"));
			overLabel.SetBinding(Label.TextProperty, new Binding("Take", stringFormat: "検索結果が{0}件を超えているため、すべてを表示できません。"));

			var countLabel = new Label();
			Grid.SetRow(countLabel, 2);
			countLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
			countLabel.SetBinding(Label.TextProperty, new Binding("ResultCountSub.Value", stringFormat: "検索結果 {0} 件"));

			var countArea = new Grid
			{
				Margin = new Thickness(1),
				Padding = new Thickness(15, 5),
				RowSpacing = 0,
			};
			Grid.SetRow(countArea, 1);
			countArea.SetDynamicResource(VisualElement.BackgroundColorProperty, "ContentBgColor");
			countArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			countArea.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			countArea.Children.Add(overLabel);
			countArea.Children.Add(countLabel);

			// Result list
			_list = new ListView(ListViewCachingStrategy.RecycleElement);
			Grid.SetRow(_list, 2);
			_list.SetBinding(VisualElement.IsVisibleProperty, new Binding("NothingVisSub.Value", converter: (IValueConverter)StaticResource("inverter")));
			_list.ItemSelected += ItemSelected;
			_list.SetBinding(ListView.ItemsSourceProperty, new Binding("ResultList"));
			_list.RowHeight = 400;
			_list.VerticalOptions = LayoutOptions.FillAndExpand;
			_list.ItemTemplate = (DataTemplate)LoadDataTemplate();

			var nothingView = new NothingDataView();
			Grid.SetRow(nothingView, 2);
			nothingView.SetBinding(VisualElement.IsVisibleProperty, new Binding("NothingVisSub.Value"));

			var loadingView = new LoadingDataView();
			Grid.SetRow(loadingView, 2);
			loadingView.SetBinding(BindableObject.BindingContextProperty, new Binding("LoadingVM"));

			var mainGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			mainGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "NavBarBgColor");
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.Children.Add(searchArea);
			mainGrid.Children.Add(countArea);
			mainGrid.Children.Add(_list);
			mainGrid.Children.Add(nothingView);
			mainGrid.Children.Add(loadingView);

			var loginContainer = new NeedLoginContView();
			loginContainer.MainContent = mainGrid;
			loginContainer.Cover = new NeedLoginView();

			Content = loginContainer;
		}

		/// <summary>
		/// Looks in this page's dictionary first, then the app-wide one; a key missing from both
		/// makes the indexer throw.
		/// </summary>
		private object StaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
