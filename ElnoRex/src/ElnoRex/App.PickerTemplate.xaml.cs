/*
 * Builds the visual tree for a picker-style control. A centered label that can adjust its font
 * size shows the templated parent's Text in a stretching left column, and a small down-arrow image
 * sits in a fixed 20-unit right column. Colors come from the "ContentMainColor" dynamic resource,
 * so both elements follow resource changes at runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppCommon;
using AppCommon.Controls;

namespace ElnoRex {
    public partial class App : AppBase {
        protected object LoadPickerTemplate() {
            var arrow = new TintedImage { //Arrow
                Source = "picker_dwnarrow.png",
                VerticalOptions = LayoutOptions.Center,
                MinimumHeightRequest = 6,
                MinimumWidthRequest = 6,
                Aspect = Aspect.AspectFit
            };
            arrow.SetDynamicResource(TintedImage.TintColorProperty, "ContentMainColor");
            // Column 1 is the fixed 20-unit column defined below, and the label takes the
            // remaining star-sized space.
            Grid.SetColumn(arrow, 1);

            // The cast requires the "LFont" resource to exist and hold a double; otherwise the
            // lookup or cast throws.
            var label = new AdjustLabel { //Label
                FontSize = (double)Application.Current.Resources["LFont"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Fill,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0),
                AdjustFontSize = true
            };
            // Binding.SelfPath makes the resource value itself the binding source, so the label
            // height tracks "BtnHeight".
            label.SetBinding(VisualElement.HeightRequestProperty,
                new Binding(Binding.SelfPath, source: Application.Current.Resources["BtnHeight"]));
            label.SetBinding(Label.TextProperty, new Binding("Text", source: RelativeBindingSource.TemplatedParent));
            label.SetDynamicResource(Label.TextColorProperty, "ContentMainColor");
            Grid.SetColumn(label, 0);

            // InputTransparent lets taps pass through the template to the control underneath.
            return new Grid {
                Children = {
                    arrow,
                    label
                },
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(20) }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }
    }
}
