/*
 * Shows a bound ThemeObj's image, reloading it whenever the view's binding context changes.
 */
using AppCommon.Controls;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThemeView : ContentView
    {
        
        public ThemeView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            var themeObj = BindingContext as ThemeObj;
            if (themeObj == null) return;

            // Setting null first makes the next assignment a real property change, even when the
            // new source equals the old one.
            _image.Source = null;
            _image.Source = themeObj.Image;

            base.OnBindingContextChanged();
        }
    }
}
