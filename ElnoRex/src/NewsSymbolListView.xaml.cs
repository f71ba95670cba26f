/*
 * Code-behind for a XAML view whose symbol button rows are 40 units tall.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;

namespace ElnoRex.Views
{
	public partial class NewsSymbolListView : NewsSymbolListViewBase
	{
        public override double SymbolBtnRowHeight => 40;

        public NewsSymbolListView ()
		{
			// Builds the XAML-defined controls; named elements are null before this runs.
			InitializeComponent ();
		}
	}
}
