/*
 * Page base for a list bound to SLTOUListVM. Binding installs a single nav bar button with a
 * refresh icon that calls vm.Reload. Tapping a row passes the row to vm.ToConfirm and then clears
 * the selection.
 */
using Xamarin.Forms;

using MELSALIN.Model;

//FSharp
using M = Microsoft.FSharp.Core;

namespace AppCommon.Views
{
	public abstract class SLTOUListPageViewBase : PageViewBase
	{
		public SLTOUListPageViewBase() : base()
		{
			_titleSub.Value = "単元未満株 買取請求";
		}

		/// <summary>
		/// Lets subclasses supply their own subtitle instead of the default one.
		/// </summary>
		public SLTOUListPageViewBase(string title) : base()
		{
			_titleSub.Value = title;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var vm = this.BindingContext as SLTOUListVM;
			if (null == vm) { return; }

			this._navBtnSub.Value = new[]
			{
				new NavigateBarButton () 
				{ 
					Command=new Command(vm.Reload), 
					Icon=new FileImageSource(){ File="refresh.png" },
				}
			};

		}

		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection below raises this event again with null, and this return ends
			// that call.
			if (null == e.SelectedItem)
			{
				return;
			}

			var vm = this.BindingContext as SLTOUListVM;
			if (null != vm)
			{
				var item = e.SelectedItem as KVOwner;
				// item is null when the row is not a KVOwner, and it is passed on as it is.
				vm.ToConfirm(item);
			}
			((ListView)sender).SelectedItem = null; //to disable 
		}
	}
}
