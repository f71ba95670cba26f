/*
 * Code-behind for a Xamarin.Forms page whose layout is XAML compiled at build time.
 */
using System.Reactive.Linq;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewsCategoryPageView : NewsCategoryPageViewBase
	{
		public NewsCategoryPageView ()
		{
			// Builds the XAML-declared elements, so they exist only after this call.
			InitializeComponent ();
		}
	}
}
