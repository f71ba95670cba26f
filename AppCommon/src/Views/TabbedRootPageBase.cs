/*
 * A Xamarin.Forms TabbedPage used as a root page. SetTabs builds one navigation-wrapped page per
 * TabInfo. Push, popup, overlay, notification and hamburger-menu calls are forwarded to a
 * PageTypeRootPageImpl, which reads Children, CurrentPage and Navigation through delegates. The
 * page also tracks the key of the active tab. InitialSetTabCompl completes once, after the current
 * page has reached the last tab and then returned to the first. ActivateTab switches tabs and can
 * pass navigation strings to the root view of that tab through NavigateTo, which is deferred on
 * the main thread or until the topmost popup closes.
 */
namespace AppCommon.Views
{
    using AppCommon.Util;
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Threading.Tasks;
    using MELSALIN.Common;
    using MELSALIN.Model;
    using Xamarin.Forms;

    /// <summary>
    /// RootPageから使われるタブ付きPageの実装クラス
    /// </summary>
    public abstract class TabbedRootPageBase: TabbedPage,
        IViewHandler,IHasHamburgerMenu,IHasTab
    {
        public ViewMgr ViewMgr { get; set; }

        private bool _useHMenu;
        private bool _useMore;
        private PageTypeRootPageImpl _pageImpl;
        private TabInfo[] _tabInfos;
        /// <summary>
        /// Same order as Children; null until SetTabs runs.
        /// </summary>
        public TabInfo[] CurOrdererdTabInfos => _tabInfos;
        private string _lastActiveTabKey = "";
        public string LastActiveTabKey => _lastActiveTabKey;
        public bool HasSetTabs => _tabInfos != null;
        /// <summary>
        /// Stays -1 until SetTabs gets a nonempty array; an empty array leaves the previous count
        /// in place.
        /// </summary>
        private int _tabCnt = -1;
        private bool _cur4Raised = false;

        /// <summary>
        /// Completed only in OnCurrentPageChanged and never replaced, so later SetTabs calls do not
        /// reopen it.
        /// </summary>
        private TaskCompletionSource<int> _setTabsComplSrc = new TaskCompletionSource<int>();
        public Task InitialSetTabCompl => _setTabsComplSrc.Task;

        public TabbedRootPageBase(bool useMore, bool useHamburgerMenu)
        {
            _useHMenu = useHamburgerMenu;
            _useMore = useMore;
            // Delegates let the impl read the live Children and CurrentPage instead of snapshots
            // taken here.
            _pageImpl = new PageTypeRootPageImpl()
            {
                ChildrenF = () => Children,
                OwnerPage = this,
                CurrentPageF = () => { Log.debug($"TabRPage:curP={CurrentPage}"); return CurrentPage; },
                NavigationF = () => Navigation,
            };
        }

        public void SetTabs(Tuple<TabInfo,Lazy<View[]>>[] tabs)
        {
            // Read before Children is cleared; with no tabs yet oInd is -1, so the && stops before
            // the null _tabInfos is indexed.
            var oInd = LastActiveInd();
            _lastActiveTabKey = oInd >= 0 && oInd < _tabInfos.Length ? _tabInfos[oInd].TabKey : "";
            _tabInfos = tabs.Select(t => t.Item1).ToArray();
            Children.Clear();
            foreach (var tu in tabs)
            {
                var icon = string.IsNullOrEmpty(tu.Item1.IconPath) ? null : new FileImageSource() { File = tu.Item1.IconPath };
                // Reading Value creates the lazy views; only the first view of each array becomes
                // the tab content.
                var cp = PageTypeRootPageImpl.CreateWrapPage(tu.Item2.Value[0], UseHMenu, false, false);
                var np = new MyNavigationPage(cp)
                {
                    Title = tu.Item1.Name,
                    Icon = icon,
                };
                // Back-reference from the wrap page to the navigation page that holds it.
                cp.OwnerNavigationPage = np;
                Children.Add(np);
            }
            if (tabs.Length > 0)
            {
                _tabCnt = tabs.Length;
            }
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            // curInd is null when CurrentPage is not among Children.
            var curInd = Children.SelectI((i, p) => new { Ind = i, P = p }).FirstOrDefault(v => v.P == CurrentPage);
            if (!_setTabsComplSrc.Task.IsCompleted && curInd != null)
            {
                // With 5 tabs, a change to index 4 sets _cur4Raised; a later change to index 0
                // completes the task with 0. The IsCompleted check prevents a second SetResult.
                if (_tabCnt > 0 && curInd.Ind + 1 == _tabCnt)
                    _cur4Raised = true;
                else if (_cur4Raised && curInd.Ind == 0)
                    _setTabsComplSrc.SetResult(0);
            }
        }

        private int LastActiveInd()
        {
            // Returns -1 when no child is the current page.
            return Children.Select((v, i) => new { Index = i, V = v }).FirstOrDefault(t => t.V == CurrentPage)?.Index ?? -1;
        }

        private int _i = 3;
        /// <summary>
        /// Cycles CurrentPage from index 3 up to Constants.NonMoreTabNum and then wraps to 2;
        /// Children must hold at least that many pages.
        /// </summary>
        public void Test()
        {
            CurrentPage = Children[_i];
            _i = _i < Constants.NonMoreTabNum ? _i + 1 : 2;
        }

        /// <summary>
        /// This and the following members forward unchanged to _pageImpl.
        /// </summary>
        public Task ShowAsNavPush(View pView, bool animate = true, bool ignoreTopmost = false)
        {
            return _pageImpl.ShowAsNavPush(pView, animate, ignoreTopmost);
        }

        public Task PopToRoot()
        {
            return _pageImpl.PopToRoot();
        }
        public Task RewindAll()
        {
            return _pageImpl.RewindAll();
        }

        public Task ShowAsPopup(View pView, bool wrapByNav, bool animate)
        {
            return _pageImpl.ShowAsPopup(pView,wrapByNav,animate);
        }

        public Task ClosePopup()
        {
            return _pageImpl.ClosePopup();
        }

        public Task CloseAllPopup()
        {
            return _pageImpl.CloseAllPopup();
        }

        public Task ShowAsTopmostPopup(View pView, bool wrapByNav,bool disableCloseByBackBtn, bool animate)
        {
            return _pageImpl.ShowAsTopmostPopup(pView,wrapByNav,disableCloseByBackBtn,animate);
        }
        public Task CloseTopmostPopup(bool animate, Func<View, bool> predicate = null)
        {
            return _pageImpl.CloseTopmostPopup(animate, predicate);
        }
        public void DoIfNotTopmostPopup(Action doF)
        {
            _pageImpl.DoIfNotTopmostPopup(doF);
        }
        public void ShowOverwrap(OverwrapContainerView cView)
        {
            _pageImpl.ShowOverwrap(cView);
        }
        public Task CloseOverwrap()
        {
            return _pageImpl.CloseOverwrap();
        }
        public void ShowNotify(string msg, NotifyType nType)
        {
            _pageImpl.ShowNotify(msg,nType);
        }
        public void HideNotify()
        {
            _pageImpl.HideNotify();
        }

        public View CurrentPageView => _pageImpl.CurrentPageView;
        public View CurrentPageViewExceptTopmost => _pageImpl.CurrentPageViewExceptTopmost;

        public bool UseHMenu => _useHMenu;
        public void ShowHMenu(bool animate = true)
        {
            _pageImpl.ShowHamburgerMenu(animate);
        }
        public void CloseHMenu(bool animate = true)
        {
            _pageImpl.CloseHamburgerMenu(animate);
        }
        public void CloneHMenuContent(View otherMenu)
        {
        }

        public void ActivateTab(int ind, string[] navStrs=null)
        {
            // An out-of-range index is only logged and changes nothing.
            if (ind >= 0 && Children.Count > ind)
            {
                CurrentPage = Children[ind];
                // Assumes SetTabs has run, because _tabInfos is indexed like Children.
                _lastActiveTabKey = _tabInfos[ind].TabKey;
                if (navStrs != null)
                {
                    // NavigateTo is async void, so ActivateTab returns before the navigation
                    // finishes.
                    NavigateTo(navStrs);
                }
            }
            else
            {
                Log.error($"ActivateWithNav:invalid ind.ind={ind} childrenCnt={Children.Count}");
            }
        }
        private async void NavigateTo(string[] navStrs)
        {
            // Taken after ActivateTab has set CurrentPage, so this is the index of the new tab.
            var ind = LastActiveInd();
            if (CurrentPage is NavigationPage np)
            {
                // When _useMore is set, the tab at index Constants.NonMoreTabNum is the More tab,
                // and its MorePageVM receives the whole navStrs array.
                if (_useMore && ind == Constants.NonMoreTabNum)
                {
                    Func<Task> doNav = async() =>
                    {
                        CurrentPage = np;
                        // Pops without animation before the root content's BindingContext is read.
                        await np.PopToRootAsync(false);
                        (((WrapPage)np.CurrentPage).Content.BindingContext as MorePageVM)?.NavigateTo(navStrs);
                    };
                    // While a topmost popup is open, the navigation is queued to run when that
                    // popup closes.
                    if (_pageImpl.TopMostPopup != null)
                        _pageImpl.AddOnCloseTopMostTasks(doNav);
                    else
                        //下まで行ってている場合開かずにユーザ帰ってくることあり。2度呼ぶことで一度ユーザーが触れるようにして抑制
                        Device.BeginInvokeOnMainThread(() => Device.BeginInvokeOnMainThread(() => doNav()));
                }
                else
                {
                    //下まで行っている場合戻すのと同じ動き抑制
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            CurrentPage = np;
                            await np.PopToRootAsync();
                            // Other tabs need root content that implements INavigatable; only
                            // navStrs[1] is passed, and with fewer than two entries the tab just
                            // pops to its root.
                            if (np.CurrentPage is WrapPage pp && pp.Content is INavigatable vm)
                            {
                                if (navStrs.Length >= 2)
                                    vm.NavigateTo(navStrs[1]);
                            }
                        });
                    });
                }
            }
            else Log.error($"NavigateTo:CurrentPage should be NavigationPage.but [{CurrentPage}]");
        }

        /// <summary>
        /// Always null; UseHMenu and the impl's ShowHamburgerMenu drive the menu instead.
        /// </summary>
        public View HMenuContent => null;
        public bool UseMore => _useMore;
    }
}
