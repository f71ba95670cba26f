/*
 * Drives an order-entry panel for one ticket, commodity and cash/margin mode. The constructor
 * wires reactive subjects for side, order kind, expiry type and U-turn, then sets InitState to 1;
 * every public member and lifecycle method fails until then. activate starts a polling POST built
 * in restartReq, whose replies go to OrderPanelHelpers objects that hold this panel. setUpFromInfo
 * stores the symbol's order info in _oInfoOpt, and that stored info is what lets ordering
 * (canOrder) and polling (asPolling) go ahead. Forms per order kind are built lazily and cached in
 * _sjToVMMap, and setUTurnEnable reruns whenever the order kind, side or expiry type changes.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using MELSALIN.Model.Core;
using Trading.Orders;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.OPanelUtil;
using static MELSALIN.Model.OPanelOrderBuilder;
using static MELSALIN.Model.OrderUtil;
using static MELSALIN.Model.ModelCommonUtil;
using JRItem = System.Tuple<string, MELSALIN.Model.JsonRenderUtil.JRVal>;

namespace MELSALIN.Model
{
    // 注文発注画面の状態管理。
    [Serializable]
    public class OrderPanelVM : ViewModelBase, System.IDisposable
    {
        #region 引数 (Set Once)
        /// <summary>
        /// The ticket exactly as passed in; setUpFromInfo swaps the exchange only in _ticketRef, so
        /// this copy keeps the original and serves for the security-type checks (IsKaigaiKabu,
        /// sjToVM, convSAF).
        /// </summary>
        internal Ticket ticket;
        /// <summary>
        /// Side given at construction; OrdAsNISAVisible reads this one, while the live side, which
        /// setSideFromPosIfNeedBe can fill in later, is _sideOptSub.
        /// </summary>
        internal FSharpOption<Side> sideOpt;
        internal Commodity SelectedCommodity;
        internal CashMrgn cashM;
        /// <summary>
        /// Posts view messages with this panel as sender; it is handed to nearly every child view
        /// model, the board-input command and the unauthorised-login watcher built below.
        /// </summary>
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        #endregion

        #region 自身参照 (Set Once)
        /// <summary>
        /// Ref cell through which the panel is passed to forms built by sjToVM (via CheckThis), so
        /// they reach the panel object itself rather than a copy of its fields.
        /// </summary>
        internal FSharpRef<OrderPanelVM> @this;
        #endregion

        /// <summary>
        /// The order panel of ticket for cmdy and cashM. sideOpt is the side (None lets a closing
        /// order take it from the holdings); hensaiOpt the account and margin term a repayment is
        /// preset to, posIds the positions it repays, ordPrice a price handed over from a board
        /// (each an optional argument, absent as None). The order kinds offered, the expiry pattern
        /// and the U-turn come from the app's parameters for cmdy (OPanelUtil.comToOPanelVMPrm).
        /// The panel closes itself when the login lapses.
        /// </summary>
        public OrderPanelVM(Commodity cmdy, Ticket ticket, FSharpOption<Side> sideOpt, CashMrgn cashM, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>> hensaiOpt, FSharpOption<FSharpOption<Tuple<string, int>[]>> posIds, FSharpOption<OrdPrice> ordPrice)
        {
            // The cell starts empty and is filled at the assignment a few lines down; that must
            // happen before sjToVM runs for the first order kind, which reads the contents through
            // CheckThis.
            this.@this = new FSharpRef<OrderPanelVM>(null);
            this.ticket = ticket;
            this.sideOpt = sideOpt;
            this.SelectedCommodity = cmdy;
            this.cashM = cashM;
            this.@this.contents = this;
            this.postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<OrderPanelVM, ViewMessage>(this, vMsg));
            // F# None is null here, so both an absent argument and Some(None) leave
            // MarginAccountOpt as None; only Some(Some(account, term)) presets a repayment
            // account, which restartReq then sends as AccountType and MarginTradeType.
            this.MarginAccountOpt = hensaiOpt == null ? null : hensaiOpt.Value;
            this.PositionIdPairs = posIds == null ? null : posIds.Value;
            // Either level being None falls back to OPNone, so OrdPriceCalc is never null.
            this.OrdPriceCalc = ordPrice == null || ordPrice.Value == null ? OrdPrice.OPNone : ordPrice.Value;
            this.PanelParams = OPanelUtil.comToOPanelVMPrm(cmdy);
            // Watches for a lapsed login and closes the panel through postVMsg; the returned
            // disposable is released in Dispose.
            this.logD = OrderUtil.closeOnUnAuth("OrderPanel", this.postVMsg);
            this._setMgr = MELSALIN.Services.resolve<Setting.ISettingMgr>();
            // Starts true so the panel stays covered until setUpFromInfo has loaded order info and
            // sets it to false; an exchange change sets it true again.
            this._overWrapSub = new Subject<bool>(true);
            this._sideOptSub = new Subject<FSharpOption<Side>>(sideOpt);
            this._titleSub = new Subject<string>("");
            // Only a Some side rewrites the title; None leaves the previous title, which is "" at
            // first.
            CommonExtensions.AddToObservable<FSharpOption<Side>>(this._sideOptSub.AsObservable(), FuncConvert.FromAction<FSharpOption<Side>>(so => { if (so != null) this._titleSub.Value = OrderUtil.oPanelTitle(cmdy, so.Value, cashM, false); }));
            // A separate mutable copy of the ticket: setUpFromInfo replaces its exchange, and
            // restartReq, reqSA, the board input and the position-list alert all read this copy.
            this._ticketRef = new FSharpRef<Ticket>(ticket);
            this._oInfoOpt = null;
            this._pInfoOpt = null;
            this._reqDOpt = null;
            this._setDOpt = null;
            // One-time latch for convSAF, which fills the regular cash form's price with the
            // latest price only while this is false.
            this._isSetPrice = false;
            this._orderingSub = new Subject<bool>(false);
            this._notCashSymSub = new Subject<bool>(true);
            this._avCapInfos = new Items.ObservableItems<KVOwner>();
            this._limitSub = new Subject<string>("");
            this._ttRateOptSub = new Subject<FSharpOption<decimal>>(null);
            this._lastPriceOptSub = new Subject<FSharpOption<decimal>>(null);
            // The trigger-price source label defaults to the first entry of OPanelUtil.trgPriceTs.
            this._trgSrcS = OPanelUtil.trgPriceTs.Head.Item1;
            this._sInfoVM = new SymbolInfoExVM(false, SymbolInfoLayout.SILB);
            // Another exchange drops the loaded info, so the next reply sets the panel up again.
            this._sInfoVM.Subscribe(FuncConvert.FromAction<Unit>(_ => { this._oInfoOpt = null; this._overWrapSub.Value = true; this.restartReq(); }), this._ticketRef, this.postVMsg);
            // Margin terms, account types and the positions filtered by them.
            this._mrgnTTSetV = OrderUtil.useMultiGenMrgnTT ? MrgnTTSetV.NewMultiGenMrgnTTSetV(new MultiGenMrgnTTSet(this.postVMsg)) : MrgnTTSetV.NewUniGenMrgnTTSetV(new MrgnTTSet(this.postVMsg));
            // The picker button is derived from whichever margin-term set variant was chosen on
            // the line above.
            this._mrgnTTPickBtnVM = OrderUtil.toMrgnTTPickBtn(this._mrgnTTSetV);
            MrgnTTSetV mrgnTTSetV = this._mrgnTTSetV;
            // The variant is copied to a local so both button lambdas capture it;
            // ifUniGenPRILENORSet hands them a MrgnTTSet, so the 制度/一般 buttons write
            // _seidoIppanSub of the single-generation set.
            this._seidoBtn = new OPTBtnVM(new Subject<string>(OrderUtil.seidoIppanS(SeidoIppan.Seido)), FuncConvert.FromAction<Unit>(_ => OrderUtil.ifUniGenPRILENORSet(mrgnTTSetV, FuncConvert.FromAction<MrgnTTSet>(set => set._seidoIppanSub.Value = SeidoIppan.Seido))));
            this._ippanBtn = new OPTBtnVM(new Subject<string>(OrderUtil.seidoIppanS(SeidoIppan.Ippan)), FuncConvert.FromAction<Unit>(_ => OrderUtil.ifUniGenPRILENORSet(mrgnTTSetV, FuncConvert.FromAction<MrgnTTSet>(set => set._seidoIppanSub.Value = SeidoIppan.Ippan))));
            // Returns the account-type pair subject bound to the setting manager plus the
            // subscription behind it; the subscription is kept in accTsDisp and released in
            // Dispose.
            Tuple<Subject<Tuple<AccountType, AccountType>>, IDisposable> accTs = OrderUtil.setMgrToAccTsSub(this._setMgr);
            this._accTsSub = accTs.Item1;
            this.accTsDisp = accTs.Item2;
            Tuple<Subject<Tuple<MarginTerm, MarginTerm>>, IDisposable> mrgnTTs = OrderUtil.toMrgnTTsSub(this._mrgnTTSetV);
            this.prilenorSubDisp = mrgnTTs.Item2;
            // PosSumSet gets the commodity together with the account-type pair and margin-term
            // pair subjects, which it can follow to filter positions.
            this._posSumSet = new PosSumSet(cmdy, this._accTsSub, mrgnTTs.Item1);
            this._accTTitleSub = new Subject<string>("");
            // Each Some user setting rebuilds the account-type title; None leaves it unchanged.
            this._userSettingD = CommonExtensions.SubscribeToObservable<FSharpOption<Setting.UserSetting>>(this._setMgr.UserSettingOptOb, FuncConvert.FromAction<FSharpOption<Setting.UserSetting>>(uOpt => { if (uOpt != null) this._accTTitleSub.Value = OrderUtil.uToAccTS(cmdy, uOpt.Value); }));
            this._numNBox = new NumBoxVM(this.postVMsg);
            // Order kinds: the first row's buttons, then the second row's, all on one choice
            // starting at the first kind of the first row.
            Tuple<string, OrderKind>[][] sjRows = this.PanelParams.sjRows;
            // PanelParams.sjRows must have a first row with at least one kind, or this indexing
            // throws; that kind is the initial choice here and the one clearVal returns to.
            OrderKind firstSJ = sjRows[0][0].Item2;
            Tuple<string, OrderKind>[] allSJs = sjRows.SelectMany(r => r).ToArray();
            // A single choice spans every kind of every row, so picking a second-row button
            // deselects a first-row one and the reverse.
            Tuple<Subject<OrderKind>, FSharpList<OPTBtnVM>> sj = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(allSJs.Select(t => Tuple.Create(ChoiceSType.NewS(t.Item1), t.Item2)).ToArray())), firstSJ);
            this._sjSub = sj.Item1;
            // The flat button list is split back by the first row's length; with three kinds in
            // the first row and two in the second, Take(3) gives the first row's buttons and
            // Skip(3) the remaining two.
            this._sjBtnVMs = ListModule.Take(sjRows[0].Length, sj.Item2);
            this._sndSJBtnVMs = ListModule.Skip(sjRows[0].Length, sj.Item2);
            this._showSndSJBtnsSub = new Subject<bool>(false);
            this._curSndSJ = firstSJ;
            // NISA ordering is off at first and its toggle enabled; visibility comes from
            // OrdAsNISAVisible.
            this._ordAsNISASub = new Subject<bool>(false);
            this._ordAsNISAEnableSub = new Subject<bool>(true);
            // The board-input button of a form opens the order board of this symbol; a tapped
            // row's price goes back to the form.
            this.toBICmdF = FuncConvert.FromFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>>(rowPriceF =>
                OPanelUtil.toBoardInpF<Unit, Unit>(FuncConvert.FromFunc<Unit, Tuple<string, string, int, Tuple<decimal, decimal>, string>>(_ => this.biInfoF()), FuncConvert.FromFunc<Unit, Ticket>(_ => this._ticketRef.contents), this.postVMsg, rowPriceF));
            // Expiry: 当日, 今週中, 期間指定 (a day picked from the symbol's list) and, where the
            // pattern has it, a trigger time.
            this._todayEDay = 0;
            this._thisWeekEDay = 0;
            this._otherEDay = 0;
            this._otherEDaySSub = new Subject<string>("");
            this._otherEDayPairs = new Tuple<string, int>[0];
            this._timeTrgHHMM = 0;
            this._initTimeTrgHHMM = 0;
            this._timeTrgSSub = new Subject<string>("");
            // Whether the trigger-time button is enabled depends only on the panel's expiry
            // pattern.
            this._timeTrgBtnEnableSub = new Subject<bool>(this.PanelParams.dayPattern.IsEDPOrTimeTrg);
            // The four choices are listed in the order the indexes below rely on: 0 当日, 1 今週中, 2
            // 期間指定, 3 trigger time; the last label follows _timeTrgSSub so it shows the current
            // trigger time.
            Tuple<Subject<EDayType>, FSharpList<OPTBtnVM>> eDay = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("当日"), EDayType.EDTToday),
                Tuple.Create(ChoiceSType.NewS("今週中"), EDayType.EDTThisWeek),
                Tuple.Create(ChoiceSType.NewS("期間指定"), EDayType.EDTOther),
                Tuple.Create(ChoiceSType.NewSub(this._timeTrgSSub), EDayType.EDTTimeTrg) })), EDayType.EDTToday);
            this._eDayTSub = eDay.Item1;
            this._toujituBtnVM = eDay.Item2[0];
            this._konsyuutyuuBtnVM = eDay.Item2[1];
            this._kikansiteiBtnVM = eDay.Item2[2];
            this._timeTrgBtnVM = eDay.Item2[3];
            // Choosing 期間指定 opens a picker over the server's expiry days, starting from the
            // current _otherEDay; the picked pair goes through setOtherEDay. With an empty list no
            // picker opens and the 期間指定 value stays as it was.
            CommonExtensions.AddToObservable<EDayType>(this._eDayTSub.AsObservable(), FuncConvert.FromAction<EDayType>(t =>
            {
                if (t.IsEDTOther && this._otherEDayPairs.Length > 0)
                    FSharpAsync.StartImmediate(ModelCommonUtil.doPick<int, FSharpFunc<object, object>>(this._otherEDay, FuncConvert.FromAction<Tuple<string, int>>(p => this.setOtherEDay(p.Item1, p.Item2)), ListModule.OfArray(this._otherEDayPairs), FuncConvert.FromFunc<object, object>(x => x), FuncConvert.FromAction<PickSet>(ps => this.postVMsg.Invoke(ViewMessage.NewVMSelect(ps)))), null);
            }));
            // U-turn: off until turned on, and only while the order kind allows it.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> uTurnProp = this.toProp<bool>(false, "UTurn");
            this.uTurn = uTurnProp.Item1;
            this.setUTurn = uTurnProp.Item2;
            // U-turn is disabled until setUTurnEnable finds the side, order kind and expiry allow
            // it.
            this._uTurnEnableSub = new Subject<bool>(false);
            this._obFXTuujouPT = false;
            this._obFXGyakusasiPT = false;
            this._torvatraGenTuujou = false;
            this._torvatraGenGyakusasi = false;
            // UTurnVM follows the same side subject as the forms; setVMPrm later gives it the
            // price-box setup and price unit.
            this._uTurnVM = new UTurnVM(cmdy, this._sideOptSub, this.postVMsg);
            // The order kind's form is built (or taken from the cache) whenever the kind changes.
            this._sjToVMMap = MapModule.Empty<OrderKind, ISettableVM>();
            // The first form is built here while _oInfoOpt is still None, so it gets no price-box
            // setup now; setUpFromInfo applies it later through setVMPrm.
            this._sjVMSub = new Subject<ISettableVM>(this.sjToVM(firstSJ));
            // The form is swapped before setUTurnEnable runs, because setUTurnEnable decides from
            // _sjVMSub's current form.
            CommonExtensions.AddToObservable<OrderKind>(this._sjSub.AsObservable(), FuncConvert.FromAction<OrderKind>(k => { this._sjVMSub.Value = this.sjToVM(k); this.setUTurnEnable(); }));
            CommonExtensions.AddToObservable<FSharpOption<Side>>(this._sideOptSub.AsObservable(), FuncConvert.FromAction<FSharpOption<Side>>(_ => this.setUTurnEnable()));
            CommonExtensions.AddToObservable<EDayType>(this._eDayTSub.AsObservable(), FuncConvert.FromAction<EDayType>(_ => this.setUTurnEnable()));
            this._showKaigaiKabuDisclaimerCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => { }));
            // Starts from the saved omit-confirmation setting; bindOmitConfSetting ties this
            // subject to the setting manager, and the disposable is released in Dispose.
            this._omitConfirmSub = new Subject<bool>(this._setMgr.UserSetting.OmitConfirm);
            this.omitSettingDisp = OrderUtil.bindOmitConfSetting(this._omitConfirmSub, this._setMgr);
            this.mrginTTSettingDisp = OrderUtil.bindMrgnTTSetting(this._mrgnTTSetV, this._setMgr);
            // The order button's title follows the omit-confirmation flag, switching between the
            // two labels given.
            this._btnTitleSub = OrderUtil.toBtnTitleSub("注文", "確認画面へ", this._omitConfirmSub.AsObservable()).Item1;
            // The order command runs doOrder when canOrder allows it; the second item is invoked
            // wherever canOrder's inputs change, namely the ordering flag here and the loaded info
            // in setUpFromInfo.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> orderCmd = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => this.canOrder()), FuncConvert.FromAction<object>(_ => this.doOrder()));
            this._orderCmd = orderCmd.Item1;
            this._orderCanE = orderCmd.Item2;
            CommonExtensions.AddToObservable<bool>(this._orderingSub.AsObservable(), FuncConvert.FromAction<bool>(_ => this._orderCanE.Invoke(null)));
            this._pullRefreshingSub = new Subject<bool>(false);
            this._refreshCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => this.restartReq()));
            // Pull-to-refresh raises the refreshing flag and then restarts the request, while the
            // plain refresh command only restarts it.
            this._pullRefreshCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => { this._pullRefreshingSub.Value = true; this.restartReq(); }));
            this._settingCmd = VmUtil.toEverCmd(FuncConvert.FromAction<object>(_ => this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(new SettingUtil.SettingVM()))));
            // Set last, so any public member touched before the constructor finishes fails through
            // FailInit.
            this.InitState = 1;
        }

        /// <summary>
        /// The first reply's set-up from the symbol's order info: ticket exchange, header, quantity
        /// box, price limits, expiry days and trigger time, margin terms for margin trading, and
        /// the price boxes of the forms made so far (once a side is known).
        /// </summary>
        internal void setUpFromInfo(OPanelInfo oInfo)
        {
            // Each reply handed in replaces the panel's set-up; the ticket keeps its security type
            // and code but takes the exchange the server reports for the symbol.
            SymbolInfo si = oInfo.info.symbolInfo;
            Ticket t = this._ticketRef.contents;
            this._ticketRef.contents = new Ticket(t.securityType, t.ticketCode, si.exchangeKind);
            this._sInfoVM.SetEx(Tuple.Create(si.exchangeLabel, si.exchangeKind), oInfo.exInfos);
            this._sInfoVM.UpdSInfo(true, true, si);
            // Forms built with _notCashSymSub get the inverse of the reply's cashSym flag.
            this._notCashSymSub.Value = !oInfo.cashSym;
            decimal unitNum = oInfo.info.tradingUnit;
            // The quantity box is configured from the symbol's trading unit, the common maximum
            // and the shared numeric-pad settings; the placeholder on the next line repeats the
            // unit and its name.
            OrderUtil.setNBoxF(FuncConvert.FromFunc<Unit, decimal>(_ => unitNum), unitNum, ModelCommonUtil.normalMaxNum, unitNum, ModelCommonUtil.numNPadInfo.Item1, ModelCommonUtil.numNPadInfo.Item2, ModelCommonUtil.numNPadInfo.Item3, oInfo.info.qtyUnitName, 0, this._numNBox);
            OrderUtil.numPHolder(unitNum, oInfo.info.qtyUnitName, this._numNBox);
            // The limit label shows the reply's lower and upper price limits, formatted to the
            // symbol's order decimals with its price unit.
            this._limitSub.Value = OrderUtil.limitS(si.OrdDecsNum, oInfo.priceLimit.Item1, oInfo.priceLimit.Item2, oInfo.info.priceUnitName);
            // Expiry days as the server lists them: today's first, this week's the last one
            // flagged, all of them for 期間指定.
            Tuple<string, int, bool>[] expDays = oInfo.expDays;
            this._otherEDayPairs = expDays.Select(e => Tuple.Create(e.Item1, e.Item2)).ToArray();
            // Example: three entries with values 11, 12, 13 flagged false, true, true give today
            // 11 and this week 13, the last flagged one; with no flagged entry this week falls
            // back to today, and an empty list leaves both at 0.
            this._todayEDay = expDays.Length > 0 ? expDays[0].Item2 : 0;
            Tuple<string, int, bool> week = expDays.LastOrDefault(e => e.Item3);
            this._thisWeekEDay = week != null ? week.Item2 : this._todayEDay;
            // 期間指定 defaults to the first listed day; with an empty list it keeps its previous
            // value and the picker will not open.
            if (this._otherEDayPairs.Length > 0)
                this.setOtherEDay(this._otherEDayPairs[0].Item1, this._otherEDayPairs[0].Item2);
            // The server's initial trigger time is kept apart from the current one so it can be
            // restored, and is also shown at once.
            this._initTimeTrgHHMM = oInfo.timeTrgInitHHMM;
            this.setTimeTrg(oInfo.timeTrgInitHHMM);
            // Margin terms and account types are set only for margin trading; they are taken from
            // the reply, with the preset repayment account MarginAccountOpt passed along.
            if (this.SelectedCommodity == Commodity.Sinyou)
                OrderUtil.setMrgnTTFromInfo<AccountType>(this._mrgnTTSetV, oInfo.mrgn.Item1, oInfo.mrgn.Item2, oInfo.mrgn.Item3, oInfo.mrgn.Item4, oInfo.sellMrgnTTs, oInfo.buyMrgnTTs, this.MarginAccountOpt, this._reqDOpt, this.postVMsg);
            // From here on canOrder and asPolling return true, forms built later by sjToVM get
            // their price boxes at once, and biInfoF stops throwing.
            this._oInfoOpt = FSharpOption<OPanelInfo>.Some(oInfo);
            // Forms already in the cache and the U-turn view get price boxes only when a side is
            // known; a reply that arrives with no side skips this.
            if (this._sideOptSub.Value != null)
                this.setVMPrm<Side>(oInfo, this._sideOptSub.Value.Value);
            // The overlay is removed and the order command re-evaluated only after everything
            // above has been set.
            this._overWrapSub.Value = false;
            this._orderCanE.Invoke(null);
        }

        #region 初期化 (Set Once)
        /// <summary>
        /// activate
        /// </summary>
        public override void OnActivate()
        {
            // Activation only restarts the request; the guard makes activation of a half-built
            // panel fail.
            if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            this.activate();
        }

        /// <summary>
        /// deactivate
        /// </summary>
        public override void OnDeactivate()
        {
            if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            this.deactivate();
        }

        /// <summary>
        /// serialize for BtnSeq
        /// </summary>
        /// <returns></returns>
        public FSharpOption<T> Serialize<T>()
        {
            // Returns the value of ToSerialized.
            if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            return this.ToSerialized<T>();
        }

        /// <summary>
        /// Releases every subscription made in the constructor that returned a disposable, plus the
        /// symbol-info view.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
            this.prilenorSubDisp.Dispose();
            this.accTsDisp.Dispose();
            this.omitSettingDisp.Dispose();
            this.mrginTTSettingDisp.Dispose();
            this.logD.Dispose();
            this._userSettingD.Dispose();
            ((System.IDisposable)this._sInfoVM).Dispose();
        }
        #endregion

        #region 内部変数 (Set Once)
        internal Setting.ISettingMgr _setMgr;
        internal Subject<bool> _overWrapSub;
        internal Subject<FSharpOption<Side>> _sideOptSub;
        internal Subject<string> _titleSub;
        internal FSharpRef<Ticket> _ticketRef;
        /// <summary>
        /// None until setUpFromInfo runs and again after an exchange change; its presence gates
        /// ordering, polling and board input.
        /// </summary>
        internal FSharpOption<OPanelInfo> _oInfoOpt;
        internal FSharpOption<SymbolInfoPrice> _pInfoOpt;
        /// <summary>
        /// The running polling request, replaced in restartReq and released in deactivate.
        /// </summary>
        internal FSharpOption<System.IDisposable> _reqDOpt;
        internal bool _isSetPrice;
        internal Subject<bool> _orderingSub;
        internal Subject<bool> _notCashSymSub;
        internal Items.ObservableItems<KVOwner> _avCapInfos;
        internal Subject<string> _limitSub;
        internal Subject<FSharpOption<decimal>> _ttRateOptSub;
        internal Subject<FSharpOption<decimal>> _lastPriceOptSub;
        internal string _trgSrcS;
        internal SymbolInfoExVM _sInfoVM;
        internal MrgnTTSetV _mrgnTTSetV;
        internal OPTBtnVM _mrgnTTPickBtnVM;
        internal OPTBtnVM _seidoBtn;
        internal OPTBtnVM _ippanBtn;
        internal Subject<Tuple<AccountType, AccountType>> _accTsSub;
        internal Subject<string> _accTTitleSub;
        internal IDisposable prilenorSubDisp;
        internal PosSumSet _posSumSet;
        internal NumBoxVM _numNBox;
        internal Subject<bool> _showSndSJBtnsSub;
        internal Subject<OrderKind> _sjSub;
        internal OrderKind _curSndSJ;
        internal FSharpList<OPTBtnVM> _sndSJBtnVMs;
        internal FSharpList<OPTBtnVM> _sjBtnVMs;
        internal Subject<bool> _ordAsNISASub;
        internal Subject<bool> _ordAsNISAEnableSub;
        internal IDisposable _userSettingD;
        internal FSharpFunc<FSharpFunc<RowPrice, Unit>, FSharpFunc<Unit, Unit>> toBICmdF;
        /// <summary>
        /// Immutable F# map replaced on each insert; clearVal and setVMPrm walk every form in it.
        /// </summary>
        internal FSharpMap<OrderKind, ISettableVM> _sjToVMMap;
        internal Subject<ISettableVM> _sjVMSub;
        internal Subject<EDayType> _eDayTSub;
        internal int _todayEDay;
        internal int _thisWeekEDay;
        internal int _otherEDay;
        internal Subject<string> _otherEDaySSub;
        /// <summary>
        /// Server expiry days as label and value pairs, source of both the 期間指定 picker and its
        /// default.
        /// </summary>
        internal Tuple<string, int>[] _otherEDayPairs;
        internal int _timeTrgHHMM;
        internal int _initTimeTrgHHMM;
        internal Subject<string> _timeTrgSSub;
        internal OPTBtnVM _toujituBtnVM;
        internal OPTBtnVM _konsyuutyuuBtnVM;
        internal OPTBtnVM _kikansiteiBtnVM;
        internal OPTBtnVM _timeTrgBtnVM;
        internal Subject<bool> _timeTrgBtnEnableSub;
        #endregion

        #region UTurn関連
        internal FSharpRef<bool> uTurn;
        internal FSharpFunc<bool, Unit> setUTurn;
        internal Subject<bool> _uTurnEnableSub;
        internal bool _obFXTuujouPT;
        internal bool _obFXGyakusasiPT;
        internal bool _torvatraGenTuujou;
        internal bool _torvatraGenGyakusasi;
        internal UTurnVM _uTurnVM;
        #endregion

        #region 外部に公開する変数と、内部用変数 (Last Defined Variable)
        /// <summary>
        /// Account-type title, rewritten from the user setting each time a Some setting arrives.
        /// </summary>
        public Subject<string> AccTSSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _accTTitleSub;
            }
        }
        public ICommand RefreshCmd { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _refreshCmd;
            }
        }
        internal ICommand _refreshCmd;
        public ICommand SettingCmd { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _settingCmd;
            }
        }
        internal ICommand _pullRefreshCmd;
        internal Subject<bool> _pullRefreshingSub;
        internal ICommand _settingCmd;
        internal IDisposable accTsDisp;
        public Subject<bool> PullRefreshingSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _pullRefreshingSub;
            }
        }
        internal IDisposable omitSettingDisp;
        public ICommand PullRefreshCmd { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _pullRefreshCmd;
            }
        }
        internal IDisposable mrginTTSettingDisp;
        public Subject<string> TitleSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _titleSub;
            }
        }
        public Subject<bool> OverWrapSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _overWrapSub;
            }
        }
        public Commodity Commodity { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return SelectedCommodity;
            }
        }
        public SymbolInfoExVM SInfoVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _sInfoVM;
            }
        }
        public Subject<FSharpOption<Side>> SideOptSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _sideOptSub;
            }
        }
        public Items.ObservableItems<KVOwner> AvCapInfos { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _avCapInfos;
            }
        }
        /// <summary>
        /// True only for margin trading (Sinyou); setUpFromInfo sets margin terms only in this case
        /// too.
        /// </summary>
        public bool IsSinyou { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.SelectedCommodity == Commodity.Sinyou;
            }
        }
        public OPTBtnVM SeidoBtn { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _seidoBtn;
            }
        }
        public OPTBtnVM IppanBtn { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _ippanBtn;
            }
        }
        public OPTBtnVM MrgnTTPickBtnVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _mrgnTTPickBtnVM;
            }
        }
        public NumBoxVM NumNBox { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _numNBox;
            }
        }
        public Subject<OrderKind> SJSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _sjSub;
            }
        }
        public Subject<bool> ShowSndSJBtnsSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _showSndSJBtnsSub;
            }
        }
        public FSharpList<OPTBtnVM> SJBtnVMs { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _sjBtnVMs;
            }
        }
        public FSharpList<OPTBtnVM> SndSJBtnVMs { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _sndSJBtnVMs;
            }
        }
        public Subject<bool> OrdAsNISASub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _ordAsNISASub;
            }
        }
        public Subject<bool> OrdAsNISAEnableSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _ordAsNISAEnableSub;
            }
        }
        /// <summary>
        /// Visible only when all of these hold: the account has its NISA flag, the commodity is
        /// Genbutsu, Environment.UseNISA is on, and the constructor's side is Buy; no account
        /// attributes or no side gives false.
        /// </summary>
        public bool OrdAsNISAVisible { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                FSharpOption<AccAttr> accAttrOpt = OrderUtil.accAttrOpt();
                bool isNisaKouza = accAttrOpt != null && accAttrOpt.Value.nisaKouzaFlag;
                if (isNisaKouza && this.SelectedCommodity == Commodity.Genbutsu && Environment.UseNISA)
                {
                    if (this.sideOpt != null)
                    {
                        return this.sideOpt.Value == Side.Buy;
                    }
                    else {return false;}
                }
                else {return false;}
            }
        }
        /// <summary>
        /// Emits the current order kind's form each time the kind changes.
        /// </summary>
        public IObservable<ISettableVM> SJVMOb { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this._sjVMSub.AsObservable();
            }
        }
        /// <summary>
        /// Decided from the constructor's ticket, whose security type never changes in this class.
        /// </summary>
        public bool IsKaigaiKabu { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.ticket.securityType == SecT.US_Kabushiki;
            }
        }
        internal ICommand _showKaigaiKabuDisclaimerCmd;
        public ICommand ShowKaigaiKabuDisclaimerCmd { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _showKaigaiKabuDisclaimerCmd;
            }
        }
        public OPTBtnVM ToujituBtnVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _toujituBtnVM;
            }
        }
        public OPTBtnVM KonsyuutyuuBtnVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _konsyuutyuuBtnVM;
            }
        }
        public OPTBtnVM KikansiteiBtnVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _kikansiteiBtnVM;
            }
        }
        public OPTBtnVM TimeTrgBtnVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _timeTrgBtnVM;
            }
        }
        public Subject<bool> TimeTrgBtnEnableSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _timeTrgBtnEnableSub;
            }
        }
        /// <summary>
        /// Writes go through setUTurn, the setter from toProp, rather than straight into the cell;
        /// setUTurnEnable also forces it false when U-turn is not allowed.
        /// </summary>
        public bool UTurn { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.uTurn.contents;
            }
            set {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                this.setUTurn.Invoke(value);
            }
        }
        public Subject<bool> UTurnEnableSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _uTurnEnableSub;
            }
        }
        public UTurnVM UTurnVM { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _uTurnVM;
            }
        }
        /// <summary>
        /// Visibility comes from the app's panel parameters, independent of whether U-turn is
        /// currently enabled.
        /// </summary>
        public bool UTurnVisible { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return this.PanelParams.useUTurnFlag;
            }
        }
        public Subject<bool> OmitConfirmSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _omitConfirmSub;
            }
        }
        internal Subject<bool> _omitConfirmSub;
        public Subject<string> BtnTitleSub { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _btnTitleSub;
            }
        }
        public ICommand OrderCmd { 
            get {
                if (this.InitState < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return _orderCmd;
            }
        }
        #endregion

        internal Subject<string> _btnTitleSub;
        internal ICommand _orderCmd;
        internal FSharpFunc<Unit, Unit> _orderCanE;

        #region 内部関数 (Last Defined Variable)
        /// <summary>
        /// restart other req
        /// </summary>
        internal void restartReq()
        {
            // The previous request is released first, so each restart leaves only one running.
            disposeOpt(this._reqDOpt);
            Ticket t = this._ticketRef.contents;
            // The polling interval is passed through to startReq together with the polling
            // checker.
            FSharpOption<int> i = ModelCommonUtil.pollingInterval();
            string url = ModelCommonUtil.modReqByCom.Invoke(this.SelectedCommodity, "OrderPanel");
            // PositionIDs is always in the body, as an optional value that stays None unless
            // positions were given at construction.
            JRItem posIds = new JRItem("PositionIDs", JsonRenderUtil.JRVal.NewJROpt(OptionModule.Map<Tuple<string, int>[], JsonRenderUtil.JRVal>(new OrderUtil.ClosePositionsMapper(), this.PositionIdPairs)));
            FSharpList<JRItem> accItems;
            // AccountType and MarginTradeType are sent only for a preset repayment account, as the
            // enums' integer values in strings.
            if (this.MarginAccountOpt != null)
            {
                accItems = FSharpList<JRItem>.Cons(
                    new JRItem("AccountType", JsonRenderUtil.JRVal.NewJRStr(((int)this.MarginAccountOpt.Value.Item1).ToString())),
                    FSharpList<JRItem>.Cons(
                        new JRItem("MarginTradeType", JsonRenderUtil.JRVal.NewJRStr(((int)this.MarginAccountOpt.Value.Item2).ToString())),
                        FSharpList<JRItem>.Empty));
            }
            else
            {
                accItems = FSharpList<JRItem>.Empty;
            }
            // Body order: PositionIDs, the optional account pair, then commodity, symbol,
            // exchange, security type, side and cash/margin; for a new order with no preset
            // account that is PositionIDs followed by the six fixed items. Enums travel as integer
            // strings except SecurityType, which is a JSON int, and Side is optional and taken
            // from the current side subject.
            FSharpList<JRItem> items = ListModule.Append<JRItem>(FSharpList<JRItem>.Cons(posIds, accItems), ListModule.OfArray<JRItem>(new JRItem[]
            {
                new JRItem("Commodity", JsonRenderUtil.JRVal.NewJRStr(((int)this.SelectedCommodity).ToString())),
                new JRItem("Symbol", JsonRenderUtil.JRVal.NewJRStr(t.ticketCode)),
                new JRItem("Exchange", JsonRenderUtil.JRVal.NewJRStr(((int)t.exchangeKind).ToString())),
                new JRItem("SecurityType", JsonRenderUtil.JRVal.NewJRInt((int)t.securityType)),
                new JRItem("Side", JsonRenderUtil.JRVal.NewJROpt(OptionModule.Map<Side, JsonRenderUtil.JRVal>(new OrderPanelHelpers.SideToStringRender(), this._sideOptSub.Value))),
                new JRItem("CashMargin", JsonRenderUtil.JRVal.NewJRStr(((int)this.cashM).ToString()))
            }));
            // The body is rendered once here; JsonProvider hands this same string to every poll.
            string js = JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(items));
            // A POST carrying the ticket as query parameters; IsPollingChecker and JObjHandler
            // hold this panel, and the handle is kept in _reqDOpt for the next restart or
            // deactivate.
            this._reqDOpt = FSharpOption<IDisposable>.Some(RestUtil.startReq(HttpMethod.Post, url, RestUtil.QueryParam.NewQ(""), FSharpOption<FSharpFunc<Unit, string>>.Some(new OrderPanelHelpers.JsonProvider(js)), FSharpOption<RestUtil.QueryParam>.Some(RestUtil.QueryParam.NewQF(new OrderPanelHelpers.TicketRender(t))), new OrderPanelHelpers.IsPollingChecker(this), i, new OrderPanelHelpers.JObjHandler(this), true, new RestUtil.ModeFlags(false, true)));
        }
        internal void activate()
        {
            this.restartReq();
        }
        /// <summary>
        /// Both the polling request and the _setDOpt handle are released and then set to None, so a
        /// later restartReq or deactivate finds nothing left to release.
        /// </summary>
        internal void deactivate()
        {
            disposeOpt(this._reqDOpt);
            disposeOpt(this._setDOpt);
            this._setDOpt = null;
            this._reqDOpt = null;
        }
        /// <summary>
        /// serialize BtnSeq
        /// </summary>
        /// <returns></returns>
        internal FSharpOption<T> ToSerialized<T>()
        {
            return null;
        }
        #endregion


        #region このファイル内で閉包外で使用される変数と、内部用変数 (Last Defined Variable)
        internal OrdPrice OrdPriceCalc;
        internal OrderPanelVMPrm PanelParams;
        internal FSharpOption<Tuple<AccountType, MarginTerm>> MarginAccountOpt;
        internal FSharpOption<Tuple<string, int>[]> PositionIdPairs;
        internal FSharpOption<IDisposable> _setDOpt;
        #endregion

        #region このファイル内で閉包外で使用される関数 (Last Defined Variable)
        /// <summary>
        /// For cash trading a repayment is a sell of holdings, so Genbutsu with Sell is true and
        /// Genbutsu with Buy or no side is false; every other mode counts as repayment only when it
        /// is Hensai.
        /// </summary>
        internal bool isHensai(FSharpOption<Side> sideOpt)
        {
            if (this.cashM == CashMrgn.Genbutsu)
            {
                return sideOpt != null && sideOpt.Value == Side.Sell;
            }
            return this.cashM == CashMrgn.Hensai;
        }
        /// <summary>
        /// Pairs every label and order kind with asSnd, keeping the input order.
        /// </summary>
        internal FSharpList<Tuple<ChoiceSType, FSharpOption<Tuple<TSJ, TSnd>>>> toSSJOpts<TSJ, TSnd>(Tuple<string, TSJ>[] sjs, TSnd asSnd)
        {
            return ListModule.Map<Tuple<string, TSJ>, Tuple<ChoiceSType, FSharpOption<Tuple<TSJ, TSnd>>>>(new OrderPanelHelpers.TupleChoiceMapper<TSJ, TSnd>(asSnd), ListModule.OfArray<Tuple<string, TSJ>>(sjs));
        }
        /// <summary>
        /// Returns name, symbol, order decimals, price limits and tick-size group for the order
        /// board; it throws until order info is loaded.
        /// </summary>
        internal Tuple<string, string, int, Tuple<decimal, decimal>, string> biInfoF()
        {
            FSharpOption<OPanelInfo> oInfoOpt = this._oInfoOpt;
            if (oInfoOpt != null)
            {
                OPanelInfo oInfo = oInfoOpt.Value;
                // The symbol is left blank for the commodities isDerivFXCFD matches, and the name
                // is sent on its own.
                return new Tuple<string, string, int, Tuple<decimal, decimal>, string>(oInfo.info.SymbolInfo.Name, !ModelCommonUtil.isDerivFXCFD(this.SelectedCommodity)? oInfo.info.SymbolInfo.Symbol : "", oInfo.info.SymbolInfo.OrdDecsNum, oInfo.priceLimit, oInfo.info.TickSizeGroup);
            }
            else {throw new System.Exception("_oInfoOpt is None");}
        }
        /// <summary>
        /// Builds two initializers that share the tick-size group: one for price boxes, starting
        /// from InitPriceProvider, and one for unit-price boxes, starting from OPanelPriceProvider.
        /// </summary>
        internal Tuple<FSharpFunc<TBox1, Unit>, FSharpFunc<TBox2, Unit>> toSetNBoxF<TSide, TBox1, TBox2>(OPanelInfo oInfo, TSide side) where TBox1 : NumBoxVM where TBox2 : NumBoxVM
        {
            string s = oInfo.info.TickSizeGroup;
            FSharpFunc<Unit, decimal> liF = new OrderPanelHelpers.InitPriceProvider(this, oInfo);
            int dgt = oInfo.info.SymbolInfo.OrdDecsNum;
            string upp = oInfo.info.PriceUnitName;
            int dgt_1 = oInfo.info.SymbolInfo.OrdDecsNum;
            FSharpFunc<TBox1, Unit> setF = new OrderPanelHelpers.PriceNBoxInitializer<TBox1>(s, liF, dgt, upp, dgt_1);
            // Reassigning liF does not affect setF, which already holds the first provider; only
            // setF_1 gets the second.
            liF = new OrderPanelHelpers.OPanelPriceProvider(this, oInfo);
            string unitUpp = oInfo.info.PriceUnitName;
            int unitDgt = oInfo.info.SymbolInfo.OrdDecsNum;
            FSharpFunc<TBox2, Unit> setF_1 = new OrderPanelHelpers.UnitPriceNBoxInitializer<TBox2>(s, liF, unitUpp, unitDgt);
            return new Tuple<FSharpFunc<TBox1, Unit>, FSharpFunc<TBox2, Unit>>(setF, setF_1);
        }
        /// <summary>
        /// Bundles the two initializers into the SetVMPrm that setSJVMPrm, sjToVM and UTurnVM.SetVM
        /// apply.
        /// </summary>
        internal SetVMPrm CreateSetVMPrm<TSide>(OPanelInfo oInfo, TSide side)
        {
            Tuple<FSharpFunc<NumBoxVM, Unit>, FSharpFunc<NumBoxVM, Unit>> setFs = this.toSetNBoxF<TSide, NumBoxVM, NumBoxVM>(oInfo, side);
            return new SetVMPrm(setFs.Item1, setFs.Item2);
        }
        /// <summary>
        /// Applies the parameters to each form in the sequence through SetVMPrmApplier.
        /// </summary>
        internal void setSJVMPrm(SetVMPrm vmPrm, System.Collections.Generic.IEnumerable<ISettableVM> vms)
        {
            SeqModule.Iterate<ISettableVM>(new OrderPanelHelpers.SetVMPrmApplier(vmPrm), vms);
        }
        /// <summary>
        /// 注文種別に対応するVMを返す。作成済みのものは再利用する
        /// </summary>
        /// <param name="sj"></param>
        /// <returns></returns>
        internal ISettableVM sjToVM(OrderKind sj)
        {
            // A cached form is returned as is, with its entered values and earlier price setup.
            FSharpOption<ISettableVM> cachedVM = MapModule.TryFind<OrderKind, ISettableVM>(sj, this._sjToVMMap);
            if (cachedVM != null)
            {
                return cachedVM.Value;
            }
            else
            {
                // A new form shares the panel's subjects for cash flag, limit label, rates, last
                // price, quantity and side, so they update it without further wiring.
                ISettableVM vm = OrderPanelUtil2.sjToVM(sj, new OrderPanelUtil2.VMCreateParams(this._notCashSymSub, this._limitSub, this.ticket.securityType == SecT.US_Kabushiki, this._ttRateOptSub, this._lastPriceOptSub, this._numNBox.NumOptSub, this._sideOptSub, this.toBICmdF, this._trgSrcS, LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderPanelVM>(this.@this.contents), this.postVMsg));
                FSharpOption<OPanelInfo> oInfoOpt = this._oInfoOpt;
                FSharpOption<Side> curSideOpt = this._sideOptSub.Value;
                // Price boxes are set up only when both order info and a side are known; otherwise
                // setVMPrm does it later for every cached form.
                if (oInfoOpt != null && curSideOpt != null)
                {
                    FSharpFunc<SetVMPrm, FSharpList<ISettableVM>>.InvokeFast<Unit>(new OrderPanelHelpers.SetSJVMPrmFactory(this), this.CreateSetVMPrm<Side>(oInfoOpt.Value, curSideOpt.Value), FSharpList<ISettableVM>.Cons(vm, FSharpList<ISettableVM>.Empty));
                }
                // The form is cached even without price setup, so setVMPrm can still reach it.
                this._sjToVMMap = MapModule.Add<OrderKind, ISettableVM>(sj, vm, this._sjToVMMap);
                return vm;
            }
        }
        /// <summary>
        /// Keeps the value for the order and shows the label on the 期間指定 button.
        /// </summary>
        internal void setOtherEDay(string n, int v)
        {
            this._otherEDay = v;
            this._otherEDaySSub.Value = n;
        }
        /// <summary>
        /// Stores the trigger time as an HHMM integer and shows it through hhmmToS on the
        /// trigger-time button.
        /// </summary>
        internal void setTimeTrg(int v)
        {
            this._timeTrgHHMM = v;
            this._timeTrgSSub.Value = ModelCommonUtil.hhmmToS(v);
        }
        internal void setUTurnEnable()
        {
            bool canUTurn;
            // Repayment orders never allow U-turn, whatever the form.
            if (this.isHensai(this._sideOptSub.Value))
            {
                canUTurn = false;
            }
            else
            {
                ISettableVM sjVM = this._sjVMSub.Value;
                FxRegularViewModel tuuV = sjVM as FxRegularViewModel;
                FXGyakusasiVM gyakV = sjVM as FXGyakusasiVM;
                bool canUTurnBySJ;
                // Both stock and derivative forms of the kind checked here rule U-turn out.
                if (sjVM is GenWSasiVM || sjVM is DerivWSasiVM)
                {
                    canUTurnBySJ = false;
                }
                else if (tuuV != null)
                {
                    // For the FX regular form, its first price-type choice allows U-turn unless
                    // the expiry is the trigger time, and the other choice always allows it.
                    if (tuuV._ptSub.Value.IsChoice1Of2)
                    {
                        canUTurnBySJ = !Operators.op_Equality<EDayType>(this._eDayTSub.Value, EDayType.EDTTimeTrg);
                    }
                    else
                    {
                        canUTurnBySJ = true;
                    }
                }
                else if (gyakV != null)
                {
                    // The FX stop form allows U-turn only while its price-type choice is the
                    // second one, Nari.
                    canUTurnBySJ = Operators.op_Equality<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>(gyakV.PTChoice, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance));
                }
                else if (sjVM is FXWSasiVM || sjVM is FXTrailVM)
                {
                    canUTurnBySJ = false;
                }
                else
                {
                    // Any form not matched above allows U-turn by order kind.
                    canUTurnBySJ = true;
                }
                // Under the TORVATRA panel an extra restriction is applied on top of the
                // order-kind rule. Cash regular orders must be neither Nari nor Hunari, and cash
                // stop orders must not be Nari. The result is the AND of both rules.
                if (Environment._asTORVATRAOrderPanel)
                {
                    bool ok;
                    GenTuujouVM gts = sjVM as GenTuujouVM;
                    GenGyakusasiVM ggs = sjVM as GenGyakusasiVM;
                    if (gts != null)
                    {
                        bool isNariOrHunari;
                        if (Operators.op_Equality<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>(gts.Choice, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance)))
                        {
                            isNariOrHunari = true;
                        }
                        else
                        {
                            isNariOrHunari = Operators.op_Equality<FSharpChoice<OrderType, OrderType, OrderType, OrderType>>(gts.OrdTChoice, FSharpChoice<OrderType, OrderType, OrderType, OrderType>.NewChoice4Of4(OrderType.Hunari));
                        }
                        ok = !isNariOrHunari;
                    }
                    else if (ggs != null)
                    {
                        ok = !Operators.op_Equality<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>(ggs.PTChoice, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance));
                    }
                    else
                    {
                        ok = true;
                    }
                    canUTurn = canUTurnBySJ? ok : false;
                }
                else
                {
                    canUTurn = canUTurnBySJ;
                }
            }
            // Losing the permission also switches U-turn off, so no disabled U-turn stays on;
            // gaining it does not switch U-turn on. Example: the FX regular form on its first
            // choice with trigger-time expiry gives false, so UTurn becomes false and the toggle
            // is disabled.
            if (!canUTurn)
            {
                this.setUTurn.Invoke(false);
            }
            this._uTurnEnableSub.Value = canUTurn;
        }
        /// <summary>
        /// For a repayment the quantity is kept; every cached form and the U-turn view are cleared
        /// either way.
        /// </summary>
        internal void clearVal(bool isHensai)
        {
            if (!isHensai)
            {
                this._numNBox.NumOpt = null;
            }
            FSharpMap<OrderKind, ISettableVM> _sjToVMMap2 = this._sjToVMMap;
            SeqModule.Iterate<System.Collections.Generic.KeyValuePair<OrderKind, ISettableVM>>(new OrderPanelHelpers.ClearSJVMAction(), _sjToVMMap2);
            this._uTurnVM.Clear();
            this.setUTurn.Invoke(false);
            // Setting the first kind fires the _sjSub subscriber, which swaps the form back and
            // reruns setUTurnEnable.
            this._sjSub.Value = this.PanelParams.sjRows[0][0].Item2;
            this._showSndSJBtnsSub.Value = false;
        }
        internal void afterOrd()
        {
            // Passing false means the quantity is cleared too after an order.
            this.clearVal(false);
        }
        internal Check<int> eDayChk()
        {
            // Wraps the expiry check of EDayCheck, which holds this panel, as a Check on an int.
            return Check<int>.NewCheck(new OrderPanelHelpers.EDayCheck(this));
        }
        /// <summary>
        /// orderAsync本体
        /// </summary>
        internal void doOrder()
        {
            // Delay keeps the order flow from running until StartImmediate, which starts it on the
            // calling thread.
            FSharpAsync<Unit> orderAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderPanelHelpers.OrderingAsync(this));
            FSharpAsync.StartImmediate(orderAsync, null);
        }
        internal bool canOrder()
        {
            // Ordering needs loaded order info and no order already in flight; _orderingSub
            // changes re-evaluate the command through its subscription.
            if (this._oInfoOpt != null)
            {
                return !this._orderingSub.Value;
            }
            else
            {
                return false;
            }
        }

        internal void setVMPrm<TSide>(OPanelInfo oInfo, TSide side)
        {
            // One set of parameters is built for the given side and applied to every form cached
            // so far and to the U-turn view.
            SetVMPrm vmPrm = this.CreateSetVMPrm<TSide>(oInfo, side);
            FSharpMap<OrderKind, ISettableVM> _sjToVMMap2 = this._sjToVMMap;
            this.setSJVMPrm(vmPrm, SeqModule.Map<System.Collections.Generic.KeyValuePair<OrderKind, ISettableVM>, ISettableVM>(new OrderPanelHelpers.KeyValueSJVMSelector(), _sjToVMMap2));
            this._uTurnVM.SetVM(vmPrm);
            this._uTurnVM.SetTitle_PHolder(oInfo.info.PriceUnitName);
        }
        internal bool asPolling()
        {
            // Polls count as polling only after order info has loaded, so replies before that are
            // treated as a first load.
            return this._oInfoOpt != null;
        }

        internal FSharpChoice<string, string, Tuple<AccountType, PosSum[]>> checkPosSum(JToken jObj)
        {
            // Each row contributes leavesQty minus holdQty; for example rows of 100 and 0, and of
            // 50 and 50, sum to 100.
            PosSum[] posSums = JsonParseUtil.parse<PosSum[]>(ModelCommonUtil.posSumsParser("PositionSummary"), jObj);
            decimal sum = 0m;
            for (int i = 0; i < posSums.Length; i++)
            {
                sum = sum + (posSums[i].leavesQty - posSums[i].holdQty);
            }
            // No rows or a zero total gives the no-holdings message, worded for cash trading or
            // for margin positions.
            if (posSums.Length == 0 || sum == 0m)
            {
                string noPosMsg;
                if (this.SelectedCommodity == Commodity.Genbutsu)
                {
                    noPosMsg = "この銘柄の残高はありません。";
                }
                else
                {
                    noPosMsg = "この銘柄の建玉はありません。";
                }
                return FSharpChoice<string, string, Tuple<AccountType, PosSum[]>>.NewChoice2Of3(noPosMsg);
            }
            // The distinct account types of the rows are counted through a set; exactly one gives
            // that account with the rows, and more than one asks the user to choose in the
            // holdings list.
            FSharpList<AccountType> accs = SeqModule.ToList<AccountType>(SetModule.OfArray<AccountType>(Array.ConvertAll(posSums, p => p.accountType)));
            if (accs.Length == 1)
            {
                return FSharpChoice<string, string, Tuple<AccountType, PosSum[]>>.NewChoice3Of3(new Tuple<AccountType, PosSum[]>(accs.Head, posSums));
            }
            return FSharpChoice<string, string, Tuple<AccountType, PosSum[]>>.NewChoice1Of3("保有銘柄で残高を選択してください。");
        }
        internal void setSideFromPosIfNeedBe(PosSum[] ps)
        {
            FSharpOption<Side> curSideOpt = this._sideOptSub.Value;
            // Only repayment with no side takes the side from the positions: one distinct side
            // gives its opposite, so rows that are all Buy make the panel Sell.
            if (this.cashM == CashMrgn.Hensai)
            {
                if (curSideOpt != null)
                {
                    return;
                }
                FSharpList<Side> sides = SeqModule.ToList<Side>(SetModule.OfArray<Side>(Array.ConvertAll(ps, p => p.side)));
                if (sides.Length == 1)
                {
                    this._sideOptSub.Value = FSharpOption<Side>.Some(ModelCommonUtil.oppositeSide(sides.Head));
                    return;
                }
                // Mixed sides stop polling, show the alert and navigate to the position list for
                // this ticket code.
                disposeOpt(this._reqDOpt);
                OrderUtil.alertThenNavToPosList(this.SelectedCommodity, this._ticketRef.contents.ticketCode, "保有銘柄で残高を選択してください。", this.postVMsg);
            }
            else if (curSideOpt == null)
            {
                // Any mode other than repayment must already have a side; a missing one fails with
                // a message that includes cashM.
                PrintfModule.PrintFormatToStringThenFail<FSharpFunc<CashMrgn, Unit>, Unit>(new PrintfFormat<FSharpFunc<CashMrgn, Unit>, Unit, string, Unit, CashMrgn>("sideOpt must be Some.cashM=%A")).Invoke(this.cashM);
            }
        }
        internal void convSAF(JToken jt)
        {
            // Only the first entry of ResultList is read; it is parsed into symbol info, price
            // info and an optional latest price.
            JObject first = (JObject)((JArray)jt["ResultList"]).First;
            Tuple<SymbolInfoSA, SymbolInfoPrice, FSharpOption<decimal>> parsed = JsonParseUtil.parse<Tuple<SymbolInfoSA, SymbolInfoPrice, FSharpOption<decimal>>>(OPanelUtil.initParserSA, first);
            SymbolInfoSA i = parsed.Item1;
            SymbolInfoPrice p = parsed.Item2;
            FSharpOption<decimal> lp = parsed.Item3;
            this._sInfoVM.UpdSInfoSA(true, i);
            Tuple<decimal, decimal> priceLimit = this._oInfoOpt.Value.priceLimit;
            // The limit label is rebuilt from the stored order info, so _oInfoOpt must already be
            // set when this runs.
            this._limitSub.Value = OrderUtil.limitS(this._oInfoOpt.Value.info.SymbolInfo.OrdDecsNum, priceLimit.Item1, priceLimit.Item2, this._oInfoOpt.Value.info.PriceUnitName);
            this._sInfoVM.UpdPrice(p);
            this._pInfoOpt = FSharpOption<SymbolInfoPrice>.Some(p);
            // For US stocks the last price is the current price when present, otherwise the
            // calculated price parsed from the same entry.
            if (this.ticket.securityType == SecT.US_Kabushiki)
            {
                Subject<FSharpOption<decimal>> _lastPriceOptSub2 = this._lastPriceOptSub;
                FSharpOption<decimal> curPriceOpt = p.currentPriceOption;
                if (curPriceOpt != null)
                {
                    _lastPriceOptSub2.Value = FSharpOption<decimal>.Some(curPriceOpt.Value);
                }
                else
                {
                    _lastPriceOptSub2.Value = FSharpOption<decimal>.Some(JsonParseUtil.parse<decimal>(ModelCommonUtil.calcPriceParser, first));
                }
            }
            // The price fill happens once and only if the current form is the regular cash form;
            // with another form the latch stays false and a later reply may fill it.
            if (Environment.setCurPriceForOrd && !this._isSetPrice)
            {
                GenTuujouVM gtVm = this._sjVMSub.Value as GenTuujouVM;
                if (gtVm != null)
                {
                    // The form is switched to its first choice before its price box gets the
                    // latest price, which may be None.
                    gtVm.ChoiceSub.Value = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
                    gtVm.OrdVM.NumBoxVM.NumOpt = lp;
                    this._isSetPrice = true;
                }
            }
        }
        internal void reqSA()
        {
            // The query names the ticket from _ticketRef, so it follows an exchange change, and
            // selects only the listed fields.
            string q = "Symbols=" + this._ticketRef.contents.ToString() + "&_select=" + "Symbol,Exchange,SecurityType,Price,PriceTime,ChangedPrice,ChangedRatio,PriceStatus,PriceCompare,CalculatedPrice," + "ShortSellingFlag,EXDVText";
            // The endpoint is chosen by security type; SAFConverter hands the reply to convSAF,
            // and the second callback does nothing.
            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(this._ticketRef.contents.securityType, "SymbolDetailListAll"), q, new OrderPanelHelpers.SAFConverter(this), new OrderPanelHelpers.NoOpAction());
        }
        internal FSharpAsync<Unit> jObjF(bool asPolling, JToken jObj)
        {
            // Nothing runs until the returned async is started; PollingResponseAsync receives the
            // panel, the polling flag and the reply.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderPanelHelpers.PollingResponseAsync(this, asPolling, jObj));
        }
        #endregion

        #region このファイル内で使用される変数と、内部用変数 (Last Defined Variable)
        /// <summary>
        /// Disposable of the unauthorised-login watcher from the constructor.
        /// </summary>
        internal IDisposable logD;
        /// <summary>
        /// 0 until the end of the constructor sets it to 1; every guard fails below 1.
        /// </summary>
        internal int InitState;
        #endregion
    }
}
