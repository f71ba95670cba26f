/*
 * Builds a polling GET request from hand-written F# async closures: PollingRequest wraps one
 * RetryLoop pass in a try-with whose handler passes any exception to ldp. Each RetryLoop pass
 * first reads the shared stopRef flag and ends if it is set. Otherwise RequestStarter resolves the
 * registered IRestRequester, issues a GET for req and QueryParams, and binds the result into
 * ResponseHandler. ResponseHandler parses the JSON; on success it hands the value to OnSuccess,
 * and on failure it logs, sleeps wait milliseconds and continues in PollLoop3. The same seven
 * settings are copied into every closure, so all steps share one callback and one stop flag.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using System;
using System.Net.Http;
using SQLite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MELSALIN.Common;

namespace MELSALIN.Model
{
  using ReqResult = MELSALIN.Common.CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>;

  public static partial class RestUtil
  {
    /// <summary>
    /// Continuation bound to the request's result; it decides whether a pass ends with a delivered
    /// value or goes on after a delay.
    /// </summary>
    [Serializable]
    internal sealed class ResponseHandler<a> : FSharpFunc<ReqResult, FSharpAsync<Unit>>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      public FSharpFunc<a, Unit> OnSuccess;
      /// <summary>
      /// Pause in milliseconds, as FSharpAsync.Sleep takes it, after a failed parse; for example,
      /// 5000 gives a five-second gap before PollLoop3 runs.
      /// </summary>
      public int wait;
      /// <summary>
      /// Forwarded to the request as Some(RefreshFlag); what it changes is decided inside the
      /// requester.
      /// </summary>
      public bool RefreshFlag;
      /// <summary>
      /// Shared mutable flag; the same reference goes to every closure, so a caller setting
      /// contents to true is seen by the next RetryLoop check.
      /// </summary>
      public FSharpRef<bool> stopRef;

      internal ResponseHandler(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef)
      {
        this.req = req;
        this.QueryParams = qP;
        this.parser = parser;
        this.OnSuccess = onF;
        this.wait = wait;
        this.RefreshFlag = fsa;
        this.stopRef = stopRef;
      }

      public override FSharpAsync<Unit> Invoke(ReqResult reqResult)
      {
        // parseReqRes folds both a request error and JSON the parser rejects into a non-success
        // case, so the one error branch below covers both.
        var x = Services.parseReqRes<a, JToken>(parser, reqResult);
        if (x is Services.ReqParseRes<a>.RPRSuccess rpRes)
        {
          // OnSuccess runs synchronously inside this continuation, before the returned async
          // completes.
          OnSuccess.Invoke(rpRes.item);
          // No delay or further request follows a success here, so the pass ends once the value is
          // delivered.
          return AsyncPrimitives.MakeAsync<Unit>(new EmptySuccessReturn());
        }
        // The error text is built from the failed parse result for logging only.
        var err = Services.rprErrToS<a>(x);

        // logF is curried: the level is applied first, then the message.
        Log.logF.Invoke(Log.LogType.LTERR).Invoke(err);
        // The sleep is only described here; it starts when the bind below runs.
        var part1 = FSharpAsync.Sleep(wait);
        // PollLoop3 receives the same settings, including stopRef, so the continuation after the
        // wait uses the same flag and callback.
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new PollLoop3<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef);
        // Sequences the sleep before PollLoop3, so no new work begins until wait has elapsed.
        return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(part1, part2));
      }
    }

    [Serializable]
    internal sealed class AsyncBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpAsync<ReqResult> computation;
      public FSharpFunc<ReqResult, FSharpAsync<Unit>> binder;

      internal AsyncBindStep(FSharpAsync<ReqResult> computation, FSharpFunc<ReqResult, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Bind starts computation in ctxt and, when it yields a ReqResult, calls binder with it;
        // the binder's async then continues in the same context.
        return AsyncPrimitives.Bind<Unit, ReqResult>(ctxt, computation, binder);
      }
    }

    /// <summary>
    /// Because it runs through Delay, the requester is resolved and the GET is built each time a
    /// pass runs, not when this closure is created.
    /// </summary>
    [Serializable]
    internal sealed class RequestStarter<a> : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      public FSharpFunc<a, Unit> OnSuccess;
      public int wait;
      public bool RefreshFlag;
      public FSharpRef<bool> stopRef;

      internal RequestStarter(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef)
      {
        this.req = req;
        this.QueryParams = qP;
        this.parser = parser;
        this.OnSuccess = onF;
        this.wait = wait;
        this.RefreshFlag = fsa;
        this.stopRef = stopRef;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Looked up from the service registry by interface type on every call, so the
        // implementation registered at request time is used.
        var requester = (Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(Services.IRestRequester));
        // The false argument and Some(RefreshFlag) are fixed options; only req and QueryParams
        // vary by caller.
        var part1 = requester.Request(HttpMethod.Get, req, QueryParams, false, FSharpOption<bool>.Some(RefreshFlag));
        FSharpFunc<ReqResult, FSharpAsync<Unit>> part2 = new ResponseHandler<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef);
        return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindStep(part1, part2));
      }
    }

    /// <summary>
    /// Wraps an already-built async so it can serve as the second half of a bind; every call
    /// returns that same instance.
    /// </summary>
    [Serializable]
    internal sealed class DelayedComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public FSharpAsync<Unit> computation2;

      internal DelayedComputation(FSharpAsync<Unit> computation2)
      {
        this.computation2 = computation2;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar0)
      {
        return computation2;
      }
    }

    [Serializable]
    internal sealed class SequentialAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation1;
      public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

      internal SequentialAsync(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
      {
        this.computation1 = computation1;
        this.part2 = part2;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // Runs computation1 and then the async that part2 produces, discarding the unit result of
        // the first.
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
      }
    }

    /// <summary>
    /// One guarded pass: it checks the stop flag and, if the flag is clear, runs RequestStarter.
    /// </summary>
    [Serializable]
    internal sealed class RetryLoop<a> : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      public FSharpFunc<a, Unit> OnSuccess;
      public int wait;
      public bool RefreshFlag;
      public FSharpRef<bool> stopRef;

      internal RetryLoop(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef)
      {
        this.req = req;
        this.QueryParams = qP;
        this.parser = parser;
        this.OnSuccess = onF;
        this.wait = wait;
        this.RefreshFlag = fsa;
        this.stopRef = stopRef;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Read once per pass; a change made while a request is in flight is only seen when this
        // closure runs again.
        var stop = stopRef.contents;
        // When stopped, the pass ends with a completed unit result; otherwise Zero is a no-op step
        // that the request follows in sequence.
        FSharpAsync<Unit> part1 = stop
          ? AsyncPrimitives.MakeAsync<Unit>(new SuccessReturn())
          : ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        // Returning early means no requester is resolved and no request is built once stopping is
        // requested.
        if (stop)
          return part1;
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RequestStarter<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef));
        FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new DelayedComputation(computation);
        return AsyncPrimitives.MakeAsync<Unit>(new SequentialAsync(part1, part2));
      }
    }

    [Serializable]
    internal sealed class RetryOnError<a> : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      public FSharpFunc<a, Unit> OnSuccess;
      public int wait;
      public bool RefreshFlag;
      public FSharpRef<bool> stopRef;

      internal RetryOnError(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef)
      {
        this.req = req;
        this.QueryParams = qP;
        this.parser = parser;
        this.OnSuccess = onF;
        this.wait = wait;
        this.RefreshFlag = fsa;
        this.stopRef = stopRef;
      }

      /// <summary>
      /// Handler that receives every exception caught by TryWithRetry.
      /// </summary>
      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
      {
        // Returning Some tells TryWith that the exception is handled, so the async built by ldp
        // runs in its place and the original exception is not rethrown.
        return FSharpOption<FSharpAsync<Unit>>.Some(ldp<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef, edi));
      }
    }

    [Serializable]
    internal sealed class TryWithRetry<a> : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      public FSharpFunc<a, Unit> OnSuccess;
      public int wait;
      public bool RefreshFlag;
      public FSharpRef<bool> stopRef;
      public FSharpAsync<Unit> computation;

      internal TryWithRetry(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef, FSharpAsync<Unit> computation)
      {
        this.req = req;
        this.QueryParams = qP;
        this.parser = parser;
        this.OnSuccess = onF;
        this.wait = wait;
        this.RefreshFlag = fsa;
        this.stopRef = stopRef;
        this.computation = computation;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        // TryWith covers exceptions raised anywhere in computation, including the request and
        // parsing, and routes them to RetryOnError.
        return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new RetryOnError<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef));
      }
    }

    /// <summary>
    /// Builds the same guarded pass as PollingRequest: a delayed RetryLoop inside TryWithRetry.
    /// </summary>
    [Serializable]
    internal sealed class DelayedRetry<a> : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      public FSharpFunc<a, Unit> OnSuccess;
      public int wait;
      public bool RefreshFlag;
      public FSharpRef<bool> stopRef;

      internal DelayedRetry(string req, string qP, JsonParseUtil.JsonParser<a> parser, FSharpFunc<a, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef)
      {
        this.req = req;
        this.QueryParams = qP;
        this.parser = parser;
        this.OnSuccess = onF;
        this.wait = wait;
        this.RefreshFlag = fsa;
        this.stopRef = stopRef;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // With Delay, the stop flag is read when the async runs, not when this method is called.
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RetryLoop<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef));
        return AsyncPrimitives.MakeAsync<Unit>(new TryWithRetry<a>(req, QueryParams, parser, OnSuccess, wait, RefreshFlag, stopRef, computation));
      }
    }

    [Serializable]
    internal sealed partial class PollingRequest<a> : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string req;
      public string QueryParams;
      public JsonParseUtil.JsonParser<a> parser;
      /// <summary>
      /// Receives the parsed value; it is stored here as OnResult and passed to the other closures
      /// as OnSuccess.
      /// </summary>
      public FSharpFunc<a, Unit> OnResult;
      public int wait;
      public bool RefreshFlag;
      public FSharpRef<bool> stopRef;

      /// <summary>
      /// Each call returns a new async that does nothing until it is started.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        var computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new RetryLoop<a>(req, QueryParams, parser, OnResult, wait, RefreshFlag, stopRef));
        return AsyncPrimitives.MakeAsync<Unit>(new TryWithRetry<a>(req, QueryParams, parser, OnResult, wait, RefreshFlag, stopRef, computation));
      }
    }
  }
}
