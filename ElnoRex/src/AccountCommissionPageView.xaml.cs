/*
 * Code-behind for a XAML page: the constructor loads the markup and sets a subtitle value, and the
 * ItemSelected handler clears the ListView selection right away, so rows never stay highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
	/// <summary>
	/// 取引手数料・特典適用状況画面
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountCommissionPageView : AppCommon.Views.PageViewBase {

		public AccountCommissionPageView() {
			InitializeComponent();

			// ページタイトル
			_titleSub.Value = "手数料・特典適用状況";
		}

		/// <summary>
		/// ItemSelectedの実装
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
			((ListView)sender).SelectedItem = null;
		}
	}
}
