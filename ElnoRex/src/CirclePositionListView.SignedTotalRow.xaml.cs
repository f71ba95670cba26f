/*
 * Builds the list-row template for a total line: a grid showing a bound Name, a signed,
 * sign-coloured Value and a Unit, with a thin separator underneath. Every style and converter is
 * fetched through lookupResource, which checks the page's resources before the application's. A
 * missing key therefore fails each time a row is created, not when the template is built.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace ElnoRex.Views {
    public partial class CirclePositionListView : AppCommon.Views.PageViewBase {
        /// <summary>
        /// 合計行のテンプレート
        /// </summary>
        private DataTemplate createTotalRowTemplate() {
            // The factory runs once per displayed item, so each row gets its own controls and
            // bindings.
            return new DataTemplate(() => {
                // The star column gives the title whatever width is left after the value and unit
                // size to their text; the second row's height of 1 is the separator's thickness.
                var row = new Grid(){
                    RowDefinitions = {
                        new RowDefinition() { Height = GridLength.Auto },
                        new RowDefinition() { Height = new GridLength(1) },
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition() { Width = GridLength.Auto },
                        new ColumnDefinition() { Width = GridLength.Auto },
                    },
                    RowSpacing = 4,
                };

                var title = new AppCommon.Controls.MyLabel();
                Grid.SetColumn(title, 0);
                title.Style = (Style)lookupResource("Total_Title");
                title.SetBinding(Label.TextProperty, "Name");
                row.Children.Add(title);

                var value = new AppCommon.Controls.MyLabel();
                Grid.SetColumn(value, 1);
                value.Style = (Style)lookupResource("Total_Value");
                // The three format sections cover positive, negative and zero, e.g. 1234.5 as
                // "+1,234.5", -0.25 as "-0.25" and 0 as "0", if the converter applies the
                // parameter as a .NET format.
                value.SetBinding(Label.TextProperty, new Binding("Value", converter: (IValueConverter)lookupResource("Str2FmtDecConv"), converterParameter: "{0:+#,0.##;-#,0.##;0.##}"));
                value.SetBinding(Label.TextColorProperty, new Binding("Value", converter: (IValueConverter)lookupResource("PMColorConv")));
                row.Children.Add(value);

                var unit = new AppCommon.Controls.MyLabel();
                Grid.SetColumn(unit, 2);
                unit.Style = (Style)lookupResource("PriceInfoStyle_Unit");
                unit.SetBinding(Label.TextProperty, "Unit");
                row.Children.Add(unit);

                var separator = new AppCommon.Controls.SeparaterView();
                Grid.SetRow(separator, 1);
                // Spanning all three columns draws the line across the whole row, inset by 5 on
                // each side by the margin.
                Grid.SetColumnSpan(separator, 3);
                separator.Margin = new Thickness(5, 0, 5, 0);
                separator.Style = (Style)lookupResource("HSep");
                row.Children.Add(separator);

                return row;
            });
        }

        /// <summary>
        /// A page-level entry hides an application-level entry with the same key; a key found in
        /// neither throws KeyNotFoundException carrying that key.
        /// </summary>
        private object lookupResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            throw new KeyNotFoundException(key);
        }
    }
}
