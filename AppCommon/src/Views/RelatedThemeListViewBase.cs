/*
 * Shows the bound RelatedThemeListVM's theme items as buttons in the "_symbolLists" grid. It
 * builds one button per item and passes them to GridUtil.ItemsToGrid with the count 2.
 */
using System;
using MELSALIN.Model;
using Xamarin.Forms;


namespace AppCommon.Views
{
	public abstract class RelatedThemeListViewBase : ContentView
	{
		protected   Func<object, View>    _btnFactory;

		public virtual Grid SymbolLists => this.FindByName<Grid>("_symbolLists");

		public RelatedThemeListViewBase() : base()
		{
			// Each item must be a RelatedThemeListItem; its Text and Cmd become the button's
			// caption and command. The colors are dynamic resource references, so changing those
			// resources restyles existing buttons.
			_btnFactory = (item) =>
			{
				var iitem = item as RelatedThemeListItem;
				var View = new Button()
				{
					Text = iitem.Text,
					Command = iitem.Cmd,
				};
				View.SetDynamicResource(Button.TextColorProperty, "ContentMainColor");
				View.SetDynamicResource(Button.BackgroundColorProperty, "AccentOffColor");

				return View;
			};
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var vm = this.BindingContext as MELSALIN.Model.RelatedThemeListVM;
			// Any other context type leaves the grid untouched.
			if (null == vm) { return; }

			AppCommon.Utils.GridUtil.ItemsToGrid(SymbolLists, 2, vm.ThemeListItems.Items, _btnFactory);
		}
	}
}
