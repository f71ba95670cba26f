/*
 * Backs a XAML content view whose constructor only builds the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking123CellCurPriceView : ContentView{
		
		public Ranking123CellCurPriceView() {
			// Creates the XAML-declared children; the view is empty without this call.
			InitializeComponent();
		}
		

	}
}
