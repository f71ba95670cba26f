/*
 * A view model for a two-way order panel that buys at the ask or sells at the bid for one ticket
 * and commodity. The constructor wires many observable subjects, commands and setting bindings,
 * and keeps the disposables that Dispose later releases. Activation starts a polling request, and
 * deactivation disposes it. Price replies run through procPrice and convSAF, which store the ask
 * and bid and push the display values. setBtnEnable combines the quantity, each side's margin-term
 * enablement, the position sums, the stored prices and the ordering flags into each button's
 * enabled state. toBtnState then turns the enabled state and the ordering flag into the state
 * shown.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using MELSALIN.Model.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    public class Order2WayVM : ViewModelBase, IDisposable
    {
        internal Ticket ticket;
        internal Commodity commodityType;
        /// <summary>
        /// Holds the view model itself so that helper objects built before construction ends can
        /// reach it. It is created empty and filled in the constructor.
        /// </summary>
        internal FSharpRef<Order2WayVM> @this;
        internal FSharpOption<Tuple<AccountType, MarginTerm>> accountMarginOpt;
        internal FSharpEvent<Unit> _layoutEvt;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal Setting.ISettingMgr _setMgr;
        internal CommonUtil.Subject<bool> _overWrapSub;
        internal IKVOwner _kvOwner;
        /// <summary>
        /// Mutable holder of the current ticket. reqSA and restartReq read its contents at call
        /// time rather than the ticket field.
        /// </summary>
        internal FSharpRef<Ticket> _ticketRef;
        /// <summary>
        /// None until the panel's order info has been loaded. asPolling and applyTick both depend
        /// on it being Some.
        /// </summary>
        internal FSharpOption<O2WayInfo> _oInfoOpt;
        internal Tuple<string, ExchangeCode>[] _exInfos;
        internal int _expDay;
        /// <summary>
        /// Handle of the running polling request, or None when no request is running. restartReq
        /// and deactivate dispose it.
        /// </summary>
        internal FSharpOption<IDisposable> _reqDOpt;
        internal Items.ObservableItems<KVOwner> _avCapInfos;
        internal KVOwner _avCInfo0;
        internal KVOwner _avCInfo1;
        internal SymbolInfoExVM _sInfoVM;
        internal CommonUtil.Subject<PosSumDisp> _sellPSumDSub;
        internal CommonUtil.Subject<PosSumDisp> _buyPSumDSub;
        internal PriceS _priceS;
        internal DiffS _diffS;
        internal CommonUtil.Subject<FSharpOption<decimal>> _curPriceOptSub;
        internal CommonUtil.Subject<FSharpOption<Order2WayUtil.PosEvalPrice>> _posEvalPOptSub;
        internal CommonUtil.Subject<string> _priceUnitSSub;
        internal CommonUtil.Subject<string> _qtyUnitSSub;
        internal CommonUtil.Subject<int> _decSub;
        internal CommonUtil.Subject<string> _askSub;
        internal CommonUtil.Subject<string> _bidSub;
        /// <summary>
        /// Last ask parsed by procPrice. The buy button is enabled against this price.
        /// </summary>
        internal FSharpOption<decimal> _buyPriceOpt;
        /// <summary>
        /// Last bid parsed by procPrice. The sell button is enabled against this price.
        /// </summary>
        internal FSharpOption<decimal> _sellPriceOpt;
        internal CommonUtil.Subject<bool> _buyBtnEnableSub;
        internal CommonUtil.Subject<bool> _sellBtnEnableSub;
        internal CommonUtil.Subject<bool> _isBuyingSub;
        internal CommonUtil.Subject<bool> _isSellingSub;
        internal OrderUtil.MrgnTTSetV _mrgnTTSetV;
        internal ModelCommonUtil.OPTBtnVM _mrgnTTPickBtnVM;
        internal IDisposable accTsSubD;
        internal IDisposable prilenorSubDisp;
        internal CommonUtil.Subject<string> _accTTitleSub;
        internal CommonUtil.Subject<CashMrgn> _cMrgnSub;
        internal FSharpList<ModelCommonUtil.OPTBtnVM> _cMrgnBtns;
        internal OrderUtil.PosSumSet _posSumSet;
        internal ModelCommonUtil.NumBoxVM _oNumBox;
        internal CommonUtil.Subject<Order2WayBtnState> _buyBtnStateSub;
        internal CommonUtil.Subject<Order2WayBtnState> _sellBtnStateSub;
        internal string tickPropName;
        internal ModelCommonUtil.NumBoxVM _tickNumBox;
        internal CommonUtil.Subject<bool> _omitConfirmSub;
        internal ICommand _navToOListCmd;
        internal CommonUtil.Subject<bool> _pullRefreshingSub;
        internal IDisposable accTsDisp;
        internal IDisposable omitSettingDisp;
        internal IDisposable mrginTTSettingDisp;
        internal ICommand _refreshCmd;
        internal ICommand _pullRefreshCmd;
        internal ICommand _settingCmd;
        /// <summary>
        /// Counters for the restore timers of each side, both starting at zero.
        /// </summary>
        internal int _isBuyRestoreId;
        internal int _isSellRestoreId;
        internal ICommand _buyCmd;
        internal ICommand _sellCmd;
        internal IDisposable logD;
        internal AppsFlyerVM _AppsFlyerVM;
        /// <summary>
        /// Whether the logged-in user may use the panel, decided once at construction.
        /// </summary>
        internal FSharpRef<bool> _canUse;

        /// <summary>
        /// The 2-way (buy/sell at the quote) panel of ticket for commodityType; accountMarginOpt,
        /// when given, is the account and margin term a repayment is preset to. The panel closes
        /// itself when the login lapses; a change of exchange drops the loaded info so the next
        /// reply sets the panel up again.
        /// </summary>
        public Order2WayVM(Commodity commodityType, Ticket ticket, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>> accountMarginOpt)
        {
            // The reference is created empty first and filled just below, once the other
            // construction fields are set.
            this.@this = new FSharpRef<Order2WayVM>(null);
            this.ticket = ticket;
            this.commodityType = commodityType;
            // Unwraps the outer option: a missing argument and an explicit None both leave no
            // preset account and term.
            this.accountMarginOpt = accountMarginOpt == null ? null : accountMarginOpt.Value;
            this.@this.contents = this;
            _layoutEvt = new FSharpEvent<Unit>();
            postVMsg = new Order2WayHelpers.SendViewMessage(this);
            // Keeps the returned subscription so Dispose can stop the close-on-unauthorised watch.
            logD = OrderUtil.closeOnUnAuth("2WayPanel", postVMsg);
            _setMgr = MELSALIN.Services.resolve<Setting.ISettingMgr>();
            _overWrapSub = new CommonUtil.Subject<bool>(true);
            _kvOwner = new KVOwner();
            _ticketRef = new FSharpRef<Ticket>(ticket);
            _oInfoOpt = null;
            _exInfos = new Tuple<string, ExchangeCode>[0];
            _expDay = 0;
            _reqDOpt = null;
            _avCapInfos = new Items.ObservableItems<KVOwner>();
            _avCInfo0 = new KVOwner();
            _avCInfo1 = new KVOwner();
            _sInfoVM = new SymbolInfoExVM(false, SymbolInfoLayout.SILB);
            // The symbol-info view model gets a callback, the ticket reference and the message
            // sender. A symbol change can therefore reset this panel's order info.
            _sInfoVM.Subscribe(new Order2WayHelpers.ResetOrderInfo { @this = this }, _ticketRef, postVMsg);
            // One empty position summary is shared as the starting value of both sides until real
            // positions arrive.
            PosSumDisp noPos = Order2WayUtil.pSumOptToD("", "", 0, 1m, null, null, 1m, null);
            _sellPSumDSub = new CommonUtil.Subject<PosSumDisp>(noPos);
            _buyPSumDSub = new CommonUtil.Subject<PosSumDisp>(noPos);
            _priceS = new PriceS();
            _diffS = new DiffS();
            _curPriceOptSub = new CommonUtil.Subject<FSharpOption<decimal>>(null);
            _posEvalPOptSub = new CommonUtil.Subject<FSharpOption<Order2WayUtil.PosEvalPrice>>(null);
            _priceUnitSSub = new CommonUtil.Subject<string>("");
            _qtyUnitSSub = new CommonUtil.Subject<string>("");
            _decSub = new CommonUtil.Subject<int>(0);
            // Ask and bid show a dash until the first price reply replaces them.
            _askSub = new CommonUtil.Subject<string>("-");
            _bidSub = new CommonUtil.Subject<string>("-");
            _buyPriceOpt = null;
            _sellPriceOpt = null;
            _buyBtnEnableSub = new CommonUtil.Subject<bool>(false);
            _sellBtnEnableSub = new CommonUtil.Subject<bool>(false);
            _isBuyingSub = new CommonUtil.Subject<bool>(false);
            _isSellingSub = new CommonUtil.Subject<bool>(false);
            // Margin terms: one kind (制度/一般) for both sides, or one term per side when the app
            // says so.
            _mrgnTTSetV = OrderUtil.useMultiGenMrgnTT ? OrderUtil.MrgnTTSetV.NewMultiGenMrgnTTSetV(new OrderUtil.MultiGenMrgnTTSet(postVMsg)) : OrderUtil.MrgnTTSetV.NewUniGenMrgnTTSetV(new OrderUtil.MrgnTTSet(postVMsg));
            _mrgnTTPickBtnVM = OrderUtil.toMrgnTTPickBtn(_mrgnTTSetV);
            // The account-type subject feeds the position summaries. Its disposable is kept for
            // Dispose.
            Tuple<CommonUtil.Subject<Tuple<AccountType, AccountType>>, IDisposable> accTs = OrderUtil.setMgrToAccTsSub(_setMgr);
            accTsSubD = accTs.Item2;
            Tuple<CommonUtil.Subject<Tuple<MarginTerm, MarginTerm>>, IDisposable> mrgnTTs = OrderUtil.toMrgnTTsSub(_mrgnTTSetV);
            prilenorSubDisp = mrgnTTs.Item2;
            _accTTitleSub = new CommonUtil.Subject<string>("");
            // The title changes only when a user setting is present. A None value leaves the last
            // title in place.
            accTsDisp = CommonExtensions.SubscribeToObservable<FSharpOption<Setting.UserSetting>>(_setMgr.UserSettingOptOb, FuncConvert.FromAction<FSharpOption<Setting.UserSetting>>(uOpt => { if (uOpt != null) _accTTitleSub.Value = OrderUtil.uToAccTS(commodityType, uOpt.Value); }));
            // Builds the two cash/margin choice buttons with Sinki selected. SinkiBtn and
            // HensaiBtn read this list by position, so the order of the pair matters.
            Tuple<CommonUtil.Subject<CashMrgn>, FSharpList<ModelCommonUtil.OPTBtnVM>> cMrgn = OPanelUtil.toChoiceBtnVM2<CashMrgn>(OPanelUtil.asNVE<ChoiceSType, CashMrgn>(ListModule.OfArray(new[] { Tuple.Create(ChoiceSType.NewS("新規"), CashMrgn.Sinki), Tuple.Create(ChoiceSType.NewS("返済"), CashMrgn.Hensai) })), CashMrgn.Sinki);
            _cMrgnSub = cMrgn.Item1;
            _cMrgnBtns = cMrgn.Item2;
            // Position summaries are computed from the commodity, the account types and the margin
            // terms. Their changes drive the position display below.
            _posSumSet = new OrderUtil.PosSumSet(commodityType, accTs.Item1, mrgnTTs.Item1);
            _oNumBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // FX and CFD panels label the second box as slippage, and the other commodities label
            // it as tick.
            tickPropName = commodityType == Commodity.Tfx || commodityType == Commodity.CFD ? "スリッページ" : "ティック";
            _tickNumBox = new ModelCommonUtil.NumBoxVM(postVMsg);
            // Each button shows ordering while its side's order runs, else enabled or disabled.
            _buyBtnStateSub = CommonUtil.strongObToSub<Order2WayBtnState>(ObservableModule.Map<Tuple<bool, bool>, Order2WayBtnState>(new Order2WayHelpers.BtnStateFromTupleA { @this = this }, MELSALIN.Common.Observable.combineLatest<bool, bool>(_isBuyingSub.AsObservable(), _buyBtnEnableSub.AsObservable()))).Item1;
            _sellBtnStateSub = CommonUtil.strongObToSub<Order2WayBtnState>(ObservableModule.Map<Tuple<bool, bool>, Order2WayBtnState>(new Order2WayHelpers.BtnStateFromTupleB { @this = this }, MELSALIN.Common.Observable.combineLatest<bool, bool>(_isSellingSub.AsObservable(), _sellBtnEnableSub.AsObservable()))).Item1;
            // Starts from the stored setting, then binds the two so a toggle is written back and a
            // setting change is reflected.
            _omitConfirmSub = new CommonUtil.Subject<bool>(_setMgr.UserSetting.OmitConfirm);
            omitSettingDisp = OrderUtil.bindOmitConfSetting(_omitConfirmSub, _setMgr);
            mrginTTSettingDisp = OrderUtil.bindMrgnTTSetting(_mrgnTTSetV, _setMgr);
            _navToOListCmd = VmUtil.toEverCmd(new Order2WayHelpers.NavToOrderList { @this = this });
            _pullRefreshingSub = new CommonUtil.Subject<bool>(false);
            _refreshCmd = VmUtil.toEverCmd(new Order2WayHelpers.RestartRequest { @this = this });
            _pullRefreshCmd = VmUtil.toEverCmd(new Order2WayHelpers.RefreshAndRestart { @this = this });
            _settingCmd = VmUtil.toEverCmd(new Order2WayHelpers.OpenSettings { @this = this });
            // Restore ids for each side start at zero.
            _isBuyRestoreId = 0;
            _isSellRestoreId = 0;
            _buyCmd = VmUtil.toEverCmd(new Order2WayHelpers.OrderBuy { @this = this });
            _sellCmd = VmUtil.toEverCmd(new Order2WayHelpers.OrderSell { @this = this });
            // The buttons are re-evaluated when the quantity, either side's ordering flag or the
            // cash/margin choice changes, and when positions or their valuation change.
            CommonUtil.Subject<FSharpOption<decimal>> numOptSub = _oNumBox.NumOptSub;
            // Any change of the order quantity re-runs the button enablement.
            CommonExtensions.AddToObservable<FSharpOption<decimal>>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<FSharpOption<decimal>>, FSharpOption<decimal>>(new Order2WayHelpers.SubscribePriceChanged(numOptSub), new Order2WayHelpers.UnsubscribePriceChanged(numOptSub), new Order2WayHelpers.PriceHandlerFactory()), new Order2WayHelpers.SetBtnEnableOnPrice { @this = this });
            CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new Order2WayHelpers.SubscribeFlagChanged(_isBuyingSub), new Order2WayHelpers.UnsubscribeFlagChanged(_isBuyingSub), new Order2WayHelpers.FlagHandlerFactory()), new Order2WayHelpers.SetBtnEnableOnFlag { @this = this });
            CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new Order2WayHelpers.SubscribeAccFlagChanged(_isSellingSub), new Order2WayHelpers.UnsubscribeAccFlagChanged(_isSellingSub), new Order2WayHelpers.AccFlagHandlerFactory()), new Order2WayHelpers.SetBtnEnableOnAccFlag { @this = this });
            CommonExtensions.AddToObservable<CashMrgn>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<CashMrgn>, CashMrgn>(new Order2WayHelpers.SubscribeCashMrgnChanged(_cMrgnSub), new Order2WayHelpers.UnsubscribeCashMrgnChanged(_cMrgnSub), new Order2WayHelpers.CashMrgnHandlerFactory()), new Order2WayHelpers.SetBtnEnableOnCashMrgn { @this = this });
            // Position sums and valuation prices are paired by combineLatest. Neither side updates
            // until both have produced a value.
            CommonExtensions.AddToObservable<Tuple<Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>, FSharpOption<Order2WayUtil.PosEvalPrice>>>(MELSALIN.Common.Observable.combineLatest<Tuple<FSharpOption<PosSum>, FSharpOption<PosSum>>, FSharpOption<Order2WayUtil.PosEvalPrice>>(_posSumSet._posSumOptSub.AsObservable(), _posEvalPOptSub.AsObservable()), new Order2WayHelpers.ApplyPosEvalPrices { @this = this });
            // Duplicate positions cannot be told apart, so the panel alerts and closes.
            CommonExtensions.AddToObservable<Unit>(_posSumSet.ErrEvt, new Order2WayHelpers.ShowOkAlertThenClose { @this = this });
            _AppsFlyerVM = new AppsFlyerVM();
            // A user who is not an account user keeps CanUse false for the life of this panel,
            // even if the login changes later.
            _canUse = new FSharpRef<bool>(MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUser is User.AccUser);
        }

        /// <summary>
        /// Raised by the view model's helpers to ask the view to redo its layout. Handlers attach
        /// to the published F# event.
        /// </summary>
        public event FSharpHandler<Unit> LayoutEvt
        {
            add => _layoutEvt.Publish.AddHandler(value);
            remove => _layoutEvt.Publish.RemoveHandler(value);
        }

        public CommonUtil.Subject<string> AccTSSub => _accTTitleSub;

        public ICommand RefreshCmd => _refreshCmd;

        public ICommand SettingCmd => _settingCmd;

        public CommonUtil.Subject<bool> PullRefreshingSub => _pullRefreshingSub;

        public ICommand PullRefreshCmd => _pullRefreshCmd;

        public CommonUtil.Subject<bool> OverWrapSub => _overWrapSub;

        public string Title => OrderUtil.o2WayTitle(commodityType);

        public IKVOwner KVOwner => _kvOwner;

        public SymbolInfoExVM SInfoVM => _sInfoVM;

        /// <summary>
        /// Margin-trading panels use the Sinyou sub-control layout, and every other commodity uses
        /// the Hasei layout.
        /// </summary>
        public O2WaySubCtrlLayout SubCtrlLayout => commodityType == Commodity.Sinyou ? O2WaySubCtrlLayout.O2SCSinyou : O2WaySubCtrlLayout.O2SCHasei;

        public Items.ObservableItems<KVOwner> AvCapInfos => _avCapInfos;

        public KVOwner AvCapInfo0 => _avCInfo0;

        public KVOwner AvCapInfo1 => _avCInfo1;

        public bool IsSinyou => commodityType == Commodity.Sinyou;

        public Commodity Commodity => commodityType;

        public ModelCommonUtil.OPTBtnVM MrgnTTPickBtnVM => _mrgnTTPickBtnVM;

        public ICommand BuyCmd => _buyCmd;

        public ICommand SellCmd => _sellCmd;

        public ICommand NavToOListCmd => _navToOListCmd;

        public CommonUtil.Subject<string> PriceUnitSSub => _priceUnitSSub;

        public CommonUtil.Subject<string> QtyUnitSSub => _qtyUnitSSub;

        /// <summary>
        /// The first choice button, the Sinki one, as built in the constructor.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM SinkiBtn => _cMrgnBtns.Head;

        /// <summary>
        /// The second choice button, the Hensai one. It depends on the list holding at least two
        /// buttons.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM HensaiBtn => _cMrgnBtns.Tail.Head;

        public CommonUtil.Subject<PosSumDisp> SellPSumDSub => _sellPSumDSub;

        public CommonUtil.Subject<PosSumDisp> BuyPSumDSub => _buyPSumDSub;

        public CommonUtil.Subject<bool> BuyBtnEnableSub => _buyBtnEnableSub;

        public CommonUtil.Subject<bool> SellBtnEnableSub => _sellBtnEnableSub;

        public CommonUtil.Subject<Order2WayBtnState> BuyBtnStateSub => _buyBtnStateSub;

        public CommonUtil.Subject<Order2WayBtnState> SellBtnStateSub => _sellBtnStateSub;

        public ModelCommonUtil.NumBoxVM OrderNumBoxVM => _oNumBox;

        public string TickName => tickPropName;

        public ModelCommonUtil.NumBoxVM TickNumBoxVM => _tickNumBox;

        public CommonUtil.Subject<ModelCommonUtil.AttrStr> PriceSSub => _priceS._priceSSub;

        public CommonUtil.Subject<ModelCommonUtil.AttrStr> ArrowSSub => _priceS._arrowSSub;

        public CommonUtil.Subject<ModelCommonUtil.AttrStr> StatusSSub => _priceS._statusSSub;

        public CommonUtil.Subject<ModelCommonUtil.AttrStr> DiffSSub => _diffS._diffSSub;

        public CommonUtil.Subject<ModelCommonUtil.AttrStr> RatioSSub => _diffS._ratioSSub;

        public CommonUtil.Subject<string> AskSub => _askSub;

        public CommonUtil.Subject<string> BidSub => _bidSub;

        public CommonUtil.Subject<bool> OmitConfirmSub => _omitConfirmSub;

        public AppsFlyerVM AppsFlyerVM => _AppsFlyerVM;

        /// <summary>
        /// Reads the holder's current contents, so a later change to the holder shows here.
        /// </summary>
        public bool CanUse => _canUse.contents;

        /// <summary>
        /// Activating the panel starts or restarts the polling request.
        /// </summary>
        public override void OnActivate()
        {
            activate();
        }

        /// <summary>
        /// Deactivating stops polling but keeps all other subscriptions alive.
        /// </summary>
        public override void OnDeactivate()
        {
            deactivate();
        }

        /// <summary>
        /// Releases the subscriptions and bindings made in the constructor, and then the
        /// symbol-info view model.
        /// </summary>
        void IDisposable.Dispose()
        {
            accTsSubD.Dispose();
            prilenorSubDisp.Dispose();
            accTsDisp.Dispose();
            omitSettingDisp.Dispose();
            mrginTTSettingDisp.Dispose();
            logD.Dispose();
            ((IDisposable)_sInfoVM).Dispose();
        }

        /// <summary>
        /// Sets both button enable flags. With no quantity entered, both are false. Otherwise each
        /// side is enabled when CanEnableOrderButton allows it and that side has no order running.
        /// </summary>
        internal void setBtnEnable()
        {
            var orderNumBoxVM = this._oNumBox.NumOpt;
            if (orderNumBoxVM is FSharpOption<decimal> fNum)
            {
                var num = fNum.Value;
                // Reads the margin-term set's current sell/buy enablement pair. Item1 is sell and
                // Item2 is buy.
                var enableTup = OrderUtil.toSellBuyEnableSub(this._mrgnTTSetV).Value;
                var sellEnable = enableTup.Item1;
                var buyEnable = enableTup.Item2;
                // Reads the current position sums. This code takes Item1 as the buy side and Item2
                // as the sell side.
                var posSums = this._posSumSet._posSumOptSub.Value;
                FSharpOption<PosSum> fBuyPosSum = posSums.Item1;
                FSharpOption<PosSum> sPosSum = posSums.Item2;
                var buyable = Order2WayHelpers.CanEnableOrderButton<decimal>(this, num, Side.Buy, buyEnable, fBuyPosSum, this._buyPriceOpt);
                bool buyEnableF;
                // For example, with a quantity of 100 and an allowed buy that is still running,
                // this gives false. The button stays off until the order finishes.
                if (buyable)
                {
                    buyEnableF = !this._isBuyingSub.Value;
                }
                else
                {
                    buyEnableF = false;
                }
                var buyEnableF2 = buyEnableF;
                this._buyBtnEnableSub.Value = buyEnableF2;
                var sellable = Order2WayHelpers.CanEnableOrderButton<decimal>(this, num, Side.Sell, sellEnable, sPosSum, this._sellPriceOpt);
                var sellEnableSub = this._sellBtnEnableSub;
                bool sEnableF;
                if (sellable)
                {
                    sEnableF = !this._isSellingSub.Value;
                }
                else
                {
                    sEnableF = false;
                }

                sellEnableSub.Value = sEnableF;
            }
            else
            {
                this._buyBtnEnableSub.Value = false;
                this._sellBtnEnableSub.Value = false;
            }
        }

        /// <summary>
        /// The ordering state outranks the enabled flag. For example, (true, false) gives
        /// O2BSOrdering, (false, true) gives O2BSNormal and (false, false) gives O2BSDisable.
        /// </summary>
        internal Order2WayBtnState toBtnState(bool isOrdering, bool isEnabled)
        {
            Order2WayBtnState res;
            if (isOrdering)
            {
                res = Order2WayBtnState.O2BSOrdering;
            }
            else if (isEnabled)
            {
                res = Order2WayBtnState.O2BSNormal;
            }
            else
            {
                res = Order2WayBtnState.O2BSDisable;
            }

            return res;
        }

        /// <summary>
        /// Clears the quantity and presets the tick/slippage box from the user settings.
        /// </summary>
        internal void initialClearVal()
        {
            this._oNumBox.NumOpt = default(FSharpOption<decimal>);
            var commodity = this.commodityType;
            var fxTickOpt = this._setMgr.UserSetting.SlippageFX;
            var cfdTickOpt = this._setMgr.UserSetting.SlippageCFD;
            // FX uses its saved slippage. FX with no saved value falls through to the last branch
            // and gets zero.
            if (commodity == Commodity.Tfx && fxTickOpt != null)
            {
                var num = fxTickOpt.Value;
                this._tickNumBox.NumOpt = FSharpOption<decimal>.Some(Convert.ToDecimal(num));
            }
            else if (commodity == Commodity.CFD)
            {
                if (cfdTickOpt != null)
                {
                    var num2 = cfdTickOpt.Value;
                    this._tickNumBox.NumOpt = FSharpOption<decimal>.Some(Convert.ToDecimal(num2));
                }
                else
                {
                    // CFD with no saved slippage starts at zero.
                    this._tickNumBox.NumOpt = FSharpOption<decimal>.Some(new decimal(0, 0, 0, false, 0));
                }
            }
            else
            {
                this._tickNumBox.NumOpt = FSharpOption<decimal>.Some(new decimal(0, 0, 0, false, 0));
            }
        }

        /// <summary>
        /// Turns a price moved by the given number of ticks into a decimal, using the tick-size
        /// group of the loaded symbol.
        /// </summary>
        internal decimal applyTick(int price, decimal tick)
        {
            if (this._oInfoOpt is FSharpOption<O2WayInfo> fOInfo)
            {
                var oInfo = fOInfo.Value;
                return ModelCommonUtil.priceByTick(false, ModelCommonUtil.tsInfosByGrp(oInfo.symbolInfo.TickSizeGroup), price, tick);
            }

            // Reached when no order info has been loaded yet.
            throw new Exception("osInfoOpt must be Some");
        }

        /// <summary>
        /// True once order info has been loaded, so later replies are handled as polling updates.
        /// </summary>
        internal bool asPolling()
        {
            return this._oInfoOpt != null;
        }

        /// <summary>
        /// Parses the ask and bid from a price object, stores them for setBtnEnable and shows them,
        /// then updates the symbol's OHLC prices.
        /// </summary>
        internal void procPrice(JToken jObj)
        {
            int args;
            switch (this.commodityType)
            {
                // FX and CFD replies are parsed with the FX price parser, and other commodities
                // use the non-FX one.
                case Commodity.Tfx:
                case Commodity.CFD:
                {
                    args = 1;
                    break;
                }

                default:
                {
                    args = 0;
                    break;
                }
            }

            var isFX = args != 0;
            var pOptP = Order2WayUtil.priceParser(isFX);
            var tup = JsonParseUtil.parse(pOptP, jObj);
            var bUpperOpt = tup.Item1;
            var sUpperOpt = tup.Item2;
            this._buyPriceOpt = bUpperOpt;
            this._sellPriceOpt = sUpperOpt;
            // A side with no price shows the dash text chosen by PriceOrDash.
            this._askSub.Value = Order2WayHelpers.PriceOrDash(this, this._buyPriceOpt);
            this._bidSub.Value = Order2WayHelpers.PriceOrDash(this, this._sellPriceOpt);
            var sInfoVM = this._sInfoVM;
            var ohlc = JsonParseUtil.parse(ModelCommonUtil.sInfoOHLCPriceParser, jObj);
            sInfoVM.UpdOHLCPrice(ohlc);
        }

        /// <summary>
        /// Handles a symbol-detail reply. It uses the first entry of ResultList for prices, symbol
        /// info, price and change displays and the key/value store.
        /// </summary>
        internal void convSAF(JToken jt, JToken jObj)
        {
            Order2WayVM order2WayVM = this;

            // Takes the first element of ResultList as the panel's symbol.
            JObject jSymInfo = (JObject) ((JArray) jt["ResultList"]).First;
            order2WayVM.procPrice(jSymInfo);
            var sInfo = JsonParseUtil.parse(ModelCommonUtil.sInfoSAParser, jSymInfo);
            this._sInfoVM.UpdSInfoSA(true, sInfo);
            var price = JsonParseUtil.parse(ModelCommonUtil.sInfoPriceParser, jSymInfo);
            this._sInfoVM.UpdPrice(price);
            this._priceS.update(price.currentPriceOption, price.currentPriceCompareValue, price.currentPriceStatusCode);
            this._diffS.update(price);
            this._curPriceOptSub.Value = price.currentPriceOption;
            // The valuation parser is built from the symbol entry but applied to the outer reply
            // object jObj.
            var pePriceP = Order2WayUtil.posEvalParser(this.commodityType, jSymInfo);
            var pePrice = JsonParseUtil.parse(pePriceP, jObj);
            // Setting a valuation pushes a new pair through the combineLatest in the constructor
            // and refreshes the position display.
            this._posEvalPOptSub.Value = FSharpOption<Order2WayUtil.PosEvalPrice>.Some(pePrice);
            // Flattens the whole symbol entry into keys and values for bindings by name.
            this._kvOwner.SetKV(RestUtil.FlattenJson(false, "", jSymInfo));
        }

        /// <summary>
        /// Requests symbol details for the current ticket, limited to the selected fields.
        /// ConvertSafJson hands the reply, together with jObj, to convSAF.
        /// </summary>
        internal void reqSA(JToken jObj)
        {
            var param = "Symbols=" + this._ticketRef.contents + "&_select=Symbol,Exchange,SecurityType,Price,PriceTime,ChangedPrice,ChangedRatio,HighPrice,LowPrice,Ask,AskVolume,Bid,BidVolume,PriceCompare,CalculatedPrice,ShortSellingFlag,EXDVText";
            // The request name is adjusted for the ticket's security type.
            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(this._ticketRef.contents.securityType, "SymbolDetailListAll"), param, new Order2WayHelpers.ConvertSafJson(this, jObj),
                new Order2WayHelpers.UnitFunction());
        }

        /// <summary>
        /// Wraps the handling of an order-info reply in a delayed async. Nothing runs until the
        /// caller starts it.
        /// </summary>
        internal FSharpAsync<Unit> jObjF(bool asPolling, JToken jObj)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.ProcessInitialOrderInfo(this, asPolling, jObj));
        }

        /// <summary>
        /// Stops any running request before starting a new one, so two polls never run for one
        /// panel.
        /// </summary>
        internal void restartReq()
        {
            CommonUtil.disposeOpt(_reqDOpt);
            // The parameters hold the commodity as its integer value plus the ticket's separator
            // form.
            var param = "Commodity=" + (int) this.commodityType + "&" + OrderUtil.ticketSSep(this._ticketRef.contents);
            var interval = ModelCommonUtil.pollingInterval();
            var reqName = ModelCommonUtil.modReqByCom.Invoke(this.commodityType, "2WayPanel");
            // Starts the request only when a user id is available. Otherwise uIdOrClose is given
            // the message sender, which can close the panel.
            OrderUtil.uIdOrClose(this.postVMsg, new Order2WayHelpers.RequestStart(this, param, interval, reqName));
        }

        internal void activate()
        {
            this.restartReq();
        }

        /// <summary>
        /// Disposes the running request and clears the handle, so a later restart or deactivate
        /// finds nothing left to dispose.
        /// </summary>
        internal void deactivate()
        {
            CommonUtil.disposeOpt(this._reqDOpt);
            this._reqDOpt = default(FSharpOption<IDisposable>);
        }

        /// <summary>
        /// Restarts polling after an order only when confirmation is skipped.
        /// </summary>
        internal void afterOrd()
        {
            if (this._omitConfirmSub.Value)
            {
                this.restartReq();
            }
        }

        /// <summary>
        /// Picks cash or margin for an order. Spot-stock panels always use Genbutsu. In auto mode,
        /// a position with unheld quantity gives Hensai. Otherwise the user's choice is used.
        /// </summary>
        internal CashMrgn pSumOptToCMrgn(FSharpOption<PosSum> psOpt)
        {
            CashMrgn res;
            if (this.commodityType == Commodity.Genbutsu)
            {
                res = CashMrgn.Genbutsu;
            }
            else
            {
                var modeAndPos = new Tuple<O2WayCashMrgnMode, FSharpOption<PosSum>>(Order2WayUtil._cashMrgnMode, psOpt);
                // For example, leavesQty 300 with holdQty 100 leaves 200 above zero, which gives
                // Hensai. Equal quantities leave zero, which gives Sinki.
                if (modeAndPos.Item1.IsO2CMAuto && psOpt != null && (psOpt.Value.leavesQty - psOpt.Value.holdQty) > new decimal(0, 0, 0, false, 0))
                {
                    res = CashMrgn.Hensai;
                }
                else if (modeAndPos.Item1.IsO2CMAuto)
                {
                    res = CashMrgn.Sinki;
                }
                else
                {
                    res = this._cMrgnSub.Value;
                }
            }

            return res;
        }

        /// <summary>
        /// Starts the delayed restore for one side on the current thread. Cancelling the token
        /// stops it.
        /// </summary>
        internal void startRestoreTimer(Side side, CancellationToken token)
        {
            FSharpAsync.StartImmediate(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.DelayedOrder(this, side)), FSharpOption<CancellationToken>.Some(token));
        }

        /// <summary>
        /// Starts the ordering flow for one side on the current thread, without a cancellation
        /// token. orderingSub is the side's ordering flag.
        /// </summary>
        internal void order(Side side, CommonUtil.Subject<bool> orderingSub)
        {
            var asyncP = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.OrderingFlow(this, side, orderingSub));
            FSharpAsync.StartImmediate(asyncP, null);
        }

        /// <summary>
        /// True only when neither the buy side nor the sell side has an order running.
        /// </summary>
        internal bool notOrdering()
        {
            var orderingSetMerged = this._isBuyingSub.Value || this._isSellingSub.Value;
            return !orderingSetMerged;
        }
    }
}
