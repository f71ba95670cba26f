/*
 * Builds the pieces of a REST polling loop as hand-written F# function objects. ReqAsyncClosure
 * assembles one round: a delayed PollingWorkflow wrapped in an ErrorGuardedWorkflow, then bound to
 * a delayed PollWaitStep, which sleeps and then hands over to a DeferredRequest. The same
 * FSharpRef cells are passed into every step, so a write made in one round is seen by later steps
 * and rounds. StopSignal raises a shared flag, and PollLoop3 calls ReqLoop again with that same
 * flag cell. The remaining small classes only forward calls, bind two computations, or return an
 * empty success, keeping the curried F# function shapes.
 */
using System;
using System.Net.Http;
using System.Threading;

using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

using static MELSALIN.Model.Services;
using static MELSALIN.Model.JsonParseUtil;

namespace MELSALIN.Model
{
    public static partial class RestUtil
    {
        // Waits the poll interval (when one is set) and then runs the next request step.
        internal sealed class PollWaitStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string req;
            public HttpMethod Method;
            public FSharpOption<FSharpFunc<Unit, string>> bodyFOpt;
            public FSharpOption<QueryParam> qutPollQPOpt;
            public FSharpOption<int> pollIntervalOpt;
            public bool cacheCheck;
            public ModeFlags fsaPrm;
            public IRestRequester rReq;
            public CancellationTokenSource cts;
            /// <summary>
            /// These reference cells are handed on as the same instances to every step built below,
            /// so a write through any of them is visible to all holders; the fields above are fixed
            /// when the step is built.
            /// </summary>
            public FSharpRef<QueryParam> qPrm;
            public FSharpRef<FSharpFunc<Unit, bool>> asPollF;
            public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;
            public FSharpRef<FSharpOption<string>> cacheOpt;
            public FSharpRef<bool> isFst;

            internal PollWaitStep(string req, HttpMethod method, FSharpOption<FSharpFunc<Unit, string>> bodyFOpt, FSharpOption<QueryParam> qutPollQPOpt, FSharpOption<int> pollIntervalOpt, bool cacheCheck, ModeFlags fsaPrm, IRestRequester rReq, CancellationTokenSource cts, FSharpRef<QueryParam> qPrm, FSharpRef<FSharpFunc<Unit, bool>> asPollF, FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF, FSharpRef<FSharpOption<string>> cacheOpt, FSharpRef<bool> isFst)
            {
                this.req = req;
                this.Method = method;
                this.bodyFOpt = bodyFOpt;
                this.qutPollQPOpt = qutPollQPOpt;
                this.pollIntervalOpt = pollIntervalOpt;
                this.cacheCheck = cacheCheck;
                this.fsaPrm = fsaPrm;
                this.rReq = rReq;
                this.cts = cts;
                this.qPrm = qPrm;
                this.asPollF = asPollF;
                this.onReqF = onReqF;
                this.cacheOpt = cacheOpt;
                this.isFst = isFst;
            }

            /// <summary>
            /// Returns an async instead of waiting directly; nothing sleeps until the returned
            /// computation is started.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // A null FSharpOption is F#'s None, so without a poll interval the step does
                // nothing and the chain ends here instead of waiting and continuing.
                if (pollIntervalOpt != null)
                {
                    int interval = pollIntervalOpt.Value;
                    // FSharpAsync.Sleep takes milliseconds: with Some 5000 the DeferredRequest
                    // below starts about five seconds after this step begins.
                    FSharpAsync<Unit> sleep = FSharpAsync.Sleep(interval);
                    // Every argument, including the shared cells, goes to DeferredRequest, so the
                    // next request sees the query, callback, cache and first-call state left by
                    // this round.
                    FSharpFunc<Unit, FSharpAsync<Unit>> next = new DeferredRequest(req, Method, bodyFOpt, qutPollQPOpt, pollIntervalOpt, cacheCheck, fsaPrm, rReq, cts, qPrm, asPollF, onReqF, cacheOpt, isFst);
                    return AsyncPrimitives.MakeAsync<Unit>(new SequenceStep(sleep, next));
                }
                // Zero is the empty async that completes at once with unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Adapts an already built computation to the Unit-to-async shape Bind expects; its
        /// argument is ignored and the same instance is returned on every call.
        /// </summary>
        internal sealed class ComputationThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;

