/*
 * Shows a ranking page whose content area switches to a per-category view each time the view
 * model's category stream emits, and hides a cover grid for users that ModelCommonUtil.isAccUser
 * accepts. Category strings act as keys into categoryMap, which InitCategoryMap fills. Both
 * subscriptions last until OnClose disposes them.
 */
using System;

using Xamarin.Forms;

using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;
using AppCommon;
using AppCommon.Views;
using System.Reactive.Linq;

namespace ElnoRex.Views {
	public partial class RankingPageView : RankingPageViewBase, IOnClose {

		IDisposable _cateDisp;
		IDisposable _userD;
		public RankingPageView () {
			InitializeComponent ();

			var loginMgr = MELSALIN.Services.resolve<ILoginMgr> ();
			_userD = loginMgr.CurrentUserOb.WeakSubscribe (user => {
				// The visibility change is posted to the main thread, where Xamarin.Forms expects
				// UI updates.
				Device.BeginInvokeOnMainThread(() =>{
					var isAccUser = ModelCommonUtil.isAccUser(user); 
					_coverGrid.IsVisible = !isAccUser; 
				}); 
			});
		}
			
		/// <summary>
		/// Each view is created once here and reused whenever its key is selected again.
		/// </summary>
		protected override void InitCategoryMap () {
			categoryMap.Add ("値上がり率", new Ranking.Ranking101View());
			categoryMap.Add ("値下がり率", new Ranking.Ranking201View());
			categoryMap.Add ("出来高", new Ranking.Ranking301View());
			categoryMap.Add ("売買代金", new Ranking.Ranking401View());
			categoryMap.Add ("TICK回数", new Ranking.Ranking501View());
			categoryMap.Add ("出来高急増", new Ranking.Ranking601View());
			categoryMap.Add ("売買代金急増", new Ranking.Ranking701View());

			categoryMap.Add ("信用売残増", new Ranking.Ranking10001View());
			categoryMap.Add ("信用売残減", new Ranking.Ranking10011View());
			categoryMap.Add ("信用買残増", new Ranking.Ranking10101View());
			categoryMap.Add ("信用買残減", new Ranking.Ranking10201View());
			categoryMap.Add ("信用高倍率", new Ranking.Ranking10301View());
			categoryMap.Add ("信用低倍率", new Ranking.Ranking10401View());

			categoryMap.Add ("業種別指数値上がり率", new Ranking.Ranking801View());
			categoryMap.Add ("業種別指数値下がり率", new Ranking.Ranking802View());
		}

		protected override void OnBindingContextChanged() {

			base.OnBindingContextChanged ();
			var vm = BindingContext as RankingViewModelBase;
			if (null == vm) return;


			// Drops any subscription to a previous view model, so its CategorySub no longer drives
			// the content.
			_cateDisp?.Dispose();
			_cateDisp = vm.CategorySub.AsObservable().WeakSubscribe(c => {
				if (c == ("業種別指数")) {
					// For example, an Exchange of "値上がり率" yields "業種別指数値上がり率", which is one of the
					// map keys.
					c += vm.Exchange; // 業種別指数を選択したとき
				}
				// A key missing from the map leaves the current content unchanged.
				if (categoryMap.ContainsKey(c)) _contentView.Content = categoryMap [c];
			});
		}

		void DisposeIfNeedBe() {
			// Setting the fields to null makes a repeated call a no-op.
			_cateDisp?.Dispose();
			_cateDisp = null;

			_userD?.Dispose();
			_userD = null;

		}

		public void OnClose () {
			DisposeIfNeedBe ();
		}
	}

}
