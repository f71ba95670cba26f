/*
 * Builds in code the visual tree for one ranking row of Ranking601View. An outer grid has a
 * 100-unit content row and a 1-unit separator row, and a tap handler is attached to it. Inside, a
 * four-column row grid holds the rank, a vertical divider, a stacked data column and a chart view.
 * Each resource is found through StaticResource, and text and colours are bound to string keys of
 * the KV indexer on the row's binding context, several through converters taken from resources.
 */
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking{
	public partial class Ranking601View : RankingViewBase{
		/// <summary>
		/// Walks from this view up the Parent chain and returns the value from the first
		/// VisualElement whose Resources hold the key, so the nearest ancestor wins. If no ancestor
		/// has it, the application-level dictionary is indexed instead. During template building,
		/// Parent may still be null, so only this view and the application are searched.
		/// </summary>
		object StaticResource( string key ){
			for( Element element = this; element != null; element = element.Parent ){
				if( element is VisualElement visual && visual.Resources.TryGetValue( key, out var value ) ){
					return value;
				}
			}
			return Application.Current.Resources[ key ];
		}

		/// <summary>
		/// Builds a new, unshared tree on each call, so each row gets its own labels, bindings and
		/// gesture recognizer.
		/// </summary>
		object LoadDataTemplate(){
			var grid = new Grid(){
				StyleId            = "_grid",
				VerticalOptions    = LayoutOptions.FillAndExpand,
				Margin             = new Thickness(0),
				Padding            = new Thickness(0),
				RowSpacing         = 0,
				RowDefinitions     = {
					new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("100") },
					new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1")   },
				},
			};
			// Attached to the outer grid so a tap anywhere in the row, including the separator
			// row, raises TapGestureRecognizer_Tapped.
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
			grid.GestureRecognizers.Add( tapGestureRecognizer );

			var numberColumn = new ColumnDefinition();
			// Path "." binds the width to the resource object itself, so the resource must hold a
			// value usable as a GridLength for this column.
			numberColumn.SetBinding( ColumnDefinition.WidthProperty, new Binding( ".", source: StaticResource( "RankingNumberWidth" ) ) );
			var rowGrid = new Grid(){
				Style             = (Style)StaticResource( "Ranking_DataRowGrid" ),
				ColumnDefinitions = {
					numberColumn,
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1")         },
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")        },
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")        },
				},
			};

			//No
			var rankLabel = new Label(){
				FontFamily              = (string)StaticResource( "NumFontName" ),
				HorizontalOptions       = LayoutOptions.Center,
				HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
				Style                   = (Style)StaticResource( "LLabel" ),
				VerticalOptions         = LayoutOptions.Center,
				VerticalTextAlignment   = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// "KV.[Rank]" reads the binding context's KV property, then indexes it with the string
			// key "Rank". The other KV bindings below follow the same pattern.
			rankLabel.SetBinding( Label.TextProperty, new Binding( "KV.[Rank]" ) );
			// A dynamic resource, unlike the values read once through StaticResource, so the
			// colour follows later replacement of "ContentMainColor".
			rankLabel.SetDynamicResource( Label.TextColorProperty, "ContentMainColor" );
			rowGrid.Children.Add( rankLabel, 0, 0 );

			//Split
			var splitView = new SeparaterView(){
				Margin              = new Thickness( 0, 4 ),
				VerticalOptions     = LayoutOptions.Fill,
				WidthRequest        = 1,
			};
			splitView.SetDynamicResource( VisualElement.BackgroundColorProperty, "SeparateLineColor" );
			// Made vertical to match its 1-unit WidthRequest and the 1-unit column 1 it sits in.
			splitView.SetValue( SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical );
			rowGrid.Children.Add( splitView, 1, 0 );

			//Data
			var dataGrid = new Grid(){
				RowDefinitions    = {
					new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") },
					new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")   },
					new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")   },
					new RowDefinition(){ Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("1*")   },
				},
			};

			//Code
			var codeLabel = new Label(){
				Style                 = (Style)StaticResource( "Grid_Data_SymbolCode" ),
				VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End" ),
			};
			codeLabel.SetBinding( Label.TextProperty, new Binding( "KV.[SymbolCode]" ) );
			//Market
			var marketLabel = new Label(){
				LineBreakMode         = LineBreakMode.TailTruncation,
				Style                 = (Style)StaticResource( "Grid_Data_Exchange" ),
				VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End" ),
			};
			marketLabel.SetBinding( Label.TextProperty, new Binding( "KV.[ExchangeDivision]" ) );
			// Code and exchange share the auto-height first row. The three star rows split what
			// remains equally. For example, a 100-tall data grid whose first row measures 28 (20
			// of text plus the 4 top and bottom margin) leaves 24 for each of the name, value and
			// price rows.
			dataGrid.Children.Add( new StackLayout(){
				Margin        = new Thickness( 0, 4 ),
				Orientation   = StackOrientation.Horizontal,
				Children      = { codeLabel, marketLabel },
			}, 0, 0 );

			//Symbol
			var symbolLabel = new Label(){
				HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
				LineBreakMode           = LineBreakMode.TailTruncation,
				Style                   = (Style)StaticResource( "Grid_Data_SymbolName" ),
				VerticalOptions         = LayoutOptions.Center,
			};
			symbolLabel.SetBinding( Label.TextProperty, new Binding( "KV.[Name]" ) );
			dataGrid.Children.Add( symbolLabel, 0, 1 );

			//Data
			var valueGrid = new Grid(){
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions   = LayoutOptions.Center,
				ColumnDefinitions = {
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*" )   },
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
				},
			};
			var valueLabel = new AdjustLabel(){
				HorizontalOptions             = LayoutOptions.Start,
				Style                         = (Style)StaticResource( "Ranking_Data_ValueXL" ),
				VerticalOptions               = LayoutOptions.End,
				VerticalTextAlignment         = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// Both text and colour come from the same "v1" entry. The text passes through
			// RankingConv with the outer row grid as its parameter, and the colour passes through
			// PMColorConv.
			valueLabel.SetBinding( Label.TextProperty, new Binding( "KV.[v1]", converter: (IValueConverter)StaticResource( "RankingConv" ), converterParameter: grid ) );
			valueLabel.SetBinding( Label.TextColorProperty, new Binding( "KV.[v1]", converter: (IValueConverter)StaticResource( "PMColorConv" ) ) );
			valueGrid.Children.Add( valueLabel, 0, 0 );
			var unitLabel = new Label(){
				Margin                        = new Thickness( 0, 4 ),
				Style                         = (Style)StaticResource( "Ranking_Data_Unit" ),
				VerticalOptions               = LayoutOptions.End,
				VerticalTextAlignment         = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// The unit's font size is bound to the "SFont" resource object, so it overrides any
			// size set by the "Ranking_Data_Unit" style.
			unitLabel.SetBinding( Label.FontSizeProperty, new Binding( ".", source: StaticResource( "SFont" ) ) );
			unitLabel.SetBinding( Label.TextProperty, new Binding( "KV.[Unit]" ) );
			valueGrid.Children.Add( unitLabel, 1, 0 );
			dataGrid.Children.Add( valueGrid, 0, 2 );

			//PriceChange
			var priceGrid = new Grid(){
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions   = LayoutOptions.Center,
				ColumnDefinitions = {
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*" )   },
					new ColumnDefinition(){ Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") },
				},
			};
			var priceLabel = new AdjustLabel(){
				HorizontalOptions             = LayoutOptions.Start,
				Style                         = (Style)StaticResource( "Grid_Data_Price" ),
				VerticalOptions               = LayoutOptions.End,
				VerticalTextAlignment         = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// The price text is converted by PriceConv and, like the ranked value, receives the
			// outer row grid as the converter parameter.
			priceLabel.SetBinding( Label.TextProperty, new Binding( "KV.[Price]", converter: (IValueConverter)StaticResource( "PriceConv" ), converterParameter: grid ) );
			priceGrid.Children.Add( priceLabel, 0, 0 );
			var changeLabel = new AdjustLabel(){
				HorizontalOptions             = LayoutOptions.Start,
				Style                         = (Style)StaticResource( "Grid_Data_ChangeVal" ),
				VerticalOptions               = LayoutOptions.End,
				VerticalTextAlignment         = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
			};
			// The change uses PriceConvSigned for its text and PMColorConvd for its colour, both
			// reading "ChangedPrice".
			changeLabel.SetBinding( Label.TextProperty, new Binding( "KV.[ChangedPrice]", converter: (IValueConverter)StaticResource( "PriceConvSigned" ), converterParameter: grid ) );
			changeLabel.SetBinding( Label.TextColorProperty, new Binding( "KV.[ChangedPrice]", converter: (IValueConverter)StaticResource( "PMColorConvd" ) ) );
			priceGrid.Children.Add( changeLabel, 1, 0 );
			dataGrid.Children.Add( priceGrid, 0, 3 );

			// The data column takes column 2, the first of the two equal star columns; the chart
			// view goes in column 3.
			rowGrid.Children.Add( dataGrid, 2, 0 );

			//Chart
			rowGrid.Children.Add( new KVOwnerChartView(){ InputTransparent = true }, 3, 0 );

			// The row content fills the 100-unit row 0, and the horizontal separator fills the
			// 1-unit row 1.
			grid.Children.Add( rowGrid, 0, 0 );
			// This colour is read once and cast to Color, so unlike the dynamic colours above it
			// does not follow later changes to "SeparateLineColor".
			grid.Children.Add( new SeparaterView(){
				BackgroundColor = (Color)StaticResource( "SeparateLineColor" )
			}, 0, 1 );
			// Returns the outer grid as object. Its bindings resolve once a binding context with a
			// KV indexer is assigned to it.
			return grid;
		}
	}
}
