/*
 * Code-behind for a sheet picker: list selections and taps both pass a sheet index to the bound
 * SymbolListSheetSelectorVM's SelectSheet, and do nothing if the binding context is another type.
 */
using System;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SymbolListSheetSelectorView : ContentView
	{
		public SymbolListSheetSelectorView()
		{
			InitializeComponent ();
		}
		/// <summary>
		/// Clears the list selection at the end, so the same row raises the event again next time;
		/// that reset re-enters this handler with a null item.
		/// </summary>
		void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
			if (e.SelectedItem == null) {
				return; //ItemSelected is called on deselect, which results in SelectedItem being set to null         
			}
			if ((BindingContext is SymbolListSheetSelectorVM))
			{
				var vm = (BindingContext as SymbolListSheetSelectorVM);
				if (e.SelectedItem is KVOwner)
				{
					var si = e.SelectedItem as KVOwner;
					vm.SelectSheet(si.KV["Index"]);
				}
			}
			((ListView)sender).SelectedItem = null;
		}
		void OnTapSheetItem(object sender, EventArgs e) {
			var te = e as TappedEventArgs;
			if (te != null)
			{
				if ((BindingContext is SymbolListSheetSelectorVM))
				{
					var vm = (BindingContext as SymbolListSheetSelectorVM);
					// A non-string tap Parameter reaches SelectSheet as null.
					vm.SelectSheet(te.Parameter as string);
				}
			}
		}
	}
}
