/*
 * Backs a Xamarin.Forms content view with build-compiled XAML; construction only loads that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StockPriceAnalysisCompView : ContentView
	{
		public StockPriceAnalysisCompView ()
		{
			// Creates the controls declared in the XAML before anything uses them.
			InitializeComponent ();
		}
	}
}
