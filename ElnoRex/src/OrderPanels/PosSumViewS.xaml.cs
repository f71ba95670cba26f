/*
 * Code-behind for a Xamarin.Forms view that builds its content from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PosSumViewS : ContentView
	{
		public PosSumViewS ()
		{
			InitializeComponent ();
		}
	}
}
