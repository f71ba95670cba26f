/*
 * Page base that, when bound to a NewsCategoryViewModel, sets the sub-title and a single back-icon
 * navigation button wired to that view model's CancelCmd.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class NewsCategoryPageViewBase: PageViewBase
	{
		ItemsView _itemsView => this.FindByName<ItemsView>("_itemsView");
		public NewsCategoryPageViewBase()
		{
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext is NewsCategoryViewModel vm)
			{
			}
			else
			{
				// Any other binding context leaves the title and buttons unchanged.
				return;
			}

			this._titleSub.Value = "ニュース設定";
			this._navBtnSub.Value = new[] {
				new NavigateBarButton
				{
					Text = "キャンセル",
					Command = vm.CancelCmd,
					Icon = new FileImageSource { File = "back.png" }
				}
			};
		}
	}
}
