/*
 * A Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E0006View : ContentView
    {
        public E0006View()
        {
            // Builds the elements declared in the paired XAML; without it the view stays empty.
            InitializeComponent();
        }

    }
}
