/*
 * Keeps two small pieces of app state in local storage as JSON and offers helpers for view models.
 * The first piece is a recent-symbol history capped at 20 entries, the second a four-value
 * login-count tuple. Each read resolves the storage service, reads one file, and parses it with a
 * shared parser from ModelState; if the file is missing or will not parse, it returns an empty or
 * zero value and logs the parse error. Each write renders the full value and replaces the file.
 * Other helpers pair cells into two-column rows, format badge counts, track disposable collection
 * items, navigate to symbol detail, and cast JSON tokens to enums, decimals and booleans.
 */
namespace MELSALIN.Model {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;
  using System.ComponentModel;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Core.CompilerServices;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Trading.Orders;
  using static MELSALIN.Common.Log;
  public static partial class ModelCommonUtil
  {
    /// <summary>
    /// Returns the "SymbolCode" entry when the key-value map has one and otherwise falls back to
    /// the "Symbol" entry through the indexer. An owner with both keys gets its SymbolCode value.
    /// </summary>
    public static string kvSymbolCode(IKVOwner kvOwner)
    {
      // TryFind gives an FSharpOption, and its None is null, so the null test below is the "key
      // absent" case.
      var symbolCodeOpt = MapModule.TryFind<string, string>("SymbolCode", kvOwner.KeyValues.map);
      if (symbolCodeOpt != null)
      {
        return symbolCodeOpt.Value;
      }
      else
      {
        return kvOwner.KeyValues["Symbol"];
      }
    }

    /// <summary>
    /// Only account users with a non-empty course description get text; every other user gets an
    /// empty string.
    /// </summary>
    public static string getCourse(User user)
    {
      if (user.IsAccUser)
      {
        var accAttr = ((User.AccUser)user)._accAttr;
        // Only the exact empty string is skipped, so a description of spaces still gets the label
        // prefix.
        if (accAttr.courseDescription == "")
        {
          return "";
        }
        else
        {
          // Prefixes the description with the fixed label, so a description "A" gives "コース：A".
          return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("コース：%s")).Invoke(accAttr.courseDescription);
        }
      }
      else
      {
        return "";
      }
    }

    /// <summary>
    /// Exposes the shared boolean flag parser held by ModelState under this name.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static JsonParseUtil.JsonParser<bool> asDelayParser
    {
      get
      {
        return ModelState.FlagParser;
      }
    }

    /// <summary>
    /// Orders two history entries by symbol code, then name, then security kind, then exchange
    /// kind, stopping at the first difference. A positive n is returned as is, while zero or a
    /// negative n falls through to the field comparison. With n = 0 and codes "1301" and "1332",
    /// CompareOrdinal finds '0' before '3' and returns a negative value without looking at the
    /// names.
    /// </summary>
    internal static int CompareSymbolHistory(ModelCommonUtil.SymbolHistory _this_, ModelCommonUtil.SymbolHistory obj, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      // Ordinal comparison works on character codes and does not depend on culture, so the order
      // is the same on every device.
      int c = string.CompareOrdinal(_this_.symbolCodeText, obj.symbolCodeText);
      if (c != 0)
      {
        return c;
      }
      int c2 = string.CompareOrdinal(_this_.nameText, obj.nameText);
      if (c2 != 0)
      {
        return c2;
      }
      // The enums are compared by their integer values, not by their names.
      int c3 = ((int)_this_.secTKind).CompareTo((int)obj.secTKind);
      if (c3 != 0)
      {
        return c3;
      }
      return ((int)_this_.exKind).CompareTo((int)obj.exKind);
    }

