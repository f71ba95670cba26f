/*
 * Base page for a theme list: a selected ThemeObj row goes to SymbolSearchThemeVM.ToDetail, and
 * then the selection is cleared.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;



namespace AppCommon.Views
{
	public abstract class SymbolSearchThemePageViewBase : PageViewBase
	{
		public SymbolSearchThemePageViewBase() { }
		public SymbolSearchThemePageViewBase(String title)
		{
			this._titleSub.Value = title;
		}

		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem;
			if (item == null) return;
			if (this.BindingContext is SymbolSearchThemeVM vm && e.SelectedItem is ThemeObj obj)
			{
				if (vm != null && obj != null)
				{
					vm.ToDetail(obj);
				}
			}
			((ListView)sender).SelectedItem = null;
		}

	}
}
