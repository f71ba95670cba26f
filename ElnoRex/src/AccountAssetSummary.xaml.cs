/*
 * Builds, in code, the row template for an account asset summary list: a grid whose name, value
 * and unit labels bind to keys of the item's KV member, with a thin separator row below. Styles
 * and the converter come from FindStaticResource, which looks in the page's resources before the
 * application's.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;
using static MELSALIN.Model.Chart;
using MELSALIN.Common;

using AppCommon;
using AppCommon.Views;
using AppCommon.Controls;
using AppCommon.Utils;


using FFImageLoading.Forms;


namespace ElnoRex.Views
{
    public partial class AccountAssetSummaryPageView : PageViewBase
    {
        #region Constructor
        #endregion Constructor

        #region Item template
        private object CreateAssetSummaryItem()
        {
            var grid = new Grid
            {
                StyleId = "_grid",
                Margin = new Thickness(0, 0, 0, 0),
                ColumnSpacing = 0,
            };
            // The first column takes the width the two auto-sized columns leave, so the value and
            // unit stay right-aligned next to each other.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // A second row one unit high holds only the separator line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var nameLabel = new Label();
            Grid.SetColumn(nameLabel, 0);
            nameLabel.Style = (Style)this.FindStaticResource("AAS_Title");
            // The indexer path reads the "Name" entry from the bound item's KV member.
            nameLabel.SetBinding(Label.TextProperty, "KV.[Name]");
            grid.Children.Add(nameLabel);

            var valueLabel = new Label();
            Grid.SetColumn(valueLabel, 1);
            valueLabel.HorizontalOptions = LayoutOptions.End;
            valueLabel.Style = (Style)this.FindStaticResource("AAS_Value");
            // The converter gets the row grid itself as its parameter, so it can reach the row it
            // is formatting.
            valueLabel.SetBinding(Label.TextProperty,
                new Binding("KV.[Value]",
                    converter: (IValueConverter)this.FindStaticResource("unitConv"),
                    converterParameter: grid));
            // A dynamic resource is used here, so the color updates whenever the "TextColor2"
            // resource is replaced at runtime.
            valueLabel.SetDynamicResource(Label.TextColorProperty, "TextColor2");
            grid.Children.Add(valueLabel);

            var unitLabel = new Label();
            Grid.SetColumn(unitLabel, 2);
            unitLabel.HorizontalOptions = LayoutOptions.End;
            unitLabel.Style = (Style)this.FindStaticResource("PriceInfoStyle_Unit");
            unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
            grid.Children.Add(unitLabel);

            var separator = new Label();
            Grid.SetRow(separator, 1);
            // Spanning all three columns makes the separator run the full row width.
            Grid.SetColumnSpan(separator, 3);
            separator.Style = (Style)this.FindStaticResource("CellSeparateLine");
            grid.Children.Add(separator);

            return grid;
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page-level resources come first, so a page can override an application-wide style
            // with the same key.
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A missing key fails at template creation rather than yielding null, which the
            // callers would otherwise cast and apply silently.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
        #endregion Item template
    }
}
