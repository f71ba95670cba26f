/*
 * Builds the control template for an icon-and-caption filter button, and looks up named styles for
 * it. Each templated control gets its own tree. Its icon source, caption text and the colour
 * shared by icon and caption come through template bindings to the control's ImageSource, Text and
 * BackColor. A thin black outline is drawn over the content.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TO = MELSALIN.Model;

namespace ElnoRex.Views.Kantan {
    public partial class KantanSearchResultView : PageViewBase {

        /// <summary>
        /// The lambda runs once for each control the template is applied to, so no view is shared
        /// between buttons.
        /// </summary>
        private ControlTemplate CreateIconButtonTemplate() {
            return new ControlTemplate(() => {
                var root = new Grid {
                    HeightRequest = 36d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                // The content grid is centred inside the 36-high root: an 18-wide column for the
                // 18x18 icon and a star column for the caption.
                var content = new Grid {
                    ColumnSpacing = 3d,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                };
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18d) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new TintedImage {
                    Margin = new Thickness(0d),
                    HeightRequest = 18d,
                    WidthRequest = 18d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                icon.SetBinding(CachedImage.SourceProperty, new TemplateBinding("ImageSource"));
                // BackColor drives both the icon tint and the caption's text colour, so one
                // property recolours the whole button.
                icon.SetBinding(TintedImage.TintColorProperty, new TemplateBinding("BackColor"));
                content.Children.Add(icon);

                // On Android and iOS the caption fills its cell; elsewhere it keeps default layout
                // options.
                var mobilePlatform = Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS;
                var caption = new Label {
                    Margin = new Thickness(0d),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = mobilePlatform ? LayoutOptions.FillAndExpand : default(LayoutOptions),
                    HorizontalOptions = mobilePlatform ? LayoutOptions.FillAndExpand : default(LayoutOptions),
                };
                Grid.SetColumn(caption, 1);
                // This is null when neither the page nor the application defines MLabel.
                caption.Style = FindStyle("MLabel");
                caption.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                caption.SetBinding(Label.TextColorProperty, new TemplateBinding("BackColor"));
                content.Children.Add(caption);

                root.Children.Add(content);

                // The frame is added last to the same cell, so it draws over the content; a
                // transparent background keeps the content visible.
                var frame = new RoundRectView {
                    BackgroundColor = Color.Transparent,
                };
                frame.SetValue(RoundRectView.CornerRadiusProperty, -1f);
                frame.SetValue(RoundRectView.StrokeColorProperty, Color.Black);
                frame.SetValue(RoundRectView.StrokeWidthProperty, 0.5f);
                root.Children.Add(frame);

                return root;
            });
        }

        /// <summary>
        /// Page resources win over application resources. If the page holds a non-Style value under
        /// the key, the result is null and the application is not searched.
        /// </summary>
        private Style FindStyle(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value)) {
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value)) {
                return value as Style;
            }
            return null;
        }
    }
}
