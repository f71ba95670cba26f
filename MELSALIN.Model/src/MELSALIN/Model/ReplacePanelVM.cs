/*
 * View model for the panel that amends one existing order. Activation starts a polling request for
 * the order's amend info; once that info arrives, a symbol-detail request fills the symbol view
 * and the current price and limit text, builds the condition editor, and lays any saved state over
 * the panel. The user-facing values live in Subjects and property refs, which the view binds to.
 * The replace command can run only while order info is loaded and no order is in flight, and toSer
 * writes the quantity, condition choice and omit-confirm flag so a later instance can restore
 * them.
 */
using System;
using System.Net.Http;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using MELSALIN.Model.Core;
using Trading.Orders;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Common.Log;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Model.RepUtil;
using static MELSALIN.Model.RestUtil;

namespace MELSALIN.Model
{
    [Serializable]
    public class ReplacePanelVM : ViewModelBase, IDisposable
    {
        #region メンバ
        /// <summary>
        /// Order ID sent with the commodity as the query of every amend-info request.
        /// </summary>
        internal string ordId;
        internal Commodity commodity;
        /// <summary>
        /// Saved state waiting to be applied; it stays set until the first symbol-detail load
        /// applies it, and applySaveData then clears it.
        /// </summary>
        internal FSharpOption<ReplacePanelSaveData> pendingSaveData;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal Subject<bool> _overWrapSub;
        /// <summary>
        /// Loaded amend info of the order; canRep, asPolling and toSer test it against null to tell
        /// whether loading has finished.
        /// </summary>
        internal FSharpOption<RepPanelInfo> _rInfoOpt;
        internal Subject<FSharpOption<SymbolInfoPrice>> _pInfoOptSub;
        /// <summary>
        /// Tick-based price function; it holds a placeholder until convSAF swaps in a calculator
        /// built from the symbol's tick-size group.
        /// </summary>
        internal FSharpFunc<int, FSharpFunc<decimal, decimal>> _priceByTick;
        /// <summary>
        /// Handle of the running polling request; restartReq disposes it before starting a new one,
        /// so at most one request runs per panel.
        /// </summary>
        internal FSharpOption<IDisposable> _reqDOpt;
        internal Subject<string> _titleSub;
        internal Subject<string> _limitSub;
        internal Subject<FSharpOption<decimal>> _ttRateOptSub;
        internal Subject<FSharpOption<decimal>> _lastPriceOptSub;
        internal Subject<bool> _orderingSub;
        internal Subject<int> _sellingShortSub;
        internal Subject<string> _trgCondSub;
        internal Subject<FSharpOption<Side>> _sideOptSub;
        internal SymbolInfoVM _sInfoVM;
        internal FSharpEvent<RPEvt> _rpEvt;
        /// <summary>
        /// Original quantity of the order.
        /// </summary>
        internal decimal _orgNum;
        internal NumBoxVM _numNBox;
        internal Subject<string> _numDiffSub;
        internal Subject<int> _qtySub;
        internal Subject<string> _qtyUnitNameSub;
        /// <summary>
        /// Execution condition of the order as loaded; it decides whether the condition may be
        /// changed and which label is shown.
        /// </summary>
        internal DiagnosticCode _orgSJ;
        internal Subject<FSharpOption<object>> _sjVMOptSub;
        internal Subject<bool> _changeSJSub;
        internal Subject<string> _changeSJLblSub;
        internal FSharpFunc<bool, Unit> _setChangeSJEnable;
        /// <summary>
        /// Ref behind ChangeSJEnable, written only through _setChangeSJEnable, which toProp returns
        /// together with it.
        /// </summary>
        internal FSharpRef<bool> _changeSJEnable;
        internal Subject<bool> _changeQtyEnableSub;
        internal FSharpFunc<string, Unit> _setExName;
        internal FSharpRef<string> _exName;
        internal FSharpFunc<string, Unit> _setExDayS;
        internal FSharpRef<string> _exDayS;
        internal FSharpFunc<string, Unit> _setOrdCondS;
        internal FSharpRef<string> _ordCondS;
        internal Subject<bool> _omitConfirmSub;
        internal Subject<string> _btnTitleSub;
        internal IDisposable omitSettingDisp;
        internal ICommand _repCmd;
        /// <summary>
        /// Re-evaluates whether the replace command can run; it is invoked after loading and
        /// whenever the ordering flag changes.
        /// </summary>
        internal FSharpFunc<Unit, Unit> _repCanE;
        internal Subject<bool> _pullRefreshingSub;
        internal ICommand _refreshCmd;
        internal ICommand _pullRefreshCmd;
        internal ICommand _settingCmd;
        internal IDisposable _sICTapDisp;
        internal IDisposable logD;
        /// <summary>
        /// Ref to this panel, shared with the helper objects built below.
        /// </summary>
        internal FSharpRef<ReplacePanelVM> @this;

