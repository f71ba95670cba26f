/*
 * Displays a ThemeObj's image, updating it each time a ThemeObj arrives as the binding context;
 * other contexts return early without calling the base handler.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace ElnoRex.Views
{
    public partial class ThemeRankingView : ContentView
    {


        public ThemeRankingView()
        {
            InitializeComponent();
        }



        protected override void OnBindingContextChanged()
        {
            var t = this.BindingContext as ThemeObj;
            if (t == null)
                return;


            // Clearing first makes the next assignment a real change, even when t.Image equals the
            // current source.
            _image.Source = null;
            _image.Source = t.Image;

            base.OnBindingContextChanged();
        }



    }
}
