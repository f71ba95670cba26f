/*
 * Base view that shows one of two matching header and list pairs, found by name in the subclass
 * markup. Tapping the header swaps both pairs together, and a selected row goes to
 * SymbolListSheetVM.ToSymbolDetailView.
 */
using System;
using MELSALIN.Model;
using Xamarin.Forms;


namespace AppCommon.Views
{
	public abstract class SymbolListSheetViewBase : ContentView
	{
		/// <summary>
		/// Each access looks the element up by name again; the result is null when the markup has
		/// no element of that name.
		/// </summary>
		SwitchView _switchViewHeader => this.FindByName<SwitchView>("_switchViewHeader");
		SwitchView _switchView => this.FindByName<SwitchView>("_switchView");
		Grid _header1 => this.FindByName<Grid>("_header1");
		Grid _header2 => this.FindByName<Grid>("_header2");
		ListView _list1 => this.FindByName<ListView>("_list1");
		ListView _list2 => this.FindByName<ListView>("_list2");

		public SymbolListSheetViewBase()
		{
			
		}

		/// <summary>
		/// On each new binding, the first list and the first header are shown, if the markup
		/// defines them.
		/// </summary>
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (this._list1 != null)
			{
				this._switchView.CurrentView = this._list1;
			}
			if (this._header1 != null)
			{
				this._switchViewHeader.CurrentView = this._header1;
			}

			
		}

		/// <summary>
		/// True means the first list and first header are visible.
		/// </summary>
		private Boolean isView1 = true;
		/// <summary>
		/// Header and list flip together, so from the start one tap shows _list2 with _header2 and
		/// a second tap returns to _list1 with _header1.
		/// </summary>
		protected virtual void HeaderTapped(object sender, EventArgs e)
		{
			this.isView1 = !this.isView1;
			this._switchView.CurrentView = isView1 ? this._list1 : this._list2;
			this._switchViewHeader.CurrentView = isView1 ? this._header1 : this._header2;
		}

		protected virtual void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem;
			if (item == null) return;
			if (this.BindingContext is SymbolListSheetVM vm && e.SelectedItem is KVOwner kv)
			{
				vm.ToSymbolDetailView(kv);
			}
			((ListView)sender).SelectedItem = null;
		}

	}
}