    /// <summary>
    /// Same field-by-field order as CompareSymbolHistory, so a change to one ordering should be
    /// mirrored in the other.
    /// </summary>
    internal static int CompareSymbolHistoryFast(ModelCommonUtil.SymbolHistory _this_, ModelCommonUtil.SymbolHistory objTemp, int n, Unit unitVar)
    {
      if (n > 0)
      {
        return n;
      }
      int c = string.CompareOrdinal(_this_.symbolCodeText, objTemp.symbolCodeText);
      if (c != 0)
      {
        return c;
      }
      int c2 = string.CompareOrdinal(_this_.nameText, objTemp.nameText);
      if (c2 != 0)
      {
        return c2;
      }
      int c3 = ((int)_this_.secTKind).CompareTo((int)objTemp.secTKind);
      if (c3 != 0)
      {
        return c3;
      }
      return ((int)_this_.exKind).CompareTo((int)objTemp.exKind);
    }

    /// <summary>
    /// Parser for the whole stored history array; readSymHist uses it.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static JsonParseUtil.JsonParser<ModelCommonUtil.SymbolHistory[]> symHistParser
    {
      get
      {
        return ModelState.SymbolHistoryArrayParser;
      }
    }

    /// <summary>
    /// Parser for one history entry, kept next to the array parser.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static JsonParseUtil.JsonParser<ModelCommonUtil.SymbolHistory> SymbolHistoryParser
    {
      get
      {
        return ModelState.SymbolHistoryParser;
      }
    }

