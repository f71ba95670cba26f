/*
 * Builds, in code, a grid that sets sell positions (column 0) against buy positions (column 4) for
 * remaining quantity, average price and unrealized profit and loss, with titles in centre column
 * 2. InitializeComponent first fills the view's own resource dictionary with converters and
 * styles, several built from app-level colours and styles, then places headers, separators and
 * bound labels through the helpers below. Values bind to SellPSumDSub and BuyPSumDSub on the
 * binding context; profit and loss colour comes from UrPLV through PMColorConv.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using AppCommon.Controls;
using AppCommon.Converters;
using AppCommon.Utils;
using AppCommon.Views.OrderPanels;
using ElnoRex.Converters;


namespace ElnoRex.Views.OrderPanels
{
    ///<summary>
    /// PosSumView
    ///</summary>
    public partial class PosSumView : ContentView
    {
        /// <summary>
        /// Resources must be assigned before any FindStaticResource call, since later lookups such
        /// as "O2W_TitleS" resolve from this dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add( "pOptConverter", new POptToSVConverter { DecNum = 0, NoneS = "" } );
            resources.Add( "attrSToFmt", new AttrStrToFmtConverter() );
            resources.Add( "PMColorConv", new ElnoRex.Converters.PlusMinusColorConverter { MinusColor = "DownColor", PlusColor = "UpColor" } );
            resources.Add( "IsValidVal", new DecStringToBoolConverter() );
            resources.Add( "Str2FmtDecConv", new StringToFormattedDecimalConverter() );

            var buyBtnBkColorConv = new Order2WayBtnStateToColorVConverter();
            buyBtnBkColorConv.DisableColor = (Color)FindStaticResource( "AccentDisableColor" );
            buyBtnBkColorConv.EnableColor = (Color)FindStaticResource( "OrdBuyTitleColor" );
            resources.Add( "BuyBtnBkColorConv", buyBtnBkColorConv );

            var sellBtnBkColorConv = new Order2WayBtnStateToColorVConverter();
            sellBtnBkColorConv.DisableColor = (Color)FindStaticResource( "AccentDisableColor" );
            sellBtnBkColorConv.EnableColor = (Color)FindStaticResource( "OrdSellTitleColor" );
            resources.Add( "SellBtnBkColorConv", sellBtnBkColorConv );

            resources.Add( "CArrowConv", new ArrowConverter { KVKey = "CurrentPrice" } );
            resources.Add( "CArrowColorConv", new ArrowColorConverter { KVKey = "CurrentPrice" } );

            // Implicit style for labels
            var labelStyle = new Style( typeof( Label ) ) { BasedOn = (Style)FindStaticResource( "LLabel" ) };
            labelStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            labelStyle.Setters.Add( MakeSetter( Label.FontFamilyProperty, FindStaticResource( "NumFontName" ) ) );
            labelStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.Center ) );
            labelStyle.Setters.Add( MakeSetter( View.HorizontalOptionsProperty, LayoutOptions.End ) );
            labelStyle.Setters.Add( MakeSetter( View.MarginProperty, new Thickness( 8, 0 ) ) );
            resources.Add( labelStyle );

            // Implicit style for adjust labels
            var adjustLabelStyle = new Style( typeof( AdjustLabel ) ) { BasedOn = (Style)FindStaticResource( "LLabel" ) };
            adjustLabelStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            adjustLabelStyle.Setters.Add( MakeSetter( Label.FontFamilyProperty, FindStaticResource( "NumFontName" ) ) );
            adjustLabelStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.Center ) );
            adjustLabelStyle.Setters.Add( MakeSetter( View.HorizontalOptionsProperty, LayoutOptions.End ) );
            adjustLabelStyle.Setters.Add( MakeSetter( View.MarginProperty, new Thickness( 8, 0 ) ) );
            resources.Add( adjustLabelStyle );

            var titleStyle = new Style( typeof( Label ) ) { BasedOn = (Style)FindStaticResource( "MLabel" ) };
            titleStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            titleStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.Center ) );
            titleStyle.Setters.Add( MakeSetter( View.HorizontalOptionsProperty, LayoutOptions.Center ) );
            titleStyle.Setters.Add( MakeSetter( Label.HorizontalTextAlignmentProperty, TextAlignment.Center ) );
            titleStyle.Setters.Add( MakeSetter( View.MarginProperty, new Thickness( 0, 8 ) ) );
            resources.Add( "O2W_Title", titleStyle );

            var titleSStyle = new Style( typeof( Label ) ) { BasedOn = (Style)FindStaticResource( "SLabel" ) };
            titleSStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            titleSStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.Center ) );
            titleSStyle.Setters.Add( MakeSetter( View.HorizontalOptionsProperty, LayoutOptions.Center ) );
            titleSStyle.Setters.Add( MakeSetter( Label.HorizontalTextAlignmentProperty, TextAlignment.Center ) );
            titleSStyle.Setters.Add( MakeSetter( View.MarginProperty, new Thickness( 4, 0 ) ) );
            resources.Add( "O2W_TitleS", titleSStyle );

            var btnLblStyle = new Style( typeof( Label ) ) { BasedOn = (Style)FindStaticResource( "MLabel" ) };
            btnLblStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            btnLblStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.Center ) );
            btnLblStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            resources.Add( "O2W_Btn_Lbl", btnLblStyle );

            var btnPriceStyle = new Style( typeof( AdjustLabel ) ) { BasedOn = (Style)FindStaticResource( "ExLLabel" ) };
            btnPriceStyle.Setters.Add( MakeSetter( Label.FontSizeProperty, 38d ) );
            btnPriceStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            btnPriceStyle.Setters.Add( MakeSetter( Label.FontFamilyProperty, FindStaticResource( "NumFontName" ) ) );
            btnPriceStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.FillAndExpand ) );
            btnPriceStyle.Setters.Add( MakeSetter( Label.VerticalTextAlignmentProperty, TextAlignment.Center ) );
            btnPriceStyle.Setters.Add( MakeSetter( View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand ) );
            btnPriceStyle.Setters.Add( MakeSetter( Label.HorizontalTextAlignmentProperty, TextAlignment.Center ) );
            btnPriceStyle.Setters.Add( MakeSetter( View.MarginProperty, new Thickness( 0 ) ) );
            resources.Add( "O2W_Btn_Price", btnPriceStyle );

            var btnQtyStyle = new Style( typeof( Label ) ) { BasedOn = (Style)FindStaticResource( "MLabel" ) };
            btnQtyStyle.Setters.Add( MakeSetter( Label.TextColorProperty, new DynamicResource( "TextColor1" ) ) );
            btnQtyStyle.Setters.Add( MakeSetter( Label.FontFamilyProperty, FindStaticResource( "NumFontName" ) ) );
            btnQtyStyle.Setters.Add( MakeSetter( View.VerticalOptionsProperty, LayoutOptions.FillAndExpand ) );
            btnQtyStyle.Setters.Add( MakeSetter( Label.VerticalTextAlignmentProperty, TextAlignment.Center ) );
            btnQtyStyle.Setters.Add( MakeSetter( View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand ) );
            btnQtyStyle.Setters.Add( MakeSetter( Label.HorizontalTextAlignmentProperty, TextAlignment.Center ) );
            resources.Add( "O2W_Btn_Qty", btnQtyStyle );

            var grid = new Grid
            {
                Margin = new Thickness( 0 ),
                Padding = new Thickness( 0 ),
                ColumnSpacing = 0,
                RowSpacing = 2,
            };
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1 ) } );
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 100 ) } );
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1 ) } );
            grid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );
            grid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
            grid.RowDefinitions.Add( new RowDefinition { Height = new GridLength( 2 ) } );
            grid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
            grid.RowDefinitions.Add( new RowDefinition { Height = new GridLength( 1 ) } );
            grid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
            grid.RowDefinitions.Add( new RowDefinition { Height = new GridLength( 1 ) } );
            grid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
            grid.RowDefinitions.Add( new RowDefinition { Height = new GridLength( 1 ) } );

            // Centre column background
            var centerBack = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            Grid.SetRowSpan( centerBack, 7 );
            AddToGrid( grid, centerBack, 1, 1 );

            // Headers
            var sellHeader = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource( "SLabel" ),
                Text = "売建玉",
            };
            sellHeader.SetDynamicResource( Label.TextColorProperty, "TextColor1" );
            AddToGrid( grid, sellHeader, 0, 0 );

            var buyHeader = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource( "SLabel" ),
                Text = "買建玉",
            };
            buyHeader.SetDynamicResource( Label.TextColorProperty, "TextColor1" );
            AddToGrid( grid, buyHeader, 0, 4 );

            var headerLine = new SeparaterView { HeightRequest = 2, StrokeWidth = 1f };
            headerLine.SetDynamicResource( VisualElement.BackgroundColorProperty, "SeparateLineColor" );
            Grid.SetColumnSpan( headerLine, 5 );
            AddToGrid( grid, headerLine, 1, 0 );

            var sellLine = new SeparaterView { StrokeWidth = 2f };
            sellLine.SetDynamicResource( VisualElement.BackgroundColorProperty, "DownColor" );
            AddToGrid( grid, sellLine, 1, 0 );

            var buyLine = new SeparaterView { StrokeWidth = 2f };
            buyLine.SetDynamicResource( VisualElement.BackgroundColorProperty, "UpColor" );
            AddToGrid( grid, buyLine, 1, 4 );

            AddVerticalSeparator( grid, 2, 1 );
            AddVerticalSeparator( grid, 2, 3 );
            AddVerticalSeparator( grid, 4, 1 );
            AddVerticalSeparator( grid, 4, 3 );
            AddVerticalSeparator( grid, 6, 1 );
            AddVerticalSeparator( grid, 6, 3 );

            // Remaining quantity
            var sellQty = new AdjustLabel
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
            };
            sellQty.SetBinding( Label.TextProperty, new Binding( "SellPSumDSub.Value.LeavesHoldQty" ) );
            AddToGrid( grid, sellQty, 2, 0 );

            var qtyTitle = new Label
            {
                Style = (Style)FindStaticResource( "O2W_TitleS" ),
                Text = "残数量\n(注文中)",
            };
            AddToGrid( grid, qtyTitle, 2, 2 );

            var buyQty = new AdjustLabel
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
            };
            buyQty.SetBinding( Label.TextProperty, new Binding( "BuyPSumDSub.Value.LeavesHoldQty" ) );
            AddToGrid( grid, buyQty, 2, 4 );

            AddHorizontalSeparator( grid, 3 );

            // Average price
            var sellAvgPrice = new AdjustLabel();
            sellAvgPrice.SetBinding( Label.TextProperty, new Binding( "SellPSumDSub.Value.AvgPrice" ) );
            AddToGrid( grid, sellAvgPrice, 4, 0 );

            var avgPriceTitle = new Label
            {
                Style = (Style)FindStaticResource( "O2W_TitleS" ),
                Text = "平均取得単価",
            };
            AddToGrid( grid, avgPriceTitle, 4, 2 );

            var buyAvgPrice = new AdjustLabel();
            buyAvgPrice.SetBinding( Label.TextProperty, new Binding( "BuyPSumDSub.Value.AvgPrice" ) );
            AddToGrid( grid, buyAvgPrice, 4, 4 );

            AddHorizontalSeparator( grid, 5 );

            // Unrealized profit and loss
            var sellUrPL = new AdjustLabel();
            sellUrPL.SetBinding( Label.TextProperty, new Binding( "SellPSumDSub.Value.UrPL" ) );
            sellUrPL.SetBinding( Label.TextColorProperty,
                new Binding( "SellPSumDSub.Value.UrPLV", converter: (IValueConverter)FindStaticResource( "PMColorConv" ) ) );
            AddToGrid( grid, sellUrPL, 6, 0 );

            var urPLTitle = new Label
            {
                Style = (Style)FindStaticResource( "O2W_TitleS" ),
                Text = "評価損益",
            };
            AddToGrid( grid, urPLTitle, 6, 2 );

            var buyUrPL = new AdjustLabel();
            buyUrPL.SetBinding( Label.TextProperty, new Binding( "BuyPSumDSub.Value.UrPL" ) );
            buyUrPL.SetBinding( Label.TextColorProperty,
                new Binding( "BuyPSumDSub.Value.UrPLV", converter: (IValueConverter)FindStaticResource( "PMColorConv" ) ) );
            AddToGrid( grid, buyUrPL, 6, 4 );

            AddHorizontalSeparator( grid, 7 );

            Content = grid;
        }

        /// <summary>
        /// The value may be a plain object or a DynamicResource, which the setter resolves when the
        /// style is applied.
        /// </summary>
        private static Setter MakeSetter( BindableProperty property, object value )
        {
            return new Setter { Property = property, Value = value };
        }

        private static void AddToGrid( Grid grid, View view, int row, int column )
        {
            // Row and column are attached properties on the child, so a span set by the caller
            // beforehand is kept.
            Grid.SetRow( view, row );
            Grid.SetColumn( view, column );
            grid.Children.Add( view );
        }

        /// <summary>
        /// Vertical lines go in the 1-unit columns 1 and 3 that border the centre column.
        /// </summary>
        private static void AddVerticalSeparator( Grid grid, int row, int column )
        {
            var line = new SeparaterView
            {
                Direction = SeparaterView.LineDirection.Vertical,
                HeightRequest = 20,
                WidthRequest = 1,
            };
            // Binding the colour dynamically lets the line follow later changes to
            // "SeparateLineColor".
            line.SetDynamicResource( VisualElement.BackgroundColorProperty, "SeparateLineColor" );
            AddToGrid( grid, line, row, column );
        }

        /// <summary>
        /// Spans all five columns, so the line crosses both sides and the centre title column.
        /// </summary>
        private static void AddHorizontalSeparator( Grid grid, int row )
        {
            var line = new SeparaterView { HeightRequest = 1 };
            line.SetDynamicResource( VisualElement.BackgroundColorProperty, "SeparateLineColor" );
            // Column stays at its default 0, so a span of 5 covers columns 0 to 4.
            Grid.SetRow( line, row );
            Grid.SetColumnSpan( line, 5 );
            grid.Children.Add( line );
        }

        /// <summary>
        /// Looks up the view's own resources first, then the application's, so keys added in
        /// InitializeComponent win over app-wide ones. Throws KeyNotFoundException instead of
        /// returning null, so a missing style or colour fails at build time.
        /// </summary>
        private object FindStaticResource( string key )
        {
            object value;
            // A null Resources skips straight to the application lookup.
            if( Resources != null && Resources.TryGetValue( key, out value ) )
                return value;
            if( Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue( key, out value ) )
                return value;
            // Reached when neither dictionary holds the key, including when Application.Current is
            // null.
            throw new KeyNotFoundException( $"StaticResource not found for key {key}" );
        }
    }
}
