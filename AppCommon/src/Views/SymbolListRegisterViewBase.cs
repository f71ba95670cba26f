/*
 * Sheet selection page: binding a SymbolListRegisterViewModel adds a left cancel button that calls
 * vm.Cancel, and tapping a row runs that row's SomeCommand.
 */
using Xamarin.Forms;

using MELSALIN.Model;

namespace AppCommon.Views
{
	public abstract class SymbolListRegisterViewBase : PageViewBase
	{
		public override bool HasOriginalCloseBtn => true;

		public SymbolListRegisterViewBase() : base()
		{
			_titleSub.Value = "シート選択";
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var vm = this.BindingContext as SymbolListRegisterViewModel;
			// Any other context type leaves the nav bar unchanged.
			if (null == vm) { return; }

			this._navLBtnSub.Value = new[]
			{
				new NavigateBarButton () { Text="キャンセル", Command=new Command(vm.Cancel) },
			};
		}

		protected virtual void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (null != e.SelectedItem)
			{
				var item = e.SelectedItem as KVOwner;
				// SomeCommand runs with a null parameter, and the selection is cleared afterwards
				// in every case.
				item.SomeCommand.Execute(null);
			}
			((ListView)sender).SelectedItem = null; //to disable 
		}
	}
}
