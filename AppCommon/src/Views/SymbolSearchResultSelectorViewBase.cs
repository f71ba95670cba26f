/*
 * Base page for a selector over search results that declares its own close button. When bound to
 * SymbolSearchResultSelectorViewModel, it puts a register button bound to RegsterCmd on the right
 * and a cancel button bound to CancelCmd on the left.
 */
using Xamarin.Forms;

using MELSALIN.Model;
using MELSALIN.Common;


namespace AppCommon.Views
{
	public abstract class SymbolSearchResultSelectorViewBase : PageViewBase
	{
		public override bool HasOriginalCloseBtn => true;
		public SymbolSearchResultSelectorViewBase() {
			this._titleSub.Value = "銘柄追加";
		}
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (!(this.BindingContext is SymbolSearchResultSelectorViewModel vm)) return;

			this._navBtnSub.Value = new NavigateBarButton[]
			{
				new NavigateBarButton
				{
					Text = "登録" ,
					Command = vm.RegsterCmd			}
			};

			this._navLBtnSub.Value = new NavigateBarButton[]
			{
				new NavigateBarButton
				{
					Text = "キャンセル" ,
					Command = vm.CancelCmd
				}
			};
		}

	}
}
