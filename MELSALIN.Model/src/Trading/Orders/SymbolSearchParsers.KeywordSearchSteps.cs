/*
 * Parses one symbol-search result cell from JSON and runs a keyword symbol search asynchronously,
 * using explicit F# closure classes. The parser is a continuation chain. SymbolCodeStep reads
 * SymbolCode, and each later step reads one more field (SymbolName, SymbolNameS, Exchange,
 * ExchangeName). Each step passes every value read so far to the next step's constructor, and the
 * chain ends in ExchangeSearchCombiner. The async part builds a query string, starts the loading
 * view model, sends the request and hands the results to the view model. It then switches to the
 * UI SynchronizationContext, and the small classes are the Bind, Return and Zero pieces these
 * workflows use.
 */
namespace Trading.Orders
{
  using System;
  using System.Diagnostics;
  using System.Threading;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Core;
  using MELSALIN.Model;
  using BD = MELSALIN.Model.BaseDef;
  using static MELSALIN.Model.JsonParseUtil;
  internal static partial class SymbolSearchParsers
  {
    /// <summary>
    /// Last step of the chain. It receives the decoded exchange code, reads ExchangeName with
    /// ExchangeNameDecoder and passes that name to ExchangeSearchCombiner. The combiner also gets
    /// the four strings and the exchange code, and it produces the cell-and-flag tuple.
    /// </summary>
    [Serializable]
    internal class ExchangeNameStep : FSharpFunc<BD.ExchangeCode, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string defaultCode;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolCode;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolName;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolNameS;

      internal ExchangeNameStep(KantanSearchResultVM @this, string defaultCode, string symbolCode, string symbolName, string symbolNameS)
      {
          this.@this = @this;
          this.defaultCode = defaultCode;
          this.symbolCode = symbolCode;
          this.symbolName = symbolName;
          this.symbolNameS = symbolNameS;
      }
      /// <summary>
      /// Invoke reads no JSON itself; it returns a parser that reads ExchangeName when run. Fields
      /// are copied into locals first, so reassigning them after this call does not change what the
      /// combiner received.
      /// </summary>
      public override JsonParser<Tuple<KantanSymbolSearchCellVM, bool>> Invoke(BD.ExchangeCode exchange)
      {
        KantanSearchResultVM _this = this.@this;
        string _defaultCode = this.defaultCode;
        string _code = this.symbolCode;
        string _name = this.symbolName;
        string _nameS = this.symbolNameS;
        return jparser.Bind(atAs<string>("ExchangeName", new ExchangeNameDecoder()), ((FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>)(new ExchangeSearchCombiner(_this, _defaultCode, _code, _name, _nameS, exchange))));
      }
    }
    /// <summary>
    /// Fourth step: it receives the SymbolNameS text and binds a parser for the Exchange field,
    /// decoded to a BD.ExchangeCode. It then continues with ExchangeNameStep, which carries every
    /// string read so far.
    /// </summary>
    [Serializable]
    internal class ExchangeStep : FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string defaultCode;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolCode;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolName;

