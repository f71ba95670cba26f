/*
 * Runs the app's screen navigation. Pages registered by key are built lazily and made the
 * application's main page, and each page's IViewHandler then receives tabs, popups, overlays and
 * navigation. View models send ViewMessage values through GlobalDef.msgHandlerF, which moves each
 * one onto the main thread and into OnVMsgEvt. There, most messages act only if their sender is
 * bound to the view now shown. Views come from a table of view-model-type factories filled by
 * RegistVMKeyToView, and building any view blocks until EndRegistVMKeyToView has run, so
 * registration must finish first. The current tab order lives in _orgTabsSub and is reapplied on
 * every page switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;

using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.CoachMark;
using static MELSALIN.Model.CommonServices;
using MELSALIN.Model.Core;
using static MELSALIN.Model.Setting;

using AppCommon.Views;
using AppCommon.Util;
using FSharpUtil = AppCommon.Util.FSharpUtil;

namespace AppCommon
{
    ///ビュー監視・管理
    public class ViewMgr
    {
        /// <summary>
        /// When true, tabs past Constants.NonMoreTabNum fold into a synthetic More tab (see
        /// ToTabsWithMore); when false only the first five tabs are kept.
        /// </summary>
        private bool _useMoreTab;
        /// <summary>
        /// The current main page viewed as its IViewHandler. It is null until the first SwitchPage
        /// and is replaced on every switch, so most members here require SetPages to have run.
        /// </summary>
        private IViewHandler _handler;
        /// <summary>
        /// Key providers for the opening pages. SetPages uses the first and ToInitialPageLast uses
        /// the rest; each is invoked only when its page is reached, so the key is read at that
        /// moment.
        /// </summary>
        private Func<string>[] _initialPageKeyFs;

        /// <summary>
        /// Raised after the old page's overwrap and hamburger menu are closed, but before the next
        /// page is built and shown.
        /// </summary>
        public event Action OnBeforeSwitchPage;
        /// <summary>
        /// Raised at the end of every SetTabsInner, even when the current page has no tabs.
        /// </summary>
        public event Action OnTabSet;

        public View CurrentPageView
        {
            get { return _handler.CurrentPageView; }
        }

        public bool UseMoreTab
        {
            get { return _useMoreTab; }
        }

        /// <summary>
        /// The first logged-in user value only clears this flag; every later one rewinds the
        /// handler.
        /// </summary>
        private bool _firstTimeLogin = true;
        /// <summary>
        /// Holds the ordered tab list, starting empty. SwitchPage reuses it when no new tabs are
        /// given, and IndexByTabKey and NavigateAsPopup search it.
        /// </summary>
        private CommonUtil.Subject<TabInfo[]> _orgTabsSub = new CommonUtil.Subject<TabInfo[]>(new TabInfo[0]);
        private List<TabInfoEx> _exTabs = new List<TabInfoEx>();
        /// <summary>
        /// Lazy values mean a page is constructed on its first switch and then reused. A key
        /// removed by RemoveKeyToPageDic can no longer be switched to, because the indexer in
        /// SwitchPage throws for a missing key.
        /// </summary>
        private Dictionary<string, Lazy<Page>> _keyToPageDic = new Dictionary<string, Lazy<Page>>();
        /// <summary>
        /// Keyed by the exact runtime type of the view model, so a subclass does not match its base
        /// type's factory.
        /// </summary>
        private Dictionary<Type, Func<View>> _vmTToCViewDic = new Dictionary<Type, Func<View>>();
        /// <summary>
        /// Completed once by EndRegistVMKeyToView. ViewFromVM waits on it before any lookup. A
        /// second SetResult call would throw InvalidOperationException.
        /// </summary>
        private TaskCompletionSource<int> _regVMCmplSrc = new TaskCompletionSource<int>();
        /// <summary>
        /// VMAlert uses this to skip a message it reports as suppressed; after an alert is shown,
        /// the time for that message is overwritten.
        /// </summary>
        private AlertSuppressor _alertSuppressor = new AlertSuppressor(1, 100);

        public ViewMgr(bool useMoreTab)
        {
            _useMoreTab = useMoreTab;
            // Item1 of the tuple is the sender and Item2 is the message. The sender check is
            // enabled for every message arriving this way.
            GlobalDef.msgHandlerF = tpl =>
            {
                // BeginInvokeOnMainThread only queues the work, so this source lets the caller
                // await the actual handling and see any exception from it.
                var taskSrc = new TaskCompletionSource<Unit>();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // OnVMsgEvt catches its own handling errors and shows an alert instead.
                        // This catch forwards only what still escapes, such as a failure of that
                        // alert, to the awaiting caller.
                        await OnVMsgEvt(tpl.Item1, tpl.Item2, true);
                        taskSrc.SetResult(null);
                    }
                    catch (Exception ex)
                    {
                        taskSrc.SetException(ex);
                    }
                });
                return taskSrc.Task;
            };

            //Userチェック
            MELSALIN.Services.resolve<ILoginMgr>().CurrentUserOb.AsObservable()
                .Subscribe(user => Device.BeginInvokeOnMainThread(() =>
                {
                    // A logged-in value the first time only clears the flag. Later logged-in
                    // values rewind all navigation on the current handler. Values where IsNotLogin
                    // is true are ignored.
                    if (!user.IsNotLogin)
                    {
                        if (!_firstTimeLogin) _handler.RewindAll();
                        _firstTimeLogin = false;
                    }
                }));
        }

        /// <summary>
        /// The tabs in the order last stored by SetTabsInner, or by SwitchPage when it is given
        /// tabs.
        /// </summary>
        public TabInfo[] CurOrdererdTabInfos
        {
            get { return _orgTabsSub.Value; }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key. With two or more initial keys the first page's
        /// entry is removed right after it is shown, so only the page object now in MainPage keeps
        /// it alive. With one key the entry stays and later switches can return to it.
        /// </summary>
        public void SetPages(Tuple<string, Func<Page>>[] keyToPages, Func<string>[] initialPageKeyFs)
        {
            _initialPageKeyFs = initialPageKeyFs;
            foreach (var f in keyToPages)
                _keyToPageDic.Add(f.Item1, new Lazy<Page>(f.Item2));

            //最初のページを起動
            var key = _initialPageKeyFs.First().Invoke();
            // No tabs are passed here, so the stored list is reapplied; on a first call that is
            // still the empty array it starts with.
            SwitchPage(key, true, null);

            //先に不要な画面の初期化を防ぐため使用後は削除
            if (_initialPageKeyFs.Length > 1)
                RemoveKeyToPageDic(key);
        }

        ///タブページを切り替え
        public void SwitchPage(string key, bool activateLastActive = true, TabInfo[] tabInfos = null)
        {
            _handler?.CloseOverwrap();
            (_handler as IHasHamburgerMenu)?.CloseHMenu(true);

            OnBeforeSwitchPage?.Invoke();

            var next = _keyToPageDic[key].Value;
            Application.Current.MainPage = next;
            _handler = next as IViewHandler;
            if (_handler == null) throw new Exception(string.Format("page '{0}' isn't IViewHandler", next));

            // A non-null tabInfos replaces the stored order. Either way the stored tabs and exTabs
            // are pushed to the new handler, and with activateLastActive its last active tab is
            // reactivated.
            if (tabInfos != null) _orgTabsSub.Value = tabInfos;
            SetTabs(_orgTabsSub.Value, null, _exTabs, activateLastActive);
        }

        ///オープニング用ページ切り替え
        public async Task ToInitialPageLast(Func<Task> currentPageCompleteF)
        {
            await currentPageCompleteF();
            var removeKeys = new List<string>();
            // Each key function runs only after the previous page has completed, because Select is
            // evaluated lazily inside the loop.
            foreach (var key in _initialPageKeyFs.Skip(1).Select(keyF => keyF()))
            {
                removeKeys.Add(key);
                SwitchPage(key, true, null);
                await currentPageCompleteF();
            }
            // Keeps the last opened page's entry. With no extra keys, Count - 1 is -1 and Take of
            // a negative count yields nothing.
            foreach (var key in removeKeys.Take(removeKeys.Count - 1))
            {
                RemoveKeyToPageDic(key);
            }
        }

        /// <summary>
        /// Assigning through the indexer adds a missing key, so the Remove that follows succeeds
        /// either way and an absent key raises no exception.
        /// </summary>
        private void RemoveKeyToPageDic(string key)
        {
            _keyToPageDic[key] = null;
            _keyToPageDic.Remove(key);
        }

        /// <summary>
        /// Opens the menu only when the handler supports one and its UseHMenu is true. The
        /// VMShowHamburgerMenu message path does not check UseHMenu.
        /// </summary>
        public void ShowHamburgerMenu()
        {
            var h = _handler as IHasHamburgerMenu;
            if (h != null && h.UseHMenu) h.ShowHMenu(true);
        }

        ///表示しているビューがVMを想定して行われた処理なのかをチェックするためのもの
        private async Task<bool> IfSenderIsCurrentInner(View curView, object sender, object vMsg, Func<Task> action)
        {
            var cont = curView as IContainerView;
            var composite = curView as ICompositeView;
            if (curView?.BindingContext == sender) return true;
            // The reference check stops a container that reports itself as its current view from
            // recursing forever.
            if (cont != null && !ReferenceEquals(cont.CurrentView, curView) && cont.CurrentView != null)
                return await IfSenderIsCurrentInner(cont.CurrentView, sender, vMsg, action);
            if (composite != null && composite.CandidateVMs.Any(vm => sender == vm))
                return true;
            return false;
        }

        private async Task IfSenderIsCurrent(object sender, object vMsg, bool useSenderChk, Func<Task> action, bool ignoreTopmost = false)
        {
            // With ignoreTopmost the check uses the view under any topmost popup, so a view
            // covered by such a popup can still act.
            var curView = ignoreTopmost ? _handler.CurrentPageViewExceptTopmost : _handler.CurrentPageView;
            // With the sender check off, the action runs without any view comparison.
            var b = !useSenderChk;
            if (!b) b = await IfSenderIsCurrentInner(curView, sender, vMsg, action);
            if (b) await action();
            else
            {
                // On a mismatch the action is dropped and only a log entry with sender, bound
                // context and dumped message is written; the returned task still completes
                // normally.
                var senderCurS = string.Format("sender={0}\r\ncurrent={1}", sender, curView?.BindingContext);
                var s = "sender is not current.\r\n" + senderCurS + "\r\nvMsg=" + Helper.dump(vMsg);
                Log.error(s);
            }
        }

        //メッセージ受信
        private async Task OnVMsgEvt(object sender, object obj, bool useSenderChk)
        {
            try
            {
                var vMsg = (ViewMessage)obj;
                switch (vMsg.Tag)
                {
                    case ViewMessage.Tags.VMNavigateTo:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () =>
                        {
                            var cmd = (ViewMessage.VMNavigateTo)obj;
                            // asInitial is false, so a popup fallback leaves the active tab
                            // unchanged.
                            return NavigateTo(cmd.uiKey, false);
                        });
                        break;
                    case ViewMessage.Tags.VMClosePopupThenNavigateTo:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMClosePopupThenNavigateTo)obj;
                            // The popup closes before navigation, so a target that opens as a
                            // popup is not the one closed.
                            await _handler.ClosePopup();
                            await NavigateTo(cmd.uiKey, false);
                        });
                        break;
                    case ViewMessage.Tags.VMShowAsNavPush:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMShowAsNavPush)vMsg;
                            // The handler is captured before the await, so the push goes to the
                            // page that was current when the message began.
                            var handler = _handler;
                            var view = await VMToViewWithBindAsync(cmd.vm);
                            await handler.ShowAsNavPush(view, true, false);
                        });
                        break;
                    case ViewMessage.Tags.VMShowAsNavPush2:
                        {
                            // The cast happens outside the lambda because ignoreTopmost drives
                            // both the sender check and the push.
                            var cmd = (ViewMessage.VMShowAsNavPush2)vMsg;
                            await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                            {
                                var handler = _handler;
                                var view = await VMToViewWithBindAsync(cmd.vm);
                                await handler.ShowAsNavPush(view, cmd.animate, cmd.ignoreTopmost);
                            }, cmd.ignoreTopmost);
                        }
                        break;
                    case ViewMessage.Tags.VMShowAsNavPushThenNavigateTo:
                        {
                            var cmd = (ViewMessage.VMShowAsNavPushThenNavigateTo)vMsg;
                            await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                            {
                                var view = await VMToViewWithBindAsync(cmd.vm);
                                // The push is not animated, and the new view is then told to
                                // navigate to uiKey if it implements INavigatable.
                                await _handler.ShowAsNavPush(view, false, cmd.ignoreTopmost);
                                (view as INavigatable)?.NavigateTo(cmd.uiKey);
                            }, cmd.ignoreTopmost);
                        }
                        break;
                    case ViewMessage.Tags.VMPopToRoot:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () => _handler.PopToRoot());
                        break;
                    case ViewMessage.Tags.VMShowAsPopup:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMShowAsPopup)vMsg;
                            var view = await VMToViewWithBindAsync(cmd.vm);
                            await _handler.ShowAsPopup(view, true, true);
                        });
                        break;
                    case ViewMessage.Tags.VMShowAsPopup2:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMShowAsPopup2)vMsg;
                            var view = await VMToViewWithBindAsync(cmd.vm);
                            await _handler.ShowAsPopup(view, cmd.wrapByNav, cmd.animate);
                        });
                        break;
                    case ViewMessage.Tags.VMClosePopup:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () => _handler.ClosePopup());
                        break;
                    case ViewMessage.Tags.VMCloseAllPopup:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMCloseAllPopup)vMsg;
                            await _handler.CloseAllPopup();
                            // The chained message runs only after all popups are closed, with the
                            // sender check off, since the sending view may have been among them.
                            if (FSharpUtil.IsSome(cmd.nextVMsgOpt))
                                await OnVMsgEvt(sender, cmd.nextVMsgOpt.Value, false);
                        });
                        break;
                    case ViewMessage.Tags.VMOverwrap:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMOverwrap)vMsg;
                            var view = await VMToViewWithBindAsync(cmd.contentVM);
                            // Content is wrapped in an OverwrapContainerView;
                            // GetCoachMarkNavigatableIfCurrent and VMShowCoachMark look for this
                            // wrapper on the current page.
                            var ovView = new OverwrapContainerView(view);
                            _handler.ShowOverwrap(ovView);
                        });
                        break;
                    case ViewMessage.Tags.VMShowHamburgerMenu:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () =>
                        {
                            (_handler as IHasHamburgerMenu)?.ShowHMenu(true);
                            return Task.CompletedTask;
                        });
                        break;
                    case ViewMessage.Tags.VMCloseHamburgerMenu:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () =>
                        {
                            (_handler as IHasHamburgerMenu)?.CloseHMenu(true);
                            return Task.CompletedTask;
                        });
                        break;
                    case ViewMessage.Tags.VMCloseOverwrapFromContent:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () => _handler.CloseOverwrap());
                        break;
                    case ViewMessage.Tags.VMCloseOverwrapFromContentThen:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMCloseOverwrapFromContentThen)vMsg;
                            await _handler.CloseOverwrap();
                            // As with VMCloseAllPopup, the follow-up message skips the sender
                            // check because its sender may sit inside the overwrap just closed.
                            await OnVMsgEvt(sender, cmd.nextVMsg, false);
                        });
                        break;
                    case ViewMessage.Tags.VMShowAsTopmostPopup:
                        {
                            // No sender check here. The finally block calls handledFOpt with null
                            // whether showing succeeded or threw; a thrown exception still reaches
                            // the outer catch.
                            var cmd = (ViewMessage.VMShowAsTopmostPopup)vMsg;
                            try
                            {
                                var view = await VMToViewWithBindAsync(cmd.vm);
                                await _handler.ShowAsTopmostPopup(view, cmd.wrapByNav, cmd.disableCloseByBackBtn, cmd.animate);
                            }
                            finally
                            {
                                if (FSharpUtil.IsSome(cmd.handledFOpt)) cmd.handledFOpt.Value.Invoke(null);
                            }
                        }
                        break;
                    case ViewMessage.Tags.VMCloseTopmostPopup:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, () => _handler.CloseTopmostPopup(false, null));
                        break;
                    case ViewMessage.Tags.VMDoIfNoTopmostPopup:
                        {
                            var cmd = (ViewMessage.VMDoIfNoTopmostPopup)vMsg;
                            // The handler decides whether to run the supplied starter; it is not
                            // awaited here.
                            _handler.DoIfNotTopmostPopup(() => FSharpUtil.StartAsTask(cmd.f));
                        }
                        break;
                    case ViewMessage.Tags.VMAlert:
                        {
                            var cmd = (ViewMessage.VMAlert)obj;
                            // On iOS an open overwrap is closed before the alert is shown.
                            if (Device.OS == TargetPlatform.iOS)
                                await _handler.CloseOverwrap();
                            // Whether or not the alert is suppressed, okF is called afterwards, so
                            // the view model continues either way.
                            if (!_alertSuppressor.ShouldSuppress(cmd.message))
                            {
                                await UIUtil.ShowAlert("", cmd.message, cmd.btnS);
                                _alertSuppressor.OverwriteSuppressTime(cmd.message);
                            }
                            cmd.okF.Invoke(null);
                        }
                        break;
                    case ViewMessage.Tags.VMConfirm:
                        {
                            var omsg = (ViewMessage.VMConfirm)obj;
                            // cont receives true when the OK button is chosen and false when
                            // cancel is chosen.
                            await UIUtil.ShowConfirm("", omsg.message, omsg.okBtnS, omsg.cancelBtnS,
                                () => omsg.cont.Invoke(true), () => omsg.cont.Invoke(false));
                        }
                        break;
                    case ViewMessage.Tags.VMSelect:
                        {
                            var cmd = (ViewMessage.VMSelect)obj;
                            // Pickers are shown without awaiting; results go back through pSet.
                            UIUtil.ShowPicker.Invoke(cmd.pSet);
                        }
                        break;
                    case ViewMessage.Tags.VMSelectTime:
                        {
                            var cmd = (ViewMessage.VMSelectTime)obj;
                            UIUtil.ShowTimePicker.Invoke(cmd.pSet);
                        }
                        break;
                    case ViewMessage.Tags.VMSelectAction:
                        {
                            var cmd = (ViewMessage.VMSelectAction)obj;
                            // Each action tuple is reshaped to (Item1, Item3, callback), where the
                            // callback invokes Item2 with null.
                            await UIUtil.ShowSelectAction(cmd.message,
                                cmd.actions
                                    .Select(t => Tuple.Create(t.Item1, t.Item3, (Action)(() => t.Item2.Invoke(null))))
                                    .ToArray());
                        }
                        break;
                    case ViewMessage.Tags.VMShowNotify:
                        {
                            var cmd = (ViewMessage.VMShowNotify)obj;
                            _handler.ShowNotify(cmd.msg, cmd.nType);
                        }
                        break;
                    case ViewMessage.Tags.VMHideNotify:
                        _handler.HideNotify();
                        break;
                    case ViewMessage.Tags.VMSwitchPageThenNavigateTo:
                        {
                            // Switches page without a sender check, because the sender belongs to
                            // the page being left.
                            var cmd = (ViewMessage.VMSwitchPageThenNavigateTo)obj;
                            //最初のPageのみtask切っていないのでスイッチ前にnavigationも行われてしまうため
                            SwitchPage(cmd.pageKey, cmd.activateLastActive, null);
                            await NavigateTo(cmd.uiKey, false);
                        }
                        break;
                    case ViewMessage.Tags.VMMessages:
                        {
                            var cmd = (ViewMessage.VMMessages)obj;
                            // Runs the head, then re-sends the tail as a new VMMessages. Example:
                            // [a; b; c] handles a, then [b; c] handles b, then [c] handles c, then
                            // [] stops. Each nested call catches its own errors, so one failing
                            // message does not stop the rest.
                            if (!cmd.msgs.IsEmpty)
                            {
                                await OnVMsgEvt(null, cmd.msgs.Head, false);
                                await OnVMsgEvt(null, ViewMessage.NewVMMessages(cmd.msgs.Tail), false);
                            }
                        }
                        break;
                    case ViewMessage.Tags.VMShowCoachMark:
                        {
                            // An overwrap already showing a coach mark view model blocks a new
                            // one; the message is dropped.
                            if ((CurrentPageView as OverwrapContainerView)?.CurrentView.BindingContext is CoachMarkVM) return;

                            // Waits for the current page to finish binding the sender when the
                            // page supports it. A sender that is not a ViewModelBase makes the
                            // cast throw, which ends in the generic alert.
                            var cmplSrc = (CurrentPageView as ViewContainerPageViewBase)?.BindCmplSrc((ViewModelBase)sender);
                            if (cmplSrc != null) await cmplSrc.Task;
                            await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                            {
                                var cmd = (ViewMessage.VMShowCoachMark)vMsg;
                                // A coach-mark-capable view already shown redraws in place with
                                // the new view model; otherwise a fresh view is built and shown as
                                // an overwrap.
                                var cmn = GetCoachMarkNavigatableIfCurrent();
                                //CoachMarkViewになっていればそのページで再描画する
                                if (cmn != null)
                                {
                                    cmn.CoachMarkShow(cmd.contentVM as CoachMarkVM);
                                }
                                else
                                {
                                    var view = await VMToViewWithBindAsync(cmd.contentVM);
                                    (view as CoachMarkViewBase)?.SetTarget(CurrentPageView);
                                    var ovView = new OverwrapContainerView(view);
                                    _handler.ShowOverwrap(ovView);
                                }
                            });
                        }
                        break;
                    case ViewMessage.Tags.VMOverwrapWithCurrentV:
                        await IfSenderIsCurrent(sender, vMsg, useSenderChk, async () =>
                        {
                            var cmd = (ViewMessage.VMOverwrapWithCurrentV)vMsg;
                            var view = await VMToViewWithBindAsync(cmd.contentVM);
                            (view as BalloonTextViewBase)?.SetTarget(CurrentPageView);
                            var ovView = new OverwrapContainerView(view);
                            _handler.ShowOverwrap(ovView);
                        });
                        break;
                    case ViewMessage.Tags.VMCloseCoachMark:
                        {
                            // Closes through a coach-mark-capable current view if there is one,
                            // otherwise closes the handler's overwrap; no sender check.
                            var cmn = GetCoachMarkNavigatableIfCurrent();
                            if (cmn != null) cmn.CoachMarkClose();
                            else await _handler.CloseOverwrap();
                        }
                        break;
                    default:
                        // An unknown tag is only logged; no alert is shown.
                        Log.error(string.Format("####unknownMsg###-{0}", Helper.dump(obj)));
                        break;
                }
            }
            catch (Exception)
            {
                // Exception details are not logged here; the user sees only the generic retry
                // message.
                await UIUtil.ShowAlert("", ErrorDef.errRetryOrOther, ErrorDef.okBtnS);
            }
        }

        /// <summary>
        /// navStrs must hold at least one element; element 0 is a tab key. If the key is among the
        /// visible tabs, that tab is activated and the full array is passed when it has two or more
        /// elements. If it is not visible and a More tab exists, the More tab slot (NonMoreTabNum)
        /// gets the whole array. Otherwise the tab opens as a popup, and with asInitial tab 0 is
        /// activated afterwards. A handler without tabs always takes the popup path.
        /// </summary>
        private async Task NavigateTo(string[] navStrs, bool asInitial)
        {
            var hasTab = _handler as IHasTab;
            if (hasTab != null)
            {
                // IndexByTabKey searches only the visible tabs, so a tab folded into More returns
                // -1 here.
                var ind = IndexByTabKey(hasTab.UseMore, navStrs[0]);
                if (ind >= 0)
                    hasTab.ActivateTab(ind, navStrs.Length >= 2 ? navStrs : null);
                else if (hasTab.UseMore)
                    hasTab.ActivateTab(Constants.NonMoreTabNum, navStrs);
                else
                {
                    await NavigateAsPopup(navStrs);
                    if (asInitial)
                        hasTab.ActivateTab(0, null);
                }
            }
            else await NavigateAsPopup(navStrs);
        }

        /// <summary>
        /// Searches the full tab list, not only the visible ones. A second element is passed to the
        /// new view's NavigateTo before the popup opens. Exceptions are logged, not rethrown, so
        /// NavigateTo still goes on to any tab activation.
        /// </summary>
        private async Task NavigateAsPopup(string[] navStrs)
        {
            try
            {
                var tInfo = _orgTabsSub.Value.FirstOrDefault(t => t.TabKey == navStrs[0]);
                if (tInfo != null)
                {
                    var vm = TabInfoToVM(tInfo);
                    var view = await VMToViewWithBindAsync(vm);
                    if (navStrs.Length >= 2) (view as INavigatable)?.NavigateTo(navStrs[1]);
                    await _handler.ShowAsPopup(view, true, true);
                }
                else Log.error("NavigateAsPopup:tabInfo isn't found.key=" + navStrs[0]);
            }
            catch (Exception ex)
            {
                Log.error(string.Format("NavigateAsPopup:navStrs={0}\r\nex={1}", Helper.dump(navStrs), ex));
            }
        }

        /// <summary>
        /// Checks in order the content of a current overwrap, the current page view itself, then
        /// the view under any topmost popup; the first that implements ICoachMarkNavigatable wins.
        /// </summary>
        private ICoachMarkNavigatable GetCoachMarkNavigatableIfCurrent()
        {
            var cmn = (CurrentPageView as OverwrapContainerView)?.CurrentView as ICoachMarkNavigatable;
            if (cmn != null) return cmn;
            cmn = CurrentPageView as ICoachMarkNavigatable;
            if (cmn != null) return cmn;
            cmn = _handler.CurrentPageViewExceptTopmost as ICoachMarkNavigatable;
            if (cmn != null) return cmn;
            return null;
        }

        /// <summary>
        /// A second registration for the same type replaces the first.
        /// </summary>
        public void RegistVMKeyToView(Type vmType, Func<View> f)
        {
            _vmTToCViewDic[vmType] = f;
        }

        /// <summary>
        /// Must be called exactly once, after all registrations; until then every view creation
        /// blocks.
        /// </summary>
        public void EndRegistVMKeyToView()
        {
            _regVMCmplSrc.SetResult(0);
        }

        /// <summary>
        /// Restores the stored tab order when one is saved; read or merge failures are logged and
        /// the given order is kept. Every merged key must exist in tabInfos, since First throws
        /// otherwise.
        /// </summary>
        public void SetInitialView(TabInfo[] tabInfos, bool ignoreStartKey, List<TabInfoEx> exTabs)
        {
            //以前のタブの順序にする
            var tKeys = tabInfos.Select(t => t.TabKey).ToArray();
            try
            {
                var sBefore = StorageUtil.ReadAsStrOpt(ModelCommonUtil.sTabsSetting);
                if (FSharpUtil.IsSome(sBefore))
                {
                    var before = sBefore.Value.Split(',');
                    tKeys = ModelCommonUtil.mergeTabs(before, tKeys);
                }
            }
            catch (Exception ex)
            {
                Log.error(ex.ToString());
            }
            // Left null so SetTabsInner takes its lazy view path.
            SerializeUtil.SerInfo serInfo = null;
            var orderedTabInfos = tKeys
                .Select(tKey => tabInfos.First(t => t.TabKey == tKey))
                .ToArray();
            SetTabsInner(orderedTabInfos, serInfo, exTabs);

            // Task.Run plus BeginInvokeOnMainThread defers the start navigation until after this
            // call returns and the tabs are set.
            Task.Run(() =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // With forced login on iOS, the start navigation waits for the login view to
                    // close.
                    if (MELSALIN.Model.Environment._forceLogin && Device.OS == TargetPlatform.iOS)
                        await LoginUtil.initFrcLoginViewCloseTask;
                    // Otherwise it waits for the handler's first tab setup, then splits
                    // StartViewKey at commas and navigates with asInitial, e.g. "TabA,Sub1"
                    // becomes ["TabA", "Sub1"].
                    if (ignoreStartKey)
                    {
                        (_handler as IHasTab)?.ActivateTab(0, null);
                    }
                    else
                    {
                        var hasTab = _handler as IHasTab;
                        if (hasTab != null && hasTab.InitialSetTabCompl != null)
                            await hasTab.InitialSetTabCompl;
                        var startKey = MELSALIN.Services.resolve<ISettingMgr>().GlobalSetting.StartViewKey;
                        await NavigateTo(startKey.Split(','), true);
                    }
                }));
        }

        /// <summary>
        /// After storing and pushing the tabs, reactivates the last active tab. The More key maps
        /// to index NonMoreTabNum when a More tab exists; any other key is looked up, and a
        /// not-found -1 becomes 0 through Math.Max.
        /// </summary>
        public void SetTabs(TabInfo[] tabInfos, SerializeUtil.SerInfo serInfo, List<TabInfoEx> exTabs, bool activateLastActive = true)
        {
            SetTabsInner(tabInfos, serInfo, exTabs);
            //最後のタブをアクティベートしておく
            if (!activateLastActive) return;
            var hasTab = _handler as IHasTab;
            if (hasTab != null)
            {
                var lastKey = hasTab.LastActiveTabKey;
                var lastInd = 0;
                if (lastKey == Constants.MoreTabkey && hasTab.UseMore)
                    lastInd = Constants.NonMoreTabNum;
                else
                    lastInd = IndexByTabKey(hasTab.UseMore, lastKey);
                hasTab.ActivateTab(Math.Max(0, lastInd), null);
            }
        }

        //key名からList<TabInfo>内でのindexを取得
        private int IndexByTabKey(bool useMore, string tabKey)
        {
            return _orgTabsSub.Value
                .Take(useMore ? Constants.NonMoreTabNum : Constants.TabNum)
                .ToList()
                .FindIndex(tInfo => tInfo.TabKey == tabKey);
        }

        /// <summary>
        /// The tabs and exTabs are stored even when the page has no tabs. Each tab gets one view,
        /// built lazily on first access from its VMKey.
        /// </summary>
        private void SetTabsInner(TabInfo[] tabInfos, SerializeUtil.SerInfo serInfo, List<TabInfoEx> exTabs)
        {
            var perf = PerfDef.PerfAnalyzer.SubPerf("vMgr.SetTabsInner");
            perf.Log(string.Format("begin VMgr.SetTabsInner- len={0}", tabInfos.Length));
            _orgTabsSub.Value = tabInfos;
            _exTabs = exTabs;
            var hasTab = _handler as IHasTab;
            if (hasTab != null)
            {
                Tuple<TabInfo, Lazy<View[]>>[] tabViews;
                if ((object)serInfo == null)
                {
                    tabViews = tabInfos
                        .Select(t => Tuple.Create(t, new Lazy<View[]>(() =>
                        {
                            var vm = TabInfoToVM(t);
                            var v = VMToViewWithBind(vm);
                            return new[] { v };
                        })))
                        .ToArray();
                }
                else
                {
                    // Only a null serInfo is handled; any other value throws.
                    throw new Exception("handle serInfo is not implemented");
                }
                var tabKeyToV = _useMoreTab
                    ? ToTabsWithMore(tabViews, exTabs)
                    : tabViews.Take(5).ToArray();
                perf.Log("end withMore");
                hasTab.SetTabs(tabKeyToV);
            }
            OnTabSet?.Invoke();
            perf.Log("end VMgr.SetTabs");
        }

        /// <summary>
        /// Keeps the first NonMoreTabNum tabs and hands the rest, with exTabs, to one MorePageVM
        /// shown by a synthetic tab appended last. The result length is min(NonMoreTabNum, count) +
        /// 1, so an empty input yields only the More tab.
        /// </summary>
        private static Tuple<TabInfo, Lazy<View[]>>[] ToTabsWithMore(
            Tuple<TabInfo, Lazy<View[]>>[] tabs,
            List<TabInfoEx> exTabs)
        {
            var first = tabs.Take(Math.Min(Constants.NonMoreTabNum, tabs.Length));
            var second = tabs.Skip(Constants.NonMoreTabNum);

            var moreVM = new MorePageVM(second.ToArray(), exTabs);

            var more0 = Tuple.Create(
                new TabInfo
                {
                    IconPath = "other.png",
                    Name = "その他",
                    TabKey = Constants.MoreTabkey,
                    VMKey = "_OtherVMKey",
                },
                new Lazy<View[]>(() => new View[] { new MorePageView { BindingContext = moreVM } }));

            var result = first
                .Concat(new[] { more0 })
                .ToArray();
            return result;
        }

        /// <summary>
        /// Looks up the view-model factory registered for VMKey and invokes it with no JSON
        /// argument.
        /// </summary>
        public ViewModelBase TabInfoToVM(TabInfo t)
        {
            var key = t.VMKey;
            var vmInfo = VMInfoUtil.keyToVMInfo(key);
            var vm = vmInfo.VMF.Invoke(FSharpOption<JToken>.None);
            return vm;
        }

        /// <summary>
        /// Shows the view as a topmost popup directly, without animation and without any sender
        /// check.
        /// </summary>
        public async Task ShowAsTopMostPopupDirect(View pView, bool disableCloseByBackBtn, bool wrapByNav = false)
        {
            await _handler.ShowAsTopmostPopup(pView, wrapByNav, disableCloseByBackBtn, false);
        }

        /// <summary>
        /// The predicate is passed through to the handler together with false for its first
        /// argument.
        /// </summary>
        public async Task CloseTopMostPopupDirect(Func<View, bool> predicate)
        {
            await _handler.CloseTopmostPopup(false, predicate);
        }

        //VMで引き回しているViewModelに対し対応するビューを作成して渡す
        public View VMToViewWithBind(ViewModelBase vm)
        {
            var view = ViewFromVM(vm);
            view.BindingContext = vm;
            return view;
        }

        //VMで引き回しているViewModelに対し対応するビューを作成して渡す
        public async Task<View> VMToViewWithBindAsync(ViewModelBase vm)
        {
            // The view is built and bound on the calling (main) thread, so its bindings are never
            // applied on two threads at once.
            var view = ViewFromVM(vm);
            view.BindingContext = vm;
            return view;
        }

        /// <summary>
        /// Blocks the calling thread until EndRegistVMKeyToView. An unregistered type yields a red
        /// label naming it rather than an exception; an exception from a factory is logged and
        /// rethrown.
        /// </summary>
        public View ViewFromVM(ViewModelBase vm)
        {
            _regVMCmplSrc.Task.Wait();
            try
            {
                Func<View> f;
                View ret;
                if (_vmTToCViewDic.TryGetValue(vm.GetType(), out f))
                {
                    ret = f();
                }
                else
                {
                    var label = new Label
                    {
                        Text = "unknown VM:" + vm.GetType().Name,
                        TextColor = Color.White,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    label.BackgroundColor = Color.Red;
                    ret = label;
                }
                return ret;
            }
            catch (Exception ex)
            {
                Log.error(string.Format("VMToView:ex raised.vm is {0} ex={1}", vm.GetType().Name, ex));
                throw;
            }
        }

        ///外部から画面遷移させる
        public void NavigateToFromOuter(string[] uiKey)
        {
            // The returned task is not awaited, so this returns before navigation finishes;
            // asInitial is false, so a popup fallback leaves the active tab unchanged.
            NavigateTo(uiKey, false);
        }

        /// <summary>
        /// Closes the current handler's overwrap, topmost popup, popups and menu without awaiting,
        /// then shows an EmptyPage. _handler still refers to the old page afterwards.
        /// </summary>
        public void ShowStopAppPage()
        {
            if (_handler != null)
            {
                _handler.CloseOverwrap();
                _handler.CloseTopmostPopup(false, null);
                _handler.CloseAllPopup();
                (_handler as IHasHamburgerMenu)?.CloseHMenu(true);
            }
            Application.Current.MainPage = new EmptyPage();
        }

        public void Test()
        {
            // Forwards directly to the current handler, which must already be set.
            _handler.Test();
        }
    }
}
