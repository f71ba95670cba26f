/*
 * Loads one order's detail from the server and turns it into bindable state. On each activation
 * RequestOrderDetail builds a query from the commodity, the order ID and, for US stocks only, the
 * security type, and sends it once; ConvFHandler hands the JSON response back to convF. convF
 * parses the order row into unit, name and code fields, fills the inherited key-value list plus an
 * account type line, copies the execution rows into ExecList and sets the button and visibility
 * flags from the response. The amend button opens a replace popup, the cancel button starts an
 * asynchronous confirmation, and restartReqEvt repeats the request.
 */
namespace MELSALIN.Model
{
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows.Input;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Trading.Orders;
  using static MELSALIN.Common.CommonUtil;
  /// <summary>
  /// Derives from ListKVVM, whose key-value list and per-key result lists convF fills through
  /// SetKVList and GetResultListByKey.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  [Serializable]
  public class OrderDetailViewModelBase : ListKVVM
  {
    /// <summary>
    /// Raw constructor arguments; commodity, orderID and secT feed the query string in
    /// RequestOrderDetail.
    /// </summary>
    internal string symbol;
    internal int secT;
    internal string orderID;
    internal int commodity;
    internal int cashMargin;
    /// <summary>
    /// Self reference that stays null while the fields are stored and is pointed at this instance
    /// at the end of that step; convF and RequestOrderDetail call inherited members through it with
    /// CheckThis.
    /// </summary>
    internal FSharpRef<OrderDetailViewModelBase> @this;
    /// <summary>
    /// Posts a view message with this view model as the sender; used to show the replace popup.
    /// </summary>
    internal FSharpFunc<ViewMessage, Unit> postVMsg;
    /// <summary>
    /// Starts true in the constructor, and convF sets it to false once the order row has been
    /// parsed.
    /// </summary>
    internal Subject<bool> _overWrapSub;
    /// <summary>
    /// Order row fields written by convF from detailParser; they stay empty strings until the first
    /// response arrives.
    /// </summary>
    internal string priceUnit;
    internal string qtyUnit;
    internal string numOfdec;
    internal string sName;
    internal string sCode;
    /// <summary>
    /// Execution rows, replaced as a whole on every response rather than edited in place.
    /// </summary>
    internal Items.ObservableItems<KVOwner> _execList;
    internal BaseDef.Commodity _cmdy;
    internal BaseDef.SecT _secT;
    /// <summary>
    /// Set to true in the constructor and not changed anywhere in this class.
    /// </summary>
    internal FSharpRef<bool> _symbolVisible;
    internal FSharpFunc<bool, Unit> _setExecViewVisible;
    internal FSharpRef<bool> _execViewVisible;
    internal FSharpFunc<bool, Unit> setNoteVisible;
    internal FSharpRef<bool> _noteVisible;
    internal FSharpEvent<Unit> restartReqEvt;
    internal ModelCommonUtil.OPTBtnVM _replaceBtnVM;
    internal ModelCommonUtil.OPTBtnVM _cancelBtnVM;
    internal JsonParseUtil.JsonParser<Tuple<BaseDef.Commodity, string>> accountTypeParser;
    internal JsonParseUtil.JsonParser<Tuple<string, string, string, string, string, string>> detailParser;
    internal JsonParseUtil.JsonParser<string> commissionParser;
    /// <summary>
    /// Set to 1 as the last step of the constructor; every public getter and override in this class
    /// calls FailInit while it is still 0, for example if one of them is reached before this
    /// constructor has finished.
    /// </summary>
    internal int initState14;

