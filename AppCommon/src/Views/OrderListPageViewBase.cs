/*
 * Drives an order list page that shows one of two list and header pairs and passes taps on to an
 * OrderListViewModel. When that view model becomes the binding context, the page shows the first
 * pair, installs two navigation bar buttons, attaches its AppsFlyer handler and calls the API when
 * CanUse is set. OnClose detaches that handler again. Header taps swap the list and the header
 * together, and row taps hand the tapped item to the view model.
 */
using System;
namespace AppCommon.Views {
	using Xamarin.Forms;
	using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
	public abstract class OrderListPageViewBase : PageViewBase, ICommandable {

        #region UI関連
        SwitchView _switchViewHeader => this.FindByName<SwitchView>("_switchViewHeader");
        Grid _header1 => this.FindByName<Grid>("_header1");
        Grid _header2 => this.FindByName<Grid>("_header2");
        SwitchView _switchView => this.FindByName<SwitchView>("_switchView");
        ListView _list1 => this.FindByName<ListView>("_list1");
        ListView _list2 => this.FindByName<ListView>("_list2");
        /// <summary>
        /// Tracks which pair is shown: true means _list1 with _header1. It starts true to match the
        /// pair that OnBindingContextChanged selects.
        /// </summary>
        bool isView1 = true;
        #endregion

        public OrderListPageViewBase() {
            _titleSub.Value = "本日の注文";
        }

        /// <summary>
        /// OrderListViewModel 専用
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title) {
            _titleSub.Value = title;
            var subj = new Subject<string>(title);
        }

        protected override void OnBindingContextChanged () {
            base.OnBindingContextChanged();
            if (this.BindingContext is OrderListViewModel vmo) {

                #region UI関連
                // Each switch is set to the first pair only when that element exists.
                if (_list1 != null) _switchView.CurrentView = _list1;
                if (_header1 != null) _switchViewHeader.CurrentView = _header1;
				_navBtnSub.Value = new [] {
					new NavigateBarButton() { Text = "設定", Command = vmo.RefineViewShowCmd, Icon = new FileImageSource { File = "refine.png" } },
					new NavigateBarButton() { Text = "更新", Command = new Command (vmo.Reload), Icon = new FileImageSource { File = "refresh.png" } }
				};
                #endregion

                // AppsFlyer イベント送信
                var aMgr = vmo.AppsFlyerVM;
                aMgr.AppsFlyerEvt += OnAppsFlyerEvent;
                // The handler is attached before the API call, so an event raised during that call
                // still reaches OnAppsFlyerEvent.
                if (vmo.CanUse) aMgr.CallAPI();
			}
		}
        
		void OnAppsFlyerEvent(object sender, EvtAppsFlyerAPI e) {
			// Only the executed-trade flag leads to logging. After logging, the view model is told
			// the first send happened, if the binding context is still an OrderListViewModel.
			if (e.AFYakujo) {
                DependencyService.Get<IAppsFlyerEvent>().EventLog("取引ー約定済");
                var vmo = this.BindingContext as OrderListViewModel;
                if (vmo != null) {
                    var aMgr = vmo.AppsFlyerVM;
                    aMgr.SetAFFirstSendYakujo();
                }
            }
		}

        /// <summary>
        /// ListView ヘッダータップしたときの動作
        /// </summary>
        protected void HeaderTapped(object sender, EventArgs e) {
            // Both switches read the same flag, so list and header always change as a pair: the
            // first tap shows _list2 with _header2, and the next tap goes back.
            isView1 = !isView1;
            _switchView.CurrentView = isView1 ? _list1 : _list2;
            _switchViewHeader.CurrentView = isView1 ? _header1 : _header2;
        }

        /// <summary>
        /// ListView 注文がタップされたときの動作
        /// </summary>
        protected void ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            // A null item arrives at start-up and also when the selection is cleared at the end of
            // this method. Clearing the selection lets the same row be tapped again.
            if (e.SelectedItem == null) {
                return; //ItemSelected is called on start-up with SelectetedItem = null
            }
            if (this.BindingContext is OrderListViewModel vmo) {
                // If the item is not a KVOwner, the view model receives null.
                var dkvo = e.SelectedItem as KVOwner;
                vmo.ToSelectMenuView(dkvo);
            }
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// 絞込み遷移設定
        /// </summary>
        public void DoCmd(string cmd) {
            (this.BindingContext as OrderListViewModel)?.FilterByTransition(cmd);
        }

        public override void OnClose() {
            base.OnClose();
            // AppsFlyer 解除
			var vmo = this.BindingContext as OrderListViewModel;
			if (vmo != null) {
                var aMgr = vmo.AppsFlyerVM;
                if (aMgr != null) {
                    // Once the handler is removed, later AppsFlyer events no longer call into this
                    // closed page.
                    aMgr.AppsFlyerEvt -= OnAppsFlyerEvent;
                }
            }
        }
    }
}
