/*
 * Builds a tab item template from two overlaid grids that differ only in colors, each with a
 * tinted icon, a small name label and a thin top bar. Visibility of both grids binds to
 * IsActiveSub.Value, one through the "inverter" converter resource. Colors are dynamic resources,
 * so theme changes restyle existing tabs.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using AppCommon;
using AppCommon.Controls;

namespace ElnoRex {
    public partial class App : AppBase   {

        private ControlTemplate CreateTabItemTemplate() {
            // The lambda runs for each templated control, so the "inverter" lookup happens then
            // and throws if that key is missing.
            return new ControlTemplate(() => {
                var root = new Grid();
                root.Children.Add(CreateTabItemGrid(
                    "ContentMainColor",
                    "TabBarBgColor",
                    new TemplateBinding("BindingContext.IsActiveSub.Value", converter: Resources["inverter"] as IValueConverter)));
                root.Children.Add(CreateTabItemGrid(
                    "TabBarAccentColor",
                    "TabBarAccentColor",
                    new TemplateBinding("BindingContext.IsActiveSub.Value")));
                return root;
            });
        }

        /// <summary>
        /// Rows: a 3-unit bar row, a star row for the icon and an auto row for the label.
        /// </summary>
        private static Grid CreateTabItemGrid(string contentColorKey, string barColorKey, BindingBase isVisibleBinding) {
            var grid = new Grid {
                InputTransparent = true,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(3) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            // Background is TabBarBgColor in both variants, so barColorKey only colors the bar.
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TabBarBgColor");
            grid.SetBinding(VisualElement.IsVisibleProperty, isVisibleBinding);

            var image = new TintedImage {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                InputTransparent = true
            };
            Grid.SetRow(image, 1);
            // Template bindings resolve against the templated control's BindingContext, which must
            // expose ImageSource, Name and IsActiveSub.
            image.SetBinding(CachedImage.SourceProperty, new TemplateBinding("BindingContext.ImageSource"));
            image.SetDynamicResource(TintedImage.TintColorProperty, contentColorKey);
            grid.Children.Add(image);

            var label = new Label {
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };
            Grid.SetRow(label, 2);
            label.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.Name"));
            label.SetDynamicResource(Label.TextColorProperty, contentColorKey);
            grid.Children.Add(label);

            var bar = new BoxView {
                HorizontalOptions = LayoutOptions.Fill
            };
            bar.SetDynamicResource(VisualElement.BackgroundColorProperty, barColorKey);
            // No row is set, so the bar sits in row 0, the 3-unit strip.
            grid.Children.Add(bar);

            return grid;
        }
    }

}
