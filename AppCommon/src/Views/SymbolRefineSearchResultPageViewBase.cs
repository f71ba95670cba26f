/*
 * Base page for refine-search results. It shows the first of two header and list pairs, swaps both
 * on a header tap, and adds a right-hand button bound to RegistCmd. Selected rows go to
 * SymbolRefineSearchResultVM.ToDetail.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;

using MELSALIN.Common;

namespace AppCommon.Views
{
	public abstract class SymbolRefineSearchResultPageViewBase : PageViewBase
	{
		SwitchView _switchViewHeader => this.FindByName<SwitchView>("_switchViewHeader");
		Grid _header1 => this.FindByName<Grid>("_header1");
		Grid _header2 => this.FindByName<Grid>("_header2");

		SwitchView _switchView => this.FindByName<SwitchView>("_switchView");
		ListView _list1 => this.FindByName<ListView>("_list1");
		ListView _list2 => this.FindByName<ListView>("_list2");

		/// <summary>
		/// The parameterless constructor sets a fixed default title; the other constructor uses the
		/// caller's title instead.
		/// </summary>
		public SymbolRefineSearchResultPageViewBase()
		{
			this._titleSub.Value = "銘柄検索結果";
		}

		public SymbolRefineSearchResultPageViewBase(String title)
		{
			this._titleSub.Value = title;
		}

		Boolean isView1 = true;
		
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Any other binding context leaves the views and buttons unchanged.
			if (!(this.BindingContext is SymbolRefineSearchResultVM vm)) return;
			if (this._header1 != null)
			{
				this._switchViewHeader.CurrentView = this._header1;
			}
			if (this._list1 != null)
			{
				this._switchView.CurrentView = this._list1;
			}

			this._navBtnSub.Value = new NavigateBarButton[]{
				new NavigateBarButton{ Text = "登録" , Command = vm.RegistCmd}
			};
		}

		/// <summary>
		/// Header and list flip together: the first tap shows _list2 and _header2, the next returns
		/// to _list1 and _header1.
		/// </summary>
		protected void HeaderTapped(object sender, EventArgs e)
		{
			this.isView1 = !this.isView1;
			this._switchView.CurrentView = isView1 ? this._list1 : this._list2;
			this._switchViewHeader.CurrentView = isView1 ? this._header1 : this._header2;
		}

		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem;
			if (item == null) return;
			if (this.BindingContext is SymbolRefineSearchResultVM vm) {
				// The item is converted with an as-cast, so a row that is not a KVOwner reaches
				// ToDetail as null.
				vm.ToDetail(e.SelectedItem as KVOwner);
			}
			((ListView)sender).SelectedItem = null;
		}
		

	}

}
