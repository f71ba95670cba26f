/*
 * Builds and runs the view model for one chart screen: it picks the starting interval, bid/ask
 * request type and indicators from the caller's parameters or the saved setting, and exposes
 * buttons and commands that change them. State lives in CommonUtil.Subject values. The constructor
 * wires subscriptions so that changing one subject updates the dependent labels, button states and
 * flags. Changes are pushed to the single chart set or to the multi chart sets through
 * applyToCurChSet, usually followed by saveSetting and a request restart. activate and deactivate
 * start and stop requests, and Dispose tears down the subscriptions made in the constructor.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using System.Runtime.CompilerServices;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Trading;
    using Trading.Orders;
    using Trading.SeriesData;
    using Trading.Chart.Proto;
    using static Trading.Chart.Proto.Controller;
    using static Trading.Chart.BaseTypes;
    using MELSALIN.Common;
    using MELSALIN.Model.CommonType;
    using SymbolInfo = MELSALIN.Model.CommonType.SymbolInfo;
    // ViewModel
    [Serializable]
    public partial class ChartVM : Core.ViewModelBase, IDisposable, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
    {
        /// <summary>
        /// When false, the sub indicator is left out: subOptVal yields None, setIndSetting ignores
        /// non-main changes, and the indicator-setting dialog gets pMode false.
        /// </summary>
        internal readonly bool useSubInd;
        /// <summary>
        /// Held as a ref cell, so the Ticket property and the order overlay read its current
        /// contents on each call.
        /// </summary>
        internal readonly FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticket;
        internal readonly SymbolInfoExVM sInfoVM;
        internal readonly ChartUtil.ChartLayout layout;
        internal readonly CommonUtil.Subject<bool> enable2WaySub;
        /// <summary>
        /// Computed once in the constructor from the ticket's security type. It adds a 60-minute
        /// choice to the interval picker and lets saveSetting store the request type.
        /// </summary>
        internal readonly bool isTFXCFD;
        /// <summary>
        /// Null means None. It is set through OnCloseF (createFullVM does this) and run by OnClose.
        /// </summary>
        internal FSharpOption<FSharpFunc<Unit, Unit>> _onCloseFOpt;
        internal readonly ModelCommonUtil.NeedLoginDelay _needLoginDelay;
        public ModelCommonUtil.NeedLoginDelay NeedLoginDelay { get { return this._needLoginDelay; } }
        internal readonly FSharpFunc<ViewMessage, Unit> postVMsg;
        internal readonly CommonUtil.Subject<Chart.TLineMode> _tLineModeSub;
        internal readonly CommonUtil.Subject<bool> _isTLineModeSub;
        internal readonly CommonUtil.Subject<bool> _readVHSub;
        internal readonly CommonUtil.Subject<DataType> _dTypeSub;
        internal readonly CommonUtil.Subject<ChartUtil.ReqType> _reqTypeSub;
        internal readonly CommonUtil.Subject<bool> _pullRefreshingSub;
        internal readonly CommonUtil.Subject<FSharpOption<string>> _mainOptSub;
        internal readonly CommonUtil.Subject<FSharpOption<string>> _subOptSub;
        internal readonly CommonUtil.Subject<string> _mainSSub;
        internal readonly CommonUtil.Subject<string> _subSSub;
        /// <summary>
        /// Chart data handed in through prmOpt, or None when the chart starts from the saved
        /// setting.
        /// </summary>
        internal readonly FSharpOption<ChDatum[]> _uniDataOpt;
        internal readonly Lazy<Chart.ChartSet> _uniChSet;
        internal readonly Lazy<Chart.ChartSet[]> _multiChSets;
        /// <summary>
        /// Holds the wrapped Lazy rather than a built chart set, so switching views does not create
        /// the other set's charts.
        /// </summary>
        internal readonly CommonUtil.Subject<ChartSetVal> _curChSetSub;
        internal readonly CommonUtil.Subject<bool> _isUniChartSub;
        internal readonly ICommand _readVHandlerCmd;
        internal readonly ModelCommonUtil.OPTBtnVM _dTypeBtnVM;
        internal readonly FSharpList<ModelCommonUtil.OPTBtnVM> _dTypeChoiceVMs;
        internal readonly ModelCommonUtil.OPTBtnVM _reqTypeBtnVM;
        internal readonly ModelCommonUtil.OPTBtnVM _showSeleIndSetBtnVM;
        internal readonly ICommand _toTLineModeCmd;
        internal readonly ICommand _toNormalModeCmd;
        internal readonly ModelCommonUtil.OPTBtnVM _tLineBtnVM;
        internal readonly ModelCommonUtil.OPTBtnVM _tLineMoveBtnVM;
        internal readonly ModelCommonUtil.OPTBtnVM _tLineDeleteBtnVM;
        /// <summary>
        /// Composite of the nine subscriptions made in the constructor. It is released in Dispose.
        /// </summary>
        internal readonly IDisposable _d;
        internal readonly ICommand _toUniCmd;
        internal readonly ICommand _toQuadCmd;
        internal readonly ICommand _ordRegCmd;
        /// <summary>
        /// prmOpt seeds interval, bid/ask, indicators and data (else the saved setting is used);
        /// chDataOpt carries the restored trend-line state.
        /// </summary>
        public ChartVM(FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticket, ChartUtil.ChartLayout layout, SymbolInfoExVM sInfoVM, CommonUtil.Subject<bool> enable2WaySub, FSharpOption<Chart.ChartSetPrm> prmOpt, bool useSubInd, FSharpOption<FSharpOption<ChartData>> chDataOpt)
        {
            // From here on, the indexed items of the saved-setting tuple are used as follows: 1
            // main indicator, 2 sub indicator, 3 indicator state, 4 interval, 5 request type, 6
            // single-chart flag. This is the same order that setIndSetting passes to
            // ChartUtil.saveSetting.
            this.ticket = ticket;
            this.layout = layout;
            this.sInfoVM = sInfoVM;
            this.enable2WaySub = enable2WaySub;
            this.useSubInd = useSubInd;
            this.isTFXCFD = BaseDefUtil.isTFXCFDSecT(ticket.contents.securityType);
            this._onCloseFOpt = null;
            this._needLoginDelay = new ModelCommonUtil.NeedLoginDelay(this);
            this.postVMsg = new ChartClosures.ChartPostMessageFunc(this);
            var oSet = ChartUtil.savedSetting();
            // chDataOpt is a nested option. Trend-line state is restored only when both the outer
            // and the inner option are Some; otherwise the mode starts at TLNone and the flag at
            // false.
            var chData = (chDataOpt != null && chDataOpt.Value != null) ? chDataOpt.Value.Value : null;
            this._tLineModeSub = new CommonUtil.Subject<Chart.TLineMode>(chData != null ? chData.TLineMode : Chart.TLineMode.TLNone);
            this._isTLineModeSub = new CommonUtil.Subject<bool>(chData != null && chData.IsTLineMode);
            this._readVHSub = new CommonUtil.Subject<bool>(false);
            // Each of these seeds takes the caller's parameter when prmOpt is Some, and otherwise
            // falls back to the matching slot of the saved setting.
            this._dTypeSub = new CommonUtil.Subject<DataType>(prmOpt != null ? prmOpt.Value.DataType : oSet.Item4);
            this._reqTypeSub = new CommonUtil.Subject<ChartUtil.ReqType>(prmOpt != null ? prmOpt.Value.reqType2 : oSet.Item5);
            this._pullRefreshingSub = new CommonUtil.Subject<bool>(false);
            this._mainOptSub = new CommonUtil.Subject<FSharpOption<string>>(prmOpt != null ? prmOpt.Value.mainOpt : oSet.Item1);
            this._subOptSub = new CommonUtil.Subject<FSharpOption<string>>(prmOpt != null ? prmOpt.Value.subOpt : oSet.Item2);
            // The two display strings are derived from the option subjects here and kept in sync
            // by the subscriptions further down.
            this._mainSSub = new CommonUtil.Subject<string>(new ChartClosures.OptionToIndicatorStringFunc().Invoke(this._mainOptSub.Value));
            this._subSSub = new CommonUtil.Subject<string>(new ChartClosures.OptionToIndicatorStringAltFunc().Invoke(this._subOptSub.Value));
            this._uniDataOpt = prmOpt != null ? prmOpt.Value.dataOpt2 : null;
            // Neither chart set is built here. Each factory runs on the first read of its
            // Lazy.Value, for example through UniChObj, MultiChObjs or applyToCurChSet.
            this._uniChSet = new Lazy<Chart.ChartSet>(new ChartClosures.MainChartSetFactory { @this = this }.Invoke);
            this._multiChSets = new Lazy<Chart.ChartSet[]>(new ChartClosures.DefaultChartSetsFactory { @this = this }.Invoke);
            // Outside the full layout, the saved flag (Tag 1: "the single chart is showing") picks
            // the starting view; see saveSetting.
            bool startUni = prmOpt != null || layout.Tag != 1 || oSet.Item6;
            this._curChSetSub = new CommonUtil.Subject<ChartSetVal>(startUni ? ChartSetVal.NewUniChartSet(this._uniChSet) : ChartSetVal.NewMultiChartSet(this._multiChSets));
            this._isUniChartSub = new CommonUtil.Subject<bool>(new ChartClosures.UniChartSetTestFunc().Invoke(this._curChSetSub.Value));
            // toCmd returns a tuple; only the command is kept here, and its can-execute always
            // answers true.
            this._readVHandlerCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.ReadVHToggleFunc { @this = this }).Item1;
            FSharpFunc<DataType, string> dtName = new ChartClosures.DataTypeNameFunc();
            this._dTypeBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(dtName.Invoke(this._dTypeSub.Value)), new ChartClosures.PickDTypeFunc { @this = this });
            // A separate subject for the highlighted choice, seeded with the current interval.
            // Button taps write to it, and it is reconciled with _dTypeSub by the wiring below.
            var dTypeChoiceSub = new CommonUtil.Subject<DataType>(this._dTypeSub.Value);
            // The order of this array fixes the index of each choice button: Min1BtnVM through
            // MonthBtnVM read indexes 0 to 5.
            var choices = new[] { DataType.NewBarMin(1), DataType.NewBarMin(5), DataType.NewBarMin(30), DataType.NewBarDay(1), DataType.NewBarWeek(1), DataType.NewBarMonth(1) };
            FSharpFunc<DataType, Unit> setChoice = new ChartClosures.DTypeChoiceSetterFunc(dTypeChoiceSub);
            // Each button's action closes over its own DataType, so tapping the third button
            // writes BarMin(30) into the choice subject.
            this._dTypeChoiceVMs = ListModule.OfArray(choices.Select(dt => new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(dtName.Invoke(dt)), FuncConvert.FromAction<Unit>(_ => setChoice.Invoke(dt)))).ToArray());
            FSharpFunc<ChartUtil.ReqType, string> rtName = new ChartClosures.ReqTypeNameFunc();
            this._reqTypeBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(rtName.Invoke(this._reqTypeSub.Value)), new ChartClosures.PickReqTypeFunc { @this = this });
            // The indicator-setting and trend-line buttons start unnamed.
            this._showSeleIndSetBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), new ChartClosures.ShowSeleIndSettingFunc { @this = this });
            // The login manager is resolved from the service locator. It gates the trend-line
            // command and drives the login handler further down.
            var logMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            // The command can execute only when the IsAccUserPredicate says so. The second item of
            // the tuple is handed to the login handler below.
            var tlCmd = Core.VmUtil.toCmd(new ChartClosures.IsAccUserPredicate(logMgr), new ChartClosures.EnableTLineCreateFunc { @this = this });
            this._toTLineModeCmd = tlCmd.Item1;
            this._toNormalModeCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.DisableTLineFunc { @this = this }).Item1;
            this._tLineBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), new ChartClosures.SetTLCreateFunc { @this = this });
            this._tLineMoveBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), new ChartClosures.SetTLMoveFunc { @this = this });
            this._tLineDeleteBtnVM = new ModelCommonUtil.OPTBtnVM(new CommonUtil.Subject<string>(""), new ChartClosures.SetTLDeleteFunc { @this = this });
            this._toUniCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.SetUniChartSetFunc { @this = this }).Item1;
            this._toQuadCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.SetMultiChartSetFunc { @this = this }).Item1;
            this._ordRegCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.OrderRegisterCommandFunc { @this = this }).Item1;
            // The order/register command has no label.
            this._ordRegCmdSOpt = null;
            this._refreshCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.ApplyStartReqFunc { @this = this }).Item1;
            this._pullRefreshCmd = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.RefreshChartFunc { @this = this }).Item1;
            this._expandingChart = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.ShowFullChartFunc { @this = this }).Item1;
            this._shrinkOnCloseF = Core.VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => true), new ChartClosures.ClosePopupFunc { @this = this }).Item1;
            // Wiring: a picked choice sets the interval; the interval keeps the choice, its buttons
            // and the picker's name in step.
            var choiceEvt = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<DataType>, DataType>(new ChartClosures.DTypeChoiceAddHandler(dTypeChoiceSub), new ChartClosures.DTypeChoiceRemoveHandler(dTypeChoiceSub), new ChartClosures.DTypeHandlerFactory());
            var d1 = CommonExtensions.SubscribeToObservable<DataType>(choiceEvt, new ChartClosures.SetDTypeFunc { @this = this });
            var dTypeEvt = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<DataType>, DataType>(new ChartClosures.DTypeChangedAddFunc(this._dTypeSub), new ChartClosures.DTypeChangedRemoveFunc(this._dTypeSub), new ChartClosures.DTypeHandlerFactoryAlt());
            FSharpList<ModelCommonUtil.OPTBtnVM> choiceVMs = this._dTypeChoiceVMs;
            FSharpFunc<DataType, Unit> onDType = FuncConvert.FromAction<DataType>(v =>
            {
                setChoice.Invoke(v);
                this._dTypeBtnVM.NameSub.Value = dtName.Invoke(v);
                // This lights exactly the button whose interval equals v. For example, with v =
                // BarMin(5) only index 1 is on. With v = BarMin(60), which pickDType offers for
                // TFXCFD, no button is lit.
                for (int i = 0; i < choices.Length; i++)
                    choiceVMs[i].OnSub.Value = choices[i].Equals(v, LanguagePrimitives.GenericEqualityComparer);
            });
            // The starting interval is applied directly, so the choice subject, the picker name
            // and the button states are correct before any change arrives.
            onDType.Invoke(this._dTypeSub.Value);
            var d2 = CommonExtensions.SubscribeToObservable<DataType>(dTypeEvt, onDType);
            var d3 = CommonExtensions.SubscribeToObservable<ChartUtil.ReqType>(this._reqTypeSub.AsObservable(), FuncConvert.FromAction<ChartUtil.ReqType>(v => this._reqTypeBtnVM.NameSub.Value = rtName.Invoke(v)));
            var d4 = CommonExtensions.SubscribeToObservable<FSharpOption<string>>(this._mainOptSub.AsObservable(), FuncConvert.FromAction<FSharpOption<string>>(v => this._mainSSub.Value = new ChartClosures.OptionToIndicatorStringFunc().Invoke(v)));
            var d5 = CommonExtensions.SubscribeToObservable<FSharpOption<string>>(this._subOptSub.AsObservable(), FuncConvert.FromAction<FSharpOption<string>>(v => this._subSSub.Value = new ChartClosures.OptionToIndicatorStringAltFunc().Invoke(v)));
            var d6 = CommonExtensions.SubscribeToObservable<ChartSetVal>(this._curChSetSub.AsObservable(), FuncConvert.FromAction<ChartSetVal>(v => this._isUniChartSub.Value = new ChartClosures.UniChartSetTestFunc().Invoke(v)));
            // Each switch between single and multi view passes the new flag to
            // DTypeButtonEnableFunc.
            var d7 = CommonExtensions.SubscribeToObservable<bool>(this._isUniChartSub.AsObservable(), new ChartClosures.DTypeButtonEnableFunc { @this = this });
            var tlEvt = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Chart.TLineMode>, Chart.TLineMode>(new ChartClosures.TLineModeAddHandlerFunc(this._tLineModeSub), new ChartClosures.TLineModeRemoveHandlerFunc(this._tLineModeSub), new ChartClosures.TLineModeHandlerFactory());
            var d8 = CommonExtensions.SubscribeToObservable<Chart.TLineMode>(tlEvt, new ChartClosures.TLineModeChangedFunc { @this = this });
            // Login changes are handled on the main thread: trend-line command and indicator
            // settings follow whether an account user is logged in.
            FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new ChartClosures.BeginInvokeOnMainThreadFunc();
            FSharpFunc<User, Unit> onUser = new ChartClosures.UserLoginChangedFunc { @this = this, logMgr = logMgr, _toLineModeCanE = tlCmd.Item2 };
            // Every user change is marshalled onto the main thread before onUser runs.
            var d9 = CommonExtensions.SubscribeToObservable<User>(logMgr.CurrentUserOb, FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction<Unit>(_ => onUser.Invoke(u)))));
            // onUser is also run once, right away, with the current user. This sets the
            // login-dependent state without waiting for the observable to emit.
            new ChartClosures.UnitFuncInvoker().Invoke(FuncConvert.FromAction<Unit>(_ => onUser.Invoke(logMgr.CurrentUser)));
            // The disposables are bundled in creation order. Each of the nine subscriptions ends
            // when _d is disposed.
            this._d = System.Reactive.Disposables.StableCompositeDisposable.Create(new[] { d1, d2, d3, d4, d5, d6, d7, d8, d9 });
        }
        public override void OnActivate() { this.activate(); }
        public override void OnDeactivate() { this.deactivate(); }
        public void OnClose()
        {
            // This does nothing unless OnCloseF was assigned. In a full-chart VM from
            // createFullVM, the callback receives both this VM and the new one.
            if (this._onCloseFOpt != null)
                this._onCloseFOpt.Value.Invoke(null);
        }
        public bool IsTFXCFD { get { return this.isTFXCFD; } }
        public ICommand OrdRegCmd { get { return this._ordRegCmd; } }
        internal readonly FSharpOption<string> _ordRegCmdSOpt;
        public FSharpOption<string> OrdRegCmdSOpt { get { return this._ordRegCmdSOpt; } }
        internal readonly ICommand _refreshCmd;
        internal readonly ICommand _pullRefreshCmd;
        internal readonly ICommand _expandingChart;
        internal readonly ICommand _shrinkOnCloseF;
        public MELSALIN.Common.CommonUtil.Subject<Chart.TLineMode> TLineModeSub { get { return this._tLineModeSub; } }
        public MELSALIN.Common.CommonUtil.Subject<bool> IsTLineModeSub { get { return this._isTLineModeSub; } }
        public ICommand ToTLineModeCmd { get { return this._toTLineModeCmd; } }
        public ICommand ToNormalModeCmd { get { return this._toNormalModeCmd; } }
        public ModelCommonUtil.OPTBtnVM TLineBtnVM { get { return this._tLineBtnVM; } }
        public ModelCommonUtil.OPTBtnVM TLineMoveBtnVM { get { return this._tLineMoveBtnVM; } }
        public ModelCommonUtil.OPTBtnVM TLineDeleteBtnVM { get { return this._tLineDeleteBtnVM; } }
        public CommonUtil.Subject<ChartSetVal> CurChartSetSub { get { return this._curChSetSub; } }
        /// <summary>
        /// Reading this forces the single chart set to be created, even while the multi view is
        /// showing.
        /// </summary>
        public Tuple<ChartWrap, ChartController, TouchMgr> UniChObj 
        { 
            get 
            {
                var @this = this;
                return @this.chObj(@this._uniChSet.Value);
            } 
        }
        /// <summary>
        /// Reading this forces the multi chart sets to be created, and pairs each set with its
        /// wrap, controller and touch manager in array order.
        /// </summary>
        public Tuple<Chart.ChartSet, Tuple<ChartWrap, ChartController, TouchMgr>>[] MultiChObjs 
        { 
            get 
            {
                var @this = this;
                Chart.ChartSet[] array = @this._multiChSets.Value; 
                // A null array from the factory stops here with ArgumentNullException instead of
                // failing later in the loop.
                if (array != null) {   } else { throw new ArgumentNullException("array"); };
                var result = new Tuple<Chart.ChartSet, Tuple<ChartWrap, ChartController, TouchMgr>>[array.Length];
                for(int i = 0; i < result.Length; i++)
                {
                    var item = array[i];
                    result[i] = new Tuple<Chart.ChartSet, Tuple<ChartWrap, ChartController, TouchMgr>>(item, @this.chObj(item));
                }
                return result;
            } 
        }
        public MELSALIN.Common.CommonUtil.Subject<bool> IsUniChartSub { get { return this._isUniChartSub; } }
        public ICommand ToUniCmd { get { return this._toUniCmd; } }
        public ICommand ToQuadCmd { get { return this._toQuadCmd; } }
        public ICommand ReadVHandlerCmd { get { return this._readVHandlerCmd; } }
        public MELSALIN.Common.CommonUtil.Subject<bool> IsReadVHSub { get { return this._readVHSub; } }
        public FSharpList<ModelCommonUtil.OPTBtnVM> DTypeBtnVMs { get { return this._dTypeChoiceVMs; } }
        /// <summary>
        /// These indexes follow the choices array built in the constructor.
        /// </summary>
        public ModelCommonUtil.OPTBtnVM Min1BtnVM { get { return this._dTypeChoiceVMs[0]; } }
        public ModelCommonUtil.OPTBtnVM Min5BtnVM { get { return this._dTypeChoiceVMs[1]; } }
        public ModelCommonUtil.OPTBtnVM Min30BtnVM { get { return this._dTypeChoiceVMs[2]; } }
        public ModelCommonUtil.OPTBtnVM DayBtnVM { get { return this._dTypeChoiceVMs[3]; } }
        public ModelCommonUtil.OPTBtnVM WeekBtnVM { get { return this._dTypeChoiceVMs[4]; } }
        public ModelCommonUtil.OPTBtnVM MonthBtnVM { get { return this._dTypeChoiceVMs[5]; } }
        public ModelCommonUtil.OPTBtnVM ShowSeleIndSetBtnVM { get { return this._showSeleIndSetBtnVM; } }
        public ModelCommonUtil.OPTBtnVM DTypeBtnVM { get { return this._dTypeBtnVM; } }
        public ModelCommonUtil.OPTBtnVM ReqTypeBtnVM { get { return this._reqTypeBtnVM; } }
        public ChartVM CreateFullVM() { var @this = this; { return @this.createFullVM(); } }
        public void ShowFullChart() { var @this = this; { @this.showFullChart(); } }
        public ICommand ExpandingChart { get { return this._expandingChart; } }
        public ICommand ShrinkOnCloseF { get { return this._shrinkOnCloseF; } }
        public Tuple<DataType, ChartUtil.ReqType, FSharpOption<ChDatum[]>, FSharpOption<string>, FSharpOption<string>> ChPrm 
        {
            get 
            {
                var @this = this; 
                return @this.GetChPrm();
            }
        }
        /// <summary>
        /// Write-only. Each assignment replaces the callback, wrapped as Some.
        /// </summary>
        public FSharpFunc<Unit, Unit> OnCloseF { set { this._onCloseFOpt = FSharpOption<FSharpFunc<Unit, Unit>>.Some(value); } }
        public CommonUtil.Subject<bool> PullRefreshingSub { get { return this._pullRefreshingSub; } }
        public ICommand PullRefreshCmd { get { return this._pullRefreshCmd; } }
        public ICommand RefreshCmd { get { return this._refreshCmd; } }
        public ChartUtil.ChartLayout Layout { get { return this.layout; } }
        public SymbolInfoExVM SInfoVM { get { return this.sInfoVM; } }
        public FSharpOption<Tuple<string, string>> Serialize() { var @this = this; { return @this.toSer(); } }
        public MELSALIN.Model.BaseDef.Ticket Ticket { get { return this.ticket.contents; } }
        // Display의 '등록' 버튼을 클릭시 호출됩니다.
        void IDisplayRegisterAndOrderAction.Show()
        {
            // The overlay content is built from the current ticket and the current two-way flag
            // value read at click time, shown with a default bottom overlay.
            this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(
                                    FSharpFunc<MELSALIN.Model.BaseDef.Ticket, bool>.InvokeFast(OrderUtil.toOrdTypeSeleVM, this.ticket.contents, this.enable2WaySub.Value),
                                    new BottomOverwrapVM()));
        }
        /// <summary>
        /// The layout type is recomputed on each read from the layout and the ticket's current
        /// security type.
        /// </summary>
        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType { get { return ChartUtil.sInfoLType(this.layout, this.ticket.contents.securityType); } }
        /// <summary>
        /// The single chart set's Lazy goes through DisposeIfCreated, then the constructor
        /// subscriptions and the login-delay helper are disposed.
        /// </summary>
        void IDisposable.Dispose() { var @this = this; { ChartClosures.DisposeIfCreated(@this._uniChSet); @this._d.Dispose(); ((IDisposable)@this._needLoginDelay).Dispose(); } }
        /// <summary>
        /// Routes a chart set's info, JSON and error events into this VM: symbol info updates, the
        /// two-way flag and the error alert. The returned subscriptions are not kept.
        /// </summary>
        internal void attachEvt(Chart.ChartSet chSet)
        {
            CommonExtensions.SubscribeToObservable<ChartUtil.ChartInfo>(chSet._infoEvt.Publish, new ChartClosures.ApplySymbolInfoFunc(this));
            CommonExtensions.SubscribeToObservable<JToken>(chSet._jObjEvt.Publish, new ChartClosures.ApplyEnable2WayFunc(this));
            CommonExtensions.SubscribeToObservable<string>(chSet._errEvt.Publish, new ChartClosures.ShowErrorAlertFunc(this));
        }
        /// <summary>
        /// The sub indicator key, or None when useSubInd is false. GetChPrm and therefore
        /// createFullVM pass it on.
        /// </summary>
        internal FSharpOption<string> subOptVal() { if (this.useSubInd) { return this._subOptSub.Value; } else { return null; } }
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        internal void applyToCurChSet(bool applyUni, bool applyQuad, FSharpFunc<bool, FSharpFunc<Chart.ChartSet, Unit>> f)
        {
            ChartSetVal curV = this._curChSetSub.Value;
            if (applyUni)
            {
                if (!(curV is ChartSetVal.MultiChartSet))
                {
                    // Any value that is not MultiChartSet is treated as UniChartSet, and its Lazy
                    // is forced here.
                    f.Invoke(true).Invoke((curV as ChartSetVal.UniChartSet).SingleChartSet.Value);
                }
                else if (applyQuad)
                {
                    var quadChs = (curV as ChartSetVal.MultiChartSet)._vs;
                    var f1 = f.Invoke(false);
                    var array = quadChs.Value;
                    if (array != null) {   } else { throw new ArgumentNullException("array"); };
                    foreach (var ch in array)
                        f1.Invoke(ch);
                }
            }
            else if (applyQuad && (curV is ChartSetVal.MultiChartSet))
            {
                var quadChs = (curV as ChartSetVal.MultiChartSet)._vs;
                var f1 = f.Invoke(false);
                var array = quadChs.Value;
                if (array != null) {   } else { throw new ArgumentNullException("array"); };
                foreach (var ch in array)
                    f1.Invoke(ch);
            }
        }
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        internal void setIndSetting(bool isMain, FSharpOption<string> indKeyOpt, FSharpList<Tuple<string, Tuple<string, Tuple<double, double>>[]>> indPrmsList)
        {
            // A sub-indicator change with the sub indicator disabled returns without touching
            // subjects, the saved setting or the charts.
            if (!this.useSubInd && !isMain)
            {
                return;
            }
            else
            {
                // The indicator parameters are saved for the current interval, not the saved one.
                var selectedIndState = ChartUtil.toSavePrm(this._dTypeSub.Value, indPrmsList);
                if (isMain)
                    this._mainOptSub.Value = indKeyOpt;
                else
                    this._subOptSub.Value = indKeyOpt;
                var oSet = ChartUtil.savedSetting();
                var ord = oSet.Item5;
                var pad = oSet.Item6;
                var dType = oSet.Item4;
                // Slots 4 to 6 are written back exactly as read, so this persists only the two
                // indicator keys and the indicator state.
                ChartUtil.saveSetting(this._mainOptSub.Value, this._subOptSub.Value, selectedIndState, dType, ord, pad);
                // The new key goes to every visible chart, in either view.
                this.applyToCurChSet(true, true, new ChartClosures.SetIndicatorFunc(isMain, indKeyOpt));
            }
        }
        internal void showSeleIndSetting()
        {
            FSharpFunc<bool, Core.ViewModelBase> f = new ChartClosures.IndSettingVMFactory(this);
            bool pMode;
            // Without the sub indicator, pMode is always false. With it, pMode is true only while
            // the single chart is showing.
            if (this.useSubInd)
            {
                var cur = this._curChSetSub.Value;
                pMode = cur is ChartSetVal.UniChartSet;
            }
            else
                pMode = false;
            var x = new ChartSeleIndSettingVM(this._mainSSub, this._subSSub, pMode, f);
            // The dialog gets the live display-string subjects, so it can read the current
            // indicator names.
            this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(x, new BottomOverwrapVM(10f)));
        }
        internal void saveSetting()
        {
            try
            {
                // A read-modify-write of the saved setting. Slots 1 to 3 go back unchanged, the
                // current interval fills slot 4, the request type is stored only for TFXCFD
                // (otherwise the saved one is kept), and slot 6 is rewritten only in the full
                // layout.
                var oSet = ChartUtil.savedSetting();
                var mold = oSet.Item2;
                var ord = oSet.Item5;
                var one = oSet.Item3;
                var dType = oSet.Item1;
                var pad = oSet.Item6;
                var orderToBeSaved = this.isTFXCFD ? this._reqTypeSub.Value : ord;
                // In the full layout, slot 6 records whether the single chart is showing; the
                // constructor reads it back to choose the starting view.
                var preSubInd = this.layout.Tag == 1 ? (this._curChSetSub.Value is ChartSetVal.MultiChartSet == false) : pad;
                ChartUtil.saveSetting(dType, mold, one, this._dTypeSub.Value, orderToBeSaved, preSubInd);
            }
            catch (Exception ex)
            {
                // Any failure in reading or writing is not rethrown. It is logged and alerted
                // through an async computation started on the current thread.
                var comp = ViewInteraction.exLogAlert("ChartVM.saveSetting", ex);
                FSharpAsync.StartImmediate(comp, null);
            }
        }
        internal void saveSettingAndRestartReq()
        {
            var @this = this;
            this.saveSetting();
            // The save happens before requests are rebuilt on all current chart sets, in both
            // single and multi views.
            @this.applyToCurChSet(true, true, new ChartClosures.CreateReqSetFunc());
        }
        internal void setDType(DataType v) { var @this = this; { 
            var a = @this._dTypeSub.Value;
            // Setting the current interval again does nothing: no chart update, save or restart.
            // This stops an echo of the same value from the choice subject from causing a reload.
            if (!a.Equals(v, LanguagePrimitives.GenericEqualityComparer))
            {
                @this._dTypeSub.Value = v;
                // Only the single chart set takes the new interval; in multi view no set is
                // touched, though the save and restart below still run.
                @this.applyToCurChSet(true, false, new ChartClosures.SetDataTypeFunc(v));
                @this.saveSettingAndRestartReq();
            }
            else { }
        } }
        internal void setReqType(ChartUtil.ReqType v) { var @this = this; { 
            // As in setDType, an unchanged value is ignored. A different value is applied to every
            // visible chart set, in either view.
            if (@this._reqTypeSub.Value != v)
            {
                @this._reqTypeSub.Value = v;
                @this.applyToCurChSet(true, true, new ChartClosures.SetReqTypeFunc(v));
                @this.saveSettingAndRestartReq();
            }
            else { }

        } }
        internal void pickDType()
        {
            var xs = new[] { DataType.NewBarMin(1), DataType.NewBarMin(5), DataType.NewBarMin(30) };
            var ys = new[] { DataType.NewBarDay(1), DataType.NewBarWeek(1), DataType.NewBarMonth(1) };
            // Order of choices: 1, 5, 30 minutes, then 60 minutes only for TFXCFD, then day, week,
            // month. That gives 6 entries normally and 7 for TFXCFD.
            var rightList = this.isTFXCFD
                            ? xs.Concat(new[] { DataType.NewBarMin(60) }).Concat(ys)
                            : xs.Concat(ys);
            var selectableDTypes = rightList.Select(x => Tuple.Create(ChartUtil3.dtToName(x), x)).ToArray();
            var ss = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ChartClosures.PickDTypeComputation(this, selectableDTypes));
            FSharpAsync.StartImmediate(ss, null); // delay를 이용하면 비롯 Tuple이 argument로 들어가더라도 계산을 뒤로 미룹니다.
        }
        internal void pickReqType()
        {
            // Three request types are offered, each paired with its display name, in the order
            // Bid, Ask, Normal.
            var selectableRTypes = new[] { ChartUtil.ReqType.Bid, ChartUtil.ReqType.Ask, ChartUtil.ReqType.Normal }
                    .Select(x => Tuple.Create(ChartUtil3.reqTToName(x), x)).ToArray();
            var rs = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ChartClosures.PickReqTypeComputation(this, selectableRTypes));
            FSharpAsync.StartImmediate(rs, null); // delay를 이용하면 비롯 Tuple이 argument로 들어가더라도 계산을 뒤로 미룹니다.
        }
        /// <summary>
        /// Acts as a toggle: choosing the active mode again clears it to TLNone, and any other mode
        /// replaces it. For example, from TLNone, the same mode twice gives that mode and then
        /// TLNone.
        /// </summary>
        internal void setTL(Chart.TLineMode tl) { var @this = this; { var a = @this._tLineModeSub; a.Value = @this._tLineModeSub.Value.Equals(tl, LanguagePrimitives.GenericEqualityComparer) ? Chart.TLineMode.TLNone : tl; } }
        internal void recreateReqSet() { var @this = this; { @this.applyToCurChSet(true, true, new ChartClosures.ApplyChartSetSettingsFunc(@this)); } }
        // only chartset setting is changed and chart restart is needed.
        internal void setChSet(ChartSetVal v) { var @this = this; { @this._curChSetSub.Value = v; @this.saveSetting(); @this.recreateReqSet(); } }
        internal void restartReq() { var @this = this; { @this.applyToCurChSet(true, true, new ChartClosures.CreateReqSetAltFunc()); } }
        internal void activate() { this.sInfoVM.LayoutSub.Value = ChartUtil.sInfoLType(this.layout, this.ticket.contents.securityType);
            // Subscribes the symbol-info VM with a restart callback, then starts requests on
            // whichever chart sets are current.
            this.sInfoVM.Subscribe(new ChartClosures.RestartReqFunc(this), this.ticket, this.postVMsg); 
            this.applyToCurChSet(true, true, new ChartClosures.StartReqAltFunc()); }
        /// <summary>
        /// Stops requests on the current chart sets, in both single and multi views.
        /// </summary>
        internal void deactivate() { this.applyToCurChSet(true, true, new ChartClosures.StopCurReqFunc()); }
        internal Tuple<DataType, ChartUtil.ReqType, FSharpOption<ChDatum[]>, FSharpOption<string>, FSharpOption<string>> GetChPrm()
        {
            var @this = this;
            //  this.uniChSet는 가시화 되어 있을 수도 있고, !!아직 안 되어 있을 수도 있다. 이를 체크해서 한다.
            var contVal = this._curChSetSub.Value is ChartSetVal.UniChartSet && this._uniChSet.IsValueCreated ? this._uniChSet.Value.dataOpt() : null;
            // Tuple order: interval, request type, chart data, main indicator key, sub indicator
            // key (None when the sub indicator is off).
            return new Tuple<DataType, ChartUtil.ReqType, FSharpOption<ChDatum[]>, FSharpOption<string>, FSharpOption<string>>(this._dTypeSub.Value, this._reqTypeSub.Value, contVal, this._mainOptSub.Value, @this.subOptVal());
        }
        internal ChartVM createFullVM()
        {
            var @this = this;
            // A new symbol-info VM is built for the full layout, and the omit code, symbol info,
            // name and last OHLC price are copied from this one when present.
            var symbolInfoExVM = new SymbolInfoExVM(this.sInfoVM.OmitCode, ChartUtil.sInfoLType(ChartUtil.ChartLayout.CLFull, this.ticket.contents.securityType)); 
            OptionModule.Iterate<SymbolInfo>(new ChartClosures.UpdSInfoFunc(symbolInfoExVM), this.sInfoVM.SInfoOpt);
            symbolInfoExVM.NameSub.Value = this.sInfoVM.NameSub.Value;
            OptionModule.Iterate<SymbolInfoPriceOHLC>(new ChartClosures.UpdOHLCPriceFunc(symbolInfoExVM), this.sInfoVM.LastOHLCPOpt);
            var msg = @this.GetChPrm();
            var x = msg.Item5;
            var reqType = msg.Item2;
            var y = msg.Item4;
            var typ = msg.Item1;
            var contVal = msg.Item3;
            // The parameters mirror GetChPrm, so the full chart opens with this chart's interval,
            // request type, indicators and, if present, its data.
            var prms = new Chart.ChartSetPrm(contVal, typ, reqType, y, x, false);
            // Because prmOpt is Some, the new VM ignores the saved setting for its seeds and
            // starts in the single view. Passing null for chDataOpt starts its trend-line state
            // fresh.
            var newChartVM = new ChartVM(this.ticket, ChartUtil.ChartLayout.CLFull, symbolInfoExVM, this.enable2WaySub, FSharpOption<Chart.ChartSetPrm>.Some(prms), @this.useSubInd, null);
            // When the full chart closes, ApplyChPrmFunc receives both this VM and the new one
            // through OnClose.
            newChartVM.OnCloseF = new ChartClosures.ApplyChPrmFunc(this, newChartVM);
            return newChartVM;
        }
        internal void showFullChart()
        {
            var @this = this;
            var x = @this.createFullVM();
            // Creates the full-chart VM and posts it to be shown as a popup.
            this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(x));
        }
        internal FSharpOption<Tuple<string, string>> toSer()
        {
            // Only the full layout is serialized. It produces a pair whose key is "Chart" and
            // whose JSON holds the ticket text, omit code, layout, and the two trend-line values
            // that the constructor reads back from chDataOpt. Other layouts give None.
            if (this.layout.Tag == 1)
            {
                var prm = new ChartPrm(this.ticket.contents.ToString(), this.sInfoVM.OmitCode, this.sInfoVM.LayoutSub.Value);
                var data = new ChartData(this._isTLineModeSub.Value, this._tLineModeSub.Value);
                var ser = new ChartSer(prm, data);
                var settContent = JsonConvert.SerializeObject(ser);
                return FSharpOption<Tuple<string, string>>.Some(new Tuple<string, string>("Chart", settContent));
            }
            else { return null; }
        }
        /// <summary>
        /// Collects a chart set's wrap, controller and touch manager into one tuple for the view to
        /// bind to.
        /// </summary>
        internal Tuple<ChartWrap, ChartController, TouchMgr> chObj(Chart.ChartSet chSet) { return new Tuple<ChartWrap, ChartController, TouchMgr>(chSet._chartWrap, chSet._controller, chSet._tMgr); }

    }
}
