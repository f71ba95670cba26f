/*
 * Builds, in code, the visual for one key/value row of the chart order page. The row shows a name
 * on the left, a value and unit on the right, and a one-unit separator line beneath. Fonts and
 * styles are read once at build time through a two-level resource lookup, page first and then
 * application. Text colors and the separator color stay tied to dynamic resources, so they follow
 * later resource changes. All three texts come from indexer bindings on the row's binding context.
 */
using AppCommon.Controls;
using AppCommon.Views.OrderPanels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    public partial class ChartOrderPageView : ChartOrderPageViewBase, IDisposable
    {
        #region  [ Field ]
        #endregion

        #region [ constructor ] 
        #endregion

        #region [ Method ] 
        /// <summary>
        /// Checks the page's own resources before the application's, so a page-level entry hides an
        /// application entry with the same key; returns null when neither has it.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        private object LoadKeyValueItemTemplate()
        {
            // Row 0 takes all remaining height for the content, and row 1 is fixed at one unit for
            // the separator.
            var grid = new Grid();
            grid.Padding = new Thickness(15d, 0d);
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d, GridUnitType.Absolute) });

            var rowLayout = new StackLayout();
            rowLayout.Orientation = StackOrientation.Horizontal;
            rowLayout.Spacing = 2d;

            var nameLabel = new Label();
            // Unboxing to double needs "MFont" to resolve to a double; a missing key gives null
            // and this cast throws.
            nameLabel.FontSize = (double)this.FindStaticResource("MFont");
            nameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            nameLabel.Style = (Style)this.FindStaticResource("LabelBase");
            // The path reads the "Name" entry through the indexer of the context's KV member;
            // value and unit below use the same pattern.
            nameLabel.SetBinding(Label.TextProperty, "KV.[Name]");
            // A dynamic resource rather than a one-time lookup, so the color follows later changes
            // to "ContentMainColor".
            nameLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            nameLabel.VerticalTextAlignment = TextAlignment.Center;
            rowLayout.Children.Add(nameLabel);

            var valueLayout = new StackLayout();
            // End alignment here, together with the name label's StartAndExpand, pushes value and
            // unit to the right edge while the name takes the free space.
            valueLayout.HorizontalOptions = LayoutOptions.End;
            valueLayout.Orientation = StackOrientation.Horizontal;

            var valueLabel = new Label();
            valueLabel.FontSize = (double)this.FindStaticResource("MFont");
            // NoWrap keeps the number on a single line.
            valueLabel.LineBreakMode = LineBreakMode.NoWrap;
            valueLabel.Style = (Style)this.FindStaticResource("LabelNum");
            valueLabel.SetBinding(Label.TextProperty, "KV.[Value]");
            valueLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            valueLabel.VerticalTextAlignment = TextAlignment.Center;
            valueLayout.Children.Add(valueLabel);

            var unitLabel = new Label();
            unitLabel.Margin = new Thickness(2d, 4d, 4d, 4d);
            unitLabel.FontSize = (double)this.FindStaticResource("MFont");
            unitLabel.Style = (Style)this.FindStaticResource("LabelBase");
            unitLabel.SetBinding(Label.TextProperty, "KV.[Unit]");
            unitLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            valueLayout.Children.Add(unitLabel);

            rowLayout.Children.Add(valueLayout);
            grid.Children.Add(rowLayout);

            var separator = new SeparaterView();
            // Row 1 puts the separator under the content, and its one-unit height request matches
            // that row's fixed height.
            Grid.SetRow(separator, 1);
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparateLineColor");
            separator.HeightRequest = 1d;
            grid.Children.Add(separator);

            return grid;
        }
        #endregion

        #region  [ Handling ]
        #endregion
    }
}
