/*
 * Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using AppCommon;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ElnoRex.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SimpleAccountPLDetailCellView : ContentView {
		public SimpleAccountPLDetailCellView () {
			// Builds the children declared in XAML; without this call the view stays empty.
			InitializeComponent ();
		}
	}
}
