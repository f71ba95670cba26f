/*
 * Loads the data a simple order view needs and drives its setup as a chain of asynchronous steps.
 * ParseOrderResult reads the symbol-detail response and copies symbol, exchange and unit data into
 * the view model. It then requests the current price, and PriceResultHandler stores that price.
 * InitAndBind then runs the view model's init, and CommonResultHandler moves on to the order-entry
 * wait. Each Bind* and SequenceThen class holds a computation plus a continuation and runs them in
 * order through AsyncPrimitives.Bind. Any error along the chain shows an alert and closes the view
 * instead of going on.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net.Http;
using ElnoRex.FS;
using static Microsoft.FSharp.Control.AsyncPrimitives;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;
using static ElnoRex.FS.SimpleOrderUtil;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Common.Log;
using MELSALIN.Model.BaseDef;
using static MELSALIN.Model.Core.VmUtil;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.ModelCommonUtil;
using static MELSALIN.Model.OrderUtil;
using static MELSALIN.Model.Services;
using static MELSALIN.Model.ViewInteraction;
using static MELSALIN.Services;

namespace App.OrderFlow
{
  internal static partial class OrderAsyncHelpers
  {
    internal sealed partial class CommonResultHandler : FSharpFunc<ResultCommon<Unit, string>, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Runs after init: an Error shows its message and then closes the view; success continues
      /// with the wait step that fits the current mode.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(ResultCommon<Unit, string> initResult)
      {
        object obj = initResult;
        FSharpAsync<Unit> next;
        switch (obj)
        {
          case ResultCommon<Unit, string>.Error error:
            next = showAlert(error.Item, "OK");
            FSharpFunc<Unit, FSharpAsync<Unit>> closeStep = new ViewCloserDeferred(@this);
            return MakeAsync<Unit>(new AsyncThenUnit(next, closeStep));
          default:
            // In sell mode the wait gets the position carried by SOMSell; every other mode uses
            // waitOrder with no argument.
            next = ((!(@this.mode is SimpleOrdMode.SOMSell)) ? @this.waitOrder() : @this.waitSeleOrdType(((SimpleOrdMode.SOMSell)@this.mode)._pos));
            // AsyncReturnUnit finishes the chain with unit once the chosen wait step has
            // completed.
            FSharpFunc<Unit, FSharpAsync<Unit>> doneStep = new AsyncReturnUnit();
            return MakeAsync<Unit>(new AsyncRunUnit(next, doneStep));
        }
      }
    }
    /// <summary>
    /// Runs the init computation and hands its ResultCommon to the binder within the caller's
    /// activation context, so cancellation and continuations flow through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class BindInitResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<ResultCommon<Unit, string>> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<ResultCommon<Unit, string>, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCode]
      internal BindInitResult(FSharpAsync<ResultCommon<Unit, string>> computation, FSharpFunc<ResultCommon<Unit, string>, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// Continuation that starts init only when invoked, which through Delay is after the price has
    /// been stored, then routes its result to CommonResultHandler.
    /// </summary>
    [Serializable]
    internal sealed class InitAndBind : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      internal InitAndBind(SimpleOrderVM @this) { this.@this = @this; }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        FSharpAsync<ResultCommon<Unit, string>> initComputation = @this.init();
        FSharpFunc<ResultCommon<Unit, string>, FSharpAsync<Unit>> resultHandler = new CommonResultHandler(@this);
        return MakeAsync<Unit>(new BindInitResult(initComputation, resultHandler));
      }
    }
    /// <summary>
    /// Ignores its unit argument and returns the stored computation, so a computation built in
    /// advance can serve as the second half of a Bind.
    /// </summary>
    [Serializable]
    internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation2;

      [DebuggerNonUserCodeAttribute]
      internal ReturnComputation(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return this.computation2;
      }
    }
    /// <summary>
    /// Runs computation1 to completion and then the computation produced by part2, giving plain
    /// sequencing of two unit-valued steps.
    /// </summary>
    [Serializable]
    internal sealed class SequenceThen : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation1;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      [DebuggerNonUserCodeAttribute]
      internal SequenceThen(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, this.computation1, this.part2);
      }
    }
    /// <summary>
    /// Handles the current-price response, stores the price, then continues with init and the wait
    /// steps; an error alerts and closes the view instead.
    /// </summary>
    [Serializable]
    internal sealed class PriceResultHandler : FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      /// <summary>
      /// Fallback price, taken from the symbol-detail response, used when the price response yields
      /// no value.
      /// </summary>
      public decimal DefaultPrice;

      [DebuggerNonUserCodeAttribute]
      internal PriceResultHandler(SimpleOrderVM @this, decimal defaultPrice)
      {
        this.@this = @this;
        this.DefaultPrice = defaultPrice;
      }

      public override FSharpAsync<Unit> Invoke(ResultCommon<JToken, Tuple<ReqErrType, string>> priceResult)
      {
        object obj = priceResult;
        FSharpAsync<Unit> step;
        switch (obj)
        {
          // Item2 of the error tuple is the message text; the ReqErrType in Item1 is not used
          // here.
          case ResultCommon<JToken, Tuple<ReqErrType, string>>.Error error:
            FSharpAsync<Unit> alert = showAlert(error.Item.Item2, "OK");
            FSharpFunc<Unit, FSharpAsync<Unit>> closeStep = new ViewCloserAsync(@this);
            return MakeAsync<Unit>(new AsyncChainUnit(alert, closeStep));
          default:
            // Expects ResultList to be a JSON array whose first element is an object; any other
            // shape makes one of the casts throw.
            var resultList = ((ResultCommon<JToken, Tuple<ReqErrType, string>>.Success)obj).Item["ResultList"];
            JToken curPriceTk = (JObject)((JArray)resultList).First;
            var p = parse<FSharpOption<decimal>>(simpleOrderPanelPriceParser, curPriceTk);
            // An F# None option is represented as null, so a null p means the parser found no
            // price. Example: None with DefaultPrice 1500 stores Some 1500.
            @this._curPriceOptSub.Value = p != null ? FSharpOption<decimal>.Some(p.Value) : FSharpOption<decimal>.Some(DefaultPrice);
            // Zero is an empty step; it exists so the success path can share the sequencing below
            // with the price write already done.
            step = DefaultAsyncBuilder.Zero();
            break;
        }
        // Init is delayed and sequenced after the price step; reordering would let init see an
        // unset price.
        FSharpAsync<Unit> computation2 = DefaultAsyncBuilder.Delay(new InitAndBind(@this));
        FSharpFunc<Unit, FSharpAsync<Unit>> next = new ReturnComputation(computation2);
        return MakeAsync<Unit>(new SequenceThen(step, next));
      }
    }
    /// <summary>
    /// Runs the current-price request and passes its raw result to the binder, usually a
    /// PriceResultHandler.
    /// </summary>
    [Serializable]
    internal sealed class BindPriceRequest : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCodeAttribute]
      internal BindPriceRequest(FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// Closes the view synchronously and then completes with unit; used after the failure alert in
    /// ParseOrderResult.
    /// </summary>
    [Serializable]
    internal sealed class CloseAndComplete : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      internal CloseAndComplete(SimpleOrderVM @this) { this.@this = @this; }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        @this.close();
        return DefaultAsyncBuilder.Zero();
      }
    }
    /// <summary>
    /// Waits for the alert computation to finish before calling the binder, so the view closes only
    /// after the alert has been dismissed.
    /// </summary>
    [Serializable]
    internal sealed class BindAlertThenClose : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCodeAttribute]
      internal BindAlertThenClose(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }
    /// <summary>
    /// Handles the symbol-detail response: it fills the view model and chains the price request on
    /// success, or alerts and closes on any failure.
    /// </summary>
    [Serializable]
    internal sealed class ParseOrderResult : FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      internal ParseOrderResult(SimpleOrderVM @this) { this.@this = @this; }

      public override FSharpAsync<Unit> Invoke(ResultCommon<JToken, Tuple<ReqErrType, string>> detailResult)
      {
        // The parsed value is ((order info, exchange list, standard price), entries of string, int
        // and bool).
        var res = parseReqRes(simpleOrderPanelParser, detailResult);
        object obj = res;
        FSharpAsync<Unit> step;
        switch (obj)
        {
          case ReqParseRes<Tuple<Tuple<OrderSymbolInfo2, Tuple<string, ExchangeCode>[], decimal>, Tuple<string, int, bool>[]>>.RPRSuccess success:
            decimal stdP = success.Item.Item1.Item3;
            OrderSymbolInfo2 Orderinfo = success.Item.Item1.Item1;
            var tplx = success.Item.Item2;
            var exInfo = success.Item.Item1.Item2;
            // An empty entry array is logged as an error and gives the retry-or-other prompt, and
            // the view closes after it; no price request is made.
            if (ArrayModule.IsEmpty(tplx))
            {
              logF.Invoke(LogType.LTERR, "SimpleOrderVM:expDays is empty");
              step = MELSALIN.Model.ViewInteraction.showErrRetryOrOther;
              FSharpFunc<Unit, FSharpAsync<Unit>> closeStep = new ViewCloser(@this);
              return MakeAsync<Unit>(new AsyncBindUnit(step, closeStep));
            }
            // Takes the last entry, so the empty check above keeps the index at zero or more.
            // Example: entries with ints 3 and 7 set _expDay to 7.
            Tuple<string, int, bool> tpl = tplx[checked(tplx.Length - 1)];
            @this._expDay = tpl.Item2;
            @this._exList = ListModule.OfArray(exInfo);
            // With a single exchange there is nothing to choose, so the picker button is disabled
            // and the one-exchange flag is set; two or more leave it enabled.
            @this._exPickBtn.Enable = @this._exList.Length != 1;
            @this._isOneExSub.Value = @this._exList.Length == 1;
            // The picked exchange starts as the symbol's own exchange name and code, whatever the
            // list holds.
            @this._exPickSub.Value = new Tuple<string, ExchangeCode>(Orderinfo.SymbolInfo.ExchangeName, Orderinfo.SymbolInfo.Exchange);
            @this._nameSub.Value = Orderinfo.SymbolInfo.Name;
            @this._tickSizeGrp = Orderinfo.TickSizeGroup;
            @this._tradingUnitSub.Value = Orderinfo.TradingUnit;
            @this._priceUnitNameSub.Value = Orderinfo.PriceUnitName;
            @this._qtyUnitNameSub.Value = Orderinfo.QtyUnitName;
            @this._ordDecsNum = Orderinfo.SymbolInfo.OrdDecsNum;
            @this._decsNum = Orderinfo.SymbolInfo.DecsNum;
            // Asks only for the symbol, exchange, security type and calculated price fields of
            // this instrument.
            var restReqAllParamStr = "Symbols=" + new Ticket(@this.secT, @this.symbol, @this.ex) + "&_select=Symbol,ExchangeCode,SecurityType,CalculatedPrice";
            // The operation name is adjusted for the security type before the request is built.
            var restReqAllOpCodeStr = modReqBySecT.Invoke(@this.secT, "SymbolDetailListAll");
            // The requester is resolved by type at the moment of each call, so whatever is
            // registered for IRestRequester at that point sends the GET.
            var priceRequest = UnboxGeneric<IRestRequester>(resolveByType(typeof(IRestRequester))).Request(HttpMethod.Get, restReqAllOpCodeStr, restReqAllParamStr, false, FSharpOption<bool>.Some(true));
            // stdP goes along as the fallback in case the price response carries no parsable
            // price.
            FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder = new PriceResultHandler(@this, stdP);
            return MakeAsync<Unit>(new BindPriceRequest(priceRequest, binder));
          default:
            // A failed or unparsable detail response shows its error text, and the view closes
            // once the alert completes.
            step = showAlert(rprErrToS(res), "OK");
            FSharpFunc<Unit, FSharpAsync<Unit>> closeAfterAlert = new CloseAndComplete(@this);
            return MakeAsync<Unit>(new BindAlertThenClose(step, closeAfterAlert));
        }
      }
    }
    /// <summary>
    /// Runs a request returning a JSON or error result and passes that result to the binder, with
    /// the same shape as BindPriceRequest.
    /// </summary>
    [Serializable]
    internal sealed class BindParseRequest : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation;
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder;

      [DebuggerNonUserCodeAttribute]
      internal BindParseRequest(FSharpAsync<ResultCommon<JToken, Tuple<ReqErrType, string>>> computation, FSharpFunc<ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
      }
    }
    [Serializable]
    internal sealed partial class OrderRequestStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      /// <summary>
      /// View model that this step acts on, captured when the step is built.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      internal OrderRequestStep(SimpleOrderVM @this) { this.@this = @this; }
    }
  }
}
