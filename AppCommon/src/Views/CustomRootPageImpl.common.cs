/*
 * Manages a page's overlay layers on top of one navigation view. The layers are a single topmost
 * popup, an overwrap view, a hamburger menu container and an ordered list of ordinary popups, all
 * placed in the grid from RootGridF, plus a notify bar in the grid from OverWrapGridF. The host
 * page supplies the grids, the active navigation view and the animation primitive through the
 * delegate properties. Back presses, pushes and current-view queries pick the front layer in a
 * fixed priority order. Closing a layer reapplies activation and orientation to the new top view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using AppCommon.Controls;
using System.Threading.Tasks;
using MELSALIN.Common;

namespace AppCommon.Views {
    public class CustomRootPageImpl {

        /// <summary>
        /// One animation name is used by every popup show and close; the notify bar animates under
        /// its own name.
        /// </summary>
        public static readonly String _popupAnimKey = "popup";
        public static readonly String _notifyAnimKey = "notify";

        /// <summary>
        /// Vertical offset in device units from which a popup slides up while fading in, and to
        /// which it slides while fading out.
        /// </summary>
        static double _popupStartY = 60;
        static public uint PopupAnimationDuration { get; set; } = 250;
        static public uint NotifyAnimationDuration { get; set; } = 500;

        public Func<Grid> RootGridF { get; set; }
        public Func<Grid> OverWrapGridF { get; set; }
        /// <summary>
        /// Supplied by the host page with these arguments: name, per-step callback receiving the
        /// animated value, start, end, duration in ms, easing and completion action. PopupAnimate
        /// and PopdownAnimate finish their tasks only from that completion action.
        /// </summary>
        public Action<string, Action<double>, double, double, uint, Easing, Action> AnimateEx { get; set; }


        public static event Action RequestAppClose;

        public Page OwnerPage { get; set; }

        public ViewMgr ViewMgr { get; set; }

        /// <summary>
        /// The last element of _popupList is the front popup; callers check Count first because an
        /// empty list throws here.
        /// </summary>
        private View FrontPopupView => _popupList[_popupList.Count - 1];



        public Func<CustomNavigationViewBase> ActiveNavViewF { get; set; }

        public static Func<Lazy<View[]>, bool, bool, bool, CustomNavigationViewBase> CreateCustomNavigationViewF { get; set; }

        public static Func<CustomRootPageImpl, Func<bool, Task>, View> HamburgerMenuContentF { get; set; }

        public Action CustomBackF { get; set; }


        /// <summary>
        /// Ordinary popups in display order; the newest is at the end, and back presses and
        /// ClosePopup act on it.
        /// </summary>
        List<View> _popupList = new List<View>();

        /// <summary>
        /// Actions deferred by DoIfNotTopmostPopup; they run in insertion order and are cleared
        /// when the topmost popup closes.
        /// </summary>
        List<Action> _noTMPFList = new List<Action>(); // not topmost popup function list



        /// <summary>
        /// Every path returns true, so the back press is always consumed here and never reaches the
        /// platform's default handling.
        /// </summary>
        public bool OnBackButtonPressed() {
            var handled = false;

            // A topmost popup takes every back press. A navigation stack inside it pops first;
            // otherwise the popup closes, unless it was shown with disableCloseByBackBtn, in which
            // case the press is just swallowed.
            if (_topMostPopup != null) {
                if (_topMostPopup is CustomNavigationViewBase nView && nView.ViewCount >= 2) {
                    nView.Pop(true);
                    handled = true;
                } else if (!_topMostPopupDisableCloseByBackBtn) {
                    CloseTopmostPopup(true, null);
                    handled = true;
                } else
                    handled = true;
            }
            if (handled) return true;

            // With no topmost popup, the first present layer handles the press: overwrap, then
            // hamburger menu, then the front popup, which pops its own stack when it holds at
            // least two views.
            if (_overwrapView != null) {
                CloseOverwrap();
            } else if (_hamburgerMenuContainer != null) {
                CloseHamburgerMenu(true);
            } else if (_popupList.Count > 0) {
                if (FrontPopupView is CustomNavigationViewBase nView && nView.ViewCount >= 2)
                    nView.Pop(true);
                else
                    ClosePopup();
            } else {
                // At the root of the main stack, CustomBackF replaces the default, which asks the
                // user to confirm quitting and raises RequestAppClose only on OK.
                var nView = ActiveNavViewF();
                if (nView != null) {
                    if (nView.ViewCount >= 2) {
                        nView.Pop(true);
                    } else {
                        if (CustomBackF != null) CustomBackF();
                        else {
                            UIUtil.ShowConfirm("終了確認", "アプリを終了しますか？", "OK", "キャンセル",
                                okF: () => {
                                    RequestAppClose?.Invoke();
                                },
                                cancelF: () => {
                                });
                        }
                    }
                }
            }
            return true;
        }



        /// <summary>
        /// Pushes onto the front layer's navigation view. ignoreTopmost skips a shown topmost popup
        /// so the push lands on the front popup or the main stack; overwrap and hamburger layers
        /// are not considered.
        /// </summary>
        public async Task ShowAsNavPush(View pView, bool animate, bool ignoreTopmost) {
            if (!ignoreTopmost && _topMostPopup != null)
                await PushIfNavView(_topMostPopup, pView, animate);
            else if (_popupList.Count > 0) {
                await PushIfNavView(FrontPopupView, pView, animate);
            } else {
                await ActiveNavViewF().Push(pView, animate);
            }
        }

        /// <summary>
        /// The chosen layer has to be a navigation view; otherwise the push is dropped and only an
        /// error is logged.
        /// </summary>
        async Task PushIfNavView(View view, View pView, bool animate) {
            var n = view as CustomNavigationViewBase;
            if (n != null) await n.Push(pView, animate);
            else Log.error($"view popupview must be navView but {view}");
        }


        /// <summary>
        /// Same layer choice as ShowAsNavPush, without the ignoreTopmost option: topmost popup,
        /// else front popup, else the main navigation view.
        /// </summary>
        public async Task PopToRoot() {
            var nView = _topMostPopup;
            if (nView != null)
                await PopToRootIfNavView(nView);
            else if (_popupList.Count > 0) {
                nView = FrontPopupView;
                await PopToRootIfNavView(nView);
            } else
                ActiveNavViewF().PopToRoot(true);
        }
        async Task PopToRootIfNavView(View view) {
            var n = view as CustomNavigationViewBase;
            if (n != null)
                n.PopToRoot(true);
            else Log.error($"view must be navView but {view}");
        }


        /// <summary>
        /// Called with the unwrapped view once a popup has appeared. ShowAsPopup invokes it with no
        /// null check, so it has to be assigned before any popup is shown.
        /// </summary>
        public static Action<View> OnDidShowAsPopup { get; set; }


        // 全ポップアップを閉じて新規表示する
        public async Task ShowAsPopup(View pView, bool wrapByNav, bool animate) {
            // Ordinary popups sit under a topmost popup, so the request is refused and logged
            // rather than shown hidden behind it.
            if (_topMostPopup != null) {
                Log.error($"VMgr.ShowAsPopup:showAsPopup is requested but _topMostPopup are being shown.");
                return;
            }
            await CloseHamburgerMenu(false);

            var view = WrapIfNeedBe(pView, wrapByNav, false);

            // Captured before the new view joins the list, since afterwards TopView returns the
            // new popup; this old view is deactivated only after the animation ends.
            var oldTopView = TopView();
            // Added before animating so FrontPopupView and back presses already target the new
            // popup during the slide-in.
            _popupList.Add(view);
            await PopupAnimate(view, () => {
                UIUtil.ActivateIfNeedBe(view);
                SetRotate(view);
                OnDidShowAsPopup(pView);

                if (oldTopView != null) UIUtil.DeactivateIfNeedBe(oldTopView);
            }, animate);
        }

        /// <summary>
        /// Adds the view to the root grid and animates r from 1 to 0 with TranslationY = 60·r and
        /// Opacity = 1 − r. For example, r = 0.5 gives a 30-unit offset at half opacity, ending at
        /// offset 0, fully opaque. The task completes after onEndF runs; with animate false the
        /// duration is 0.
        /// </summary>
        Task<int> PopupAnimate(View view, Action onEndF, bool animate = true) {
            TaskCompletionSource<int> tSrc = new TaskCompletionSource<int>();

            RootGridF().Children.Add(view); // view must be inited

            // Parks the view a full grid height down until the first animation step replaces this
            // with the 60-unit start offset.
            view.TranslationY = RootGridF().Height;
            AnimateEx(_popupAnimKey, (r) => {
                view.TranslationY = (_popupStartY * r);
                view.Opacity = 1.0 - r;
            }, 1.0, 0.0, animate ? PopupAnimationDuration : 0,
                Easing.CubicIn,
                () => {
                    onEndF();
                    tSrc.SetResult(0);
                });
            return tSrc.Task;
        }

        /// <summary>
        /// Reverse of PopupAnimate: r runs 0 to 1, moving each view down to a 60-unit offset while
        /// fading it out. On completion each view is taken out of _popupList, deactivated, disposed
        /// and removed from the grid, then onEndF runs and the task completes. A view not in the
        /// list, such as the topmost popup, is simply not found by Remove.
        /// </summary>
        Task<int> PopdownAnimate(View[] views, Action onEndF, bool animate = true) {
            TaskCompletionSource<int> tSrc = new TaskCompletionSource<int>();
            AnimateEx(_popupAnimKey, (r) => {
                foreach (var view in views) {
                    view.TranslationY = (_popupStartY * r);
                    view.Opacity = 1.0 - r;
                }
            }, 0.0, 1.0, animate ? PopupAnimationDuration : 0,
                Easing.CubicIn,
                () => {
                    foreach (var view in views) {
                        _popupList.Remove(view);
                        UIUtil.DeactivateIfNeedBe(view);
                        UIUtil.DisposeView(view);
                        RootGridF().Children.Remove(view);
                    }

                    onEndF();
                    tSrc.SetResult(0);
                });
            return tSrc.Task;
        }

        /// <summary>
        /// Closes only the front popup, then reactivates the new top layer and applies its
        /// orientation; does nothing when no popup is open.
        /// </summary>
        public async Task ClosePopup() {
            if (_popupList.Count > 0) {
                await RemovePopup(new View[] { FrontPopupView });
                ActivateAndSetRotateByTop(true);
            }
        }
        void ActivateAndSetRotateByTop(bool activate) {
            var item = TopView();
            if (item != null) {
                if (activate) UIUtil.ActivateIfNeedBe(item);
                SetRotate(item);
            }
        }

        /// <summary>
        /// Top layer for activation and rotation: overwrap, else front popup, else main navigation
        /// view. The topmost popup and hamburger menu are not part of this choice.
        /// </summary>
        View TopView() {
            var item = _overwrapView != null ?
                _overwrapView :
                _popupList.Count > 0 ?
                    FrontPopupView :
                    ActiveNavViewF();
            return item;
        }


        /// <summary>
        /// Allows every orientation when the page view inside the given view implements IRotatable
        /// and reports IsRotatable; any other view forces portrait.
        /// </summary>
        static void SetRotate(View view) {
            if (UIUtil.ToPageView(view) is IRotatable v && v.IsRotatable)
                DependencyService.Get<IOrientation>().SetAll();
            else
                DependencyService.Get<IOrientation>().SetPortrait();
        }


        // ポップアップ全部を閉じる
        public async Task CloseAllPopup() {
            // Overwrap and hamburger menu are removed first, then all popups animate out together
            // in one animation before the remaining top view is reactivated.
            await CloseOverwrapIfNeedBe(true);
            await CloseHamburgerMenu(false);

            if (_popupList.Count > 0) {
                await RemovePopup(_popupList.ToArray());
                ActivateAndSetRotateByTop(true);
            }

        }


        public async Task ShowAsTopmostPopup(View pView, bool wrapByNav, bool disableCloseByBackBtn, bool animate) {
            await CloseHamburgerMenu(false);
            // Orientation is applied for the raw view before the existing popups close, and again
            // for the wrapped view after it appears.
            SetRotate(pView);

            // Closing all ordinary popups first leaves only the navigation view under the topmost
            // popup.
            if (_popupList.Count > 0) await CloseAllPopup();

            // An earlier topmost popup is taken off the grid at once, without animation or
            // disposal, and replaced.
            if (_topMostPopup != null) {
                RootGridF().Children.Remove(_topMostPopup);
            }

            var view = WrapIfNeedBe(pView, wrapByNav, true);
            _topMostPopup = view;
            _topMostPopupDisableCloseByBackBtn = disableCloseByBackBtn;

            if (animate) {
                await PopupAnimate(view, () => {
                    UIUtil.ActivateIfNeedBe(view);
                    SetRotate(view);
                });
            } else {
                RootGridF().Children.Add(view);
                UIUtil.ActivateIfNeedBe(view);
                SetRotate(view);
            }
        }

        /// <summary>
        /// With wrapByNav the view becomes the single root of a new navigation view from the static
        /// factory, so pushes and pops inside the popup have a stack to act on; asTopmost is stored
        /// on that wrapper. Otherwise the view is used as is.
        /// </summary>
        static View WrapIfNeedBe(View pView, bool wrapByNav, bool asTopmost) {
            View view;
            if (wrapByNav) {
                var n = CreateCustomNavigationViewF(new Lazy<View[]>(() => new View[] { pView }), false, true, true);
                n.AsTopmost = asTopmost;
                n.InitViewsList();
                view = n;

            } else {
                view = pView;
            }
            return view;
        }


        /// <summary>
        /// At most one topmost popup is shown; it is kept outside _popupList and sits above every
        /// other layer.
        /// </summary>
        View _topMostPopup = null;
        bool _topMostPopupDisableCloseByBackBtn = false;

        /// <summary>
        /// predicate lets a caller close the topmost popup only when it is a particular view; a
        /// null predicate closes whatever is shown. After removal the top layer is reactivated, the
        /// actions queued by DoIfNotTopmostPopup run in queue order, and the queue is emptied.
        /// </summary>
        public async Task CloseTopmostPopup(bool animate, Func<View, bool> predicate) {
            if (_topMostPopup != null) {
                if (predicate == null || predicate(_topMostPopup)) {
                    await RemovePopup(new View[] { _topMostPopup }, animate: animate);
                    _topMostPopup = null;

                    ActivateAndSetRotateByTop(true);

                    foreach (var doF in _noTMPFList)
                        doF();
                    _noTMPFList.Clear();
                }
            }
        }

        /// <summary>
        /// Runs doF now when no topmost popup is shown; otherwise it is queued until
        /// CloseTopmostPopup removes that popup, and a predicate that declines to close keeps it
        /// waiting.
        /// </summary>
        public void DoIfNotTopmostPopup(Action doF) {
            if (_topMostPopup != null) {
                _noTMPFList.Add(doF);
            }
            else
                doF();
        }


        /// <summary>
        /// Shared close path for popups and the topmost popup; the task finishes once the popdown
        /// completion has removed the views.
        /// </summary>
        async Task<int> RemovePopup(View[] views, bool animate = true) {
            return await PopdownAnimate(views, () => { }, animate);
        }



        View _overwrapView;
        /// <summary>
        /// Only one overwrap is shown: the previous one and the hamburger menu are removed without
        /// animation first. The target content is already inside cView, which is added to the root
        /// grid and then told to show it.
        /// </summary>
        public async void ShowOverwrap(OverwrapContainerView cView) {
            await CloseOverwrapIfNeedBe(false);
            await CloseHamburgerMenu(false);

            RootGridF().Children.Add(cView); // cView に targetContentを先入れしておいた。
            _overwrapView = cView;
            cView.ShowContent();
            SetRotate(cView);
        }

        public async Task CloseOverwrap() {
            await CloseOverwrapIfNeedBe(true);
            // Only the orientation of the new top view is reapplied; activation is left unchanged.
            ActivateAndSetRotateByTop(false);
        }
        /// <summary>
        /// Removes and disposes the overwrap immediately, with no animation step.
        /// </summary>
        async Task CloseOverwrapIfNeedBe(bool animate) {
            if (_overwrapView != null) {
                var cView = _overwrapView;
                RootGridF().Children.Remove(cView);
                UIUtil.DisposeView(cView);
                _overwrapView = null;
            }
        }



        /// <summary>
        /// Bar height. While hidden, the bar sits its height plus the 3-unit margin above the top
        /// edge: TranslationY = -(40 + 3) = -43.
        /// </summary>
        readonly float _notifyH = 40f;
        readonly float _notifyTransMrgn = 3;

        NotifyView _notifyView;
        bool _showingNotify;

        /// <summary>
        /// Creates the bar on first use and parks it off screen, then animates r from -1 to 0 with
        /// TranslationY = 43·r, sliding it from -43 down to 0. A repeat call while shown reuses the
        /// same view and only updates message and colour.
        /// </summary>
        public void ShowNotify(String msg, MELSALIN.Model.NotifyType nType) {
            if (_notifyView == null) {
                _notifyView = new NotifyView() {
                    HeightRequest = _notifyH,
                    VerticalOptions = LayoutOptions.Start,
                };
                _notifyView.TranslationY = -(_notifyH + _notifyTransMrgn);
                OverWrapGridF().Children.Add(_notifyView);
            }
            _notifyView.Message = msg;
            _notifyView.BackgroundColor = NotifyUtil.NotifyTypeToBkColor(nType);
            // Set before animating so that a hide whose completion runs later sees the bar is in
            // use again and keeps it.
            _showingNotify = true;
            AnimateEx(_notifyAnimKey, r => {
                _notifyView.TranslationY = (_notifyH + _notifyTransMrgn) * r;
            }, -1, 0, NotifyAnimationDuration,
            Easing.CubicIn,
            () => {
            });
        }
        /// <summary>
        /// Slides the bar from 0 back to -43 and removes it at the end, unless ShowNotify ran in
        /// between and set _showingNotify again; a hide while already hidden does nothing.
        /// </summary>
        public void HideNotify() {
            if (_showingNotify) {
                _showingNotify = false;
                AnimateEx(_notifyAnimKey, r => {
                    _notifyView.TranslationY = (_notifyH + _notifyTransMrgn) * r;
                }, 0, -1, NotifyAnimationDuration,
                Easing.CubicIn,
                () => {
                    if (!_showingNotify) {
                        OverWrapGridF().Children.Remove(_notifyView);
                        _notifyView = null;
                    }
                });
            }
        }



        // 表示されているメインビューを返す
        public View CurrentPageView {
            get {
                // The topmost popup wins, and its contained page view is returned rather than a
                // navigation wrapper.
                if (_topMostPopup != null)
                    return UIUtil.ToPageView(_topMostPopup);
                else
                    return CurrentPageViewExceptTopmost;
            }
        }

        public View CurrentPageViewExceptTopmost {
            get {
                // Same priority as back handling: overwrap, hamburger container, page view of the
                // front popup, then the main stack's current view, which is null when there is no
                // active navigation view.
                if (_overwrapView != null)
                    return _overwrapView;
                else if (_hamburgerMenuContainer != null)
                    return _hamburgerMenuContainer;
                else if (_popupList.Count > 0) {
                    return UIUtil.ToPageView(_popupList[_popupList.Count - 1]);
                } else
                    return ActiveNavViewF()?.CurrentView;
            }
        }



        View _hamburgerMenuContent = null;
        OverwrapContainerView _hamburgerMenuContainer = null;
        public async Task ShowHamburgerMenu(bool animate) {
            // The factory receives this instance and CloseHamburgerMenu so the menu can close
            // itself. Its content is wrapped in a container flagged as a hamburger container and
            // added to the root grid.
            _hamburgerMenuContent = HamburgerMenuContentF(this, CloseHamburgerMenu);
            var cView = new OverwrapContainerView(_hamburgerMenuContent) {
                AsHamburgerMenuContainer = true,
            };
            RootGridF().Children.Add(cView);
            cView.ShowContent();
            _hamburgerMenuContainer = cView;
        }

        /// <summary>
        /// Removes and disposes the container at once; with no menu open it does nothing, which
        /// lets the show methods call it unconditionally.
        /// </summary>
        public async Task CloseHamburgerMenu(bool animate) {
            if (_hamburgerMenuContainer != null) {
                var cView = _hamburgerMenuContainer;
                RootGridF().Children.Remove(cView);
                _hamburgerMenuContent = null;
                UIUtil.DisposeView(cView);
                _hamburgerMenuContainer = null;
            }
        }
    }
}
