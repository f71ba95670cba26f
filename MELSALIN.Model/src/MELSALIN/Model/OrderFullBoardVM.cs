/*
 * Runs an order-board screen for one symbol. The constructor wires the ladder rows, the new/repay
 * and margin-term pickers, the account settings and the position and order filters into
 * observables, then starts the board's tap-handling loop at once. Activation starts a polling
 * request. Its first reply goes through procInitial, which loads symbol data, fills the ladder
 * prices and lifts the overlay. Later replies go through reqSA and convSAF to refresh prices,
 * depth and position values. Much of this shares the ticket ref and the loaded symbol info:
 * procInitial sets _osInfoOpt last, and several members wait for it.
 */
using System;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using Trading.Orders;
using static MELSALIN.Common.CommonUtil;

namespace MELSALIN.Model
{
    using InitialSymbolInfo = Tuple<OrderUtil.OrderSymbolInfo2, int, Tuple<string, BaseDef.ExchangeCode>[], bool, BaseDef.SecT, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>>>;

    [Serializable]
    public class OrderFullBoardVM : Core.ViewModelBase, IDisposable
    {
        internal BaseDef.Commodity Commodity;

        internal FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>> SelectedAccPair;

        internal IKVOwner _kvOwner;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal Setting.ISettingMgr _setMgr;
        internal Subject<bool> _overWrapSub;

        /// <summary>
        /// A shared ref cell, so the handlers holding it see the ticket procInitial later rebuilds
        /// with the exchange from the reply.
        /// </summary>
        internal FSharpRef<BaseDef.Ticket> _ticketRef = new FSharpRef<BaseDef.Ticket>(default(BaseDef.Ticket));

        /// <summary>
        /// Null until procInitial succeeds; asPolling, cCodeName and the position display all
        /// depend on it being set.
        /// </summary>
        internal FSharpOption<OrderUtil.OrderSymbolInfo2> _osInfoOpt = null;
        internal BaseDef.SecT _secT = BaseDef.SecT.Kabushiki;
        /// <summary>
        /// Set from the symbol reply; isNariCashSym reads it to spot market-price rows of a cash
        /// symbol.
        /// </summary>
        internal bool _cashSym;
        /// <summary>
        /// Exchanges offered for the symbol, taken from the first reply; empty until then.
        /// </summary>
        internal Tuple<string, BaseDef.ExchangeCode>[] _exInfos = {};
        internal Items.ObservableItems<KVOwner> _avCapInfos = new Items.ObservableItems<KVOwner>();
        internal int _expDay = 0;

        /// <summary>
        /// Handle of the running polling request, or null; restartReq and deactivate dispose it
        /// before replacing or clearing it.
        /// </summary>
        internal FSharpOption<IDisposable> _reqDOpt = null;

        internal SymbolInfoExVM _sInfoVM = null;
        internal BoardRowsVM _rowsVM = null;

        /// <summary>
        /// Default pick of the new/repay picker; initialClearVal restores it each time a symbol
        /// loads, except on a cash board.
        /// </summary>
        internal Tuple<string, BaseDef.CashMrgn> initialCMrgn = MarginPickerPanelVM.inquiringCMrgnTpl();
        internal Subject<BaseDef.CashMrgn> _cMrgnSub = new Subject<BaseDef.CashMrgn>();
        /// <summary>
        /// The first two buttons built by toChoiceBtnVM2, taken as new and repay in list order.
        /// </summary>
        internal ModelCommonUtil.OPTBtnVM _sinkiBVM = null, _hensaiBVM = null;
        internal Subject<Tuple<string, BaseDef.CashMrgn>> _cMrgnPickSub = new Subject<Tuple<string, BaseDef.CashMrgn>>();
        internal ModelCommonUtil.OPTBtnVM _cMrgnPickBtnVM = null;
        internal OrderUtil.MrgnTTSetV _mrgnTTSetV = null;
        internal ModelCommonUtil.OPTBtnVM _mrgnTTPickBtnVM = null;
        /// <summary>
        /// Subscriptions from the account-type and margin-term sources; Dispose releases them.
        /// </summary>
        internal IDisposable accTsSubD, prilenorSubD;

        internal Subject<FSharpOption<Order2WayUtil.PosEvalPrice>> _posEvalPOptSub = new Subject<FSharpOption<Order2WayUtil.PosEvalPrice>>();
        internal Subject<PosSumDisp> _pSumDSub = new Subject<PosSumDisp>();
        internal OrderUtil.PosSumSet _posSumSet = null;
        internal IDisposable _ordFilterPRILENORSubD = null;
        internal OrderUtil.OrderingSet _ordsSet;
        internal IDisposable _pSumD;

