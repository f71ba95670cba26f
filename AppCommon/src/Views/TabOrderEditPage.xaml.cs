/*
 * Code-behind for a page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppCommon.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabOrderEditPage : TabOrderEditPageBase
	{
		public TabOrderEditPage ()
		{
			// Creates the controls declared in the page's XAML.
			InitializeComponent ();
		}
	}
}
