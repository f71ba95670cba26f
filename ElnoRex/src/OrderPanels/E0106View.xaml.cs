/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    public partial class E0106View : ContentView
    {
        public E0106View()
        {
            // Builds the XAML-declared controls; they are unset until this runs.
            InitializeComponent();
        }
    }
}
