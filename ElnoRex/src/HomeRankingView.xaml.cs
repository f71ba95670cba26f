/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;
using ElnoRex.Controls;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeRankingView : ContentView {
		public HomeRankingView() {
			// Builds the elements declared in the paired XAML; named element fields stay null
			// until then.
			InitializeComponent();
		}
	}
}
