/*
 * Hosts a single navigation stack in a content page and forwards every popup, overwrap, notify and
 * hamburger-menu operation to a CustomRootPageImpl. That instance is wired to the XAML grids named
 * rootGrid and overwrapGrid and to the page's own animation API. Initialize has to run after the
 * XAML is loaded to put the navigation view into rootGrid; back presses and current-view queries
 * then go through the same instance. Tab-related members are empty because this page has no tabs.
 */
using System;
using Xamarin.Forms;
using AppCommon.Controls;
using System.Threading.Tasks;

namespace AppCommon.Views {
    public class CustomSingleRootPageBase : ContentPage, IViewHandler, IHasHamburgerMenu {

        CustomRootPageImpl _pageImpl;

        CustomNavigationViewBase _navView;

        /// <summary>
        /// One navigation stack rooted at view; popups and the rest go through CustomRootPageImpl
        /// over the XAML's rootGrid and overwrapGrid.
        /// </summary>
        public CustomSingleRootPageBase(View view, bool useHamburgerMenu, bool showNavBar = true) {
            _useHMenu = useHamburgerMenu;
            // The root view is built lazily through the static factory; useHamburgerMenu goes to
            // the factory as well as to _useHMenu.
            _navView = CustomRootPageImpl.CreateCustomNavigationViewF(new Lazy<View[]>(() => new[] { view }), useHamburgerMenu, false, showNavBar);
            _navView.InitViewsList();
            _pageImpl = new CustomRootPageImpl {
                OwnerPage = this,
                RootGridF = () => this.FindByName<Grid>("rootGrid"),
                OverWrapGridF = () => this.FindByName<Grid>("overwrapGrid"),
                AnimateEx = (name, callback, start, end, length, easing, finished) =>
                    this.Animate(name, callback, start, end, 16, length, easing, (v, c) => finished()),
                ActiveNavViewF = () => _navView,
            };
        }

        public void Initialize() {
            // Added before any popup, so the popups the impl appends to the same grid later come
            // after it in the children list.
            this.FindByName<Grid>("rootGrid").Children.Add(_navView);
        }

        protected override bool OnBackButtonPressed() {
            // The impl returns true on every path, so the platform never handles the back press
            // itself.
            return _pageImpl.OnBackButtonPressed();
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // Reactivates the navigation view each time the page appears again.
            if (_navView != null) UIUtil.ActivateIfNeedBe(_navView);
        }


        // ビューがタブを設定することは無し
        public void SetTabs(Tuple<TabInfo, Lazy<View[]>>[] tabs) {
        }


        public void NavigateTo(String[] navStrs) {
        }


        // ビューがタブを設定することは無し
        public void ActivateAfterSetTabs() {
        }

        public void Test() {
        }


        // 表示されているメインビューを返す
        public View CurrentPageView => _pageImpl.CurrentPageView;

        public View CurrentPageViewExceptTopmost => _pageImpl.CurrentPageViewExceptTopmost;


        public ViewMgr ViewMgr { get; set; }

        public Page TabbedPage => null;

        /// <summary>
        /// With the default ignoreTopmost false, a shown topmost popup receives the push.
        /// </summary>
        public Task ShowAsNavPush(View pView, bool animate = true, bool ignoreTopmost = false) {
            return _pageImpl.ShowAsNavPush(pView, animate, ignoreTopmost);
        }

        public Task PopToRoot() {
            return _pageImpl.PopToRoot();
        }

        // HamburgerMenu以外の全てのviewを閉じて初期画面に戻す。
        // 非同期であり、終了までawaitできない。同一画面のなかで隣の画面を開くときに使いたいのだが。
        // 但し、HamburgerMenuのページ移行のみに絞ったので良い
        public async Task RewindAll() {
            // Only the main stack is popped; popups, overwrap and a topmost popup are left as they
            // are.
            _navView.PopToRoot(true);
        }

        // 全ポップアップを閉じて新規表示する
        public Task ShowAsPopup(View pView, bool wrapByNav, bool animate) {
            return _pageImpl.ShowAsPopup(pView, wrapByNav, animate);
        }

        public Task ClosePopup() {
            return _pageImpl.ClosePopup();
        }


        // ポップアップ全部を閉じる
        public Task CloseAllPopup() {
            return _pageImpl.CloseAllPopup();
        }


        // (Viewのpopupsの上位にある) topmostPopupを開く
        public Task ShowAsTopmostPopup(View pView, bool wrapByNav, bool disableCloseByBackBtn, bool animate) {
            return _pageImpl.ShowAsTopmostPopup(pView, wrapByNav, disableCloseByBackBtn, animate);
        }

        // cView はshowAsTopmostPopupに対応するもの
        public Task CloseTopmostPopup(bool animate, Func<View, bool> predicate = null) {
            return _pageImpl.CloseTopmostPopup(animate, predicate);
        }

        public void DoIfNotTopmostPopup(Action doF) {
            _pageImpl.DoIfNotTopmostPopup(doF);
        }



        public void ShowOverwrap(OverwrapContainerView cView) {
            _pageImpl.ShowOverwrap(cView);
        }

        public Task CloseOverwrap() {
            return _pageImpl.CloseOverwrap();
        }


        public void ShowNotify(String msg, MELSALIN.Model.NotifyType nType) {
            _pageImpl.ShowNotify(msg, nType);
        }

        public void HideNotify() {
            _pageImpl.HideNotify();
        }



        bool _useHMenu;
        /// <summary>
        /// Reports the flag passed to the constructor.
        /// </summary>
        public bool UseHMenu => _useHMenu;

        public void ShowHMenu(bool animate = true) {
            // The returned task is discarded; the menu is still added before this returns, because
            // ShowHamburgerMenu contains no await.
            _pageImpl.ShowHamburgerMenu(animate);
        }
        public void CloseHMenu(bool animate = true) {
            _pageImpl.CloseHamburgerMenu(animate);
        }

        public View HMenuContent => null;

        public void CloneHMenuContent(View otherMenu) {
        }

    }
}