    /// <summary>
    /// Returns the stored history, or an empty array when the file is missing, the text is not
    /// valid JSON, or the parser rejects it.
    /// </summary>
    public static ModelCommonUtil.SymbolHistory[] readSymHist()
    {
      Storage.IStorageMgr storage = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
      // A None result (null) means nothing has been stored yet, which is treated as an empty
      // history rather than an error.
      FSharpOption<string> stored = storage.ReadAsString("symbolHistory.json");
      if (stored == null)
      {
        return new ModelCommonUtil.SymbolHistory[0];
      }
      string json = stored.Value;
      JsonParseUtil.JsonParseResult<ModelCommonUtil.SymbolHistory[]> result;
      try
      {
        // Malformed text makes DeserializeObject throw a JsonException. It is turned into the same
        // parse-error value the parser returns, so both kinds of failure take one logging path.
        result = symHistParser.item.Invoke(JsonConvert.DeserializeObject<JToken>(json));
      }
      catch (JsonException ex)
      {
        result = JsonParseUtil.JsonParseResult<ModelCommonUtil.SymbolHistory[]>.NewJParseError(ex.Message, null);
      }
      if (result is JsonParseUtil.JsonParseResult<ModelCommonUtil.SymbolHistory[]>.JParseError parseError)
      {
        // The log message carries both the parser's error text and the raw JSON, so a bad file can
        // be inspected from the log alone.
        FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("failed to parse symbolHistory.\n%s\njson=%s"));
        string message = FSharpFunc<string, string>.InvokeFast<string>(new ModelCommonUtil.CurriedStringTransform(format), parseError.item1, json);
        logF.Invoke(LogType.LTERR, message);
        return new ModelCommonUtil.SymbolHistory[0];
      }
      // Any result that is not an error is read as a success and its array returned.
      return ((JsonParseUtil.JsonParseResult<ModelCommonUtil.SymbolHistory[]>.JParseSuccess)result).item1;
    }

    /// <summary>
    /// Replaces the whole history file with the given array, in the given order. Nothing is merged
    /// with what was stored before.
    /// </summary>
    public static void writeSymHist(ModelCommonUtil.SymbolHistory[] shs)
    {
      Storage.IStorageMgr storage = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
      JsonRenderUtil.JRVal jrv = symHistToJson(ArrayModule.ToList<ModelCommonUtil.SymbolHistory>(shs));
      storage.WriteAsString("symbolHistory.json", JsonRenderUtil.renderJson(jrv));
      return;
    }

    /// <summary>
    /// Puts the new entry at the front of the stored history, keeps the surviving older entries
    /// behind it, cuts the result to 20, and writes it back. Each call reads and rewrites the whole
    /// file.
    /// </summary>
    public static void addSymHist(string symbol, string symCode, string name, BaseDef.SecT secT, BaseDef.ExchangeCode ex)
    {
      ModelCommonUtil.SymbolHistory newItm = new ModelCommonUtil.SymbolHistory(symbol, symCode, name, secT, ex);
      ModelCommonUtil.SymbolHistory[] hist = ModelCommonUtil.readSymHist();
      // The older entries are passed through a filter built from the new symbol before the new
      // item is put in front.
      ModelCommonUtil.SymbolHistory[] others = ArrayModule.Filter<ModelCommonUtil.SymbolHistory>(new ModelCommonUtil.SymbolMismatchFilter(symbol), hist);
      ModelCommonUtil.SymbolHistory[] list2 = ArrayModule.Append<ModelCommonUtil.SymbolHistory>(new ModelCommonUtil.SymbolHistory[] { newItm }, others);
      ModelCommonUtil.SymbolHistory[] hist2;
      // With 20 stored entries of which none is filtered out, list2 holds 21 items and Take keeps
      // the first 20, so the oldest entry at the tail is dropped.
      if (list2.Length > 20)
      {
        hist2 = ArrayModule.OfSeq<ModelCommonUtil.SymbolHistory>(SeqModule.Take<ModelCommonUtil.SymbolHistory>(20, list2));
      }
      else
      {
        hist2 = list2;
      }
      ModelCommonUtil.writeSymHist(hist2);
      return;
    }

    /// <summary>
    /// Builds two-column rows from source. Each item is mapped to a cell, and the cells are paired
    /// through Pairwise and an index-aware factory whose None results Choose drops. When the count
    /// is odd, one extra row holding the last item is added with its right cell hidden.
    /// </summary>
    public static IEnumerable<ModelCommonUtil.PairCellVM<T1>> toPairList<a, T1>(IEnumerable<a> source, FSharpFunc<a, T1> toCellVm)
    {
      // Turning source into a list first means it is enumerated once here, and the odd-count check
      // can read its length.
      FSharpList<a> list = SeqModule.ToList<a>(source);
      // Pairwise yields overlapping pairs: for five cells it gives (0,1), (1,2), (2,3) and (3,4).
      // The mapping to cells is lazy, so toCellVm runs for these cells each time the result is
      // enumerated.
      IEnumerable<ModelCommonUtil.PairCellVM<T1>> list2 = SeqModule.Choose<FSharpOption<ModelCommonUtil.PairCellVM<T1>>, ModelCommonUtil.PairCellVM<T1>>(new ModelCommonUtil.PairCellOptionIdentity<T1>(), SeqModule.MapIndexed<Tuple<T1, T1>, FSharpOption<ModelCommonUtil.PairCellVM<T1>>>(new ModelCommonUtil.EvenIndexPairCellFactory<T1>(), SeqModule.Pairwise<T1>(SeqModule.Map<a, T1>(new ModelCommonUtil.CellVmMapper<a, T1>(toCellVm), list))));
      // For five items the pairs never reach the fifth item as a left cell, so it gets its own row
      // here.
      if (list.Length % 2 != 0)
      {
        a last = list[list.Length - 1];
        // toCellVm is called twice, so each side of the row holds its own result. Only the left
        // side is shown.
        ModelCommonUtil.PairCellVM<T1> vmT1 = new ModelCommonUtil.PairCellVM<T1>(toCellVm.Invoke(last), toCellVm.Invoke(last));
        vmT1.CellRVisibleSub.Value = false;
        IEnumerable<ModelCommonUtil.PairCellVM<T1>> list3 = Operators.CreateSequence<ModelCommonUtil.PairCellVM<T1>>(FSharpList<ModelCommonUtil.PairCellVM<T1>>.Cons(vmT1, FSharpList<ModelCommonUtil.PairCellVM<T1>>.Empty));
        return SeqModule.Append<ModelCommonUtil.PairCellVM<T1>>(list2, list3);
      }
      else
      {
        return list2;
      }
    }

    /// <summary>
    /// Turns a count into badge text: 5 gives "5", 100 gives "100", 101 gives "…", and 0 or -3
    /// gives an empty string.
    /// </summary>
    public static string badgeCntToS(int cnt)
    {
      if (cnt > 100)
      {
        return "…";
      }
      else
      {
        if (cnt <= 0)
        {
          return "";
        }
        else
        {
          // Invariant culture keeps the digits free of any locale formatting.
          return cnt.ToString(CultureInfo.InvariantCulture);
        }
      }
    }

    /// <summary>
    /// Makes three subscriptions to the collection's CollectionChanged event, each with its own
    /// action filter, that share one list of disposables. One feeds new items into the list, one
    /// takes old items out of it, and one acts on reset. The returned bag holds the list and all
    /// three subscriptions.
    /// </summary>
    public static IDisposable toDisposableItems<T>(ObservableCollection<T> observableCollection) where T : IDisposable
    {
      // Starts empty and is changed only through the subscribers below and the bag it is handed
      // to.
      List<IDisposable> disposeList = new List<IDisposable>();
      IDisposable eventAdded = CommonExtensions.SubscribeToObservable<NotifyCollectionChangedEventArgs>(ObservableModule.Filter<NotifyCollectionChangedEventArgs>(new ModelCommonUtil.AddOrReplaceItemsFilter(), RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(new ModelCommonUtil.CollectionSubscriber<T>(observableCollection), new ModelCommonUtil.CollectionUnsubscriber<T>(observableCollection), new ModelCommonUtil.CollectionChangedHandlerMaker())), new ModelCommonUtil.NewItemsCollector(disposeList));
      IDisposable eventRemoved = CommonExtensions.SubscribeToObservable<NotifyCollectionChangedEventArgs>(ObservableModule.Filter<NotifyCollectionChangedEventArgs>(new ModelCommonUtil.RemovedOrResetItemsFilter(), RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(new ModelCommonUtil.CollectionHandlerAttacher<T>(observableCollection), new ModelCommonUtil.CollectionHandlerDetacher<T>(observableCollection), new ModelCommonUtil.CollectionChangedHandlerMakerTwo())), new ModelCommonUtil.OldItemsRemover(disposeList));
      IDisposable eventResetted = CommonExtensions.SubscribeToObservable<NotifyCollectionChangedEventArgs>(ObservableModule.Filter<NotifyCollectionChangedEventArgs>(new ModelCommonUtil.ResetActionFilter(), RuntimeHelpers.CreateEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(new ModelCommonUtil.ObservableSubscriber<T>(observableCollection), new ModelCommonUtil.ObservableUnsubscriber<T>(observableCollection), new ModelCommonUtil.CollectionChangedHandlerMakerThree())), new ModelCommonUtil.DisposeAllAndClear(disposeList));
      return new ModelCommonUtil.DisposableBag(disposeList, eventAdded, eventRemoved, eventResetted);
    }

    /// <summary>
    /// Index and Forex symbols open the detail as a popup and leave the history alone. Every other
    /// security type is pushed as a page and first recorded in the symbol history.
    /// </summary>
    public static void navToDetail<a>(a vm, BaseDef.SecT secT, string symbol, string symbolCode, BaseDef.ExchangeCode ex, string name)
    {
      Tuple<FSharpFunc<Core.ViewModelBase, ViewMessage>, FSharpOption<FSharpFunc<Unit, Unit>>> createMsgAndDo;
      switch (secT)
      {
        case BaseDef.SecT.Index:
        case BaseDef.SecT.Forex:
          {
        createMsgAndDo = new Tuple<FSharpFunc<Core.ViewModelBase, ViewMessage>, FSharpOption<FSharpFunc<Unit, Unit>>>(new ModelCommonUtil.PopupMessageFactory(), null);
          }
          break;
        default:
          {
        createMsgAndDo = new Tuple<FSharpFunc<Core.ViewModelBase, ViewMessage>, FSharpOption<FSharpFunc<Unit, Unit>>>(new ModelCommonUtil.NavPushMessageFactory(), FSharpOption<FSharpFunc<Unit, Unit>>.Some(new ModelCommonUtil.AddSymbolHistoryAction(secT, symbol, symbolCode, ex, name)));
          }
          break;
      }
      Tuple<FSharpFunc<Core.ViewModelBase, ViewMessage>, FSharpOption<FSharpFunc<Unit, Unit>>> matchValue = createMsgAndDo;
      FSharpFunc<Core.ViewModelBase, ViewMessage> createMsg = matchValue.Item1;
      FSharpOption<FSharpFunc<Unit, Unit>> doSth = matchValue.Item2;
      // The history action, when there is one, runs before the navigation message is posted, so
      // the history file is written even if navigation later fails.
      OptionModule.Iterate<FSharpFunc<Unit, Unit>>(new ModelCommonUtil.UnitFuncInvoker(), doSth);
      // The detail view model is built from the security type, symbol, exchange and name;
      // symbolCode is used only in the history entry.
      GlobalDef.postVMsg<a, ViewMessage>(vm, createMsg.Invoke(navUtil.getSymbolDetailVM.Invoke(secT, symbol, ex, name, null)));
      return;
    }

    /// <summary>
    /// Exposes the ModelState parser for the login-count tuple.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static JsonParseUtil.JsonParser<Tuple<int, bool, int, int>> loginCntParser
    {
      get
      {
        return ModelState.HistoryTupleParser;
      }
    }

    /// <summary>unit -&gt; int * bool * int * int</summary>
    public static Tuple<int, bool, int, int> readLoginCnt()
    {
      // Uses the same storage service and read-parse-log sequence as readSymHist, but for the
      // login-count file.
      Storage.IStorageMgr storage = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
      FSharpOption<string> stored = storage.ReadAsString("loginCnt.json");
      // A missing file reads as all zeros and false, the same value a parse failure returns below.
      if (stored == null)
      {
        return new Tuple<int, bool, int, int>(0, false, 0, 0);
      }
      string json = stored.Value;
      JsonParseUtil.JsonParseResult<Tuple<int, bool, int, int>> result;
      try
      {
        result = loginCntParser.item.Invoke(JsonConvert.DeserializeObject<JToken>(json));
      }
      catch (JsonException ex)
      {
        // Malformed JSON becomes a parse error here, so it is logged and defaulted instead of
        // thrown.
        result = JsonParseUtil.JsonParseResult<Tuple<int, bool, int, int>>.NewJParseError(ex.Message, null);
      }
      if (result is JsonParseUtil.JsonParseResult<Tuple<int, bool, int, int>>.JParseError parseError)
      {
        FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("failed to parse loginCnt.\n%s\njson=%s"));
        string message = FSharpFunc<string, string>.InvokeFast<string>(new ModelCommonUtil.StringFuncComposer(format), parseError.item1, json);
        logF.Invoke(LogType.LTERR, message);
        return new Tuple<int, bool, int, int>(0, false, 0, 0);
      }
      return ((JsonParseUtil.JsonParseResult<Tuple<int, bool, int, int>>.JParseSuccess)result).item1;
    }

    /// <summary>
    /// Replaces the file with all four values, so a caller that changes one value must pass the
    /// current values of the other three.
    /// </summary>
    public static void writeLoginCnt(int cnt, bool isShown, int holdCnt, int callCnt)
    {
      Storage.IStorageMgr storage = (Storage.IStorageMgr)MELSALIN.Services.resolveByType(typeof(Storage.IStorageMgr));
      JsonRenderUtil.JRVal jrv = loginCntToJson(cnt, isShown, holdCnt, callCnt);
      storage.WriteAsString("loginCnt.json", JsonRenderUtil.renderJson(jrv));
      return;
    }

    /// <summary>
    /// Counts one more login in the stored counts; the other stored values stay as they are.
    /// </summary>
    public static void incrementLoginCnt()
    {
      // Stored (4, true, 2, 1) becomes (5, true, 2, 1); with no file yet, the zero default gives
      // (1, false, 0, 0).
      Tuple<int, bool, int, int> counts = readLoginCnt();
      writeLoginCnt(counts.Item1 + 1, counts.Item2, counts.Item3, counts.Item4);
    }

    /// <summary>
    /// Delay puts off building the workflow until the async is run, so a call alone starts no work.
    /// </summary>
    public static FSharpAsync<Unit> requestReview()
    {
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ModelCommonUtil.DelayedAsyncWorkflow());
    }
    /// <summary>
    /// Turns a token into text. Null gives an empty string. Tokens that implement IFormattable,
    /// such as plain JSON values, are formatted with invariant culture, so the number 1.5 gives
    /// "1.5" on every locale and a string comes back without quotes. Other tokens use ToString.
    /// </summary>
    [Serializable()]
    internal sealed class JTokenToStringConverter : FSharpFunc<JToken, string>
    {
      [DebuggerNonUserCode()]
      internal JTokenToStringConverter()
      {
      }

      public override string Invoke(JToken value)
      {
        if (value != null)
        {
          if (value is IFormattable formattable)
          {
            return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
          return value.ToString();
        }
        return "";
      }
    }

    /// <summary>
    /// Reads the token as an int and casts it to the enum, so any integer gets through, including
    /// one with no named member.
    /// </summary>
    [Serializable()]
    internal sealed class CashMarginReader : FSharpFunc<JToken, BaseDef.CashMrgn>
    {
      [DebuggerNonUserCode()]
      internal CashMarginReader()
      {
      }

      public override BaseDef.CashMrgn Invoke(JToken x)
      {
        return (BaseDef.CashMrgn)(int)x;
      }
    }

    /// <summary>
    /// Same int-then-enum cast as CashMarginReader, for the trade side.
    /// </summary>
    [Serializable()]
    internal sealed class SideConverter : FSharpFunc<JToken, BaseDef.Side>
    {
      [DebuggerNonUserCode()]
      internal SideConverter()
      {
      }

      public override BaseDef.Side Invoke(JToken x)
      {
        return (BaseDef.Side)(int)x;
      }
    }

    /// <summary>
    /// Same int-then-enum cast, for the account type.
    /// </summary>
    [Serializable()]
    internal sealed class AccTConverter : FSharpFunc<JToken, BaseDef.AccountType>
    {
      [DebuggerNonUserCode()]
      internal AccTConverter()
      {
      }

      public override BaseDef.AccountType Invoke(JToken x)
      {
        return (BaseDef.AccountType)(int)x;
      }
    }

    /// <summary>
    /// Same int-then-enum cast, for the margin term.
    /// </summary>
    [Serializable()]
    internal sealed class MarginTradeTypeReader : FSharpFunc<JToken, BaseDef.MarginTerm>
    {
      [DebuggerNonUserCode()]
      internal MarginTradeTypeReader()
      {
      }

      public override BaseDef.MarginTerm Invoke(JToken x)
      {
        return (BaseDef.MarginTerm)(int)x;
      }
    }

    /// <summary>
    /// Uses Newtonsoft's explicit decimal conversion of the token.
    /// </summary>
    [Serializable()]
    internal sealed class DecimalConverter : FSharpFunc<JToken, decimal>
    {
      [DebuggerNonUserCode()]
      internal DecimalConverter()
      {
      }

      public override decimal Invoke(JToken value)
      {
        return (decimal)value;
      }
    }

    /// <summary>
    /// Same conversion as DecimalConverter.
    /// </summary>
    [Serializable()]
    internal sealed class DecimalTokenConverter : FSharpFunc<JToken, decimal>
    {
      [DebuggerNonUserCode()]
      internal DecimalTokenConverter()
      {
      }

      public override decimal Invoke(JToken value)
      {
        return (decimal)value;
      }
    }

    /// <summary>
    /// Uses Newtonsoft's explicit bool conversion of the token.
    /// </summary>
    [Serializable()]
    internal sealed class BoolConverter : FSharpFunc<JToken, bool>
    {
      [DebuggerNonUserCode()]
      internal BoolConverter()
      {
      }

      public override bool Invoke(JToken jt)
      {
        return (bool)jt;
      }
    }
  }
}
