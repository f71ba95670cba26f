/*
 * Code-behind for a XAML-compiled content view; its constructor just builds the declared markup.
 */
using FFImageLoading.Forms.Args;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.SymbolInfo {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SILCView : ContentView {
		public SILCView() {
			InitializeComponent();
		}
	}
}
