/*
 * Loads and shows the positions of the logged-in account for one commodity at a time, together
 * with that commodity's total P/L, market value or margin totals and per-row valuation figures.
 * The constructor wires the commodity buttons, user changes and refine-panel results. `_request`
 * turns `_requestString` into a position-summary request. `convF` handles each reply: it fills the
 * "ResultList" rows, records their symbols in `_qutQP`, sets the totals and chooses which of list,
 * "nothing" or message is visible. When polling is on, a price query built from `_qutQP` is
 * repeated and fed to `convSAF`. Refine results set the `_req*` filter fields,
 * `updateRequestString` rebuilds the query, and `_request` sends it again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Newtonsoft.Json.Linq;
using static MELSALIN.Model.User;
using static MELSALIN.Model.CommonServices;
using static MELSALIN.Model.ForeignSetting;
using static MELSALIN.Model.CoachMark;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using MELSALIN.Model.CommonType;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    public partial class PositionListViewModel : ListKVVM, IDisposable, IKVReqChanger
    {
        /// <summary>
        /// Positions of the logged-in account, one list "ResultList" (rows told apart by their
        /// place in the reply), opened on stock positions. Picking a commodity button asks for
        /// that commodity's positions; the refine panel's result re-filters the request; a user
        /// who is not an account user gets the list cleared.
        /// </summary>
        public PositionListViewModel()
            : base(null, MapModule.OfSeq(new[] { new Tuple<String, IEnumerable<String>>("ResultList", SeqModule.Empty<String>()) }))
        {
            // Every view this model opens goes through `postVMsg`: the detail list push, the
            // refine overlay and the row menu overlay.
            this.postVMsg = new PositionListHelpers.PositionListPostVMsg(this);
            // `_request` sends nothing unless this manager's `CurrentUser` is an `AccUser`, and
            // the account-type properties also read that user on every call.
            this._loginMgr = MELSALIN.Services.resolve<ILoginMgr>();
            this.foreignMgr = (IForeignSettingMgr)MELSALIN.Services.resolveByType(typeof(IForeignSettingMgr));
            // `_fReqHelper` supplies `_preSecT`, which `_request` appends to the query for the
            // Genbutsu and Sinyou commodities. It also decides in `OnActivate` whether the foreign
            // total rows are rebuilt.
            this._fReqHelper = new ForeignReqHelper();
            this._positionRefineSearchVM = new PositionRefineSearchViewModel();
            this._AppsFlyerVM = new AppsFlyerVM();
            this.coachMarkNavi = new CoachMarkNavigater(CoachMarkPageType.PositionList);
            // Starts false and changes only in `setOpenAcVis`, and only when
            // `Environment.useAcPrdType` is set.
            this._openAcVis = new Subject<bool>(false);
            // Both polling sequences start empty. `_qutQP` is the symbol list the polling query
            // reads each time, and `_kvOwnerQP` holds the owners registered through
            // `IKVReqChanger`.
            this._kvOwnerQP = SeqModule.Empty<IKVOwner>();
            this._qutQP = SeqModule.Empty<String>();

            // `ToProp` returns a pair: `Item1` is the cell the public getter reads and `Item2` the
            // setter that updates it under the given property name. The `CanUse` setter is not
            // stored; it is handed to the user-change handler below.
            var canUse = this.ToProp<bool>(false).Invoke("CanUse");
            this._canUse = canUse.Item1;
            // Every total starts as "-", the same placeholder `clearPL` writes back before each
            // request.
            var allHyokaPaL = this.ToProp<String>("-").Invoke("AllHyokaPaL");
            this._allHyokaPaL = allHyokaPaL.Item1;
            this.setAllHyokaPaL = allHyokaPaL.Item2;
            var allHyokaPaLPercent = this.ToProp<String>("-").Invoke("AllHyokaPaLPercent");
            this._allHyokaPaLPercent = allHyokaPaLPercent.Item1;
            this.setAllHyokaPaLPercent = allHyokaPaLPercent.Item2;
            var totalMarketValue = this.ToProp<String>("-").Invoke("TotalMarketValue");
            this._totalMarketVal = totalMarketValue.Item1;
            this.setTotalMarketValue = totalMarketValue.Item2;
            // The stock commodity is the one shown first, so its total market value starts visible.
            var totalMarketValVisible = this.ToProp<bool>(true).Invoke("TotalMarketValVisible");
            // Only the cell is kept here; the setter for this flag goes to the commodity-change
            // handler below, so nothing else in the class can change it.
            this._totalMarketValVisible = totalMarketValVisible.Item1;
            // The list starts shown with the "nothing" and message panels hidden; `convF`,
            // `visibleClear` and `allClear` change all three together.
            var nothingVisible = this.ToProp<bool>(false).Invoke("NothingVisible");
            this._nothingVisible = nothingVisible.Item1;
            this.setNothingVisible = nothingVisible.Item2;
            var messageVisible = this.ToProp<bool>(false).Invoke("MessageVisible");
            this._messageVisible = messageVisible.Item1;
            this.setMessageVisible = messageVisible.Item2;
            var listVisible = this.ToProp<bool>(true).Invoke("ListVisible");
            this._listVisible = listVisible.Item1;
            this.setListVisible = listVisible.Item2;

            // A row's command shows its fund types.
            this.key2CmdToFXDetail = MapModule.OfSeq(new[] { new Tuple<String, ICommand>("ResultList", VmUtil.toEverCmd(new PositionListHelpers.DispFundTypeAlert())) });
            // Commodity, then Symbol, SymbolCode, Exchange, ExchangeName, AccountType, LeavesQty and
            // PositionStockList of one row.
            this.forSymbolParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("Commodity", new PositionListHelpers.JTokenToInt()), new PositionListHelpers.SymbolParser { @this = this });
            // The foreign totals: JP total P/L first (or "-"), then the rest of the chain.
            this.foreignPLParser = JsonParseUtil.jparser.Bind(
                FSharpFunc<JsonParseUtil.JsonParser<String>, String>.InvokeFast(JsonParseUtil.op_LessBarGreater<String>(), JsonParseUtil.atAs<String>("JPStockTotalPol", new PositionListHelpers.JTokenToStringG()), "-"),
                new PositionListHelpers.ForeignTotalsStarter { @this = this });
            // The refine panel's symbol choices are the symbols of the reply's rows.
            var individualParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<String>("Symbol", new PositionListHelpers.JTokenToStringA()), new PositionListHelpers.ParseIndividualSymbol());
            // `convF` runs this parser on each non-empty reply and keeps the result in
            // `_searchPrmOpt`, which `_refineViewShow` hands to the refine panel.
            this.refineParser = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(individualParser)), new PositionListHelpers.ParseRefineSearchParameter());

            // One button per commodity, in the order SSVM, ISVM, FSVM, OSVM, FXVM and CFDVM read them.
            var cmdy = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("現物"), BaseDef.Commodity.Genbutsu),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("信用"), BaseDef.Commodity.Sinyou),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("先物"), BaseDef.Commodity.Sakimono),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("オプション"), BaseDef.Commodity.Option),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("FX"), BaseDef.Commodity.Tfx),
                new Tuple<ChoiceSType, Commodity>(ChoiceSType.NewS("CFD"), BaseDef.Commodity.CFD) })), BaseDef.Commodity.Genbutsu);
            // `_commodity` replaces the field initializer's subject, so everything reading the
            // commodity shares the subject the buttons drive. Genbutsu is both the initial choice
            // and the stock button.
            this._commodity = cmdy.Item1;
            // The button list keeps the order of the tuples above, so indexes 0 to 5 match the
            // `SSVM` to `CFDVM` properties.
            this._bvms = cmdy.Item2;
            // Each change of `_commodity` reaches `CommodityChangeHandler`, which alone receives
            // the setter for `TotalMarketValVisible`.
            CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Commodity>, Commodity>(new PositionListHelpers.CommodityChangedSubscriber(this._commodity), new PositionListHelpers.CommodityChangedUnsubscriber(this._commodity), new PositionListHelpers.CommodityHandlerFactory()),
                new PositionListHelpers.CommodityChangeHandler { @this = this, _setTotalMarketValVisible = totalMarketValVisible.Item2 });

            // The refine panel's result events are subscribed here. The subscription is kept in
            // `_resultEvt`.
            this._resultEvt = ObservableModule.Subscribe(new PositionListHelpers.RefineExecuteResultForwarder { @this = this }, this._positionRefineSearchVM.RefineExecuteResultEvt);
            // Each user value from `CurrentUserOb` is wrapped as a thunk and handed to `onMain`,
            // so `onUser`, which holds the `CanUse` setter, runs wherever `onMain` schedules it.
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new PositionListHelpers.BeginInvokeMainThread();
            FSharpFunc<User, Unit> onUser = new PositionListHelpers.UserChangeHandler { @this = this, setCanUse = canUse.Item2 };
            // `Dispose` and `avoidOptimizeF` both dispose this user subscription.
            this._subscription = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), this._loginMgr.CurrentUserOb);

            // The first request asks for the stock positions with no filter.
            new PositionListHelpers.ClearAndUpdateRequest { @this = this }.Invoke(null);
        }

        /// <summary>
        /// The order on activation is: rebuild the foreign total rows if the helper calls for it,
        /// update the open-account flag for the current commodity, send the position request, then
        /// show the coach mark if needed.
        /// </summary>
        public override void OnActivate()
        {
            // The callback runs only when `IfChangedF` invokes it, so an unchanged setting keeps
            // the existing foreign rows.
            this._fReqHelper.IfChangedF(FuncConvert.FromAction<Unit>(_ =>
            {
                this.foreignPLsInit();
            }));
            this.setOpenAcVis();
            this._request();
            this.coachMarkNavi.ShowIfNeedBe.Invoke(null);
        }

        /// <summary>
        /// Runs the base deactivation first, then closes any coach mark still shown.
        /// </summary>
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            this.coachMarkNavi.CloseIfNeedBe.Invoke(null);
        }

        /// <summary>
        /// The page always requires a login.
        /// </summary>
        public override bool HaveToLogin()
        {
            return true;
        }

        /// <summary>
        /// Pushes a detail list for the tapped row. Any exception while creating or posting the
        /// view is caught, and the list stays as it is.
        /// </summary>
        public void ToPositionDetailListView(IKVOwner kvOwner)
        {
            try
            {
                this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new PositionDetailListViewModel(kvOwner)));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends the request again with the current `_requestString` and commodity, without
        /// changing any filter.
        /// </summary>
        public void RefreshRequest()
        {
            this._request();
        }

        public void RefineViewShow()
        {
            this._refineViewShow();
        }

        /// <summary>
        /// Each read returns a new command that opens the refine overlay.
        /// </summary>
        public ICommand RefineViewShowCmd
        {
            get
            {
                return VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ =>
                {
                    this.RefineViewShow();
                }));
            }
        }

        public void ReturnAction()
        {
            
        }

        public ICommand RefinementCmd
        {
            get
            {
                return VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ =>
                {
                    
                }));
            }
        }

        /// <summary>
        /// Opens the per-row menu through `showMenu`, which also works out the closable quantity
        /// across both sides.
        /// </summary>
        public void ToSelectMenuView(IKVOwner kvOwner)
        {
            this.showMenu(kvOwner);
        }

        /// <summary>
        /// This and the four account properties below consult the login manager's current user on
        /// every read, so they follow user changes without any cached value.
        /// </summary>
        public Boolean IsShinyouKouza
        {
            get
            {
                return this.isShinyouKouza();
            }
        }

        public Boolean IsFutureOptionKouza
        {
            get
            {
                return this.isFutureOptionKouza();
            }
        }

        public bool IsSakimonoKouza
        {
            get
            {
                return this.isSakimonoKouza();
            }
        }

        public bool IsFXKouza
        {
            get
            {
                return this.isFXKouza();
            }
        }

        public bool IsCFDKouza
        {
            get
            {
                return this.isCFDKouza();
            }
        }

        /// <summary>
        /// Reads the cell created by `ToProp` in the constructor, whose setter was given to the
        /// user-change handler.
        /// </summary>
        public bool CanUse
        {
            get
            {
                return this._canUse.contents;
            }
        }

        /// <summary>
        /// Setting `Value`, as `FilterByTransition` does, is the same as pressing a commodity
        /// button.
        /// </summary>
        public Subject<Commodity> Commodity
        {
            get
            {
                return this._commodity;
            }
        }

        public ModelCommonUtil.OPTBtnVM SSVM
        {
            get
            {
                // Index 0 is the Genbutsu button, following the order of the button list built in
                // the constructor.
                return this._bvms[0];
            }
        }

        public ModelCommonUtil.OPTBtnVM ISVM
        {
            get
            {
                return this._bvms[1];
            }
        }

        public ModelCommonUtil.OPTBtnVM FSVM
        {
            get
            {
                return this._bvms[2];
            }
        }

        public ModelCommonUtil.OPTBtnVM OSVM
        {
            get
            {
                return this._bvms[3];
            }
        }

        public ModelCommonUtil.OPTBtnVM FXVM
        {
            get
            {
                return this._bvms[4];
            }
        }

        public ModelCommonUtil.OPTBtnVM CFDVM
        {
            get
            {
                return this._bvms[5];
            }
        }

        public string AllHyokaPaL
        {
            get
            {
                // "-" until a reply with rows arrives; `convF` writes the total P/L token matching
                // the current commodity.
                return this._allHyokaPaL.contents;
            }
        }

        public string AllHyokaPaLPercent
        {
            get
            {
                return this._allHyokaPaLPercent.contents;
            }
        }

        public string TotalMarketValue
        {
            get
            {
                // Set only from Genbutsu replies, where it comes from "StockTotalMarketValue".
                return this._totalMarketVal.contents;
            }
        }

        public bool TotalMarketValVisible
        {
            get
            {
                return this._totalMarketValVisible.contents;
            }
        }

        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal ILoginMgr _loginMgr;
        internal IForeignSettingMgr foreignMgr;
        internal ForeignReqHelper _fReqHelper;

        /// <summary>
        /// The initializer is replaced in the constructor by the cell `ToProp` returns, so the
        /// getter and the handler's setter share one cell.
        /// </summary>
        internal FSharpRef<bool> _canUse = new FSharpRef<bool>(false);
        /// <summary>
        /// Null until a reply with rows has been parsed by `refineParser`.
        /// </summary>
        internal FSharpOption<RefineSearchParameter> _searchPrmOpt = null;
        internal PositionRefineSearchViewModel _positionRefineSearchVM;
        /// <summary>
        /// The commodity code written into every built query, by both `updateRequestString` and the
        /// transition override in `_request`.
        /// </summary>
        internal String _reqCommodity = "1";
        /// <summary>
        /// Used as-is by `_request`. It stays null until `updateRequestString` or a transition
        /// query sets it.
        /// </summary>
        internal String _requestString = null;
        /// <summary>
        /// A one-shot override: the next `_request` builds its query from it and then sets it back
        /// to null.
        /// </summary>
        internal FSharpOption<String> _requestStringByTransition = null;
        /// <summary>
        /// An empty string, or 0 for `_reqSide`, means that part is left out of the query built by
        /// `updateRequestString`.
        /// </summary>
        internal String _reqSymbol = String.Empty;
        internal String _reqSortKey = String.Empty;
        internal String _reqSort = String.Empty;
        internal String _reqAccType = String.Empty;
        internal Commodity _curCmdy = BaseDef.Commodity.Genbutsu;
        internal Int32 _reqSide = 0;
        /// <summary>
        /// Read only by `_request`, where it chooses between periodic price polling and a single
        /// request.
        /// </summary>
        internal bool _isPolling = true;

        /// <summary>
        /// Replaced in the constructor by the subject returned with the commodity buttons.
        /// </summary>
        internal Subject<Commodity> _commodity = new Subject<Commodity>(BaseDef.Commodity.Genbutsu);
        internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;

        internal FSharpFunc<String, Unit> setAllHyokaPaL;
        internal FSharpRef<String> _allHyokaPaL = new FSharpRef<String>("-");

        internal FSharpFunc<String, Unit> setAllHyokaPaLPercent;
        internal FSharpRef<String> _allHyokaPaLPercent = new FSharpRef<String>("-");

        internal FSharpFunc<String, Unit> setTotalMarketValue;
        internal FSharpRef<String> _totalMarketVal = new FSharpRef<String>("-");
        internal FSharpRef<bool> _totalMarketValVisible = new FSharpRef<bool>(false);

        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible = new FSharpRef<bool>(false);

        internal FSharpFunc<bool, Unit> setMessageVisible;
        internal FSharpRef<bool> _messageVisible = new FSharpRef<bool>(false);

        internal FSharpFunc<bool, Unit> setListVisible;
        internal FSharpRef<bool> _listVisible = new FSharpRef<bool>(true);

        /// <summary>
        /// Margin totals are shown only for Sinyou replies; `clearPL` resets the buy and sell
        /// values to "-".
        /// </summary>
        internal Subject<bool> _totalMarginValVisSub = new Subject<bool>(false);
        internal Subject<String> _totalMarginBuyValSub = new Subject<String>("-");
        internal Subject<String> _totalMarginSellValSub = new Subject<String>("-");

        /// <summary>
        /// Holds the last USD TTB rate from `getCurConvRate`, or 0 when the reply had no "TTB"
        /// value.
        /// </summary>
        internal Subject<decimal> _ttbSub = new Subject<decimal>(0.0m);

        internal JsonParseUtil.JsonParser<RefineSearchParameter> refineParser;
        internal JsonParseUtil.JsonParser<Tuple<Commodity, String, String, String, String, FSharpOption<Int32>, String>> forSymbolParser;
        /// <summary>
        /// Each flag compares `Environment.cmdyMode` with one mode, so at most one of the three is
        /// true for a given mode.
        /// </summary>
        public Boolean FullBtnVisible
        {
            get
            {
                return Environment.cmdyMode == Environment.CmdyMode.Full;
            }
        }
        public Boolean StockBtnVisible
        {
            get
            {
                return Environment.cmdyMode == Environment.CmdyMode.Stock;
            }
        }
        public Boolean DerivBtnVisible
        {
            get
            {
                return Environment.cmdyMode == Environment.CmdyMode.Deriv;
            }
        }

        /// <summary>
        /// `foreignPLsInit` fills this with placeholder rows; `convF` replaces it with parsed rows
        /// on Genbutsu replies. After each replacement, `_itemsChgdEvt` is triggered.
        /// </summary>
        internal Items.ObservableItems<KVOwner> _foreignPLs = new Items.ObservableItems<KVOwner>();
        public Items.ObservableItems<KVOwner> ForeignPLs
        {
            get
            {
                return _foreignPLs;
            }
        }
        /// <summary>
        /// Run by `convF` only for Genbutsu replies that have rows.
        /// </summary>
        internal JsonParseUtil.JsonParser<KVOwner[]> foreignPLParser;

        internal Subject<bool> _openAcVis;
        /// <summary>
        /// Owners in registration order, newest first; `StartPoll` reads the Symbol of each one.
        /// </summary>
        internal IEnumerable<IKVOwner> _kvOwnerQP;
        internal IEnumerable<String> _qutQP;
        internal FSharpMap<String, ICommand> key2CmdToFXDetail;
        /// <summary>
        /// `getCalcPrice` compares this with a row's bid or ask quote flag; a match gives an empty
        /// price, so no P/L is computed from that quote.
        /// </summary>
        internal String emergencyFlag;
        internal IDisposable _resultEvt;
        internal IDisposable _subscription;
        internal CoachMarkNavigater coachMarkNavi;

        public bool NothingVisible
        {
            get
            {
                return this._nothingVisible.contents;
            }
        }

        public bool MessageVisible
        {
            get {
                return this._messageVisible.contents;
            }
        }

        public bool ListVisible
        {
            get
            {
                return this._listVisible.contents;
            }
        }

        public Subject<string> TotalMarginBuyValSub
        {
            get
            {
                return this._totalMarginBuyValSub;
            }
        }

        public Subject<string> TotalMarginSellValSub {
            get
            {
                return this._totalMarginSellValSub;
            }
        }

        public Subject<Boolean> TotalMarginValVisSub
        {
            get
            {
                return this._totalMarginValVisSub;
            }
        }

        /// <summary>
        /// Tells the view whether to offer opening an account for the current commodity, as worked
        /// out by `setOpenAcVis`.
        /// </summary>
        public Subject<Boolean> OpenAcVisSub
        {
            get
            {
                return this._openAcVis;
            }
        }

        /// <summary>
        /// Accepts "commodity|symbol" or just "commodity", where commodity is the integer value of
        /// `Commodity`. For example, "2|ABC" stores "ABC" for the next request (unless
        /// `Environment.disableFilterByTransition` is set) and selects `(Commodity)2`. More than
        /// one bar does nothing, and a non-numeric commodity part makes `ParseInt32` throw.
        /// </summary>
        public void FilterByTransition(String cmd)
        {
            var arr = cmd.Split('|');
            if(arr != null && arr.Length == 2)
            {
                var query = arr[1];
                var cmdT = arr[0];
                if(!Environment.disableFilterByTransition)
                {
                    // `_request` consumes this value once and builds a Symbol filter from it,
                    // replacing any refine filter in `_requestString`.
                    this._requestStringByTransition =
                        FSharpOption<String>.Some(query);
                }
                this._commodity.Value = (Commodity)LanguagePrimitives.ParseInt32(cmdT);
            }
            else if (arr != null && arr.Length == 1)
            {
                var cmdT = arr[0];
                this._commodity.Value = (Commodity)LanguagePrimitives.ParseInt32(cmdT);
            }
        }

        /// <summary>
        /// Takes effect on the next `_request`; a request already running keeps its polling mode.
        /// </summary>
        public void ChangePolling(bool isPolling)
        {
            this._isPolling = isPolling;
        }

        /// <summary>
        /// Each read returns a new command built around this instance.
        /// </summary>
        public ICommand ShowExRateCmd
        {
            get
            {
                return VmUtil.toEverCmd(new PositionListHelpers.ExRateOverwrapShower { @this = this });
            }
        }

        internal AppsFlyerVM _AppsFlyerVM;
        public AppsFlyerVM AppsFlyerVM {
            get
            {
                return this._AppsFlyerVM;
            }
        }

        #region PollingControl


        // stop polling function
        void IKVReqChanger.StopPoll()
        {
            this._qutQP = SeqModule.Empty<String>();
        }

        // start polling function
        void IKVReqChanger.StartPoll()
        {
            // The fold puts each owner's Symbol in front of what it has gathered so far, so the
            // result is reversed. Owners [A, B] give symbols [B, A]. Duplicate owners give
            // duplicate symbols.
            var kvs = this._kvOwnerQP;
            this._qutQP = SeqModule.Fold(
                FuncConvert.FromFunc<IEnumerable<String>, IKVOwner, IEnumerable<String>>((acc, kvO) =>
                {
                    return SeqModule.Append(SeqModule.Singleton(kvO.KeyValues["Symbol"]), acc);
                })
            , SeqModule.Empty<String>()
            , kvs);
        }

        // register for polling
        void IKVReqChanger.RegisterOwner(IKVOwner kvOwner)
        {
            // The new owner goes first. Registering the same owner twice keeps both entries until
            // it is unregistered.
            var kvs = this._kvOwnerQP;
            this._kvOwnerQP =
                SeqModule.Append(FSharpList<IKVOwner>.Cons(kvOwner, FSharpList<IKVOwner>.Empty), kvs);
        }

        // unregister from polling
        void IKVReqChanger.UnRegisterOwner(IKVOwner kvOwner)
        {
            // Every entry equal to the owner is dropped.
            this._kvOwnerQP =
                SeqModule.Filter<IKVOwner>(new PositionListHelpers.NotEqualsKvOwner(kvOwner), this._kvOwnerQP);
        }

        /// <summary>
        /// Disposes the user-change subscription.
        /// </summary>
        void IDisposable.Dispose()
        {
            this._subscription.Dispose();
        }

        #endregion

        #region RawProgram

        /// <summary>
        /// Formats each position with `FormatPosStockSummary` and joins them with CRLF. An empty
        /// array gives an empty string.
        /// </summary>
        internal String psListToDisp(PosStock[] psList)
        {
            var cr = "\r\n";
            return String.Join(cr, Array.ConvertAll(psList, item => {
                return PositionListHelpers.FormatPosStockSummary(item);
            }));
        }

        /// <summary>
        /// Builds one foreign total row with the keys SecurityType (as a decimal string), Name, PL
        /// and PLPercent, the keys the foreign list rows read.
        /// </summary>
        internal KVOwner toForeignTotalKVO(int secT, string name, string pL, string pLPercent)
        {
            var vls = new Tuple<String, String>[] {
                new Tuple<String, String>("SecurityType", secT.ToString()),
                new Tuple<String, String>("Name"        , name),
                new Tuple<String, String>("PL"          , pL),
                new Tuple<String, String>("PLPercent"   , pLPercent)
            };

            var kvW = new KVOwner();

            kvW.SetKV(vls);
            return kvW;
        }

        /// <summary>
        /// The placeholder row with "-" for both P/L values, the state `clearPL` returns to.
        /// </summary>
        internal KVOwner toForeignTotalKVOInit(int secT, string name)
        {
            var _ = this;
            return _.toForeignTotalKVO(secT, name, "-", "-");
        }

        /// <summary>
        /// Builds one placeholder row for each item of the foreign setting manager. The items are
        /// replaced before the change event fires, so listeners read the new rows.
        /// </summary>
        void foreignPLsInit()
        {
            this._foreignPLs._items = this.foreignMgr.Items.Select(item => PositionListHelpers.BuildForeignKvoInit(this, item)).ToArray();
            this._foreignPLs._itemsChgdEvt.Trigger(null);
        }

        Boolean isShinyouKouza()
        {
            return ModelCommonUtil.isShinyouKouza(this._loginMgr.CurrentUser);
        }

        Boolean isFutureOptionKouza()
        {
            return ModelCommonUtil.isOptionKouza(this._loginMgr.CurrentUser);
        }

        Boolean isSakimonoKouza()
        {
            return ModelCommonUtil.isShisuuSakimonoKouza(this._loginMgr.CurrentUser);
        }

        Boolean isFXKouza()
        {
            return ModelCommonUtil.isFXKouza(this._loginMgr.CurrentUser);
        }

        Boolean isCFDKouza()
        {
            return ModelCommonUtil.isCFDKouza(this._loginMgr.CurrentUser);
        }

        /// <summary>
        /// True means the user lacks the account the current commodity needs. Sakimono and Option
        /// both check the futures account. Other commodities give false. When `useAcPrdType` is
        /// off, the value is left unchanged.
        /// </summary>
        internal void setOpenAcVis()
        {
            if (Environment.useAcPrdType)
            {
                var _ = this;
                var cmdy = this._commodity.Value;
                switch (cmdy)
                {
                    case BaseDef.Commodity.Sakimono:
                    case BaseDef.Commodity.Option:
                        this._openAcVis.Value = !_.isSakimonoKouza();
                        break;
                    case BaseDef.Commodity.Tfx:
                        this._openAcVis.Value = !_.isFXKouza();
                        break;
                    case BaseDef.Commodity.CFD:
                        this._openAcVis.Value = !_.isCFDKouza();
                        break;
                    default:
                        this._openAcVis.Value = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Resets every total to "-" and rebuilds the foreign rows with placeholders. Rows and
        /// panel visibility are not touched, which `allClear` handles.
        /// </summary>
        void clearPL()
        {
            var _ = this;
            _.setAllHyokaPaL.Invoke("-");
            _.setAllHyokaPaLPercent.Invoke("-");
            _.setTotalMarketValue.Invoke("-");
            this._totalMarginBuyValSub.Value = "-";
            this._totalMarginSellValSub.Value = "-";
            _.foreignPLsInit();
        }
        
        /// <summary>
        /// True only for Some with a value strictly above 0. None, zero and negative inputs all
        /// block the P/L formulas that use this test.
        /// </summary>
        Boolean IsCalcVal(FSharpOption<decimal> x)
        {
            return (x != null) && x.Value > 0.0m;
        }

        /// <summary>
        /// FX/CFD P/L: the valuation is `hyokaTanka × leavesQty × ctrlUnit`. A Buy gets `posValue −
        /// valuation`, a Sell gets `valuation − posValue`, and any other side gives None. The
        /// result is then converted to yen. For example, 150 × 2 × 1000 = 300000; a Sell with
        /// `posValue` 290000 gives 10000, which at rate 1 is 3.45%.
        /// </summary>
        Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<a>, FSharpOption<decimal>> calcPLTFXCFD<a>(FSharpOption<Int32> side, FSharpOption<decimal> ask, FSharpOption<decimal> bid, FSharpOption<decimal> drv_TdySett, FSharpOption<decimal> posValue, FSharpOption<decimal> leavesQty, FSharpOption<decimal> ctrlUnit, FSharpOption<decimal> yenConvRate, FSharpOption<decimal> hyokaTanka)
        {
            var _this = this;

            var calcPrice_ =
                hyokaTanka != null
                && leavesQty != null
                && ctrlUnit != null ?
                FSharpOption<decimal>.Some(hyokaTanka.Value * leavesQty.Value * ctrlUnit.Value)
                :
                null
                ;

            FSharpOption<decimal> pL = null;

            switch (side.Value)
            {
                case (int)Side.Buy:
                    if (_this.IsCalcVal(posValue)
                        && _this.IsCalcVal(calcPrice_)
                        )
                        pL = FSharpOption<decimal>.Some((posValue.Value - calcPrice_.Value));
                    break;
                case (int)Side.Sell:
                    if (_this.IsCalcVal(posValue)
                        && _this.IsCalcVal(calcPrice_)
                        )
                        pL = FSharpOption<decimal>.Some((calcPrice_.Value - posValue.Value));
                    break;
                default:
                    break;
            }

            // Without both a P/L and a yen rate the position P/L is None, and so is the percent.
            var posPL = pL == null?
                null :
                (yenConvRate == null ?
                null :
                FSharpOption<decimal>.Some(pL.Value * yenConvRate.Value));

            // The percent is the yen P/L over `posValue`, rounded to two places. `Math.Round` on
            // decimals rounds halves to even, so 2.125 becomes 2.12.
            var _ = posPL != null
                && _this.IsCalcVal(posValue) ?
                FSharpOption<decimal>.Some(System.Math.Round((posPL.Value * 100.0m / posValue.Value), 2))
                :
                null;

            // The result is (P/L, percent, always None, `hyokaTanka` echoed back). This order
            // differs from the other two calculators, where the third item is the market value.
            return new Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<a>, FSharpOption<decimal>>(posPL, _, null, hyokaTanka);
        }

        /// <summary>
        /// US stock P/L, with the price converted by `rate`. For example, price 10.5, rate 150,
        /// position price 1500, control unit 1 and quantity 10 give a market value of ceil(1575 ×
        /// 10) = 15750 and a P/L of ceil((1575 − 1500) × 1 × 10) = 750. Against a `posVal` of 15000
        /// that is 5.00%.
        /// </summary>
        Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<a>> calcPLUSD<a>(FSharpOption<decimal> calcPrice, FSharpOption<decimal> leavesQty, FSharpOption<decimal> controlUnit, FSharpOption<decimal> posPrice, FSharpOption<decimal> posVal, decimal rate)
        {
            var _this = this;

            var inp1 =
                _this.IsCalcVal(calcPrice)
                && _this.IsCalcVal(leavesQty) ?
                FSharpOption<decimal>.Some(System.Math.Ceiling(calcPrice.Value * rate * leavesQty.Value))
                :
                null;

            // `Math.Ceiling` rounds toward positive infinity, so a P/L of −12.3 becomes −12, not
            // −13.
            var pL =
                _this.IsCalcVal(calcPrice)
                && _this.IsCalcVal(leavesQty)
                && posPrice != null ?
                FSharpOption<decimal>.Some(System.Math.Ceiling(((calcPrice.Value * rate) - posPrice.Value) * controlUnit.Value * leavesQty.Value))
                :
                null;

            var _ =
                pL != null
                && _this.IsCalcVal(posVal) ?
                FSharpOption<decimal>.Some(pL.Value * 100.0m / posVal.Value)
                :
                null;

            if (_ != null)
            {
                _ = FSharpOption<decimal>.Some(System.Math.Round(_.Value, 2));
            }

            return new Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<a>>(pL, _, inp1, null);
        }

        /// <summary>
        /// Domestic P/L. The market value is ceil(price × quantity), without the control unit. Side
        /// 2 gives market value − position value − expenses, side 1 gives position value − market
        /// value − expenses, and any other side gives None. For example, price 1234.5 × 100 =
        /// 123450; with position value 120000 and expenses 500, side 2 gives 2950 (2.46%).
        /// </summary>
        Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<a>> calcProfitsAndLosses<a>(FSharpOption<decimal> calcPrice, FSharpOption<decimal> leavesQty, FSharpOption<decimal> controlUnit, FSharpOption<decimal> positionVal, FSharpOption<decimal> positionNeedExpenses, FSharpOption<Int32> side)
        {
            var _this =this;

            // Need check variables condition before calc
            var inp1 =
                _this.IsCalcVal(calcPrice)
                && _this.IsCalcVal(leavesQty) ?
                FSharpOption<decimal>.Some(System.Math.Ceiling(calcPrice.Value * leavesQty.Value))
                :
                null;

            // Use 0 if value is nil 

            var posNeedExp = positionNeedExpenses != null ?
                        positionNeedExpenses.Value :
                        0m;

            // vvv main calculate vvv
            var posPL =
                _this.IsCalcVal(inp1)
                && _this.IsCalcVal(positionVal) ?
                side != null && (side.Value == 2) ? 
                FSharpOption<decimal>.Some(inp1.Value - positionVal.Value - posNeedExp) :
                side != null && (side.Value == 1) ?
                FSharpOption<decimal>.Some(positionVal.Value - inp1.Value - posNeedExp) :
                null
                :
                null;

            // The percent uses `positionVal` as its base. On side 1 in the example above, −3950 /
            // 120000 gives −3.29.
            var _ =
                posPL != null
                && _this.IsCalcVal(positionVal) ?
                FSharpOption<decimal>.Some(posPL.Value * 100.0m / positionVal.Value)
                : 
                null;

            if (_ != null)
            {
                _ = FSharpOption<decimal>.Some(System.Math.Round(_.Value, 2));
            }

            return new Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<a>>(posPL, _, inp1, null);
        }

        /// <summary>
        /// Only "" gives None. Anything else is parsed with the current culture, so null or
        /// non-numeric text throws. Use `toDecimal` for culture-independent parsing.
        /// </summary>
        FSharpOption<decimal> tryDecimalParse(String str)
        {
            if (String.Equals(str, ""))
                return null;
            return FSharpOption<decimal>.Some(Decimal.Parse(str));
        }

        /// <summary>
        /// Same rule as `tryDecimalParse`: "" gives None, and other non-integer text throws.
        /// </summary>
        FSharpOption<Int32>tryIntParse(String str)
        {
            if (String.Equals(str, ""))
                return null;
            return FSharpOption<Int32>.Some(Int32.Parse(str));
        }

        /// <summary>
        /// Chooses the P/L formula: Tfx and CFD use quote-based valuation from `hyokaTanka`, US
        /// stocks use the converted price, and everything else uses `calcProfitsAndLosses`. Every
        /// key it indexes must be in the map, or the `FSharpMap` lookup throws. Callers must note
        /// that the third and fourth items differ between the FX/CFD branch and the others.
        /// </summary>
        internal Tuple<FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>, FSharpOption<decimal>> calcPLForKV(String calcPrice, FSharpMap<String, String> kv, Commodity cmdy, FSharpOption<decimal> hyokaTanka, decimal rate)
        {
            var _this = this;
            switch (cmdy)
            {
                case BaseDef.Commodity.Tfx:
                case BaseDef.Commodity.CFD:
                    return _this.calcPLTFXCFD<decimal>(_this.tryIntParse(kv["Side"]), _this.tryDecimalParse(kv["Ask"]), _this.tryDecimalParse(kv["Bid"]), _this.tryDecimalParse(kv["Drv_TdySett"]), _this.tryDecimalParse(kv["PositionValue"]), _this.tryDecimalParse(kv["LeavesQty"]), _this.tryDecimalParse(kv["ControlUnit"]), _this.tryDecimalParse(kv["RateToJPY"]), hyokaTanka);
                default:
                    switch (ModelCommonUtil.sToSecT(kv["SecurityType"]))
                    {
                        case MELSALIN.Model.BaseDef.SecT.US_Kabushiki:
                            return _this.calcPLUSD<decimal>(_this.tryDecimalParse(calcPrice), _this.tryDecimalParse(kv["LeavesQty"]), _this.tryDecimalParse(kv["ControlUnit"]), _this.tryDecimalParse(kv["PositionPrice"]), _this.tryDecimalParse(kv["PositionValue"]), rate);
                        default:
                            // Expenses count only when the key exists and `Environment.posNeedExp`
                            // is on. Otherwise the empty string parses to None, and the
                            // calculation subtracts 0.
                            var posNeedExpOpt = MapModule.TryFind("PositionNeedExpenses", kv);
                            var posNeedExpStr = posNeedExpOpt != null && Environment.posNeedExp ?
                                        posNeedExpOpt.Value :
                                        "";
                            return _this.calcProfitsAndLosses<decimal>(_this.tryDecimalParse(calcPrice), _this.tryDecimalParse(kv["LeavesQty"]), _this.tryDecimalParse(kv["ControlUnit"]), _this.tryDecimalParse(kv["PositionValue"]), _this.tryDecimalParse(posNeedExpStr), _this.tryIntParse(kv["Side"]));
                    }
            }
        }

        /// <summary>
        /// Merges a price reply into the existing rows. Each element of its "ResultList" becomes
        /// key/value pairs through `LdfRowsGetter`, which are handed to `UpdateKVLists` for
        /// "ResultList" with Symbol and Exchange as the key names.
        /// </summary>
        internal void convSAF(JToken jt)
        {
            var result = (JArray)jt["ResultList"];
            var jarr = SeqModule.Map(FuncConvert.FromFunc<JToken, IEnumerable<Tuple<String, String>>>(objJt =>
            {
                return new PositionListHelpers.LdfRowsGetter().Invoke(objJt);
            }), result);
            this.UpdateKVLists<IEnumerable<Tuple<String, String>>>(jarr, "ResultList", null, FSharpList<String>.Cons("Symbol", FSharpList<String>.Cons("Exchange", FSharpList<String>.Empty)));
        }

        /// <summary>
        /// Handles one position reply: rebuilds the rows, records their symbols for polling,
        /// fetches their prices once, then sets the totals and panel visibility according to
        /// whether any rows came back.
        /// </summary>
        internal void convF(JToken jt)
        {
            var _this = this;

            this.SetKVList(
                jt,
                SeqModule.Empty<Tuple<String, String>>(),
                FSharpOption<FSharpFunc<Tuple<String, JObject>, IEnumerable<Tuple<String, String>>>>.Some(
                    FuncConvert.FromFunc<Tuple<String, JObject>, IEnumerable<Tuple<String, String>>>(row => PositionListHelpers.BuildPositionRows(this, new Tuple<String, JToken>(row.Item1, row.Item2)))),
                this.key2CmdToFXDetail,
                true
            );

            // The map is lazy, so each read of `_qutQP` (for example by the polling query) sees
            // the symbols of `ResultList` at that moment. This replaces whatever `StartPoll`
            // built.
            _this._qutQP =
                SeqModule.Map<KVOwner, String>(
                    FuncConvert.FromFunc<KVOwner, String>(kvO => kvO.KeyValues["Symbol"]), 
                    this.ResultList);

            // A one-time price snapshot for the new rows. `Distinct` sends each symbol once, so
            // rows A, B, A give "Symbols=A,B". With no rows, nothing is requested.
            if (SeqModule.Length(this._qutQP) != 0)
                RestUtil.reqSA("SymbolDetailListAll", $"Symbols={String.Join(",", SeqModule.Distinct(this._qutQP))}&_select=Symbol,Exchange,SecurityType,CalculatedPrice",
                    FuncConvert.FromAction<JToken>(sn => {
                        _this.convSAF(sn);
                    }),
                    FuncConvert.FromAction(() => { }));

            // Read before the branch but used only when the reply has no rows, to choose between
            // the message and the "nothing" panel.
            var message = jt["Message"].Value<String>();
            if (this.ResultList.Count > 0)
            {
                Tuple<FSharpOption<JToken>, FSharpOption<JToken>> _;
                // Picks the reply's total P/L and percent tokens for the current commodity.
                // Genbutsu also updates the foreign rows and market value, and Sinyou updates the
                // margin totals.
                switch (this._commodity.Value)
                {
                    case BaseDef.Commodity.Genbutsu:
                        // The foreign rows parsed from this reply replace the current ones, and
                        // the change event tells listeners to reload them.
                        var pls = JsonParseUtil.parse(foreignPLParser, jt);
                        this._foreignPLs._items = pls;
                        this._foreignPLs._itemsChgdEvt.Trigger(null);

                        // Shows "-" when the reply has no stock market value.
                        var ttlMktVal = jt["StockTotalMarketValue"];
                        var _vvv = this.setTotalMarketValue.Invoke(ttlMktVal != null ? ((object)ttlMktVal).ToString() : "-");

                        // A key that is absent yields a null token wrapped in Some, which the
                        // checks after the switch turn into "-".
                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(FSharpOption<JToken>.Some(jt["StockTotalPol"]), FSharpOption<JToken>.Some(jt["StockTotalPolPercent"]));
                        break;
                    case BaseDef.Commodity.Sinyou:
                        var totalMarginBuyValue = jt["TotalMarginBuyValue"];
                        this._totalMarginBuyValSub.Value = totalMarginBuyValue != null ?
                            ((object)totalMarginBuyValue).ToString() :
                            "-";

                        var totalMarginSellValue = jt["TotalMarginSellValue"];
                        this._totalMarginSellValSub.Value = totalMarginSellValue != null ?
                            ((object)totalMarginSellValue).ToString() :
                            "-";

                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(FSharpOption<JToken>.Some(jt["MarginTotalPol"]), FSharpOption<JToken>.Some(jt["MarginTotalPolPercent"]));
                        break;
                    case BaseDef.Commodity.Sakimono:
                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(FSharpOption<JToken>.Some(jt["FutureTotalPol"]), FSharpOption<JToken>.Some(jt["FutureTotalPolPercent"]));
                        break;
                    case BaseDef.Commodity.Option:
                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(FSharpOption<JToken>.Some(jt["OptionTotalPol"]), FSharpOption<JToken>.Some(jt["OptionTotalPolPercent"]));
                        break;
                    case BaseDef.Commodity.Tfx:
                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(FSharpOption<JToken>.Some(jt["FXTotalPol"]), FSharpOption<JToken>.Some(jt["FXTotalPolPercent"]));
                        break;
                    case BaseDef.Commodity.CFD:
                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(FSharpOption<JToken>.Some(jt["CFDTotalPol"]), FSharpOption<JToken>.Some(jt["CFDTotalPolPercent"]));
                        break;
                    default:
                        // Any other commodity leaves both totals at "-".
                        _ = new Tuple<FSharpOption<JToken>, FSharpOption<JToken>>(null, null);
                        break;
                }
                var __ = _.Item2;
                var _vvvv = _.Item1;
                // Both totals fall back to "-" when the token is absent for this commodity.
                var _vv = this.setAllHyokaPaL.Invoke(_vvvv != null && _vvvv.Value != null ? ((object)_vvvv.Value).ToString() : "-");
                var _vvv1 = this.setAllHyokaPaLPercent.Invoke(__ != null && __.Value != null ? ((object)__.Value).ToString(): "-");
                // A reply with rows always shows the list and hides the other two panels.
                var _vvv2 = this.setListVisible.Invoke(true);
                var _vvv3 = this.setNothingVisible.Invoke(false);
                var _vvv4 = this.setMessageVisible.Invoke(false);
                // Refine choices are taken from this reply's rows, so they follow the last reply
                // with rows.
                this._searchPrmOpt = FSharpOption<RefineSearchParameter>.Some(
                    JsonParseUtil.parse(this.refineParser, jt));
            }
            else
            {
                // With no rows, a non-null Message shows the message panel and otherwise the
                // "nothing" panel. In both cases the list is hidden and the totals are reset.
                if (!String.Equals(message, null))
                {
                    var mV = this.setMessageVisible.Invoke(true);  // message visible
                    var __vv = this.setListVisible.Invoke(false);
                    var setNoVis = this.setNothingVisible.Invoke(false);
                    _this.clearPL();
                    return;
                }
                else
                {
                    var setNoVis = this.setNothingVisible.Invoke(true);    // nothing visible
                    var mV = this.setMessageVisible.Invoke(false);
                    var __vv = this.setListVisible.Invoke(false);
                    _this.clearPL();
                    return;
                }
            }
        }

        /// <summary>
        /// None and "" both give 0. Parsing uses the invariant culture with `NumberStyles.Float`,
        /// so "1.5e3" gives 1500 while "1,500" throws because thousands separators are not allowed.
        /// </summary>
        internal decimal toDecimal(FSharpOption<string> value)
        {
            return value != null ?
                    (
                        String.IsNullOrEmpty(value.Value) ?
                        0.0m :
                        Decimal.Parse(value.Value, NumberStyles.Float, CultureInfo.InvariantCulture)
                    ) :
                    0.0m;
        }

        /// <summary>
        /// Returns the value of the first pair whose key matches, or "" when none does, which the
        /// parse helpers turn into None.
        /// </summary>
        String fromkvs(IEnumerable<Tuple<String, String>> kvs, String key)
        {
            var _ = SeqModule.TryFind(FuncConvert.FromFunc<Tuple<String, String>, bool>(kv => String.Equals(kv.Item1, key)), kvs);
            if (_ != null)
            {
                return _.Value.Item2;
            }
            else {
                return "";
            }
        }

        /// <summary>
        /// Chooses the price string used to value a row. FX and CFD use the previous settlement
        /// after a day change, or else the side's quote. Every other commodity, or a row with an
        /// empty Commodity, uses CalculatedPrice.
        /// </summary>
        internal String getCalcPrice(FSharpMap<string, string> kv, IEnumerable<Tuple<String, String>> kvs)
        {
            var _this = this;
            var cmdy = _this.tryIntParse(kv["Commodity"]);
            if (cmdy != null)
            {
                switch (cmdy.Value)
                {
                    case (int)BaseDef.Commodity.Tfx:
                    case (int)BaseDef.Commodity.CFD:
                        var sysDayTStr = _this.fromkvs(kvs, "SystemDay");
                        var refSysDayTStr = _this.fromkvs(kvs, "ReferenceSystemDay");

                        // SystemDay and ReferenceSystemDay must both be present and numeric here,
                        // because both are unwrapped directly. For example, 5 > 4 selects
                        // "Drv_TdySett_TMinus1".
                        var sysDayT = _this.tryIntParse(sysDayTStr);
                        var refSysDayT = _this.tryIntParse(refSysDayTStr);
                        if (sysDayT.Value > refSysDayT.Value)
                        {
                            return _this.fromkvs(kvs, "Drv_TdySett_TMinus1");
                        }
                        else
                        {
                            // The row's Side must be a parsable integer for FX and CFD rows.
                            var sideT_ = (Side)_this.tryIntParse(kv["Side"]).Value;
                            var bidQuoteFlag = _this.fromkvs(kvs, "BidQuoteFlag");
                            var askQuoteFlag = _this.fromkvs(kvs, "AskQuoteFlag");
                            if(sideT_ == Side.Buy && String.Equals(bidQuoteFlag, this.emergencyFlag))
                            {
                                return "";
                            }
                            else if(sideT_ == Side.Sell && String.Equals(askQuoteFlag, this.emergencyFlag))
                            {
                                return "";
                            }
                            // The price chosen here is Bid for a buy and Ask for a sell, and any
                            // other side gives empty, which falls back to the previous day's
                            // settlement below.
                            var _ = sideT_ == Side.Buy ? _this.fromkvs(kvs, "Bid")
                                : sideT_ == Side.Sell ? _this.fromkvs(kvs, "Ask")
                                : "";
                            if(String.IsNullOrEmpty(_))
                            {
                                return _this.fromkvs(kvs, "Drv_TdySett_TMinus1");
                            }
                            else
                            {
                                return _;
                            }
                        }
                    default:
                        return _this.fromkvs(kvs, "CalculatedPrice");
                }
            }
            else {
                return _this.fromkvs(kvs, "CalculatedPrice");
            }
        }

        /// <summary>
        /// Requests the USD conversion rate once and stores TTB in `_ttbSub`, or 0 when TTB is
        /// absent. The async work starts on the calling thread; a failure does nothing, so the
        /// previous rate stays.
        /// </summary>
        void getCurConvRate()
        {
            var ttbParser = JsonParseUtil.atAs<decimal>("TTB", FuncConvert.FromFunc<JToken, decimal>(item => item.Value<decimal>()));
            var forUsd = JsonParseUtil.jparser.Bind<decimal, decimal>(
                FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast(JsonParseUtil.op_LessBarGreater<decimal>(), ttbParser, 0.0m),
                FuncConvert.FromFunc<decimal, JsonParseUtil.JsonParser<decimal>>(item => JsonParseUtil.jparser.Return(item)));

            var btryA = RestUtil.reqOnceBase<decimal>("GetCurrencyConversionRate", "Currency=USD",
                forUsd, FuncConvert.FromAction<decimal>(ttb => { this._ttbSub.Value = ttb; }), FuncConvert.FromAction(() => { }), false);
            FSharpAsync.StartImmediate(btryA, null);
        }

        /// <summary>
        /// Account users only. The steps run in order: refresh the USD rate, apply any one-shot
        /// transition filter, build the query, reset the totals so old figures are not shown, then
        /// request.
        /// </summary>
        internal void _request()
        {
            var _this = this;
            if (this._loginMgr.CurrentUser is AccUser)
            {
                // アクセス
                this.getCurConvRate();
                // A transition query replaces the whole request string. For example, "ABC" gives
                // "Commodity=1&_where=Symbol='ABC'", dropping refine filters, and it is used only
                // once.
                var postQuery = this._requestStringByTransition;
                if (postQuery != null)
                {
                    var fixedValue = postQuery.Value;
                    this._requestStringByTransition = null;
                    this._requestString = $"Commodity={this._reqCommodity}&_where=Symbol='{fixedValue}'";
                }
                // Only Genbutsu and Sinyou get `_preSecT` appended; other commodities send
                // `_requestString` as it is.
                var query = this._commodity.Value == BaseDef.Commodity.Genbutsu
                    || this._commodity.Value == BaseDef.Commodity.Sinyou ?
                    $"{this._requestString}{this._fReqHelper._preSecT}" :
                    this._requestString
                    ;
                this.clearPL();
                if (this._isPolling)
                {
                    // With polling, the price query is rebuilt by a function on each poll every
                    // 1000 units, so it always reads the current `_qutQP`.
                    this.RequestWithUrl(RestUtil.QueryParam.NewQ(query)
                        , FuncConvert.FromAction<JToken>(_be991 => {
                            _this.convF(_be991);
                        })
                        , PollingMode.NewWebsyncPolling(1000
                            , RestUtil.QueryParam.NewQF(FuncConvert.FromFunc<String>(() =>
                            {
                                return $"Symbols={String.Join(",", this._qutQP)}&_select=Symbol,Exchange,SecurityType,CalculatedPrice";
                            }))
                            , FuncConvert.FromAction<JToken>(_be992 => {
                                _this.convSAF(_be992);
                            }))
                        , ModelCommonUtil.modReqByCom.Invoke(this._commodity.Value, "GetPositionSummary")
                        , null
                        );
                }
                else
                {
                    this.RequestWithUrl(RestUtil.QueryParam.NewQ(query)
                        , FuncConvert.FromAction<JToken>(_be993 => {
                            _this.convF(_be993);
                        })
                        , PollingMode.NoPolling
                        , ModelCommonUtil.modReqByCom.Invoke(this._commodity.Value, "GetPositionSummary")
                        , null
                        );
                }
            }
        }

        /// <summary>
        /// Resets the filter fields and the refine panel. `_requestString` keeps its old value
        /// until `updateRequestString` runs.
        /// </summary>
        internal void clearRequestString()
        {
            _reqSymbol = String.Empty;
            _reqSortKey = String.Empty;
            _reqSort = String.Empty;
            _reqAccType = String.Empty;
            _reqSide = 0;
            this._positionRefineSearchVM.ClearCmd.Execute(null);
        }

        /// <summary>
        /// Builds the query from the filter fields. For example, commodity "1", account "4" on
        /// Genbutsu, symbol "ABC", side 2 and sort Symbol asc give
        /// "Commodity=1&amp;AccountType=4&amp;_where=Symbol='ABC' and Side='2'&amp;_orderby=Symbol
        /// asc".
        /// </summary>
        internal void updateRequestString()
        {
            this._requestString = String.Empty;
            this._requestString = $"Commodity={_reqCommodity}";
            // The account type filter is added only while the commodity is Genbutsu.
            if (!String.Equals(_reqAccType, String.Empty)
                && this._commodity.Value == BaseDef.Commodity.Genbutsu)
            {
                this._requestString = $"{this._requestString}&AccountType={_reqAccType}";
            }

            if (!String.Equals(_reqSymbol, String.Empty))
            {
                this._requestString = $"{this._requestString}&_where=Symbol='{_reqSymbol}'";
            }

            if (_reqSide != 0)
            {
                // Side joins an existing `_where` with " and "; otherwise it starts its own
                // "&_where=".
                var tpl = this._requestString.Contains("_where") ?
                    new Tuple<string, string>("", " and ") :
                    new Tuple<string, string>("&_where=", "");

                var __v = tpl.Item1;
                var wStr = tpl.Item2;
                this._requestString = $"{this._requestString}{__v}{wStr}Side='{_reqSide}'";
            }

            // Sorting needs both a key and a direction; if either is empty, no `_orderby` is
            // added.
            if (!String.Equals(_reqSortKey, String.Empty)
                && !String.Equals(_reqSort, String.Empty))
            {
                this._requestString = $"{this._requestString}&_orderby={_reqSortKey} {_reqSort}";
            }
            this.LoadingVM.Init();
        }
     
        /// <summary>
        /// Maps the refine panel's choices to query values. Any unmatched sort item, order or
        /// account type gives "", which leaves that part out. The query is then rebuilt and sent.
        /// Exceptions are caught and dropped.
        /// </summary>
        internal void _evtRefineExecuteResult(RefineExecuteResultMessage msg)
        {
            var _ = this;
            try
            {
                this._reqSymbol = msg.selectedSymbol;
                this._reqSortKey =
                    msg.sortItem == SortItem.Side ? "Side" :
                    msg.sortItem == SortItem.Symbol ? "Symbol" :
                    msg.sortItem == SortItem.Exchange ? "Exchange" :
                    msg.sortItem == SortItem.MarginTradeType ? "MarginTradeType" :
                    msg.sortItem == SortItem.HyokaPaL ? "ProfitOrLoss" :
                    msg.sortItem == SortItem.HyokaPaLPercent ? "ProfifOrLossPercent" :
                    msg.sortItem == SortItem.HyokaValue ? "MarketValue" :
                    "";
                this._reqSort =
                    msg.sortOrder == SortOrder.Asc ? "asc" :
                    msg.sortOrder == SortOrder.Desc ? "desc" :
                    "";
                this._reqAccType =
                    msg.accountType == AccountType.Ippan ? "2" :
                    msg.accountType == AccountType.Tokutei ? "4" :
                    msg.accountType == AccountType.NISA ? "5" :
                    msg.accountType == AccountType.NISA_GROWTH ? "7" :
                    "";
                this._reqSide = msg.side;
                _.updateRequestString();
                _._request();
            }
            catch (Exception exc)
            {

            }
        }
        
        /// <summary>
        /// Gives the refine panel the choices from the last reply with rows and the current
        /// commodity before showing it as a bottom overlay.
        /// </summary>
        internal void _refineViewShow()
        {
            try
            {
                this._positionRefineSearchVM.SeachPrmOpt = this._searchPrmOpt;
                this._positionRefineSearchVM.Commodity = this._commodity.Value;
                this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(
                    this._positionRefineSearchVM,
                    new BottomOverwrapVM()
                    ));
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Opens the row menu along with a closable quantity. It is set only when rows matching the
        /// owner exist on both side "1" and side "2" and both have CanOrganizeQty; then it is the
        /// smaller of the two, so 300 and 200 give 200. Otherwise it is None. Errors are logged.
        /// </summary>
        void showMenu(IKVOwner kvOwner)
        {
            try
            {
                var col = this.ResultList;
                var matchSide1 = PositionListHelpers.SideMatcher(kvOwner, "1");
                var _0 = SeqModule.TryFind(
                    FuncConvert.FromFunc<KVOwner, bool>(kv => matchSide1.Invoke(kv)),
                    col);
                var col2 = this.ResultList;
                var matchSide2 = PositionListHelpers.SideMatcher(kvOwner, "2");
                var _1 = SeqModule.TryFind(FuncConvert.FromFunc<KVOwner, bool>(kv => matchSide2.Invoke(kv)), col2);
                FSharpOption<int> posCan;
                if (_0 != null)
                {
                    if (_1 != null)
                    {
                        var pos1 = _1.Value;
                        var pos0 = _0.Value;

                        var canCloseQty_p0 = MapModule.TryFind("CanOrganizeQty", pos0.KeyValues.map);
                        var canCloseQty_p1 = MapModule.TryFind("CanOrganizeQty", pos1.KeyValues.map);

                        if (canCloseQty_p0 != null && canCloseQty_p1 != null)
                        {
                            var canCloseQtyStr_p0 = canCloseQty_p0.Value;
                            var canCloseQtyStr_p1 = canCloseQty_p1.Value;

                            // Both quantities must be integer text, or `ParseInt32` throws and the
                            // menu is not opened.
                            var canCloseQtyNum_p0 = LanguagePrimitives.ParseInt32(canCloseQtyStr_p0);
                            var canCloseQtyNum_p1 = LanguagePrimitives.ParseInt32(canCloseQtyStr_p1);

                            var ret = canCloseQtyNum_p0 < canCloseQtyNum_p1 ?
                                        canCloseQtyNum_p0 :
                                        canCloseQtyNum_p1;

                            posCan = FSharpOption<int>.Some(ret);
                        }
                        else
                        {
                            posCan = null;
                        }
                    }
                    else
                    {
                        posCan = null;
                    }
                }
                else
                {
                    posCan = null;
                }

                this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(
                    new PositionMenuViewModel(kvOwner, posCan),
                    new BottomOverwrapVM()
                    ));
            }
            catch (Exception exc)
            {
                MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("PositionListVM.showMenu:ex=%s")).Invoke(exc.ToString()));
            }
        }

        /// <summary>
        /// Hides all three panels, leaving none shown until the next reply.
        /// </summary>
        void visibleClear()
        {
            var lV = this.setListVisible.Invoke(false);
            var nV = this.setNothingVisible.Invoke(false);
            var mV = this.setMessageVisible.Invoke(false);
        }

        /// <summary>
        /// Full reset: loading state, totals, foreign rows, panel visibility and all rows.
        /// </summary>
        internal void allClear()
        {
            var _ = this;
            this.LoadingVM.Init();

            _.clearPL();
            _.visibleClear();
            this.ResultList.Clear();
        }
            #endregion

        /// <summary>
        /// Disposes the user-change subscription, the same one `Dispose` releases.
        /// </summary>
        internal void avoidOptimizeF()
        {
            this._subscription.Dispose();
        }
    }
}
