/*
 * Code-behind for a Xamarin.Forms list cell; its whole layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CRSymbolCell : ViewCell
	{
		public CRSymbolCell ()
		{
			InitializeComponent ();
		}
	}
}
