/*
 * Builds in code the row template for a ranking list: a ViewCell wrapping a two-row grid, with a
 * 64-unit data row over a 1-unit bottom line. The data row is a five-column grid holding rank, a
 * vertical separator, a symbol cell, a current-price cell, and a value with its unit. Labels bind
 * to entries of the row binding context's KV indexer. Styles, converters and sizes come from
 * FindResource, and a tap anywhere on the row raises TapGestureRecognizer_Tapped.
 */
using AppCommon.Controls;
using Xamarin.Forms;

namespace ElnoRex.Views.Ranking
{
    public partial class Ranking701View : RankingViewBase
    {
        /// <summary>
        /// Each call builds a new control tree and a new tap recognizer, returned as a ViewCell
        /// typed as object.
        /// </summary>
        private object LoadDataTemplate()
        {
            var _grid = new Grid
            {
                StyleId = "_grid",
                Margin = new Thickness( 0.0 ),
                Padding = new Thickness( 0.0 ),
                RowSpacing = 0.0,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // The fixed heights make every row 65 units tall, with RowSpacing zeroed so no gap
            // appears between the data and the line.
            _grid.RowDefinitions.Add( new RowDefinition{ Height = new GridLength( 64 ) } );
            _grid.RowDefinitions.Add( new RowDefinition{ Height = new GridLength( 1 ) } );

            // The recognizer sits on the outer grid, so a tap on any child, including the bottom
            // line, reaches TapGestureRecognizer_Tapped.
            var tap = new TapGestureRecognizer();
            tap.Tapped += TapGestureRecognizer_Tapped;
            _grid.GestureRecognizers.Add( tap );

            var vm = new Grid
            {
                Style = (Style)FindResource( "Ranking_DataRowGrid" ),
            };
            Grid.SetRow( vm, 0 );

            var mColumn = new ColumnDefinition();
            // Path "." binds the width to the resource object itself rather than to one of its
            // properties.
            mColumn.SetBinding( ColumnDefinition.WidthProperty, new Binding
            {
                Path = ".",
                Source = FindResource( "RankingNumberWidth" ),
            } );
            vm.ColumnDefinitions.Add( mColumn );
            // After the rank column and this 1-unit separator column, the three Star columns split
            // the rest equally. For example, with a 360-unit row and a 60-unit rank column, each
            // gets 99.67 before any spacing the style adds.
            vm.ColumnDefinitions.Add( new ColumnDefinition{ Width = new GridLength( 1 ) } );
            vm.ColumnDefinitions.Add( new ColumnDefinition{ Width = new GridLength( 1, GridUnitType.Star ) } );
            vm.ColumnDefinitions.Add( new ColumnDefinition{ Width = new GridLength( 1, GridUnitType.Star ) } );
            vm.ColumnDefinitions.Add( new ColumnDefinition{ Width = new GridLength( 1, GridUnitType.Star ) } );

            var rankLabel = new Label
            {
                FontFamily = (string)FindResource( "NumFontName" ),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindResource( "LLabel" ),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn( rankLabel, 0 );
            // "KV.[Rank]" reads the KV indexer with the key "Rank".
            rankLabel.SetBinding( Label.TextProperty, new Binding { Path = "KV.[Rank]" } );
            // As a dynamic resource, the colour follows later changes to ContentMainColor.
            rankLabel.SetDynamicResource( Label.TextColorProperty, "ContentMainColor" );
            vm.Children.Add( rankLabel );

            var separater = new SeparaterView
            {
                Margin = new Thickness( 0.0, 4.0 ),
                VerticalOptions = LayoutOptions.Fill,
            };
            Grid.SetColumn( separater, 1 );
            separater.SetDynamicResource( VisualElement.BackgroundColorProperty, "SeparateLineColor" );
            // The vertical margin of 4 shortens the line by 4 units at the top and bottom.
            separater.SetValue( SeparaterView.DirectionProperty, SeparaterView.LineDirection.Vertical );
            vm.Children.Add( separater );

            var symbolCell = new RankingSymbolCellView();
            Grid.SetRow( symbolCell, 0 );
            Grid.SetColumn( symbolCell, 2 );
            vm.Children.Add( symbolCell );

            var curPriceCell = new RankingCellCurPriceView();
            Grid.SetColumn( curPriceCell, 3 );
            vm.Children.Add( curPriceCell );

            var valueGrid = new Grid
            {
                ColumnSpacing = 0.0,
                RowSpacing = 0.0,
            };
            Grid.SetColumn( valueGrid, 4 );
            valueGrid.ColumnDefinitions.Add( new ColumnDefinition{ Width = new GridLength( 1, GridUnitType.Star ) } );
            // The Auto column gives the unit its natural width, and the Star column gives the
            // value whatever remains, with the value aligned against the unit.
            valueGrid.ColumnDefinitions.Add( new ColumnDefinition{ Width = GridLength.Auto } );

            var valueLabel = new AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)FindResource( "Grid_Data_Value" ),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn( valueLabel, 0 );
            // Text and colour both read KV "v1" through different converters, and the outer row
            // grid is passed to RankingConv as its parameter.
            valueLabel.SetBinding( Label.TextProperty, new Binding
            {
                Path = "KV.[v1]",
                Converter = (IValueConverter)FindResource( "RankingConv" ),
                ConverterParameter = _grid,
            } );
            valueLabel.SetBinding( Label.TextColorProperty, new Binding
            {
                Path = "KV.[v1]",
                Converter = (IValueConverter)FindResource( "PMColorConv" ),
            } );
            valueGrid.Children.Add( valueLabel );

            var unitLabel = new Label
            {
                Margin = new Thickness( 0.0, 4.0 ),
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)FindResource( "Ranking_Data_Unit" ),
                VerticalTextAlignment = TextAlignment.Center,
            };
            Grid.SetColumn( unitLabel, 1 );
            // The font size is bound to the SFont resource object in the same way as the rank
            // column width.
            unitLabel.SetBinding( Label.FontSizeProperty, new Binding
            {
                Path = ".",
                Source = FindResource( "SFont" ),
            } );
            unitLabel.SetBinding( Label.TextProperty, new Binding { Path = "KV.[Unit]" } );
            valueGrid.Children.Add( unitLabel );

            vm.Children.Add( valueGrid );
            // vm was placed in row 0 earlier, so it fills the 64-unit row.
            _grid.Children.Add( vm );

            // This colour is read once by value, unlike the separator above, so it does not follow
            // later resource changes.
            var bottomLine = new SeparaterView
            {
                BackgroundColor = (Color)FindResource( "SeparateLineColor" ),
                HeightRequest = 1.0,
            };
            Grid.SetRow( bottomLine, 1 );
            _grid.Children.Add( bottomLine );

            return new ViewCell
            {
                View = _grid,
            };
        }

        /// <summary>
        /// Looks up the page's own dictionary first, so a page key hides an application key with
        /// the same name.
        /// </summary>
        private object FindResource( string key )
        {
            if ( Resources != null && Resources.TryGetValue( key, out var value ) )
                return value;
            if ( Application.Current?.Resources != null && Application.Current.Resources.TryGetValue( key, out value ) )
                return value;
            // On a miss in both dictionaries the callers' reference-type casts yield null.
            return null;
        }
    }
}
