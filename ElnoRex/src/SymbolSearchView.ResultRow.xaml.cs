/*
 * Builds the view for one row of a symbol search result and wraps it in a ViewCell. A three-column
 * data grid holds the symbol name above the code, exchange and flag, the security code name in the
 * middle column, and the highlighted keyword with an arrow on the right. Every shown value comes
 * from bindings on the cell's binding context. The data grid sits above a one-unit separator line
 * inside an outer grid.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class SymbolSearchView : AppCommon.Views.PageViewBase
    {
        /// <summary>
        /// Each call creates a fresh set of views, so no view is shared between two cells built
        /// from it.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var HdrPaddingStyle = (Style)FindStaticResource("ListViewRowPadding");

            // Star widths of 3:1:3 split the width in sevenths: 350 units gives columns of 150, 50
            // and 150. The 2:1 row split gives the name row two thirds of the height.
            var grid_data = new Grid()
            {
                RowSpacing = 0,
                Style = HdrPaddingStyle,
                VerticalOptions = LayoutOptions.Center,
                StyleId = "_grid",

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                },

                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };
            // Places the data grid in the outer grid's first row, which is star-sized and takes
            // all the height left after the separator row.
            Grid.SetRow(grid_data, 0);

            var symbolNameLabel = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_SymbolNameS"),
            };
            symbolNameLabel.SetBinding(Label.TextProperty, "SymbolNameS");
            // Column 0, row 0, so the name sits above the code, exchange and flag stack that is
            // added to row 1 of the same column.
            grid_data.Children.Add(symbolNameLabel, 0, 0);

            var symbolCodeLabel = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_SymbolCode"),
                VerticalOptions = LayoutOptions.Center,
            };
            symbolCodeLabel.SetBinding(Label.TextProperty, "SymbolCode");

            var exchangeLabel = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_Exchange"),
                VerticalOptions = LayoutOptions.Center,
            };
            exchangeLabel.SetBinding(Label.TextProperty, "ExchangeName");

            var flagImage = new FileImage()
            {
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
            };
            // The flag source is converted from SecurityType by FlagConv, taken from this page's
            // own resource dictionary, whose indexer throws if the key is absent.
            flagImage.SetBinding(FileImage.SourceProperty, new Binding("SecurityType", converter: (IValueConverter)Resources["FlagConv"]));

            var symbolStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    symbolCodeLabel,
                    exchangeLabel,
                    flagImage,
                }
            };
            grid_data.Children.Add(symbolStack, 0, 1);

            var secCodeLabel = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_Label"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
            };
            secCodeLabel.SetBinding(Label.TextProperty, "JSecCodeName");
            // The arguments are left, right, top and bottom, so the label fills column 1 and spans
            // both rows, 0 up to 2.
            grid_data.Children.Add(secCodeLabel, 1, 2, 0, 2);

            var keywordLabel = new Label
            {
                Style = (Style)FindStaticResource("Grid_Data_Label"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
            };
            // The keyword is bound to FormattedText rather than Text, and the converter receives
            // the data grid itself as its parameter.
            keywordLabel.SetBinding(Label.FormattedTextProperty, new Binding("Keyword", converter: (IValueConverter)Resources["KeywordHighlightConv"], converterParameter: grid_data));

            var arrowImage = new TintedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = "arrow_next.png",
                WidthRequest = 15,
            };
            // This is a dynamic resource, so the arrow's tint follows later changes to
            // HeaderTxtColor without rebuilding the cell.
            arrowImage.SetDynamicResource(TintedImage.TintColorProperty, "HeaderTxtColor");

            // With Star then Auto columns, the arrow keeps its requested 15-unit width at the
            // right edge and the keyword label takes the rest.
            var keywordGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            keywordGrid.Children.Add(keywordLabel, 0, 0);
            keywordGrid.Children.Add(arrowImage, 1, 0);
            grid_data.Children.Add(keywordGrid, 2, 3, 0, 2);

            var separater = new SeparaterView
            {
                HeightRequest = 1,
            };
            separater.SetDynamicResource(SeparaterView.BorderColorProperty, "SeparateLineColor");
            // Row 1 of the outer grid is fixed at 1 unit, which matches the separator's
            // HeightRequest.
            Grid.SetRow(separater, 1);

            // The margin insets the row 15 units on the left and 10 on the right. RowSpacing of 1
            // leaves a one-unit gap above the separator.
            return new ViewCell {
                View = new Grid {
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 1,
                    Margin = new Thickness(15, 0, 10, 0),

                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(1) },
                    },
                    Children = {
                        grid_data,
                        separater,
                    }
                },
            };
        }
    }
}
