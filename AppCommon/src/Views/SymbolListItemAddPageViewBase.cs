/*
 * Page for adding symbols. "_content" shows the view ViewMgr builds for vm.CurrentVM and rebuilds
 * it on every SearchType change. The nav bar gets a register button on the right and a cancel
 * button on the left.
 */
using MELSALIN.Model;
using MELSALIN.Model.Core;
using MELSALIN.Common;

using Xamarin.Forms;





using AppCommon.Util;
using Microsoft.FSharp.Core;
namespace AppCommon.Views
{
	public abstract class SymbolListItemAddPageViewBase : PageViewBase
	{
		private ContentView _content => this.FindByName<ContentView>("_content");
		public override bool HasOriginalCloseBtn => true;

		ViewMgr                                     _vMgr = MELSALIN.Services.resolve<ViewMgr>();

		public SymbolListItemAddPageViewBase() : base()
		{
			_titleSub.Value = "銘柄追加";
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var vm = this.BindingContext as SymbolListItemAddVM;
			if (null == vm) { return; }

			// Each change builds a new view with VMToViewWithBind; nothing is cached between
			// search types.
			vm.SearchType.Changed += (s, e) =>
				_content.Content = _vMgr.VMToViewWithBind(vm.CurrentVM);

			// Shows the current search type's view right away, since the handler above fires only
			// on later changes.
			_content.Content = _vMgr.VMToViewWithBind(vm.CurrentVM);

			this._navBtnSub.Value = new[]
			{
				new NavigateBarButton () { Text="登録", Command=vm.RegisterCmd },
			};

			this._navLBtnSub.Value = new[]
			{
				new NavigateBarButton () { Text="キャンセル", Command=vm.CancelCmd },
			};
		}
	}
}
