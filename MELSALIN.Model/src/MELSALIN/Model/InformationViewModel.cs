/*
 * Holds the view models behind the notices page, the important-notices popup, a stock's news, the
 * special-sale list and its confirmation, and one theme's data. InformationViewModel requests
 * notices of the selected type, fills ResultList from the reply in convF and flips its list and
 * nothing-to-show flags. Its two option buttons drive _infoType, and each change clears the rows
 * and requests again. ForceNotifyVM reuses that machinery for unread important notices: close()
 * posts a popup-close message and completes tSrc, and convF calls it when no row is unread.
 * SLTOUListVM opens SLTOUConfirmVM as a popup for rows whose KaitoriFlag parses as true.
 */
namespace MELSALIN.Model {
  using System;
  using System.Windows.Input;
  using System.Threading.Tasks;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Collections;
  using Newtonsoft.Json.Linq;
  using MELSALIN.Model.Core;
  using Trading.Orders;
  ///<summary>通知</summary>
  [Serializable]
  public class InformationViewModel : ListKVVM, IDisposable {
    internal FSharpRef<InformationViewModel> @this;
    /// <summary>
    /// Used by ToDetail to push the detail page.
    /// </summary>
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    internal CommonServices.ILoginMgr _loginMgr;
    internal InfoList.InfoListMgr _iMgr;
    /// <summary>
    /// Starts at All, and every change goes through the InfoTypeChangedHandler registered in the
    /// constructor.
    /// </summary>
    internal MELSALIN.Common.CommonUtil.Subject<AllOrIndividual> _infoType;
    /// <summary>
    /// Index 0 is the personal button and index 1 the all button, and the PSLVM and ALLVM getters
    /// depend on that order.
    /// </summary>
    internal FSharpList<ModelCommonUtil.OPTBtnVM> _bvms;
    internal MELSALIN.Common.CommonUtil.Subject<int> _allUnReadCntSub;
    internal MELSALIN.Common.CommonUtil.Subject<int> _indiUnReadCntSub;
    internal FSharpFunc<bool, Unit> setNothingVisible;
    /// <summary>
    /// Backing value for NothingVisible; false until the first reply, so neither the note nor the
    /// list shows before data arrives.
    /// </summary>
    internal FSharpRef<bool> _nothingVisible;
    internal FSharpFunc<bool, Unit> setListVisible;
    /// <summary>
    /// Backing value for ListVisible, set together with _nothingVisible in convF.
    /// </summary>
    internal FSharpRef<bool> _listVisible;
    /// <summary>
    /// The subscription to the current-user observable, released by IDisposable.Dispose.
    /// </summary>
    internal IDisposable disposable;
    /// <summary>
    /// The notices page: the rows of the reply's "ResultList" of NotifyContents, the list of all
    /// notices first; its two buttons switch between the personal and all notices, the unread
    /// counts are the notice manager's, the rows are cleared when the user changes.
    /// </summary>
    public InformationViewModel() : base("NotifyContents", MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) })) {
      this.@this = new FSharpRef<InformationViewModel>(this);
      this.postVMsg = new InformationCallbacks.PostInfoMessageHandler(this);
      this._loginMgr = (CommonServices.ILoginMgr)MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
      this._iMgr = (InfoList.InfoListMgr)MELSALIN.Services.resolveByType(typeof(InfoList.InfoListMgr));
      this._infoType = new MELSALIN.Common.CommonUtil.Subject<AllOrIndividual>(AllOrIndividual.All);
      // The all button gets true and the personal one false, in line with _infoType starting at
      // All.
      var psl = new ModelCommonUtil.OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(Environment.InfoBN_Individual), false);
      var all = new ModelCommonUtil.OPTBtnVM(new MELSALIN.Common.CommonUtil.Subject<string>(Environment.InfoBN_All), true);
      // A button turned on turns the other off and shows its list.
      psl.OnSub.Changed += (s, on) => { if (on) { all.OnSub.Value = false; this._infoType.Value = AllOrIndividual.Individual; } };
      // Switching the other button off reaches its handler with false, which does nothing. For
      // example, tapping the personal button turns all off, sets Individual, and the type handler
      // then clears and reloads the rows.
      all.OnSub.Changed += (s, on) => { if (on) { psl.OnSub.Value = false; this._infoType.Value = AllOrIndividual.All; } };
      this._bvms = ListModule.OfArray(new[] { psl, all });
      // The sender is ignored; only the new type is passed on.
      this._infoType.Changed += (s, t) => new InformationCallbacks.InfoTypeChangedHandler { @this = this }.Invoke(t);
      // Both unread counters are taken from the notice manager rather than created here.
      this._allUnReadCntSub = this._iMgr._allUnReadCntSub;
      this._indiUnReadCntSub = this._iMgr._indiUnReadCntSub;
      this._nothingVisible = new FSharpRef<bool>(false);
      this._listVisible = new FSharpRef<bool>(false);
      // The value is stored at once, but PropertyChanged is queued to the main thread. A read
      // before that callback runs already sees the new value.
      this.setNothingVisible = FuncConvert.FromAction<bool>(v => { this._nothingVisible.contents = v; GlobalDef.beginInvokeOnMainThread(FuncConvert.FromAction(() => this.RaisePropertyChanged("NothingVisible"))); });
      this.setListVisible = FuncConvert.FromAction<bool>(v => { this._listVisible.contents = v; GlobalDef.beginInvokeOnMainThread(FuncConvert.FromAction(() => this.RaisePropertyChanged("ListVisible"))); });
      // Per the summary, this handler clears the rows whenever the current user changes.
      this.disposable = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<User>(this._loginMgr.CurrentUserOb, new InformationCallbacks.ClearResultListAction { @this = this });
    }
    public override void OnActivate() {
      // Only account users trigger a request; for any other user, activation leaves the list as it
      // is.
      if (this._loginMgr.CurrentUser is User.AccUser) {
        this.RequestList();
        return;
      }
    }
    public override bool HaveToLogin() {
      return true;
    }
    public MELSALIN.Common.CommonUtil.Subject<AllOrIndividual> InfoType {
      get { return this._infoType; }
    }
    public ModelCommonUtil.OPTBtnVM PSLVM {
      get { return this._bvms[0]; }
    }
    public ModelCommonUtil.OPTBtnVM ALLVM {
      get { return this._bvms[1]; }
    }
    public MELSALIN.Common.CommonUtil.Subject<int> AllUnReadCntSub {
      get { return this._allUnReadCntSub; }
    }
    public MELSALIN.Common.CommonUtil.Subject<int> IndiUnReadCntSub {
      get { return this._indiUnReadCntSub; }
    }
    public void ToDetail(KVOwner kvOwner) {
      // The type is read at tap time and passed both to the detail page and, as Some, to the
      // read-state handler.
      bool isIndividual = this._infoType.Value == AllOrIndividual.Individual;
      var detailVM = new InformationDetailContainerVM(kvOwner.KeyValues["ID"], this.ResultList, isIndividual, new InformationCallbacks.UpdateReadTupleHandler(this, FSharpOption<bool>.Some(isIndividual)));
      // The detail page is pushed first, and only then is its current inner view model activated.
      this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(detailVM));
      detailVM.ContainerVMSub.Value.CurrentVM().OnActivate();
    }
    public bool NothingVisible {
      get { return this._nothingVisible.contents; }
    }
    public bool ListVisible {
      get { return this._listVisible.contents; }
    }
    public void UpdRead(string id, Unit onF) {
      // A null FSharpOption is F#'s None, so unlike ToDetail's handler, no type is passed here.
      this._updRead(null, id, onF);
    }
    void IDisposable.Dispose() {
      // Only the user subscription is released; nothing else is torn down here.
      this.disposable.Dispose();
      return;
    }
    internal void convF(JToken jt) {
      this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
      // Exactly one flag ends up true after each reply: 3 rows give ListVisible true and
      // NothingVisible false, and 0 rows give the reverse.
      var hasItems = this.@this.contents.ResultList.Count > 0;
      this.setListVisible.Invoke(hasItems);
      this.setNothingVisible.Invoke(!hasItems);
      return;
    }
    internal void RequestList() {
      // The enum's numeric value goes into the query, so reordering AllOrIndividual changes what
      // the server is asked for.
      var infoType = (int)this._infoType.Value;
      // Builds "NotifyContentsType=<n>&ReferenceTypes=2,3,4,5,6&_orderby=Priority
      // desc,ShowDateFrom desc". The reference-type list is fixed, and rows come by priority, then
      // by ShowDateFrom, both descending.
      var query = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("NotifyContentsType=%s&ReferenceTypes=%s&_orderby=Priority desc,ShowDateFrom desc")).Invoke(infoType.ToString()).Invoke("2,3,4,5,6");
      // A single request with no polling; the reply goes to ConvertTokenHandler.
      this.@this.contents.Request(RestUtil.QueryParam.NewQ(query), new InformationCallbacks.ConvertTokenHandler(this), PollingMode.NoPolling, null);
      return;
    }
    internal JsonRenderUtil.JRVal getReadJson(string id) {
      // Builds the object {"ID": id, "ReadState": 2} for one notice.
      return JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("ID", JsonRenderUtil.JRVal.NewJRStr(id)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("ReadState", JsonRenderUtil.JRVal.NewJRInt(2)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty)));
    }
    internal void _updRead(FSharpOption<bool> isIndiOpt, string id, Unit onF) {
      FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new InformationCallbacks.RequestReadNotifyFunc(this, isIndiOpt, id));
      // StartImmediate runs the work on the calling thread up to its first asynchronous wait; the
      // null option means no cancellation token is given.
      FSharpAsync.StartImmediate(work, null);
    }
    /// <summary>
    /// The argument is ignored. Loading is reset and the old rows are cleared before the new
    /// request, so rows of the previous type never sit under the new selection.
    /// </summary>
    internal void infoTypeChanged<T>(T infoType) {
      this.@this.contents.LoadingVM.Init();
      this.@this.contents.ResultList.Clear();
      this.RequestList();
      return;
    }
  }

  ///<summary>強制通知</summary>
  [Serializable]
  public class ForceNotifyVM : InformationViewModel {
    internal TaskCompletionSource<int> tSrc;
    internal FSharpRef<ForceNotifyVM> @this;
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    /// <summary>The important-notices popup; closing it (or finding nothing unread) completes tSrc.</summary>
    public ForceNotifyVM(TaskCompletionSource<int> tSrc) {
      this.tSrc = tSrc;
      this.@this = new FSharpRef<ForceNotifyVM>(this);
      this.postVMsg = new InformationCallbacks.PostForceNotifyMessageHandler(this);
    }
    /// <summary>
    /// Unlike the base, there is no user check, and RequestUnread is called instead of RequestList.
    /// </summary>
    public override void OnActivate() {
      this.RequestUnread();
    }
    /// <summary>
    /// This hides the base ToDetail rather than overriding it, so a call through an
    /// InformationViewModel reference runs the base version.
    /// </summary>
    public void ToDetail(KVOwner kvOwner) {
      bool isIndividual = this.InfoType.Value == AllOrIndividual.Individual;
      // The same detail page as the base, but with the force-notice read handler.
      InformationDetailContainerVM detailVM = new InformationDetailContainerVM(kvOwner.KeyValues["ID"], this.ResultList, isIndividual, new InformationCallbacks.UpdateReadTupleForceHandler(this));
      this.postVMsg.Invoke(ViewMessage.NewVMShowAsNavPush(detailVM));
      detailVM.ContainerVMSub.Value.CurrentVM().OnActivate();
    }
    public ICommand CloseCmd {
      // Each get wraps a new command around the close handler.
      get { return VmUtil.toEverCmd(new InformationCallbacks.CloseForceNotifyHandler(this)); }
    }
    internal void close() {
      this.postVMsg.Invoke(ViewMessage.VMCloseTopmostPopup);
      // Runs after the popup close message so the awaiting caller sees the popup already gone.
      // A second close (the button tapped, then a reply with nothing unread) keeps the first
      // result.
      this.tSrc.TrySetResult(0);
    }
    /// <summary>
    /// This also hides the base convF, so the list and nothing flags are not updated for this
    /// popup.
    /// </summary>
    internal void convF(JToken jt) {
      this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
      var results = this.@this.contents.ResultList;
      Tuple<FSharpList<KVOwner>, FSharpList<KVOwner>> parts;
      // Partition puts rows matching IsReadPredicate in Item1 and the rest in Item2. For example,
      // 5 rows with 2 read give reads 2 and unreads 3, and the popup stays open.
      parts = ListModule.Partition<KVOwner>(new InformationCallbacks.IsReadPredicate(), SeqModule.ToList<KVOwner>(results));
      var unreads = parts.Item2;
      var reads = parts.Item1;
      // Closing when nothing is unread completes tSrc, so whoever awaits this popup resumes.
      // Logging still runs afterwards.
      if (unreads.Length == 0) {
        this.close();
      }
      // For that example it logs "### reads=2 unreads=3".
      var message = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<int, string>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<int, string>>, Unit, string, string, Tuple<int, int>>("### reads=%d unreads=%d")).Invoke(reads.Length).Invoke(unreads.Length);
      MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTDEBUG, message);
    }
    internal void RequestUnread() {
      // A fixed query: type 99, important notices only, unread only, in the same order as the
      // notices page.
      this.@this.contents.Request(RestUtil.QueryParam.NewQ("NotifyContentsType=99&ReferenceTypes=2,3,4,5,6&GetImportant=true&_where=IsRead=false&_orderby=Priority desc,ShowDateFrom desc"), new InformationCallbacks.ConvertForceNotifyToken(this), PollingMode.NoPolling, null);
    }
  }

  ///<summary>銘柄ニュース</summary>
  [Serializable]
  public partial class IndividualBrandNewsDetailViewModel : NewsListViewModel, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction {
    internal FSharpRef<BaseDef.Ticket> ticket;
    internal SymbolInfoExVM symbolInfoVM;
    internal MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub;
    /// <summary>The news of the stock ticket holds (symbolName is its name), under its quote.</summary>
    public IndividualBrandNewsDetailViewModel(FSharpRef<BaseDef.Ticket> ticket, string symbolName, SymbolInfoExVM symbolInfoVM, MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub) : base(FSharpOption<string>.Some(ticket.contents.Code)) {
      this.ticket = ticket;
      this.symbolInfoVM = symbolInfoVM;
      this.enable2WaySub = enable2WaySub;
    }
    /// <summary>
    /// Every reply token is parsed as symbol information for the quote view model, in place of the
    /// base conversion.
    /// </summary>
    public override void Convert(JToken jt) {
      IndividualBrandNewsDetailViewModel self = this;
      self.updSymbolInfo(jt);
    }
    public override bool UseLoadPast() {
      // Loading older items is offered only when newsTake is nonzero.
      return Environment.newsTake != 0;
    }
    public override void OnActivate() {
      // The base activation runs first, then the quote subscription starts with an identity
      // callback.
      base.OnActivate();
      this.symbolInfoVM.Subscribe(FSharpFunc<Unit, Unit>.FromConverter((Unit u) => { return u; }), this.ticket, this.postVMsg);
    }
    void IDisplayRegisterAndOrderAction.Show() {
      // The ticket and the two-way flag are read when Show runs, so the order selection uses their
      // current values.
      this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(this.ticket.contents, this.enable2WaySub.Value, null), new BottomOverwrapVM()));
      return;
    }
    SymbolInfoLayout ISymbolInfoAcceptable.LayoutType {
      get { return SymbolInfoLayout.SILB; }
    }
    internal void updSymbolInfo(JToken jt) {
      this.symbolInfoVM.UpdSInfo(false, true, JsonParseUtil.parse<CommonType.SymbolInfo>(ModelCommonUtil.symbolInfoParser, jt));
    }
  }

  ///<summary>特別売却 確認</summary>
  [Serializable]
  public partial class SLTOUConfirmVM : ViewModelBase {
    internal KVOwner kv;
    internal string _sName;
    internal string _sCode;
    internal string accountType;
    internal string _qty;
    internal FSharpFunc<Unit, Unit> updPassSaveSetting;
    internal FSharpFunc<bool, Unit> _setSaveToSetting;
    internal FSharpFunc<bool, Unit> _setSaveToMem;
    internal FSharpFunc<string, Unit> _setPass;
    internal FSharpRef<bool> _saveToSetting;
    internal FSharpRef<bool> _saveToMem;
    internal FSharpRef<string> _pass;
    internal ICommand _execCmd;
    /// <summary>
    /// The buy-back request of row kv (its "Symbol", "SymbolName", "OddQty" and "AccountType"):
    /// the trade password and its two save options start from the user setting, as in an order
    /// confirmation, and only one save option is on at a time.
    /// </summary>
    public SLTOUConfirmVM(KVOwner kv) {
      this.kv = kv;
      this._sName = this.fromKV("SymbolName");
      this._sCode = this.fromKV("Symbol");
      this.accountType = this.fromKV("AccountType");
      this._qty = this.fromKV("OddQty");
      // Item1 is the optional saved password, Item2 the starting SaveToMem and Item3 the starting
      // SaveToSetting.
      Tuple<FSharpOption<string>, bool, bool> passSet = OrderUtil.passSaveSetting();
      // A placeholder that does nothing. SaveToSetting's callback needs _setSaveToMem, which
      // exists only after toMem is built, so the ref is filled later.
      var onSaveToMem = new FSharpRef<FSharpFunc<bool, Unit>>(FuncConvert.FromFunc<bool, Unit>(b => null));
      // SaveToMemInvoker holds the ref itself, so it calls whatever the ref contains when it runs,
      // not the placeholder.
      var toSetting = this.toPropF(passSet.Item3, new OrderUtil.SaveToMemInvoker(onSaveToMem), "SaveToSetting");
      this._saveToSetting = toSetting.Item1;
      this._setSaveToSetting = toSetting.Item2;
      var toMem = this.toPropF(passSet.Item2, new OrderUtil.ResetSaveToSetting(this._setSaveToSetting), "SaveToMem");
      this._saveToMem = toMem.Item1;
      this._setSaveToMem = toMem.Item2;
      // Replaces the placeholder, so from here on the two save options are linked both ways.
      onSaveToMem.contents = new OrderUtil.ResetSaveToMem(this._setSaveToMem);
      // With no saved password, the field starts as an empty string.
      var pass = this.toProp(passSet.Item1 == null ? "" : passSet.Item1.Value, "Pass");
      this._pass = pass.Item1;
      this._setPass = pass.Item2;
      this.updPassSaveSetting = new OrderUtil.ApplySaveModeSettings(this._pass, this._saveToMem, this._saveToSetting);
      // execF ignores the command parameter and returns execAPI's work.
      this._execCmd = VmUtil.toAsyncEverCmd(FSharpFunc<object, FSharpAsync<Unit>>.FromConverter(this.execF<object>));
    }
    public string SymbolName {
      get { return this._sName; }
    }
    public string Symbol {
      get { return this._sCode; }
    }
    public string OddQty {
      get { return this._qty; }
    }
    public string QtyUnit {
      get { return "株"; }
    }
    public string Pass {
      get { return this._pass.contents; }
      // The setters go through the functions made by toProp and toPropF, not straight to the refs.
      set { this._setPass.Invoke(value); }
    }
    public bool SaveToMem {
      get { return this._saveToMem.contents; }
      set { this._setSaveToMem.Invoke(value); }
    }
    public bool SaveToSetting {
      get { return this._saveToSetting.contents; }
      set { this._setSaveToSetting.Invoke(value); }
    }
    public ICommand ExecuteCmd {
      get { return this._execCmd; }
    }
    internal string fromKV(string p) {
      return this.kv.KeyValues[p];
    }
    internal string getBody(string chkMode) {
      // Builds CheckMode, TradePassword, Symbol, SecurityType "1", AccountType and UserAgent. The
      // password is read when the body is built, so later edits count.
      return JsonRenderUtil.renderJson(JsonRenderUtil.JRVal.NewJRObj(FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("CheckMode", JsonRenderUtil.JRVal.NewJRStr(chkMode)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("TradePassword", JsonRenderUtil.JRVal.NewJRStr(this._pass.contents)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("Symbol", JsonRenderUtil.JRVal.NewJRStr(this._sCode)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("SecurityType", JsonRenderUtil.JRVal.NewJRStr("1")), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("AccountType", JsonRenderUtil.JRVal.NewJRStr(this.accountType)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Cons(new Tuple<string, JsonRenderUtil.JRVal>("UserAgent", JsonRenderUtil.JRVal.NewJRStr(Environment.userAgent)), FSharpList<Tuple<string, JsonRenderUtil.JRVal>>.Empty))))))));
    }
    internal FSharpAsync<Unit> execF<T>(T trigger) {
      return this.execAPI();
    }
  }

  ///<summary>特別売却</summary>
  [Serializable]
  public partial class SLTOUListVM : ListKVVM {
    internal FSharpRef<SLTOUListVM> @this;
    internal MELSALIN.Common.CommonUtil.Subject<bool> _nothingVisSub;
    /// <summary>The special-sale list: rows from the reply's "ResultList", the nothing note off until a reply.</summary>
    public SLTOUListVM() : base("SLTOUList", MapModule.OfSeq(new[] { new Tuple<string, System.Collections.Generic.IEnumerable<string>>("ResultList", SeqModule.Empty<string>()) })) {
      this.@this = new FSharpRef<SLTOUListVM>(this);
      // Stays false until a reply arrives, so the nothing note does not flash before loading.
      this._nothingVisSub = new MELSALIN.Common.CommonUtil.Subject<bool>(false);
    }
    public override void OnActivate() {
      this.RequestList();
    }
    public void ToConfirm(KVOwner kv) {
      var flagText = kv.KeyValues["KaitoriFlag"];
      var isKaitori = false;
      // bool.TryParse accepts only "true" or "false" in any case. A value such as "1" leaves
      // isKaitori false, and no popup opens.
      bool.TryParse(flagText, out isKaitori);
      if (isKaitori) {
        this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new SLTOUConfirmVM(kv)));
        return;
      }
    }
    public MELSALIN.Common.CommonUtil.Subject<bool> NothingVisSub {
      get { return this._nothingVisSub; }
    }
    internal void convF(JToken jt) {
      this.@this.contents.SetKVList(jt, SeqModule.Empty<Tuple<string, string>>(), null, MapModule.Empty<string, ICommand>(), true);
      // True only for a reply with zero rows.
      this._nothingVisSub.Value = this.@this.contents.ResultList.Count == 0;
      return;
    }
    internal void RequestList() {
      // The login manager is resolved on every call rather than kept in a field.
      var resolved = MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
      var currentUser = ((CommonServices.ILoginMgr)(resolved)).CurrentUser;
      var openUser = User.OpenUser;
      // No request is made for the open user; any other user sends a request with an empty query.
      if (!currentUser.Equals(openUser)) {
        this.@this.contents.Request(RestUtil.QueryParam.NewQ(""), FuncConvert.FromAction<JToken>(this.convF), PollingMode.NoPolling, null);
        return;
      }
    }
  }

  ///<summary>テーマ</summary>
  [Serializable]
  public class ThemeObj {
    internal bool visible;
    internal string symbolsCnt;
    internal FSharpList<ThemeSymbolObj> symbols;
    internal FSharpList<ThemeRelationObj> relatedThemes;
    internal string rank;
    internal string name;
    internal string key;
    internal FSharpList<ThemeImageObj> images;
    internal bool flagVisible;
    internal string description;
    internal string changedRatio;
    internal Items.ObservableItems<int> _relatedSecTInt;
    public ThemeObj(string key, string name, string description, string changedRatio, FSharpList<ThemeSymbolObj> symbols, FSharpList<ThemeRelationObj> relatedThemes, FSharpList<ThemeImageObj> images, string rank, string symbolsCnt, bool visible, bool flagVisible) {
      this.key = key; this.name = name; this.description = description; this.changedRatio = changedRatio;
      this.symbols = symbols; this.relatedThemes = relatedThemes; this.images = images;
      this.rank = rank; this.symbolsCnt = symbolsCnt; this.visible = visible; this.flagVisible = flagVisible;
      // The security types found among the theme's symbols, each once.
      this._relatedSecTInt = new Items.ObservableItems<int>(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(symbols, x => x.secT))));
    }
    ///<summary>キー</summary>
    public string Key {
      get {
        return this.key;
      }
    }
    ///<summary>テーマ名</summary>
    public string Name {
      get {
        return this.name;
      }
    }
    ///<summary>説明文</summary>
    public string Description {
      get {
        return this.description;
      }
    }
    ///<summary>関係銘柄</summary>
    public FSharpList<ThemeSymbolObj> RelatedSymbols {
      get {
        return this.symbols;
      }
    }
    ///<summary>関係テーマ</summary>
    public FSharpList<ThemeRelationObj> RelatedThemes {
      get {
        return this.relatedThemes;
      }
    }
    ///<summary>画像URL 小</summary>
    public string Image {
      get {
        // Takes the first image matching IsSize332By360, else the first matching IsSize250By250,
        // else "". TryFind gives null (None) when nothing matches.
        var primary = ListModule.TryFind<ThemeImageObj>(new ThemeParsers.IsSize332By360(), this.images);
        FSharpOption<ThemeImageObj> found;
        if (primary != null) {
          found = primary;
          return found.Value.url;
        }
        found = ListModule.TryFind<ThemeImageObj>(new ThemeParsers.IsSize250By250(), this.images);
        if (found != null) {
          var fallback = found;
          return fallback.Value.url;
        }
        return "";
      }
    }
    ///<summary>画像URL 大</summary>
    public string ImageL {
      get {
        // Same fallback as Image: StartsWith1080Size first, then StartsWith230Size, then "".
        var primary = ListModule.TryFind<ThemeImageObj>(new ThemeParsers.StartsWith1080Size(), this.images);
        FSharpOption<ThemeImageObj> found;
        if (primary != null) {
          found = primary;
          return found.Value.url;
        }
        found = ListModule.TryFind<ThemeImageObj>(new ThemeParsers.StartsWith230Size(), this.images);
        if (found != null) {
          var fallback = found;
          return fallback.Value.url;
        }
        return "";
      }
    }
    ///<summary>上昇率</summary>
    public string ChangedRatio {
      get {
        return this.changedRatio;
      }
    }
    ///<summary>上昇率ランキング順位</summary>
    public string Rank {
      get {
        return this.rank;
      }
    }
    ///<summary>銘柄数 </summary>
    public string SymbolsCount {
      get {
        return this.symbolsCnt;
      }
    }
    ///<summary>表示非表示 </summary>
    public MELSALIN.Common.CommonUtil.Subject<bool> VisibleSub {
      get {
        // A new Subject is made on every get, so setting its Value changes neither visible nor
        // later reads.
        return new MELSALIN.Common.CommonUtil.Subject<bool>(this.visible);
      }
    }
    ///<summary>フラッグ 表示非表示 </summary>
    public MELSALIN.Common.CommonUtil.Subject<bool> FlagVisibleSub {
      get {
        // Likewise a fresh Subject on every get, built from flagVisible.
        return new MELSALIN.Common.CommonUtil.Subject<bool>(this.flagVisible);
      }
    }
    public Items.ObservableItems<int> RelatedSecTInt {
      get { return this._relatedSecTInt; }
    }
  }
}
