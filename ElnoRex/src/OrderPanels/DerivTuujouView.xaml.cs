/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DerivTuujouView : ContentView
    {
        public DerivTuujouView()
        {
            // Builds the XAML-declared controls; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
