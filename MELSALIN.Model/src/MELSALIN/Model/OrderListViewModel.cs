/*
 * Drives an order list screen: it builds an order query from the chosen commodity and the refine
 * filters, sends it through the base list class with polling, and turns each reply into rows,
 * display flags and refine-panel choices. The constructor wires three inputs that lead to a
 * request: the commodity buttons, the refine panel's result event (through _evtRefineExecuteResult
 * and updateRequestString) and the logged-in user stream, which is handled on the main thread.
 * convF handles a full reply and sets exactly one of the message, nothing, too-many or list flags.
 * It then asks SymbolDetailListAll about the rows' symbols, and convSAF merges that reply into the
 * rows by Symbol and Exchange; convpF merges polled updates the same way. Every public and
 * interface member calls FailInit while initStage is below 1.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Ops = Microsoft.FSharp.Core.Operators;
using Runtime = Microsoft.FSharp.Core.Operators.Unchecked;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using MELSALIN.Common;
using Trading.Orders;
namespace MELSALIN.Model {
  /// <summary>
  /// All request state lives in mutable fields that _request and updateRequestString read. The
  /// class implements IKVReqChanger so that row owners can register and be folded into polling
  /// tickets.
  /// </summary>
  [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
  public class OrderListViewModel : ListKVVM, IDisposable, IKVReqChanger {
    /// <summary>
    /// Self reference that CheckThis uses for every call into the base list: RequestWithUrl,
    /// SetKVList, UpdateKVLists, Stop, ResultList and LoadingVM.
    /// </summary>
    internal FSharpRef<OrderListViewModel> @this;
    /// <summary>
    /// Sends view messages outward; ToSelectMenuView and _refineViewShow post their overlays
    /// through it.
    /// </summary>
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    internal CommonServices.ILoginMgr _loginMgr;
    internal Setting.ISettingMgr _settingMgr;
    internal ForeignSetting.ForeignReqHelper _fReqHelper;
    /// <summary>
    /// Backs CanUse. Its setter is not kept as a field and reaches only the user-change handler
    /// built in the constructor.
    /// </summary>
    internal FSharpRef<bool> _canUse;
    /// <summary>
    /// Refine-panel choices parsed from the latest full reply. It is None until convF has run once,
    /// and _refineViewShow hands it to the panel.
    /// </summary>
    internal FSharpOption<OrderRefineSearchParameter> _orders;
    internal OrderRefineSearchViewModel _orderRefineSearchVM;
    /// <summary>
    /// Commodity code placed after "Commodity=" by updateRequestString and by the transition path
    /// in _request.
    /// </summary>
    internal string _reqCommodity;
    /// <summary>
    /// Query string sent by _request. updateRequestString rebuilds it, and a pending transition
    /// symbol replaces it.
    /// </summary>
    internal string _requestString;
    /// <summary>
    /// One-shot symbol filter. FilterByTransition sets it, and the next _request clears it after
    /// using it.
    /// </summary>
    internal FSharpOption<string> _requestStringByTransition;
    /// <summary>
    /// These filter fields are copied from the panel result by _evtRefineExecuteResult and turned
    /// into query text by updateRequestString; an empty string or false means no filter.
    /// </summary>
    internal string _reqSymbol;
    internal bool _reqIsActive;
    internal bool _reqIsNotActive;
    internal bool _reqExec;
    internal string _reqSortKey;
    internal string _reqSort;
    internal string _reqAccType;
    internal BaseDef.Commodity _curCmdy;
    /// <summary>
    /// Whether to show the open-account prompt; within this class only setOpenAcVis writes it.
    /// </summary>
    internal CommonUtil.Subject<bool> _openAcVis;
    internal CommonUtil.Subject<BaseDef.Commodity> _commodity;
    /// <summary>
    /// Button view models in the order of the commodity table built in the constructor; SSVM to
    /// CFDVM read them by index.
    /// </summary>
    internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;
    /// <summary>
    /// Each display flag is a ref for reading plus a setter from ToProp; convF and visibleClear
    /// change the flags only through these setters.
    /// </summary>
    internal FSharpFunc<bool, Unit> setNothingVisible;
    internal FSharpRef<bool> _nothingVisible;
    internal FSharpFunc<bool, Unit> setMessageVisible;
    internal FSharpRef<bool> _messageVisible;
    internal FSharpFunc<bool, Unit> setListVisible;
    internal FSharpRef<bool> _listVisible;
    internal FSharpFunc<bool, Unit> setTooMenyItemsVisible;
    internal FSharpRef<bool> _tooMenyItemsVisible;
    internal JsonParseUtil.JsonParser<OrderRefineSearchParameter> orderRefineParser;
    internal JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string, string, string, string, string, string>> forSymbolParser;
    internal FSharpEvent<VisibleMessage> evtOrderListView;
    /// <summary>
    /// Row owners registered through IKVReqChanger; StartPoll folds them into _qutQP.
    /// </summary>
    internal IEnumerable<IKVOwner> _kvOwnerQP;
    /// <summary>
    /// Symbol tickets. convF fills it from ResultList, StartPoll rebuilds it from the registered
    /// owners, and StopPoll empties it.
    /// </summary>
    internal IEnumerable<string> _qutQP;
    /// <summary>
    /// Subscription to the refine panel's execute-result event.
    /// </summary>
    internal IDisposable _resultEvt;
    /// <summary>
    /// Subscription to the login manager's user stream; Dispose and avoidOptimizeF dispose it.
    /// </summary>
    internal IDisposable _d;
    internal AppsFlyerVM _AppsFlyerVM;
    /// <summary>
    /// Set to 1 in the constructor before any subscription is made, so handlers that fire during
    /// construction pass the checks.
    /// </summary>
    internal int initStage;
    /// <summary>
    /// Orders of the logged-in account, one list "ResultList" (rows told apart by their place in
    /// the reply), opened on stock orders. Picking a commodity button asks for that commodity's
    /// orders; the refine panel's result re-filters the request; a user who is not an account user
    /// gets the list cleared.
    /// </summary>
    public OrderListViewModel() : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) })) {
      // Must be set first, because later calls through CheckThis read this reference.
      @this = new FSharpRef<OrderListViewModel>(this);
      postVMsg = new OrderRefineUtil.OrderListVMsgForwarder(this);
      _loginMgr = MELSALIN.Services.resolve<CommonServices.ILoginMgr>();
      _settingMgr = (Setting.ISettingMgr) MELSALIN.Services.resolveByType(typeof(Setting.ISettingMgr));
      _fReqHelper = new ForeignSetting.ForeignReqHelper();
      _orders = null;
      _orderRefineSearchVM = new OrderRefineSearchViewModel();
      _reqCommodity = "1";
      _requestString = string.Empty;
      _requestStringByTransition = null;
      _reqSymbol = string.Empty;
      _reqSortKey = string.Empty;
      _reqSort = string.Empty;
      _reqAccType = string.Empty;
      _curCmdy = BaseDef.Commodity.Genbutsu;
      _openAcVis = new CommonUtil.Subject<bool>(false);
      evtOrderListView = new FSharpEvent<VisibleMessage>();
      _kvOwnerQP = SeqModule.Empty<IKVOwner>();
      _qutQP = SeqModule.Empty<string>();
      _AppsFlyerVM = new AppsFlyerVM();
      // The CanUse setter (Item2) is kept only in this local, for the user-change handler built
      // near the end of the constructor.
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> canUse = ToProp<bool>(false).Invoke("CanUse");
      _canUse = canUse.Item1;
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> nothingVisible = ToProp<bool>(false).Invoke("NothingVisible");
      _nothingVisible = nothingVisible.Item1;
      setNothingVisible = nothingVisible.Item2;
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> messageVisible = ToProp<bool>(false).Invoke("MessageVisible");
      _messageVisible = messageVisible.Item1;
      setMessageVisible = messageVisible.Item2;
      // ListVisible starts true and the other three flags start false, so the list shows until the
      // first reply says otherwise.
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> listVisible = ToProp<bool>(true).Invoke("ListVisible");
      _listVisible = listVisible.Item1;
      setListVisible = listVisible.Item2;
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> tooMenyItemsVisible = ToProp<bool>(false).Invoke("TooMenyItemsVisible");
      _tooMenyItemsVisible = tooMenyItemsVisible.Item1;
      setTooMenyItemsVisible = tooMenyItemsVisible.Item2;

      // Commodity, then Symbol, SymbolCode, Exchange, AccountType, Note and CashMargin of one row.
      forSymbolParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<int>("Commodity", new OrderRefineUtil.JTokenIntConverterA()), new OrderRefineUtil.SymbolParser());
      // The refine panel's symbol choices are the symbols of the reply's rows; a reply without
      // rows (an error reply) gives none.
      JsonParseUtil.JsonParser<OrderSymbol> orderSymbolParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Symbol", new OrderRefineUtil.JTokenStringFormatterA()), new OrderRefineUtil.OrderSymbolParser());
      // The alternative operator tries the ResultList parser first and falls back to
      // OrderRefineSearchParameter(0, empty array) when that parser fails; convF stores the
      // outcome in _orders.
      orderRefineParser = FSharpFunc<JsonParseUtil.JsonParser<OrderRefineSearchParameter>, OrderRefineSearchParameter>.InvokeFast(JsonParseUtil.op_LessBarGreater<OrderRefineSearchParameter>(),
        JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(orderSymbolParser)), new OrderRefineUtil.OrderRefineSearchParameterParser()),
        new OrderRefineSearchParameter(0, new OrderSymbol[0]));

      // One button per commodity, in the order SSVM, ISVM, FSVM, OSVM, FXVM and CFDVM read them.
      Tuple<CommonUtil.Subject<BaseDef.Commodity>, FSharpList<ModelCommonUtil.OPTBtnVM>> cmdy = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
        new Tuple<ChoiceSType, BaseDef.Commodity>(ChoiceSType.NewS("現物"), BaseDef.Commodity.Genbutsu),
        new Tuple<ChoiceSType, BaseDef.Commodity>(ChoiceSType.NewS("信用"), BaseDef.Commodity.Sinyou),
        new Tuple<ChoiceSType, BaseDef.Commodity>(ChoiceSType.NewS("先物"), BaseDef.Commodity.Sakimono),
        new Tuple<ChoiceSType, BaseDef.Commodity>(ChoiceSType.NewS("オプション"), BaseDef.Commodity.Option),
        new Tuple<ChoiceSType, BaseDef.Commodity>(ChoiceSType.NewS("FX"), BaseDef.Commodity.Tfx),
        new Tuple<ChoiceSType, BaseDef.Commodity>(ChoiceSType.NewS("CFD"), BaseDef.Commodity.CFD) })), BaseDef.Commodity.Genbutsu);
      // The subject starts at Genbutsu, matching _curCmdy and the stock request the constructor
      // issues.
      _commodity = cmdy.Item1;
      _bvms = cmdy.Item2;
      initStage = 1;
      // Each change of the commodity subject is passed to CommodityChangeHandler together with
      // this view model.
      CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<BaseDef.Commodity>, BaseDef.Commodity>(new OrderRefineUtil.CommoditySubscriber(_commodity), new OrderRefineUtil.CommodityUnsubscriber(_commodity), new OrderRefineUtil.CommodityHandlerFactory()),
        new OrderRefineUtil.CommodityChangeHandler { @this = this });

      // Panel results reach _evtRefineExecuteResult through this forwarder; the subscription is
      // kept in _resultEvt.
      _resultEvt = ObservableModule.Subscribe(new OrderRefineUtil.RefineExecuteResultForwarder { @this = this }, _orderRefineSearchVM.OrderRefineExecuteResultEvt);
      FSharpFunc<FSharpFunc<Unit, Unit>, Unit> onMain = new OrderRefineUtil.MainThreadInvoker();
      FSharpFunc<User, Unit> onUser = new OrderRefineUtil.UserChangeHandler { @this = this, setCanUse = canUse.Item2 };
      // Each user pushed by CurrentUserOb is handed to UserChangeHandler inside a main-thread
      // invocation, so the handler, which also holds the CanUse setter, runs on the main thread.
      _d = ObservableModule.Subscribe(FuncConvert.FromAction<User>(u => onMain.Invoke(FuncConvert.FromAction(() => onUser.Invoke(u)))), _loginMgr.CurrentUserOb);

      // The first request asks for the stock orders with no filter.
      new OrderRefineUtil.OrderListClearAction(this).Invoke(null);
    }
    /// <summary>
    /// On each activation the clear action goes to the foreign request helper's IfChangedF. The
    /// open-account prompt is then checked again for the current user and commodity, and the list
    /// is requested with the current request string.
    /// </summary>
    public override void OnActivate() {
      OrderListViewModel a = this;
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      _fReqHelper.IfChangedF((OrderRefineUtil.OrderListClearAction) (new OrderRefineUtil.OrderListClearAction(this)));
      a.setOpenAcVis();
      _request();
    }
    /// <summary>
    /// Returns true unconditionally, marking this view as one that needs a login.
    /// </summary>
    public override bool HaveToLogin() {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      return true;
    }
    /// <summary>
    /// Resends the current request string without rebuilding it from the filters.
    /// </summary>
    public void RefreshRequest() {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      _request();
    }
    public void RefineViewShow() {
      OrderListViewModel a = this;
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      a._refineViewShow();
    }
    /// <summary>
    /// A new command object is created on each read; executing it runs RefineViewShowAction for
    /// this view model.
    /// </summary>
    public ICommand RefineViewShowCmd {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return MELSALIN.Model.Core.VmUtil.toEverCmd((OrderRefineUtil.RefineViewShowAction) (new OrderRefineUtil.RefineViewShowAction(this)));
      }
    }
    /// <summary>
    /// Opens the per-order menu for row x as a bottom overlay. Any exception is unwrapped from
    /// RuntimeWrappedException, logged as an error and swallowed.
    /// </summary>
    public void ToSelectMenuView(IKVOwner x) {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      Unit a;
      try {
        a = postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderSelectMenuViewModel(x), new BottomOverwrapVM()));
      }
      catch (Exception d) {
        object c = d is global::System.Runtime.CompilerServices.RuntimeWrappedException ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException) d).WrappedException : d;
        Exception b = (Exception) c;
        string a_ = ((object) b).ToString();
        Log.logF.Invoke(Log.LogType.LTERR, a_);
        a = null;
      }
    }
    /// <summary>
    /// Handlers are attached to and removed from the event published by evtOrderListView.
    /// </summary>
    public event FSharpHandler<VisibleMessage> OrderListViewEvt {
      add {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        ((IDelegateEvent<FSharpHandler<VisibleMessage>>) evtOrderListView.Publish).AddHandler(value);
      }
      remove {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        ((IDelegateEvent<FSharpHandler<VisibleMessage>>) evtOrderListView.Publish).RemoveHandler(value);
      }
    }
    /// <summary>
    /// Reads the current user on every access rather than a cached value.
    /// </summary>
    public bool IsFXKouza {
      get {
        OrderListViewModel a = this;
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return a.isFXKouza();
      }
    }
    public bool IsCFDKouza {
      get {
        OrderListViewModel a = this;
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return a.isCFDKouza();
      }
    }
    public bool CanUse {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _canUse.contents;
      }
    }
    public CommonUtil.Subject<BaseDef.Commodity> Commodity {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _commodity;
      }
    }
    /// <summary>
    /// None until the first full reply has been parsed.
    /// </summary>
    public FSharpOption<OrderRefineSearchParameter> FilterParam {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _orders;
      }
    }
    /// <summary>
    /// Returns a new relay on each read, built around this view model.
    /// </summary>
    public FSharpFunc<OrderRefineExecuteResultMessage, Unit> EvtRefineExecuteResult {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return new OrderRefineUtil.RefineExecuteResultRelay(this);
      }
    }
    /// <summary>
    /// Index 0 of _bvms. These six getters depend on the table in the constructor keeping its six
    /// entries in order.
    /// </summary>
    public ModelCommonUtil.OPTBtnVM SSVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _bvms[0];
      }
    }
    public ModelCommonUtil.OPTBtnVM ISVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _bvms[1];
      }
    }
    public ModelCommonUtil.OPTBtnVM FSVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _bvms[2];
      }
    }
    public ModelCommonUtil.OPTBtnVM OSVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _bvms[3];
      }
    }
    public ModelCommonUtil.OPTBtnVM FXVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _bvms[4];
      }
    }
    public ModelCommonUtil.OPTBtnVM CFDVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _bvms[5];
      }
    }
    public bool NothingVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _nothingVisible.contents;
      }
    }
    public bool MessageVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _messageVisible.contents;
      }
    }
    public bool ListVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _listVisible.contents;
      }
    }
    public bool TooMenyItemsVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _tooMenyItemsVisible.contents;
      }
    }
    /// <summary>
    /// Each of the three flags compares Environment.cmdyMode with one mode, so at most one of them
    /// is true.
    /// </summary>
    public bool FullBtnVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return Environment.cmdyMode == Environment.CmdyMode.Full;
      }
    }
    public bool StockBtnVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return Environment.cmdyMode == Environment.CmdyMode.Stock;
      }
    }
    public bool DerivBtnVisible {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return Environment.cmdyMode == Environment.CmdyMode.Deriv;
      }
    }
    public CommonUtil.Subject<bool> OpenAcVisSub {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _openAcVis;
      }
    }
    /// <summary>
    /// A new command on each read, which opens the exchange-rate overlay through
    /// ExRateOverwrapOpener.
    /// </summary>
    public ICommand ShowExRateCmd {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return MELSALIN.Model.Core.VmUtil.toEverCmd((OrderRefineUtil.ExRateOverwrapOpener) (new OrderRefineUtil.ExRateOverwrapOpener(this)));
      }
    }
    /// <summary>
    /// Expects "commodity|symbol", for example "2|ABC". ABC becomes the pending transition filter
    /// unless Environment.disableFilterByTransition is set, and the commodity subject is set to
    /// enum value 2 in either case.
    /// </summary>
    public void FilterByTransition(string cmd) {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      // A string that does not split into exactly two parts is ignored.
      string[] strs = cmd.Split(new char[]{'|'});
      if (strs != null && strs.Length == 2) {
        string right = strs[1];
        string commdyToInt = strs[0];
        if (!Environment.disableFilterByTransition) {
          _requestStringByTransition = FSharpOption<string>.Some(right);
        }
        else {
        }
        // The symbol is stored before the commodity changes, so a request started by that change
        // can already read it. ParseInt32 throws if the left part is not a number.
        _commodity.Value = (BaseDef.Commodity) global::Microsoft.FSharp.Core.LanguagePrimitives.ParseInt32(commdyToInt);
        return;
      }
    }
    public AppsFlyerVM AppsFlyerVM {
      get {
        if (initStage < 1) {
          global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        else {
        }
        return _AppsFlyerVM;
      }
    }
    /// <summary>
    /// Drops the ticket list; StartPoll rebuilds it from the registered owners.
    /// </summary>
    void IKVReqChanger.StopPoll() {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      _qutQP = SeqModule.Empty<string>();
    }
    void IKVReqChanger.StartPoll() {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      OrderListViewModel b = this;
      IEnumerable<IKVOwner> a = _kvOwnerQP;
      // Starts from an empty sequence and lets SymbolTicketAccumulator add each owner's tickets in
      // turn.
      b._qutQP = SeqModule.Fold<IKVOwner, IEnumerable<string>>((FSharpFunc<IEnumerable<string>, FSharpFunc<IKVOwner, IEnumerable<string>>>) ((OrderRefineUtil.SymbolTicketAccumulator) (new OrderRefineUtil.SymbolTicketAccumulator())), SeqModule.Empty<string>(), a);
    }
    void IKVReqChanger.RegisterOwner(IKVOwner kvOwner) {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      OrderListViewModel c = this;
      IEnumerable<IKVOwner> a = _kvOwnerQP;
      FSharpList<IKVOwner> it = FSharpList<IKVOwner>.Cons(kvOwner, FSharpList<IKVOwner>.Empty);
      // The new owner goes in front of the existing ones. There is no duplicate check, so
      // registering an owner twice lists it twice.
      c._kvOwnerQP = SeqModule.Append<IKVOwner>((IEnumerable<IKVOwner>) it, a);
    }
    void IKVReqChanger.UnRegisterOwner(IKVOwner kvOwner) {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      // Keeps only the owners that KVOwnerNotEqualFilter accepts, so every entry matching kvOwner
      // is removed, duplicates included.
      _kvOwnerQP = SeqModule.Filter<IKVOwner>((FSharpFunc<IKVOwner, bool>) ((OrderRefineUtil.KVOwnerNotEqualFilter) (new OrderRefineUtil.KVOwnerNotEqualFilter(kvOwner))), _kvOwnerQP);
    }
    /// <summary>
    /// Disposes the user subscription held in _d.
    /// </summary>
    void IDisposable.Dispose() {
      if (initStage < 1) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      else {
      }
      _d.Dispose();
    }
    /// <summary>
    /// Handles the SymbolDetailListAll reply requested in convF. JTokenLdfMapper turns each
    /// ResultList entry into key-value pairs, which are merged into the existing ResultList rows
    /// whose Symbol and Exchange match.
    /// </summary>
    internal void convSAF(Newtonsoft.Json.Linq.JToken jt) {
      Newtonsoft.Json.Linq.JArray jArray = (Newtonsoft.Json.Linq.JArray) jt[(object) "ResultList"];
      IEnumerable<IEnumerable<Tuple<string,string>>> kVLst = SeqModule.Map<Newtonsoft.Json.Linq.JToken, IEnumerable<Tuple<string, string>>>((FSharpFunc<Newtonsoft.Json.Linq.JToken, IEnumerable<Tuple<string, string>>>) ((OrderRefineUtil.JTokenLdfMapper) (new OrderRefineUtil.JTokenLdfMapper())), (IEnumerable<Newtonsoft.Json.Linq.JToken>) jArray);
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).UpdateKVLists<IEnumerable<Tuple<string,string>>>(kVLst, "ResultList", null, Ops.CreateSequence<string>((IEnumerable<string>) FSharpList<string>.Cons("Symbol", FSharpList<string>.Cons("Exchange", FSharpList<string>.Empty))));
    }
    /// <summary>
    /// Handles each full order-list reply. A nonzero Result shows the message and stops. Otherwise
    /// TotalCount decides: 0 shows "nothing" and stops, more than 200 shows "too many" and stops,
    /// and any other count, such as 37, shows the list.
    /// </summary>
    internal void convF(Newtonsoft.Json.Linq.JToken jt) {
      // The message flag is set first so that the branch below can read it back through
      // _messageVisible.
      setMessageVisible.Invoke(!(Newtonsoft.Json.Linq.Extensions.Value<int>((IEnumerable<Newtonsoft.Json.Linq.JToken>) jt[(object) "Result"]) == 0));
      int a_;
      if (_messageVisible.contents) {
        setNothingVisible.Invoke(false);
        setTooMenyItemsVisible.Invoke(false);
        setListVisible.Invoke(false);
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).Stop();
      }
      else {
        a_ = Newtonsoft.Json.Linq.Extensions.Value<int>((IEnumerable<Newtonsoft.Json.Linq.JToken>) jt[(object) "TotalCount"]);
        switch (a_) {
          case 0:
            setNothingVisible.Invoke(true);
            setTooMenyItemsVisible.Invoke(false);
            setListVisible.Invoke(false);
            global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).Stop();
            break;
            
          default:
            // 201 or more shows "too many", while exactly 200 still shows the list; a negative
            // count also lands in the else branch and shows the list.
            if (a_ > 200) {
              setNothingVisible.Invoke(false);
              setTooMenyItemsVisible.Invoke(true);
              setListVisible.Invoke(false);
              global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).Stop();
            }
            else {
              setNothingVisible.Invoke(false);
              setTooMenyItemsVisible.Invoke(false);
              setListVisible.Invoke(true);
            }
            break;
        }
      }
      // Calls Stop for each of the three states that hide the list.
      if (_messageVisible.contents) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).Stop();
      }
      else if (_nothingVisible.contents) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).Stop();
      }
      else if (_tooMenyItemsVisible.contents) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).Stop();
      }
      else {
      }
      // Rows are replaced only when the list is visible. An error, empty or oversized reply leaves
      // ResultList as it was, so the tickets below then come from the earlier rows.
      if (_listVisible.contents) {
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).SetKVList(jt, (IEnumerable<Tuple<string,string>>) SeqModule.Empty<Tuple<string, string>>(), FSharpOption<FSharpFunc<Tuple<string,Newtonsoft.Json.Linq.JObject>,IEnumerable<Tuple<string,string>>>>.Some((FSharpFunc<Tuple<string,Newtonsoft.Json.Linq.JObject>,IEnumerable<Tuple<string,string>>>) new OrderRefineUtil.SymbolObjectTupleMapper(this)), MapModule.Empty<string, ICommand>(), true);
      }
      else {
      }
      OrderListViewModel j = this;
      JsonParseUtil.JsonParser<OrderRefineSearchParameter> i_ = orderRefineParser;
      // The refine-panel choices are refreshed from every full reply, whatever the display
      // outcome.
      j._orders = FSharpOption<OrderRefineSearchParameter>.Some(JsonParseUtil.parse<OrderRefineSearchParameter>(i_, jt));
      OrderListViewModel k = this;
      ObservableCollection<KVOwner> a_1 = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).ResultList;
      // One ticket per current row, produced by KVOwnerTicketFormatter.
      k._qutQP = SeqModule.Map<KVOwner,string>((FSharpFunc<KVOwner,string>) ((OrderRefineUtil.KVOwnerTicketFormatter) (new OrderRefineUtil.KVOwnerTicketFormatter())), (IEnumerable<KVOwner>) a_1);
      if (SeqModule.Length<string>(_qutQP) != 0) {
        // Runs only when there are tickets and asks for the distinct ones: tickets A, B, A give
        // "Symbols=A,B&_select=Symbol,Exchange,SecurityType,CalculatedPrice". The reply goes to
        // SafConverter for this view model, and UnitNoopFunc is passed as the last argument.
        RestUtil.reqSA("SymbolDetailListAll", string.Concat("Symbols=", string.Join(",", SeqModule.Distinct<string>(_qutQP)), "&_select=Symbol,Exchange,SecurityType,CalculatedPrice"), new OrderRefineUtil.SafConverter(this), new OrderRefineUtil.UnitNoopFunc());
      }
      else {
      }
    }
    /// <summary>
    /// Handles each polled reply. Only a reply with no Result property has its ResultList entries
    /// mapped by SymbolLdfMapper and merged into the rows matching by Symbol and Exchange; a reply
    /// that carries Result is ignored.
    /// </summary>
    internal void convpF(Newtonsoft.Json.Linq.JToken jt) {
      Newtonsoft.Json.Linq.JToken a = jt[(object) "Result"];
      if (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Newtonsoft.Json.Linq.JToken>(a, (Newtonsoft.Json.Linq.JToken) null)) {
        Newtonsoft.Json.Linq.JArray jArray = (Newtonsoft.Json.Linq.JArray) jt[(object) "ResultList"];
        IEnumerable<IEnumerable<Tuple<string,string>>> kVLst = SeqModule.Map<Newtonsoft.Json.Linq.JToken, IEnumerable<Tuple<string, string>>>((FSharpFunc<Newtonsoft.Json.Linq.JToken, IEnumerable<Tuple<string, string>>>) ((OrderRefineUtil.SymbolLdfMapper) (new OrderRefineUtil.SymbolLdfMapper())), (IEnumerable<Newtonsoft.Json.Linq.JToken>) jArray);
        global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).UpdateKVLists<IEnumerable<Tuple<string,string>>>(kVLst, "ResultList", null, Ops.CreateSequence<string>((IEnumerable<string>) FSharpList<string>.Cons("Symbol", FSharpList<string>.Cons("Exchange", FSharpList<string>.Empty))));
      }
      else {
      }
    }
    /// <summary>
    /// Sends the order request for the current commodity. Full replies go through
    /// OrderListConvFMapper, and websync polling is set up with tickets from
    /// TicketListStringBuilder and replies through OrderListConvPFMapper.
    /// </summary>
    internal void _request() {
      string url;
      FSharpOption<string> f_ = _requestStringByTransition;
      FSharpOption<string> value;
      string a_;
      FSharpFunc<string, FSharpFunc<string, string>> b_;
      if (((object) f_) == null) {
      }
      else {
        // A pending transition symbol replaces the whole request string: with _reqCommodity "1"
        // and symbol ABC it becomes "Commodity=1&_where=Symbol='ABC'". Refine filters are dropped,
        // and this string stays in _requestString for later requests until updateRequestString
        // rebuilds it.
        value = f_;
        a_ = value.Value;
        // Cleared at once so that only this request applies the symbol.
        _requestStringByTransition = null;
        OrderListViewModel d_ = this;
        b_ = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("Commodity=%s&_where=Symbol='%s'"));
        d_._requestString = b_.Invoke(_reqCommodity).Invoke(a_);
      }
      BaseDef.Commodity a = _commodity.Value;
      // Only Genbutsu and Sinyou get the foreign helper's _preSecT appended; other commodities
      // send the string as it is.
      switch (a) {
        case BaseDef.Commodity.Genbutsu:
        case BaseDef.Commodity.Sinyou:
          a_ = _requestString;
          ForeignSetting.ForeignReqHelper c_ = _fReqHelper;
          url = string.Concat(a_, c_._preSecT);
          break;
          
        default:
          url = _requestString;
          break;
      }
      // The request kind comes from modReqByCom, given the current commodity and "GetOrder".
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).RequestWithUrl(RestUtil.QueryParam.NewQ(url), new OrderRefineUtil.OrderListConvFMapper(this), PollingMode.NewWebsyncPolling(1000, RestUtil.QueryParam.NewQF(new OrderRefineUtil.TicketListStringBuilder(this)), new OrderRefineUtil.OrderListConvPFMapper(this)), ModelCommonUtil.modReqByCom.Invoke(_commodity.Value, "GetOrder"), null);
    }
    /// <summary>
    /// This and the four checks below read the current user from the login manager on every call.
    /// </summary>
    internal bool isShinyouKouza() {
      return ModelCommonUtil.isShinyouKouza(_loginMgr.CurrentUser);
    }
    internal bool isFutureOptionKouza() {
      return ModelCommonUtil.isOptionKouza(_loginMgr.CurrentUser);
    }
    internal bool isSakimonoKouza() {
      return ModelCommonUtil.isShisuuSakimonoKouza(_loginMgr.CurrentUser);
    }
    internal bool isFXKouza() {
      return ModelCommonUtil.isFXKouza(_loginMgr.CurrentUser);
    }
    internal bool isCFDKouza() {
      return ModelCommonUtil.isCFDKouza(_loginMgr.CurrentUser);
    }
    /// <summary>
    /// Acts only when Environment.useAcPrdType is set; otherwise the prompt keeps its last value.
    /// For commodity enum values 3 and 4 the prompt shows when isSakimonoKouza is false, for 5 when
    /// isFXKouza is false, and for 6 when isCFDKouza is false. Any other commodity hides it.
    /// </summary>
    internal void setOpenAcVis() {
      OrderListViewModel b_ = this;
      if (Environment.useAcPrdType) {
        CommonUtil.Subject<bool> a_ = _openAcVis;
        bool value;
        switch ((int) _commodity.Value - 3) {
          case 0:
          case 1:
            value = !b_.isSakimonoKouza();
            break;
            
          case 2:
            value = !b_.isFXKouza();
            break;
            
          case 3:
            value = !b_.isCFDKouza();
            break;
            
          default:
            value = false;
            break;
        }
        a_.Value = value;
      }
      else {
      }
    }
    /// <summary>
    /// Resets every refine filter field and clears the panel through its ClearCmd. _requestString
    /// itself does not change until updateRequestString runs.
    /// </summary>
    internal void clearRequestString() {
      _reqAccType = string.Empty;
      _reqSymbol = string.Empty;
      _reqIsActive = false;
      _reqIsNotActive = false;
      _reqExec = false;
      _reqSortKey = string.Empty;
      _reqSort = string.Empty;
      _orderRefineSearchVM.ClearCmd.Execute(null);
    }
    /// <summary>
    /// Rebuilds _requestString from the filter fields in a fixed order: commodity, account type,
    /// symbol, state filter and sort. It then resets the loading view model through LoadingVM.Init.
    /// </summary>
    internal void updateRequestString() {
      _requestString = string.Empty;
      _requestString = string.Concat("Commodity=", _reqCommodity);
      FSharpFunc<string, FSharpFunc<string, string>> f_;
      // The account type is applied only to Genbutsu, giving for example
      // "Commodity=1&AccountType=4".
      if (!string.Equals(_reqAccType, string.Empty) && _commodity.Value == BaseDef.Commodity.Genbutsu) {
        OrderListViewModel a_ = this;
        f_ = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s&AccountType=%s"));
        a_._requestString = f_.Invoke(_requestString).Invoke(_reqAccType);
      }
      else {
      }
      if (!string.Equals(_reqSymbol, string.Empty)) {
        OrderListViewModel g_ = this;
        f_ = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s&_where=Symbol='%s'"));
        g_._requestString = f_.Invoke(_requestString).Invoke(_reqSymbol);
      }
      else {
      }
      Tuple<string, string> h_;
      // Without a symbol, the state filter opens its own "_where=" after "&"; with a symbol, it
      // joins the existing where clause with "and" and no prefix.
      if (string.IsNullOrEmpty(_reqSymbol)) {
        h_ = new Tuple<string, string>("_where=", "&");
      }
      else {
        h_ = new Tuple<string, string>("", "and");
      }
      Tuple<string, string> e_ = h_;
      string c_ = e_.Item1;
      string b_ = e_.Item2;
      OrderListViewModel i_ = this;
      bool value = _reqIsActive;
      bool f_1 = _reqIsNotActive;
      FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> d_;
      FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> g_1;
      string h_1;
      // The format takes the request string, joiner, prefix and tail in that order. The tail
      // closes the parenthesis and adds " or CumQty > 0" when executed orders are wanted. Both
      // active flags give "IsActive=true or IsActive=false", and a single flag gives that value
      // alone.
      if (value) {
        if (f_1) {
          d_ = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>("%s%s%s (IsActive=true or IsActive=false%s"));
          OrderRefineUtil.CurriedStringStepJ a_1 = new OrderRefineUtil.CurriedStringStepJ(d_);
          string b_1 = _requestString, c_1 = b_, d_1 = c_;
          string e_1;
          if (_reqExec) {
            e_1 = " or CumQty > 0)";
          }
          else {
            e_1 = ")";
          }
          h_1 = a_1.Invoke(b_1).Invoke(c_1).Invoke(d_1).Invoke(e_1);
        }
        else {
          g_1 = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>("%s%s%s (IsActive=true%s"));
          OrderRefineUtil.CurriedStringStepN b_2 = new OrderRefineUtil.CurriedStringStepN(g_1);
          string e_2 = _requestString, f_2 = b_, g_2 = c_;
          string h_2;
          if (_reqExec) {
            h_2 = " or CumQty > 0)";
          }
          else {
            h_2 = ")";
          }
          h_1 = b_2.Invoke(e_2).Invoke(f_2).Invoke(g_2).Invoke(h_2);
        }
      }
      else if (f_1) {
        g_1 = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>("%s%s%s (IsActive=false%s"));
        OrderRefineUtil.CurriedStringStepR b_3 = new OrderRefineUtil.CurriedStringStepR(g_1);
        string e_3 = _requestString, f_3 = b_, g_3 = c_;
        string h_3;
        if (_reqExec) {
          h_3 = " or CumQty > 0)";
        }
        else {
          h_3 = ")";
        }
        h_1 = b_3.Invoke(e_3).Invoke(f_3).Invoke(g_3).Invoke(h_3);
      }
      else if (_reqExec) {
        // Executed only: "Commodity=1" becomes "Commodity=1&_where= (CumQty > 0)", and with symbol
        // S it becomes "Commodity=1&_where=Symbol='S'and (CumQty > 0)".
        h_1 = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("%s%s%s (CumQty > 0)")).Invoke(_requestString).Invoke(b_).Invoke(c_);
      }
      else {
        // With no state or execution filter, the string built so far is kept.
        h_1 = _requestString;
      }
      i_._requestString = h_1;
      // Sorting is added only when both the key and the order are set, for example "&_orderby=Side
      // desc".
      if (!string.Equals(_reqSortKey, string.Empty) && !string.Equals(_reqSort, string.Empty)) {
        OrderListViewModel h_3 = this;
        string a_1 = _requestString, b_1 = _reqSortKey, c_1 = _reqSort;
        h_3._requestString = ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("%s&_orderby=%s %s")).Invoke(a_1).Invoke(b_1).Invoke(c_1);
      }
      else {
      }
      global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderListViewModel>(this.@this.contents).LoadingVM.Init();
    }
    /// <summary>
    /// Copies a refine-panel result into the filter fields, rebuilds the request string and resends
    /// it. Any exception is unwrapped, logged as an error and swallowed, and the fields already
    /// assigned keep their new values.
    /// </summary>
    internal void _evtRefineExecuteResult(OrderRefineExecuteResultMessage msg) {
      OrderListViewModel k_ = this;
      Unit a_;
      try {
        _reqSymbol = msg.symbolSelected;
        _reqIsActive = msg.orderSelected;
        _reqIsNotActive = msg.expireSelected;
        _reqExec = msg.executionSelected;
        OrderListViewModel d_ = this;
        string a_1;
        // Sort order 1 maps to asc and 2 to desc; any other value gives an empty order, so
        // updateRequestString adds no _orderby.
        switch ((int) msg.sortOrderSelected - 1) {
          case 0:
            a_1 = "asc";
            break;
            
          case 1:
            a_1 = "desc";
            break;
            
          default:
            a_1 = "";
            break;
        }
        d_._reqSort = a_1;
        OrderListViewModel e_ = this;
        string b_;
        // Sort items 1 to 4 map to Symbol, State, Side and LeavesQty; any other value gives no
        // key.
        switch ((int) msg.sortItemSelected - 1) {
          case 0:
            b_ = "Symbol";
            break;
            
          case 1:
            b_ = "State";
            break;
            
          case 2:
            b_ = "Side";
            break;
            
          case 3:
            b_ = "LeavesQty";
            break;
            
          default:
            b_ = "";
            break;
        }
        e_._reqSortKey = b_;
        OrderListViewModel f_ = this;
        BaseDef.AccountType c_ = msg.accTypeSelected;
        string a_2;
        // Account types 2, 4, 5 and 7 are sent as their own number; any other value gives an empty
        // string, which means no account filter.
        switch ((int) c_ - 2) {
          case 0:
            a_2 = "2";
            break;
            
          default:
            switch ((int) c_ - 4) {
              case 0:
                a_2 = "4";
                break;
                
              case 1:
                a_2 = "5";
                break;
                
              default:
                switch ((int) c_ - 7) {
                  case 0:
                    a_2 = "7";
                    break;
                    
                  default:
                    a_2 = "";
                    break;
                }
                break;
            }
            break;
        }
        f_._reqAccType = a_2;
        // The rebuild must come before the request so that the new filters are sent.
        k_.updateRequestString();
        k_._request();
        a_ = null;
      }
      catch (Exception l_) {
        object j_ = l_ is global::System.Runtime.CompilerServices.RuntimeWrappedException ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException) l_).WrappedException : l_;
        Exception h_ = (Exception) j_;
        string i_ = ((object) h_).ToString();
        Log.logF.Invoke(Log.LogType.LTERR, i_);
        a_ = null;
      }
    }
    /// <summary>
    /// Prepares the shared refine panel with the results of isShinyouKouza and isFutureOptionKouza,
    /// the latest parsed choices (None before the first reply) and the current commodity. It then
    /// shows the panel as a bottom overlay; errors are logged and swallowed.
    /// </summary>
    internal void _refineViewShow() {
      OrderListViewModel e_ = this;
      Unit a_;
      try {
        _orderRefineSearchVM.Init(e_.isShinyouKouza(), e_.isFutureOptionKouza());
        _orderRefineSearchVM.Orders = _orders;
        _orderRefineSearchVM.Commodity = _commodity.Value;
        a_ = postVMsg.Invoke(ViewMessage.NewVMOverwrap(_orderRefineSearchVM, new BottomOverwrapVM()));
      }
      catch (Exception f_) {
        object d_ = f_ is global::System.Runtime.CompilerServices.RuntimeWrappedException ? ((global::System.Runtime.CompilerServices.RuntimeWrappedException) f_).WrappedException : f_;
        Exception b_ = (Exception) d_;
        string c_ = ((object) b_).ToString();
        Log.logF.Invoke(Log.LogType.LTERR, c_);
        a_ = null;
      }
    }
    /// <summary>
    /// Hides all four display states at once and resets nothing else.
    /// </summary>
    internal void visibleClear() {
      setListVisible.Invoke(false);
      setNothingVisible.Invoke(false);
      setTooMenyItemsVisible.Invoke(false);
      setMessageVisible.Invoke(false);
    }
    /// <summary>
    /// Disposes the user subscription, as Dispose does, but without the initStage check.
    /// </summary>
    internal void avoidOptimizeF() {
      _d.Dispose();
    }
  }
}
