/*
 * Parses the page's XAML at runtime and applies it to this instance, building its elements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlFilePath("Views/AccountPL/AccountPLDetailPageView.xaml")]
	public partial class AccountPLDetailPageView : AppCommon.Views.AccountPLDetailPageViewBase
	{
		private void __InitComponentRuntime()
		{
			// The type argument selects which embedded XAML is loaded.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AccountPLDetailPageView));
		}
	}
}
