/*
 * Builds the asynchronous request step used by polling and one-off REST calls, written directly
 * against the F# async primitives. PollingWorkflow first runs CacheAwarePoll to get a bool, then
 * binds that bool into RequestSender. RequestSender picks the request shape, sends it through the
 * IRestRequester and hands the result to PollResponseHandler. ErrorGuardedWorkflow wraps a
 * computation so that any exception is passed to HandleReqFailure, and SequenceStep chains two
 * unit computations. The FSharpRef cells for query parameters, the poll predicate, the result
 * callback, the cache and the first-call flag are shared by reference, so writes made by one step
 * are seen by later steps.
 */
namespace MELSALIN.Model
{
  using System;
  using System.Net.Http;
  using System.Threading;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Control;
  using Newtonsoft.Json.Linq;
  using static Services;

  public static partial class RestUtil
  {
    internal sealed partial class RequestSender : FSharpFunc<bool, FSharpAsync<Unit>>
    {
      /// <summary>
      /// Runs once for each bound bool; the query string is rebuilt from the shared ref on each
      /// call, so updates made between polls take effect.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(bool isPolling)
      {
        // A polling GET to "QutPolling" is used only when isPolling is true and a poll query
        // parameter exists; a None option is null here. For example, isPolling=true with
        // qutPollQPOpt=None still falls back to the configured method, path, current QueryParams,
        // body and Flags.isOrg.
        var parts =
          isPolling && qutPollQPOpt != null ? // only for isPolling = true and qutPollQPOpt is not null 
            Tuple.Create(HttpMethod.Get,
              "QutPolling",
              qpToS(qutPollQPOpt.Value),
              FSharpOption<FSharpFunc<Unit, string>>.None,
              Flags.isQut)
            // otherwise, values derived from fsaParam
            : Tuple.Create(Method,
              req,
              qpToS(QueryParams.contents),
              bodyFOpt, Flags.isOrg);

        var reqMethod = parts.Item1;
        var reqPath = parts.Item2;
        var query = parts.Item3;
        var bodyOpt = parts.Item4;
        var flag = parts.Item5;

        // The body factory is invoked only in this branch, with null as the unit argument, so the
        // body text is produced at send time and not when the workflow is built.
        var request = bodyOpt == null ?
              rReq.Request(reqMethod,
                  reqPath,
                  query,
                  isPolling, FSharpOption<bool>.Some(flag)) :
                rReq.Request(reqMethod,
                  reqPath,
                  query,
                  bodyOpt.Value.Invoke(null),
                  isPolling, FSharpOption<bool>.Some(flag));

        // The path and query passed here are the ones actually sent, so the handler sees
        // "QutPolling" on a polling call and the original path otherwise.
        var onResult = new PollResponseHandler(
          CancellationSource, QueryParams, asPollF, onReqF, IsFirst, isPolling, reqPath, query);
        // Feeds the request's result into the handler inside one async step.
        return AsyncPrimitives.MakeAsync<Unit>(new AsyncResultBinder(request, onResult));
      }
    }

    /// <summary>
    /// Sequences the bool-producing check into a continuation that builds the request; in this file
    /// it joins CacheAwarePoll to RequestSender.
    /// </summary>
    internal sealed class RequestBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpAsync<bool> computation;
      public FSharpFunc<bool, FSharpAsync<Unit>> binder;

      internal RequestBindStep(FSharpAsync<bool> computation, FSharpFunc<bool, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, bool>(ctxt, computation, binder);
      }
    }

    internal sealed class PollingWorkflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string req;
      public HttpMethod Method;
      public FSharpOption<FSharpFunc<Unit, string>> bodyFOpt;
      public FSharpOption<QueryParam> qutPollQPOpt;
      public bool cacheCheck;
      public ModeFlags Flags;
      public IRestRequester rReq;
      public CancellationTokenSource CancellationSource;
      /// <summary>
      /// The ref cells below are shared with the sender and handler, so they must be the same
      /// instances across the steps of one call rather than copies.
      /// </summary>
      public FSharpRef<QueryParam> QueryParams;
      public FSharpRef<FSharpFunc<Unit, bool>> asPollF;
      public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;
      public FSharpRef<FSharpOption<string>> cacheOpt;
      public FSharpRef<bool> IsFirst;

      internal PollingWorkflow(
        string req,
        HttpMethod m,
        FSharpOption<FSharpFunc<Unit, string>> bodyFOpt,
        FSharpOption<QueryParam> qutPollQPOpt,
        bool cacheCheck,
        ModeFlags fsaPrm, IRestRequester rReq,
        CancellationTokenSource cts,
        FSharpRef<QueryParam> qPrm,
        FSharpRef<FSharpFunc<Unit, bool>> asPollF,
        FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF,
        FSharpRef<FSharpOption<string>> cacheOpt,
        FSharpRef<bool> isFst)
      {
        this.req = req;
        this.Method = m;
        this.bodyFOpt = bodyFOpt;
        this.qutPollQPOpt = qutPollQPOpt;
        this.cacheCheck = cacheCheck;
        this.Flags = fsaPrm;
        this.rReq = rReq;
        this.CancellationSource = cts;
        this.QueryParams = qPrm;
        this.asPollF = asPollF;
        this.onReqF = onReqF;
        this.cacheOpt = cacheOpt;
        this.IsFirst = isFst;
      }