      internal ExchangeStep(KantanSearchResultVM @this, string defaultCode, string symbolCode, string symbolName)
      {
          this.@this = @this;
          this.defaultCode = defaultCode;
          this.symbolCode = symbolCode;
          this.symbolName = symbolName;
      }
      /// <summary>
      /// The argument is the value produced by the previous parser, so each step's Invoke parameter
      /// is named after the field read one step earlier.
      /// </summary>
      public override JsonParser<Tuple<KantanSymbolSearchCellVM, bool>> Invoke(string symbolNameS)
      {
        KantanSearchResultVM _this = this.@this;
        string _defaultCode = this.defaultCode;
        string _code = this.symbolCode;
        string _name = this.symbolName;
        return jparser.Bind(atAs<BD.ExchangeCode>("Exchange", new ExchangeDecoder()), ((FSharpFunc<BD.ExchangeCode, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>)(new ExchangeNameStep(_this, _defaultCode, _code, _name, symbolNameS))));
      }
    }
    /// <summary>
    /// Third step: it receives the SymbolName text and reads SymbolNameS with JTokenTextSeven.
    /// </summary>
    [Serializable]
    internal class SymbolNameSStep : FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string defaultCode;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolCode;

      internal SymbolNameSStep(KantanSearchResultVM @this, string defaultCode, string symbolCode)
      {
          this.@this = @this;
          this.defaultCode = defaultCode;
          this.symbolCode = symbolCode;
      }
      public override JsonParser<Tuple<KantanSymbolSearchCellVM, bool>> Invoke(string symbolName)
      {
        KantanSearchResultVM _this = this.@this;
        string _defaultCode = this.defaultCode;
        string _code = this.symbolCode;
        return jparser.Bind(atAs<string>("SymbolNameS", new JTokenTextSeven()), ((FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>)(new ExchangeStep(_this, _defaultCode, _code, symbolName))));
      }
    }
    /// <summary>
    /// Second step: it receives the symbol code and reads SymbolName with JTokenTextSix.
    /// </summary>
    [Serializable]
    internal class SymbolNameStep : FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string defaultCode;

      internal SymbolNameStep(KantanSearchResultVM @this, string defaultCode)
      {
          this.@this = @this;
          this.defaultCode = defaultCode;
      }
      public override JsonParser<Tuple<KantanSymbolSearchCellVM, bool>> Invoke(string symbolCode)
      {
        KantanSearchResultVM _this = this.@this;
        string _defaultCode = this.defaultCode;
        return jparser.Bind(atAs<string>("SymbolName", new JTokenTextSix()), ((FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>)(new SymbolNameSStep(_this, _defaultCode, symbolCode))));
      }
    }
    [Serializable]
    internal class SymbolCodeStep : FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      public override JsonParser<Tuple<KantanSymbolSearchCellVM, bool>> Invoke(string defaultCode)
      {
        KantanSearchResultVM _this = this.@this;
        JsonParserBuilder _builder = jparser;
        JsonParser<string> _parser = atAs<string>("SymbolCode", new JTokenTextFive());
        // The SymbolCode parser is combined with defaultCode through the <|> operator from
        // JsonParseUtil, and the chain binds that combined parser rather than the plain field
        // parser. defaultCode is also passed on unchanged, so the combiner receives it separately.
        JsonParser<string> _codeParser = FSharpFunc<JsonParser<string>, string>.InvokeFast<JsonParser<string>>(op_LessBarGreater<string>(), _parser, defaultCode);
        return _builder.Bind(_codeParser, ((FSharpFunc<string, JsonParser<Tuple<KantanSymbolSearchCellVM, bool>>>)(new SymbolNameStep(_this, defaultCode))));
      }
    }
    /// <summary>
    /// Receives the parsed (cell, flag) tuples for the whole result list and hands them to setDelay
    /// on the view model. It then returns a parser that yields just the cells, in the same order.
    /// </summary>
    [Serializable]
    internal class SymbolResultsArrayFn : FSharpFunc<Tuple<KantanSymbolSearchCellVM, bool>[], JsonParser<KantanSymbolSearchCellVM[]>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      public override JsonParser<KantanSymbolSearchCellVM[]> Invoke(Tuple<KantanSymbolSearchCellVM, bool>[] cells)
      {
        KantanSearchResultVM _this = this.@this;
        // setDelay sees the full tuples, including their bool flags; only Item1 survives past this
        // method, so any use of the flag belongs here.
        _this.setDelay<KantanSymbolSearchCellVM>(cells);
        JsonParserBuilder _builder = jparser;
        // A null array raises ArgumentNullException with parameter name "array". An empty array
        // yields an empty cell array.
        if (cells == null)
          throw new ArgumentNullException("array");
        KantanSymbolSearchCellVM[] _result = new KantanSymbolSearchCellVM[cells.Length];
        // Copies by index, so [(A,true),(B,false)] becomes [A,B].
        for (int _i = 0; _i < _result.Length; _i++)
          _result[_i] = cells[_i].Item1;
        return _builder.Return<KantanSymbolSearchCellVM[]>(_result);
      }
    }
    /// <summary>
    /// Forwards its argument to the function produced by ComposeStringFn, so a two-argument curried
    /// formatter can be called as two single-argument steps.
    /// </summary>
    [Serializable]
    internal class ComposedStringFn : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> InnerFunction;
      [DebuggerNonUserCode]
      internal ComposedStringFn(FSharpFunc<string, string> innerFunction)
      {
        this.InnerFunction = innerFunction;
      }
      public override string Invoke(string value)
      {
        return this.InnerFunction.Invoke(value);
      }
    }
    /// <summary>
    /// Applies the outer curried function to the first argument and wraps the resulting
    /// one-argument function. SearchKeywordsAsync wraps the "%s=%s" formatter with it, so
    /// "Keywords" and "abc" yield "Keywords=abc".
    /// </summary>
    [Serializable]
    internal class ComposeStringFn : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> OuterFunction;
      [DebuggerNonUserCode]
      internal ComposeStringFn(FSharpFunc<string, FSharpFunc<string, string>> outerFunction)
      {
        this.OuterFunction = outerFunction;
      }
      public override FSharpFunc<string, string> Invoke(string value)
      {
        FSharpFunc<string, string> innerFunction = this.OuterFunction.Invoke(value);
        return new ComposedStringFn(innerFunction);
      }
    }
    /// <summary>
    /// Success callback for the keyword request: it forwards the parsed cell array to compF on the
    /// view model. Returning null is how F# represents the unit value.
    /// </summary>
    [Serializable]
    internal class ReceiveResultsFn : FSharpFunc<KantanSymbolSearchCellVM[], Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;

      internal ReceiveResultsFn(KantanSearchResultVM @this)
      {
          this.@this = @this;
      }
      public override Unit Invoke(KantanSymbolSearchCellVM[] cells)
      {
        KantanSearchResultVM _this = this.@this;
        _this.compF<KantanSymbolSearchCellVM>(cells);
        return null;
      }
    }
    /// <summary>
    /// A no-op unit callback that fills the second callback slot of the request.
    /// </summary>
    [Serializable]
    internal class UnitCallback : FSharpFunc<Unit, Unit>
    {
      [DebuggerNonUserCode]
      internal UnitCallback()
      {
      }
      public override Unit Invoke(Unit unitVar)
      {
        return null;
      }
    }
    /// <summary>
    /// Async body that completes at once by calling OnSuccess with unit, without scheduling further
    /// work.
    /// </summary>
    [Serializable]
    internal class ReturnUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerNonUserCode]
      internal ReturnUnitAsync()
      {
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return ctxt.OnSuccess((Unit)(null));
      }
    }
    /// <summary>
    /// Binder that ignores its input and yields an async that succeeds immediately with unit; it
    /// serves as the trailing return after the context switch.
    /// </summary>
    [Serializable]
    internal class DelayedUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerNonUserCode]
      internal DelayedUnitAsync()
      {
      }
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)(new ReturnUnitAsync()));
      }
    }
    /// <summary>
    /// Runs computation and, once it succeeds, feeds its unit result to binder.
    /// AsyncPrimitives.Bind routes failure or cancellation through ctxt, so binder is not called in
    /// those cases.
    /// </summary>
    [Serializable]
    internal class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }
    /// <summary>
    /// Produces an async that moves execution onto uiCtx and then returns unit, so whatever is
    /// bound after it runs on that SynchronizationContext.
    /// </summary>
    [Serializable]
    internal class SwitchToUiAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public SynchronizationContext uiCtx;
      [DebuggerNonUserCode]
      internal SwitchToUiAsync(SynchronizationContext uiCtx)
      {
        this.uiCtx = uiCtx;
      }
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<Unit> computation = FSharpAsync.SwitchToContext(this.uiCtx);
        FSharpFunc<Unit, FSharpAsync<Unit>> binder = new DelayedUnitAsync();
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)(new BindUnitAsync(computation, binder)));
      }
    }
    /// <summary>
    /// Same shape as BindUnitAsync. SearchKeywordsAsync uses it to run the request first and the
    /// switch to uiCtx second.
    /// </summary>
    [Serializable]
    internal class BindThenAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal BindThenAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }
    /// <summary>
    /// Delayed body of the keyword search. The query is built and the loading view model started
    /// when this function is invoked, before the returned async runs the request.
    /// </summary>
    [Serializable]
    internal class SearchKeywordsAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string SelectFields;
      public SynchronizationContext uiCtx;
      public string searchWord;

      internal SearchKeywordsAsync(KantanSearchResultVM @this, string SelectFields, SynchronizationContext uiCtx, string searchWord)
      {
          this.@this = @this;
          this.SelectFields = SelectFields;
          this.uiCtx = uiCtx;
          this.searchWord = searchWord;
      }
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s=%s"));
        string searchCmdParam = FSharpFunc<string, string>.InvokeFast<string>(new ComposeStringFn(format), "Keywords", searchWord);
        // _select and _where are left out when empty. Example: searchWord "abc", SelectFields
        // null, an empty _where and _orderBy "Code" give "Keywords=abc&_orderby=Code", followed by
        // whatever ForeignSetting.toParam returns.
        string param_1 = string.IsNullOrEmpty(SelectFields) ? "" : "&_select=" + SelectFields;
        string param_2 = string.IsNullOrEmpty(this.@this._where.Value) ? "" : "&_where=" + this.@this._where.Value;
        // Unlike _select and _where, _orderby is always appended, even when _orderBy.Value is
        // empty.
        string param_3 = "&_orderby=" + this.@this._orderBy.Value;
        string queryParam = searchCmdParam + (param_1 + (param_2 + (param_3 + ForeignSetting.toParam(ForeignSetting.getSecTs(), (FSharpOption<FSharpFunc<string, string>>)(null)))));
        // The loading view model is given the exact query string and started before the request is
        // built.
        this.@this._loadingVm.InitDistinct(queryParam);
        this.@this._loadingVm.Start();
        string url = ModelCommonUtil.modReqBySecT.Invoke(BD.SecT.Kabushiki, "SearchSymbolKeywords");
        // symbolSearchParser decodes the response into the cell array that goes to
        // ReceiveResultsFn. The request is only built here; it becomes the first half of the bind
        // below.
        FSharpAsync<Unit> computation1 = RestUtil.reqOnceBase<KantanSymbolSearchCellVM[]>(url, queryParam, this.@this.symbolSearchParser, new ReceiveResultsFn(this.@this), new UnitCallback(), true);
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new SwitchToUiAsync(this.uiCtx);
        // The request runs first and SwitchToUiAsync second, so code continuing after this async
        // resumes on uiCtx.
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)(new BindThenAsync(computation1, part2)));
      }
    }
    /// <summary>
    /// Another run-then-bind body with the same behaviour as BindUnitAsync.
    /// </summary>
    [Serializable]
    internal class BindSearchAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal BindSearchAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }
    [Serializable]
    internal class ResetVisibilityAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;

      internal ResetVisibilityAsync(KantanSearchResultVM @this)
      {
          this.@this = @this;
      }
      /// <summary>
      /// Runs synchronously when invoked: allToResList first, then _defaultVis is set to false. The
      /// returned Zero async does nothing further.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        KantanSearchResultVM _this = this.@this;
        _this.allToResList();
        _this._defaultVis.Value = false;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    /// <summary>
    /// Ignores its unit input and returns the stored computation, so an already built async can be
    /// used where a binder is expected.
    /// </summary>
    [Serializable]
    internal class ReturnComputationAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;
      [DebuggerNonUserCode]
      internal ReturnComputationAsync(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        return this.computation2;
      }
    }
    /// <summary>
    /// Runs computation1 and then the async produced by part2, the same bind pattern as the classes
    /// above.
    /// </summary>
    [Serializable]
    internal class SequenceAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
      [DebuggerNonUserCode]
      internal SequenceAsync(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
      }
    }
    [Serializable]
    internal partial class SearchAsyncWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Holds the same captured state as SearchKeywordsAsync, except that the search parameter is
      /// kept as an object in searchCmdParam rather than as the raw word.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public KantanSearchResultVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string SelectFields;
      public object searchCmdParam;
      public SynchronizationContext uiCtx;
      /// <summary>
      /// The constructor only stores its four arguments.
      /// </summary>
      internal SearchAsyncWorkflow(KantanSearchResultVM @this, string SelectFields, object searchCmdParam, SynchronizationContext uiCtx) {
        this.@this = @this; this.SelectFields = SelectFields; this.searchCmdParam = searchCmdParam; this.uiCtx = uiCtx;
      }
    }
  }
}
