/*
 * Declares a Xamarin.Forms content view whose layout is defined in XAML compiled at build time.
 */
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E0002View : ContentView
    {
        public E0002View()
        {
            // Builds the controls declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
