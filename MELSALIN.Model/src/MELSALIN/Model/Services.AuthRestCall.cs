/*
 * Builds the asynchronous pipeline for sending an authenticated REST request and handling its JSON
 * reply, as F# function objects that the async runtime starts and chains. PrepareRequestAsync adds
 * a session header, delays a SendRequestAsync2 step, and wraps it in TryWithRetryAsync so that any
 * exception goes through RetryOnErrorHandler to Services.HandleRequestError. SendRequestAsync2
 * issues the request and binds its result to HandleNextTokenResponse. That handler answers the
 * caller's reply channel and may post a new token back to the shared mailbox. The remaining small
 * classes wrap values or functions: they complete an async with a fixed RestData, reply with a
 * stored login result, choose error text by error type, or build a JSON request body.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
namespace MELSALIN.Model
{
  public static partial class Services
  {
    internal sealed partial class AuthenticatedRestCall<TResult> : FSharpFunc<Unit, FSharpAsync<TResult>>
    {
      /// <summary>
      /// Delays the RestLoopDelay computation so that nothing runs until the returned async is
      /// started, then binds the RestData it produces to RestDataToAsync to get the TResult. Both
      /// steps share the same unAuthEvtF and mbox.
      /// </summary>
      public override FSharpAsync<TResult> Invoke(Unit unitVar)
      {
        FSharpAsync<Services.RestData> fsharpAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Services.RestData>((FSharpFunc<Unit, FSharpAsync<Services.RestData>>) new Services.RestLoopDelay(this.unAuthEvtF, this.mbox, this.Data, this.login));
        FSharpFunc<Services.RestData, FSharpAsync<TResult>> fsharpFunc = (FSharpFunc<Services.RestData, FSharpAsync<TResult>>) new Services.RestDataToAsync<TResult>(this.unAuthEvtF, this.mbox);
        return AsyncPrimitives.MakeAsync<TResult>((FSharpFunc<AsyncActivation<TResult>, AsyncReturn>) new Services.BindAsyncResult<TResult>(fsharpAsync, fsharpFunc));
      }
    }

    /// <summary>
    /// Turns a string into a JSON request body.
    /// </summary>
    [Serializable]
    internal sealed class BodyContentFactory : FSharpFunc<string, HttpContent>
    {
      internal BodyContentFactory()
      {
      }

      /// <summary>
      /// The content is UTF-8 encoded, and its Content-Type header becomes "application/json;
      /// charset=utf-8". An empty string gives an empty body that still carries that header.
      /// </summary>
      public override HttpContent Invoke(string s) => (HttpContent) new StringContent(s, System.Text.Encoding.UTF8, "application/json");
    }

    /// <summary>
    /// Runs after a request finishes. It answers the waiting caller and then passes on any
    /// follow-up token taken from the response.
    /// </summary>
    [Serializable]
    internal sealed class HandleNextTokenResponse : FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, JToken>, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpMailboxProcessor<Services.RestMsg> mbox;
      /// <summary>
      /// Session that any new token found in the response is posted against.
      /// </summary>
      public string sessionToken;
      /// <summary>
      /// Caller's channel. This handler replies on it exactly once, whatever the token outcome.
      /// </summary>
      public FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel;

      internal HandleNextTokenResponse(
        FSharpMailboxProcessor<Services.RestMsg> mbox,
        string sessionToken,
        FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel)
      {
        this.mbox = mbox;
        this.sessionToken = sessionToken;
        this.replyChannel = replyChannel;
      }

      /// <summary>
      /// Only the response message and the JToken are read. The status code in Item2 is ignored
      /// here, so every response that reaches this point is reported as Success.
      /// </summary>
      public override FSharpAsync<Unit> Invoke(Tuple<HttpResponseMessage, HttpStatusCode, JToken> result)
      {
        HttpResponseMessage item1 = result.Item1;
        JToken data = result.Item3;
        // The reply goes out before the token is looked at. The caller is released even if token
        // handling later fails or posts nothing.
        this.replyChannel.Reply(CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>.NewSuccess(data));
        FSharpOption<string> other = Services.toNextTokenOpt(item1);
        // A token beginning with "/" is only logged and dropped. For example, "/next" produces an
        // info log entry and no mailbox message, while "abc" falls through to the post below.
        if (other != null && other.Value.StartsWith("/"))
        {
          string token = other.Value;
          string msg = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("start with /.so ignore.token= %s")).Invoke(token);
          Log.logF.Invoke(Log.LogType.LTINFO, msg);
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        if (other != null)
        {
          string fromval = other.Value;
          // Queues an RMNewToken message pairing this session with the new token. The mailbox
          // handles it after this async step returns, not inline.
          this.mbox.Post(Services.RestMsg.NewRMNewToken(this.sessionToken, FSharpOption<string>.Some(fromval)));
          return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
        // No token found in the response: nothing is posted.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Chains the request computation into its response handler. The handler starts only after the
    /// request produces a result, and an exception from either part goes to the surrounding
    /// context.
    /// </summary>
    [Serializable]
    internal sealed class BindResponseAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, JToken>> computation;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, JToken>, FSharpAsync<Unit>> binder;

      internal BindResponseAsync(
        FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, JToken>> computation,
        FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, JToken>, FSharpAsync<Unit>> binder)
      {
        this.computation = computation;
        this.binder = binder;
      }

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Tuple<HttpResponseMessage, HttpStatusCode, JToken>>(ctxt, this.computation, this.binder);
    }

    /// <summary>
    /// The request step that PrepareRequestAsync delays. Because it is built only when started,
    /// errors raised while building the URI or the request reach the enclosing try/with.
    /// </summary>
    [Serializable]
    internal sealed class SendRequestAsync2 : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpMailboxProcessor<Services.RestMsg> mbox;
      public string sessionToken;
      public HttpClient httpClient;
      public HttpMethod method;
      public string route;
      public string queryParams;
      public FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel;
      public FSharpOption<HttpContent> bodyOpt;
      /// <summary>
      /// Full header list, which already includes X-SessionID.
      /// </summary>
      public FSharpList<Tuple<string, string>> headers;

      internal SendRequestAsync2(
        FSharpMailboxProcessor<Services.RestMsg> mbox,
        string sessionToken,
        HttpClient httpClient,
        HttpMethod method,
        string route,
        string queryParams,
        FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel,
        FSharpOption<HttpContent> bodyOpt,
        FSharpList<Tuple<string, string>> headers)
      {
        this.mbox = mbox;
        this.sessionToken = sessionToken;
        this.httpClient = httpClient;
        this.method = method;
        this.route = route;
        this.queryParams = queryParams;
        this.replyChannel = replyChannel;
        this.bodyOpt = bodyOpt;
        this.headers = headers;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Joins route and queryParams with Services.toUri and marks the result as a relative Uri.
        // The Uri constructor throws if that text is not a valid relative reference, and the
        // exception goes to RetryOnErrorHandler.
        FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, JToken>> request = FSharpFunc<HttpClient, FSharpList<Tuple<string, string>>>.InvokeFast<HttpMethod, Uri, FSharpOption<HttpContent>, FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, JToken>>>(Services.RequestAsJsonToken, this.httpClient, this.headers, this.method, new Uri(Services.toUri(this.route, this.queryParams), UriKind.Relative), this.bodyOpt);
        // The handler is handed the same mailbox, session and reply channel, so its reply and any
        // token post refer to this request.
        FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, JToken>, FSharpAsync<Unit>> handler = (FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, JToken>, FSharpAsync<Unit>>) new Services.HandleNextTokenResponse(this.mbox, this.sessionToken, this.replyChannel);
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>) new Services.BindResponseAsync(request, handler));
      }
    }

    /// <summary>
    /// Exception handler for the try/with. It carries only the request description (method, route,
    /// query, string body and flags), not the HttpClient or the HttpContent.
    /// </summary>
    [Serializable]
    internal sealed class RetryOnErrorHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> unAuthEvtF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpMailboxProcessor<Services.RestMsg> mbox;
      public bool isAccUser;
      public string sessionToken;
      public HttpMethod method;
      public string route;
      public string queryParams;
      /// <summary>
      /// Request body as a plain string option, kept next to the HttpContent version so that error
      /// handling can work from the raw text.
      /// </summary>
      public FSharpOption<string> bOpt;
      public bool asPoll;
      public FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel;
      public bool fromSharedASP;

      internal RetryOnErrorHandler(
        FSharpFunc<Unit, Unit> unAuthEvtF,
        FSharpMailboxProcessor<Services.RestMsg> mbox,
        bool isAccUser,
        string sessionToken,
        HttpMethod method,
        string route,
        string queryParams,
        FSharpOption<string> bOpt,
        bool asPoll,
        FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel,
        bool fromSharedASP)
      {
        this.unAuthEvtF = unAuthEvtF;
        this.mbox = mbox;
        this.isAccUser = isAccUser;
        this.sessionToken = sessionToken;
        this.method = method;
        this.route = route;
        this.queryParams = queryParams;
        this.bOpt = bOpt;
        this.asPoll = asPoll;
        this.replyChannel = replyChannel;
        this.fromSharedASP = fromSharedASP;
      }

      /// <summary>
      /// Always returns Some, so every exception is taken over by Services.HandleRequestError and
      /// none is passed through unhandled by this filter. The async that HandleRequestError returns
      /// becomes the result of the whole try/with.
      /// </summary>
      public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi) => FSharpOption<FSharpAsync<Unit>>.Some(Services.HandleRequestError(this.unAuthEvtF, this.mbox, this.isAccUser, this.sessionToken, this.method, this.route, this.queryParams, this.bOpt, this.asPoll, this.replyChannel, this.fromSharedASP, edi));
    }

    /// <summary>
    /// Runs the delayed request under a try/with whose handler is a new RetryOnErrorHandler built
    /// from the same request fields.
    /// </summary>
    [Serializable]
    internal sealed class TryWithRetryAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> unAuthEvtF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpMailboxProcessor<Services.RestMsg> mbox;
      public bool isAccUser;
      public string sessionToken;
      public HttpMethod method;
      public string route;
      public string queryParams;
      public FSharpOption<string> bOpt;
      public bool asPoll;
      public FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel;
      public bool fromSharedASP;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      internal TryWithRetryAsync(
        FSharpFunc<Unit, Unit> unAuthEvtF,
        FSharpMailboxProcessor<Services.RestMsg> mbox,
        bool isAccUser,
        string sessionToken,
        HttpMethod method,
        string route,
        string queryParams,
        FSharpOption<string> bOpt,
        bool asPoll,
        FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel,
        bool fromSharedASP,
        FSharpAsync<Unit> computation)
      {
        this.unAuthEvtF = unAuthEvtF;
        this.mbox = mbox;
        this.isAccUser = isAccUser;
        this.sessionToken = sessionToken;
        this.method = method;
        this.route = route;
        this.queryParams = queryParams;
        this.bOpt = bOpt;
        this.asPoll = asPoll;
        this.replyChannel = replyChannel;
        this.fromSharedASP = fromSharedASP;
        this.computation = computation;
      }

      /// <summary>
      /// AsyncPrimitives.TryWith catches exceptions raised while the computation runs, including
      /// ones from its delayed construction, and hands each one to the handler.
      /// </summary>
      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.TryWith<Unit>(ctxt, this.computation, (FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>) new Services.RetryOnErrorHandler(this.unAuthEvtF, this.mbox, this.isAccUser, this.sessionToken, this.method, this.route, this.queryParams, this.bOpt, this.asPoll, this.replyChannel, this.fromSharedASP));
    }

    /// <summary>
    /// Entry step for one authenticated request. It builds the headers, then the guarded request
    /// async.
    /// </summary>
    [Serializable]
    internal sealed class PrepareRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Unit> unAuthEvtF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpMailboxProcessor<Services.RestMsg> mbox;
      /// <summary>
      /// Passed to Services.commonHeaders to get the shared headers for this request.
      /// </summary>
      public FSharpOption<string> accOpt;
      public bool isAccUser;
      public string sessionToken;
      public HttpClient httpClient;
      public HttpMethod method;
      public string route;
      public string queryParams;
      public FSharpOption<string> bOpt;
      public bool asPoll;
      public FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel;
      public bool fromSharedASP;
      /// <summary>
      /// Already-encoded body, for example from BodyContentFactory. None sends no body.
      /// </summary>
      public FSharpOption<HttpContent> bodyOpt;

      internal PrepareRequestAsync(
        FSharpFunc<Unit, Unit> unAuthEvtF,
        FSharpMailboxProcessor<Services.RestMsg> mbox,
        FSharpOption<string> accOpt,
        bool isAccUser,
        string sessionToken,
        HttpClient httpClient,
        HttpMethod method,
        string route,
        string queryParams,
        FSharpOption<string> bOpt,
        bool asPoll,
        FSharpAsyncReplyChannel<CommonUtil.ResultCommon<JToken, Tuple<Services.ReqErrType, string>>> replyChannel,
        bool fromSharedASP,
        FSharpOption<HttpContent> bodyOpt)
      {
        this.unAuthEvtF = unAuthEvtF;
        this.mbox = mbox;
        this.accOpt = accOpt;
        this.isAccUser = isAccUser;
        this.sessionToken = sessionToken;
        this.httpClient = httpClient;
        this.method = method;
        this.route = route;
        this.queryParams = queryParams;
        this.bOpt = bOpt;
        this.asPoll = asPoll;
        this.replyChannel = replyChannel;
        this.fromSharedASP = fromSharedASP;
        this.bodyOpt = bodyOpt;
      }

      public override FSharpAsync<Unit> Invoke(Unit unitVar)
      {
        // Puts the X-SessionID header in front of the common headers, so the session header comes
        // first in the list that is sent.
        FSharpList<Tuple<string, string>> headers = FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("X-SessionID", this.sessionToken), Services.commonHeaders(this.accOpt));
        // Delay postpones building SendRequestAsync2's request until the async runs. That places
        // any construction exception inside the try/with set up on the next line.
        FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>((FSharpFunc<Unit, FSharpAsync<Unit>>) new Services.SendRequestAsync2(this.mbox, this.sessionToken, this.httpClient, this.method, this.route, this.queryParams, this.replyChannel, this.bodyOpt, headers));
        return AsyncPrimitives.MakeAsync<Unit>((FSharpFunc<AsyncActivation<Unit>, AsyncReturn>) new Services.TryWithRetryAsync(this.unAuthEvtF, this.mbox, this.isAccUser, this.sessionToken, this.method, this.route, this.queryParams, this.bOpt, this.asPoll, this.replyChannel, this.fromSharedASP, computation));
      }
    }

    /// <summary>
    /// Sends a login result that was fixed when this object was created to whichever reply channel
    /// it is given.
    /// </summary>
    [Serializable]
    internal sealed class ReplyChannelResponder : FSharpFunc<FSharpAsyncReplyChannel<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>> result;

      internal ReplyChannelResponder(CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>> result)
      {
        this.result = result;
      }

      public override Unit Invoke(FSharpAsyncReplyChannel<CommonUtil.ResultCommon<Services.LoginData, Tuple<Services.ReqErrType, string>>> rep)
      {
        rep.Reply(this.result);
        // F# unit is represented by null at runtime, so returning null means "no value".
        return (Unit) null;
      }
    }

    /// <summary>
    /// Forwards a string to the function chosen by ErrorMessageSelector, unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ErrorMessageMapper : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunction;

      internal ErrorMessageMapper(FSharpFunc<string, string> innerFunction)
      {
        this.innerFunction = innerFunction;
      }

      public override string Invoke(string text) => this.innerFunction.Invoke(text);
    }

    /// <summary>
    /// Curried wrapper. Given an error type it asks outerFunction for a string-to-string function
    /// and wraps the result, so error text can be chosen by error type first and then applied to a
    /// message.
    /// </summary>
    [Serializable]
    internal sealed class ErrorMessageSelector : FSharpFunc<Services.ReqErrType, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Services.ReqErrType, FSharpFunc<string, string>> outerFunction;

      internal ErrorMessageSelector(FSharpFunc<Services.ReqErrType, FSharpFunc<string, string>> outerFunction)
      {
        this.outerFunction = outerFunction;
      }

      public override FSharpFunc<string, string> Invoke(Services.ReqErrType errType)
      {
        FSharpFunc<string, string> innerFunction = this.outerFunction.Invoke(errType);
        return (FSharpFunc<string, string>) new Services.ErrorMessageMapper(innerFunction);
      }
    }

    /// <summary>
    /// An async that completes at once with the RestData stored at construction. It does no work
    /// and cannot fail.
    /// </summary>
    [Serializable]
    internal sealed class RestDataAsyncCompletion : FSharpFunc<AsyncActivation<Services.RestData>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Services.RestData value;

      internal RestDataAsyncCompletion(Services.RestData value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Services.RestData> ctxt) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Forwards a string to the inner function chosen by ErrorFormatSelector.
    /// </summary>
    [Serializable]
    internal sealed class ErrorMessageFormatter : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> innerFunction;

      internal ErrorMessageFormatter(FSharpFunc<string, string> innerFunction)
      {
        this.innerFunction = innerFunction;
      }

      public override string Invoke(string text) => this.innerFunction.Invoke(text);
    }

    /// <summary>
    /// Given an error type, gets the matching text function from outerFunction and wraps it in an
    /// ErrorMessageFormatter.
    /// </summary>
    [Serializable]
    internal sealed class ErrorFormatSelector : FSharpFunc<Services.ReqErrType, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Services.ReqErrType, FSharpFunc<string, string>> outerFunction;

      internal ErrorFormatSelector(FSharpFunc<Services.ReqErrType, FSharpFunc<string, string>> outerFunction)
      {
        this.outerFunction = outerFunction;
      }

      public override FSharpFunc<string, string> Invoke(Services.ReqErrType errType)
      {
        FSharpFunc<string, string> innerFunction = this.outerFunction.Invoke(errType);
        return (FSharpFunc<string, string>) new Services.ErrorMessageFormatter(innerFunction);
      }
    }

    /// <summary>
    /// Completes the async immediately with the stored RestData by calling OnSuccess on the given
    /// context.
    /// </summary>
    [Serializable]
    internal sealed class ReturnRestDataOnSuccess : FSharpFunc<AsyncActivation<Services.RestData>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Services.RestData value;

      internal ReturnRestDataOnSuccess(Services.RestData value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Services.RestData> ctxt) => ctxt.OnSuccess(this.value);
    }

    /// <summary>
    /// Projects a string pair to its first element, for example ("X-SessionID", "abc") gives
    /// "X-SessionID".
    /// </summary>
    [Serializable]
    internal sealed class FirstItemSelector : FSharpFunc<Tuple<string, string>, string>
    {
      internal FirstItemSelector()
      {
      }

      public override string Invoke(Tuple<string, string> pair) => pair.Item1;
    }

    /// <summary>
    /// Completes with the stored RestData straight away, without going through the scheduler.
    /// </summary>
    [Serializable]
    internal sealed class ReturnRestDataFinal : FSharpFunc<AsyncActivation<Services.RestData>, AsyncReturn>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Services.RestData value;

      internal ReturnRestDataFinal(Services.RestData value)
      {
        this.value = value;
      }

      public override AsyncReturn Invoke(AsyncActivation<Services.RestData> ctxt) => ctxt.OnSuccess(this.value);
    }
  }
}
