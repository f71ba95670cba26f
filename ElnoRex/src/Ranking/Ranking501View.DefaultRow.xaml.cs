/*
 * Builds, in code rather than XAML, the visual template for one row of a ranking list. The
 * template's factory creates a fresh view tree for each row: a two-row root grid holding a content
 * grid and a bottom separator. The content grid lays out the rank, a vertical separator, an info
 * panel (codes, name, value, price) and a chart across four columns. Text values bind to indexer
 * paths under KV on the row's binding context, and resources are looked up on this view first,
 * then on the application. A tap anywhere on the row goes to the view's
 * TapGestureRecognizer_Tapped handler.
 */
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
	/// <summary>
	/// ランキング501;
	/// </summary>
	public partial class Ranking501View : RankingViewBase
	{
		/// <summary>
		/// The factory delegate runs once for each row the list realizes, so every row gets its own
		/// controls and its own gesture recognizer.
		/// </summary>
		protected DataTemplate LoadDataTemplate()
		{
			return new DataTemplate( CreateRowView ) ;
		}

		/// <summary>
		/// Returns this view's resource when present. Otherwise it reads the application
		/// dictionary, whose indexer raises an exception for a key found in neither place instead
		/// of returning null.
		/// </summary>
		object StaticRes( string key )
		{
			object value ;
			if( this.Resources != null && this.Resources.TryGetValue( key, out value ) )
				return value ;
			return Application.Current.Resources[ key ] ;
		}

		View CreateRowView()
		{
			// One content row of 100 absolute units over a 1-unit separator row, with zero
			// spacing, so each row occupies 101 units.
			var root = new Grid() { RowDefinitions = { new RowDefinition() { Height = new GridLength( 100, GridUnitType.Absolute ) }
				, new RowDefinition() { Height = new GridLength( 1, GridUnitType.Absolute ) } }
				, RowSpacing = 0
				, VerticalOptions = LayoutOptions.FillAndExpand
				, Margin = new Thickness( 0d )
				, Padding = new Thickness( 0d )
			};
			// The recognizer sits on the root, so taps on any child reach the handler unless that
			// child is hit-test visible and consumes them.
			var tap = new TapGestureRecognizer() ;
			tap.Tapped += this.TapGestureRecognizer_Tapped ;
			root.GestureRecognizers.Add( tap ) ;

			var numberColumn = new ColumnDefinition() ;
			// The width binds to the resource object itself (path "."), so the rank column takes
			// the resource's value as its width.
			numberColumn.SetBinding( ColumnDefinition.WidthProperty, new Binding( ".", source: StaticRes( "RankingNumberWidth" ) ) ) ;
			// Column 1 is the 1-unit separator. The info panel and chart share the remaining width
			// equally as 1* each, e.g. 300 units left gives 150 apiece.
			var cv = new Grid()
			{
				Style = (Style)StaticRes( "Ranking_DataRowGrid" )
				,
				ColumnDefinitions = { numberColumn,
					new ColumnDefinition() { Width = new GridLength( 1, GridUnitType.Absolute ) },
					new ColumnDefinition() { Width = new GridLength( 1, GridUnitType.Star ) },
					new ColumnDefinition() { Width = new GridLength( 1, GridUnitType.Star ) }  }
			} ;

			var rank = new Label() { Style = (Style)StaticRes( "LLabel" )
					, VerticalOptions = LayoutOptions.Center
					, VerticalTextAlignment = TextAlignment.Center
					, HorizontalOptions = LayoutOptions.Center
					, HorizontalTextAlignment = TextAlignment.Center
					, FontFamily = (string)StaticRes( "NumFontName" )
			} ;
			// Indexer path: the KV property of the row's context, indexed by "Rank".
			rank.SetBinding( Label.TextProperty, "KV.[Rank]" ) ;
			// A dynamic resource keeps the colour tracking later resource changes, unlike
			// StaticRes values, which are read once when the row is built.
			rank.SetDynamicResource( Label.TextColorProperty, "ContentMainColor" ) ;
			cv.Children.Add( rank ) ;
			Grid.SetColumn( rank, 0 ) ;

			var cvh = new SeparaterView()
			{
				Direction = SeparaterView.LineDirection.Vertical
				, VerticalOptions = LayoutOptions.Fill
				, WidthRequest = 1
				, Margin = new Thickness( 0d, 4d )
			};
			cvh.SetDynamicResource( VisualElement.BackgroundColorProperty, "SeparateLineColor" ) ;
			cv.Children.Add( cvh ) ;
			Grid.SetColumn( cvh, 1 ) ;

			// An auto-height row for the code line, then three equal star rows for the name, value
			// and price lines.
			var info = new Grid()
			{
				RowDefinitions = { new RowDefinition() { Height = GridLength.Auto },
					new RowDefinition() { Height = new GridLength( 1, GridUnitType.Star ) },
					new RowDefinition() { Height = new GridLength( 1, GridUnitType.Star ) },
					new RowDefinition() { Height = new GridLength( 1, GridUnitType.Star ) } }
			} ;

			var symbolCode = new Label() { Style = (Style)StaticRes( "Grid_Data_SymbolCode" )
				, VerticalTextAlignment = TextAlignment.End
			} ;
			symbolCode.SetBinding( Label.TextProperty, "KV.[SymbolCode]" ) ;
			var exchange = new Label() {
				Style = (Style)StaticRes( "Grid_Data_Exchange" )
				, VerticalTextAlignment = TextAlignment.End
				, LineBreakMode = LineBreakMode.TailTruncation
			} ;
			exchange.SetBinding( Label.TextProperty, "KV.[ExchangeDivision]" ) ;
			var codeStack = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal
				,
				Margin = new Thickness( 0, 4 )
				,
				Children = { symbolCode, exchange }
			} ;
			info.Children.Add( codeStack ) ;
			Grid.SetRow( codeStack, 0 ) ;

			var name = new Label() {
				Style = (Style)StaticRes( "Grid_Data_SymbolName" )
				, LineBreakMode = LineBreakMode.TailTruncation
				, HorizontalTextAlignment = TextAlignment.Start
				, VerticalOptions = LayoutOptions.Center
			} ;
			name.SetBinding( Label.TextProperty, "KV.[Name]" ) ;
			info.Children.Add( name ) ;
			Grid.SetRow( name, 1 ) ;
			Grid.SetColumn( name, 0 ) ;

			var valueGrid = new Grid()
			{
				VerticalOptions = LayoutOptions.Center
				,
				HorizontalOptions = LayoutOptions.Start
				,
				ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star ) },
					new ColumnDefinition() { Width = GridLength.Auto } }
			} ;
			var value = new AdjustLabel() {
				Style = (Style)StaticRes( "Ranking_Data_ValueXL" )
				, VerticalOptions = LayoutOptions.End
				, VerticalTextAlignment = TextAlignment.Center
			} ;
			// The converter receives the row's root grid as its parameter.
			value.SetBinding( Label.TextProperty, new Binding( "KV.[v1]", converter: (IValueConverter)StaticRes( "RankingConv" )
				, converterParameter: root ) ) ;
			value.SetDynamicResource( Label.TextColorProperty, "TextColor1" ) ;
			valueGrid.Children.Add( value ) ;
			var unit = new Label() { Style = (Style)StaticRes( "Ranking_Data_Unit" )
				, VerticalOptions = LayoutOptions.End
				, VerticalTextAlignment = TextAlignment.Center
			} ;
			unit.SetBinding( Label.TextProperty, "KV.[Unit]" ) ;
			// The unit's font size comes from the SFont resource through the same self-binding
			// used for the column width.
			unit.SetBinding( Label.FontSizeProperty, new Binding( ".", source: StaticRes( "SFont" ) ) ) ;
			valueGrid.Children.Add( unit ) ;
			Grid.SetColumn( unit, 1 ) ;
			info.Children.Add( valueGrid ) ;
			Grid.SetRow( valueGrid, 2 ) ;

			var priceGrid = new Grid()
			{
				VerticalOptions = LayoutOptions.Center
				,
				HorizontalOptions = LayoutOptions.Start
				,
				ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition() { Width = GridLength.Auto } }
			} ;
			var price = new AdjustLabel() {
				Style = (Style)StaticRes( "Grid_Data_Price" )
				, HorizontalOptions = LayoutOptions.Start
				, VerticalOptions = LayoutOptions.End
				, VerticalTextAlignment = TextAlignment.Center
			} ;
			price.SetBinding( Label.TextProperty, new Binding( "KV.[Price]", converter: (IValueConverter)StaticRes( "PriceConv" )
				, converterParameter: root ) ) ;
			price.SetDynamicResource( Label.TextColorProperty, "TextColor1" ) ;
			priceGrid.Children.Add( price ) ;
			var changed = new AdjustLabel() { Style = (Style)StaticRes( "Grid_Data_ChangeVal" )
				, HorizontalOptions = LayoutOptions.Start
				, VerticalOptions = LayoutOptions.End
				, VerticalTextAlignment = TextAlignment.Center
			} ;
			// Text and colour both derive from ChangedPrice, the colour through a separate
			// converter.
			changed.SetBinding( Label.TextProperty, new Binding( "KV.[ChangedPrice]", converter: (IValueConverter)StaticRes( "PriceConvSigned" )
				, converterParameter: root ) ) ;
			changed.SetBinding( Label.TextColorProperty, new Binding( "KV.[ChangedPrice]", converter: (IValueConverter)StaticRes( "PMColorConvd" ) ) ) ;
			priceGrid.Children.Add( changed ) ;
			Grid.SetColumn( changed, 1 ) ;
			info.Children.Add( priceGrid ) ;
			Grid.SetRow( priceGrid, 3 ) ;

			cv.Children.Add( info ) ;
			Grid.SetRow( info, 0 ) ;
			Grid.SetColumn( info, 2 ) ;

			// Input-transparent, so taps on the chart fall through to the root's recognizer.
			var chart = new KVOwnerChartView() { InputTransparent = true } ;
			cv.Children.Add( chart ) ;
			Grid.SetColumn( chart, 3 ) ;

			root.Children.Add( cv ) ;
			Grid.SetRow( cv, 0 );

			// Its colour is read once through StaticRes, so unlike the vertical separator it does
			// not follow later changes to SeparateLineColor.
			var bottomLine = new SeparaterView()
			{
				BackgroundColor = (Color)StaticRes( "SeparateLineColor" )
			};
			root.Children.Add( bottomLine ) ;
			Grid.SetRow( bottomLine, 1 ) ;
			return root ;
		}
	}
}
