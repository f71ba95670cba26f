/*
 * Two view models. HomeViewModel turns tab descriptions into a map of tab view models keyed by tab
 * key. Each tab's command can run only when the current user is an account holder or the tab is
 * not in the blocked list. It follows login changes through a subscription that hops to the main
 * thread. MailSettingVM loads mail settings asynchronously on activation and keeps them in three
 * visible lists and one hidden list. On send it merges switchable items from all four, drops
 * duplicate mail types and renders a JSON body plus a JSON query string for one request. Both
 * classes keep state in internal fields, and helper objects from HomeTabInfoHelpers and
 * MailSettingHelpers are handed the instance to reach them.
 */
using System;
using System.Linq;

using System.Windows.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Forwards activation to the position list before asking the coach mark to show, so the
        /// list is active when the coach mark appears.
        /// </summary>
        public override void OnActivate()
        {
            this._posVm.OnActivate();
            // Passing null is how F# unit is supplied to an FSharpFunc from C#.
            coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }

        /// <summary>
        /// Always true: the home screen is only shown to a logged-in session.
        /// </summary>
        public override bool HaveToLogin()
        {
            return true;
        }

        public string Title
        {
            get
            {
                return this._title;
            }
        }

        public HomePositionListViewModel HomePositionListVm
        {
            get
            {
                return this._posVm;
            }
        }

        /// <summary>
        /// Explicit cast: throws InvalidCastException if _posVm is not a KVVM at run time.
        /// </summary>
        public void Reload()
        {
            ((KVVM)this._posVm).Reload();
        }

        public FSharpMap<string, HomeTabVM> TabVmMap
        {
            get
            {
                return this._tabMap;
            }
        }

        public CommonUtil.Subject<bool> IsAccUser
        {
            get
            {
                return this._isAccUser;
            }
        }

        /// <summary>
        /// Handlers attach to and detach from the Publish side of evtAppsFlyerLog, so they run
        /// whenever that FSharpEvent is triggered.
        /// </summary>
        public event FSharpHandler<EvtAppsFlyerAccountOpening> AppsFlyerEvt
        {
            add
            {
                FSharpHandler<EvtAppsFlyerAccountOpening> value2 = value;
                this.evtAppsFlyerLog.Publish.AddHandler(value2);
            }
            remove
            {
                FSharpHandler<EvtAppsFlyerAccountOpening> value2 = value;
                this.evtAppsFlyerLog.Publish.RemoveHandler(value2);
            }
        }

        /// <summary>
        /// Looks up the key in VMInfoUtil._keyToVMInfoMap and calls that entry's factory with null
        /// as the unit argument, so each call builds a new view model.
        /// </summary>
        internal ViewModelBase createVm(string vmKey)
        {
            return VMInfoUtil._keyToVMInfoMap[vmKey].vmFactory.Invoke(null);
        }

        internal bool toCmdCanE(string tabKey)
        {
            // Example: with disableOnOpenUserTabKeys = ["x"], tab "x" is disabled for any other
            // user type but enabled for an AccUser; tab "y" is enabled for everyone.
            return this._loginMgr.CurrentUser is User.AccUser || !ArrayModule.Exists<string>(new HomeTabInfoHelpers.TabKeyMatcher(tabKey), this.disableOnOpenUserTabKeys);
        }

        /// <summary>
        /// Maps one tab description to (key, icon path, name, (command, function)); the command's
        /// action depends on the tab kind and its can-execute on the tab key.
        /// </summary>
        internal Tuple<string, string, string, Tuple<ICommand, FSharpFunc<Unit, Unit>>> toHomeTabPrm(HomeTabInfo tabInfo)
        {
            Tuple<string, string, string, FSharpFunc<object, Unit>> tuple;
            // Tag 1 is Global (switch to a tab page), 2 OpenBrowser (open its URL), 3 Action (run
            // its callback with this view model). Tag 0 and any other tag are cast to Popup, and
            // that cast throws if the value is not a Popup.
            switch (tabInfo.Tag)
            {
                case 1:
                    {
                        HomeTabInfo.Global global = (HomeTabInfo.Global)tabInfo;
                        string tabkey = global._tabkey;
                        tuple = new Tuple<string, string, string, FSharpFunc<object, Unit>>(tabkey, global._iconPath, global._name, new HomeTabInfoHelpers.SwitchToTabPage(this, tabkey));
                        break;
                    }
                case 2:
                    {
                        HomeTabInfo.OpenBrowser openBrowser = (HomeTabInfo.OpenBrowser)tabInfo;
                        string url = openBrowser._url;
                        tuple = new Tuple<string, string, string, FSharpFunc<object, Unit>>(openBrowser._tabkey, openBrowser._iconPath, openBrowser._name, new HomeTabInfoHelpers.OpenUrlHandler(url));
                        break;
                    }
                case 3:
                    {
                        HomeTabInfo.Action action = (HomeTabInfo.Action)tabInfo;
                        string tabkey2 = action._tabkey;
                        string name = action._name;
                        string iconPath = action._iconPath;
                        Action<ViewModelBase> f = action.callback;
                        tuple = new Tuple<string, string, string, FSharpFunc<object, Unit>>(tabkey2, iconPath, name, new HomeTabInfoHelpers.InvokeContentsAction(this, f));
                        break;
                    }
                case 0:
                default:
                    {
                        HomeTabInfo.Popup popup = (HomeTabInfo.Popup)tabInfo;
                        string vmKey = popup._vmKey;
                        tuple = new Tuple<string, string, string, FSharpFunc<object, Unit>>(popup._tabkey, popup._iconPath, popup._name, new HomeTabInfoHelpers.ShowPopupForVm(this, vmKey));
                        break;
                    }
            }
            string tabkey3 = tuple.Item1;
            string name2 = tuple.Item3;
            string iconPath2 = tuple.Item2;
            FSharpFunc<object, Unit> cmd_ = tuple.Item4;
            // CanNavigateToTab is bound to this tab's key, so each tab's can-execute is decided
            // separately, and the output keeps the intermediate order key, icon, name.
            return new Tuple<string, string, string, Tuple<ICommand, FSharpFunc<Unit, Unit>>>(tabkey3, iconPath2, name2, VmUtil.toCmd(new HomeTabInfoHelpers.CanNavigateToTab(this, tabkey3), cmd_));
        }

        /// <summary>
        /// Disposing the subscription stops later users from CurrentUserOb reaching OnUserChanged;
        /// tabs and IsAccUser then keep their last state.
        /// </summary>
        internal void avoidOptimizedF()
        {
            this.subscription.Dispose();
        }

        /// <summary>
        /// Tab keys matched against each tab's key by TabKeyMatcher in toCmdCanE; they apply only
        /// to users who are not AccUser.
        /// </summary>
        internal string[] disableOnOpenUserTabKeys;

        internal FSharpRef<HomeViewModel> @this;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal string _title;

        internal HomePositionListViewModel _posVm;

        internal CommonServices.ILoginMgr _loginMgr;

        internal FSharpEvent<EvtAppsFlyerAccountOpening> evtAppsFlyerLog;

        /// <summary>
        /// Built once in the constructor; if two tab infos share a key, MapModule.OfSeq keeps the
        /// later one.
        /// </summary>
        internal FSharpMap<string, HomeTabVM> _tabMap;

        /// <summary>
        /// Starts from the user at construction time and is refreshed by the user-change
        /// subscription.
        /// </summary>
        internal CommonUtil.Subject<bool> _isAccUser;

        internal IDisposable subscription;

        internal CoachMark.CoachMarkNavigater coachMarkNavi;

        /// <summary>
        /// The home screen: the account's holdings and one tab per entry of tabInfos, keyed by tab
        /// key; a user who is not an account holder can't use the tabs named in
        /// disableOnOpenUserTabKeys. A change of user refreshes the tabs and IsAccUser.
        /// </summary>
        public HomeViewModel(System.Collections.Generic.IEnumerable<HomeTabInfo> tabInfos, string[] disableOnOpenUserTabKeys)
        {
            this.disableOnOpenUserTabKeys = disableOnOpenUserTabKeys;
            this.@this = new FSharpRef<HomeViewModel>(this);
            this.postVMsg = new HomeTabInfoHelpers.PostMessageHandler(this);
            this._title = "ホーム";
            this._posVm = new HomePositionListViewModel();
            // Must be resolved before _isAccUser and the subscription below, which both read it.
            this._loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
            this.evtAppsFlyerLog = new FSharpEvent<EvtAppsFlyerAccountOpening>();
            // SeqModule.Map is lazy; MapModule.OfSeq enumerates tabInfos once here, calling
            // toHomeTabPrm per tab. CreateHomeTabTuple takes Item1, Item3, Item2, that is key,
            // name, icon path, not the tuple's own order.
            this._tabMap = MapModule.OfSeq(SeqModule.Map(FuncConvert.FromFunc<Tuple<string, string, string, Tuple<ICommand, FSharpFunc<Unit, Unit>>>, Tuple<string, HomeTabVM>>(
                prm => HomeTabInfoHelpers.CreateHomeTabTuple(prm.Item1, prm.Item3, prm.Item2, prm.Item4)),
                SeqModule.Map(new HomeTabInfoHelpers.ToHomeTabParams { @this = this }, tabInfos)));
            this._isAccUser = new CommonUtil.Subject<bool>(this._loginMgr.CurrentUser is User.AccUser);
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new HomeTabInfoHelpers.InvokeOnMainThread();
            FSharpFunc<User, Unit> onUser = new HomeTabInfoHelpers.OnUserChanged { @this = this };
            // Each user from CurrentUserOb is wrapped and passed to InvokeOnMainThread, which is
            // given OnUserChanged to run. The subscription is made only after _tabMap and
            // _isAccUser are assigned.
            this.subscription = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), this._loginMgr.CurrentUserOb);
            // Created last; OnActivate and OnDeactivate call into it, so those must not run before
            // construction ends.
            this.coachMarkNavi = new CoachMark.CoachMarkNavigater(CoachMark.CoachMarkPageType.Home);
        }
    }

    [Serializable]
    public partial class MailSettingVM : ViewModelBase
    {
        /// <summary>
        /// Every activation starts a fresh load of the settings, so lists reflect the server each
        /// time the page is shown.
        /// </summary>
        public override void OnActivate()
        {
            this.RequestLoginInform();
        }

        /// <summary>
        /// FSharpList indexing walks from the head and throws if _bvms has fewer elements; the
        /// three button properties need at least three.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM FirstButtonVm
        {
            get
            {
                return this._bvms[0];
            }
        }

        public ModelCommonUtil.OPTBtnVM SecondButtonVm
        {
            get
            {
                return this._bvms[1];
            }
        }

        public ModelCommonUtil.OPTBtnVM ThirdButtonVm
        {
            get
            {
                return this._bvms[2];
            }
        }

        public Items.ObservableItems<MailSettingItem> GItems
        {
            get
            {
                return this._genbutsuList;
            }
        }

        public Items.ObservableItems<MailSettingItem> SItems
        {
            get
            {
                return this._shionyouList;
            }
        }

        public Items.ObservableItems<MailSettingItem> OItems
        {
            get
            {
                return this._otherList;
            }
        }

        public CommonUtil.Subject<MailSettingType> MailType
        {
            get
            {
                return this._mailType;
            }
        }

        public CommonUtil.Subject<string> MailAddressSub
        {
            get
            {
                return this._address;
            }
        }

        /// <summary>
        /// A new command object is built on every read, wrapping SendMailSettingAction bound to
        /// this instance.
        /// </summary>
        public ICommand SendCmd
        {
            get
            {
                return VmUtil.toEverCmd(new MailSettingHelpers.SendMailSettingAction(this));
            }
        }

        internal Items.ObservableItems<MailSettingItem> mailTypeFilter(MailSettingItem[] mailSettingItems)
        {
            MailSettingItem[] items;
            // An F# None option is null at run time, so None keeps every item and Some filters
            // through VisibleMailTypeFilter; a new ObservableItems is returned either way.
            if (this.visibleMailTypes == null)
            {
                items = mailSettingItems;
            }
            else
            {
                items = ArrayModule.Filter<MailSettingItem>(new MailSettingHelpers.VisibleMailTypeFilter(this), mailSettingItems);
            }
            return new Items.ObservableItems<MailSettingItem>(items);
        }

        internal FSharpAsync<Unit> voidLoginInform()
        {
            // Clears the flag before handing back showErrLoginInform; the returned async does
            // nothing until a caller runs it.
            this._loginInformFlag.Value = false;
            return ViewInteraction.showErrLoginInform;
        }

        internal FSharpAsync<Unit> reqOnceLoginInform<a>(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, FSharpFunc<Unit, Unit> onErrF)
        {
            // Delay defers building the request, so nothing is sent until the async is started;
            // DelayedRestRequest receives the request path, query part, parser and both callbacks.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new MailSettingHelpers.DelayedRestRequest<a>(this, req, qP, parser, onF, onErrF));
        }

        internal void setStat(Items.ObservableItems<MailSettingItem> target, FSharpList<Tuple<string, bool>> dist)
        {
            // An empty array leaves every item untouched; a null array throws.
            MailSettingItem[] array = target._items;
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            for (int i = 0; i < array.Length; i++)
            {
                // Each item is updated from the same (type, enabled) pair list.
                MailSettingHelpers.ApplyMailTypeEnable(dist, array[i]);
            }
        }

        internal void RequestLoginInform()
        {
            // RefreshAllLists is handed over as the success callback and RefreshOtherList as the
            // error callback.
            FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> onF = new MailSettingHelpers.RefreshAllLists(this);
            FSharpFunc<FSharpList<Tuple<string, bool>>, Unit> onErrF = new MailSettingHelpers.RefreshOtherList(this);
            FSharpAsync<Unit> loader = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new MailSettingHelpers.MailInfoLoader(this, onF, onErrF));
            // StartImmediate runs the loader on the calling thread up to its first asynchronous
            // wait; null selects the default cancellation token.
            FSharpAsync.StartImmediate(loader, null);
        }

        internal JsonRenderUtil.JRVal mailTypesToJson(MailSettingItem item)
        {
            // Renders {"Type": mtype, "Enable": enable} from the item's current enable value.
            return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("Type", JsonRenderUtil.JRVal.NewJRStr(item.mtype)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("Enable", JsonRenderUtil.JRVal.NewJRBool(item.enable.Value)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)));
        }

        internal JsonRenderUtil.JRVal mailInfoParamToJson<a>(FSharpList<a> sendList) where a : MailSettingItem
        {
            // Renders {"MailAddress": address, "MailTypes": [...]}, reading the address subject at
            // render time.
            return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("MailAddress", JsonRenderUtil.JRVal.NewJRStr(this._address.Value)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("MailTypes", JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<a, JsonRenderUtil.JRVal>(new MailSettingHelpers.MailTypeJsonRenderer<a>(this), sendList))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)));
        }

        internal JsonRenderUtil.JRVal getBody<a>(FSharpList<a> sendList) where a : MailSettingItem
        {
            // The send list is wrapped in a one-element list, so "MailInfoParam" is always an
            // array holding exactly one object.
            return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("MailInfoParam", JsonRenderUtil.JRVal.NewJRArr(ListModule.Map<FSharpList<a>, JsonRenderUtil.JRVal>(new MailSettingHelpers.MailInfoParamRenderer<a>(this), FSharpList<FSharpList<a>>.Cons(sendList, FSharpList<FSharpList<a>>.Empty)))), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty));
        }

        internal Tuple<string, JsonRenderUtil.JRVal> loginToJ(MailSettingItem item)
        {
            // Gives one (mtype, enable) property for the flat query-string object built in
            // sendMailSetting.
            return new Tuple<string, JsonRenderUtil.JRVal>(item.mtype, JsonRenderUtil.JRVal.NewJRBool(item.enable.Value));
        }

        internal FSharpList<MailSettingItem> getSendItems(Items.ObservableItems<MailSettingItem> list)
        {
            return SeqModule.ToList<MailSettingItem>(SeqModule.Filter<MailSettingItem>(new MailSettingHelpers.SwitchableFilter(), list._items));
        }

        internal FSharpList<MailSettingItem> getSendSetLoginInform(FSharpList<MailSettingItem> list)
        {
            return SeqModule.ToList<MailSettingItem>(SeqModule.Filter<MailSettingItem>(new MailSettingHelpers.SuccessOrFailureFilter(), list));
        }

        internal FSharpList<MailSettingItem> getSendSetMailInfo(FSharpList<MailSettingItem> list)
        {
            return SeqModule.ToList<MailSettingItem>(SeqModule.Filter<MailSettingItem>(new MailSettingHelpers.NeitherInformFilter(), list));
        }

        /// <summary>
        /// Side effect: copies _execSub into _execUSSub before filtering, so every send updates
        /// that subject.
        /// </summary>
        internal FSharpList<MailSettingItem> getSendHiddenItems(Items.ObservableItems<MailSettingItem> list)
        {
            this._execUSSub.Value = this._execSub.Value;
            return SeqModule.ToList<MailSettingItem>(SeqModule.Filter<MailSettingItem>(new MailSettingHelpers.SwitchableSelector(), list._items));
        }

        internal void sendMailSetting()
        {
            MailSettingVM mailSettingVM = this;
            // C# evaluates the arguments left to right, so lists are read in order visible G, S,
            // O, then hidden. DistinctBy keeps the first item per mail type: a type present in the
            // G list and the hidden list is sent with the G list's value.
            FSharpList<MailSettingItem> fsharpList = SeqModule.ToList<MailSettingItem>(SeqModule.DistinctBy<MailSettingItem, string>(new MailSettingHelpers.MailTypeSelector(), Operators.op_Append<MailSettingItem>(mailSettingVM.getSendItems(this._genbutsuList), Operators.op_Append<MailSettingItem>(mailSettingVM.getSendItems(this._shionyouList), Operators.op_Append<MailSettingItem>(mailSettingVM.getSendItems(this._otherList), mailSettingVM.getSendHiddenItems(this._hiddenList))))));
            // The same deduplicated list is split two ways: one subset goes into the JSON body,
            // the other into the query object.
            FSharpList<MailSettingItem> sendItems = mailSettingVM.getSendSetMailInfo(fsharpList);
            FSharpList<MailSettingItem> sendInfoLoginSendList = mailSettingVM.getSendSetLoginInform(fsharpList);
            string reqS = JsonRenderUtil.renderJson(mailSettingVM.getBody<MailSettingItem>(sendItems));
            // Renders a flat object {mtype: enable, ...}; keys cannot repeat because duplicates
            // were removed above.
            string qP = JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(ListModule.Map<MailSettingItem, Tuple<string, JsonRenderUtil.JRVal>>(new MailSettingHelpers.LoginToJsonTuple(this), sendInfoLoginSendList)));
            FSharpAsync<Unit> sendAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new MailSettingHelpers.SetMailInfoRequest(this, reqS, qP));
            // Started immediately on the calling thread, so the request begins before
            // sendMailSetting returns.
            FSharpAsync.StartImmediate(sendAsync, null);
        }

        /// <summary>
        /// None means mailTypeFilter keeps every item.
        /// </summary>
        internal FSharpOption<string[]> visibleMailTypes;

        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        internal CommonUtil.Subject<bool> _execSub;

        internal CommonUtil.Subject<bool> _execUSSub;

        internal FSharpSet<string> _visibleMailTypeSet;

        internal CommonUtil.Subject<string> _address;

        /// <summary>
        /// Set to false by voidLoginInform.
        /// </summary>
        internal CommonUtil.Subject<bool> _loginInformFlag;

        internal Items.ObservableItems<MailSettingItem> _genbutsuList;

        internal Items.ObservableItems<MailSettingItem> _shionyouList;

        internal Items.ObservableItems<MailSettingItem> _otherList;

        internal Items.ObservableItems<MailSettingItem> _hiddenList;

        internal CommonUtil.Subject<MailSettingType> _mailType;

        /// <summary>
        /// Backs the three button properties, which index 0, 1 and 2.
        /// </summary>
        internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;

        /// <summary>
        /// Produces (type, enabled) pairs, the same shape setStat applies to items.
        /// </summary>
        internal JsonParseUtil.JsonParser<FSharpList<Tuple<string, bool>>> parser;

        internal JsonParseUtil.JsonParser<FSharpList<Tuple<string, bool>>> parserFromLoginInform;
    }
}
