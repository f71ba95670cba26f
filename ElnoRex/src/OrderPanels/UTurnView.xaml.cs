/*
 * Xamarin.Forms content view with no behaviour beyond loading its XAML layout.
 */
using Xamarin.Forms;

namespace ElnoRex.Views.OrderPanels {
	public partial class UTurnView : ContentView {
		public UTurnView() {
			// Creates the elements declared in XAML.
			InitializeComponent();
		}
	}
}
