using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms;

namespace ElnoRex.Views
{
	public partial class SLTOUListPageView
	{
		// The named elements InitializeComponent builds and the code-behind uses.
		private Grid _header;
		private SwitchView _svHeader;
		private Grid _header1;
		private Grid _header2;
		private CellSwitchListView _list;

		private sealed partial class ListRowTemplate
		{
			// Set by InitializeComponent: the template, list, grid, login cover and page, nearest first.
			internal object[] parentValues;

			internal object root;
		}
	}
}
