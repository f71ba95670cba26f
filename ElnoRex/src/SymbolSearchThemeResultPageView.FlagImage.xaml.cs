/*
 * Builds a 20-unit-high flag image whose source is bound to its binding context through a
 * converter looked up by key in page, then application, resources.
 */
using Xamarin.Forms;

namespace ElnoRex.Views
{
    public partial class SymbolSearchThemeResultPageView : AppCommon.Views.SymbolSearchThemeResultPageViewBase
    {
        private object LoadFlagImage()
        {
            var image = new Image
            {
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 20D
            };
            // If neither dictionary holds the key, the converter is null and the binding passes
            // the context object through unconverted.
            var converter = (IValueConverter)FindStaticResource("FlagConvAll");
            image.SetBinding(Image.SourceProperty, new Binding(".", converter: converter));
            image.VerticalOptions = LayoutOptions.Center;
            return image;
        }

        private object FindStaticResource(string key)
        {
            // The page is checked first, so a page entry shadows an application entry with the
            // same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
