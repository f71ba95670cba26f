/*
 * Builds the row template for a finance list and supplies a converter that formats number strings.
 * Each row is a two-row grid: four labels bound to entries of the item's KV indexer sit on top,
 * and a separator line spans all four columns underneath. IndexFinConverter turns a numeric string
 * into a value with thousands separators. It keeps a trailing 億 and adds 予 in front when IsEst is
 * set.
 */
namespace ElnoRex.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ShikihoFinanceView : ContentView 
	{
        private DataTemplate CreateFinanceRowTemplate()
        {
            // The factory runs once per list item, so each row gets its own grid and labels.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // The star row takes the remaining height for the labels, and this 1-unit row
                // holds only the separator.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var period = new Label { HorizontalOptions = LayoutOptions.Start };
                Grid.SetColumn(period, 0);
                // The path reads the "Period" key through the KV indexer of the row's binding
                // context; the other three labels follow the same pattern.
                period.SetBinding(Label.TextProperty, "KV.[Period]");
                grid.Children.Add(period);

                var netProfit = new Label { HorizontalOptions = LayoutOptions.End };
                Grid.SetColumn(netProfit, 1);
                netProfit.SetBinding(Label.TextProperty, "KV.[NetProfit]");
                grid.Children.Add(netProfit);

                var eps = new Label { HorizontalOptions = LayoutOptions.End };
                Grid.SetColumn(eps, 2);
                eps.SetBinding(Label.TextProperty, "KV.[Eps]");
                grid.Children.Add(eps);

                var dps = new Label { HorizontalOptions = LayoutOptions.End };
                Grid.SetColumn(dps, 3);
                dps.SetBinding(Label.TextProperty, "KV.[Dps]");
                grid.Children.Add(dps);

                var separator = new AppCommon.Controls.SeparaterView { HeightRequest = 1 };
                Grid.SetRow(separator, 1);
                // Spanning all four label columns makes the separator run under the whole row.
                Grid.SetColumnSpan(separator, 4);
                separator.Style = FindStyle("HSep");
                grid.Children.Add(separator);

                return grid;
            });
        }

	}
    public class IndexFinConverter : IValueConverter
    {
        /// <summary>
        /// When true, every non-dash result starts with 予.
        /// </summary>
        public bool IsEst { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The value must be a string; any other type throws InvalidCastException here.
                var val = (string)value;
                var pre = IsEst ? "予" : "";
                var format = pre + "{0:N0}";
                if (string.IsNullOrEmpty(val))
                {
                    return "-";
                }
                var valD = 0m;
                // With IsEst false, "1234567" becomes "1,234,567"; N0 drops any decimals.
                if (decimal.TryParse(val, out valD))
                {
                    return string.Format(format, valD);
                }
                else
                {
                    // With IsEst true, "3000億" is parsed without its suffix, then becomes
                    // "予3,000億".
                    if (val.EndsWith("億"))
                    {
                        var valSub = val.Substring(0,val.Length-1);
                        var valD2 = 0m;
                        if (decimal.TryParse(valSub, out valD2))
                        {
                            return string.Format(format, valD2)+"億";
                        }
                    }
                    // Text that is not a number, with or without 億, comes back as it was, apart
                    // from the prefix.
                    return pre + val;
                }
                
            }
            // Null gives the same dash as an empty string.
            return "-";
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works in one direction only.
            throw new System.NotSupportedException();
        }
    }
}
