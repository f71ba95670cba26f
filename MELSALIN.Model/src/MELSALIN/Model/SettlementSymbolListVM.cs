/*
 * View models for a symbol's list and detail screens: a paged settlement-announcement list
 * filtered by star buttons, a quarterly report tab, the symbol search history, a hub that opens
 * the symbol search screens for orders, and an after-close tab that builds a page source. The list
 * and report models send a REST request on activation or on a button, and the reply passes through
 * convF, which fills ResultList and the Subject values the view reads. The two tab models read the
 * symbol from a ticket reference and a SymbolInfoExVM handed in by their owner, and subscribe to
 * that info model on each activation so a change of symbol requests the data again. In the
 * settlement list, _skip, the requesting flag and _reloadPending decide whether a call sends a
 * request, waits or starts over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MELSALIN.Common;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.Core;
using SQLite;
using MELSALIN.Model;
using static MELSALIN.Common.CommonUtil;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.BaseDef;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// 決算短信
    /// </summary>
    [Serializable]
    public partial class SettlementSymbolListVM : ListKVVM {
        internal FSharpRef<SettlementSymbolListVM> @this;

        // 外部公開用
        // trueで要求中
        internal Subject<bool> _isRequestingSub;
        // 現在の検索結果件数
        internal Subject<int> _resultCntSub;

        /// <summary>
        /// Writes _lastSymbol through setProp under the name "LastSymbol" instead of assigning its
        /// Value directly, so the stored value and the property name it is read through stay
        /// paired.
        /// </summary>
        internal FSharpFunc<string, Unit> setLastSymbol;
        // 要求中に再読み込みが要求された
        internal bool _reloadPending = false;
        // 直前に要求したシンボル
        internal FSharpRef<string> _lastSymbol;
        // 要求済み件数
        internal int _skip = 0, _take = 50;

        /// <summary>
        /// One pair per star count in order, index 0 for one star up to index 4 for five; the
        /// Subject holds (star count, on flag) and the button is its toggle.
        /// </summary>
        internal Tuple<Subject<Tuple<int, bool>>, ModelCommonUtil.OPTBtnVM>[] _starSubVMs;
        /// <summary>
        /// The same five buttons, in the same order, as the list the view shows.
        /// </summary>
        internal Items.ObservableItems<ModelCommonUtil.OPTBtnVM> _starBtnList;
        // 登録ボタン制御用
        internal Subject<bool> _canRegistSub;

        /// <summary>
        /// The settlement-announcement list: five star buttons (1 to 5, each toggled on and off;
        /// every toggle reloads the list with the stars that are on), paging by 50 rows, and the
        /// register command that offers the listed symbols once there are any.
        /// </summary>
        public SettlementSymbolListVM()
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) })) {
            this.@this = new FSharpRef<SettlementSymbolListVM>(this);
            _isRequestingSub = new Subject<bool>(false);
            _resultCntSub = new Subject<int>(0);
            _lastSymbol = new FSharpRef<string>(String.Empty);
            // Returning null is how a C# lambda produces F# unit.
            setLastSymbol = FuncConvert.FromFunc<string, Unit>(v => { setProp(_lastSymbol, "LastSymbol", v); return null; });
            // i runs 1 to 5 and is both the star count and the label length, e.g. i = 3 gives the
            // label "★★★"; every pair starts with its flag off.
            _starSubVMs = Enumerable.Range(1, 5).Select(i => {
                var sub = new Subject<Tuple<int, bool>>(Tuple.Create(i, false));
                // A tap assigns a new tuple with the flag inverted, e.g. (2, false) becomes (2,
                // true), leaving the star count unchanged.
                var btn = new ModelCommonUtil.OPTBtnVM(new Subject<string>(new string('★', i)), FuncConvert.FromAction<Unit>(_ => sub.Value = Tuple.Create(i, !sub.Value.Item2)));
                // Copies the flag into the button's own _onSub, so the button's on state follows
                // the Subject however the Subject is set.
                sub.Changed += (o, v) => btn._onSub.Value = v.Item2;
                return Tuple.Create(sub, btn); }).ToArray();
            // Runs only after all five pairs exist, handing each pair to the binder along with
            // this view model.
            SeqModule.Iterate(new SymbolListHelpers.OPTBtnBinder { @this = this }, _starSubVMs);
            _starBtnList = new Items.ObservableItems<ModelCommonUtil.OPTBtnVM>(_starSubVMs.Select(x => x.Item2).ToArray());
            _canRegistSub = new Subject<bool>(false);
            // toCmd returns two things: the register command, and canRegE, which convF invokes
            // after each page has been processed.
            var reg = VmUtil.toCmd(new SymbolListHelpers.SettlementCanRegisterGetter { @this = this },
                new SymbolListHelpers.SearchResultSelectorPopup { @this = this, postVMsg = new SymbolListHelpers.SettlementMessageForwarder(this) });
            registerCmd = reg.Item1;
            canRegE = reg.Item2;
            // Filled by SymbolListAppender in convF and emptied by Reload, so it tracks the rows
            // loaded since the last reload.
            _symbolList = new List<SymbolItem>();
            symbolParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Symbol", new SymbolListHelpers.JsonValueToStringA()), new SymbolListHelpers.SymbolCodeBinder());
        }

        public override void OnActivate() {
            // An empty LastSymbol means a fresh or reloaded list; then page one is requested from
            // _skip 0, which takes the first-page branch in RequestSymbols. Otherwise activation
            // leaves the loaded pages as they are.
            if (String.Equals(_lastSymbol.Value, String.Empty)) {
                this._skip = 0;
                this.RequestSymbols();
            }
        }
        // Deactivation cancels a page request in flight, whose reply then never reaches convF.
        public override void OnDeactivate() { base.OnDeactivate(); this._isRequestingSub.Value = false; }
        public override void Reload() {
            var x = this;
            // Only the flag is set here; convF checks it when the reply in flight arrives and
            // starts the reload then.
            if (this._isRequestingSub.Value) { this._reloadPending = true; return; }
            // Resetting _skip and clearing both lists before RequestSymbols makes the new request
            // start at row 0 with nothing left over from the old pages.
            setLastSymbol.Invoke(String.Empty); this._skip = 0; _symbolList.Clear();
            x.ResultList.Clear(); this.RequestSymbols(); }

        // 読み込み中かの状態を通知
        public Subject<bool> IsRequestingSub { get { return _isRequestingSub; } }

        // 登録/解除表示ボタン
        public Items.ObservableItems<ModelCommonUtil.OPTBtnVM> StarBtnList { get { return _starBtnList; } }
        // 現在の検索結果件数を通知
        public Subject<int> ResultCountSub { get { return _resultCntSub; } }

        public void OnTapF(KVOwner kv) {
            // kvToPrms turns the tapped row into six values, passed to navToDetail in the same
            // order.
            var prm = ModelCommonUtil.kvToPrms(this, kv);
            ModelCommonUtil.navToDetail(prm.Item1, prm.Item2, prm.Item3, prm.Item4, prm.Item5, prm.Item6);
        }

        internal ICommand registerCmd;
        public ICommand ToRegisterViewCmd { get { return registerCmd; } }
        /// <summary>
        /// Obtained from toCmd together with registerCmd and invoked at the end of each convF.
        /// </summary>
        internal FSharpFunc<Unit, Unit> canRegE;

        internal ICommand showInfoCmd;
        /// <summary>
        /// シンボル情報を表示
        /// </summary>
        public ICommand ShowInfoCmd { get { return showInfoCmd; } }

        /// <summary>
        /// 直前のシンボル
        /// </summary>
        public string LastSymbol { get { return _lastSymbol.Value; } }

        /// <summary>
        /// Asks for the page at the current _skip, e.g. rows 50 to 99 after one page; while a
        /// request is in flight the call is dropped.
        /// </summary>
        public void get_ShowNextSymbols() { this.RequestSymbols(); }

        /// <summary>Same row-to-popup mapping as the symbol search result list.</summary>
        internal SymbolSearchResultObject kvToSSRO(KVOwner kv) {
            return new global::Trading.Orders.SymbolSearchParsers.KvToResultMapper().Invoke(kv);
        }

        internal List<SymbolItem> _symbolList;
        internal JsonParseUtil.JsonParser<SymbolItem> symbolParser;
        internal void convF(JToken jt) {
            // A pending reload discards this reply unread. The flag must be false before Reload
            // runs; otherwise Reload would only set _reloadPending again and return, and no
            // request would follow.
            if (this._reloadPending) { this._reloadPending = false; this._isRequestingSub.Value = false; this.Reload(); return; }
            this.@this.Value.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), false);

            // Read after SetKVList, so the published count is ResultList.Count once this reply is
            // in; the register flag below uses the same count.
            this._resultCntSub.Value = this.@this.Value.ResultList.Count;
            // Cleared before the appender and canRegE run, so a RequestSymbols started from that
            // point passes the guard.
            this._isRequestingSub.Value = false;

            // 登録ボタン制御用
            this._canRegistSub.Value = (this.@this.Value.ResultList.Count != 0);

            // The cast needs "ResultList" to be a JSON array; any other token type throws
            // InvalidCastException here.
            var ja = (JArray)jt["ResultList"];
            // SymbolItem一覧を作成
            SeqModule.IterateIndexed<JToken>(new SymbolListHelpers.SymbolListAppender(this, ja), ja);

            // Advances by _take whatever the reply held: 0 becomes 50, then 100, even if a page
            // came back with fewer than 50 rows.
            this._skip = this._skip + this._take;
            // 継続出来る場合はする
            this.canRegE.Invoke(null);
        }

        // 簡略化のため文字列を直接利用。利用側は注意すること。
        internal void RequestSymbols() {
            // The flag doubles as a re-entry guard: while a page request is in flight, further
            // calls (scrolling) are dropped, a reload is deferred to convF, and only convF (or a
            // deactivation, which cancels the request) clears it again.
            if (this._isRequestingSub.Value == false) {
                this._isRequestingSub.Value = true;
                // 初回
                if (this._skip == 0) { this.@this.Value.LoadingVM.Init(); this.@this.Value.ResultList.Clear(); }
                // Only stars whose flag is on are sent. With none on, String.Join gets an empty
                // sequence and the query begins "Star=" with no value.
                var strKqv = SeqModule.Filter(new SymbolListHelpers.OPTBtnFlagGetter(), this._starSubVMs);
                var strStar = String.Join(",", SeqModule.Map(new SymbolListHelpers.OPTBtnValueText(), strKqv));
                var add_url = String.Format("Star={0}", strStar);
                if (this._take != 0) {
                    // With _take 50 and _skip 50 this gives
                    // "Star=...&_skip=50&_take=50&AddFromMonth=-3"; a _take of 0 would send no
                    // paging parameters at all.
                    add_url = String.Format("{0}&_skip={1}&_take={2}&AddFromMonth=-3", add_url, this._skip, this._take);
                }
                // The endpoint is chosen with SecT.Kabushiki.
                var apiSettlementList = ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki, "GetProfitAnnouncementList");

                // The reply goes to SettlementConvFHandler built on this instance; polling is off,
                // so each call produces one reply.
                this.@this.Value.RequestWithUrl(RestUtil.QueryParam.NewQ(add_url), new SymbolListHelpers.SettlementConvFHandler(this), PollingMode.NoPolling, apiSettlementList, FSharpOption<bool>.Some(true));
            }
        }
    }

    /// <summary>
    /// 四季報
    /// </summary>
    [Serializable]
    public partial class QuarterlyVM : ListKVVM, ISymbolInfoAcceptable
    {
        /// <summary>
        /// A shared reference, read again at each request and reply, so a new ticket placed in it
        /// is picked up by the next RequestShikiho.
        /// </summary>
        internal FSharpRef<Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;
        internal FSharpRef<QuarterlyVM> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// For SecT.Kabushiki replies all eight blocks are set; for other types only F, G and H
        /// are, and A to E keep whatever they last held.
        /// </summary>
        internal Subject<BlockA> _blockASub;
        internal Subject<BlockB> _blockBSub;
        internal Subject<BlockC> _blockCSub;
        internal Subject<BlockD> _blockDSub;
        internal Subject<BlockE> _blockESub;
        internal Subject<BlockF> _blockFSub;
        internal Subject<BlockG> _blockGSub;
        internal Subject<BlockH> _blockHSub;
        internal Subject<bool> _nothingVis;
        internal Subject<QuarterlyCtgr> _ctgr;

        /// <summary>
        /// Buttons in the order Summary, Finance, CorpAct, the order given to toChoiceBtnVM2;
        /// SummaryBVM, FinanceBVM and CorpActBVM rely on these indices.
        /// </summary>
        internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;

        /// <summary>
        /// The report tab of a symbol: ticket and symbolInfoVM are shared with the other tabs. The
        /// blocks start empty, the category buttons on Summary; the report rows sit in ResultList.
        /// </summary>
        public QuarterlyVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, Subject<bool> enable2WaySub)
            : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) })) {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.@this = new FSharpRef<QuarterlyVM>(this);
            this.postVMsg = new QuarterlyParsers.ViewMessagePoster(this);
            // Created with no value; each block gets one only when a reply with rows is parsed.
            _blockASub = new Subject<BlockA>(); _blockBSub = new Subject<BlockB>(); _blockCSub = new Subject<BlockC>(); _blockDSub = new Subject<BlockD>();
            _blockESub = new Subject<BlockE>(); _blockFSub = new Subject<BlockF>(); _blockGSub = new Subject<BlockG>(); _blockHSub = new Subject<BlockH>();
            _nothingVis = new Subject<bool>(false);
            // The button labels are the category names.
            var choice = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                new Tuple<ChoiceSType, QuarterlyCtgr>(ChoiceSType.NewS(QuarterlyCtgr.Summary.ToString()), QuarterlyCtgr.Summary),
                new Tuple<ChoiceSType, QuarterlyCtgr>(ChoiceSType.NewS(QuarterlyCtgr.Finance.ToString()), QuarterlyCtgr.Finance),
                new Tuple<ChoiceSType, QuarterlyCtgr>(ChoiceSType.NewS(QuarterlyCtgr.CorpAct.ToString()), QuarterlyCtgr.CorpAct) })), QuarterlyCtgr.Summary);
            // The selected category, starting at Summary.
            _ctgr = choice.Item1;
            _bvms = choice.Item2;
        }

        public override void OnActivate() {
            base.OnActivate();
            // The callback requests the data again when the symbol info changes; the call below
            // requests it right away for the current ticket.
            symbolInfoVM.Subscribe(FuncConvert.ToFSharpFunc<Unit>(_ => this.RequestShikiho()), ticket, postVMsg);
            this.RequestShikiho();
        }

        // 各項目のデータ通知
        public Subject<BlockA> BlockASub { get { return _blockASub; } }
        public Subject<BlockB> BlockBSub { get { return _blockBSub; } }
        public Subject<BlockC> BlockCSub { get { return _blockCSub; } }
        public Subject<BlockD> BlockDSub { get { return _blockDSub; } }
        public Subject<BlockE> BlockESub { get { return _blockESub; } }
        public Subject<BlockF> BlockFSub { get { return _blockFSub; } }
        public Subject<BlockG> BlockGSub { get { return _blockGSub; } }
        public Subject<BlockH> BlockHSub { get { return _blockHSub; } }
        public Subject<QuarterlyCtgr> CategorySub { get { return _ctgr; } }

        // カテゴリの絞込ボタン
        public ModelCommonUtil.OPTBtnVM SummaryBVM { get { return _bvms[0]; } }
        public ModelCommonUtil.OPTBtnVM FinanceBVM { get { return _bvms[1]; } }
        public ModelCommonUtil.OPTBtnVM CorpActBVM { get { return _bvms[2]; } }
        // 結果下にデータが無し表示の表示制御
        public Subject<bool> NothingVisSub { get { return _nothingVis; } }

        // 米国銘柄トレード画面において、左右のパーツを
        // 表示位置にあわせて表示を切り替える制御に使う
        public Subject<SecT> SecTSub {
            // A new Subject on every get, holding the ticket's type at that moment; a later change
            // of ticket is not pushed through an instance already handed out.
            get { return new Subject<SecT>(this.ticket.Value.securityType); }
        }

        // 外部リンクボタン
        public ICommand LinkCmd {
            get {
                // A new command on each get.
                return VmUtil.toEverCmd(new QuarterlyParsers.UrlOpener());
            }
        }
            

        // インフォ情報取得タイプ
        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType {
            get { return SymbolInfoLayout.SILB; }
        }

        internal void convF(JToken jt) {
            // False both for an empty ResultList array and for a ResultList that is a plain value;
            // the list and blocks are then left unchanged and only the nothing notice turns on.
            var hvRes = jt["ResultList"].HasValues;
            if (hvRes) {
                this.@this.Value.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
                if (this.ticket.Value.securityType == SecT.Kabushiki) {
                    // The Kabushiki parser yields eight blocks; a .NET Tuple holds seven items
                    // directly, so the eighth, H, is in Rest.Item1.
                    var b = JsonParseUtil.parse(QuarterlyParseUtil.shikihoParser, jt);
                    var blKbA = b.Item1; var blKbB = b.Item2; var blKbC = b.Item3; var blKbD = b.Item4;
                    var blKbE = b.Item5; var blKbF = b.Item6; var blKbG = b.Item7; var blKbH = b.Rest.Item1;
                    this._blockASub.Value = blKbA; this._blockBSub.Value = blKbB; this._blockCSub.Value = blKbC; this._blockDSub.Value = blKbD;
                    this._blockESub.Value = blKbE; this._blockFSub.Value = blKbF; this._blockGSub.Value = blKbG; this._blockHSub.Value = blKbH;
                } else {
                    // Only blocks F, G and H exist in this reply shape.
                    var b = JsonParseUtil.parse(QuarterlyParseUtil.usShikihoParser, jt);
                    var blKbF = b.Item1; var blKbG = b.Item2; var blKbH = b.Item3;
                    this._blockFSub.Value = blKbF; this._blockGSub.Value = blKbG; this._blockHSub.Value = blKbH;
                }
            } else { }
            // Set on every reply, with or without rows, so the notice always reflects the latest
            // reply.
            this._nothingVis.Value = (hvRes == false);
        }

        // APIリクエスト
        internal void RequestShikiho() {
            // The login manager is looked up on each request, so the current user is checked at
            // the moment of the call.
            var _id = ((CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr))).CurrentUser;
            var sym = ticket.Value.ticketCode;

            // Only a User.AccUser sends a request; for any other user nothing is requested and no
            // field changes.
            if (_id is User.AccUser) {
                // The ticket code is inserted as is, e.g. a code of "1234" gives "Symbol=1234".
                var add_url = String.Format("Symbol={0}", sym);
                // The endpoint is chosen with SecT.Kabushiki for every security type; convF picks
                // the parser from the ticket's type instead.
                var apiShikiho = ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki, "GetShikiho");

                this.@this.Value.RequestWithUrl(RestUtil.QueryParam.NewQ(add_url), FuncConvert.ToFSharpFunc<JToken>(this.convF), PollingMode.NoPolling, apiShikiho, FSharpOption<bool>.Some(true));
            }
        }
    }

    /// <summary>
    /// シンボル検索履歴
    /// </summary>
    [Serializable]
    public partial class SymbolHistoryVM : ViewModelBase {
        /// <summary>
        /// Receives this view model, the security type, the raw Symbol value, the symbol code from
        /// kvSymbolCode, the exchange and the name, in that order.
        /// </summary>
        internal FSharpFunc<Tuple<SymbolHistoryVM, SecT, string, string, ExchangeCode, string>, Unit> onTapF;
        internal FSharpFunc<bool, Unit> setNothingVisible;
        internal FSharpRef<bool> _nothingVisible;
        internal Items.ObservableItems<KVOwner> _items;

        /// <summary>
        /// The search history list; onTapF runs when an entry is tapped. It starts empty and not
        /// showing the nothing notice.
        /// </summary>
        public SymbolHistoryVM(FSharpFunc<Tuple<SymbolHistoryVM, SecT, string, string, ExchangeCode, string>, Unit> onTapF) {
            this.onTapF = onTapF;
            // Starts false, so the notice stays hidden until the first load.
            _nothingVisible = new FSharpRef<bool>(false);
            setNothingVisible = FuncConvert.FromFunc<bool, Unit>(v => { setProp(_nothingVisible, "NothingVisible", v); return null; });
            _items = new Items.ObservableItems<KVOwner>();
        }

        /// <summary>
        /// The history is read again on every activation, so entries added meanwhile appear.
        /// </summary>
        public override void OnActivate() { load();
        }

        public void OnTapF(KVOwner kvOwner) {
            var o1 = (IKVOwner)kvOwner;
            // Both the raw Symbol value and the code from kvSymbolCode are passed on, so the
            // handler gets each form.
            var symRaw = o1.KeyValues["Symbol"];
            var sym = ModelCommonUtil.kvSymbolCode(kvOwner);
            var exraw = (IKVOwner)kvOwner;
            // The exchange string from the row is turned into an ExchangeCode by sToEx.
            var ex = ModelCommonUtil.sToEx(exraw.KeyValues["Exchange"]);
            var ssT = ModelCommonUtil.kvSecT(kvOwner);
            var name = kvOwner.KeyValues["Name"];
            this.onTapF.Invoke(Tuple.Create(this, ssT, symRaw, sym, ex, name));
        }

        /// <summary>
        /// シンボル一覧
        /// </summary>
        public Items.ObservableItems<KVOwner> Items { get { return _items; } }

        /// <summary>
        /// データが0か通知(ヘッダ表示かの制御用)
        /// </summary>
        public bool NothingVisible { get { return _nothingVisible.Value; } }

        internal void load() {
            var symHist = ModelCommonUtil.readSymHist();
            var f0 = ForeignSetting.getSecTs();
            IEnumerable<ModelCommonUtil.SymbolHistory> f1;
            // A non-null, zero-length array of security types shows the whole history unfiltered;
            // a null array or one with entries goes through SecurityTypeFilter instead.
            if (f0 != null && f0.Length == 0) { f1 = ArrayModule.ToSeq(symHist); }
            else { f1 = SeqModule.Filter<ModelCommonUtil.SymbolHistory>(new SymbolHistoryHelpers.SecurityTypeFilter(f0), symHist);
            }

            // Each remaining entry becomes one row, in the order they are stored.
            KVOwner[] lstKo = SeqModule.ToArray(SeqModule.Map<ModelCommonUtil.SymbolHistory, KVOwner>(new SymbolHistoryHelpers.SymbolHistoryToKV(), f1));

            var items = this._items;
            // The backing array is replaced first and the changed event raised after, so the view
            // reloads the complete new list.
            items._items = lstKo; items._itemsChgdEvt.Trigger(null); // update
            // True with zero rows, including when the filter removed every entry.
            setNothingVisible.Invoke(this._items._items.Length == 0);
        }
    }

    /// <summary>
    /// A完全に単なるハブ的なVM
    /// 表示:いいえ
    /// </summary>
    [Serializable]
    public partial class OrderSymbolSelectVM : ViewModelBase
    {
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The order tab's symbol choice: each button opens its search screen, whose pick goes on
        /// to the order type choice.
        /// </summary>
        public OrderSymbolSelectVM() {
            // Handles the messages posted by the to* methods below.
            postVMsg = new OrderSymbolSelectHandlers.OrderSymbolSelectMessageHandler(this);
        }

        /// <summary>
        /// Each of these getters builds a new command on every access, around a handler given this
        /// view model.
        /// </summary>
        public ICommand ToHistoryCmd {
            get { return VmUtil.toEverCmd(new OrderSymbolSelectHandlers.SearchHistoryHandler(this)); }
        }
        public ICommand ToThemeCmd {
            get { return VmUtil.toEverCmd(new OrderSymbolSelectHandlers.ThemeSearchHandler(this)); }
        }
        public ICommand ToSymbolListCmd {
            get { return VmUtil.toEverCmd(new OrderSymbolSelectHandlers.SymbolListHandler(this)); }
        }
        public ICommand ToEquitySymbolSearchCmd {
            get { return VmUtil.toEverCmd(new OrderSymbolSelectHandlers.EquitySymbolSearchHandler(this)); }
        }
        public ICommand ToKeywordCmd {
            get { return VmUtil.toEverCmd(new OrderSymbolSelectHandlers.KeywordSearchHandler(this)); }
        }
        public ICommand ToRankingCmd {
            get { return VmUtil.toEverCmd(new OrderSymbolSelectHandlers.RankingHandler(this)); }
        }

        // nav
        internal void toSearchHistory() {
            // Every navigation builds a new screen, with a handler that decides what happens to
            // the chosen symbol.
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(
                new SymbolHistoryVM(new OrderSymbolSelectHandlers.SymbolHistoryOrdTypeHandler())));
        }
        internal void toThemeSearch() {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(
                new SymbolSearchThemeVM(new OrderSymbolSelectHandlers.ThemeResultOrdTypeHandler(), null, null)));
        }
        internal void toSymbolList() {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(
                new SymbolListSheetListVM(new OrderSymbolSelectHandlers.SymbolListOrdTypeHandler())));
        }
        internal void toEquitySymbolSearch() {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(
                new SymbolSearchVM(null, false, new OrderSymbolSelectHandlers.ViewModelOrdTypeHandler())));
        }
        internal void toKeywordSearch() {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(
                new SymbolKeywordSearchVM(null, false, new OrderSymbolSelectHandlers.ViewModelOrdTypeHandlerAlt(), false)));
        }
        internal void toRanking() {
            postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(
                new RankingContainerViewModel(new OrderSymbolSelectHandlers.RankingOrdTypeHandler())));
        }
    }

    /// <summary>
    /// 引け後銘柄のVM
    /// 親VMにテンプレート表示する用
    /// </summary>
    [Serializable]
    public partial class VisualClosingVM : ViewModelBase, ISymbolInfoAcceptable
    {
        internal FSharpRef<Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;

        internal Setting.ISettingMgr _settingMgr;

        internal Subject<string> _source;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The after-close tab of a symbol: ticket and symbolInfoVM are shared with the other tabs;
        /// the page source is built on activation from the settings' theme.
        /// </summary>
        public VisualClosingVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, Subject<bool> enable2WaySub) {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            // The setting manager is resolved once here; the theme itself is read from it on every
            // setSource.
            this._settingMgr = (Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
            // Has no value until setSource runs on the first activation.
            this._source = new Subject<string>();
            this.postVMsg = new ThemeState.VisualClosingMessageHandler(this);
        }

        public override void OnActivate() {
            base.OnActivate();
            // The refresher is subscribed on each activation; setSource then builds the source at
            // once for the current symbol.
            symbolInfoVM.Subscribe(new ThemeState.VisualClosingSourceRefresher(this), ticket, postVMsg);
            this.setSource();
        }

        public Subject<string> SourceSub { get { return _source; } }
        // インフォ情報取得タイプ
        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType {
            get { return SymbolInfoLayout.SILB; }
        }

        internal void setSource() {
            // The theme is read from the global settings at each call, so a changed theme takes
            // effect the next time the source is built.
            var theme = VisualClosingUtil.getThemeF.Invoke(this._settingMgr.GlobalSetting);
            // The URL comes from the ticket's security type, the symbol code held by symbolInfoVM
            // and the theme; assigning it to _source hands the new page to the view.
            var source = VisualClosingUtil.getVisualClosingUrl(
                ticket.Value.securityType, this.symbolInfoVM.SymbolCodeSub.Value, theme); this._source.Value = source;
        }
    }
}
