/*
 * These closures drive one polled REST request: one decides whether a poll should go ahead, one
 * handles each response, and small adapters help with logging. CacheAwarePoll gives false until
 * the poll option is set, the first-response flag is cleared and the poll predicate agrees. It may
 * then ask the server for its cache time before answering. PollResponseHandler takes a request
 * result and either logs, resets and reports an error, or passes the JSON to the handler currently
 * held in a shared cell and times that run. The query parameters, poll predicate, handler and
 * first flag sit in FSharpRef cells, so every closure given the same cell sees changes made
 * through it.
 */
using System;
using Microsoft.FSharp.Core;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using Microsoft.FSharp.Collections;
using System.Threading;
using System.Diagnostics;

namespace MELSALIN.Model
{
  public static partial class RestUtil
  {
    internal sealed partial class CacheAwarePoll : FSharpFunc<Unit,FSharpAsync<bool>>
    {
      /// <summary>
      /// Produces the asynchronous yes/no answer for whether this poll round should run.
      /// </summary>
      public override FSharpAsync<bool> Invoke (Unit unitVar) {
        // F# represents None as null, so a non-null option means Some. The && short-circuits, so
        // asPollF runs only after the first response. Example: while IsFirst holds true, the
        // result is false and the predicate is never called.
        if ((object)qutPollQPOpt != null && (!IsFirst.contents && asPollF.contents.Invoke((Unit)null))) {
          // With cacheCheck set, the answer depends on a server round-trip; without it the poll
          // simply goes ahead.
          if (cacheCheck) {
            // Builds a GET of "GetCacheTime" with an empty body; nothing is sent until the
            // returned async is run.
            FSharpAsync<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>> cacheReq =
              rReq.Request(HttpMethod.Get, "GetCacheTime", "", false, FSharpOption<bool>.Some(false));
            // CacheCheckHandler turns the cache-time response, using rReq and cacheOpt, into the
            // final boolean.
            FSharpFunc<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>,FSharpAsync<bool>> onCache =
              new CacheCheckHandler(rReq, cacheOpt);
            // Binds the request to its handler so the handler runs only once the response has
            // arrived.
            return AsyncPrimitives.MakeAsync<bool>(new BindAsyncBody(cacheReq, onCache));
          }
          else return AsyncPrimitives.MakeAsync<bool>(new TrueAsyncBody());
        }
        else return AsyncPrimitives.MakeAsync<bool>(new FalseAsyncResult());
      }
    }
    /// <summary>
    /// Forwards a string-to-string function unchanged. It is the last step of the three-string
    /// curried formatter used for failure messages.
    /// </summary>
    [Serializable]
    internal sealed class ComposedStringFunc : FSharpFunc<string,string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string,string> innerFunc;
      [DebuggerNonUserCode]
      internal ComposedStringFunc (FSharpFunc<string,string> innerFunc)
      { this.innerFunc=innerFunc; }
      /// <summary>
      /// Passes the argument straight to the wrapped function.
      /// </summary>
      public override string Invoke (string arg) {
        return innerFunc.Invoke(arg);
      }
    }
    /// <summary>
    /// Applies the second string argument of a curried formatter and wraps the function that
    /// remains.
    /// </summary>
    [Serializable]
    internal sealed class PartialStringFuncBinder : FSharpFunc<string,FSharpFunc<string,string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string,FSharpFunc<string,string>> innerBinder;
      [DebuggerNonUserCode]
      internal PartialStringFuncBinder (FSharpFunc<string,FSharpFunc<string,string>> innerBinder)
      { this.innerBinder=innerBinder; }
      public override FSharpFunc<string,string> Invoke (string arg) {
        FSharpFunc<string,string> next = innerBinder.Invoke(arg);
        return new ComposedStringFunc(next);
      }
    }
    /// <summary>
    /// Splits a three-string curried formatter so InvokeFast can apply the arguments one at a time.
    /// Each call peels off one argument and returns the next adapter.
    /// </summary>
    [Serializable]
    internal sealed class StringTripleFuncBinder : FSharpFunc<string,FSharpFunc<string,FSharpFunc<string,string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string,FSharpFunc<string,FSharpFunc<string,string>>> innerBinder;
      [DebuggerNonUserCode]
      internal StringTripleFuncBinder (FSharpFunc<string,FSharpFunc<string,FSharpFunc<string,string>>> innerBinder)
      { this.innerBinder=innerBinder; }
      public override FSharpFunc<string,FSharpFunc<string,string>> Invoke (string arg) {
        FSharpFunc<string,FSharpFunc<string,string>> next = innerBinder.Invoke(arg);
        return new PartialStringFuncBinder(next);
      }
    }
    /// <summary>
    /// Reads the handler out of its ref cell at call time. A handler stored in the cell later is
    /// therefore picked up by later responses, instead of one captured when the closure was built.
    /// </summary>
    [Serializable]
    internal sealed class CellDereferencer : FSharpFunc<FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>>,FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>>
    {
      [DebuggerNonUserCode]
      internal CellDereferencer ()
      { }
      public override FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>> Invoke (FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>> cell) {
        return Operators.op_Dereference<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>>(cell);
      }
    }
    /// <summary>
    /// Final string step of the elapsed-time formatter; it forwards to the wrapped function.
    /// </summary>
    [Serializable]
    internal sealed class StringFuncAdapter2 : FSharpFunc<string,string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string,string> innerFunc;
      [DebuggerNonUserCode]
      internal StringFuncAdapter2 (FSharpFunc<string,string> innerFunc)
      { this.innerFunc=innerFunc; }
      public override string Invoke (string arg) {
        return innerFunc.Invoke(arg);
      }
    }
    /// <summary>
    /// Applies the elapsed-milliseconds argument of the timing formatter and wraps the remaining
    /// string-to-string step.
    /// </summary>
    [Serializable]
    internal sealed class ElapsedFormatBinder : FSharpFunc<long,FSharpFunc<string,string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<long,FSharpFunc<string,string>> innerBinder;
      [DebuggerNonUserCode]
      internal ElapsedFormatBinder (FSharpFunc<long,FSharpFunc<string,string>> innerBinder)
      { this.innerBinder=innerBinder; }
      public override FSharpFunc<string,string> Invoke (long arg) {
        FSharpFunc<string,string> next = innerBinder.Invoke(arg);
        return new StringFuncAdapter2(next);
      }
    }
    /// <summary>
    /// Runs after the response handler finishes: logs how long it took and marks the first response
    /// as handled.
    /// </summary>
    [Serializable]
    internal sealed class ReqTimingLogger : FSharpFunc<Unit,FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<bool> isFirst;
      public string req;
      public Stopwatch stopwatch;
      [DebuggerNonUserCode]
      internal ReqTimingLogger (FSharpRef<bool> isFirst, string req, Stopwatch stopwatch)
      { this.isFirst=isFirst;this.req=req;this.stopwatch=stopwatch; }
      /// <summary>
      /// Example: 120 ms for a request named "items" logs " &lt;-- onReqF took 120 [items]".
      /// </summary>
      public override FSharpAsync<Unit> Invoke (Unit unitVar) {
        string msg;
        FSharpFunc<long,FSharpFunc<string,string>> format =
          PrintfModule.PrintFormatToStringThen<FSharpFunc<long,FSharpFunc<string,string>>> (
            new PrintfFormat<FSharpFunc<long,FSharpFunc<string,string>>,Unit,string,string,Tuple<long,string>>(" <-- onReqF took %d [%s]"));
        msg =
          FSharpFunc<long,string>.InvokeFast<string>(
            new ElapsedFormatBinder(format),
            stopwatch.ElapsedMilliseconds,
            req
            );
        Log.logF.Invoke(Log.LogType.LTDEBUG, msg);
        // Set only after the handler has completed. Until then, anything reading this cell still
        // sees the first response as pending.
        isFirst.contents = false;
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }
    /// <summary>
    /// Runs computation and then continues with binder, inside the caller's async context.
    /// </summary>
    [Serializable]
    internal sealed class AsyncUnitBinder : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit,FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal AsyncUnitBinder (FSharpAsync<Unit> computation, FSharpFunc<Unit,FSharpAsync<Unit>> binder)
      { this.computation=computation;this.binder=binder; }
      public override AsyncReturn Invoke (AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit,Unit> (ctxt, computation, binder);
      }
    }
    /// <summary>
    /// Handles one request result. Errors are logged, the request state is reset and the error is
    /// reported; a success is handed to the current onReqF handler.
    /// </summary>
    [Serializable]
    internal sealed class PollResponseHandler : FSharpFunc<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>,FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CancellationTokenSource cancellation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<QueryParam> queryParams;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<FSharpFunc<Unit,bool>> asPollF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>> onReqF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<bool> isFirst;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool reqFlag;
      public string req;
      public string QueryParamsText;
      [DebuggerNonUserCode]
      internal PollResponseHandler (CancellationTokenSource cancellation, FSharpRef<QueryParam> queryParams, FSharpRef<FSharpFunc<Unit,bool>> asPollF, FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>> onReqF, FSharpRef<bool> isFirst, bool reqFlag, string req, string queryParamsText)
      { this.cancellation=cancellation;this.queryParams=queryParams;this.asPollF=asPollF;this.onReqF=onReqF;this.isFirst=isFirst;this.reqFlag=reqFlag;this.req=req;this.QueryParamsText=queryParamsText; }
      /// <summary>
      /// Error and Success are the two cases of ResultCommon that this method separates.
      /// </summary>
      public override FSharpAsync<Unit> Invoke (CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>> result) {
        if (result is CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>.Error ) {
          // The error payload is a pair of (error kind, message).
          string errMsg = ((CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>.Error)result).item.Item2;
          Services.ReqErrType errType = ((CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>.Error)result).item.Item1;
          // Every error's message is logged before the kind is examined.
          Log.logF.Invoke(Log.LogType.LTERR, errMsg);
          // The reset comes first, so both branches below run with cleared request state. The last
          // argument is passed as null.
          RestUtil.ResetReqState(cancellation, queryParams, asPollF, onReqF, null);
          // Tag is the index of the union case of the error kind. Cases 2 and 3 are only logged;
          // every other case is shown to the user.
          switch (errType.Tag) {
            case 2:
            case 3:
              // Curried formatter for req, the query-parameter text and the message;
              // StringTripleFuncBinder applies them one at a time.
              FSharpFunc<string,FSharpFunc<string,FSharpFunc<string,string>>> format =
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string,FSharpFunc<string,FSharpFunc<string,string>>>> (
                  new PrintfFormat<FSharpFunc<string,FSharpFunc<string,FSharpFunc<string,string>>>,Unit,string,string,Tuple<string,string,string>>("startReq:failed req.req=%s qp=%A msg=%s"));
              string failMsg =
                FSharpFunc<string,string>.InvokeFast<string,string>(new StringTripleFuncBinder(format), req, QueryParamsText, errMsg);
              Log.logF.Invoke(Log.LogType.LTERR, failMsg);
              return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            default:
              // Other error kinds get a dialog with the message and an "OK" button.
              FSharpAsync<Unit> alert = ViewInteraction.showAlert(errMsg, "OK");
              // StartImmediate begins the alert on the current thread and does not wait for it, so
              // this handler completes while the alert may still be open.
              FSharpAsync.StartImmediate(alert, (FSharpOption<CancellationToken>)null);
              return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
          }
        }
        else {
          JToken json = ((CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>.Success)result).item;
          // The timer starts before the handler's async is built and run, so the logged time
          // covers the whole handler run.
          Stopwatch timer = Stopwatch.StartNew();
          string startMsg =
            PrintfModule.PrintFormatToStringThen<FSharpFunc<string,string>> (
              new PrintfFormat<FSharpFunc<string,string>,Unit,string,string,string>("[%s] onReqF--->")).Invoke(req);
          Log.logF.Invoke(Log.LogType.LTDEBUG, startMsg);
          // Dereferences onReqF now and calls it with reqFlag and the JSON. A handler later
          // swapped into the cell does not affect this response.
          FSharpAsync<Unit> onReq =
            FSharpFunc<FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>>,bool>.InvokeFast<JToken,FSharpAsync<Unit>>(new CellDereferencer(), onReqF, reqFlag, json);
          // The timing logger runs only after onReq completes, which makes sure the elapsed time
          // and the isFirst change come after the handler.
          FSharpFunc<Unit,FSharpAsync<Unit>> afterReq = new ReqTimingLogger(isFirst, req, timer);
          return AsyncPrimitives.MakeAsync<Unit>(new AsyncUnitBinder(onReq, afterReq));
        }
      }
    }
    /// <summary>
    /// Runs the request computation and passes its result to binder, which is the response handler
    /// in the flow above.
    /// </summary>
    [Serializable]
    internal sealed class AsyncResultBinder : FSharpFunc<AsyncActivation<Unit>,AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>,FSharpAsync<Unit>> binder;
      [DebuggerNonUserCode]
      internal AsyncResultBinder (FSharpAsync<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>> computation, FSharpFunc<CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>,FSharpAsync<Unit>> binder)
      { this.computation=computation;this.binder=binder; }
      public override AsyncReturn Invoke (AsyncActivation<Unit> ctxt) {
        return AsyncPrimitives.Bind<Unit,CommonUtil.ResultCommon<JToken,Tuple<Services.ReqErrType,string>>> (ctxt, computation, binder);
      }
    }
    [Serializable]
    internal sealed partial class RequestSender : FSharpFunc<bool,FSharpAsync<Unit>>
    {
      /// <summary>
      /// Name of the request, used in the log messages above.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string req;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public HttpMethod Method;
      /// <summary>
      /// Optional producer of the request body; it is called only if present.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<FSharpFunc<Unit,string>> bodyFOpt;
      /// <summary>
      /// Optional query parameters. Being null (None) keeps CacheAwarePoll from ever polling.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<QueryParam> qutPollQPOpt;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ModeFlags Flags;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Services.IRestRequester rReq;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CancellationTokenSource CancellationSource;
      /// <summary>
      /// The shared cells from here down are passed by reference, so every closure holding them
      /// sees the same updates.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<QueryParam> QueryParams;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<FSharpFunc<Unit,bool>> asPollF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>> onReqF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpRef<bool> IsFirst;
      /// <summary>
      /// Stores each captured value and cell as given, with no copying or validation.
      /// </summary>
      [DebuggerNonUserCode]
      internal RequestSender (string req, HttpMethod method, FSharpOption<FSharpFunc<Unit,string>> bodyFOpt, FSharpOption<QueryParam> qutPollQPOpt, ModeFlags flags, Services.IRestRequester rReq, CancellationTokenSource cancellationSource, FSharpRef<QueryParam> queryParams, FSharpRef<FSharpFunc<Unit,bool>> asPollF, FSharpRef<FSharpFunc<bool,FSharpFunc<JToken,FSharpAsync<Unit>>>> onReqF, FSharpRef<bool> isFirst)
      { this.req=req;this.Method=method;this.bodyFOpt=bodyFOpt;this.qutPollQPOpt=qutPollQPOpt;this.Flags=flags;this.rReq=rReq;this.CancellationSource=cancellationSource;this.QueryParams=queryParams;this.asPollF=asPollF;this.onReqF=onReqF;this.IsFirst=isFirst; }
    }
  }
}