      /// <summary>
      /// Builds a fresh async on each invocation; nothing runs until the returned async is started.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        var tm = ExtraTopLevelOperators.DefaultAsyncBuilder;
        // Delay defers CacheAwarePoll until the bind runs; its bool result becomes the isPolling
        // argument of RequestSender.
        var pollCheck = tm.Delay<bool>(
          new CacheAwarePoll(qutPollQPOpt, cacheCheck, rReq, asPollF, cacheOpt, IsFirst));
        var sender = new RequestSender(
          req, Method, bodyFOpt, qutPollQPOpt, Flags, rReq, CancellationSource, QueryParams, asPollF, onReqF, IsFirst);
        // Runs pollCheck and then the sender; the sender sees only the bool result, while all
        // other state reaches it through the shared refs.
        return AsyncPrimitives.MakeAsync<Unit>(new RequestBindStep(pollCheck, sender));
      }
    }

    /// <summary>
    /// Turns any exception into a recovery computation; it always returns Some, so no exception is
    /// rethrown through this filter.
    /// </summary>
    internal sealed class ExceptionRecovery : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
      public string req;
      public CancellationTokenSource CancellationSource;
      public FSharpRef<QueryParam> QueryParams;
      public FSharpRef<FSharpFunc<Unit, bool>> asPollF;
      public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;

      internal ExceptionRecovery(
        string req,
        CancellationTokenSource cts,
        FSharpRef<QueryParam> qPrm,
        FSharpRef<FSharpFunc<Unit, bool>> asPollF,
        FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF)
      {
        this.req = req;
        this.CancellationSource = cts;
        this.QueryParams = qPrm;
        this.asPollF = asPollF;
        this.onReqF = onReqF;
      }

      /// <summary>
      /// The recovery gets the same shared refs, so it can read or change the query, the poll
      /// predicate and the callback that the failed request used.
      /// </summary>
      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception error)
      {
        return FSharpOption<FSharpAsync<Unit>>.Some(
          HandleReqFailure(req, CancellationSource, QueryParams, asPollF, onReqF, error));
      }
    }

    /// <summary>
    /// Runs a unit computation under TryWith, sending its failures to ExceptionRecovery.
    /// </summary>
    internal sealed class ErrorGuardedWorkflow : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public string req;
      public CancellationTokenSource CancellationSource;
      public FSharpRef<QueryParam> QueryParams;
      public FSharpRef<FSharpFunc<Unit, bool>> asPollF;
      public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;
      public FSharpAsync<Unit> computation;

      internal ErrorGuardedWorkflow(
        string req,
        CancellationTokenSource cts,
        FSharpRef<QueryParam> qPrm,
        FSharpRef<FSharpFunc<Unit, bool>> asPollF,
        FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF,
        FSharpAsync<Unit> computation)
      {
        this.req = req;
        this.CancellationSource = cts;
        this.QueryParams = qPrm;
        this.asPollF = asPollF;
        this.onReqF = onReqF;
        this.computation = computation;
      }

      /// <summary>
      /// Only exceptions raised while computation runs are caught; the recovery computation itself
      /// is not wrapped again.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.TryWith<Unit>(ctxt, computation,
          new ExceptionRecovery(req, CancellationSource, QueryParams, asPollF, onReqF));
      }
    }

    /// <summary>
    /// Holds every argument ExecuteReq needs so the request can be started later as a unit -&gt;
    /// async function.
    /// </summary>
    internal sealed class DeferredRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public string req;
      public HttpMethod Method;
      public FSharpOption<FSharpFunc<Unit, string>> bodyFOpt;
      public FSharpOption<QueryParam> qutPollQPOpt;
      public FSharpOption<int> pollIntervalOpt;
      public bool cacheCheck;
      public ModeFlags Flags;
      public IRestRequester rReq;
      public CancellationTokenSource CancellationSource;
      public FSharpRef<QueryParam> QueryParams;
      public FSharpRef<FSharpFunc<Unit, bool>> asPollF;
      public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;
      public FSharpRef<FSharpOption<string>> cacheOpt;
      public FSharpRef<bool> IsFirst;

      internal DeferredRequest(
        string req,
        HttpMethod m,
        FSharpOption<FSharpFunc<Unit, string>> bodyFOpt,
        FSharpOption<QueryParam> qutPollQPOpt,
        FSharpOption<int> pollIntervalOpt,
        bool cacheCheck,
        ModeFlags fsaPrm, IRestRequester rReq,
        CancellationTokenSource cts,
        FSharpRef<QueryParam> qPrm,
        FSharpRef<FSharpFunc<Unit, bool>> asPollF,
        FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF,
        FSharpRef<FSharpOption<string>> cacheOpt,
        FSharpRef<bool> isFst)
      {
        this.req = req;
        this.Method = m;
        this.bodyFOpt = bodyFOpt;
        this.qutPollQPOpt = qutPollQPOpt;
        this.pollIntervalOpt = pollIntervalOpt;
        this.cacheCheck = cacheCheck;
        this.Flags = fsaPrm;
        this.rReq = rReq;
        this.CancellationSource = cts;
        this.QueryParams = qPrm;
        this.asPollF = asPollF;
        this.onReqF = onReqF;
        this.cacheOpt = cacheOpt;
        this.IsFirst = isFst;
      }

      /// <summary>
      /// A new ExecuteReq async is built on every invocation, passing null as the final argument.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        return ExecuteReq(req, Method, bodyFOpt, qutPollQPOpt, pollIntervalOpt, cacheCheck, Flags, rReq,
          CancellationSource, QueryParams, asPollF, onReqF, cacheOpt, IsFirst, null);
      }
    }

    /// <summary>
    /// Runs one unit computation and then the async that the binder returns, in order.
    /// </summary>
    internal sealed class SequenceStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public FSharpAsync<Unit> computation;
      public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

      internal SequenceStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      /// <summary>
      /// The binder is called only after computation completes; if computation fails or is
      /// cancelled, the binder does not run.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
      {
        return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
      }
    }
  }
}
