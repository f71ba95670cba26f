/*
 * Code-behind for a compiled XAML page that runs the base binding-context handling, then sets a
 * fixed subtitle each time the context changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DividedReceiveSettingPageView : PageViewBase
	{
		public DividedReceiveSettingPageView ()
		{
			InitializeComponent ();
		}
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Because this runs after the base call, any value the base handler writes to
            // _titleSub is replaced by this fixed text.
            _titleSub.Value = "配当金受取方式変更";
        }
    }
}
