/*
 * Base view for picking a sheet: choosing a list row or tapping a sheet item passes a sheet index
 * string to SymbolListSheetSelectorVM.SelectSheet.
 */
using System;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views
{
	public abstract class SymbolListSheetSelectorViewBase : ContentView
	{
		
		protected virtual void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem;
			if (item == null) return;
			// Rows must be KVOwner items, and the index is read from their "Index" key; the
			// selection is then cleared, and the null check above absorbs the resulting second
			// call.
			if (this.BindingContext is SymbolListSheetSelectorVM vm && e.SelectedItem is KVOwner kv)
			{
				vm.SelectSheet(kv.KV["Index"]);
			}
			((ListView)sender).SelectedItem = null;
		}

		protected virtual void OnTapSheetItem(object sender, EventArgs e)
		{
			if (e is TappedEventArgs tapE && this.BindingContext is SymbolListSheetSelectorVM vm)
				vm.SelectSheet(tapE.Parameter as String);
		}

	}
}
