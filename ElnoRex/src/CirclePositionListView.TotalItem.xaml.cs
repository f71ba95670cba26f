/*
 * Builds in code a template for one total row: the item's Name, its formatted Value and its Unit
 * sit side by side, with a thin separator line beneath them. All bindings resolve against the item
 * set as the grid's BindingContext. Styles and the converter are looked up once through
 * FindStaticResource, which checks the page's resources before the application's.
 */
namespace ElnoRex.Views;

public partial class CirclePositionListView : AppCommon.Views.PageViewBase
{
    private object LoadTotalItemTemplate() {
        var grid = new Xamarin.Forms.Grid {RowSpacing = 2d};
        grid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition {Width = new Xamarin.Forms.GridLength(1d, Xamarin.Forms.GridUnitType.Star)});
        grid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition {Width = Xamarin.Forms.GridLength.Auto});
        grid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition {Width = Xamarin.Forms.GridLength.Auto});
        grid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition {Height = Xamarin.Forms.GridLength.Auto});
        // The star column takes the leftover width, which pushes the two auto columns (value and
        // unit) to the right edge. The second row is one unit high and holds only the separator.
        grid.RowDefinitions.Add(new Xamarin.Forms.RowDefinition {Height = new Xamarin.Forms.GridLength(1d)});

        var titleLabel = new AppCommon.Controls.MyLabel();
        Xamarin.Forms.Grid.SetColumn(titleLabel, 0);
        titleLabel.Style = (Xamarin.Forms.Style)FindStaticResource("Total_Title");
        titleLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("Name"));
        grid.Children.Add(titleLabel);

        var valueLabel = new AppCommon.Controls.MyLabel();
        Xamarin.Forms.Grid.SetColumn(valueLabel, 1);
        valueLabel.Style = (Xamarin.Forms.Style)FindStaticResource("Total_Value");
        // The format "{0:#,0.##}" groups thousands and keeps at most two decimals, so 1234.567
        // becomes 1,234.57 under a culture that uses a comma for grouping.
        valueLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("Value", converter: (Xamarin.Forms.IValueConverter)FindStaticResource("Str2FmtDecConv"), converterParameter: "{0:#,0.##}"));
        // A dynamic resource keeps the text color in step with later changes to ContentMainColor,
        // unlike the styles, which are read only once.
        valueLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "ContentMainColor");
        grid.Children.Add(valueLabel);

        var unitLabel = new AppCommon.Controls.MyLabel();
        Xamarin.Forms.Grid.SetColumn(unitLabel, 2);
        unitLabel.Style = (Xamarin.Forms.Style)FindStaticResource("PriceInfoStyle_Unit");
        unitLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("Unit"));
        grid.Children.Add(unitLabel);

        var separator = new AppCommon.Controls.SeparaterView();
        Xamarin.Forms.Grid.SetRow(separator, 1);
        Xamarin.Forms.Grid.SetColumnSpan(separator, 3);
        // The separator is inset 5 units on the left and right.
        separator.Margin = new Xamarin.Forms.Thickness(5d, 0d);
        separator.Style = (Xamarin.Forms.Style)FindStaticResource("HSep");
        grid.Children.Add(separator);

        return grid;
    }

    /// <summary>
    /// Page-level entries win over application-level ones. The method returns null when neither
    /// dictionary has the key or when there is no current Application; the style casts above then
    /// give null.
    /// </summary>
    private object FindStaticResource(string key) {
        if (Resources != null && Resources.TryGetValue(key, out var value)) {
            return value;
        }
        var appResources = Xamarin.Forms.Application.Current?.Resources;
        if (appResources != null && appResources.TryGetValue(key, out value)) {
            return value;
        }
        return null;
    }
}
