/*
 * Code-behind for a Forms content view; construction loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels {
    public partial class D0007View : ContentView {
        public D0007View () { InitializeComponent (); }
    }
}
