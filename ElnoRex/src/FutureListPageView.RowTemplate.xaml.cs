/*
 * Builds the row template for a list of futures quotes in code rather than XAML. Each row shows a
 * symbol name spanning two lines, ask price over ask volume, bid price over bid volume, and a
 * one-unit separator below. The constructor loads the XAML and then hands LoadDataTemplate to a
 * DataTemplate, so the list calls it for each cell it creates. Every binding reads a keyed entry
 * of the item's KV indexer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FutureListPageView : AppCommon.Views.FutureListPageViewBase
	{
		public FutureListPageView ()
		{
			InitializeComponent ();
            // This must come after InitializeComponent, because _list2 and the page Resources read
            // by the factory are created there.
            _list2.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }


        protected object LoadDataTemplate()
        {
            var symbolNameLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)this.Resources["Furture_Data_SymbolName"]
            };
            // "KV.[SymbolName]" is an indexer path: it binds to the item's KV property with the
            // key "SymbolName".
            symbolNameLabel.SetBinding(Label.TextProperty, new Binding("KV.[SymbolName]"));

            var askLabel = new AppCommon.Controls.AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["Grid_Data_Price"]
            };
            // The binding targets BlinkTextProperty rather than Text. The format "{0:#,0.##}"
            // groups thousands and keeps at most two decimals, so 12345.678 shows as "12,345.68".
            askLabel.SetBinding(AppCommon.Controls.BlinkLabel.BlinkTextProperty, new Binding("KV.[Ask]", converter: (IValueConverter)this.Resources["Str2FmtDecConv"], converterParameter: "{0:#,0.##}"));
            // A dynamic resource lets the colour follow runtime theme changes. Ask uses DownColor
            // and bid uses UpColor.
            askLabel.SetDynamicResource(Label.TextColorProperty, "DownColor");

            var askVolumeLabel = new AppCommon.Controls.BlinkLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)Application.Current.Resources["Grid_Data_Label"]
            };
            // "{0:N0}" groups thousands with no decimals, so 1234.5 shows as "1,235".
            askVolumeLabel.SetBinding(AppCommon.Controls.BlinkLabel.BlinkTextProperty, new Binding("KV.[AskVolume]", converter: (IValueConverter)this.Resources["Str2FmtDecConv"], converterParameter: "{0:N0}"));

            var bidLabel = new AppCommon.Controls.AdjustLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["Grid_Data_Price"]
            };
            bidLabel.SetBinding(AppCommon.Controls.BlinkLabel.BlinkTextProperty, new Binding("KV.[Bid]", converter: (IValueConverter)this.Resources["Str2FmtDecConv"], converterParameter: "{0:#,0.##}"));
            bidLabel.SetDynamicResource(Label.TextColorProperty, "UpColor");

            var bidVolumeLabel = new AppCommon.Controls.BlinkLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)Application.Current.Resources["Grid_Data_Label"]
            };
            bidVolumeLabel.SetBinding(AppCommon.Controls.BlinkLabel.BlinkTextProperty, new Binding("KV.[BidVolume]", converter: (IValueConverter)this.Resources["Str2FmtDecConv"], converterParameter: "{0:N0}"));

            // Columns split the width left after the fixed 15-unit gap in a 3:2:2 ratio. With 375
            // units and the style's margin ignored, the 360 left gives about 154, 103 and 103.
            var rowGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition{Height = new GridLength(0, GridUnitType.Auto) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                },
                Style = (Style)Application.Current.Resources["ListViewRowMargin"]
            };
            // The four-index overload takes left, right, top and bottom, with the right and bottom
            // bounds exclusive. The symbol therefore fills column 0 across both rows.
            rowGrid.Children.Add(symbolNameLabel, 0, 1, 0, 2);
            rowGrid.Children.Add(askLabel, 1, 0);
            rowGrid.Children.Add(askVolumeLabel, 1, 1);
            // Column 2 is left empty, so it acts as the 15-unit gap between the ask and bid
            // columns.
            rowGrid.Children.Add(bidLabel, 3, 0);
            rowGrid.Children.Add(bidVolumeLabel, 3, 1);

            var separater = new AppCommon.Controls.SeparaterView
            {
                HeightRequest = 1,
            };
            separater.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");

            // The outer grid stacks the content row above a fixed one-unit row that holds the
            // separator.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 0,
                RowSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                }
            };
            grid.Children.Add(rowGrid, 0, 0);
            grid.Children.Add(separater, 0, 1);

            return new ViewCell
            {
                View = grid
            };
        }

    }
}
