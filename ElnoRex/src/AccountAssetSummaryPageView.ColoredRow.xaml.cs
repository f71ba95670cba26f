/*
 * Builds in code the row layout for the asset summary page. Each row is a three-column grid with a
 * title, a converted value and a unit, plus a thin separator line below. Styles and converters are
 * looked up by key, first in the page's resources and then in the application's, so every key used
 * must exist when the layout is built. All bindings read indexed entries of a "KV" object on the
 * row's binding context.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
    public partial class AccountAssetSummaryPageView : AppCommon.Views.PageViewBase {

        /// <summary>
        /// A page resource hides an application resource with the same key. A missing key throws
        /// instead of returning null, so a misspelled key fails as soon as the row is built.
        /// </summary>
        object FindResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        /// <summary>
        /// Each call creates a new grid with its own labels, so rows share no controls.
        /// </summary>
        object LoadDataTemplate() {
            // Column 0 takes the remaining width and columns 1 and 2 size to their content, which
            // keeps the value and unit against the right edge.
            var grid =
               new Grid() {
                     StyleId = "_grid",
                     Margin = new Thickness(0, 0, 0, 0),
                     ColumnSpacing = 0,
                     ColumnDefinitions = { 
                         new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                         new ColumnDefinition { Width = GridLength.Auto },
                         new ColumnDefinition { Width = GridLength.Auto },
                     },
                     RowDefinitions = { 
                         new RowDefinition { Height = GridLength.Auto },
                         new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute), }, // Separator
                     },
                   };

            var titleLabel = new Label() {
                Style = (Style)FindResource("AAS_Title"),
            };
            Grid.SetColumn(titleLabel, 0);
            titleLabel.SetBinding(Label.TextProperty, new Binding("KV.[Name]"));
            // The title and the value use the same ID-to-color converter, so both texts in a row
            // get one color.
            titleLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[ID]", converter: (FindResource("IDtoColorConv") as IValueConverter)));
            grid.Children.Add(titleLabel);

            var valueLabel = new Label() {
                HorizontalOptions = LayoutOptions.End,
            };
            Grid.SetColumn(valueLabel, 1);
            // The value label's whole style comes from the row's name through a converter rather
            // than from a fixed style.
            valueLabel.SetBinding(VisualElement.StyleProperty, new Binding("KV.[Name]", converter: (FindResource("nametoStyleConv") as IValueConverter)));
            // The grid itself is passed as the converter parameter, so the unit converter receives
            // the row's container along with the value.
            valueLabel.SetBinding(Label.TextProperty, new Binding("KV.[Value]", converter: (FindResource("unitConv") as IValueConverter), converterParameter: grid));
            valueLabel.SetBinding(Label.TextColorProperty, new Binding("KV.[ID]", converter: (FindResource("IDtoColorConv") as IValueConverter)));
            grid.Children.Add(valueLabel);

            var unitLabel = new Label() {
                HorizontalOptions = LayoutOptions.End,
                Style = (Style)FindResource("PriceInfoStyle_Unit"),
            };
            Grid.SetColumn(unitLabel, 2);
            unitLabel.SetBinding(Label.TextProperty, new Binding("KV.[Unit]"));
            grid.Children.Add(unitLabel);

            // The separator sits in the 1-unit-high second row and spans all three columns,
            // drawing one line under the whole entry.
            var separator = new BoxView() {
                Style = (Style)FindResource("CellSeparateLine"),
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 3);
            grid.Children.Add(separator);

            return grid;
        }
    }
}
