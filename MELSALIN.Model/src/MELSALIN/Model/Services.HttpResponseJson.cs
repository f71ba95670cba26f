/*
 * Turns an HTTP response into asynchronous steps that end in a JToken, and also runs a caller's
 * processor on a response task and passes the outcome to a callback. RequestResponseLogger starts
 * the JSON chain. When the props.json setting DumpRestReqBody is "true", it reads the body as text
 * and hands it to ResponseLogger; otherwise it writes a short info line. ResponseStatusChecker
 * runs next and passes the body text to ThrowRequestError for any status outside the 2xx class.
 * ResponseJsonReader then opens the content stream and gives it to StreamTextReader inside a Using
 * block. Each Bind* class is the body given to AsyncPrimitives.MakeAsync: it runs one computation
 * and feeds its result to the next function. Each later step is wrapped in Delay, so no body read
 * starts before the step ahead of it has finished.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    public static partial class Services
    {
        /// <summary>
        /// Binder used by ResponseJsonReader: given the open content stream, it returns an async
        /// computation that produces the JToken.
        /// </summary>
        [Serializable]
        internal sealed
        class StreamJsonReader2: FSharpFunc<System.IO.Stream, FSharpAsync<Newtonsoft.Json.Linq.JToken>>
        {
            [DebuggerNonUserCode]
            internal StreamJsonReader2()
            {
            }

            /// <summary>
            /// Using ties the stream's disposal to the inner StreamTextReader computation, so the
            /// stream is disposed once that computation completes or fails; nothing is read until
            /// the returned async is run.
            /// </summary>
            public override FSharpAsync<Newtonsoft.Json.Linq.JToken> Invoke(Stream _arg3)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Using<Stream, Newtonsoft.Json.Linq.JToken>(_arg3, (FSharpFunc<System.IO.Stream, FSharpAsync<Newtonsoft.Json.Linq.JToken>>)(new StreamTextReader()));
            }
        }
        /// <summary>
        /// Body for MakeAsync that awaits the stream computation and passes the stream to binder;
        /// whatever binder's async yields becomes the JToken result.
        /// </summary>
        [Serializable]
        internal
        sealed class BindStreamToJson: FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn>
        {
            /// <summary>
            /// Async computation that yields the response content stream.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Stream> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]            
            public FSharpFunc<Stream, FSharpAsync<Newtonsoft.Json.Linq.JToken>> binder;

            [DebuggerNonUserCode]
            internal BindStreamToJson(FSharpAsync<Stream> computation, FSharpFunc<Stream, FSharpAsync<Newtonsoft.Json.Linq.JToken>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind runs computation under ctxt, so an exception or cancellation while opening the
            /// stream reaches the same continuation that would have received the JSON result.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Newtonsoft.Json.Linq.JToken> ctxt)
            {
                return AsyncPrimitives.Bind<Newtonsoft.Json.Linq.JToken, Stream>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Final step of the response chain, reached only when the status check before it completes
        /// without an exception.
        /// </summary>
        [Serializable]
        internal
        sealed class ResponseJsonReader: FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>
        {
            public HttpResponseMessage resp;

            [DebuggerNonUserCode]
            internal ResponseJsonReader(HttpResponseMessage resp)
            {
                this.resp = resp;
            }

            public override FSharpAsync<Newtonsoft.Json.Linq.JToken> Invoke(Unit unitVar)
            {
                // ReadAsStreamAsync is called as soon as Invoke runs, not when the async starts,
                // which is why ResponseStatusChecker wraps this reader in Delay.
                FSharpAsync<Stream> computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<Stream>(this.resp.Content.ReadAsStreamAsync());
                FSharpFunc<Stream, FSharpAsync<Newtonsoft.Json.Linq.JToken>> binder = (FSharpFunc<Stream, FSharpAsync<Newtonsoft.Json.Linq.JToken>>)(new StreamJsonReader2());
                FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn> builder = 
                    (FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn>)
                    (new BindStreamToJson(computation, binder));
                // The returned async is cold: running it first awaits the stream, then runs
                // StreamJsonReader2 on it.
                return AsyncPrimitives.MakeAsync<Newtonsoft.Json.Linq.JToken>(builder);
            }
        }
        /// <summary>
        /// Continuation placed after the status step: it ignores the unit result and returns the
        /// stored delayed JSON computation, so JSON reading happens only if the status step
        /// succeeded.
        /// </summary>
        [Serializable]
        internal
        sealed class ReturnJsonComputation: FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Newtonsoft.Json.Linq.JToken> computation2;

            [DebuggerNonUserCode]
            internal ReturnJsonComputation(FSharpAsync<Newtonsoft.Json.Linq.JToken> computation2)
            {
                this.computation2 = computation2;
            }

            /// <summary>
            /// Returns the same stored computation on every call; it is not rebuilt.
            /// </summary>
            public override FSharpAsync<Newtonsoft.Json.Linq.JToken> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }
        /// <summary>
        /// Sequences a unit step before a JToken step; if computation1 fails, part2 never runs and
        /// the exception goes to ctxt.
        /// </summary>
        [Serializable]
        internal
        sealed class BindUnitThenJson: FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]            
            public FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>> part2;

            [DebuggerNonUserCode]
            internal BindUnitThenJson(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Newtonsoft.Json.Linq.JToken> ctxt)
            {
                return AsyncPrimitives.Bind<Newtonsoft.Json.Linq.JToken, Unit>(ctxt, this.computation1, this.part2);
            }
        }
        /// <summary>
        /// Middle step of the chain: it gates JSON reading on the status class and then runs
        /// ResponseJsonReader.
        /// </summary>
        [Serializable]
        internal
        sealed class ResponseStatusChecker: FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>
        {
            public HttpResponseMessage resp;

            /// <summary>
            /// The decision uses this code rather than resp.StatusCode, so the two are expected to
            /// match.
            /// </summary>
            public HttpStatusCode hCode;

            [DebuggerNonUserCode]
            internal ResponseStatusChecker(HttpResponseMessage resp, HttpStatusCode hCode)
            {
                this.resp = resp;
                this.hCode = hCode;
            }

            public override FSharpAsync<Newtonsoft.Json.Linq.JToken> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation1;
                // Integer division maps the code to its class. For example, 200 and 299 both give
                // 2 and skip the error path, while 302 gives 3 and 404 gives 4, so both take it.
                // Redirects are therefore handled like errors here.
                if (2 != (int)this.hCode / 100)
                {
                    // The body text is read first so that ThrowRequestError receives it together
                    // with the response and the code.
                    FSharpAsync<string> computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<string>(this.resp.Content.ReadAsStringAsync());
                    FSharpFunc<string, FSharpAsync<Unit>> binder = (FSharpFunc<string, FSharpAsync<Unit>>)(
                        new ThrowRequestError(this.resp, this.hCode));
                    FSharpFunc<AsyncActivation<Unit>, AsyncReturn> builder = (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                        (new AsyncStringBindContinuation(computation, binder));
                    computation1 = AsyncPrimitives.MakeAsync<Unit>(builder);
                }
                else
                {
                    // Zero completes at once with unit, so a 2xx response goes straight on to JSON
                    // reading.
                    computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delay keeps ResponseJsonReader.Invoke, and with it the ReadAsStreamAsync call,
                // from running until computation1 has finished.
                FSharpAsync<Newtonsoft.Json.Linq.JToken> delayed = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Newtonsoft.Json.Linq.JToken>(
                    (FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>)(
                    new ResponseJsonReader(this.resp)));
                FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>> part2 = (FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>)(
                    new ReturnJsonComputation(delayed));
                FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn> builderForJson = (FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn>)(
                    new BindUnitThenJson(computation1, part2));
                // If computation1 throws, ResponseJsonReader is never created or run.
                return AsyncPrimitives.MakeAsync<Newtonsoft.Json.Linq.JToken>(builderForJson);
            }
        }
        /// <summary>
        /// Same role as ReturnJsonComputation, one level up: it returns the delayed
        /// status-check-and-read computation after the logging step.
        /// </summary>
        [Serializable]
        internal
        sealed class DeferredJsonComputation: FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Newtonsoft.Json.Linq.JToken> computation2;

            [DebuggerNonUserCode]
            internal DeferredJsonComputation(FSharpAsync<Newtonsoft.Json.Linq.JToken> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Newtonsoft.Json.Linq.JToken> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }
        /// <summary>
        /// Runs the logging step and then the status-check chain, with the JToken result flowing
        /// straight to ctxt.
        /// </summary>
        [Serializable]
        internal
        sealed class BindStatusCheckThenJson: FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]            
            public FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>> part2;

            [DebuggerNonUserCode]
            internal BindStatusCheckThenJson(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Newtonsoft.Json.Linq.JToken> ctxt)
            {
                return AsyncPrimitives.Bind<Newtonsoft.Json.Linq.JToken, Unit>(ctxt, this.computation1, this.part2);
            }
        }
        /// <summary>
        /// Entry step of the JSON chain; uri is used only in log output, and resp and hCode are
        /// passed on to ResponseStatusChecker.
        /// </summary>
        [Serializable]
        internal
        sealed class RequestResponseLogger: FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>
        {
            public Uri uri;

            public HttpResponseMessage resp;

            public HttpStatusCode hCode;

            [DebuggerNonUserCode]
            internal RequestResponseLogger(Uri uri, HttpResponseMessage resp, HttpStatusCode hCode)
            {
                this.uri = uri;
                this.resp = resp;
                this.hCode = hCode;
            }

            public override FSharpAsync<Newtonsoft.Json.Linq.JToken> Invoke(Unit unitVar)
            {
                FSharpAsync<Unit> computation2;
                // string.Equals is ordinal and case-sensitive, so only exactly "true" turns on the
                // dump; "True", any other value or null selects the short log line.
                if (string.Equals("true", Environment.toPropVal2.Invoke(new Tuple<string, string>("props.json", "DumpRestReqBody"))))
                {
                    // In dump mode the body is read as text and handed, with uri and hCode, to
                    // ResponseLogger through AsyncBindContinuation; the short info line below is
                    // not written in this branch.
                    FSharpAsync<string> computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<string>(this.resp.Content.ReadAsStringAsync());
                    FSharpFunc<string, FSharpAsync<Unit>> binder = (FSharpFunc<string, FSharpAsync<Unit>>)(
                        new ResponseLogger(this.uri, this.hCode));
                    FSharpFunc<AsyncActivation<Unit>, AsyncReturn> builder = 
                        (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)
                        (new AsyncBindContinuation(computation, binder));
                    computation2 = AsyncPrimitives.MakeAsync<Unit>(builder);
                }
                else
                {
                    // Builds a curried formatter for " <-- %s # hCode=%A": %s receives the string
                    // argument and %A the status code.
                    FSharpFunc<string, FSharpFunc<HttpStatusCode, string>> ksprintf = PrintfModule.PrintFormatToStringThen<FSharpFunc<
                        string, FSharpFunc<HttpStatusCode, string>>>(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<HttpStatusCode, string>>, Unit, string, string, Tuple<string, HttpStatusCode>>(" <-- %s # hCode=%A"));
                    // OriginalString keeps the URI text as it was given when the Uri was built,
                    // rather than its normalized form.
                    string s = FSharpFunc<string, HttpStatusCode>.InvokeFast<string>(
                        (FSharpFunc<string, FSharpFunc<HttpStatusCode, string>>)(new CurriedStatusMessage(ksprintf)), this.uri.OriginalString, this.hCode);
                    // The info line is written while Invoke itself runs, before the returned async
                    // is started.
                    Log.logF.Invoke(Log.LogType.LTINFO, s);
                    computation2 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delay makes ResponseStatusChecker run, including its possible ReadAsStringAsync
                // call, only after the logging step completes.
                FSharpAsync<Newtonsoft.Json.Linq.JToken> delayed = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Newtonsoft.Json.Linq.JToken>(
                    (FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>)(
                    new ResponseStatusChecker(this.resp, this.hCode)));
                FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>> part2 = 
                    (FSharpFunc<Unit, FSharpAsync<Newtonsoft.Json.Linq.JToken>>)(
                    new DeferredJsonComputation(delayed));
                 FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn> builderForJson = 
                    (FSharpFunc<AsyncActivation<Newtonsoft.Json.Linq.JToken>, AsyncReturn>)(
                    new BindStatusCheckThenJson(computation2, part2));
                 // The resulting order is logging step, then status check, then stream read and
                 // JSON.
                 return AsyncPrimitives.MakeAsync<Newtonsoft.Json.Linq.JToken>(builderForJson);
            }
        }
        /// <summary>
        /// Completes at once with an empty string without touching the response content; used by
        /// RedirectAwareBodyReader for 302.
        /// </summary>
        [Serializable]
        internal
        sealed class EmptyStringResult: FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal EmptyStringResult()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return ctxt.OnSuccess("");
            }
        }
        /// <summary>
        /// Completes at once with the stored string; nothing is awaited.
        /// </summary>
        [Serializable]
        internal
        sealed class ConstantStringResult: FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string _arg1;

            [DebuggerNonUserCode]
            internal ConstantStringResult(string _arg1)
            {
                this._arg1 = _arg1;
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return ctxt.OnSuccess(this._arg1);
            }
        }
        /// <summary>
        /// Lifts an already-read body string back into an async computation so it can act as the
        /// binder in BindStringAsync.
        /// </summary>
        [Serializable]
        internal
        sealed class WrapStringAsync: FSharpFunc<string, FSharpAsync<string>>
        {
            [DebuggerNonUserCode]
            internal WrapStringAsync()
            {
            }

            public override FSharpAsync<string> Invoke(string _arg1)
            {
                 FSharpFunc<AsyncActivation<string>, AsyncReturn> builder = (FSharpFunc<AsyncActivation<string>, AsyncReturn>)(
                     new ConstantStringResult(_arg1));
                 return AsyncPrimitives.MakeAsync<string>(builder);
            }
        }
        /// <summary>
        /// Awaits the body text, then continues with binder's async under the same ctxt.
        /// </summary>
        [Serializable]
        internal
        sealed class BindStringAsync: FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<string> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]            
            public FSharpFunc<string, FSharpAsync<string>> binder;

            [DebuggerNonUserCode]
            internal BindStringAsync(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<string>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return AsyncPrimitives.Bind<string, string>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Reads a response body as text, with a special case for 302.
        /// </summary>
        [Serializable]
        internal
        sealed class RedirectAwareBodyReader: FSharpFunc<Unit, FSharpAsync<string>>
        {
            public HttpResponseMessage resp;

            public HttpStatusCode hCode;

            [DebuggerNonUserCode]
            internal RedirectAwareBodyReader(HttpResponseMessage resp, HttpStatusCode hCode)
            {
                this.resp = resp;
                this.hCode = hCode;
            }

            public override FSharpAsync<string> Invoke(Unit unitVar)
            {
                // Only exactly 302 is special-cased; 301 or 307 still read the body below.
                if ((int)this.hCode == 302)
                {
                    FSharpFunc<AsyncActivation<string>, AsyncReturn> emptyBuilder = (FSharpFunc<AsyncActivation<string>, AsyncReturn>)(
                        new EmptyStringResult());
                    // The content is never read for a 302.
                    return AsyncPrimitives.MakeAsync<string>(emptyBuilder);
                }
                // Every other code, error codes included, reads the whole body as text and returns
                // it unchanged.
                FSharpAsync<string> computation = Microsoft.FSharp.Control.FSharpAsync.AwaitTask<string>(this.resp.Content.ReadAsStringAsync());
                FSharpFunc<string, FSharpAsync<string>> binder = (FSharpFunc<string, FSharpAsync<string>>)(
                    new WrapStringAsync());
                FSharpFunc<AsyncActivation<string>, AsyncReturn> builder = (FSharpFunc<AsyncActivation<string>, AsyncReturn>)(
                    new BindStringAsync(computation, binder));
                return AsyncPrimitives.MakeAsync<string>(builder);
            }
        }
        /// <summary>
        /// Side-effect closure that assigns the given content to req, replacing any content already
        /// set.
        /// </summary>
        [Serializable]
        internal
        sealed class RequestContentSetter: FSharpFunc<HttpContent, Unit>
        {
            public HttpRequestMessage req;

            [DebuggerNonUserCode]
            internal RequestContentSetter(HttpRequestMessage req)
            {
                this.req = req;
            }

            public override Unit Invoke(HttpContent c)
            {
                this.req.Content = c;
                // null is the runtime representation of F# unit.
                return null;
            }
        }
        /// <summary>
        /// Binder used by ResponseProcessor: it receives the processor's result and reports it
        /// together with the response and code.
        /// </summary>
        [Serializable]
        internal
        sealed class ContinuationInvoker<a>: FSharpFunc<a, FSharpAsync<Unit>>
        {
            public FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, a>, Unit> contF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HttpResponseMessage Response;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public HttpStatusCode StatusCode;

            [DebuggerNonUserCode]
            internal ContinuationInvoker(FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, a>, Unit> contF, HttpResponseMessage response, HttpStatusCode statusCode)
            {
                this.contF = contF;
                this.Response = response;
                this.StatusCode = statusCode;
            }

            public override FSharpAsync<Unit> Invoke(a _arg1)
            {
                // contF runs synchronously inside the async continuation, so an exception it
                // throws propagates through the async to the caller's handler.
                this.contF.Invoke(new Tuple<HttpResponseMessage, HttpStatusCode, a>(this.Response, this.StatusCode, _arg1));
                // Zero ends the computation with unit once the callback has returned.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Runs a computation of any result type and continues with a unit-returning binder, so the
        /// whole async yields unit.
        /// </summary>
        [Serializable]
        internal
        sealed class BindAsyncUnit<a>: FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<a> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]            
            public FSharpFunc<a, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindAsyncUnit(FSharpAsync<a> computation, FSharpFunc<a, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, a>(ctxt, this.computation, this.binder);
            }
        }
        /// <summary>
        /// Connects a pending response task to a caller-supplied processor and a completion
        /// callback.
        /// </summary>
        [Serializable]
        internal
        sealed class ResponseProcessor<a>: FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<Uri, FSharpFunc<HttpResponseMessage,
                FSharpFunc<HttpStatusCode, FSharpAsync<a>>>> procF;

            public Uri uri;

            public FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, a>, Unit> contF;

            /// <summary>
            /// Must complete before Invoke can proceed, because Invoke reads Result.
            /// </summary>
            public Task<HttpResponseMessage> ResponseTask;

            [DebuggerNonUserCode]
            internal ResponseProcessor(FSharpFunc<Uri, FSharpFunc<HttpResponseMessage, FSharpFunc<HttpStatusCode, 
                FSharpAsync<a>>>> procF, Uri uri, FSharpFunc<Tuple<HttpResponseMessage, HttpStatusCode, a>, Unit> contF, Task<HttpResponseMessage> responseTask)
            {
                this.procF = procF;
                this.uri = uri;
                this.contF = contF;
                this.ResponseTask = responseTask;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Result blocks the thread running this async until the task completes, and a
                // faulted task rethrows here wrapped in AggregateException. The second Result read
                // returns the same already-completed response.
                HttpResponseMessage r = this.ResponseTask.Result;
                HttpStatusCode c = this.ResponseTask.Result.StatusCode;
                // procF is curried over uri, response and code; InvokeFast supplies all three at
                // once and yields the processor's async result.
                FSharpAsync<a> computation = FSharpFunc<Uri, HttpResponseMessage>.InvokeFast<HttpStatusCode, FSharpAsync<a>>(this.procF, this.uri, r, c);
                FSharpFunc<a, FSharpAsync<Unit>> binder = (FSharpFunc<a, FSharpAsync<Unit>>)(
                    new ContinuationInvoker<a>(this.contF, r, c));
                 FSharpFunc<AsyncActivation<Unit>, AsyncReturn> builder = (FSharpFunc<AsyncActivation<Unit>, AsyncReturn>)(
                    new BindAsyncUnit<a>(computation, binder));
                // Cold async: the processor's computation runs first, then ContinuationInvoker
                // passes its value to contF.
                return AsyncPrimitives.MakeAsync<Unit>(builder);
            }
        }
        [Serializable]
        internal
        sealed partial class ExceptionHandler: FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            /// <summary>
            /// Caller-supplied callback for exceptions, stored when the handler is created.
            /// </summary>
            public FSharpFunc<Exception, Unit> ErrorHandler;

            [DebuggerNonUserCode]
            internal ExceptionHandler(FSharpFunc<Exception, Unit> errorHandler)
            {
                this.ErrorHandler = errorHandler;
            }
        }
    }
}
