/*
 * Page base whose list selection opens the detail view for the chosen row through
 * SpecialBenefitViewModel.SpecialBenefitDetailView, then clears the selection.
 */
using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class SpecialBenefitPageViewBase : PageViewBase
	{
		public SpecialBenefitPageViewBase() : base()
		{
			_titleSub.Value = "株主優待検索";
		}

		private void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises this event again with null, and this return ends
			// that call.
			if (null == e.SelectedItem)
			{
				return;
			}

			var vm = this.BindingContext as SpecialBenefitViewModel;
			if (null != vm)
			{
				var item = e.SelectedItem as KVOwner;
				// A row that is not a KVOwner is skipped but still deselected.
				if (null != item)
				{
					vm.SpecialBenefitDetailView(item);
				}
			}
			((ListView)sender).SelectedItem = null; //to disable 
		}
	}
}