        internal FSharpFunc<bool, Unit> _setIsKakudai = null;
        /// <summary>
        /// Backing cell of IsKakudai; _setIsKakudai writes it and raises the property change.
        /// </summary>
        internal FSharpRef<bool> _isKakudai = null;
        internal ICommand _kakudaiCmd;

        internal ModelCommonUtil.NumBoxVM _oNumBox = null;

        internal Subject<bool> _orderNaviVisibleSub = new Subject<bool>();
        internal Subject<bool> _correctNaviVisibleSub = new Subject<bool>();
        internal Subject<string> _naviTitleSub = new Subject<string>();
        internal Subject<string> _naviContentSub = new Subject<string>();
        internal Subject<BaseDef.Side> _orderNaviSideSub = new Subject<BaseDef.Side>();
        internal Subject<bool> _omitConfirmSub = new Subject<bool>();
        internal ICommand _zenYobineCmd;

        internal FSharpEvent<Unit> restartReqEvt = new FSharpEvent<Unit>();
        internal IEvent<FSharpHandler<CellEvent>, CellEvent> _cellE;
        internal IEvent<FSharpHandler<BoardMode>, BoardMode> _modeE;

        internal FSharpFunc<BoardRowVM, Unit> setBkNone = null;

        internal JsonParseUtil.JsonParser<InitialSymbolInfo> initialParser;

        internal Subject<string> _accTTitleSub = new Subject<string>();
        internal IDisposable accTsD;
        internal IDisposable omitSettingDisp = null, mrginTTSettingDisp = null;
        internal ICommand _refreshCmd;
        internal ICommand _settingCmd;
        internal IDisposable logD;
        /// <summary>
        /// A ref to this board, filled in at the start of the constructor, before any handler is
        /// built.
        /// </summary>
        internal FSharpRef<OrderFullBoardVM> @this;

