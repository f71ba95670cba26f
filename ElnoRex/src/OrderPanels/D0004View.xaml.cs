/*
 * Reusable Forms content view whose constructor builds its XAML-declared layout through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels {
    public partial class D0004View : ContentView {
        public D0004View () { InitializeComponent (); }
    }
}