    /// <summary>
    /// Detail of one order (ID orderID) of a symbol: the order's fields, its executions
    /// ("Order.ExecutionList", identified by position) and the amend and cancel buttons the
    /// server allows. Reloaded on every activation and after an amend or cancel.
    /// </summary>
    public OrderDetailViewModelBase(int commodity, string symbol, string exchange, string orderID, int secT, int cashMargin)
      : base(null, MapModule.OfSeq(new[] { new Tuple<string, IEnumerable<string>>("Order.ExecutionList", SeqModule.Empty<string>()) }))
    {
      this.@this = new FSharpRef<OrderDetailViewModelBase>(null);
      this.symbol = symbol;
      this.secT = secT;
      this.orderID = orderID;
      this.commodity = commodity;
      this.cashMargin = cashMargin;
      this.@this.contents = this;
      postVMsg = FuncConvert.FromAction<ViewMessage>(vMsg => GlobalDef.postVMsg<OrderDetailViewModelBase, ViewMessage>(this, vMsg));
      _overWrapSub = new Subject<bool>(true);
      priceUnit = "";
      qtyUnit = "";
      numOfdec = "";
      sName = "";
      sCode = "";
      _execList = new Items.ObservableItems<KVOwner>();
      // Plain casts with no range check: an int without a matching enum member is kept as it is
      // and falls into the default branch of the switches below.
      _cmdy = (BaseDef.Commodity)commodity;
      _secT = (BaseDef.SecT)secT;
      _symbolVisible = new FSharpRef<bool>(true);
      // toProp returns a ref cell holding the value and a setter for the named property; the
      // getter below reads the cell and convF writes through the setter.
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> execViewVisible = toProp<bool>(false, "ExecViewVisible");
      _execViewVisible = execViewVisible.Item1;
      _setExecViewVisible = execViewVisible.Item2;
      Tuple<FSharpRef<bool>, FSharpFunc<bool, Unit>> noteVisible = toProp<bool>(false, "NoteVisible");
      _noteVisible = noteVisible.Item1;
      setNoteVisible = noteVisible.Item2;
      // An amend or cancel asks for the detail again.
      restartReqEvt = new FSharpEvent<Unit>();
      CommonExtensions.AddToObservable<Unit>(restartReqEvt.Publish, FuncConvert.FromAction<Unit>(_ => RequestOrderDetail()));
      // Each button starts with its label and a handler object bound to this instance; Enable is
      // set later from the server response in convF.
      _replaceBtnVM = new ModelCommonUtil.OPTBtnVM(new Subject<string>("訂正"), new OrderDetailClosures.CorrectCommandExecuteHandler { @this = this });
      _cancelBtnVM = new ModelCommonUtil.OPTBtnVM(new Subject<string>("取消"), new OrderDetailClosures.CancelCommandExecuteHandler { @this = this });
      // "Commodity" then "AccountType"; the fields of the order row starting with its price unit;
      // "Commission" plus "CommissionTax" (0 when missing).
      accountTypeParser = JsonParseUtil.jparser.Bind<int, Tuple<BaseDef.Commodity, string>>(JsonParseUtil.atAs<int>("Commodity", new OrderDetailClosures.JTokenToIntConverter()), new OrderDetailClosures.CommodityParserFactory());
      detailParser = JsonParseUtil.jparser.Bind<string, Tuple<string, string, string, string, string, string>>(JsonParseUtil.atAs<string>("PriceUnitName", new OrderDetailClosures.JTokenStringConverter()), new OrderDetailClosures.QtyUnitNameTupleStep());
      commissionParser = JsonParseUtil.jparser.Bind<decimal, string>(JsonParseUtil.atAs<decimal>("Commission", new OrderDetailClosures.JTokenToDecimalConverter()), new OrderDetailClosures.CommissionParserFactory());
      initState14 = 1;
    }