        /// <summary>
        /// The order board (ladder) of ticket for commodity; selectedAccPair, when given, is the
        /// account and margin term a repayment is preset to. Taps on the ladder are handled by the
        /// board's loop (normal) from construction on; the board closes itself when the login
        /// lapses, and a change of exchange drops the loaded symbol so the next reply sets it up
        /// again.
        /// </summary>
        public OrderFullBoardVM(BaseDef.Commodity commodity, BaseDef.Ticket ticket, FSharpOption<FSharpOption<Tuple<BaseDef.AccountType, BaseDef.MarginTerm>>> selectedAccPair)
        {
            // The ref is created empty and pointed at this instance two lines down, before any
            // handler can read it.
            this.@this = new FSharpRef<OrderFullBoardVM>(null);
            this.Commodity = commodity;
            // An outer None and an inner None both give null, meaning no preset account pair.
            this.SelectedAccPair = selectedAccPair == null ? null : selectedAccPair.Value;
            this.@this.contents = this;
            _kvOwner = new KVOwner();
            // Every view message is posted with this board as its source.
            postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<OrderFullBoardVM, ViewMessage>(this, vMsg));
            // Kept in logD so Dispose can stop watching for a lapsed login.
            logD = OrderUtil.closeOnUnAuth("OrderFullBoard", postVMsg);
            _setMgr = MELSALIN.Services.resolve<Setting.ISettingMgr>();
            // The overlay starts shown and is only cleared at the end of procInitial, so the board
            // stays covered until a symbol reply parses.
            _overWrapSub = new Subject<bool>(true);
            _ticketRef.contents = ticket;
            _secT = ticket.securityType;
            // Combines the exchanges parser with the symbol parse step; procInitial applies it to
            // the "Symbol" part of the reply.
            initialParser = JsonParseUtil.jparser.Bind(OrderUtil.info_ExsParser, new OrderBoardAsync.OrderSymbolParseStep());
            _sInfoVM = new SymbolInfoExVM(false, SymbolInfoLayout.SILB);
            _sInfoVM.Subscribe(new OrderBoardAsync.ResetOsInfoHandler { @this = this }, _ticketRef, postVMsg);
            _rowsVM = new BoardRowsVM(true, true, BoardMode.Part);
            _cellE = _rowsVM.CellEvt;
            _modeE = _rowsVM.ModeEvt;
            // A pull-to-refresh on the ladder and a raised restartReqEvt both lead to a restart of
            // the board.
            CommonExtensions.AddToObservable<Unit>(_rowsVM.PullRefreshEvt, new OrderBoardAsync.RestartOnUnitArgHandler { @this = this });
            CommonExtensions.AddToObservable<Unit>(restartReqEvt.Publish, new OrderBoardAsync.RestartOnUnitHandler { @this = this });
            // Clears the side background of a row; kept as a ready-made function for the board's
            // flows.
            setBkNone = new OrderBoardAsync.ApplySideBk(BoardCellBk.NoneBk);
            // New or repay: two buttons, or a picker whose choice the board follows. A cash board
            // has neither and orders as Genbutsu.
            Tuple<Subject<BaseDef.CashMrgn>, FSharpList<ModelCommonUtil.OPTBtnVM>> cMrgn = OPanelUtil.toChoiceBtnVM2<BaseDef.CashMrgn>(OPanelUtil.asNVE<ChoiceSType, BaseDef.CashMrgn>(ListModule.Map(FuncConvert.FromFunc<Tuple<string, BaseDef.CashMrgn>, Tuple<ChoiceSType, BaseDef.CashMrgn>>(t => Tuple.Create(ChoiceSType.NewS(t.Item1), t.Item2)), MarginPickerPanelVM.cMrgnTpls())), commodity == BaseDef.Commodity.Genbutsu ? BaseDef.CashMrgn.Genbutsu : initialCMrgn.Item2);
            // The choice subject drives the two buttons; a cash board starts it at Genbutsu, any
            // other at the picker's default.
            _cMrgnSub = cMrgn.Item1;
            _sinkiBVM = cMrgn.Item2.Head;
            _hensaiBVM = cMrgn.Item2.Tail.Head;
            _cMrgnPickSub.Value = initialCMrgn;
            // Only a non-cash board lets the picker drive the new/repay choice, so a cash board
            // keeps Genbutsu whatever the picker holds.
            if (commodity != BaseDef.Commodity.Genbutsu)
                CommonExtensions.AddToObservable<Tuple<string, BaseDef.CashMrgn>>(_cMrgnPickSub.AsObservable(), FuncConvert.FromAction<Tuple<string, BaseDef.CashMrgn>>(t => _cMrgnSub.Value = t.Item2));
            // The picker button shows the label of the current pick. A press opens a selection
            // list starting at the current value, and a choice is written back to _cMrgnPickSub.
            _cMrgnPickBtnVM = new ModelCommonUtil.OPTBtnVM(strongObToSub<string>(ObservableModule.Map<Tuple<string, BaseDef.CashMrgn>, string>(FuncConvert.FromFunc<Tuple<string, BaseDef.CashMrgn>, string>(t => t.Item1), _cMrgnPickSub.AsObservable())).Item1,
                FuncConvert.FromAction<Unit>(_ => FSharpAsync.StartImmediate(ModelCommonUtil.doPick<BaseDef.CashMrgn, FSharpFunc<object, object>>(_cMrgnPickSub.Value.Item2, FuncConvert.FromAction<Tuple<string, BaseDef.CashMrgn>>(t => _cMrgnPickSub.Value = t), MarginPickerPanelVM.cMrgnTpls(), FuncConvert.FromFunc<object, object>(x => x), FuncConvert.FromAction<PickSet>(ps => postVMsg.Invoke(ViewMessage.NewVMSelect(ps)))), null)));
            // Margin terms, account types and the position and order filters that follow them.
            _mrgnTTSetV = OrderUtil.useMultiGenMrgnTT ? OrderUtil.MrgnTTSetV.NewMultiGenMrgnTTSetV(new OrderUtil.MultiGenMrgnTTSet(postVMsg)) : OrderUtil.MrgnTTSetV.NewUniGenMrgnTTSetV(new OrderUtil.MrgnTTSet(postVMsg));
            _mrgnTTPickBtnVM = OrderUtil.toMrgnTTPickBtn(_mrgnTTSetV);
            Tuple<Subject<Tuple<BaseDef.AccountType, BaseDef.AccountType>>, IDisposable> accTs = OrderUtil.setMgrToAccTsSub(_setMgr);
            accTsSubD = accTs.Item2;
            Tuple<Subject<Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>>, IDisposable> mrgnTTs = OrderUtil.toMrgnTTsSub(_mrgnTTSetV);
            prilenorSubD = mrgnTTs.Item2;
            // The position summary is filtered by commodity, account types and margin terms.
            _posSumSet = new OrderUtil.PosSumSet(commodity, accTs.Item1, mrgnTTs.Item1);
            // Orders get their own margin-term stream, separate from the one used for positions,
            // with its own subscription to dispose.
            Tuple<Subject<Tuple<BaseDef.MarginTerm, BaseDef.MarginTerm>>, IDisposable> ordMrgnTTs = OrderUtil.toOrdFilterMrgnTTSub(_mrgnTTSetV);
            _ordFilterPRILENORSubD = ordMrgnTTs.Item2;
            _ordsSet = new OrderUtil.OrderingSet(commodity, accTs.Item1, ordMrgnTTs.Item1);
            // Each filtered order list replaces the orders shown on the ladder.
            CommonExtensions.AddToObservable<CommonType.Ordering[]>(_ordsSet.FilteredOrdsSub.AsObservable(), FuncConvert.FromAction<CommonType.Ordering[]>(os => _rowsVM.SetOrds(os)));
            // The board's position row: the buy position (held stock) valued at the latest price,
            // or the sell position when only that exists.
            _pSumDSub.Value = Order2WayUtil.pSumOptToD("", "", 0, 1m, null, null, 1m, null);
            // combineLatest fires when either the position pair or the evaluation price changes,
            // once each has had a value.
            _pSumD = CommonExtensions.SubscribeToObservable<Tuple<Tuple<FSharpOption<CommonType.PosSum>, FSharpOption<CommonType.PosSum>>, FSharpOption<Order2WayUtil.PosEvalPrice>>>(MELSALIN.Common.Observable.combineLatest(_posSumSet._posSumOptSub.AsObservable(), _posEvalPOptSub.AsObservable()),
                FuncConvert.FromAction<Tuple<Tuple<FSharpOption<CommonType.PosSum>, FSharpOption<CommonType.PosSum>>, FSharpOption<Order2WayUtil.PosEvalPrice>>>(t =>
                {
                    // Drops updates that come before procInitial has set the symbol or before the
                    // first price reply; the placeholder stays.
                    if (_osInfoOpt == null || t.Item2 == null) return;
                    OrderUtil.OrderSymbolInfo2 oc = _osInfoOpt.Value;
                    Order2WayUtil.PosEvalPrice ev = t.Item2.Value;
                    // Item2 of the pair is the buy position and Item1 the sell one. Buy is used
                    // when it exists, and also when neither exists; only a lone sell position is
                    // shown as sell.
                    bool isBuy = t.Item1.Item2 != null || t.Item1.Item1 == null;
                    // A buy shows with factor 1 against the buy evaluation price, a sell with -1
                    // against the sell price. For example, a pair of (some sell, none) is shown as
                    // sell with -1.
                    _pSumDSub.Value = Order2WayUtil.pSumOptToD(oc.priceUnitName, oc.qtyUnitName, oc.symbolInfo.orderDecimals, oc.controlUnit, ev.rateOpt2, isBuy ? ev.buyEvalPriceOpt : ev.sellEvalPriceOpt, isBuy ? 1m : -1m, isBuy ? t.Item1.Item2 : t.Item1.Item1);
                }));
            // The account-type title is rebuilt on each user-setting change; a None setting leaves
            // the title as it was.
            accTsD = CommonExtensions.SubscribeToObservable<FSharpOption<Setting.UserSetting>>(_setMgr.UserSettingOptOb, FuncConvert.FromAction<FSharpOption<Setting.UserSetting>>(uOpt => { if (uOpt != null) _accTTitleSub.Value = OrderUtil.uToAccTS(commodity, uOpt.Value); }));
            // Enlarged view starts off; toProp returns the backing cell and a setter that
            // notifies.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> kakudai = toProp<bool>(false, "IsKakudai");
            _isKakudai = kakudai.Item1;
            _setIsKakudai = kakudai.Item2;
            _kakudaiCmd = Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => setKakudai(!_isKakudai.contents)));
            // Toggles between full and partial price levels, based on the ladder's current mode.
            _zenYobineCmd = Core.VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => zenYobine(_rowsVM.Mode.Equals(BoardMode.Full) ? BoardMode.Part : BoardMode.Full)));
            _oNumBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // Seeds the omit-confirm flag from the stored setting before binding the two together.
            _omitConfirmSub.Value = _setMgr.UserSetting.OmitConfirm;
            omitSettingDisp = OrderUtil.bindOmitConfSetting(_omitConfirmSub, _setMgr);
            mrginTTSettingDisp = OrderUtil.bindMrgnTTSetting(_mrgnTTSetV, _setMgr);
            _refreshCmd = Core.VmUtil.toEverCmd(new OrderBoardAsync.RestartOnObjectHandler { @this = this });
            _settingCmd = Core.VmUtil.toEverCmd(new OrderBoardAsync.ShowSettingsNavHandler { @this = this });
            // Starts the board's loop synchronously on this thread; it is not awaited, and the
            // constructor returns when the loop first waits.
            FSharpAsync.StartImmediate(normal<Unit>(), null);
        }

        public Subject<string> AccTSSub { get { return _accTTitleSub; } }
        public ICommand RefreshCmd { get { return _refreshCmd; } }
        public ICommand SettingCmd { get { return _settingCmd; } }
        public Subject<bool> OverWrapSub { get { return _overWrapSub; } }
        public string Title { get { return OrderUtil.fullBoardTitle(Commodity); } }
        public Items.ObservableItems<KVOwner> AvCapInfos { get { return _avCapInfos; } }

        public FBSubCtrlLayout SubCtrlLayout
        {
            get
            {
                // Only cash and margin get their own layouts; every other commodity uses the
                // derivatives layout.
                switch (Commodity)
                {
                case BaseDef.Commodity.Genbutsu: return FBSubCtrlLayout.FBSCGen;
                case BaseDef.Commodity.Sinyou: return FBSubCtrlLayout.FBSCSinyou;
                default: return FBSubCtrlLayout.FBSCHasei;
                }
            }
        }

        public Subject<bool> OrderNaviVisibleSub { get { return _orderNaviVisibleSub; } }
        public Subject<bool> CorrectNaviVisibleSub { get { return _correctNaviVisibleSub; } }
        public Subject<string> NaviTitleSub { get { return _naviTitleSub; } }
        public Subject<string> NaviContentSub { get { return _naviContentSub; } }
        public Subject<BaseDef.Side> OrderNaviSideSub { get { return _orderNaviSideSub; } }

        public SymbolInfoExVM SInfoVM { get { return _sInfoVM;}}

        public IKVOwner KVOwner { get { return _kvOwner; } }
        public ModelCommonUtil.OPTBtnVM SinkiBtnVM { get { return _sinkiBVM; } }
        public ModelCommonUtil.OPTBtnVM HensaiBtnVM { get { return _hensaiBVM; } }
        public ModelCommonUtil.OPTBtnVM CashMrgnPickBtnVM { get { return _cMrgnPickBtnVM; } }
        public ModelCommonUtil.OPTBtnVM MrgnTTPickBtnVM { get { return _mrgnTTPickBtnVM; } }
        public ModelCommonUtil.NumBoxVM OrderNumBoxVM { get { return _oNumBox; } }
        public BoardRowsVM RowsVM { get { return _rowsVM; } }
        public Subject<PosSumDisp> PSumDSub { get { return _pSumDSub; } }

        public bool IsKakudai { get { return _isKakudai.contents; } }
        public bool IsZenyobine { get { return _rowsVM.Mode.Equals(BoardMode.Full); } }

        public ICommand KakudaiCmd { get { return _kakudaiCmd; } }
        public ICommand ZenYobineCmd { get { return _zenYobineCmd; } }

        public Subject<bool> OmitConfirmSub { get { return _omitConfirmSub; } }

        public override void OnActivate(){activate();}
        public override void OnDeactivate(){deactivate();}

        void IDisposable.Dispose()
        {
            // Releases the subscriptions set up in the constructor; each field must be non-null,
            // so this assumes the constructor completed.
            accTsSubD.Dispose();
            prilenorSubD.Dispose();
            accTsD.Dispose();
            omitSettingDisp.Dispose();
            mrginTTSettingDisp.Dispose();
            _ordFilterPRILENORSubD.Dispose();
            this.logD.Dispose();

            // The order set's own account/margin subscription is released here as well.
            OrderUtil.OrderingSet os = _ordsSet;
            os.accMrgnSubDisp.Dispose();

            _pSumD.Dispose();

            ((IDisposable)_sInfoVM).Dispose();
        }

        internal void setKakudai(bool b)
        {
            // Enlarged uses layout SILC and normal uses SILB, the layout the info panel is built
            // with.
            _sInfoVM.LayoutSub.Value = b ? SymbolInfoLayout.SILC : SymbolInfoLayout.SILB;
            _setIsKakudai.Invoke(b);
        }

        internal void zenYobine(BoardMode mode)
        {
            // Changing the mode rebuilds the rows, so the view jumps back to the current price row
            // without animation.
            _rowsVM.Mode = mode;
            _rowsVM.JumpToCurrent(false);
            RaisePropertyChanged("IsZenyobine");
        }

        internal void afterF()
        {
            // Delay defers the restart-then-sleep workflow until it is started, and StartImmediate
            // runs it on the current thread up to its first wait.
            var stp = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.RestartThenSleepAsync(this));
            FSharpAsync.StartImmediate(stp, null);
        }

        internal Tuple<BaseDef.Commodity, string, string, string> cCodeName()
        {
            // Only valid after procInitial; it throws while no symbol is loaded.
            if (_osInfoOpt != null)
            {
                var oc = _osInfoOpt.Value;
                return Tuple.Create(Commodity, oc.symbolInfo.symbolText, oc.symbolInfo.symbolCodeText, oc.symbolInfo.displayName);
            }
            else throw (new Exception(
                        String.Format("osInfo isn't set.osInfo={0}", _osInfoOpt)));
        }

        internal FSharpAsync<Unit> doOrder(BaseDef.Side side, RowPrice price)
        {
            // With no preset account pair, the account check may need to send the user to set one
            // before the order check runs.
            bool noAccPair = SelectedAccPair == null;
            return OrderUtil.navToSetIfNeedBe<BaseDef.AccountType>(new OrderBoardAsync.AccountCheckFunc(this, side, noAccPair), postVMsg, new OrderBoardAsync.AccountOrderCheck(this, side, price));
        }

        internal FSharpAsync<Unit> doCancel(BaseDef.Side side, GroupedOrds os) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.CancelConfirmFlow(this, side, os));

        internal FSharpAsync<Unit> doRepPrice(RowPrice newPrice, BaseDef.Side side, GroupedOrds os) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.ConfirmPriceCorrection(this, newPrice, side, os));

        internal decimal orderNum(BoardRowVM row, BaseDef.Side sb)
        {
            // Sell reads the sell quantity and buy the buy quantity; any other side throws.
            switch (sb)
            {
            case BaseDef.Side.Sell: return row.SellOrderQty;
            case BaseDef.Side.Buy: return row.BuyOrderQty;
            default: throw new Exception(String.Format("orderNum:unknown v={0}", sb));
            }
        }

        internal FSharpAsync<Unit> asUnNormal(FSharpAsync<Unit> f) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.GuardedNormalRun(this, f));

        internal bool isNariCashSym(RowPrice rp)
        {
            // True only for a market-price row of a cash symbol.
            if (!_cashSym) return false;
            if (rp.Equals(RowPrice.RPNari)) return true;
            else return false;

        }
        internal bool isNariHidosi(RowPrice rp)
        {
            // True only for a market-price row when the commodity and the ticket's exchange count
            // as hidosi.
            if (!OrderUtil.isHidosi(Commodity, _ticketRef.contents.exchangeKind))
                return false;
            if (rp.Equals(RowPrice.RPNari)) return true;
            else return false;
        }
        internal bool isDerivNariSasiRep(RowPrice oldRP, RowPrice newRP)
        {
            // Only futures and options take part in this check.
            bool isSasine()
            {
                switch (Commodity)
                {
                case BaseDef.Commodity.Sakimono:
                case BaseDef.Commodity.Option: return true;
                default: return false;
                }
            }

            // Any other commodity is false. For futures, Nari to Sasi and Sasi to Nari give true;
            // Sasi to Sasi or Nari to Nari give false.
            if (!isSasine()) return false;
            switch (oldRP.Tag)
            {
            case RowPrice.Tags.RPNari: return newRP.Tag == RowPrice.Tags.RPSasi;
            case RowPrice.Tags.RPSasi: return newRP.Tag == RowPrice.Tags.RPNari;
            default: return false;
            }
        }
        internal bool isHensaiGenBuyDiffAcc(BaseDef.Side side)
        {
            // True only for a cash board with a preset pair, the buy side, and a preset account
            // type unlike the user's cash account type; every other case falls through to false.
            switch (Commodity)
            {
            case BaseDef.Commodity.Genbutsu:
                if (SelectedAccPair != null)
                {
                    switch (side)
                    {
                    case BaseDef.Side.Buy:
                        if (SelectedAccPair.Value.Item1 != _setMgr.UserSetting.GenAccT) return true;
                        break;

                    }
                }
                break;
            }
            return false;
        }

        internal FSharpAsync<Unit> waitCellE(FSharpFunc<BoardRowVM, Unit> preF,
                    FSharpFunc<CellEvent, FSharpFunc<BoardRowVM, FSharpAsync<Unit>>> tapF, FSharpFunc<BoardRowVM, Unit> postF, BaseDef.Side side, BoardRowVM row) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.RowWaitWorkflow(this, preF, tapF, postF, side, row));

        internal FSharpFunc<BoardRowVM, Unit> setBk(BaseDef.Side side)
        {
            // Sell is the default, so any side other than buy gets the sell background.
            var bk = BoardCellBk.SellBk;
            switch (side)
            {
            case BaseDef.Side.Buy: bk = BoardCellBk.BuyBk; break;
            }
            return new OrderBoardAsync.ApplySideBk(bk);
        }
        internal FSharpFunc<BoardRowVM, Unit> setOrdBk(BaseDef.Side side)
        {
            var bk = BoardCellBk.SellOrderBk;
            switch (side)
            {
            case BaseDef.Side.Buy: bk = BoardCellBk.BuyOrderBk; break;
            }
            return new OrderBoardAsync.ApplySideBkToRow(bk);
        }
        /// <summary>
        /// Delay builds the workflow lazily, so nothing runs until the caller starts it.
        /// </summary>
        internal FSharpAsync<T> normal<T>() =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(new OrderBoardAsync.DelayedBoardAsync<T>(this));

        internal FSharpAsync<Unit> waitOneMoreTap(BoardRowVM row, BaseDef.Side side) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.ShowOrderNaviWithCleanup(this, row, side));

        internal FSharpAsync<Unit> waitSelectCorrectPrice(BaseDef.Side side, BoardRowVM row, GroupedOrds os) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.CorrectionContext(this, side, row, os));

        internal void initialClearVal()
        {
            // Clears the quantity box; procInitial sets any default quantity only after this call.
            _oNumBox.NumOpt = null;
            _setIsKakudai.Invoke(false);
            // Leaves full mode through zenYobine, so the rows jump and IsZenyobine is raised too.
            if (_rowsVM.Mode.Equals(BoardMode.Full)) zenYobine(BoardMode.Part);
            // A cash board never follows the picker, so its pick is left alone.
            switch (Commodity)
            {
            case BaseDef.Commodity.Genbutsu: break;
            default: _cMrgnPickSub.Value = initialCMrgn; break;
            }
        }

        internal void procInitial(JToken jObj)
        {
            // Parses only the "Symbol" part of the reply with the combined parser.
            var parsed = JsonParseUtil.parseAt<InitialSymbolInfo>("Symbol", initialParser).Item.Invoke(jObj);
            // On a parse error the error is logged and nothing changes, so the overlay stays and
            // the symbol remains unset.
            if (parsed is JsonParseUtil.JsonParseResult<InitialSymbolInfo>.JParseError parseError)
            {
                Log.logF.Invoke(Log.LogType.LTERR, parseError.Item1);
                return;
            }
            var info = ((JsonParseUtil.JsonParseResult<InitialSymbolInfo>.JParseSuccess)parsed).Item1;
            // Rest holds the eighth element: a tuple whose single item is the pair of margin-term
            // arrays.
            var mrgnTTs1 = info.Rest.Item1.Item1;
            var secT = info.Item5;
            var mrgnFlags = info.Item7;
            var priceRange = info.Item6;
            var osInfo = info.Item1;
            var expDay = info.Item2;
            var exInfos = info.Item3;
            var cashSym = info.Item4;
            var mrgnTTs2 = info.Rest.Item1.Item2;
            var sInfo = osInfo.symbolInfo;

            var ticket = _ticketRef.contents;
            // Rebuilds the ticket with the exchange from the reply, keeping type and code; later
            // requests use this ticket.
            _ticketRef.contents = new BaseDef.Ticket(ticket.securityType, ticket.ticketCode, osInfo.symbolInfo.exchangeKind);
            _sInfoVM.SetEx(Tuple.Create(sInfo.exchangeLabel, sInfo.exchangeKind), exInfos);

            decimal unitNum = osInfo.tradingUnit;
            // The quantity box starts at one trading unit, steps by one unit and is capped at
            // normalMaxNum.
            OrderUtil.setNBoxF(new OrderBoardAsync.ConstantDecimal(unitNum), unitNum, ModelCommonUtil.normalMaxNum, unitNum,
                ModelCommonUtil.numNPadInfo.Item1, ModelCommonUtil.numNPadInfo.Item2, ModelCommonUtil.numNPadInfo.Item3, osInfo.qtyUnitName, 0, _oNumBox);
            OrderUtil.numPHolder(osInfo.tradingUnit, osInfo.qtyUnitName, _oNumBox);

            // The ladder's prices come from the tick-size group between the reply's lower and
            // upper limits, then reversed before SetULPrices.
            var pricesDesc = ArrayModule.Reverse(ArrayModule.OfSeq(ModelCommonUtil.pricesByRange(
                ModelCommonUtil.tsInfosByGrp(osInfo.tickSizeGroup), priceRange.Item1, priceRange.Item2)));
            _rowsVM.DecScale = osInfo.symbolInfo.orderDecimals;
            _rowsVM.SetULPrices(pricesDesc);

            // Margin terms come from the reply only on a margin board; the preset pair and the
            // current request are passed along as well.
            if (Commodity == BaseDef.Commodity.Sinyou) OrderUtil.setMrgnTTFromInfo<BaseDef.AccountType>(_mrgnTTSetV, mrgnFlags.Item1, mrgnFlags.Item2, mrgnFlags.Item3, mrgnFlags.Item4,
                mrgnTTs1, mrgnTTs2, SelectedAccPair, _reqDOpt, postVMsg);

            _expDay = expDay;
            _exInfos = exInfos;
            _secT = secT;
            _cashSym = cashSym;

            // The symbol info is shown before the clearing step below.
            _sInfoVM.UpdSInfo(true, true, osInfo.symbolInfo);
            // Must come before the default quantity is set, because it clears the quantity box.
            initialClearVal();
            // A default of one trading unit applies only when the environment flag is on and no
            // account pair is preset.
            if (Environment.setUnitNumForOrd && SelectedAccPair == null)
                _oNumBox.NumOpt = FSharpOption<decimal>.Some(unitNum);
            // Set near the end, so asPolling turns true and the position display starts only once
            // everything above is in place.
            _osInfoOpt = FSharpOption<OrderUtil.OrderSymbolInfo2>.Some(osInfo);
            // Lifting the overlay is the last step.
            _overWrapSub.Value = false;
        }

        internal void convSAF(JToken jt, JToken jObj, bool first)
        {
            // Only the first entry of ResultList is used; it feeds the ladder, the price, the
            // evaluation price and the SA info.
            var result = (JObject)((JArray)jt["ResultList"]).First;
            _rowsVM.ProcPriceFsa(result);
            _sInfoVM.UpdPrice(JsonParseUtil.parse<CommonType.SymbolInfoPrice>(ModelCommonUtil.sInfoPriceParser, result));
            // The parser is built from the result entry, but it parses the whole symbol reply.
            var posEval = JsonParseUtil.parse<Order2WayUtil.PosEvalPrice>(Order2WayUtil.posEvalParser(Commodity, result), jObj);
            _posEvalPOptSub.Value = FSharpOption<Order2WayUtil.PosEvalPrice>.Some(posEval);
            _sInfoVM.UpdSInfoSA(true, JsonParseUtil.parse<CommonType.SymbolInfoSA>(ModelCommonUtil.sInfoSAParser, result));
            // Only the first refresh jumps the ladder to the current price, and it does so on the
            // main thread.
            if (first) GlobalDef.beginInvokeOnMainThread(new OrderBoardAsync.JumpToCurrentClosure(this));
        }

        internal void reqSA(JToken jObj, bool first)
        {
            // The query asks for the listed fields of the current ticket; the ticket rebuilt in
            // procInitial gives the exchange part.
            var parameter = string.Concat("Symbols=", _ticketRef.contents.ToString(),
                "&_select=Symbol,Exchange,SecurityType,PriceTime,ChangedPrice,ChangedRatio,Ask,AskVolume,Bid,BidVolume,PriceCompare,",
                "CalculatedPrice,ShortSellingFlag,EXDVText,",
                "Price,HighPrice,LowPrice,MarketAskQty,MarketBidQty,AskQuoteFlag,BidQuoteFlag,OverQty,UnderQty,DepthOfAskPrice,DepthOfBidPrice");
            // The request path depends on the security type. The result goes to convSAF with the
            // symbol reply, and the second handler does nothing.
            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(_ticketRef.contents.securityType, "SymbolDetailListAll"), parameter,
                new OrderBoardAsync.ConvertSafClosure(this, jObj, first), new OrderBoardAsync.NoOpUnit());
        }

        internal FSharpAsync<Unit> jObjF(bool asPoll, JToken jObj) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderBoardAsync.PollRefreshAsync(this, asPoll, jObj));

        /// <summary>
        /// False until procInitial has set the symbol, so replies before then count as the initial
        /// load rather than polls.
        /// </summary>
        internal bool asPolling() { return _osInfoOpt != null; }

        internal void restartReq()
        {
            // Stops any running request first, so at most one request polls at a time.
            CommonUtil.disposeOpt(_reqDOpt);
            // The commodity goes in as its integer value with the ticket fields. Side, CashMargin,
            // MarginTradeType and AccountType stay fixed at 2, 1, 0 and 2.
            var host = string.Concat(string.Concat(String.Format("Commodity={0}", (int)Commodity), "&", OrderUtil.ticketSSep(_ticketRef.contents)),
                "&Side=2&CashMargin=1&MarginTradeType=0&AccountType=2");
            // The polling period comes from the shared polling setting.
            var period = ModelCommonUtil.pollingInterval();
            // Starts the request only when a user id exists; otherwise the board is closed via
            // postVMsg.
            OrderUtil.uIdOrClose(postVMsg, new OrderBoardAsync.OrderBookRequestStarter(this, host, period));
        }

        internal void activate() { restartReq(); }
        internal void deactivate()
        {
            // Disposing stops polling while the board is inactive; the next activate starts a new
            // request.
            CommonUtil.disposeOpt(_reqDOpt);
            // Cleared so a later restartReq finds no request to dispose.
            _reqDOpt = null;
        }
    }
}
