/*
 * Code-behind for a Xamarin.Forms view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExRatePageView : ContentView
    {
        public ExRatePageView()
        {
            // Builds the view from its XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
