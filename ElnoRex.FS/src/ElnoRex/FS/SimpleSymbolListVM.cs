/*
 * Shows the first sheet of the watch list as paired cells. On activation it takes sheet 0 from the
 * symbol list manager, asks the keyword search for its symbols with a _where clause, and keeps
 * polling by ticket for fresh values. The search reply rebuilds the cell collection, whose change
 * handler regenerates the pair list the view binds to, and then starts a SymbolDetailListAll
 * request whose reply patches two more values into the cells. Every public member refuses to run
 * until the constructor has set initState, while editing and removal hand their work to helper
 * objects and to messages posted to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using static MELSALIN.Model.SymbolList;
using Newtonsoft.Json.Linq;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.ModelCommonUtil;
using M = Microsoft.FSharp.Core.FSharpFunc<MELSALIN.Model.ViewMessage, Microsoft.FSharp.Core.Unit>;
using Ticket = MELSALIN.Model.BaseDef.Ticket;
using SymbolListHelpers = App.OrderFlow.SymbolListHelpers;

namespace ElnoRex.FS
{
  /// <summary>シートの一覧を表示する画面VM</summary>
  [System.Serializable]
  public class SimpleSymbolListVM : ListKVVM, IDisposable
  {
    //フィールド群
    internal FSharpRef<global::ElnoRex.FS.SimpleSymbolListVM> @this;

    /// <summary>
    /// Posts a view message with this instance as the sender through GlobalDef, for example the
    /// edit popup or the removal alert.
    /// </summary>
    internal M postVMsg;

    /// <summary>
    /// The symbol list manager resolved from the service locator; it is the source of sheet 0 and
    /// receives the synced item list after each full load.
    /// </summary>
    internal ISymbolListMgr _slMgr;

    internal NeedLoginDelay _needLoginDelay;

    //UI部品
    internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setNothingVisible;

    /// <summary>
    /// Each visibility flag is a ref cell read by its property, paired with the setter that ToProp
    /// returned for the same property name.
    /// </summary>
    internal FSharpRef<bool> _nothingVisible;

    internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setListVisible;

    internal FSharpRef<bool> _listVisible;

    internal Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> setCanEditView;

    internal FSharpRef<bool> _canEditView;

    internal ICommand _toEditViewCmd;

    /// <summary>
    /// Returned with the command by toCmd and called right after every change to CanEditView, so
    /// the command's can-execute predicate, which reads _canEditView, is evaluated again.
    /// </summary>
    internal FSharpFunc<Unit, Unit> _canEditViewE;

    internal string _sheetName;

    /// <summary>
    /// Cells in sheet order; they are rebuilt by convF and editCompF and updated in place by
    /// convSAF and convpF.
    /// </summary>
    internal ObservableCollection<SimpleSymbolListCellVM> _symbolList;

    //ビュー向けインターフェース
    internal ObservableCollection<PairCellVM<SimpleSymbolListCellVM>> _pairList;

    //パーサー
    internal JsonParser<Tuple<Ticket, SymbolListItemEx>[]> searchResultListParser;

    /// <summary>
    /// Parses one SymbolDetailListAll element into its ticket plus EzTradableValue and
    /// HaitouRimawari.
    /// </summary>
    internal JsonParser<Tuple<Ticket, string, string>> searchResItemParserSA;
    //メソッド群

    internal int initState;

    /// <summary>
    /// The first sheet of the watch list in pairs of cells: the sheet's symbols asked from the
    /// symbol search (SearchSymbolKeywords, one _where condition a symbol), their values from
    /// SymbolDetailListAll; editing is allowed once the sheet has cells.
    /// </summary>
    public SimpleSymbolListVM()
      : base(ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "SearchSymbolKeywords"), MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("ResultList", new[] { "Symbol", "Exchange" }) }))
    {
      // Holds this instance so RequestSymbolList can call the inherited Request through the ref
      // cell.
      this.@this = new FSharpRef<SimpleSymbolListVM>(this);
      this.postVMsg = FuncConvert.FromFunc<ViewMessage, Unit>(m => { GlobalDef.postVMsg<SimpleSymbolListVM, ViewMessage>(this, m); return null; });
      this._slMgr = MELSALIN.Services.resolve<ISymbolListMgr>();
      this._needLoginDelay = new NeedLoginDelay(this);
      var nothingVisible = this.ToProp(false).Invoke("NothingVisible");
      this._nothingVisible = nothingVisible.Item1;
      this.setNothingVisible = nothingVisible.Item2;
      var listVisible = this.ToProp(false).Invoke("ListVisible");
      this._listVisible = listVisible.Item1;
      this.setListVisible = listVisible.Item2;
      var canEditView = this.ToProp(false).Invoke("CanEditView");
      this._canEditView = canEditView.Item1;
      this.setCanEditView = canEditView.Item2;
      var toEdit = VmUtil.toCmd(FuncConvert.FromFunc<object, bool>(_ => this._canEditView.contents), FuncConvert.FromFunc<object, Unit>(_ => { this.ToEditView(); return null; }));
      this._toEditViewCmd = toEdit.Item1;
      this._canEditViewE = toEdit.Item2;
      this._sheetName = "";
      this._symbolList = new ObservableCollection<SimpleSymbolListCellVM>();
      this._pairList = new ObservableCollection<PairCellVM<SimpleSymbolListCellVM>>();
      // The pairs follow the cells on every change.
      this._symbolList.CollectionChanged += (sender, e) =>
      {
        // The pair list is rebuilt in full on every change, so the Clear and the per-item Adds in
        // convF and editCompF each rebuild it again.
        this._pairList.Clear();
        foreach (var pair in ModelCommonUtil.toPairList(this._symbolList, FuncConvert.FromFunc<SimpleSymbolListCellVM, SimpleSymbolListCellVM>(c => c)))
          this._pairList.Add(pair);
      };
      // A missing key or null value becomes an empty string rather than an exception.
      string Str(JToken jt, string key) => jt[key]?.ToString() ?? "";
      // For each ResultList element the ticket is read first with ticketParser; the same element
      // then supplies the five display strings of the item.
      this.searchResultListParser = JsonParseUtil.parseAt("ResultList", JsonParseUtil.arrayAs(JsonParseUtil.jparser.Bind(SymbolListUtil.ticketParser,
        FuncConvert.FromFunc<Ticket, JsonParser<Tuple<Ticket, SymbolListItemEx>>>(ticket => JsonParseUtil.asParser(FuncConvert.FromFunc<JToken, Tuple<Ticket, SymbolListItemEx>>(jt =>
          Tuple.Create(ticket, new SymbolListItemEx(Str(jt, "SymbolName"), Str(jt, "EzTradableValue"), Str(jt, "HaitouRimawari"), Str(jt, "Color"), Str(jt, "SymbolCode")))))))));
      // SymbolDetailListAll names the market ExchangeCode.
      this.searchResItemParserSA = JsonParseUtil.asParser(FuncConvert.FromFunc<JToken, Tuple<Ticket, string, string>>(jt =>
        Tuple.Create(new Ticket(ModelCommonUtil.toSecT(jt["SecurityType"].Value<int>()), jt["Symbol"].Value<string>(), ModelCommonUtil.toEx(jt["ExchangeCode"].Value<int>())), Str(jt, "EzTradableValue"), Str(jt, "HaitouRimawari"))));
      // Set last, so any member reached before the constructor finishes fails through FailInit.
      this.initState = 1;
    }

    public override void OnActivate()
    {
      if (this.initState < 1)
      {
        IntrinsicFunctions.FailInit();
      }
      // Only sheet 0 is ever requested, matching the fixed index used by reqSA, editCompF and
      // SyncSheetItems.
      this.RequestSymbolList(this._slMgr.GetSymbolListSheet(0));
    }

    //プロパティ郡
    public NeedLoginDelay NeedLoginDelay
    {
      get
      {
        if (this.initState < 1)
        {
          IntrinsicFunctions.FailInit();
        }
        return this._needLoginDelay;
      }
    }

    public bool NothingVisible
    {
      get
      {
        if (this.initState < 1)
        {
          IntrinsicFunctions.FailInit();
        }
        return this._nothingVisible.contents;
      }
    }

    public bool ListVisible
    {
      get
      {
        if (this.initState < 1)
        {
          IntrinsicFunctions.FailInit();
        }
        return this._listVisible.contents;
      }
    }

    public ObservableCollection<PairCellVM<SimpleSymbolListCellVM>> PairList
    {
      get
      {
        if (this.initState < 1)
        {
          IntrinsicFunctions.FailInit();
        }
        return this._pairList;
      }
    }

    //コマンド
    public ICommand RemoveCmd
    {
      get
      {
        if (this.initState < 1)
        {
          IntrinsicFunctions.FailInit();
        }
        // A new command object is built on every read of this property.
        return VmUtil.toEverCmd((FSharpFunc<object, Unit>)new SymbolListHelpers.CellRemover(this));
      }
    }

    //メソッド

    //銘柄編集ビューに遷移する
    public void ToEditView()
    {
      if (this.initState < 1)
        IntrinsicFunctions.FailInit();
      // Does nothing while the sheet has no cells, because CanEditView is false then.
      if (this._canEditView.contents)
        this.postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new SimpleSymbolListSheetEditVM(0, new SymbolListHelpers.EditCompleteHandler(this))));
    }

    public ICommand ToEditViewCmd
    {
      get
      {
        if (this.initState < 1)
        {
          IntrinsicFunctions.FailInit();
        }
        return this._toEditViewCmd;
      }
    }

    /// <summary>
    /// Releases the login delay helper, which was constructed with this instance.
    /// </summary>
    void IDisposable.Dispose()
    {
      if (this.initState < 1)
      {
        IntrinsicFunctions.FailInit();
      }
      ((IDisposable)this._needLoginDelay).Dispose();
    }

    internal void convSAF(JToken jt, SymbolListSheet sheet)
    {
      JArray jarray = (JArray)jt[(object)"ResultList"];
      // Builds a map from ticket to the two values; if a ticket appears twice in ResultList, the
      // later element wins, and each current cell is then updated from the map.
      FSharpMap<Ticket, Tuple<string, string>> map = Microsoft.FSharp.Collections.MapModule.OfSeq<Ticket, Tuple<string, string>>(Microsoft.FSharp.Collections.SeqModule.Map<JToken, Tuple<Ticket, Tuple<string, string>>>((FSharpFunc<JToken, Tuple<Ticket, Tuple<string, string>>>)new SymbolListHelpers.SearchResultParser(this), (IEnumerable<JToken>)jarray));
      ObservableCollection<SimpleSymbolListCellVM> observableCollection = this._symbolList;
      Microsoft.FSharp.Collections.SeqModule.Iterate<SimpleSymbolListCellVM>((FSharpFunc<SimpleSymbolListCellVM, Unit>)new SymbolListHelpers.ViewModelValueUpdater(map), (IEnumerable<SimpleSymbolListCellVM>)observableCollection);
    }

    internal void reqSA(SymbolListSheet sheet)
    {
      string text = "SymbolDetailListAll";
      // Tickets are read from the manager's sheet 0, not from the sheet argument, and duplicates
      // are dropped before joining: tickets A, B, A give "Symbols=A,B" followed by the _select
      // list, each written by Ticket's string form.
      FSharpList<Ticket> tickets1 = this._slMgr.GetSymbolListSheet(0).Tickets;
      string pars = string.Concat("Symbols=", string.Join<Ticket>(",", Microsoft.FSharp.Collections.SeqModule.Distinct<Ticket>((IEnumerable<Ticket>)tickets1)), "&_select=Symbol,ExchangeCode,SecurityType,EzTradableValue,HaitouRimawari");
      // The reply goes to SheetAsyncConverter for this sheet; the no-op handler is passed as the
      // second callback.
      RestUtil.reqSA(text, pars, (FSharpFunc<JToken, Unit>)new SymbolListHelpers.SheetAsyncConverter(this, sheet), (FSharpFunc<Unit, Unit>)new SymbolListHelpers.NoOpUnitHandler());
    }

    //シンボルリスト1つに対する全情報取得のコールバック
    internal void convF(JToken jt, SymbolListSheet sheet)
    {
      SimpleSymbolListVM simpleSymbolListVM = this;
      Tuple<Ticket, SymbolListItemEx>[] source = JsonParseUtil.parse<Tuple<Ticket, SymbolListItemEx>[]>(this.searchResultListParser, jt);
      // Search results keyed by ticket; each sheet item is then looked up in this map while the
      // cells are re-added in sheet order.
      FSharpMap<Ticket, SymbolListItemEx> localMap = Microsoft.FSharp.Collections.MapModule.OfArray<Ticket, SymbolListItemEx>(source);
      ((Collection<SimpleSymbolListCellVM>)this._symbolList).Clear();
      Microsoft.FSharp.Collections.ListModule.Iterate<SymbolListItem>((FSharpFunc<SymbolListItem, Unit>)new SymbolListHelpers.SymbolListItemAdder(this, localMap), sheet.SymbolList);
      // The detail request is sent only after the cells are rebuilt, so its reply is applied to
      // the new cells.
      simpleSymbolListVM.reqSA(sheet);
      ISymbolListMgr slMgr = this._slMgr;
      int iSheet = 0;
      ObservableCollection<SimpleSymbolListCellVM> observableCollection = this._symbolList;
      // Writes the cells' original items back to sheet 0 in display order.
      slMgr.SyncSheetItems(iSheet, Microsoft.FSharp.Collections.SeqModule.ToList<SymbolListItem>(Microsoft.FSharp.Collections.SeqModule.Map<SimpleSymbolListCellVM, SymbolListItem>((FSharpFunc<SimpleSymbolListCellVM, SymbolListItem>)new SymbolListHelpers.CellOrgItemGetter(), (IEnumerable<SimpleSymbolListCellVM>)observableCollection)));
      this.setNothingVisible.Invoke(false);
      this.setListVisible.Invoke(true);
      this.setCanEditView.Invoke(true);
      this._canEditViewE.Invoke((Unit)null);
      JArray jarray1 = (JArray)jt[(object)"ResultList"];
      int count = ((JContainer)jarray1).Count;
      // The delay state is read from the first result only; an empty ResultList leaves it
      // unchanged.
      if (0 < count)
      {
        int integer = 0;
        this._needLoginDelay.SetAsDelay(JsonParseUtil.parse<bool>(ModelCommonUtil.asDelayParser, jarray1[integer]));
      }
    }

    //価格サーチAPIの結果で、表内容だけ上書き
    internal void convpF(JToken jt)
    {
      JArray jarray = (JArray)jt[(object)"ResultList"];
      // Keyed by ticket; cells are neither added nor removed here, so only values change between
      // full loads.
      FSharpMap<Ticket,string> map = Microsoft.FSharp.Collections.MapModule.OfSeq<Ticket, string>(Microsoft.FSharp.Collections.SeqModule.Map<JToken, Tuple<Ticket, string>>((FSharpFunc<JToken, Tuple<Ticket, string>>)new SymbolListHelpers.SymbolTicketParser(), (IEnumerable<JToken>)jarray));
      ObservableCollection<SimpleSymbolListCellVM> observableCollection = this._symbolList;
      Microsoft.FSharp.Collections.SeqModule.Iterate<SimpleSymbolListCellVM>((FSharpFunc<SimpleSymbolListCellVM, Unit>)new SymbolListHelpers.EzTradableValueUpdater(map), (IEnumerable<SimpleSymbolListCellVM>)observableCollection);
    }

    //sheetは高々1つしか渡ってこない、前提
    internal void RequestSymbolList(SymbolListSheet sheet)
    {
      this._sheetName = sheet.Name;
      // An empty sheet makes no request and switches the view to its empty state instead.
      if (sheet.SymbolList.Length != 0)
      {
        // Each item becomes one condition, so three items give "_where=c1 or c2 or c3", followed
        // by the security-type parameters.
        string text1 = string.Join(" or ", (IEnumerable<string>)Microsoft.FSharp.Collections.ListModule.Map<SymbolListItem,string>((FSharpFunc<SymbolListItem, string>)new SymbolListHelpers.SymbolFormatter(), sheet.SymbolList));
        string text2 = string.Concat("_where=", text1, ForeignSetting.getSecTReqParamAll());
        FSharpList<Ticket> tickets = sheet.Tickets;
        string text3 = string.Concat("Ticket=", string.Join<Ticket>(",", Microsoft.FSharp.Collections.SeqModule.Distinct<Ticket>((IEnumerable<Ticket>)tickets)));
        // The full reply goes to SheetConverter for this sheet, while polling repeats with the
        // distinct-ticket query and sends each reply to PartialConverter; the final null option is
        // None.
        this.@this.contents.Request(RestUtil.QueryParam.NewQ(text2), (FSharpFunc<JToken, Unit>)new SymbolListHelpers.SheetConverter(this, sheet), PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(text3), (FSharpFunc<JToken, Unit>)new SymbolListHelpers.PartialConverter(this)), (FSharpOption<bool>)null);
      }
      else
      {
        this.setNothingVisible.Invoke(true);
        this.setListVisible.Invoke(false);
        this.setCanEditView.Invoke(false);
        this._canEditViewE.Invoke((Unit)null);
      }
    }

    internal void editCompF()
    {
      SymbolListSheet sheet = this._slMgr.GetSymbolListSheet(0);
      ObservableCollection<SimpleSymbolListCellVM> observableCollection = this._symbolList;
      // Existing cells are indexed by ticket before the clear, so the edited sheet's items can be
      // matched against the cells already shown.
      FSharpMap<Ticket, SimpleSymbolListCellVM> localMap = Microsoft.FSharp.Collections.MapModule.OfSeq<Ticket, SimpleSymbolListCellVM>(Microsoft.FSharp.Collections.SeqModule.Map<SimpleSymbolListCellVM, Tuple<Ticket, SimpleSymbolListCellVM>>((FSharpFunc<SimpleSymbolListCellVM, Tuple<Ticket, SimpleSymbolListCellVM>>)new SymbolListHelpers.TicketCellPairSelector(), (IEnumerable<SimpleSymbolListCellVM>)observableCollection));
      ((Collection<SimpleSymbolListCellVM>)this._symbolList).Clear();
      Microsoft.FSharp.Collections.ListModule.Iterate<SymbolListItem>((FSharpFunc<SymbolListItem, Unit>)new SymbolListHelpers.CellMapAdder(this, localMap), sheet.SymbolList);
      // A full request follows so that the edited sheet's cells get their search results again.
      this.RequestSymbolList(sheet);
    }

    internal void remove(SimpleSymbolListCellVM cell)
    {
      // Nothing is removed here; the removal is packed into the action handed to the alert
      // message, which shows the cell's symbol name.
      FSharpFunc<Unit, Unit> action = (FSharpFunc<Unit, Unit>)new SymbolListHelpers.CellRemovalSheetUpdater(this, cell);
      this.postVMsg.Invoke(SymbolListItemUtil.removeAlert(cell.SymbolName, action));
    }
  }

}
