/*
 * Builds the row template for a totals list on this page: each row is a two-row grid whose labels
 * bind to the item's Name, Value and Unit. Styles, the value converter and the value color are
 * looked up through FindTemplateResource, which checks the page's resources before the
 * application's and returns null when neither has the key.
 */
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon.Controls;

namespace ElnoRex.Views {
    public partial class HomeKantanView : PageViewBase, ICompositeView {

        // Template for one row of the totals list: title, formatted value, unit and a separator line.
        private DataTemplate CreateTotalItemTemplate() {
            // The factory runs once for each row the list creates, so every row gets its own grid
            // and controls.
            return new DataTemplate(() => {
                var grid = new Grid {
                    Margin = new Thickness(0, 2, 0, 0),
                    ColumnSpacing = 0,
                    RowSpacing = 2,
                };
                // The title column is a fixed 50 wide, the value column takes the leftover width,
                // and the unit column sizes to its text.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // Row 0 holds the text at 20 high; row 1 is the 1-high separator line.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var title = new Label {
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    Style = FindTemplateResource("Total_Title") as Style,
                };
                Grid.SetColumn(title, 0);
                title.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Children.Add(title);

                var value = new AdjustLabel {
                    Style = FindTemplateResource("Total_Value") as Style,
                };
                Grid.SetColumn(value, 1);
                // Read as a .NET format string, "{0:#,0.##}" adds thousands separators and keeps
                // up to two decimals, so 12345.678 becomes "12,345.68".
                value.SetBinding(Label.TextProperty, new Binding("Value",
                    converter: FindTemplateResource("Str2FmtDecConv") as IValueConverter,
                    converterParameter: "{0:#,0.##}"));
                // The color is set only when the resource exists and is a Color; otherwise the
                // style's color stays.
                if (FindTemplateResource("ContentMainColor") is Color valueColor) {
                    value.TextColor = valueColor;
                }
                grid.Children.Add(value);

                var unit = new Label {
                    Style = FindTemplateResource("PriceInfoStyle_Unit") as Style,
                    VerticalOptions = LayoutOptions.End,
                };
                Grid.SetColumn(unit, 2);
                unit.SetBinding(Label.TextProperty, new Binding("Unit"));
                grid.Children.Add(unit);

                var separator = new SeparaterView {
                    Margin = new Thickness(0, 0),
                    Style = FindTemplateResource("HESep") as Style,
                };
                Grid.SetRow(separator, 1);
                // Spanning all three columns makes the line run the full row width.
                Grid.SetColumnSpan(separator, 3);
                grid.Children.Add(separator);

                return grid;
            });
        }

        private object FindTemplateResource(string key) {
            // When both dictionaries hold the same key, the page's entry wins.
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }
    }
}
