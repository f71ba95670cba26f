/*
 * Base page for symbol search; subclasses supply the input field, search button, result list,
 * search icon and placeholder. On binding to SymbolSearchVM, both typing and a button click run
 * SearchCmd with the current text. The search icon and placeholder are visible only while the
 * input is empty. Selected cells go to TransitionPage, and a right-hand button is bound to
 * ToRegisterViewCmd.
 */
using System;
using Xamarin.Forms;

using MELSALIN.Common;
using MELSALIN.Model;
#pragma warning disable CS0108

namespace AppCommon.Views
{
	public abstract class SymbolSearchViewBase : PageViewBase
	{ 

		protected abstract Entry Input { get; }
		protected abstract Button SearchBtn { get; }
		protected abstract ListView SelectableList { get; }
		protected abstract Image Searchicon { get; }
		protected abstract Label Placeholder { get; }

		/// <summary>
		/// Set on each binding, and left null when the context is not a SymbolSearchVM.
		/// </summary>
		SymbolSearchVM vm;
		protected override void OnBindingContextChanged()
		{

			base.OnBindingContextChanged();

			this.vm = this.BindingContext as SymbolSearchVM;
			if (this.vm == null) return;

			this.Input.TextChanged += (s, e) =>
			{
				// Typing passes false and the button passes true as the second argument, so the
				// view model can tell the two sources apart.
				var param = new SearchCmdParam(Input.Text, false);
				vm.SearchCmd.Execute(param);
				// The icon and placeholder hide as soon as the text is non-empty, and show again
				// for null or "".
				this.Searchicon.IsVisible = this.Placeholder.IsVisible = String.IsNullOrEmpty(Input.Text);
			};

			this.SearchBtn.Clicked += (s, e) => {

				var param = new SearchCmdParam(Input.Text, true);
				vm.SearchCmd.Execute(param);
				this.Searchicon.IsVisible = this.Placeholder.IsVisible = String.IsNullOrEmpty(Input.Text);
			};

			this.SelectableList.ItemAppearing += this.SelectableList_ItemAppearing;

			this._navBtnSub.Value =
					new NavigateBarButton[]{ new NavigateBarButton{ 
												 Text = "登録" ,
												 Command=vm.ToRegisterViewCmd,
											}
					};
		}

		/// <summary>
		/// While vm.Selectable is true, each appearing item sets the list height to the page's
		/// current height.
		/// </summary>
		protected virtual void SelectableList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			if (this.vm != null && this.vm.Selectable)
			{
				this.SelectableList.HeightRequest = this.Height;
			}
		}


		/// <summary>
		/// The cast requires every list item to be a SymbolSearchCellVM; after handing it on, the
		/// selection is cleared, and the resulting null call does nothing.
		/// </summary>
		protected virtual void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null)
				this.vm.TransitionPage((SymbolSearchCellVM)e.SelectedItem);
			((ListView)sender).SelectedItem = null;
		}

	}
}
