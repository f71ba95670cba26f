/*
 * Xamarin.Forms content view; its constructor only loads the paired XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;


namespace ElnoRex.Views.OrderPanels {
	public partial class X0005View : Xamarin.Forms.ContentView {
		public X0005View() {
			InitializeComponent();
		}
	}
}
