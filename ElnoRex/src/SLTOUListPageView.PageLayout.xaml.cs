/*
 * Builds the list page in code: a tappable header whose right part is a SwitchView of two header
 * grids, and the recycled row list with a no-data view over it. All of it is wrapped in a login
 * cover.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

using Xamarin.Forms;

using MELSALIN.Common;

using AppCommon;
using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Views;

namespace ElnoRex.Views
{
	public partial class SLTOUListPageView : SLTOUListPageViewBase
	{

		/// <summary>
		/// Reads from the application-wide dictionary, not from the page's own Resources.
		/// </summary>
		private static object FindAppResource( string key )
		{
			return Application.Current.Resources[key];
		}

		private static Label CreateHeaderLabel( string text )
		{
			return new Label
			{
				Style = (Style)FindAppResource( "Grid_Header_Label" ),
				Text = text,
			};
		}

		/// <summary>
		/// itemTemplate is patched into parentValues[0] after creation, because the loader needs
		/// the final template instance, which only exists once its LoadDataTemplate delegate is
		/// wrapped.
		/// </summary>
		private void InitializeComponent()
		{
			// Resources
			var rowHeight = new OnPlatform<int>
			{
				Android = 84,
				WinPhone = 84,
				iOS = 84,
			};

			var priceStyle = new Style( typeof( Label ) )
			{
				BasedOn = (Style)FindAppResource( "LabelNum" ),
			};
			priceStyle.Setters.Add( new Setter
			{
				Property = Label.FontSizeProperty,
				Value = FindAppResource( "LLFont" ),
			} );

			Resources = new ResourceDictionary();
			Resources.Add( "PMColorConv", new PlusMinusColorConverter() );
			Resources.Add( "Str2FmtDecConv", new StringToFormattedDecimalConverter() );
			Resources.Add( "Str2FmtDtConv", new StringToFormattedDateTimeConverter() );
			Resources.Add( "OrdPriceConv", new OrdPriceConverter() );
			Resources.Add( "StateBgColorConv", new ElnoRex.Converters.SLTOUStateBgColorConverter() );
			Resources.Add( "StateTxtColorConv", new ElnoRex.Converters.SLTOUStateTxtColorConverter() );
			Resources.Add( "bToStateTxtColorConv", new ElnoRex.Converters.BoolStrToColorConverter
			{
				FalseColor = "ContentBgColor",
				TrueColor = "#ffffff",
			} );
			Resources.Add( "bToTxtColorConv", new ElnoRex.Converters.BoolStrToColorConverter
			{
				FalseColor = "TextColor4",
				TrueColor = "TextColor2",
			} );
			Resources.Add( "bToBgColorConv", new ElnoRex.Converters.BoolStrToColorConverter
			{
				FalseColor = "FinishBgColor",
				TrueColor = "#00000000",
			} );
			Resources.Add( "boolConv", new BoolStrToBoolConverter() );
			Resources.Add( "SLTOUList_RowHeight", rowHeight );
			Resources.Add( "SLTOUList_Price", priceStyle );

			BackgroundColor = (Color)FindAppResource( "ContentBgColor" );

			var loginContent = new NeedLoginContView();

			var mainGrid = new Grid();
			mainGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
			mainGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Star } );

			// Header
			_header = new Grid
			{
				Style = (Style)FindAppResource( "Grid_Header" ),
			};
			Grid.SetRow( _header, 0 );
			_header.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 3, GridUnitType.Star ) } );
			_header.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 2, GridUnitType.Star ) } );
			_header.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 2, GridUnitType.Star ) } );
			_header.RowDefinitions.Add( new RowDefinition { Height = GridLength.Star } );
			_header.RowDefinitions.Add( new RowDefinition { Height = GridLength.Star } );

			var headerTap = new TapGestureRecognizer();
			headerTap.Tapped += HeaderTapped;
			_header.GestureRecognizers.Add( headerTap );

			var stateLabel = CreateHeaderLabel( "状況/銘柄/コード" );
			stateLabel.HorizontalTextAlignment = TextAlignment.Start;
			stateLabel.VerticalTextAlignment = TextAlignment.Center;
			Grid.SetRow( stateLabel, 0 );
			Grid.SetColumn( stateLabel, 0 );
			_header.Children.Add( stateLabel );

			var accountLabel = CreateHeaderLabel( "口座" );
			accountLabel.HorizontalTextAlignment = TextAlignment.Start;
			accountLabel.VerticalTextAlignment = TextAlignment.Center;
			Grid.SetRow( accountLabel, 1 );
			Grid.SetColumn( accountLabel, 0 );
			_header.Children.Add( accountLabel );

			_svHeader = new SwitchView();
			Grid.SetRowSpan( _svHeader, 2 );
			Grid.SetColumn( _svHeader, 1 );
			Grid.SetColumnSpan( _svHeader, 2 );

			_header1 = new Grid
			{
				InputTransparent = true,
			};
			_header1.SetDynamicResource( VisualElement.BackgroundColorProperty, "HeaderBgColor" );

			var quantityLabel = CreateHeaderLabel( "数量" );
			quantityLabel.Margin = new Thickness( 0, 0, 10, 0 );
			quantityLabel.HorizontalOptions = LayoutOptions.End;
			Grid.SetRow( quantityLabel, 0 );
			Grid.SetColumn( quantityLabel, 0 );
			_header1.Children.Add( quantityLabel );

			var dateLabel = CreateHeaderLabel( "買取日" );
			dateLabel.Margin = new Thickness( 0, 0, 10, 0 );
			dateLabel.HorizontalOptions = LayoutOptions.End;
			Grid.SetRow( dateLabel, 1 );
			Grid.SetColumn( dateLabel, 0 );
			_header1.Children.Add( dateLabel );

			var unitPriceLabel = CreateHeaderLabel( "買取単価" );
			unitPriceLabel.Margin = new Thickness( 0, 0, 30, 0 );
			unitPriceLabel.HorizontalOptions = LayoutOptions.End;
			Grid.SetRow( unitPriceLabel, 0 );
			Grid.SetColumn( unitPriceLabel, 1 );
			_header1.Children.Add( unitPriceLabel );

			var amountLabel = CreateHeaderLabel( "買取代金" );
			amountLabel.Margin = new Thickness( 0, 0, 30, 0 );
			amountLabel.HorizontalOptions = LayoutOptions.End;
			Grid.SetRow( amountLabel, 1 );
			Grid.SetColumn( amountLabel, 1 );
			_header1.Children.Add( amountLabel );

			_svHeader.Children.Add( _header1 );

			_header2 = new Grid
			{
				InputTransparent = true,
			};
			Grid.SetColumnSpan( _header2, 2 );
			_header2.SetDynamicResource( VisualElement.BackgroundColorProperty, "HeaderBgColor" );

			var updateDateLabel = CreateHeaderLabel( "更新日" );
			updateDateLabel.Margin = new Thickness( 10 );
			updateDateLabel.HorizontalOptions = LayoutOptions.Start;
			updateDateLabel.VerticalOptions = LayoutOptions.Center;
			Grid.SetRow( updateDateLabel, 0 );
			Grid.SetRowSpan( updateDateLabel, 2 );
			Grid.SetColumn( updateDateLabel, 0 );
			Grid.SetColumnSpan( updateDateLabel, 2 );
			_header2.Children.Add( updateDateLabel );

			_svHeader.Children.Add( _header2 );

			_header.Children.Add( _svHeader );

			var arrow = new TintedImage
			{
				Margin = new Thickness( 0, 0, 5, 0 ),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 15,
				Source = "arrow_next.png",
			};
			Grid.SetRow( arrow, 0 );
			Grid.SetRowSpan( arrow, 2 );
			Grid.SetColumn( arrow, 2 );
			arrow.SetDynamicResource( TintedImage.TintColorProperty, "HeaderTxtColor" );
			_header.Children.Add( arrow );

			mainGrid.Children.Add( _header );

			// List
			_list = new CellSwitchListView( ListViewCachingStrategy.RecycleElement );
			Grid.SetRow( _list, 1 );
			_list.ItemSelected += ItemSelected;
			_list.SetBinding( ListView.ItemsSourceProperty, "ResultList" );
			_list.SetBinding( ListView.RowHeightProperty, new Binding( ".", source: rowHeight ) );

			var itemTemplate = new DataTemplate();
			var itemTemplateLoader = new ListRowTemplate
			{
				parentValues = new object[] { itemTemplate, _list, mainGrid, loginContent, this },
				root = this,
			};
			itemTemplate = new DataTemplate( itemTemplateLoader.LoadDataTemplate );
			itemTemplateLoader.parentValues[0] = itemTemplate;
			_list.ItemTemplate = itemTemplate;

			mainGrid.Children.Add( _list );

			var nothingView = new NothingDataView();
			Grid.SetRow( nothingView, 1 );
			nothingView.SetBinding( VisualElement.IsVisibleProperty, "NothingVisSub.Value" );
			mainGrid.Children.Add( nothingView );

			loginContent.MainContent = mainGrid;
			loginContent.Cover = new ElnoRex.Controls.NeedLoginView();

			SetValue( ContentView.ContentProperty, loginContent );
		}
	}
}
