/*
 * Runs a one-symbol order popup as a WPF view model whose order dialogue is an F# async flow. The
 * constructor sets up observable Subjects, number boxes, the exchange picker, password cells and
 * one event per button; each ICommand only triggers its event. OnActivate starts the flow from
 * start(), and the step objects in OrderAsyncHelpers await those events and call back into this
 * class. sellOrd and nariOrd build the Order to submit, calcTotalAmountByNumBox refreshes the
 * estimate and close dismisses the popup. The steps and these methods share state through the
 * internal fields, such as trading unit, decimal count, exchange list and current price.
 */
using System;
using System.Linq;

using System.Windows.Input;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

using App.OrderFlow;

namespace ElnoRex.FS
{
    /// <summary>
    /// ２種類の注文画面に対応したviewmodel。(繰り返し回避)
    /// </summary>
    [Serializable]
    public class SimpleOrderVM : MELSALIN.Model.Core.ViewModelBase
    {
        #region fields
        internal string symbol;
        internal MELSALIN.Model.BaseDef.SecT secT;
        internal SimpleOrdMode mode;
        internal MELSALIN.Model.BaseDef.ExchangeCode ex;
        /// <summary>
        /// Curried F# callback that posts a ViewMessage with this view model as sender; the three
        /// number boxes and the exchange picker all post through it.
        /// </summary>
        internal FSharpFunc<MELSALIN.Model.ViewMessage, Unit> postVMsg;
        internal MELSALIN.Common.CommonUtil.Subject<string> _nameSub;
        internal string _tickSizeGrp;
        /// <summary>
        /// Number of decimals that priceStr uses for limit and stop prices in sellOrd; it starts at
        /// 0, so those prices format with no decimals until something assigns it.
        /// </summary>
        internal int _ordDecsNum;
        internal int _decsNum;
        /// <summary>
        /// Trading unit. It is the divisor in pToUnitQty and a factor of the total amount, so it
        /// must never be 0; a decimal modulo by zero throws DivideByZeroException. It starts at 1,
        /// which makes the unit rounding a plain truncation.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<decimal> _tradingUnitSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _priceUnitNameSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _qtyUnitNameSub;
        internal int _expDay;
        /// <summary>
        /// One event per button. Each command triggers only its own event, so the flow tells
        /// buttons apart by which event it awaits.
        /// </summary>
        internal FSharpEvent<Unit> _orderEvt;
        internal FSharpEvent<Unit> _confirmEvt;
        internal FSharpEvent<Unit> _toOrdListEvt;
        internal FSharpEvent<Unit> _closeEvt;
        internal FSharpEvent<Unit> _seleSetRuleEvt;
        internal FSharpEvent<Unit> _seleOrderEvt;
        internal FSharpEvent<Unit> _setRuleEvt;
        internal FSharpEvent<Unit> _toNyukinEvt;
        internal FSharpEvent<Unit> _reEnterNumEvt;
        internal FSharpEvent<Unit> _chkInsiderEvt;
        /// <summary>
        /// Screen state the view binds to; it starts as SOSNone.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<SimpleOrdState> _stateSub;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _chkInsiderSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _ordConditionSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _totalAmountSub;
        internal MELSALIN.Model.Setting.ISettingMgr _setMgr;
        internal MELSALIN.Common.CommonUtil.Subject<decimal> _numSub;
        internal MELSALIN.Model.BaseDef.Side side;
        internal string _actionS;
        /// <summary>
        /// Current price as an F# option, where null is None. While it is None,
        /// calcTotalAmountByNumBox shows an empty total.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<FSharpOption<decimal>> _curPriceOptSub;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _useProfitSub;
        /// <summary>
        /// Number box for the profit offset, which sellOrd adds to the position price after mapping
        /// it through UnitQtyDivider.
        /// </summary>
        internal MELSALIN.Model.ModelCommonUtil.NumBoxVM _profitNBox;
        internal MELSALIN.Common.CommonUtil.Subject<string> _profitRatioSub;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _useLossSub;
        /// <summary>
        /// Number box for the loss offset, which sellOrd subtracts from the position price after
        /// mapping it through UnitQtyRatioDivider.
        /// </summary>
        internal MELSALIN.Model.ModelCommonUtil.NumBoxVM _lossNBox;
        internal MELSALIN.Common.CommonUtil.Subject<string> _lossRatioSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _complProfitSSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _complOrSSub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _complLossSSub;
        /// <summary>
        /// Exchanges as (name, code) pairs. The picker reads it each time the button is pressed, so
        /// later assignments show up without rebuilding the button.
        /// </summary>
        internal FSharpList<Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>> _exList;
        internal MELSALIN.Common.CommonUtil.Subject<bool> _isOneExSub;
        /// <summary>
        /// Picked exchange as (name, code). It starts with an empty name and the constructor's
        /// exchange code.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>> _exPickSub;
        internal MELSALIN.Model.ModelCommonUtil.OPTBtnVM _exPickBtn;
        internal MELSALIN.Model.ModelCommonUtil.NumBoxVM _numNBox;
        /// <summary>
        /// The seven values here all come from one tradePassSet call in the constructor. Each cell
        /// is read by a property, and each setter is what that property calls on write.
        /// </summary>
        internal FSharpFunc<Unit, Unit> updPassSaveSetting;
        internal FSharpFunc<bool, Unit> _setSaveToSetting;
        internal FSharpFunc<bool, Unit> _setSaveToMem;
        internal FSharpFunc<string, Unit> _setPass;
        /// <summary>
        /// F# ref cells; the SaveToSetting, SaveToMem and Pass getters return their contents.
        /// </summary>
        internal FSharpRef<bool> _saveToSetting;
        internal FSharpRef<bool> _saveToMem;
        internal FSharpRef<string> _pass;
        internal ICommand _seleSetRuleCmd;
        internal ICommand _seleOrderCmd;
        internal ICommand _setRuleCmd;
        internal ICommand _orderCmd;
        internal ICommand _closeCmd;
        internal ICommand _confirmCmd;
        internal ICommand _toOrdListCmd;
        internal ICommand _toNyukinCmd;
        internal ICommand _reEnterNumCmd;
        internal ICommand _chkInsiderCmd;
        #endregion

