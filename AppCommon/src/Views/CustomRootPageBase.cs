/*
 * Hosts a tabbed root page whose tab bar and tab contents are Forms views placed in named grids of
 * the subclass's XAML. SetTabs replaces the whole tab set and builds one button per tab. Each
 * tab's navigation view is created only when ActivateTab first shows it, and is then kept, hidden
 * or shown, until the next SetTabs. _activeInd, _navViews and _tabBtnVMs are indexed in step, so
 * SetTabs must run before ActivateTab can do anything but log. Popups, overlays, notices and the
 * hamburger menu are all forwarded to a CustomRootPageImpl that the constructor wires to this
 * page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppCommon.Controls;
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;

namespace AppCommon.Views {
    /// <summary>
    /// The tabbed root page drawn in Forms itself (ElnoRex's CustomRootPage): each tab is a
    /// CustomNavigationViewBase in the XAML's tabPageGrid, the bar is a row of CustomTabButtons in
    /// tabBtnStack, and popups, overlays, notices and the hamburger menu go through
    /// CustomRootPageImpl over rootGrid and overwrapGrid. Tabs follow TabbedRootPageBase's rules
    /// (the More tab sits at Constants.NonMoreTabNum).
    /// </summary>
    public class CustomRootPageBase : ContentPage, IViewHandler, IHasHamburgerMenu, IHasTab {

        readonly CustomRootPageImpl _pageImpl;
        readonly bool _useMore;
        readonly bool _useHMenu;

        /// <summary>
        /// Null until the first SetTabs, which is what HasSetTabs reports. The other arrays start
        /// empty instead, so the range check in ActivateTab and the removal loop in SetTabs work
        /// before any tabs exist.
        /// </summary>
        TabInfo[] _tabInfos;
        Lazy<View[]>[] _tabViews = new Lazy<View[]>[0];
        CustomNavigationViewBase[] _navViews = new CustomNavigationViewBase[0];
        CustomTabButtonVM[] _tabBtnVMs = new CustomTabButtonVM[0];
        /// <summary>
        /// Index of the shown tab, or -1 when none is shown: both before the first ActivateTab and
        /// right after every SetTabs.
        /// </summary>
        int _activeInd = -1;
        string _lastActiveTabKey = "";

        /// <summary>
        /// Completed by the first SetTabs only, because TrySetResult leaves an already completed
        /// source as it is, so InitialSetTabCompl marks just the initial tab setup.
        /// </summary>
        readonly TaskCompletionSource<int> _setTabsComplSrc = new TaskCompletionSource<int>();

        /// <summary>
        /// customBackF is handed to CustomRootPageImpl unchanged. The animation adapter fixes the
        /// frame rate at 16 ms and drops the finished callback's value and cancel flag.
        /// ActiveNavViewF yields null while no tab is shown.
        /// </summary>
        public CustomRootPageBase(bool useMore, bool useHamburgerMenu, Action customBackF) {
            _useMore = useMore;
            _useHMenu = useHamburgerMenu;
            // The grids come from the subclass's XAML, so they are looked up when used.
            _pageImpl = new CustomRootPageImpl {
                OwnerPage = this,
                RootGridF = () => this.FindByName<Grid>("rootGrid"),
                OverWrapGridF = () => this.FindByName<Grid>("overwrapGrid"),
                AnimateEx = (name, callback, start, end, length, easing, finished) =>
                    this.Animate(name, callback, start, end, 16, length, easing, (v, c) => finished()),
                ActiveNavViewF = () => _activeInd >= 0 ? _navViews[_activeInd] : null,
                CustomBackF = customBackF,
            };
        }

        Grid TabPageGrid => this.FindByName<Grid>("tabPageGrid");
        StackLayout TabBtnStack => this.FindByName<StackLayout>("tabBtnStack");

        public ViewMgr ViewMgr {
            get => _pageImpl.ViewMgr;
            set => _pageImpl.ViewMgr = value;
        }

        public TabInfo[] CurOrdererdTabInfos => _tabInfos;
        public bool HasSetTabs => _tabInfos != null;
        public bool UseMore => _useMore;
        public string LastActiveTabKey => _lastActiveTabKey;
        public Task InitialSetTabCompl => _setTabsComplSrc.Task;

        protected override bool OnBackButtonPressed() {
            return _pageImpl.OnBackButtonPressed();
        }

        /// <summary>
        /// Replaces every tab. A tab's navigation view (and so its views) is made the first time
        /// the tab is shown.
        /// </summary>
        public void SetTabs(Tuple<TabInfo, Lazy<View[]>>[] tabs) {
            // The key is read before the arrays are replaced. With no shown tab, including the
            // first call where _tabInfos is still null, the short-circuit keeps _tabInfos from
            // being read and the key becomes an empty string.
            _lastActiveTabKey = _activeInd >= 0 && _activeInd < _tabInfos.Length ? _tabInfos[_activeInd].TabKey : "";
            // Old navigation views are deactivated before they leave the grid; tabs that were
            // never shown have a null slot and are skipped.
            foreach (var nView in _navViews.Where(v => v != null)) {
                UIUtil.DeactivateIfNeedBe(nView);
                TabPageGrid.Children.Remove(nView);
            }
            TabBtnStack.Children.Clear();

            _tabInfos = tabs.Select(t => t.Item1).ToArray();
            _tabViews = tabs.Select(t => t.Item2).ToArray();
            // Fresh arrays with null slots: NavViewAt builds the new tabs' navigation views
            // lazily, and no tab is shown until ActivateTab is called.
            _navViews = new CustomNavigationViewBase[tabs.Length];
            _tabBtnVMs = new CustomTabButtonVM[tabs.Length];
            _activeInd = -1;
            for (var i = 0; i < tabs.Length; i++) {
                var info = tabs[i].Item1;
                // ActiveIconPath is read only when IconPath is non-empty; a tab without an icon
                // gets null for both images.
                var hasIcon = !string.IsNullOrEmpty(info.IconPath);
                var vm = new CustomTabButtonVM {
                    Index = i,
                    Name = info.Name,
                    ImageSource = hasIcon ? ImageSource.FromFile(info.IconPath) : null,
                    ActiveImageSource = hasIcon ? ImageSource.FromFile(info.ActiveIconPath) : null,
                };
                _tabBtnVMs[i] = vm;
                var btn = new CustomTabButton { BindingContext = vm, HorizontalOptions = LayoutOptions.FillAndExpand };
                // The loop variable is copied because a for loop shares one variable across
                // iterations. Without the copy, every button's handler would see the value after
                // the loop, e.g. 3 for three tabs, and ActivateTab would only log it as invalid.
                var ind = i;
                btn.Tapped += () => ActivateTab(ind, null);
                TabBtnStack.Children.Add(btn);
            }
            _setTabsComplSrc.TrySetResult(0);
        }

        /// <summary>
        /// Creates a tab's navigation view on first use from its lazy view list, places it in row 0
        /// of tabPageGrid and caches it; later calls return the same view until SetTabs clears the
        /// cache.
        /// </summary>
        CustomNavigationViewBase NavViewAt(int ind) {
            if (_navViews[ind] == null) {
                var nView = CustomRootPageImpl.CreateCustomNavigationViewF(_tabViews[ind], UseHMenu, false, true);
                nView.InitViewsList();
                Grid.SetRow(nView, 0);
                TabPageGrid.Children.Add(nView);
                _navViews[ind] = nView;
            }
            return _navViews[ind];
        }

        /// <summary>
        /// Shows tab ind and deactivates the one before. Out-of-range indices are only logged.
        /// navStrs, when given, goes to the More page whole, or as navStrs[1] to another tab's root.
        /// </summary>
        public void ActivateTab(int ind, string[] navStrs = null) {
            // _navViews.Length equals the tab count from the last SetTabs and is 0 before the
            // first one, so every index is rejected until tabs are set.
            if (ind < 0 || ind >= _navViews.Length) {
                Log.error($"ActivateTab:invalid ind.ind={ind} tabCnt={_navViews.Length}");
                return;
            }
            // Re-activating the tab already shown skips the swap but still records its key and
            // runs the navigation below.
            if (ind != _activeInd) {
                // The old tab is deactivated, hidden and its button unmarked before the new one is
                // shown. _activeInd is updated before ActivateIfNeedBe, so ActiveNavViewF already
                // returns the new view when activation runs.
                if (_activeInd >= 0) {
                    var old = _navViews[_activeInd];
                    UIUtil.DeactivateIfNeedBe(old);
                    old.IsVisible = false;
                    _tabBtnVMs[_activeInd].IsActiveSub.Value = false;
                }
                var nView = NavViewAt(ind);
                nView.IsVisible = true;
                _tabBtnVMs[ind].IsActiveSub.Value = true;
                _activeInd = ind;
                UIUtil.ActivateIfNeedBe(nView);
            }
            _lastActiveTabKey = _tabInfos[ind].TabKey;
            if (navStrs != null)
                _pageImpl.DoIfNotTopmostPopup(() => NavigateTo(ind, navStrs));
        }

        void NavigateTo(int ind, string[] navStrs) {
            var nView = _navViews[ind];
            // The tab is first taken back to its root without animation, so navigation always
            // starts from the root view. On the More tab the whole navStrs goes to the More page's
            // view model. On other tabs only navStrs[1] is used: with {"a", "b"} the root view
            // gets "b", and an array shorter than two only pops to root.
            nView.PopToRoot(false);
            if (_useMore && ind == Constants.NonMoreTabNum)
                (nView.CurrentView?.BindingContext as MorePageVM)?.NavigateTo(navStrs);
            else if (nView.CurrentView is INavigatable v && navStrs.Length >= 2)
                v.NavigateTo(navStrs[1]);
        }

        public void Test() {
        }

        public View CurrentPageView => _pageImpl.CurrentPageView;

        public View CurrentPageViewExceptTopmost => _pageImpl.CurrentPageViewExceptTopmost;

        public Task ShowAsNavPush(View pView, bool animate = true, bool ignoreTopmost = false) {
            return _pageImpl.ShowAsNavPush(pView, animate, ignoreTopmost);
        }

        public Task PopToRoot() {
            return _pageImpl.PopToRoot();
        }

        /// <summary>
        /// Takes the shown tab to its root, as the other root pages' RewindAll take their stacks;
        /// a popup (the sign-in's own) is left to the one that closes it.
        /// </summary>
        public async Task RewindAll() {
            if (_activeInd >= 0) _navViews[_activeInd].PopToRoot(false);
        }

        public Task ShowAsPopup(View pView, bool wrapByNav, bool animate) {
            return _pageImpl.ShowAsPopup(pView, wrapByNav, animate);
        }

        public Task ClosePopup() {
            return _pageImpl.ClosePopup();
        }

        public Task CloseAllPopup() {
            return _pageImpl.CloseAllPopup();
        }

        public Task ShowAsTopmostPopup(View pView, bool wrapByNav, bool disableCloseByBackBtn, bool animate) {
            return _pageImpl.ShowAsTopmostPopup(pView, wrapByNav, disableCloseByBackBtn, animate);
        }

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

        public void ShowNotify(string msg, NotifyType nType) {
            _pageImpl.ShowNotify(msg, nType);
        }

        public void HideNotify() {
            _pageImpl.HideNotify();
        }

        public bool UseHMenu => _useHMenu;

        public void ShowHMenu(bool animate = true) {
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
