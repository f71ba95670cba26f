/*
 * Xamarin.Forms content view whose layout is built from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;


namespace ElnoRex.Views.OrderPanels {
	public partial class X0001View : Xamarin.Forms.ContentView {
		public X0001View() {
			InitializeComponent();
		}
	}
}
