/*
 * Code-behind for a XAML page whose behavior comes from its base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Setting
{
	public partial class SettengSelectPageView : AppCommon.Views.Setting.SettengSelectPageViewBase
	{
		public SettengSelectPageView()
		{
			// Builds the layout from the paired XAML file before the page is used.
			InitializeComponent();
		}
	}
}