        /// <summary>
        /// Amend panel of one order (commodity and order ID); pendingSaveData, when given, is the
        /// state saved by toSer and is laid over the panel once its order info has loaded. The
        /// panel closes itself when the login lapses.
        /// </summary>
        public ReplacePanelVM(Commodity commodity, string ordId, FSharpOption<ReplacePanelSaveData> pendingSaveData)
        {
            // The ref starts empty and is filled once the fields above are set.
            this.@this = new FSharpRef<ReplacePanelVM>(null);
            this.commodity = commodity;
            this.ordId = ordId;
            this.pendingSaveData = pendingSaveData;
            this.@this.contents = this;
            // Posts view messages for this panel; the login watcher, the number box and the alerts
            // all send through it.
            postVMsg = new ReplaceOrderHelpers.ViewMessagePoster(this);
            logD = OrderUtil.closeOnUnAuth("ReplacePanel", postVMsg);
            _overWrapSub = new Subject<bool>(false);
            _rInfoOpt = null;
            _pInfoOptSub = new Subject<FSharpOption<SymbolInfoPrice>>(null);
            _priceByTick = new ReplaceOrderHelpers.PriceByTickUninitialized();
            _reqDOpt = null;
            _titleSub = new Subject<string>("");
            _limitSub = new Subject<string>("");
            _ttRateOptSub = new Subject<FSharpOption<decimal>>(null);
            _lastPriceOptSub = new Subject<FSharpOption<decimal>>(null);
            _orderingSub = new Subject<bool>(false);
            _sellingShortSub = new Subject<int>(0);
            _trgCondSub = new Subject<string>("");
            _sideOptSub = new Subject<FSharpOption<Side>>(null);
            _sInfoVM = new SymbolInfoVM(false, SymbolInfoLayout.SILB);
            _rpEvt = new FSharpEvent<RPEvt>();
            _numNBox = new NumBoxVM(postVMsg);
            _numDiffSub = new Subject<string>("");
            _qtySub = new Subject<int>(0);
            _qtyUnitNameSub = new Subject<string>("");
            _sjVMOptSub = new Subject<FSharpOption<object>>(null);
            _changeSJSub = new Subject<bool>(false);
            _changeSJLblSub = new Subject<string>("");
            // toProp returns the ref holding the value together with its setter, bound to the
            // property name that is passed in.
            Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> changeSJEnable = toProp<bool>(false, "ChangeSJEnable");
            _changeSJEnable = changeSJEnable.Item1;
            _setChangeSJEnable = changeSJEnable.Item2;
            _changeQtyEnableSub = new Subject<bool>(true);
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> exName = toProp<string>("", "ExchangeName");
            _exName = exName.Item1;
            _setExName = exName.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> exDayS = toProp<string>("", "ExpireDayS");
            _exDayS = exDayS.Item1;
            _setExDayS = exDayS.Item2;
            Tuple<FSharpRef<string>, FSharpFunc<string, Unit>> ordCondS = toProp<string>("", "OrderCondS");
            _ordCondS = ordCondS.Item1;
            _setOrdCondS = ordCondS.Item2;
            // A quantity change rewrites the reduction text; a change of the change-condition
            // choice rewrites its label.
            CommonExtensions.AddToObservable<FSharpOption<decimal>>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<FSharpOption<decimal>>, FSharpOption<decimal>>(new ReplaceOrderHelpers.NumOptChangedAddHandler(_numNBox.NumOptSub), new ReplaceOrderHelpers.NumOptChangedRemoveHandler(_numNBox.NumOptSub), new ReplaceOrderHelpers.NumOptChangedHandlerFactory()), new ReplaceOrderHelpers.NumDiffUpdater { @this = this });
            CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new ReplaceOrderHelpers.FlagChangedAddHandler(_changeSJSub), new ReplaceOrderHelpers.FlagChangedRemoveHandler(_changeSJSub), new ReplaceOrderHelpers.FlagChangedHandlerFactory()), new ReplaceOrderHelpers.ChangeSjLabelUpdater { @this = this });
            // The saved omit-confirm choice wins over the user setting; later setting changes are
            // followed.
            Setting.ISettingMgr setMgr = MELSALIN.Services.resolve<Setting.ISettingMgr>();
            _omitConfirmSub = new Subject<bool>(OptionModule.DefaultValue<bool>(setMgr.UserSetting.OmitConfirm, OptionModule.Map<ReplacePanelSaveData, bool>(new ReplaceOrderHelpers.ReplaceSaveFlagGetter(), pendingSaveData)));
            omitSettingDisp = OrderUtil.bindOmitConfSetting(_omitConfirmSub, setMgr);
            // The button title switches between the amend text and the go-to-confirm-screen text
            // as the omit-confirm flag changes.
            Tuple<Subject<string>, IDisposable> btnTitle = OrderUtil.toBtnTitleSub("訂正", "確認画面へ", _omitConfirmSub.AsObservable());
            _btnTitleSub = btnTitle.Item1;
            // The command is guarded by canRep and runs doReplace; its second item is the
            // re-evaluation function kept in _repCanE.
            Tuple<ICommand, FSharpFunc<Unit, Unit>> repCmd = VmUtil.toCmd(new ReplaceOrderHelpers.CanRepQuery { @this = this }, new ReplaceOrderHelpers.DoReplaceHandler { @this = this });
            _repCmd = repCmd.Item1;
            _repCanE = repCmd.Item2;
            // Starting or ending an order re-evaluates the command, so the button is disabled
            // while a replace is in flight.
            CommonExtensions.AddToObservable<bool>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new ReplaceOrderHelpers.ReadyChangedAddHandler(_orderingSub), new ReplaceOrderHelpers.ReadyChangedRemoveHandler(_orderingSub), new ReplaceOrderHelpers.ReadyChangedHandlerFactory()), new ReplaceOrderHelpers.RepCanEnabler { @this = this });
            _pullRefreshingSub = new Subject<bool>(false);
            _refreshCmd = VmUtil.toEverCmd(new ReplaceOrderHelpers.RestartRequestHandler { @this = this });
            _pullRefreshCmd = VmUtil.toEverCmd(new ReplaceOrderHelpers.PullRefreshRestarter { @this = this });
            _settingCmd = VmUtil.toEverCmd(new ReplaceOrderHelpers.SettingsNavigator { @this = this });
            // Tapping the compliance mark opens the symbol's compliance screen once order info is
            // loaded.
            _sICTapDisp = CommonExtensions.SubscribeToObservable<Unit>(_sInfoVM.ComplTapEvt, new ReplaceOrderHelpers.RInfoIterator { @this = this });
        }

        public ICommand RefreshCmd => _refreshCmd;
        public ICommand SettingCmd => _settingCmd;
        public Subject<bool> PullRefreshingSub => _pullRefreshingSub;
        public ICommand PullRefreshCmd => _pullRefreshCmd;
        public Subject<bool> OverWrapSub => _overWrapSub;
        public Subject<string> TitleSub => _titleSub;
        public SymbolInfoVM SInfoVM => _sInfoVM;
        public Subject<FSharpOption<Side>> SideOptSub => _sideOptSub;
        public Subject<bool> ChangeSJSub => _changeSJSub;
        public Subject<string> ChangeSJLblSub => _changeSJLblSub;
        public bool ChangeSJEnable => _changeSJEnable.contents;
        public Subject<bool> ChangeQtyEnableSub => _changeQtyEnableSub;
        public Subject<string> QtyUnitNameSub => _qtyUnitNameSub;
        public Subject<int> SellingShortSub => _sellingShortSub;
        public DiagnosticCode OrgSJ => _orgSJ;
        public Subject<FSharpOption<object>> SJVMOptSub => _sjVMOptSub;
        public event FSharpHandler<RPEvt> RPEvt
        {
            add => _rpEvt.Publish.AddHandler(value);
            remove => _rpEvt.Publish.RemoveHandler(value);
        }
        public NumBoxVM NumNBox => _numNBox;
        public Subject<string> NumDiffSub => _numDiffSub;
        public Subject<int> QtySub => _qtySub;
        public Subject<bool> OmitConfirmSub => _omitConfirmSub;
        public Subject<string> BtnTitleSub => _btnTitleSub;
        public ICommand ReplaceCmd => _repCmd;
        public string ExchangeName => _exName.contents;
        public string ExpireDayS => _exDayS.contents;
        public string OrderCondS => _ordCondS.contents;
        #endregion

        #region メソッド
        public override void OnActivate() => activate();

        public override void OnDeactivate() => deactivate();

        public FSharpOption<Tuple<string, string>> Serialize() => toSer();

        /// <summary>
        /// Releases the login watcher, the omit-confirm setting binding and the compliance-tap
        /// subscription.
        /// </summary>
        void IDisposable.Dispose()
        {
            logD.Dispose();
            omitSettingDisp.Dispose();
            _sICTapDisp.Dispose();
        }

        /// <summary>
        /// Example: an original condition found in cantChangeSJSet shows the cannot-change label
        /// whatever the switch says; otherwise the label follows the switch, reading change when it
        /// is true and no change when it is false.
        /// </summary>
        internal void setChangeSJLbl() => _changeSJLblSub.Value =
                                                                    cantChangeSJSet.Contains(_orgSJ) ? "変更不可" :
                                                                    _changeSJSub.Value ? "変更する" :
                                                                    "変更しない";

        /// <summary>
        /// StartImmediate runs the ordering workflow on the calling thread up to its first
        /// asynchronous step.
        /// </summary>
        internal void doReplace()
        {
            FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReplaceOrderHelpers.OrderingAsyncWorkflow(this));
            FSharpAsync.StartImmediate(work, null);
        }

        /// <summary>
        /// True only after order info has loaded and while no replace is running.
        /// </summary>
        internal bool canRep() => _rInfoOpt != null && !_orderingSub.Value;

        /// <summary>
        /// Builds the condition editor from the loaded info. The request carries the limit text,
        /// the rates, the last price, the quantity and the trigger condition, so the editor shares
        /// these Subjects with the panel.
        /// </summary>
        internal void setSJ(RepPanelInfo rInfo)
        {
            RepVMCrePrm sjReq = new RepVMCrePrm(_limitSub, _ttRateOptSub, _lastPriceOptSub, _numNBox.NumOptSub, _trgCondSub, postVMsg);
            // Kept before conversion so the label and enable logic can see the original condition
            // even when conversion fails.
            _orgSJ = rInfo.PatternValue;
            var ret = sjToVM(rInfo, _pInfoOptSub, sjReq);
            
            if (ret is ResultCommon<FSharpOption<object>, Unit>.Success succ)
            {
                _sjVMOptSub.Value = succ.item;
            }
            else
            {
                // When the condition cannot be shown, polling stops and the user is told to cancel
                // and reorder, or to amend on the website, before the panel closes.
                disposeOpt(_reqDOpt);
                FSharpAsync.StartImmediate(
                    ViewInteraction.showOKAlertThenClose("アプリ取扱外の執行条件の為、一旦、注文取消後に再度発注を行うか、Webサイトから訂正をおこなってください。", postVMsg),
                    null);
            }
        }

        /// <summary>
        /// Lays saved state over freshly loaded data. pendingSaveData is cleared first, so the
        /// state is applied only once.
        /// </summary>
        internal void applySaveData(ReplacePanelSaveData d)
        {
            pendingSaveData = null;
            // Example: loaded quantity 100 and saved 60 sets the box to 60; saved 150 exceeds the
            // loaded quantity, so an error is logged and thrown. When either value is None, the
            // box is left as it is.
            if (_numNBox.NumOpt is var voptN && d.numOpt is var voptO && voptN != null && voptO != null)
            {
                decimal n = voptN.Value;
                decimal maxO = voptO.Value;
                if (n < maxO)
                {
                    logF.Invoke(LogType.LTERR, "savedN excess n");
                    throw new Exception(ErrorDef.errRetryOrOther);
                }
                _numNBox.NumOpt = FSharpOption<decimal>.Some(maxO);
            }
            _omitConfirmSub.Value = d.omitConfirm;
            _changeSJSub.Value = d.changeSJ;
        }

        /// <summary>
        /// Applies the symbol-detail reply. _rInfoOpt must already hold the order info, because
        /// setSJ reads its Value.
        /// </summary>
        internal void convSAF(JToken jt, RepPanelInfo rInfo)
        {
            // Only the first entry of ResultList is used.
            JObject jObj = (JObject)((JArray)jt["ResultList"]).First;
            Tuple<SymbolInfoSA, SymbolInfoPrice> tuple = JsonParseUtil.parse<Tuple<SymbolInfoSA, SymbolInfoPrice>>(sInfoParserSA, jObj);
            SymbolInfoSA item = tuple.Item1;
            SymbolInfoPrice item2 = tuple.Item2;
            this._sInfoVM.UpdSInfo(true, true, rInfo.SymbolInfo.SymbolInfo);
            this._sInfoVM.UpdSInfoSA(true, item);
            this._sInfoVM.UpdPrice(item2);
            this._pInfoOptSub.Value = FSharpOption<SymbolInfoPrice>.Some(item2);
            // For US stocks the last price is the current price, or, when that is None, the
            // calculated price parsed from the same entry.
            if (rInfo.SecurityKind == SecT.US_Kabushiki)
            {
                this._lastPriceOptSub.Value = item2.currentPriceOption ?? FSharpOption<decimal>.Some(JsonParseUtil.parse<decimal>(calcPriceParser, jObj));
            }
            this.setSJ(this._rInfoOpt.Value);
            this._priceByTick = new ReplaceOrderHelpers.PriceByTickCalculator(tsInfosByGrp(rInfo.SymbolInfo.TickSizeGroup));
            this._limitSub.Value = OrderUtil.limitS(rInfo.SymbolInfo.SymbolInfo.OrdDecsNum, rInfo.PriceRange.Item1, rInfo.PriceRange.Item2, "円");
            // Signals the view that initial data is ready; it fires after the editor, tick pricing
            // and limit text are set up.
            this._rpEvt.Trigger(MELSALIN.Model.RPEvt.RPEInit);
            // Changing the condition is allowed and switched on by default unless the original
            // condition is in cantChangeSJSet.
            bool flag = !cantChangeSJSet.Contains(this._orgSJ);
            this._setChangeSJEnable.Invoke(flag);
            this._changeSJSub.Value = flag;
            this.setChangeSJLbl();
            // Saved data is applied after these defaults, so the saved quantity and condition
            // choice take precedence.
            FSharpOption<ReplacePanelSaveData> fSharpOption = this.pendingSaveData;
            if (fSharpOption != null)
            {
                ReplacePanelSaveData value = fSharpOption.Value;
                this.applySaveData(value);
            }
            // Runs last, so the command becomes enabled only once everything above is set.
            this._repCanE.Invoke(null);
        }

        /// <summary>
        /// Requests symbol details for the order's symbol and exchange. The URL is picked by
        /// security kind, and only the listed fields are selected.
        /// </summary>
        internal void reqSA(RepPanelInfo rInfo)
        {
            Ticket ticket = new Ticket(rInfo.SecurityKind, rInfo.SymbolInfo.SymbolInfo.Symbol, rInfo.SymbolInfo.SymbolInfo.Exchange);
            string qPrm = $"Symbols={ticket.ToString()}" +
                    "&_select=Symbol,Exchange,SecurityType,Price,PriceTime,ChangedPrice,ChangedRatio,PriceStatus,PriceCompare," +
                    "CalculatedPrice,ShortSellingFlag,EXDVText";
            RestUtil.reqSA(modReqBySecT.Invoke(rInfo.SecurityKind, "SymbolDetailListAll"), qPrm,
                new ReplaceOrderHelpers.ConvertSafHandler(this, rInfo),
                new ReplaceOrderHelpers.UnitIgnore());
        }

        /// <summary>
        /// Wraps the amend-info load for one reply in a delayed workflow, so nothing runs until the
        /// workflow is started. The first argument is not used.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal FSharpAsync<Unit> jObjF<a>(a asPoll, JToken jObj) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReplaceOrderHelpers.RepInfoLoadAsync(this, jObj));

        /// <summary>
        /// Once order info has loaded, the request counts as polling.
        /// </summary>
        internal bool asPolling() => _rInfoOpt != null;

        /// <summary>
        /// Stops any earlier request, then starts a new one for this commodity and order ID. The
        /// interval comes from pollingInterval, and each reply is handed to jObjF.
        /// </summary>
        internal void restartReq()
        {
            disposeOpt(_reqDOpt);
            string qPrm = $"Commodity={(int)commodity}&OrderID={ordId}";
            FSharpOption<int> bc = pollingInterval();
            string url = modReqByCom.Invoke(commodity, "ReplacePanel");
            _reqDOpt = FSharpOption<IDisposable>.Some(
                startReq(
                    HttpMethod.Get,
                    url,
                    QueryParam.NewQ(qPrm),
                    null,
                    null,
                    new ReplaceOrderHelpers.AsPollingQuery(this),
                    bc,
                    new ReplaceOrderHelpers.JObjFetcher(this),
                    false,
                    new ModeFlags(false, true)));
        }
        internal void activate() => restartReq();

        /// <summary>
        /// Stops polling and clears the handle; the loaded order info is kept.
        /// </summary>
        internal void deactivate()
        {
            disposeOpt(_reqDOpt);
            _reqDOpt = null;
        }

        /// <summary>
        /// Saves the quantity box value, the condition switch and the omit-confirm flag, leaving
        /// all other fields null. The JSON is returned under the key ReplacePanel along with the
        /// panel parameters needed to rebuild it.
        /// </summary>
        internal FSharpOption<Tuple<string, string>> toSer()
        {
            ReplacePanelPrm sp = new ReplacePanelPrm(commodity, ordId);
            var c = new ReplacePanelSaveData(
                _numNBox.NumOpt,
                _changeSJSub.Value,
                null,
                null, null, null, null, null, null, null, null,
                _omitConfirmSub.Value
                );
            ReplacePanelSaveData d;
            if (this._rInfoOpt != null)
            {
                d = c;
            }
            else
            {
                d = c;
            }
            ReplacePanelSer s = new ReplacePanelSer(sp, d);
            string o = Newtonsoft.Json.JsonConvert.SerializeObject(s, Newtonsoft.Json.Formatting.Indented);
            return FSharpOption<Tuple<string, string>>.Some(Tuple.Create("ReplacePanel", o));
        }
        #endregion
    }
}
