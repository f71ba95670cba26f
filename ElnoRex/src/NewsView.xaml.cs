/*
 * Forwards list selections to ItemSelected and, whenever the binding context changes, sets a
 * single refine nav-bar button bound to the news list view model's command.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using AppCommon.Views;
using Xamarin.Forms;

using MELSALIN.Model;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
	public partial class NewsView : AppCommon.Views.NewsViewBase {
		bool fInitialized = false;
		public NewsView() {
			InitializeComponent();
		}
        
		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();

			// Binding context can change repeatedly, so this flag keeps the handler from being
			// subscribed more than once.
			if (!fInitialized) {
				this.list.ItemSelected += (s, e) => ItemSelected(s, e);
				this.fInitialized = true;
			}

			// 絞込みをセット
			var vm = this.BindingContext as NewsListViewModel;
			// Any other context type leaves the nav buttons unchanged.
			if (vm == null) return;
            this._navBtnSub.Value = new[] { new NavigateBarButton { Icon = "refine.png", Command = vm.ToRefineCmd} };
        }
	}
}
