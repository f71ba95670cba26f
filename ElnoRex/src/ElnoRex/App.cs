/*
 * Builds in code the visual tree for a sub picker: a 35-high rounded bar with a tinted down-arrow
 * in a button cell on the right and centred text bound to the templated control's Text. A
 * single-row grid holds four children layered in the order they are added, and its opacity follows
 * BindingContext.EnableSub.Value through OpaqueConv. Colours are dynamic resources, but the font
 * size is copied once, so OpaqueConv and LFont must already be reachable through Resources when
 * this runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using AppCommon.Controls;
namespace ElnoRex
{
    public partial class App : AppCommon.AppBase
    {
        /// <summary>
        /// Each call returns a fresh grid, so pickers never share a tree.
        /// </summary>
        object LoadSubPickerTemplate()
        {
            var RoundRectBg_SubEntry = new global::AppCommon.Controls.RoundRectView();
            var RoundRectBg_SubBtn = new global::AppCommon.Controls.RoundRectView();
            var SubPkIcon = new global::AppCommon.Controls.TintedImage();
            var labelHorizontalOptions = new OnPlatform<LayoutOptions>();
            var labelVerticalOptions = new OnPlatform<LayoutOptions>();
            var SubBindLabel = new global::AppCommon.Controls.AdjustLabel();
            var mainGrid = new Grid {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill
            };
            // Touches pass through the grid instead of being taken by its labels and images.
            mainGrid.InputTransparent = true;
            mainGrid.SetBinding(VisualElement.OpacityProperty, new TemplateBinding("BindingContext.EnableSub.Value", converter: (IValueConverter)Resources["OpaqueConv"]));
            // Columns of 10, star and 35 give a left inset, the text area and a square button cell
            // matching the 35-high row.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });

            RoundRectBg_SubEntry.SetValue(Grid.ColumnProperty, 0);
            // Spans all three columns so the background covers the whole bar; added first, it sits
            // beneath the other children.
            RoundRectBg_SubEntry.SetValue(Grid.ColumnSpanProperty, 3);
            RoundRectBg_SubEntry.SetValue(View.MarginProperty, new Thickness(0));
            RoundRectBg_SubEntry.SetDynamicResource(VisualElement.BackgroundColorProperty, "EntryBgColor");
            // A radius of 18 on a 35-high shape is just over half the height, rounding the ends
            // fully.
            RoundRectBg_SubEntry.SetValue(RoundRectView.CornerRadiusProperty, 18f);
            RoundRectBg_SubEntry.SetValue(RoundRectView.StrokeWidthProperty, 0f);
            mainGrid.Children.Add(RoundRectBg_SubEntry);

            RoundRectBg_SubBtn.SetValue(Grid.ColumnProperty, 2);
            RoundRectBg_SubBtn.SetValue(View.MarginProperty, new Thickness(0));
            RoundRectBg_SubBtn.SetDynamicResource(VisualElement.BackgroundColorProperty, "BtnBgSubColor");
            RoundRectBg_SubBtn.SetValue(RoundRectView.CornerRadiusProperty, 18f);
            RoundRectBg_SubBtn.SetValue(RoundRectView.StrokeWidthProperty, 0f);
            mainGrid.Children.Add(RoundRectBg_SubBtn);

            SubPkIcon.SetValue(Grid.ColumnProperty, 2);
            // A margin of 4 inside the 35 square cell leaves about 27 for the arrow.
            SubPkIcon.SetValue(View.MarginProperty, new Thickness(4));
            SubPkIcon.SetValue(CachedImage.AspectProperty, Xamarin.Forms.Aspect.AspectFit);
            SubPkIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            SubPkIcon.SetValue(VisualElement.MinimumHeightRequestProperty, 6.0);
            SubPkIcon.SetValue(VisualElement.MinimumWidthRequestProperty, 6.0);
            SubPkIcon.SetValue(CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("picker_dwnarrow.png"));
            SubPkIcon.SetDynamicResource(TintedImage.TintColorProperty, "ContentMainColor");
            SubPkIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
            mainGrid.Children.Add(SubPkIcon);

            SubBindLabel.SetValue(Grid.ColumnProperty, 1);
            SubBindLabel.SetValue(View.MarginProperty, new Thickness(0, 0, 2, 0));
            SubBindLabel.SetValue(AdjustLabel.AdjustFontSizeProperty, true);
            // Copied once, unlike the dynamic colours, so a later change to LFont does not resize
            // existing labels.
            SubBindLabel.FontSize = (double)Resources["LFont"];
            SubBindLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            SubBindLabel.SetValue(Label.HorizontalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            SubBindLabel.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
            SubBindLabel.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            SubBindLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
            SubBindLabel.SetValue(Label.VerticalTextAlignmentProperty, new TextAlignmentConverter().ConvertFromInvariantString("Center"));
            labelHorizontalOptions.Android = LayoutOptions.Center;
            labelHorizontalOptions.iOS = LayoutOptions.Fill;
            // Replaces the FillAndExpand set above: Android centres the label, iOS fills, and
            // other platforms take the OnPlatform default.
            SubBindLabel.SetValue(View.HorizontalOptionsProperty, (LayoutOptions)labelHorizontalOptions);
            labelVerticalOptions.Android = LayoutOptions.Center;
            labelVerticalOptions.iOS = LayoutOptions.Fill;
            // Likewise replaces the earlier vertical Fill.
            SubBindLabel.SetValue(View.VerticalOptionsProperty, (LayoutOptions)labelVerticalOptions);
            mainGrid.Children.Add(SubBindLabel);
            return mainGrid;
        }
    }
}
