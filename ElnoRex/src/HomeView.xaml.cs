/*
 * Home page view that keeps the navigation bar in step with the color pattern and the bound
 * HomeViewModel, and logs an AppsFlyer event when the view model reports a home account-opening
 * transition. Handlers attached in the constructor and on binding change are detached in OnClose.
 */
namespace ElnoRex.Views {
    using System;
    using System.Reactive.Linq;
    using FSharp.Control.Reactive;
    using Microsoft.FSharp.Core;
    using Xamarin.Forms;
    using System.Diagnostics;
    using AppCommon;
    using MELSALIN.Model;
    using MELSALIN.Common;
    using System.Reactive.Linq;
    using FSharp.Control.Reactive;
    using Microsoft.FSharp.Core;
    using Xamarin.Forms;
    using AppCommon.Views;
    using AppCommon.Controls;
    using AppCommon.Utils;

    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class HomeView : AppCommon.Views.PageViewBase {

        ViewMgr _vMgr = MELSALIN.Services.resolve<ViewMgr>();

        public HomeView() {
            this.InitializeComponent();
            SetTitileImage();
            // The static event would keep calling this page, so OnClose removes it.
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }

        private void ColorPatternUtil_ColorPatternChanged(string name, System.Collections.Generic.Dictionary<string, Color> pattern) {
            SetTitileImage();
        }
        void OnTapped(object sender, Object e) {
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            // アカウント　開設　AppsFlyer Event用 購読
            var vm = this.BindingContext as HomeViewModel;
            if (vm == null) return;
            vm.AppsFlyerEvt += OnAppsFlyerEvent;
            _titleSub.Value = vm.Title;
            // In the constructor the binding context is still null, so buttons are first set here.
            SetNavBtns(vm);
        }

        void OnAppsFlyerEvent(object sender, EvtAppsFlyerAccountOpening e) {
            if (e.Home) {
                DependencyService.Get<IAppsFlyerEvent>().EventLog("本取引口座開設ー画面遷移ーホーム");
            }
        }

        private void SetNavBtns(HomeViewModel vm) {
            // Null when reached from SetTitileImage before a view model is bound; the buttons are
            // then left as they were.
            if (vm == null) return;

            _navBtnSub.Value = new NavigateBarButton[] {
                new ReloadNavigateButton().Do(d=>d.Command=new Command(vm.Reload)),
            };

            _navLBtnSub.Value = new NavigateBarButton[] { };
        }
        public override void OnClose() {
            // The color handler is removed before the null check, so it is detached even without a
            // view model.
            _navLBtnSub.Value = new NavigateBarButton[] { };
            _navBtnSub.Value = new NavigateBarButton[] { };
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
            var vm = this.BindingContext as HomeViewModel;
            if (vm == null) return;
            vm.AppsFlyerEvt -= OnAppsFlyerEvent;
        }

        public override void ResetNaviItemColor() {
        }

        void SetTitileImage() {
            // Stored as a delegate, so the color is resolved when it is invoked.
            _barColorSub.Value = () => AppCommon.UIUtil.ToColor("NavBarBgColor");
            // Only the pattern name "Dark" selects d_logo.png; any other name uses logo.png.
            _titleImgPathSub.Value = AppCommon.Utils.ColorPatternUtil.Current == "Dark" ? "d_logo.png" : "logo.png";
            SetNavBtns(this.BindingContext as HomeViewModel);
        }
    }

}