        /// <summary>
        /// An order popup for one symbol: buy mode orders the symbol afresh, sell mode sells the
        /// held position mode carries. Everything the server tells (name, units, exchanges,
        /// expiry, price) is filled in when the flow starts (OnActivate).
        /// </summary>
        public SimpleOrderVM(SimpleOrdMode mode, MELSALIN.Model.BaseDef.SecT secT, string symbol, MELSALIN.Model.BaseDef.ExchangeCode ex)
        {
            this.symbol = symbol;
            this.secT = secT;
            this.mode = mode;
            this.ex = ex;
            // The lambda returns null because F# unit is represented as null when seen from C#.
            this.postVMsg = FuncConvert.FromFunc<MELSALIN.Model.ViewMessage, Unit>(vMsg => { MELSALIN.Model.GlobalDef.postVMsg<SimpleOrderVM, MELSALIN.Model.ViewMessage>(this, vMsg); return null; });
            this._nameSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._tickSizeGrp = "";
            this._ordDecsNum = 0;
            this._decsNum = 0;
            this._tradingUnitSub = new MELSALIN.Common.CommonUtil.Subject<decimal>(1m);
            this._priceUnitNameSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._qtyUnitNameSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._expDay = 0;
            this._orderEvt = new FSharpEvent<Unit>();
            this._confirmEvt = new FSharpEvent<Unit>();
            this._toOrdListEvt = new FSharpEvent<Unit>();
            this._closeEvt = new FSharpEvent<Unit>();
            this._seleSetRuleEvt = new FSharpEvent<Unit>();
            this._seleOrderEvt = new FSharpEvent<Unit>();
            this._setRuleEvt = new FSharpEvent<Unit>();
            this._toNyukinEvt = new FSharpEvent<Unit>();
            this._reEnterNumEvt = new FSharpEvent<Unit>();
            this._chkInsiderEvt = new FSharpEvent<Unit>();
            this._stateSub = new MELSALIN.Common.CommonUtil.Subject<SimpleOrdState>(SimpleOrdState.SOSNone);
            this._chkInsiderSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            this._ordConditionSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._totalAmountSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            // Resolves the settings manager by type from the service locator. The cast throws
            // InvalidCastException if the object resolved is not an ISettingMgr.
            this._setMgr = (MELSALIN.Model.Setting.ISettingMgr)MELSALIN.Services.resolveByType(typeof(MELSALIN.Model.Setting.ISettingMgr));
            this._numSub = new MELSALIN.Common.CommonUtil.Subject<decimal>(0m);
            // Buy mode buys, sell mode sells the held position.
            this.side = mode.IsSOMBuy ? MELSALIN.Model.BaseDef.Side.Buy : MELSALIN.Model.BaseDef.Side.Sell;
            // Balloon label for ActionS: buy mode shows "成行買" (market buy), sell mode shows "売却"
            // (sale).
            this._actionS = mode.IsSOMBuy ? "成行買" : "売却";
            // null is F# None, so no current price is known at construction.
            this._curPriceOptSub = new MELSALIN.Common.CommonUtil.Subject<FSharpOption<decimal>>(null);
            this._useProfitSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            this._profitNBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(this.postVMsg);
            // Ratio texts start as a dash until a ratio is shown.
            this._profitRatioSub = new MELSALIN.Common.CommonUtil.Subject<string>("－");
            this._useLossSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
            this._lossNBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(this.postVMsg);
            this._lossRatioSub = new MELSALIN.Common.CommonUtil.Subject<string>("－");
            this._complProfitSSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._complOrSSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._complLossSSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            this._exList = FSharpList<Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>>.Empty;
            // Starts as true, meaning a single exchange.
            this._isOneExSub = new MELSALIN.Common.CommonUtil.Subject<bool>(true);
            this._exPickSub = new MELSALIN.Common.CommonUtil.Subject<Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>>(Tuple.Create("", ex));
            // The exchange button shows the picked exchange's name and opens a picker over the
            // exchanges the order panel reply listed.
            var exNameSub = new MELSALIN.Common.CommonUtil.Subject<string>("");
            // Keeps the button label in step with every later pick. No sync is needed at
            // construction, because both the label and the initial pick's name are "".
            this._exPickSub.Changed += (sender, v) => exNameSub.Value = v.Item1;
            // pickEx gets three callbacks. The first returns Some(current code, list of (code,
            // name)), swapping each _exList pair: ("A", x) becomes (x, "A"). The second stores the
            // picked (name, code), which fires the label sync above. The third posts the PickSet
            // as a VMSelect view message so the view can show the choices.
            this._exPickBtn = new MELSALIN.Model.ModelCommonUtil.OPTBtnVM(exNameSub, FuncConvert.FromAction<Unit>(_ =>
                MELSALIN.Model.OrderUtil.pickEx<MELSALIN.Model.BaseDef.ExchangeCode>(
                    FuncConvert.FromFunc<Unit, FSharpOption<Tuple<MELSALIN.Model.BaseDef.ExchangeCode, Tuple<MELSALIN.Model.BaseDef.ExchangeCode, string>[]>>>(__ =>
                        FSharpOption<Tuple<MELSALIN.Model.BaseDef.ExchangeCode, Tuple<MELSALIN.Model.BaseDef.ExchangeCode, string>[]>>.Some(Tuple.Create(
                            this._exPickSub.Value.Item2, this._exList.Select(e => Tuple.Create(e.Item2, e.Item1)).ToArray()))),
                    FuncConvert.FromAction<Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>>(picked => this._exPickSub.Value = picked),
                    FuncConvert.FromAction<MELSALIN.Model.PickSet>(ps => this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMSelect(ps))))));
            this._numNBox = new MELSALIN.Model.ModelCommonUtil.NumBoxVM(this.postVMsg);
            // tradePassSet returns a 7-tuple: password cell and setter, save-to-memory cell and
            // setter, save-to-setting cell and setter, and an update function. The fields below
            // unpack it by position, so the tuple order must stay the same.
            var passSet = MELSALIN.Model.OrderUtil.tradePassSet(this);
            this._pass = passSet.Item1;
            this._setPass = passSet.Item2;
            this._saveToMem = passSet.Item3;
            this._setSaveToMem = passSet.Item4;
            this._saveToSetting = passSet.Item5;
            this._setSaveToSetting = passSet.Item6;
            this.updPassSaveSetting = passSet.Item7;
            // Each button only fires its event; the order flow awaits the events.
            this._seleSetRuleCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._seleSetRuleEvt.Trigger(null)));
            this._seleOrderCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._seleOrderEvt.Trigger(null)));
            this._setRuleCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._setRuleEvt.Trigger(null)));
            this._orderCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._orderEvt.Trigger(null)));
            this._closeCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._closeEvt.Trigger(null)));
            this._confirmCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._confirmEvt.Trigger(null)));
            this._toOrdListCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._toOrdListEvt.Trigger(null)));
            this._toNyukinCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._toNyukinEvt.Trigger(null)));
            this._reEnterNumCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._reEnterNumEvt.Trigger(null)));
            this._chkInsiderCmd = MELSALIN.Model.Core.VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this._chkInsiderEvt.Trigger(null)));
        }

        /// <summary>
        /// StartImmediate runs start() on the calling (UI) thread up to its first asynchronous
        /// wait. The null argument is F# None, so the default cancellation token is used.
        /// </summary>
        public override void OnActivate()
        {
            FSharpAsync.StartImmediate(this.start(), null);
        }

        #region com properties

        /// <summary>
        /// バルーンに表示される注文種類(成行買等)
        /// </summary>
        public string ActionS { get { return this._actionS; } }
        /// <summary>
        /// Buy in buy mode and Sell otherwise, fixed at construction.
        /// </summary>
        public MELSALIN.Model.BaseDef.Side Side { get { return this.side; } }

        /// <summary>
        /// 画面状態。
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<SimpleOrdState> StateSub { get { return this._stateSub; } }

        /// <summary>
        /// 概算金額(tradingUnit変わる時、NumBoxNum変わる時)
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> TotalAmountSub { get { return this._totalAmountSub; } }

        public MELSALIN.Common.CommonUtil.Subject<decimal> TradingUnitSub { get { return this._tradingUnitSub; } }

        /// <summary>
        /// 円
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> PriceUnitNameSub { get { return this._priceUnitNameSub; } }

        /// <summary>
        /// 株/通貨
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> QtyUnitNameSub { get { return this._qtyUnitNameSub; } }

        /// <summary>
        /// キャンセルくん
        /// </summary>
        public ICommand CloseCmd { get { return this._closeCmd; } }

        /// <summary>
        /// 約定条件指定エリア全体の表示切替
        /// </summary>
        public ICommand SeleSetRuleCmd { get { return this._seleSetRuleCmd; } }
        /// <summary>
        /// 決済注文を選択
        /// </summary>
        public ICommand SeleOrderCmd { get { return this._seleOrderCmd; } }
        /// <summary>
        /// Profit checkbox state. sellOrd uses a profit limit only when this is true and
        /// ProfitNumBoxVM holds a number.
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<bool> UseProfitSub { get { return this._useProfitSub; } }
        public MELSALIN.Model.ModelCommonUtil.NumBoxVM ProfitNumBoxVM { get { return this._profitNBox; } }
        public MELSALIN.Common.CommonUtil.Subject<string> ProfitRatioSub { get { return this._profitRatioSub; } }

        /// <summary>
        /// 損：逆指値画面の非表示切り替え
        /// </summary>
        public bool IsLossConditionVisible { get { return this.secT != MELSALIN.Model.BaseDef.SecT.US_Kabushiki; } }

        /// <summary>
        /// Loss checkbox state, paired with LossNumBoxVM in the same way as the profit pair.
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<bool> UseLossSub { get { return this._useLossSub; } }
        public MELSALIN.Model.ModelCommonUtil.NumBoxVM LossNumBoxVM { get { return this._lossNBox; } }
        public MELSALIN.Common.CommonUtil.Subject<string> LossRatioSub { get { return this._lossRatioSub; } }

        /// <summary>
        /// 約定条件／設定完了くん
        /// </summary>
        public ICommand SetRuleCmd { get { return this._setRuleCmd; } }

        /// <summary>
        /// 取引所の数が1だかどうか
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<bool> IsOneExSub { get { return this._isOneExSub; } }

        /// <summary>
        /// 東証等の取引所選択ボタン(全画面で共通)
        /// </summary>
        public MELSALIN.Model.ModelCommonUtil.OPTBtnVM ExPickBtn { get { return this._exPickBtn; } }

        /// <summary>
        /// 銘柄名称
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> NameSub { get { return this._nameSub; } }

        /// <summary>
        /// 注文数入力NumBox(全画面共通)
        /// </summary>
        public MELSALIN.Model.ModelCommonUtil.NumBoxVM NumBoxVM { get { return this._numNBox; } }

        /// <summary>
        /// Reads the shared ref cell directly but writes through the setter from tradePassSet, so a
        /// write never bypasses that function.
        /// </summary>
        public string Pass
        {
            get { return this._pass.contents; }
            set { this._setPass.Invoke(value); }
        }

        /// <summary>
        /// Same cell-and-setter pattern as Pass.
        /// </summary>
        public bool SaveToMem
        {
            get { return this._saveToMem.contents; }
            set { this._setSaveToMem.Invoke(value); }
        }

        /// <summary>
        /// Same cell-and-setter pattern as Pass.
        /// </summary>
        public bool SaveToSetting
        {
            get { return this._saveToSetting.contents; }
            set { this._setSaveToSetting.Invoke(value); }
        }

        /// <summary>
        /// 発注ボタン
        /// </summary>
        public ICommand OrderCmd { get { return this._orderCmd; } }

        /// <summary>
        /// 入金_____万円が足りません。入金画面に移動するか確認する画面のボタン
        /// </summary>
        public ICommand ToNyukinCmd { get { return this._toNyukinCmd; } }

        /// <summary>
        /// Noを押した時の訂正くん
        /// </summary>
        public ICommand ReEnterNumCmd { get { return this._reEnterNumCmd; } }

        /// <summary>
        /// 役職員くんの反映ちぇっくぼっくす
        /// </summary>
        public ICommand ChkInsiderCmd { get { return this._chkInsiderCmd; } }
        public MELSALIN.Common.CommonUtil.Subject<bool> ChkInsiderSub { get { return this._chkInsiderSub; } }
        public MELSALIN.Common.CommonUtil.Subject<decimal> NumSub { get { return this._numSub; } }

        public MELSALIN.Common.CommonUtil.Subject<string> OrdConditionSub { get { return this._ordConditionSub; } }

        /// <summary>
        /// 注文確認くん
        /// </summary>
        public ICommand ConfirmCmd { get { return this._confirmCmd; } }

        /// <summary>
        /// Shown only in buy mode; mode is fixed at construction, so this never changes for an
        /// instance.
        /// </summary>
        public bool ToOrderListVisible
        {
            get
            {
                return this.mode.IsSOMBuy;
            }
        }
        /// <summary>
        /// 注文一覧ボタン
        /// </summary>
        public ICommand ToOrderListCmd { get { return this._toOrdListCmd; } }

        /// <summary>
        /// "約定値×(1.00%＋0.71%)"等
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> ComplProfitSSub { get { return this._complProfitSSub; } }
        /// <summary>
        /// "損 約定値×(1.00%＋0.71%)"等
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> ComplLossSSub { get { return this._complLossSSub; } }
        /// <summary>
        /// "又は" or ""
        /// </summary>
        public MELSALIN.Common.CommonUtil.Subject<string> ComplOrSSub { get { return this._complOrSSub; } }

        /// <summary>
        /// US株限定
        /// </summary>
        public bool IsUsStock { get { return this.secT == MELSALIN.Model.BaseDef.SecT.US_Kabushiki; } }
        #endregion


        #region com methods

        /// <summary>
        /// Asks the view to close the popup through the same message channel the number boxes use.
        /// </summary>
        internal void close()
        {
            this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.VMClosePopup);
        }

        /// <summary>
        /// Quantity free to sell is leaves minus held; for example, leaves 300 and held 100 give
        /// 200.
        /// </summary>
        internal decimal pToNum(MELSALIN.Model.CommonType.PosSum p)
        {
            return p.LeavesQty - p.HoldQty;
        }

        /// <summary>
        /// Rounds the free quantity down to a multiple of the trading unit: 250 with unit 100 is
        /// 250 − 50 = 200. A negative quantity rounds toward zero, because decimal % keeps the
        /// dividend's sign: −250 gives −200.
        /// </summary>
        internal decimal pToUnitQty(MELSALIN.Model.CommonType.PosSum p)
        {
            var num = this.pToNum(p);
            return num - (num % this._tradingUnitSub.Value);
        }

        /// <summary>
        /// Average price per share is total position value over leaves quantity; for example,
        /// 150000 / 300 = 500. A LeavesQty of 0 throws DivideByZeroException.
        /// </summary>
        internal decimal posPrice(MELSALIN.Model.CommonType.PosSum p)
        {
            return p.TotalPositionVal / p.LeavesQty;
        }

        /// <summary>
        /// Thousands separators and at most two decimals in the current culture: 1234567.891
        /// becomes "1,234,567.89" and 0 becomes "0".
        /// </summary>
        internal string toCommaSepV(decimal v)
        {
            return String.Format("{0:#,0.##}", v);
        }
        /// <summary>
        /// tradingUnit更新後、NumboxNum更新後に呼ぶ
        /// </summary>
        internal void calcTotalAmountByNumBox()
        {
            // The estimate is price × entered count × trading unit: 500 × 3 × 100 = 150000, shown
            // as "150,000". If either the price or the count is None, the total becomes "" rather
            // than a stale number.
            var curPriceOpt = this._curPriceOptSub.Value;
            var numOpt = this._numNBox.NumOpt;
            var primS =
                curPriceOpt != null && numOpt != null
                ? toCommaSepV(curPriceOpt.Value * numOpt.Value * this._tradingUnitSub.Value)
                : "";
            this._totalAmountSub.Value = primS;
        }
        #endregion
        #region Init
        /// <summary>
        /// Delay only wraps the SellModeOrderAsync step; its body runs when the returned async is
        /// started, and again on every start.
        /// </summary>
        internal FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<Microsoft.FSharp.Core.Unit,string>> init()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<MELSALIN.Common.CommonUtil.ResultCommon<Unit, string>>(
                new OrderAsyncHelpers.SellModeOrderAsync(this));
        }
        
        #endregion
        #region NariNari / IfCondition

        /// <summary>
        /// 成行注文の内部処理
        /// </summary>
        internal Tuple<MELSALIN.Model.OrderUtil.Order, string, T> nariOrd<T>(MELSALIN.Model.OrderUtil.Order order, T curP)
        {
            // Copies every field of the order except three: order type becomes Zaraba, price type
            // Nariyuki and price 0. The expiry day is kept here; sellOrd's fallback overrides it
            // afterwards.
            var newOrder =
                new MELSALIN.Model.OrderUtil.Order(
                    order.ExecM, order.Pass, order.ChkInsider, order.Symbol, order.Exchange, order.SecT, order.Side,
                    order.CashMrgn, order.MarginTradeType, MELSALIN.Model.BaseDef.OrderType.Zaraba, MELSALIN.Model.BaseDef.PriceT.Nariyuki, 0, order.Qty,
                    order.ClosePosTOpt, order.TriggerOpt, order.TimeTriggerOpt, order.UTurnOpt, order.TIForce, order.ExpireDay,
                    order.ClosePosIdsOpt, order.AccountType, order.OrdRoute);
            // The curried formatter takes the quantity (%M, decimal) and then the unit name. Qty
            // 200 with unit name "株" yields "※この注文は成行(200株)で発注します。". curP is passed through
            // unchanged as the third item.
            var funcB = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<decimal, FSharpFunc<string, string>>, Unit, string, string, Tuple<decimal, string>>("※この注文は成行(%M%s)で発注します。"));
            return Tuple.Create(newOrder, funcB.Invoke(order.Qty).Invoke(this._qtyUnitNameSub.Value), curP);
        }

        /// <summary>
        /// Builds the sell order from the checkboxes and number boxes, in this order: the profit
        /// pair first, then the loss pair, then the error check, then market. The third tuple item
        /// is the reference price: limitP whenever a profit limit is set, stopP for a loss-only
        /// stop, otherwise curP. For example, position price 500, mapped profit 50 and mapped loss
        /// 30 give limit 550 and stop 470. The order's Qty is never changed; restQty only feeds the
        /// two mappers.
        /// </summary>
        internal Tuple<MELSALIN.Model.OrderUtil.Order,string,decimal> sellOrd(MELSALIN.Model.CommonType.PosSum p, MELSALIN.Model.OrderUtil.Order order, decimal curP)
        {
            // Computed before any branch, so a position with zero LeavesQty throws even when the
            // market fallback would be taken.
            decimal posP = this.posPrice(p);
            decimal restQty = this.pToUnitQty(p);
            bool p1 = this._useProfitSub.Value;
            var n1Opt = OptionModule.Map<decimal, decimal>(new OrderAsyncHelpers.UnitQtyDivider(restQty), this._profitNBox.NumOpt);
            bool p2 = this._useLossSub.Value;
            var n2Opt = OptionModule.Map<decimal, decimal>(new OrderAsyncHelpers.UnitQtyRatioDivider(restQty), this._lossNBox.NumOpt);
            if (p1 && n1Opt != null)
            {
                if (p2 && n2Opt != null)
                {
                    var n1 = n1Opt.Value;
                    var n2 = n2Opt.Value;
                    // Limit above and stop below the average position price. The limit goes into
                    // the Sasine price and the stop into a stop-loss-market trigger.
                    var limitP = posP + n1;
                    var stopP = posP - n2;

                    var newOrder =
                        new MELSALIN.Model.OrderUtil.Order(
                            order.ExecM, order.Pass, order.ChkInsider, order.Symbol, order.Exchange, order.SecT, order.Side,
                            order.CashMrgn, order.MarginTradeType, MELSALIN.Model.BaseDef.OrderType.Zaraba, MELSALIN.Model.BaseDef.PriceT.Sasine, limitP, order.Qty,
                            order.ClosePosTOpt, FSharpOption<MELSALIN.Model.OrderUtil.Trigger>.Some(MELSALIN.Model.OrderUtil.Trigger.NewTrgStopLossMarket(stopP)), order.TimeTriggerOpt, order.UTurnOpt, order.TIForce,
                            order.ExpireDay, order.ClosePosIdsOpt, order.AccountType, order.OrdRoute);
                    var funcB =
                        ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, decimal, string>>("この注文は儲け:指値%s、損:逆指値%s以下になったら成行(%M%s)で発注します。"));
                    return Tuple.Create(
                        newOrder,
                        funcB.Invoke(this.toCommaSepV(limitP) + this._priceUnitNameSub.Value)
                        .Invoke(MELSALIN.Model.ModelCommonUtil.priceStr(this._ordDecsNum, stopP) + this._priceUnitNameSub.Value)
                        .Invoke(order.Qty)
                        .Invoke(this._qtyUnitNameSub.Value),
                        limitP);
                }
                else
                {
                    // Profit limit only. The order becomes a Sasine at limitP, and the incoming
                    // trigger is kept unchanged.
                    var n1 = n1Opt.Value;
                    var limitP = posP + n1;
                    var newOrder = 
                        new MELSALIN.Model.OrderUtil.Order(
                            order.ExecM, order.Pass, order.ChkInsider, order.Symbol, order.Exchange, order.SecT, order.Side,
                            order.CashMrgn, order.MarginTradeType, MELSALIN.Model.BaseDef.OrderType.Zaraba, MELSALIN.Model.BaseDef.PriceT.Sasine, limitP, order.Qty,
                            order.ClosePosTOpt, order.TriggerOpt, order.TimeTriggerOpt, order.UTurnOpt, order.TIForce,
                            order.ExpireDay, order.ClosePosIdsOpt, order.AccountType, order.OrdRoute);
                    // The four arguments are price string, price unit name, quantity and quantity
                    // unit name, in that order.
                    var funcB = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, decimal, string>>("※この注文は指値%s%s(%M%s)で発注します。"));
                    return Tuple.Create(
                        newOrder,
                        funcB.Invoke(MELSALIN.Model.ModelCommonUtil.priceStr(this._ordDecsNum, limitP))
                        .Invoke(this._priceUnitNameSub.Value)
                        .Invoke(order.Qty)
                        .Invoke(this._qtyUnitNameSub.Value),
                        limitP);
                }
            }
            else if (p2 && n2Opt != null)
            {
                // Loss only. The order stays Nariyuki at price 0 and gets a TrgStopPx trigger at
                // stopP below the position price.
                var n2 = n2Opt.Value;
                var stopP = posP - n2;
                var newOrder =
                    new MELSALIN.Model.OrderUtil.Order(
                        order.ExecM, order.Pass, order.ChkInsider, order.Symbol, order.Exchange, order.SecT, order.Side,
                        order.CashMrgn, order.MarginTradeType, MELSALIN.Model.BaseDef.OrderType.Zaraba, MELSALIN.Model.BaseDef.PriceT.Nariyuki, 0, order.Qty,
                        order.ClosePosTOpt, FSharpOption<MELSALIN.Model.OrderUtil.Trigger>.Some(MELSALIN.Model.OrderUtil.Trigger.NewTrgStopPx(stopP)),
                        order.TimeTriggerOpt, order.UTurnOpt, order.TIForce, order.ExpireDay, order.ClosePosIdsOpt, order.AccountType, order.OrdRoute);
                var funcB = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<decimal, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, decimal, string>>("※この注文は逆指値%s%s以下になったら成行(%M%s)で発注します。"));
                return Tuple.Create(
                    newOrder,
                    funcB.Invoke(MELSALIN.Model.ModelCommonUtil.priceStr(this._ordDecsNum, stopP))
                    .Invoke(this._priceUnitNameSub.Value)
                    .Invoke(order.Qty)
                    .Invoke(this._qtyUnitNameSub.Value),
                    stopP);
            }
            else if (p1 || p2)
            {
                // Reached when a checkbox is on but its number box gives no value and no earlier
                // branch returned.
                throw new Exception("waitOrder:invalid condition");
            }
            // Neither checkbox is on: fall back to a plain market order at the current price.
            var result = this.nariOrd(order, curP);
            var mess = result.Item2;
            var resP = result.Item3;
            var resOrder = result.Item1;
            // Rebuilds the market order with ExpireDay set to 1 and every other field taken from
            // nariOrd's result. Only this fallback path forces the expiry day.
            var newOrder2 =
                new MELSALIN.Model.OrderUtil.Order(
                    resOrder.ExecM, resOrder.Pass, resOrder.ChkInsider, resOrder.Symbol, resOrder.Exchange, resOrder.SecT,
                    resOrder.Side, resOrder.CashMrgn, resOrder.MarginTradeType, resOrder.OrderType, resOrder.PriceT, resOrder.Price, resOrder.Qty,
                    resOrder.ClosePosTOpt, resOrder.TriggerOpt, resOrder.TimeTriggerOpt, resOrder.UTurnOpt, resOrder.TIForce,
                    1, resOrder.ClosePosIdsOpt, resOrder.AccountType, resOrder.OrdRoute);
            return  Tuple.Create(newOrder2, mess, resP);
        }
        #endregion
        #region waitXXX methods

        /// <summary>
        /// Wraps WaitSellOrderTypeStep for position p. The step object is built now, but it runs
        /// only when the returned async is started.
        /// </summary>
        internal FSharpAsync<Unit> waitSeleOrdType(MELSALIN.Model.CommonType.PosSum p)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.WaitSellOrderTypeStep(this, p));
        }

        /// <summary>
        /// Wraps WaitSetRuleEventStep for position p, in the same cold-async way.
        /// </summary>
        internal FSharpAsync<Unit> waitSetRule(MELSALIN.Model.CommonType.PosSum p)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.WaitSetRuleEventStep(this, p));
        }

        /// <summary>
        /// Wraps OrderWaitFlow for this view model; nothing runs until the caller starts or binds
        /// the result.
        /// </summary>
        internal FSharpAsync<Unit> waitOrder()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.OrderWaitFlow(this));
        }
        #endregion
        #region waitCompleteX

        /// <summary>
        /// procOrdF has the curried shape order → price → (order, message, price), which matches
        /// sellOrd with its position applied and nariOrd at decimal. normalErrState is an async
        /// handed to AccountCheckStep together with the count, optional position and this view
        /// model.
        /// </summary>
        internal FSharpAsync<Unit> ifChecked(FSharpOption<decimal> nOpt, FSharpOption<MELSALIN.Model.CommonType.PosSum> posOpt, FSharpFunc<MELSALIN.Model.OrderUtil.Order, FSharpFunc<decimal, Tuple<MELSALIN.Model.OrderUtil.Order, string, decimal>>> procOrdF, FSharpAsync<Unit> normalErrState)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
                new OrderAsyncHelpers.AccountCheckStep(this, nOpt, posOpt, procOrdF, normalErrState));
        }

        /// <summary>
        /// Hands the built order and the same normalErrState async to SubmitOrderStep2.
        /// </summary>
        internal FSharpAsync<Unit> execChkOrder(MELSALIN.Model.OrderUtil.Order order, FSharpAsync<Unit> normalErrState)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.SubmitOrderStep2(this, order, normalErrState));
        }

        /// <summary>
        /// Wraps WaitShortMoneyStep for this view model.
        /// </summary>
        internal FSharpAsync<Unit> waitShortMoney()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.WaitShortMoneyStep(this));
        }

        /// <summary>
        /// Wraps WaitInsiderStep for the given order.
        /// </summary>
        internal FSharpAsync<Unit> waitInsider(MELSALIN.Model.OrderUtil.Order order)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.WaitInsiderStep(this, order));
        }

        /// <summary>
        /// Wraps WaitConfirmStep for the given order.
        /// </summary>
        internal FSharpAsync<Unit> waitConfirm(MELSALIN.Model.OrderUtil.Order order)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.WaitConfirmStep(this, order));
        }

        /// <summary>
        /// Wraps WaitCompleteStep for this view model.
        /// </summary>
        internal FSharpAsync<Unit> waitComplete()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.WaitCompleteStep(this));
        }
        #endregion


        /// <summary>
        /// Entry async that OnActivate starts. Because it is delayed, DelayedOrderStep runs only
        /// once StartImmediate begins it.
        /// </summary>
        internal FSharpAsync<Unit> start()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderAsyncHelpers.DelayedOrderStep(this));
        }
    }
}
