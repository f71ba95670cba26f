/*
 * A XAML-backed content view whose constructor builds its markup-declared controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChartFullCtrlsContent : ContentView
	{
		public ChartFullCtrlsContent ()
		{
			// Creates the controls declared in the compiled XAML.
			InitializeComponent ();
		}
	}
}
