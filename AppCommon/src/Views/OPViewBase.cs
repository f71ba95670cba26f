/*
 * List view for an OPViewViewModel that scrolls its list to the row the view model requests and
 * forwards taps inside a row to the view model's detail navigation. It asks the view model to run
 * ScrollToATMIfPossible once the list has a height, both when the context is bound and on every
 * later size change of the list.
 */
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Common;
using System.Threading.Tasks;

namespace AppCommon.Views
{
	public class OPViewBase : Xamarin.Forms.ContentView
	{
        ListView _listview => this.FindByName<ListView>("list");
        bool fInitialized=false;

        public OPViewBase()
        {
		}

        /// <summary>
        /// A list with no height yet has not been laid out, so the request is left for the next
        /// size change.
        /// </summary>
        void ScrollToATMIfPossible()
        {
            if (!(BindingContext is OPViewViewModel vm)) return;
            if (_listview.Height > 0 && vm != null)
                vm.ScrollToATMIfPossible();
        }



		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if(!(BindingContext is OPViewViewModel vm))return;

            // The size handler is attached only once per view instance, however often the binding
            // context changes.
            if(!fInitialized){
                _listview.SizeChanged += (sender, e) => ScrollToATMIfPossible();
                fInitialized = true;
            }

            // The scroll is posted to the main thread without animation, and DidScroll is set only
            // if the list already had a height.
            vm.ScrollTo += (s, e) => {
                Task.Run(()=>Device.BeginInvokeOnMainThread(()=> {
                    this._listview.ScrollTo(e, ScrollToPosition.Center,false);
                    if(_listview.Height>0)vm.DidScroll = true;
                    }));
            };
            ScrollToATMIfPossible();
		}

        protected void OnTapped(object sender, bool isput)
        {
            var vm=BindingContext as OPViewViewModel;if(vm==null)return;

            // The tapped Grid is expected to sit in another Grid directly inside a ViewCell; taps
            // are forwarded only when that cell's context is a KVOwner.
            var obj=(sender as Grid).Parent as Grid;
            var vc=obj.Parent as ViewCell;
            KVOwner vdv=vc.BindingContext as KVOwner;if(vdv!=null){
			    vm.ToOPViewDetailView(isput,vdv);
            }
        }

		/// <summary>
		/// Clears the selection right away so a row can be selected again.
		/// </summary>
		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
        }

    }
}
