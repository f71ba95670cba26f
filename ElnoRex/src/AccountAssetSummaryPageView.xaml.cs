/*
 * Page view for an account asset summary. When its binding context becomes an
 * AccountAssetSummaryVM, it puts a refresh button bound to the view model's Reload on the
 * navigation bar. It also subscribes to the AppsFlyerVM event and calls that API when CanUse is
 * true. A deposit flag in the event logs an event and marks the first send, and OnClose
 * unsubscribes.
 */
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon;
using MELSALIN.Common;

using AppCommon.Views;

namespace ElnoRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountAssetSummaryPageView : PageViewBase {
        public AccountAssetSummaryPageView() {
            InitializeComponent();
        }
        public AccountAssetSummaryPageView(string title) {
            InitializeComponent();
            _titleSub.Value = title;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is MELSALIN.Model.AccountAssetSummaryVM vm) {
                _navBtnSub.Value = new[] {
                    new NavigateBarButton() {
                        Text="更新",
                        Command=new Command( vm.Reload ),
                        Icon = new FileImageSource(){ File = "refresh.png" }
                    }
                };
                // AppsFlyer
                var afVm = vm.AppsFlyerVM;
                afVm.AppsFlyerEvt += OnAppsFlyerEvent;
                // Subscribing before the call lets the handler receive the result event raised by
                // CallAPI.
                if ( vm.CanUse ) afVm.CallAPI();
            }
        }
        private void OnAppsFlyerEvent(object sender, MELSALIN.Model.EvtAppsFlyerAPI e) {
            if ( e.AFNyukin ) {
                DependencyService.Get<IAppsFlyerEvent>().EventLog("入出金ー入金済");
                // The event args carry no view model, so it is read again from BindingContext.
                if ( BindingContext is MELSALIN.Model.AccountAssetSummaryVM vm ) {
                    var afVm = vm.AppsFlyerVM;
                    afVm.SetAFFirstSendNyukin();    // 送信済みフラグ
                }
            }
        }
        public override void OnClose() {
            base.OnClose();
            if ( BindingContext is MELSALIN.Model.AccountAssetSummaryVM vm ) {
                var afVm = vm.AppsFlyerVM;
                if ( afVm != null ) {
                    // Detaching stops the view model from calling this page's handler after it
                    // closes.
                    afVm.AppsFlyerEvt -= OnAppsFlyerEvent;
                }
            }
        }
    }
}
