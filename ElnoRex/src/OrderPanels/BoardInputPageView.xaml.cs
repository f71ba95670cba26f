/*
 * Code-behind for a Xamarin.Forms view whose content is defined in XAML.
 */
using Xamarin.Forms;

namespace ElnoRex.Views.OrderPanels
{
	public partial class BoardInputPageView : ContentView
	{
		public BoardInputPageView ()
		{
			// Loads the XAML-declared children, so they exist once construction finishes.
			this.InitializeComponent ();
		}
	}
}
