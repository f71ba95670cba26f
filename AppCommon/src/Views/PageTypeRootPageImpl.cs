/*
 * Keeps track of which screen layer is on top in a Xamarin.Forms app and switches between those
 * layers. It can push a view onto a navigation page, show a view as a modal popup or as a single
 * topmost popup, and lay an overwrap container or a hamburger menu over the page, then close each
 * of these again. The instance keeps shared state: the topmost popup page, the current overwrap
 * container and the hamburger menu container. CurrentPageView checks those three in that order
 * before it falls back to the top of the modal stack or to CurrentPageF. While a topmost popup
 * shows, actions are queued; they run, together with the registered async close tasks, after it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MELSALIN.Common;
using MELSALIN.Model;
using Log = MELSALIN.Common.Log;
using Xamarin.Forms;
using Microsoft.FSharp.Collections;

namespace AppCommon.Views
{
    public class PageTypeRootPageImpl
    {
        /// <summary>
        /// Holds the topmost popup's modal page, which is either a WrapPage or the MyNavigationPage
        /// around it. It is null while none is shown. When it is set, CurrentPageView returns this
        /// popup's content and DoIfNotTopmostPopup queues work instead of running it.
        /// </summary>
        private Page _topMostPopup = null;
        /// <summary>
        /// Filled only by DoIfNotTopmostPopup. It is run in insertion order and then cleared, after
        /// the close tasks have run and the rotation has been reset.
        /// </summary>
        private List<Action> _noTMPFList = new List<Action>(); // TopMostPopup pop-out 後に実行するハンドラ list

        // (showing時) TMP終了時に実行するタスク list.
        private List<Func<Task>> _onCloseTopMostTasks = new List<Func<Task>>();

        /// <summary>
        /// Calls NavigationF again on every access, so the modal stack being inspected is always
        /// the one the delegate currently returns.
        /// </summary>
        private INavigation Navigation { get { return NavigationF(); } }

        public Page TopMostPopup { get { return _topMostPopup; } }

        public Func<IEnumerable<Page>> ChildrenF { get; set; }
        public Page OwnerPage { get; set; }
        public Func<Page> CurrentPageF { get; set; }
        public Func<INavigation> NavigationF { get; set; }

        public static Action<Page, View> ShowOverwrapF { get; set; }
        public static Action<string, NotifyType> ShowNotifyF { get; set; }
        public static Action HideNotifyF { get; set; }
        /// <summary>
        /// Builds the hamburger menu content. It receives this instance and CloseHamburgerMenu as
        /// the callback the content uses to close itself.
        /// </summary>
        public static Func<PageTypeRootPageImpl, Func<bool, Task>, View> HamburgerMenuContentF { get; set; }
        public static Action<View> OnDidShowAsPopup { get; set; }

        /// <summary>
        /// Tasks are awaited one by one in the order they were added, when a topmost popup closes
        /// through CloseTopmostPopup or CloseAllPopup, and the list is then cleared. A task added
        /// while no topmost popup is shown waits for the next one to close.
        /// </summary>
        public void AddOnCloseTopMostTasks(Func<Task> doNav)
        {
            _onCloseTopMostTasks.Add(doNav);
        }

        /// <summary>
        /// Allows free rotation only when the view implements IRotatable and reports IsRotatable.
        /// Any other view, null included, locks the screen to portrait.
        /// </summary>
        private static void SetRotate(View pView)
        {
            var rotatable = pView as IRotatable;
            if (rotatable != null && rotatable.IsRotatable)
                DependencyService.Get<IOrientation>().SetAll();
            else
                DependencyService.Get<IOrientation>().SetPortrait();
        }

        #region シナリオ

        /// <summary>
        /// Pushes onto the navigation page at the top of the modal stack, or onto CurrentPageF when
        /// no modal is open. With ignoreTopmost the topmost popup is skipped, so the push lands
        /// beneath it. The chosen page must be a NavigationPage or the cast throws.
        /// </summary>
        public async Task ShowAsNavPush(View pView, bool animate, bool ignoreTopmost)
        {
            var page = (NavigationPage)(ignoreTopmost ? TopActivePageExceptTopmost : TopActivePage);
            var wrappage = CreateWrapPage(pView, false, false, false);
            wrappage.OwnerNavigationPage = page;
            await page.PushAsync(wrappage, animate);
        }

        /// <summary>
        /// Pops to the root of the top active page, which must be a NavigationPage. That is the top
        /// modal, or CurrentPageF when the modal stack is empty.
        /// </summary>
        public async Task PopToRoot()
        {
            var page = (NavigationPage)TopActivePage;
            await page.PopToRootAsync();
        }

        /// <summary>
        /// Returns every child that is a NavigationPage to its root, one after another and without
        /// animation. Other children are left alone.
        /// </summary>
        public async Task RewindAll()
        {
            foreach (var item in ChildrenF())
            {
                var navPage = item as NavigationPage;
                if (navPage != null) await navPage.PopToRootAsync(false);
            }
        }

        /// <summary>
        /// Pops only the top modal and then sets the orientation from the view that is now current.
        /// With an empty modal stack neither step happens.
        /// </summary>
        public async Task ClosePopup()
        {
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();

                SetRotate(CurrentPageView);
            }
        }

        /// <summary>
        /// Closes the overwrap and the hamburger menu, then pops every modal. Portrait is forced
        /// first, and the final SetRotate chooses the orientation of whatever remains visible.
        /// </summary>
        public async Task CloseAllPopup()
        {
            await CloseOverwrapIfNeedBe(true);
            await CloseHamburgerMenu(false);
            DependencyService.Get<IOrientation>().SetPortrait();

            // Pops one modal at a time until the stack is empty. A topmost popup is popped too,
            // and its close tasks and queued actions then run as in CloseTopmostPopup.
            while (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }

            // The flag is captured before the field is cleared, so close tasks and queued actions
            // run only if a topmost popup was among the popped modals. Clearing the field first
            // means CurrentPageView below no longer returns the popped page.
            var hadTopMost = _topMostPopup != null;
            _topMostPopup = null;
            if (hadTopMost)
            {
                foreach (Func<Task> f in _onCloseTopMostTasks)
                {
                    await f();
                }
                _onCloseTopMostTasks.Clear();
            }

            SetRotate(CurrentPageView);

            if (hadTopMost)
            {
                foreach (Action doF in _noTMPFList)
                {
                    doF();
                }
                _noTMPFList.Clear();
            }
        }

        /// <summary>
        /// Closes the hamburger menu and sets the rotation from the new view before it appears. It
        /// then pushes the view modally as a popup WrapPage, optionally inside a navigation page,
        /// and finally calls OnDidShowAsPopup, which must be assigned.
        /// </summary>
        public async Task ShowAsPopup(View pView, bool wrapByNav, bool animate)
        {
            Log.debug("ShowAsPopup:1");
            await CloseHamburgerMenu(false);

            Log.debug("ShowAsPopup:2");
            SetRotate(pView);

            var page = WrapByNavIfNeedBe(CreateWrapPage(pView, false, true, false), wrapByNav);

            Log.debug("ShowAsPopup:3");
            await Navigation.PushModalAsync(page, animate);

            Log.debug("ShowAsPopup:4");
            OnDidShowAsPopup(pView);

            Log.debug("ShowAsPopup:5");
        }

        /// <summary>
        /// Only one topmost popup can exist. Any open modals, a previous topmost popup included,
        /// are closed first through CloseAllPopup, which also runs its close tasks and queued
        /// actions. The new page is recorded before it is pushed.
        /// </summary>
        public async Task ShowAsTopmostPopup(View pView, bool wrapByNav, bool disableCloseByBackBtn, bool animate)
        {
            await CloseHamburgerMenu(false);

            SetRotate(pView);

            if (Navigation.ModalStack.Count > 0) await CloseAllPopup();

            var page = WrapByNavIfNeedBe(CreateWrapPage(pView, false, true, true), wrapByNav);
            _topMostPopup = page;
            _topMostPopupDisableCloseByBackBtn = disableCloseByBackBtn;

            await Navigation.PushModalAsync(page, animate);
        }
        /// <summary>
        /// With wrapByNav, the WrapPage becomes the root of a new MyNavigationPage and points back
        /// to it through OwnerNavigationPage, so later pushes land inside it. The returned page is
        /// the one placed on the modal stack.
        /// </summary>
        private static Page WrapByNavIfNeedBe(WrapPage page, bool wrapByNav)
        {
            if (wrapByNav)
            {
                var navpage = new MyNavigationPage(page);
                page.OwnerNavigationPage = navpage;
                return navpage;
            }
            else
            {
                return page;
            }
        }

        /// <summary>
        /// Closes only when a topmost popup exists and predicate is null or accepts its content
        /// view. It pops the top modal entry, so the topmost popup must be that entry. The field is
        /// then cleared, close tasks are awaited in order, the rotation is reset, and queued
        /// actions run.
        /// </summary>
        public async Task CloseTopmostPopup(bool animate, Func<View, bool> predicate)
        {
            if (_topMostPopup != null)
            {
                if (predicate == null || predicate(PageToPageView(_topMostPopup)))
                {
                    await Navigation.PopModalAsync(animate);
                    // Cleared before the close tasks run, so a task that calls DoIfNotTopmostPopup
                    // runs its action at once, and CurrentPageView no longer returns the popup.
                    _topMostPopup = null;

                    // Action の実行
                    foreach (Func<Task> f in _onCloseTopMostTasks)
                    {
                        await f();
                    }
                    _onCloseTopMostTasks.Clear();

                    // 表示向きが pop 直後のものでなくなるので、現在の CurrentView を元にセットする
                    SetRotate(CurrentPageView);

                    foreach (Action doF in _noTMPFList)
                    {
                        doF();
                    }
                    _noTMPFList.Clear();
                }
            }
        }

        /// <summary>
        /// TopMostPopup が表示中でなければ doF を即時実行する。
        /// 表示中の場合は、TopMostPopup を閉じた後に実行する list に追加する。
        /// </summary>
        /// <param name="doF">実行する処理</param>
        public void DoIfNotTopmostPopup(Action doF)
        {
            if (_topMostPopup != null)
            {
                _noTMPFList.Add(doF);
            }
            else
            {
                doF();
            }
        }

        /// <summary>
        /// Records the container only after showing it, because ShowOverwrapContainer first closes
        /// the previous overwrap through this same field.
        /// </summary>
        public async void ShowOverwrap(OverwrapContainerView overwrap)
        {
            await ShowOverwrapContainer(overwrap);
            _curOverwrapContainer = overwrap;
        }

        /// <summary>
        /// Closes the topmost popup without animation, then any overwrap and the hamburger menu. It
        /// passes the container to ShowOverwrapF together with the top modal page, or OwnerPage
        /// when no modal is open, and sets the rotation from the container.
        /// </summary>
        private async Task ShowOverwrapContainer(OverwrapContainerView overwrap)
        {
            await CloseTopmostPopup(false, null);
            await CloseOverwrapIfNeedBe(false);
            await CloseHamburgerMenu(false);

            var mStack = Navigation.ModalStack;
            var ownerPage = mStack.Count > 0 ? mStack[mStack.Count - 1] : OwnerPage;

            ShowOverwrapF(ownerPage, overwrap);

            SetRotate(overwrap);
        }

        public async Task CloseOverwrap()
        {
            await CloseOverwrapIfNeedBe(true);

            // 表示向きが overwrap でなくなるので、現在の CurrentView を元にセットする
            SetRotate(CurrentPageView);
        }

        /// <summary>
        /// Hides and disposes the current overwrap and clears the field. When no overwrap is shown,
        /// nothing happens.
        /// </summary>
        private async Task CloseOverwrapIfNeedBe(bool animate)
        {
            if (_curOverwrapContainer != null)
            {
                var overwrap = _curOverwrapContainer;
                CloseOverwrapContainer(overwrap);
                _curOverwrapContainer = null;
            }
        }

        private static void CloseOverwrapContainer(OverwrapContainerView overwrap)
        {
            overwrap.Hide();
            UIUtil.DisposeView(overwrap);
        }

        public void ShowNotify(string msg, NotifyType nType)
        {
            ShowNotifyF(msg, nType);
        }

        public void HideNotify()
        {
            HideNotifyF();
        }

        #endregion

        #region CurrentPageView

        /// <summary>
        /// Returns the top of the modal stack, or CurrentPageF when the stack is empty. Overwraps
        /// and the hamburger menu are not considered here.
        /// </summary>
        private Page TopActivePage
        {
            get
            {
                var mStack = Navigation.ModalStack;
                Log.debug($"TopAP:mStckCnt={mStack.Count}");
                return mStack.Count > 0 ? mStack[mStack.Count - 1] : CurrentPageF();
            }
        }

        private OverwrapContainerView _curOverwrapContainer = null;
        private View _hamburgerMenuContent = null;
        private OverwrapContainerView _hamburgerMenuContainer = null;
        private bool _topMostPopupDisableCloseByBackBtn = false;

        /// <summary>
        /// The order of precedence is the topmost popup, then the overwrap, then the hamburger menu
        /// container, then the content of the top active page. Orientation is taken from this view
        /// whenever a layer closes.
        /// </summary>
        public View CurrentPageView
        {
            get
            {
                Log.debug($"CurPView:_tMostPUp={_topMostPopup} _curOWrapCont={_curOverwrapContainer} _hMenuCont={_hamburgerMenuContainer}");
                if (_topMostPopup != null)
                    return PageToPageView(_topMostPopup);
                else if (_curOverwrapContainer != null)
                    return _curOverwrapContainer;
                else if (_hamburgerMenuContainer != null)
                    return _hamburgerMenuContainer;
                else
                {
                    Page page = TopActivePage;
                    return PageToPageView(page);
                }
            }
        }

        /// <summary>
        /// Works like TopActivePage but skips one modal entry while a topmost popup exists.
        /// Example: for the stack [A, B, T] with T topmost, i is 1 and the result is B. For the
        /// stack [T] alone, Count 1 is not greater than 1, so CurrentPageF is returned.
        /// </summary>
        private Page TopActivePageExceptTopmost
        {
            get
            {
                var mStack = Navigation.ModalStack;
                var i = _topMostPopup == null ? 0 : 1;
                Log.debug($"TopAPExcTMost:mStckCnt={mStack.Count} i={i}");
                return mStack.Count > i ? mStack[mStack.Count -(i+1)] : CurrentPageF();
            }
        }

        /// <summary>
        /// Uses the same precedence as CurrentPageView, minus the topmost popup.
        /// </summary>
        public View CurrentPageViewExceptTopmost
        {
            get
            {
                Log.debug($"CurPViewExcTMost:_tMostPUp={_topMostPopup} _curOWrapCont={_curOverwrapContainer} _hMenuCont={_hamburgerMenuContainer}");
                if (_curOverwrapContainer != null)
                    return _curOverwrapContainer;
                else if (_hamburgerMenuContainer != null)
                    return _hamburgerMenuContainer;
                else
                {
                    Page page = TopActivePageExceptTopmost;
                    return PageToPageView(page);
                }
            }
        }

        /// <summary>
        /// For a navigation page, returns the content of its current page, which must be a WrapPage
        /// or the cast throws. For a WrapPage, returns its own content. Any other page gives null.
        /// </summary>
        private View PageToPageView(Page page)
        {
            if (page is NavigationPage)
                return ((WrapPage)((NavigationPage)page).CurrentPage).Content;
            else if (page is WrapPage)
                return ((WrapPage)page).Content;
            else
                return null; // ハズない
        }

        #endregion

        #region 他

        /// <summary>
        /// In this class, only ShowAsTopmostPopup passes asTopmost true, the popup paths pass
        /// asPopup true, and no caller sets showHamburgerMenuIfNeedBe.
        /// </summary>
        public static WrapPage CreateWrapPage(View view, bool showHamburgerMenuIfNeedBe, bool asPopup, bool asTopmost)
        {
            var page = new WrapPage(view, showHamburgerMenuIfNeedBe, asPopup, asTopmost, true);
            return page;
        }

        /// <summary>
        /// Builds fresh content on every call and shows it through ShowOverwrapContainer, which
        /// closes any existing menu first. The container field is set afterwards, so that earlier
        /// close cannot dispose the new menu.
        /// </summary>
        public async Task ShowHamburgerMenu(bool animate)
        {
            _hamburgerMenuContent = HamburgerMenuContentF(this, CloseHamburgerMenu);
            var overwrap = new OverwrapContainerView(_hamburgerMenuContent) { AsHamburgerMenuContainer = true };
            await ShowOverwrapContainer(overwrap);
            _hamburgerMenuContainer = overwrap;
        }

        /// <summary>
        /// Hides and disposes the menu container and drops both references. It does nothing when no
        /// menu is open.
        /// </summary>
        public async Task CloseHamburgerMenu(bool animate)
        {
            if (_hamburgerMenuContainer != null)
            {
                CloseOverwrapContainer(_hamburgerMenuContainer);
                _hamburgerMenuContent = null;
                _hamburgerMenuContainer = null;
            }
        }

        #endregion
    }


}
