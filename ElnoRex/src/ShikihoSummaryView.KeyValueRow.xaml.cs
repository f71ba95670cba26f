/*
 * Builds, in code, one two-column row of the summary view: a title label on the left and a value
 * label on the right, both bound through the binding context's KV indexer. The labels sit over a
 * themed background, with a one-unit separator underneath. FindStyle supplies the styles, looking
 * in the view's own resources before the application's.
 */
using Xamarin.Forms;
using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views {
    public partial class ShikihoSummaryView : ContentView, IOnClose {

        private View LoadKeyValueRow() {
            var row = new Grid {
                MinimumHeightRequest = 50d,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The star row takes the remaining height for the labels, and the one-unit row below
            // holds the separator.
            row.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            row.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // With no row or column set, the background occupies only row 0, column 0.
            var background = new Grid();
            // A dynamic resource makes the colour follow later changes to that resource key.
            background.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightHeaderBgColor");
            row.Children.Add(background);

            var title = new Label {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = FindStyle("Title_Label")
            };
            Grid.SetColumn(title, 0);
            // The path indexes KV with the key "Title"; the value label below uses the key
            // "Value".
            title.SetBinding(Label.TextProperty, "KV.[Title]");
            row.Children.Add(title);

            var value = new Label {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(value, 1);
            value.SetBinding(Label.TextProperty, "KV.[Value]");
            row.Children.Add(value);

            var separator = new SeparaterView {
                HeightRequest = 1d,
                Style = FindStyle("HSep")
            };
            // Row 1 plus a span of 2 stretches the separator across both columns under the labels.
            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 2);
            row.Children.Add(separator);

            return row;
        }

        private Style FindStyle(string key) {
            // Local resources win over application ones; a found entry that is not a Style makes
            // the cast throw.
            if (Resources != null && Resources.TryGetValue(key, out var local)) {
                return (Style)local;
            }
            return (Style)Application.Current.Resources[key];
        }
    }
}
