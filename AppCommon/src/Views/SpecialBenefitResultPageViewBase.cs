/*
 * Result list page base. Tapping a row opens its detail through
 * SpecialBenefitResultViewModel.SpecialBenefitDetailView, and the selection is then cleared.
 */
using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class SpecialBenefitResultPageViewBase : PageViewBase
	{
		public SpecialBenefitResultPageViewBase() : base()
		{
			_titleSub.Value = "株主優待検索";
		}

		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Setting SelectedItem to null below fires this handler again with null, and this
			// return stops that call.
			if (null == e.SelectedItem)
			{
				return;
			}

			var vm = this.BindingContext as SpecialBenefitResultViewModel;
			if (null != vm)
			{
				var item = e.SelectedItem as KVOwner;
				// A missing view model or a row that is not a KVOwner skips navigation, but the
				// row is still deselected.
				if (null != item)
				{
					vm.SpecialBenefitDetailView(item);
				}
			}
			((ListView)sender).SelectedItem = null; //to disable 
		}
	}
}