            internal ComputationThunk(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 on the caller's activation context and, when it succeeds, calls part2
        /// with its unit result and continues with the async that part2 returns.
        /// </summary>
        internal sealed class BindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            internal BindActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        // One poll round: the request guarded against errors, followed by the wait step.
        internal sealed class ReqAsyncClosure : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string req;
            public HttpMethod m;
            public FSharpOption<FSharpFunc<Unit, string>> bodyFOpt;
            public FSharpOption<QueryParam> qutPollQPOpt;
            public FSharpOption<int> pollIntervalOpt;
            public bool cacheCheck;
            public ModeFlags fsaPrm;
            public IRestRequester rReq;
            public CancellationTokenSource cts;
            public FSharpRef<QueryParam> qPrm;
            public FSharpRef<FSharpFunc<Unit, bool>> asPollF;
            public FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF;
            public FSharpRef<FSharpOption<string>> cacheOpt;
            public FSharpRef<bool> isFst;

            internal ReqAsyncClosure(string req, HttpMethod m, FSharpOption<FSharpFunc<Unit, string>> bodyFOpt, FSharpOption<QueryParam> qutPollQPOpt, FSharpOption<int> pollIntervalOpt, bool cacheCheck, ModeFlags fsaPrm, IRestRequester rReq, CancellationTokenSource cts, FSharpRef<QueryParam> qPrm, FSharpRef<FSharpFunc<Unit, bool>> asPollF, FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF, FSharpRef<FSharpOption<string>> cacheOpt, FSharpRef<bool> isFst)
            {
                this.req = req;
                this.m = m;
                this.bodyFOpt = bodyFOpt;
                this.qutPollQPOpt = qutPollQPOpt;
                this.pollIntervalOpt = pollIntervalOpt;
                this.cacheCheck = cacheCheck;
                this.fsaPrm = fsaPrm;
                this.rReq = rReq;
                this.cts = cts;
                this.qPrm = qPrm;
                this.asPollF = asPollF;
                this.onReqF = onReqF;
                this.cacheOpt = cacheOpt;
                this.isFst = isFst;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay keeps PollingWorkflow from running until the round starts; the object is
                // created here but invoked later.
                FSharpAsync<Unit> request = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PollingWorkflow(req, m, bodyFOpt, qutPollQPOpt, cacheCheck, fsaPrm, rReq, cts, qPrm, asPollF, onReqF, cacheOpt, isFst));
                // The guard receives only the cts and the query, poll and callback cells, not the
                // body, cache or first-call state.
                FSharpAsync<Unit> guarded = AsyncPrimitives.MakeAsync<Unit>(new ErrorGuardedWorkflow(req, cts, qPrm, asPollF, onReqF, request));
                FSharpAsync<Unit> wait = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new PollWaitStep(req, m, bodyFOpt, qutPollQPOpt, pollIntervalOpt, cacheCheck, fsaPrm, rReq, cts, qPrm, asPollF, onReqF, cacheOpt, isFst));
                FSharpFunc<Unit, FSharpAsync<Unit>> then = new ComputationThunk(wait);
                // Binding guarded before wait fixes the order: the wait step starts only after the
                // guarded request completes successfully, and if guarded raises, wait is never
                // run.
                return AsyncPrimitives.MakeAsync<Unit>(new BindActivation(guarded, then));
            }
        }

        /// <summary>
        /// Forwards to the wrapped function from a query-parameter cell to text, unchanged.
        /// </summary>
        internal sealed class QueryParamBinder : FSharpFunc<FSharpRef<QueryParam>, string>
        {
            public FSharpFunc<FSharpRef<QueryParam>, string> Inner;

            internal QueryParamBinder(FSharpFunc<FSharpRef<QueryParam>, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(FSharpRef<QueryParam> queryParam)
            {
                return Inner.Invoke(queryParam);
            }
        }

        internal sealed class FailLogFormatter : FSharpFunc<string, FSharpFunc<FSharpRef<QueryParam>, string>>
        {
            public FSharpFunc<string, FSharpFunc<FSharpRef<QueryParam>, string>> Inner;

            internal FailLogFormatter(FSharpFunc<string, FSharpFunc<FSharpRef<QueryParam>, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<FSharpRef<QueryParam>, string> Invoke(string text)
            {
                FSharpFunc<FSharpRef<QueryParam>, string> applied = Inner.Invoke(text);
                return new QueryParamBinder(applied);
            }
        }

        /// <summary>
        /// Forwards a string to the wrapped string function and returns its result.
        /// </summary>
        internal sealed class StringClosure : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> Inner;

            internal StringClosure(FSharpFunc<string, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(string text)
            {
                return Inner.Invoke(text);
            }
        }

        /// <summary>
        /// Curried string function: applying the first string returns a new StringClosure around
        /// the partly applied inner function.
        /// </summary>
        internal sealed class StringCurried : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> Inner;

            internal StringCurried(FSharpFunc<string, FSharpFunc<string, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, string> Invoke(string text)
            {
                FSharpFunc<string, string> applied = Inner.Invoke(text);
                return new StringClosure(applied);
            }
        }

        // Disposing the handle raises the stop flag of a polling loop.
        internal sealed partial class StopSignal : IDisposable
        {
            public FSharpRef<bool> stopRef;

            void IDisposable.Dispose()
            {
                // Only sets the flag and cancels nothing, so a loop sees the stop only when it
                // next reads this cell; disposing twice just writes true again.
                stopRef.contents = true;
            }
        }

        /// <summary>
        /// Completes immediately with unit; the F# unit value is represented as null, hence
        /// OnSuccess(null).
        /// </summary>
        internal sealed class SuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal SuccessReturn()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Behaves exactly like SuccessReturn: it completes at once with no work.
        /// </summary>
        internal sealed class EmptySuccessReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal EmptySuccessReturn()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        // Runs the next round of the request loop.
        internal sealed class PollLoop3<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Each round gets its own copy of these values; only stopRef is shared with StopSignal
            /// and with the other rounds.
            /// </summary>
            public string req;
            public string QueryParam;
            public JsonParser<T> parser;
            public FSharpFunc<T, Unit> onF;
            public int wait;
            public bool fsa;
            public FSharpRef<bool> stopRef;

            internal PollLoop3(string req, string queryParam, JsonParser<T> parser, FSharpFunc<T, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef)
            {
                this.req = req;
                this.QueryParam = queryParam;
                this.parser = parser;
                this.onF = onF;
                this.wait = wait;
                this.fsa = fsa;
                this.stopRef = stopRef;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Passes the same stopRef cell on, so a stop raised during any round still reaches
                // this call; the last argument is given as null.
                return ReqLoop<T>(req, QueryParam, parser, onF, wait, fsa, stopRef, null);
            }
        }

        /// <summary>
        /// Same bind shape as BindActivation: runs computation, then continues with the async that
        /// binder returns for its unit result.
        /// </summary>
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindComputation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }
    }
}
