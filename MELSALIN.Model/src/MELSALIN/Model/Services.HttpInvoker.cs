/*
 * Builds an HTTP request and returns it as an F# async that, when run, sends it and turns the
 * response into a value through a caller-supplied processor. httpInvoker makes the message and
 * defers the work to ResolveAndSendRequest, which resolves an INetIndiMgr and wraps RequestSender
 * in a try/finally so each Inc it makes is paired with a Dec. RequestSender logs, starts
 * HttpClient.SendAsync and exposes the task through FromContinuations. SendContinuation hooks
 * SendCompletionHandler onto the task; it reports cancellation or faults to the error
 * continuation, or else starts SendRequestAsync, which runs the response processing under a
 * try-with. The other closures format quoted pairs, bind the JSON and string processors, and match
 * or read API response headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class Services
    {
        internal sealed partial class ExceptionHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// Passes the exception to ErrorHandler, then reports it as handled rather than letting
            /// TryWith rethrow it.
            /// </summary>
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                ErrorHandler.Invoke(edi);
                // Returning Some of an empty async tells AsyncPrimitives.TryWith to run that
                // instead of rethrowing, so the guarded computation ends normally with unit after
                // the error callback.
                return FSharpOption<FSharpAsync<Unit>>.Some(ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
            }
        }

        /// <summary>
        /// Async body that runs computation inside a try-with whose handler sends any exception to
        /// OnError and then completes with unit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncTryWith : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// In this chain it receives the async's error continuation, so exceptions from
            /// response processing reach the caller's awaiting async.
            /// </summary>
            public FSharpFunc<Exception, Unit> OnError;
            public FSharpAsync<Unit> computation;

            internal AsyncTryWith(FSharpFunc<Exception, Unit> onError, FSharpAsync<Unit> computation)
            {
                this.OnError = onError;
                this.computation = computation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // ctxt is the activation of the enclosing async; TryWith runs computation in it
                // and routes a raised exception through ExceptionHandler.
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ExceptionHandler(OnError));
            }
        }

        /// <summary>
        /// Deferred body started once the send task has finished without fault or cancel; it
        /// processes the response and keeps any processing exception from escaping the started
        /// computation.
        /// </summary>
        [Serializable]
        internal sealed class SendRequestAsync<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF;
            public Uri uri;
            public FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit> contF;
            public FSharpFunc<Exception, Unit> OnError;
            /// <summary>
            /// Always a completed, successful task by the time this closure runs, because
            /// SendCompletionHandler checks it first.
            /// </summary>
            public Task<HttpResponseMessage> SendTask;

            internal SendRequestAsync(
                FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF,
                Uri uri,
                FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit> contF,
                FSharpFunc<Exception, Unit> onError,
                Task<HttpResponseMessage> sendTask)
            {
                this.procF = procF;
                this.uri = uri;
                this.contF = contF;
                this.OnError = onError;
                this.SendTask = sendTask;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // ResponseProcessor does the work on the finished task; Delay keeps it from
                // running until the async is started.
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ResponseProcessor<T>(procF, uri, contF, SendTask));
                // Wrapping in AsyncTryWith sends a processing exception to OnError rather than
                // leaving it unobserved in the StartImmediate computation.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncTryWith(OnError, body));
            }
        }

        /// <summary>
        /// Callback for the SendAsync task; it sorts the finished task into timeout, fault or
        /// success and feeds the matching continuation.
        /// </summary>
        [Serializable]
        internal sealed class SendCompletionHandler<T>
        {
            public FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF;
            public Uri uri;
            public FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit> contF;
            public FSharpFunc<Exception, Unit> OnError;

            public SendCompletionHandler(
                FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF,
                Uri uri,
                FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit> contF,
                FSharpFunc<Exception, Unit> onError)
            {
                this.procF = procF;
                this.uri = uri;
                this.contF = contF;
                this.OnError = onError;
            }

            internal void Invoke(Task<HttpResponseMessage> t)
            {
                // HttpClient reports its own timeout as a cancelled task, so a cancel is turned
                // into a WebException with status Timeout before it reaches the error
                // continuation.
                if (t.IsCanceled)
                {
                    WebException wex = new WebException("Request Timeout...", WebExceptionStatus.Timeout);
                    OnError.Invoke(wex);
                    return;
                }
                // The AggregateException is passed as-is, so callers find the real cause in its
                // InnerExceptions.
                if (t.IsFaulted)
                {
                    AggregateException aEx = t.Exception;
                    OnError.Invoke(aEx);
                    return;
                }
                // On success the response handling is built as a delayed async carrying the
                // finished task.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SendRequestAsync<T>(procF, uri, contF, OnError, t));
                // StartImmediate runs it on the thread executing this task continuation, with no
                // cancellation token.
                FSharpAsync.StartImmediate(computation, null);
            }
        }

        /// <summary>
        /// Body given to FSharpAsync.FromContinuations: it receives the success and error
        /// continuations and attaches the completion handler to the send task.
        /// </summary>
        [Serializable]
        internal sealed class SendContinuation<T> : FSharpFunc<Tuple<FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>
        {
            public FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF;
            public Uri uri;
            public Task<HttpResponseMessage> sendResult;

            internal SendContinuation(
                FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF,
                Uri uri,
                Task<HttpResponseMessage> sendResult)
            {
                this.procF = procF;
                this.uri = uri;
                this.sendResult = sendResult;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>> tupledArg)
            {
                FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, T>, Unit> cont = tupledArg.Item1;
                FSharpFunc<Exception, Unit> econt = tupledArg.Item2;
                // ContinueWith fires once the task finishes in any state, so the handler alone
                // decides between success and error.
                sendResult.ContinueWith(new Action<Task<HttpResponseMessage>>(new SendCompletionHandler<T>(procF, uri, cont, econt).Invoke));
                // null is the Unit value F# expects as this function's result.
                return null;
            }
        }

        /// <summary>
        /// Deferred step that counts the request, logs it and starts the HTTP send.
        /// </summary>
        [Serializable]
        internal sealed class RequestSender<T> : FSharpFunc<Unit, FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>>>
        {
            public FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF;
            public HttpClient client;
            public Uri uri;
            public HttpRequestMessage req;
            public INetIndiMgr indiMgr;

            internal RequestSender(
                FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF,
                HttpClient client,
                Uri uri,
                HttpRequestMessage req,
                INetIndiMgr indiMgr)
            {
                this.procF = procF;
                this.client = client;
                this.uri = uri;
                this.req = req;
                this.indiMgr = indiMgr;
            }

            public override FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>> Invoke(Unit unitVar)
            {
                // Incremented before the send starts; the DecrementRequestCount set up in
                // ResolveAndSendRequest undoes it when this async ends.
                indiMgr.Inc();
                string cmd0 = string.Format("# begin req ---> {0}", uri.OriginalString);
                global::MELSALIN.Common.Log.logF.Invoke(global::MELSALIN.Common.Log.LogType.LTINFO, cmd0);
                // SendAsync starts the request at once. HttpClient refuses to send one
                // HttpRequestMessage twice, so the async from httpInvoker can be run only once.
                Task<HttpResponseMessage> sendResult = client.SendAsync(req);
                // The result arrives only when a continuation is invoked, which
                // SendCompletionHandler does when the task finishes.
                return FSharpAsync.FromContinuations<Tuple<HttpResponseMessage, HttpStatusCode, T>>(new SendContinuation<T>(procF, uri, sendResult));
            }
        }

        /// <summary>
        /// Compensation for the try/finally; it pairs with the Inc in RequestSender.
        /// </summary>
        [Serializable]
        internal sealed class DecrementRequestCount : FSharpFunc<Unit, Unit>
        {
            public INetIndiMgr indiMgr;

            internal DecrementRequestCount(INetIndiMgr indiMgr)
            {
                this.indiMgr = indiMgr;
            }

            public override Unit Invoke(Unit unitVar)
            {
                indiMgr.Dec();
                return null;
            }
        }

        /// <summary>
        /// Async body that runs computation and then compensation whether computation succeeds,
        /// fails or is cancelled.
        /// </summary>
        [Serializable]
        internal sealed class AsyncTryFinally<T> : FSharpFunc<AsyncActivation<Tuple<HttpResponseMessage, HttpStatusCode, T>>, AsyncReturn>
        {
            public FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>> computation;
            public FSharpFunc<Unit, Unit> compensation;

            internal AsyncTryFinally(FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>> computation, FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Tuple<HttpResponseMessage, HttpStatusCode, T>> ctxt)
            {
                // F# TryFinally runs compensation after the result or exception has been produced,
                // before passing it on.
                return AsyncPrimitives.TryFinally<Tuple<HttpResponseMessage, HttpStatusCode, T>>(ctxt, computation, compensation);
            }
        }

        /// <summary>
        /// First step run when the httpInvoker async starts; it ties the request counter to the
        /// lifetime of the send.
        /// </summary>
        [Serializable]
        internal sealed class ResolveAndSendRequest<T> : FSharpFunc<Unit, FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>>>
        {
            public FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF;
            public HttpClient client;
            public Uri uri;
            public HttpRequestMessage req;

            internal ResolveAndSendRequest(
                FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF,
                HttpClient client,
                Uri uri,
                HttpRequestMessage req)
            {
                this.procF = procF;
                this.client = client;
                this.uri = uri;
                this.req = req;
            }

            public override FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>> Invoke(Unit unitVar)
            {
                // Resolved anew on every run of the async, not when httpInvoker is called.
                INetIndiMgr indiMgr = (INetIndiMgr)global::MELSALIN.Services.resolveByType(typeof(INetIndiMgr));
                FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>> computation =
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<HttpResponseMessage, HttpStatusCode, T>>(new RequestSender<T>(procF, client, uri, req, indiMgr));
                FSharpFunc<Unit, Unit> compensation = new DecrementRequestCount(indiMgr);
                // Inc happens inside computation and Dec in compensation, so the count drops back
                // even when the send or processing ends in error.
                return AsyncPrimitives.MakeAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>>(new AsyncTryFinally<T>(computation, compensation));
            }
        }

        /// <summary>
        /// Builds one request message (headers in the given order, the body when there is one) and
        /// returns the send as an async; procF turns the response into the value.
        /// </summary>
        internal static FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, T>> httpInvoker<T>(
            FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, FSharpAsync<T>>>> procF,
            HttpClient client,
            IEnumerable<Tuple<string, string>> headers,
            HttpMethod m,
            Uri uri,
            FSharpOption<HttpContent> bodyOpt)
        {
            // The message is built eagerly here, before any async runs, so a header that
            // HttpRequestHeaders.Add rejects throws from httpInvoker itself.
            HttpRequestMessage req = new HttpRequestMessage(m, uri);
            foreach (Tuple<string, string> h in headers)
            {
                // Headers.Add appends, so a repeated name yields several values under that name,
                // in the order given.
                req.Headers.Add(h.Item1, h.Item2);
            }
            // OptionModule.Iterate calls the setter only for Some; None leaves the request without
            // content.
            OptionModule.Iterate<HttpContent>(new RequestContentSetter(req), bodyOpt);
            // Delay means nothing is resolved, counted or sent until the caller runs the returned
            // async.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Tuple<HttpResponseMessage, HttpStatusCode, T>>(new ResolveAndSendRequest<T>(procF, client, uri, req));
        }

        /// <summary>
        /// Seq.tryHead: None for an empty sequence, otherwise Some of the first value.
        /// </summary>
        internal static FSharpOption<string> tryFirstValue(IEnumerable<string> values)
        {
            return SeqModule.TryHead<string>(values);
        }

        /// <summary>
        /// Forwards each call to Inner unchanged.
        /// </summary>
        [Serializable]
        internal sealed class PartialStringFunc : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> Inner;

            internal PartialStringFunc(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string arg)
            {
                return Inner.Invoke(arg);
            }
        }

        /// <summary>
        /// Curried two-string function whose partial results are wrapped in PartialStringFunc.
        /// </summary>
        [Serializable]
        internal sealed class CurriedStringFunc : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;

            internal CurriedStringFunc(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, string> Invoke(string arg)
            {
                // Applying the first argument yields the inner one-argument function, which the
                // wrapper then forwards to.
                FSharpFunc<string, string> partial = Inner.Invoke(arg);
                return new PartialStringFunc(partial);
            }
        }

        /// <summary>
        /// Formats a key/value pair as two double-quoted strings joined by a comma.
        /// </summary>
        [Serializable]
        internal sealed class QuotedPairFormatter : FSharpFunc<Tuple<string, string>, string>
        {
            internal QuotedPairFormatter()
            {
            }

            public override string Invoke(Tuple<string, string> tupledArg)
            {
                string key = tupledArg.Item1;
                string value = tupledArg.Item2;
                // The format takes two %s arguments curried, so it yields a string -> string ->
                // string function.
                FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("\"%s\",\"%s\""));
                // InvokeFast applies both arguments in one call; for ("id", "42") the result is
                // "id","42" with each part wrapped in double quotes.
                return FSharpFunc<string, string>.InvokeFast<string>(new CurriedStringFunc(format), key, value);
            }
        }

        /// <summary>
        /// Fits procRespAsJT to the curried uri -&gt; response -&gt; status -&gt; async shape that
        /// httpInvoker expects as procF.
        /// </summary>
        [Serializable]
        internal sealed class ResponseToJTokenProcessor : OptimizedClosures.FSharpFunc<Uri, HttpResponseMessage, HttpStatusCode, FSharpAsync<JToken>>
        {
            internal ResponseToJTokenProcessor()
            {
            }

            public override FSharpAsync<JToken> Invoke(Uri uri, HttpResponseMessage resp, HttpStatusCode hCode)
            {
                return procRespAsJT(uri, resp, hCode);
            }
        }

        /// <summary>
        /// Binds httpInvoker to JToken processing so callers pass only client, headers, method, uri
        /// and body.
        /// </summary>
        [Serializable]
        internal sealed class JsonRequestInvoker : OptimizedClosures.FSharpFunc<HttpClient, FSharpList<Tuple<string, string>>, HttpMethod, Uri, FSharpOption<HttpContent>, FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, JToken>>>
        {
            internal JsonRequestInvoker()
            {
            }

            public override FSharpAsync<Tuple<HttpResponseMessage, HttpStatusCode, JToken>> Invoke(HttpClient client, FSharpList<Tuple<string, string>> headers, HttpMethod m, Uri uri, FSharpOption<HttpContent> bodyOpt)
            {
                // The F# list of headers is passed on as an IEnumerable and added in list order.
                return httpInvoker<JToken>(new ResponseToJTokenProcessor(), client, headers, m, uri, bodyOpt);
            }
        }

        [Serializable]
        internal sealed partial class RequestAsStringFunc : OptimizedClosures.FSharpFunc<Uri, HttpResponseMessage, HttpStatusCode, FSharpAsync<string>>
        {
            internal RequestAsStringFunc()
            {
            }

            /// <summary>
            /// Same adaptation as ResponseToJTokenProcessor, but produces the response as a string
            /// through procRespAsStr.
            /// </summary>
            public override FSharpAsync<string> Invoke(Uri uri, HttpResponseMessage resp, HttpStatusCode hCode)
            {
                return procRespAsStr(uri, resp, hCode);
            }
        }

        /// <summary>
        /// Maps a header entry to its first value, or None when the entry has no values.
        /// </summary>
        [Serializable]
        internal sealed class HeaderValueSelector : FSharpFunc<KeyValuePair<string, IEnumerable<string>>, FSharpOption<string>>
        {
            internal HeaderValueSelector()
            {
            }

            public override FSharpOption<string> Invoke(KeyValuePair<string, IEnumerable<string>> x)
            {
                return tryFirstValue(x.Value);
            }
        }

        /// <summary>
        /// Matches the X-API-NextToken header entry.
        /// </summary>
        [Serializable]
        internal sealed class NextTokenHeaderMatcher : FSharpFunc<KeyValuePair<string, IEnumerable<string>>, bool>
        {
            internal NextTokenHeaderMatcher()
            {
            }

            public override bool Invoke(KeyValuePair<string, IEnumerable<string>> x)
            {
                string key = x.Key;
                // string.Compare with ignoreCase true, so "x-api-nexttoken" also matches.
                return string.Compare("X-API-NextToken", key, true) == 0;
            }
        }

        /// <summary>
        /// Matches the X-API-ErrorMessage header entry, ignoring case.
        /// </summary>
        [Serializable]
        internal sealed class ErrMessageHeaderMatcher : FSharpFunc<KeyValuePair<string, IEnumerable<string>>, bool>
        {
            internal ErrMessageHeaderMatcher()
            {
            }

            public override bool Invoke(KeyValuePair<string, IEnumerable<string>> x)
            {
                string key = x.Key;
                return string.Compare("X-API-ErrorMessage", key, true) == 0;
            }
        }

        /// <summary>
        /// Reads a numeric error code from the first four characters of a header's first value.
        /// </summary>
        [Serializable]
        internal sealed class ApiErrCodeSelector : FSharpFunc<KeyValuePair<string, IEnumerable<string>>, FSharpOption<int>>
        {
            internal ApiErrCodeSelector()
            {
            }

            public override FSharpOption<int> Invoke(KeyValuePair<string, IEnumerable<string>> header)
            {
                // A header with no values gives None rather than an exception from First.
                if (header.Value.Any())
                {
                    string first = header.Value.First();
                    // Values shorter than four characters give None, because Substring(0, 4) would
                    // throw on them.
                    if (first.Length >= 4)
                    {
                        string codeText = first.Substring(0, 4);
                        int code;
                        // Only the first four characters count: "4041 bad input" gives Some 4041,
                        // while "ab12" fails to parse and gives None.
                        if (int.TryParse(codeText, out code))
                        {
                            return FSharpOption<int>.Some(code);
                        }
                        return FSharpOption<int>.None;
                    }
                    return FSharpOption<int>.None;
                }
                return FSharpOption<int>.None;
            }
        }

        /// <summary>
        /// Matches the X-API-Error header entry, ignoring case; ApiErrCodeSelector reads the code
        /// from such an entry.
        /// </summary>
        [Serializable]
        internal sealed class ApiErrCodeHeaderMatcher : FSharpFunc<KeyValuePair<string, IEnumerable<string>>, bool>
        {
            internal ApiErrCodeHeaderMatcher()
            {
            }

            public override bool Invoke(KeyValuePair<string, IEnumerable<string>> x)
            {
                string key = x.Key;
                return string.Compare("X-API-Error", key, true) == 0;
            }
        }

        /// <summary>
        /// Forwards each call to Inner unchanged, like PartialStringFunc.
        /// </summary>
        [Serializable]
        internal sealed class ChainedStringFunc : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> Inner;

            internal ChainedStringFunc(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string arg)
            {
                return Inner.Invoke(arg);
            }
        }
    }
}
