/*
 * Builds the F# async pipelines behind GET requests to the REST service as hand-written closure
 * classes over FSharp.Core's AsyncPrimitives. A request closure (RequestStarter2 or
 * RestRequestBody) resolves IRestRequester from the service locator, issues the GET, and binds the
 * resulting result value to a handler closure through a Bind activation class.
 * ParsedResponseHandler parses the JSON and either passes the typed value to a callback or shows
 * an alert. LogTimingHandler logs the elapsed time and passes the raw token on, or calls an error
 * callback. SafeRequestAsync and AsyncActivationAdapter wrap such bodies in TryWith, so a thrown
 * exception becomes a recovery computation instead of propagating.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
namespace MELSALIN.Model{

using Newtonsoft.Json.Linq;
using jp = JsonParseUtil;
using cc = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<Services.ReqErrType, string>>;

public static partial class RestUtil
{
  internal sealed partial class PollingRequest<a> : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// Captures the request path, query string, parser, result callback, wait value, refresh flag
    /// and stop reference. stopRef is an F# ref cell, so later changes made through the caller's
    /// reference are visible to this object.
    /// </summary>
    [DebuggerNonUserCode]
    internal PollingRequest(string req, string qP, 
                jp.JsonParser<a> parser, 
                FSharpFunc<a, Unit> onF, 
                int wait, bool fsa, 
                FSharpRef<bool> stopRef
    )
    {
      this.req = req;
      this.QueryParams = qP;
      this.parser = parser;
      this.OnResult = onF;
      this.wait = wait;
      this.RefreshFlag = fsa;
      this.stopRef = stopRef;
    }
  }

  [Serializable]
  internal sealed partial class AsyncBindStart : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    /// <summary>
    /// The async that runs first; its unit result is fed to binder.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpAsync<Unit> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal AsyncBindStart(FSharpAsync<Unit> computation
       , FSharpFunc<Unit, FSharpAsync<Unit>> binder) 
    {
      this.computation = computation;
      this.binder = binder;
    }

    /// <summary>
    /// AsyncPrimitives.Bind starts computation on the given activation and, when it succeeds, runs
    /// the async returned by binder with the same continuation.
    /// </summary>
    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => 
      AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
  }

  /// <summary>
  /// Activation body of an already finished unit async: it reports success to the continuation at
  /// once, so MakeAsync over it gives a computation that completes without doing any work.
  /// </summary>
  [Serializable]
  internal sealed class AsyncCompletion : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal AsyncCompletion() { }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => 
      ctxt.OnSuccess((Unit)null);
  }

  /// <summary>
  /// Continuation run after a request returns: it turns the raw result into a typed value and sends
  /// success to the caller's callback and anything else to a user alert.
  /// </summary>
  [Serializable]
  internal sealed class ParsedResponseHandler<T> : FSharpFunc<cc, FSharpAsync<Unit>>
  {
    /// <summary>
    /// Passed together with the response to Services.parseReqRes to produce the typed value.
    /// </summary>
    public jp.JsonParser<T> parser;

    /// <summary>
    /// Called synchronously with the parsed value, before the returned async completes.
    /// </summary>
    public FSharpFunc<T, Unit> OnResult;

    [DebuggerNonUserCode]
    internal ParsedResponseHandler
    (
      jp.JsonParser<T> parser
     ,FSharpFunc<T, Unit> onF
    ) 
    {
      this.parser = parser;
      this.OnResult = onF;
    }

    public override FSharpAsync<Unit> 
      Invoke(cc response)
    {
      var r = Services
                .parseReqRes<T, JToken>(parser, response);
      // Only the RPRSuccess case reaches the callback; every other case falls through to the alert
      // branch.
      if (r is Services.ReqParseRes<T>.RPRSuccess success)
      {
        var item = success.item;
        OnResult.Invoke(item);
        // Completes immediately with unit, so the enclosing computation continues once the
        // callback has returned.
        return AsyncPrimitives.MakeAsync<Unit>(new AsyncCompletion());
      }
      var ale = ViewInteraction
                 .showAlert(Services.rprErrToS(r), 
                            "OK");
      // The alert is started with StartImmediate and not awaited, so this handler returns at once
      // without waiting for the dialog to close.
      FSharpAsync.StartImmediate(ale, FSharpOption<System.Threading.CancellationToken>.None);
      // Zero is an empty async that yields unit; the failure is not rethrown, so callers see a
      // normal completion and OnResult is not invoked.
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  /// <summary>
  /// Same binding pattern as AsyncBindStart, but the first computation yields the request result,
  /// which is handed to a handler such as ParsedResponseHandler.
  /// </summary>
  [Serializable]
  internal sealed class AsyncBindRequest : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpAsync<cc> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpFunc<cc, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal AsyncBindRequest(FSharpAsync<cc> computation
       , FSharpFunc<cc, FSharpAsync<Unit>> binder) 
    {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => 
      AsyncPrimitives.Bind<Unit, cc>(ctxt, computation, binder);
  }

  /// <summary>
  /// Request body without its own error handling: each Invoke issues a new GET, so when it is
  /// delayed (as SafeRequestAsync does) each run of the async sends its own request.
  /// </summary>
  [Serializable]
  internal sealed class RequestStarter2<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public string req;
    public string QueryParams;
    public jp.JsonParser<T> parser;
    public FSharpFunc<T, Unit> OnResult;
    /// <summary>
    /// Forwarded to the requester as Some(flag) in the last Request argument.
    /// </summary>
    public bool SafeAsyncFlag;

    [DebuggerNonUserCode]
    internal RequestStarter2(
      string req, string qP, jp.JsonParser<T> parser
      , FSharpFunc<T, Unit> onF, bool fsa)
    {
      this.req = req;
      this.QueryParams = qP;
      this.parser = parser;
      this.OnResult = onF;
      this.SafeAsyncFlag = fsa;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar)
    { 
      // The requester is looked up on every invocation; the cast throws InvalidCastException if
      // the registered object is not an IRestRequester, and under SafeRequestAsync that exception
      // reaches the TryWith handler.
      var requester = (Services.IRestRequester)MELSALIN.Services.resolveByType(typeof(Services.IRestRequester));
      var request = requester.Request(HttpMethod.Get, req, QueryParams, false, FSharpOption<bool>.Some(SafeAsyncFlag));
      FSharpFunc<cc, FSharpAsync<Unit>> handler = new ParsedResponseHandler<T>(parser, OnResult);
      // Chains the request and the handler, so the handler runs with the request's result once it
      // is available.
      return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindRequest(request, handler));
    }
  }

  /// <summary>
  /// Exception filter for TryWith: returning Some for every exception means all of them are caught
  /// and replaced by the async that ldr builds from the error callback and the exception.
  /// </summary>
  [Serializable]
  internal sealed class ErrorRecoveryOption : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    public FSharpFunc<Unit, Unit> onErrF;

    [DebuggerNonUserCode]
    internal ErrorRecoveryOption(FSharpFunc<Unit, Unit> onErrF) => this.onErrF = onErrF;

    public override FSharpOption<FSharpAsync<Unit>> 
      Invoke(Exception edi) =>
    FSharpOption<FSharpAsync<Unit>>.Some(
      ldr(onErrF
         , edi
      )
    )
    ;
  }

  /// <summary>
  /// Activation that runs computation under TryWith, so exceptions thrown while it runs go to
  /// ErrorRecoveryOption.
  /// </summary>
  [Serializable]
  internal sealed class TryWithRecovery : FSharpFunc<AsyncActivation<Unit>, 
      AsyncReturn>
  {
    public FSharpFunc<Unit, Unit> onErrF;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal TryWithRecovery(FSharpFunc<Unit, Unit> onErrF
       , FSharpAsync<Unit> computation) 
    {
      this.onErrF = onErrF;
      this.computation = computation;
    }

    public override AsyncReturn Invoke(
                         AsyncActivation<Unit> ctxt
        ) => 
    AsyncPrimitives.TryWith<Unit>(
                     ctxt, 
                     computation, 
                     new ErrorRecoveryOption(
                       onErrF
                     )
    )
    ;
  }

  /// <summary>
  /// Entry closure for a request that carries an error callback.
  /// </summary>
  [Serializable]
  internal sealed class SafeRequestAsync<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public string req;
    public string QueryParams;

    public jp.JsonParser<T> parser;

    public FSharpFunc<T, Unit> OnResult;

    public FSharpFunc<Unit, Unit> onErrF;

    public bool SafeAsyncFlag;

    [DebuggerNonUserCode]
    internal SafeRequestAsync(
       string req
      ,string qP
      ,jp.JsonParser<T> parser
      ,FSharpFunc<T, Unit> onF
      ,FSharpFunc<Unit, Unit> onErrF
      ,bool fsa
    ) 
    {
      this.req = req;
      this.QueryParams = qP;
      this.parser = parser;
      this.OnResult = onF;
      this.onErrF = onErrF;
      this.SafeAsyncFlag = fsa;
    }

    public override FSharpAsync<Unit> Invoke(Unit unitVar
    )
    {
      // Delay postpones creating RequestStarter2's async until the computation runs, so exceptions
      // from resolving the requester or starting the request occur inside the TryWith below rather
      // than here.
      var body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>
        (new RequestStarter2<T>(req, QueryParams, parser, OnResult, SafeAsyncFlag));

      return AsyncPrimitives.MakeAsync<Unit>(new TryWithRecovery(onErrF, body));
    }
  }

  /// <summary>
  /// Wrapper around a string-to-string function that only forwards the call.
  /// </summary>
  [Serializable]
  internal sealed class ClosureString : FSharpFunc<string, string>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpFunc<string, string> Inner;

    [DebuggerNonUserCode]
    internal ClosureString(FSharpFunc<string, string> inner) => this.Inner = inner;

    public override string Invoke(string text) => Inner.Invoke(text);
  }

  [Serializable]
  internal sealed class ClosureLongToString : FSharpFunc<long, FSharpFunc<string, string>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpFunc<long, FSharpFunc<string, string>> Inner;

    [DebuggerNonUserCode]
    internal ClosureLongToString(FSharpFunc<long, FSharpFunc<string, string>> inner) => this.Inner = inner;

    /// <summary>
    /// Applies the first (long) argument and wraps the partial application, so a two-argument
    /// format can be supplied one argument at a time.
    /// </summary>
    public override FSharpFunc<string, string> Invoke(long value)
    {
      var next = Inner.Invoke(value);
      return new ClosureString(next);
    }
  }

  /// <summary>
  /// Behaves exactly like AsyncCompletion: it reports unit success at once.
  /// </summary>
  [Serializable]
  internal sealed class AsyncCompletionVoid : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerNonUserCode]
    internal AsyncCompletionVoid() { }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => 
      ctxt.OnSuccess((Unit)null);
  }

  /// <summary>
  /// Continuation for the timed raw-token request: on success it logs the elapsed time and hands
  /// the JSON token to convF; otherwise it calls onErrF.
  /// </summary>
  [Serializable]
  internal sealed class LogTimingHandler : FSharpFunc<cc, FSharpAsync<Unit>>
  {
    public string url;
    public FSharpFunc<JToken, Unit> convF;
    public FSharpFunc<Unit, Unit> onErrF;
    /// <summary>
    /// Started in RestRequestBody before the request is issued and not stopped here, so the value
    /// read is the time from request start until this handler runs.
    /// </summary>
    public Stopwatch Stopwatch;

    [DebuggerNonUserCode]
    internal LogTimingHandler
      (
        string url
       ,FSharpFunc<JToken, Unit> convF
       ,FSharpFunc<Unit, Unit> onErrF
       ,Stopwatch sw
      )
    {
      this.url = url;
      this.convF = convF;
      this.onErrF = onErrF;
      this.Stopwatch = sw;
    }

    public override FSharpAsync<Unit> Invoke(cc response)
    {
      // Only the Success case is treated as data; any other result goes to onErrF, and its error
      // tuple is not passed on.
      if (response is cc.Success success)
      {
        var jtoken = success.item;
        // The format takes a long and a string; for 250 elapsed milliseconds and url /items the
        // message is " <-- onReqSAF took 250 [/items]".
        var format = PrintfModule.PrintFormatToStringThen<FSharpFunc<long, FSharpFunc<string, string>>>(
                       new PrintfFormat<FSharpFunc<long, FSharpFunc<string, string>>
                                        , Unit
                                        , string, string
                                        , Tuple<long, string>>(
                           " <-- onReqSAF took %d [%s]"
                       )
                     );
        // InvokeFast applies both arguments in one call through the curried ClosureLongToString
        // wrapper.
        var ret = FSharpFunc<long, string>.InvokeFast<string>(
                    new ClosureLongToString(format), 
                    Stopwatch.ElapsedMilliseconds, 
                    this.url); 

        MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTDEBUG, ret);
        // Logging runs before convF, so the logged time excludes the conversion work.
        this.convF.Invoke(jtoken);
        return AsyncPrimitives.MakeAsync<Unit>(new AsyncCompletionVoid());
      }
      // Zero completes normally; the failure is reported only through onErrF.
      this.onErrF.Invoke((Unit)null);
      return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
    }
  }

  [Serializable]
  internal sealed class AsyncBindTimed : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpAsync<cc> computation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpFunc<cc, FSharpAsync<Unit>> binder;

    [DebuggerNonUserCode]
    internal AsyncBindTimed(FSharpAsync<cc> computation
       , FSharpFunc<cc, FSharpAsync<Unit>> binder) 
    {
      this.computation = computation;
      this.binder = binder;
    }

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => 
      AsyncPrimitives.Bind<Unit, cc>(ctxt, computation, binder);
  }

  /// <summary>
  /// Request body for the timed variant; it delivers the result as a raw JToken instead of parsing
  /// it with a JsonParser.
  /// </summary>
  [Serializable]
  internal sealed class RestRequestBody : 
    FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    public string url;
    public string QueryParams;
    public FSharpFunc<JToken, Unit> convF;
    public FSharpFunc<Unit, Unit> onErrF;

    [DebuggerNonUserCode]
    internal RestRequestBody
      (
        string url
       ,string qp
       ,FSharpFunc<JToken, Unit> convF
       ,FSharpFunc<Unit, Unit> onErrF
      )
    {
      this.url = url;
      this.QueryParams = qp;
      this.convF = convF;
      this.onErrF = onErrF;
    }

    public override FSharpAsync<Unit>
      Invoke(Unit unitVar)
    { 
      // The timer starts before the log call and the service lookup, so both are included in the
      // reported duration.
      var sw = new System.Diagnostics.Stopwatch();
      sw.Start();
      // For url /items this logs "[/items] onReqSAF--->", the counterpart of the reply line that
      // LogTimingHandler writes.
      var a = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>(
                  "[%s] onReqSAF--->"
                )
              )
              .Invoke(this.url);
      MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTDEBUG, a);

      var x0 = MELSALIN.Services.resolveByType(typeof(Services.IRestRequester));
      var x1 = (Services.IRestRequester)x0;
      // Unlike RequestStarter2, the last argument here is always Some(true).
      var x2 = x1.Request(HttpMethod.Get, this.url, this.QueryParams, false, FSharpOption<bool>.Some(true));
      // The stopwatch is passed along so the handler can read the elapsed time when the response
      // arrives.
      FSharpFunc<cc, FSharpAsync<Unit>> handler = new LogTimingHandler(url, convF, onErrF, sw);
      return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindTimed(x2, handler));
    }
  }

  /// <summary>
  /// Exception filter that catches every exception and continues with the async that lds returns
  /// for it.
  /// </summary>
  [Serializable]
  internal sealed class ErrorOptionHandler : 
    FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
  {
    [DebuggerNonUserCode]
    internal ErrorOptionHandler() { }

    public override FSharpOption<FSharpAsync<Unit>>
      Invoke(Exception edi
    ) => FSharpOption<FSharpAsync<Unit>>.Some(
           lds(edi)
    );
  }

  /// <summary>
  /// Runs computation under TryWith with ErrorOptionHandler; it is the counterpart of
  /// TryWithRecovery that takes no error callback.
  /// </summary>
  [Serializable]
  internal sealed class AsyncActivationAdapter : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
    public FSharpAsync<Unit> computation;

    [DebuggerNonUserCode]
    internal AsyncActivationAdapter(FSharpAsync<Unit> computation) => this.computation = computation;

    public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => 
      AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ErrorOptionHandler());
  }

  [Serializable]
  internal sealed partial class RestRequestInvoker : 
    FSharpFunc<Unit, FSharpAsync<Unit>>
  {
    /// <summary>
    /// Same request inputs as RestRequestBody: target path, query string, token callback and error
    /// callback.
    /// </summary>
    public string url;
    public string QueryParams;
    public FSharpFunc<JToken, Unit> convF;
    public FSharpFunc<Unit, Unit> onErrF;
  }
}
}
