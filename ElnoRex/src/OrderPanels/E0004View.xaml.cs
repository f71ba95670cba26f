/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class E0004View : ContentView
    {
        public E0004View()
        {
            // Builds the XAML-defined children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