    public Items.ObservableItems<KVOwner> ExecList
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _execList;
      }
    }
    /// <summary>
    /// Reloads on every activation, so a returning view asks the server again instead of reusing
    /// the last response.
    /// </summary>
    public override void OnActivate()
    {
      if (initState14 < 1) {
        LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      RequestOrderDetail();
    }
    public override bool HaveToLogin()
    {
      if (initState14 < 1) {
        LanguagePrimitives.IntrinsicFunctions.FailInit();
      }
      // Returns true unconditionally.
      return true;
    }
    public ModelCommonUtil.OPTBtnVM ReplaceBtn
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _replaceBtnVM;
      }
    }
    public ModelCommonUtil.OPTBtnVM CancelBtn
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _cancelBtnVM;
      }
    }
    public bool SymbolVisible
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _symbolVisible.contents;
      }
    }
    public bool ExecViewVisible
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _execViewVisible.contents;
      }
    }
    public bool NoteVisible
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _noteVisible.contents;
      }
    }
    public Subject<bool> OverWrapSub
    {
      get
      {
        if (initState14 < 1) {
          LanguagePrimitives.IntrinsicFunctions.FailInit();
        }
        return _overWrapSub;
      }
    }
    /// <summary>
    /// Opens a ReplacePanelVM popup for this commodity and order ID, with null as the third
    /// argument.
    /// </summary>
    internal void _correctCommandExecute()
    {
      postVMsg.Invoke(ViewMessage.NewVMShowAsPopup(new ReplacePanelVM(_cmdy, orderID, null)));
    }
    internal void afterF()
    {
      // Builds the RestartAfterDelayAsync workflow and starts it at once on the calling thread,
      // with no cancellation token.
      var work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderDetailClosures.RestartAfterDelayAsync(this));
      FSharpAsync.StartImmediate(work, null);
    }
    internal void _cancelCommandExecute()
    {
      // Starts the ConfirmOrderAsync workflow on the calling thread; its steps are defined in that
      // closure.
      var work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderDetailClosures.ConfirmOrderAsync(this));
      FSharpAsync.StartImmediate(work, null);
    }
    internal void convF(JToken jt)
    {
      // jt must be a JSON object with an "Order" member; this cast throws for any other token, and
      // the button lookups below fail if "Order" is missing.
      var root = (JObject)jt;
      JToken order = root["Order"];
      Tuple<string, string, string, string, string, string> detail = JsonParseUtil.parse<Tuple<string, string, string, string, string, string>>(detailParser, order);
      this.priceUnit = detail.Item1;
      this.qtyUnit = detail.Item2;
      this.sName = detail.Item3;
      this.sCode = detail.Item4;
      // The note shows only when the fifth parsed field has visible text; null, "" and "   " all
      // hide it.
      this.setNoteVisible.Invoke(!(string.IsNullOrWhiteSpace(detail.Item5)));
      this.numOfdec = detail.Item6;
      // Cleared only after the order row has been parsed, so an exception in that parse leaves it
      // true.
      this._overWrapSub.Value = false;
      // Read again from root; it is the same token as the one read above.
      order = root["Order"];
      Tuple<BaseDef.Commodity, string> accountType = JsonParseUtil.parse<Tuple<BaseDef.Commodity, string>>(accountTypeParser, order);
      string accountTypeForDisp;
      // Only margin orders (Sinyou) get a looked-up account type word; every other commodity shows
      // "-".
      switch (accountType.Item1)
      {
        case BaseDef.Commodity.Sinyou:
          accountTypeForDisp = CodeMapMgr.getWord("AccountType_ForStockMargin", accountType.Item2).ToString();
          break;
        default:
          accountTypeForDisp = "-";
          break;
      }
      // A one-item sequence that SetKVList adds to the key-value list under the key
      // AccountTypeForDisp.
      IEnumerable<Tuple<string, string>> extraItems = Operators.CreateSequence<Tuple<string, string>>((IEnumerable<Tuple<string, string>>)FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("AccountTypeForDisp", accountTypeForDisp), FSharpList<Tuple<string, string>>.Empty));
      FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>> execParser = new OrderDetailClosures.ExecutionListTupleParser(this);
      // Fills the inherited list from the whole response, with execParser as the row parser and an
      // empty command map.
      LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderDetailViewModelBase>(this.@this.contents).SetKVList(jt, extraItems, FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(execParser), MapModule.Empty<string, ICommand>(), true);
      // Read after SetKVList so that it holds the execution rows of this response, under the key
      // declared in the base constructor call.
      ObservableCollection<KVOwner> execResults = LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderDetailViewModelBase>(this.@this.contents).GetResultListByKey("Order.ExecutionList");
      Items.ObservableItems<KVOwner> execList = this._execList;
      // The new array is assigned before the event fires, so handlers of _itemsChgdEvt already see
      // the new rows.
      execList._items = SeqModule.ToArray<KVOwner>((IEnumerable<KVOwner>)new OrderDetailClosures.ExecutionListSequence(execResults, null, 0, null));
      execList._itemsChgdEvt.Trigger(null);
      // Enable follows the server flags on each reload, so the buttons can change state after an
      // amend or cancel triggers a reload.
      this._replaceBtnVM.Enable = root["Order"]["CanReplaceOrder"].Value<bool>();
      this._cancelBtnVM.Enable = root["Order"]["CanCancelOrder"].Value<bool>();
      // The execution view shows only when there is at least one execution row; zero rows hide it.
      this._setExecViewVisible.Invoke(execResults.Count > 0);
    }
    internal void RequestOrderDetail()
    {
      string securityTypeParam;
      switch (_secT)
      {
        // Only US stocks append "&SecurityType=" followed by the raw secT; every other security
        // type adds nothing.
        case BaseDef.SecT.US_Kabushiki:
        {
          FSharpFunc<int, string> securityTypeFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("&SecurityType=%i"));
          securityTypeParam = securityTypeFormat.Invoke(secT);
          break;
        }
        default:
        {
          securityTypeParam = "";
          break;
        }
      }
      FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> queryFormat = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<int, string, string>>("Commodity=%d&ID=%s%s"));
      // Example: commodity 1 and ID "A1" give "Commodity=1&ID=A1" for any other security type; a
      // US stock order with secT n gets "&SecurityType=n" appended.
      string query = FSharpFunc<int, string>.InvokeFast<string, string>(new OrderDetailClosures.IntStringCurriedAdapter(queryFormat), commodity, orderID, securityTypeParam);
      // Sent once with PollingMode.NoPolling; the request name comes from modReqByCom for this
      // commodity, and later reloads come only from OnActivate and restartReqEvt.
      LanguagePrimitives.IntrinsicFunctions.CheckThis<OrderDetailViewModelBase>(this.@this.contents).RequestWithUrl(RestUtil.QueryParam.NewQ(query), new OrderDetailClosures.ConvFHandler(this), PollingMode.NoPolling, ModelCommonUtil.modReqByCom.Invoke(_cmdy, "GetOrderDetail"), null);
    }
  }

  /// <summary>Detail of a stock, margin or derivative order.</summary>
  [Serializable]
  public class OrderDetailViewModel : OrderDetailViewModelBase
  {
    /// <summary>
    /// Adds nothing to the base class; all loading and parsing is inherited.
    /// </summary>
    public OrderDetailViewModel(int commodity, string symbol, string exchange, string orderID, int secT, int cashMargin)
      : base(commodity, symbol, exchange, orderID, secT, cashMargin)
    {
    }
  }

  /// <summary>Detail of an FX or CFD order.</summary>
  [Serializable]
  public class FXCFDOrderDetailVM : OrderDetailViewModelBase
  {
    public FXCFDOrderDetailVM(int commodity, string symbol, string exchange, string orderID, int secT, int cashMargin)
      : base(commodity, symbol, exchange, orderID, secT, cashMargin)
    {
    }
  }
}
