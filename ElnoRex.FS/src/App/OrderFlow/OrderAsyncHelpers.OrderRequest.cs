/*
 * Builds the asynchronous order-panel request for a SimpleOrderVM. DelayedOrderStep delays
 * OrderRequestStep and wraps it in a try-with, and any exception goes to
 * OrderAsyncHelpers.HandleOrderErrorRetry with the same view model. OrderRequestStep posts the
 * request through IRestRequester and hands the result to ParseOrderResult. CloseOrderStep closes
 * the view model, and BindStep runs one unit computation and then its binder.
 */
using ElnoRex.FS;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net.Http;
using MELSALIN.Model;
using static MELSALIN.Model.Services;

namespace App.OrderFlow
{
  internal static partial class OrderAsyncHelpers
  {
    internal sealed partial class OrderRequestStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // The path is looked up by commodity (Genbutsu) and the panel key "OrderPanel".
        string sPath = ModelCommonUtil.modReqByCom.Invoke(MELSALIN.Model.BaseDef.Commodity.Genbutsu, "OrderPanel");
        // Commodity and CashMargin are fixed at 1, and the enums are written as their integer
        // values, so a secT of 1, symbol "ABC", side 2 and exchange 1 give
        // "Commodity=1&SecurityType=1&Symbol=ABC&Side=2&CashMargin=1&Exchange=1"; the exchange is
        // Item2 of _exPickSub.Value.
        string sQuery = string.Format("Commodity=1&SecurityType={0}&Symbol={1}&Side={2}&CashMargin=1&Exchange={3}", (int)this.@this.secT, this.@this.symbol, (int)this.@this.side, (int)this.@this._exPickSub.Value.Item2);
        // The requester is resolved from the service registry each time the step is invoked, not
        // cached.
        FSharpAsync<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>> request = ((IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester))).Request(HttpMethod.Post, sPath, sQuery, false, null);
        FSharpFunc<MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<ReqErrType, string>>, FSharpAsync<Unit>> handler = new ParseOrderResult(this.@this);
        // Nothing is sent here: BindParseRequest runs the request and then the handler only when
        // the returned async is started.
        return AsyncPrimitives.MakeAsync<Unit>(new BindParseRequest(request, handler));
      }
    }

    [Serializable]
    internal sealed partial class ErrorHandlerStep : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      internal ErrorHandlerStep(SimpleOrderVM @this) { this.@this = @this; }

      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
      {
        // Always returns Some, so every exception caught by the try-with is handed to the retry
        // workflow rather than passed on to the caller.
        return FSharpOption<FSharpAsync<Unit>>.Some(OrderAsyncHelpers.HandleOrderErrorRetry(this.@this, edi));
      }
    }

    [Serializable]
    internal sealed partial class TryWithStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      internal TryWithStep(SimpleOrderVM @this, FSharpAsync<Unit> computation) { this.@this = @this; this.computation = computation; }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Exceptions raised while computation runs reach ErrorHandlerStep instead of the caller's
        // continuation.
        return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ErrorHandlerStep(this.@this));
      }
    }

    [Serializable]
    internal sealed class DelayedOrderStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;
      internal DelayedOrderStep(SimpleOrderVM @this) { this.@this = @this; }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Delay defers building the request until the workflow runs, so failures while formatting
        // the query or resolving the requester also fall inside the try-with below.
        FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new OrderRequestStep(this.@this));
        return AsyncPrimitives.MakeAsync<Unit>(new TryWithStep(this.@this, computation));
      }
    }

    [Serializable]
    internal sealed class CloseOrderStep : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public SimpleOrderVM @this;

      public override FSharpAsync<Unit> Invoke(Unit _arg28)
      {
        // close runs synchronously when the step is invoked, and Zero then completes at once with
        // unit.
        this.@this.close();
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    [Serializable]
    internal sealed class BindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      internal BindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind starts computation and, once it completes, passes its unit result to binder in the
        // same activation context.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
      }
    }
  }
}
