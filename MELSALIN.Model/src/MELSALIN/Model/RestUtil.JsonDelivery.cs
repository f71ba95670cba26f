/*
 * Builds, as closure objects, the async workflow that fetches JSON through an IRestRequester and
 * delivers the converted reply on a UI SynchronizationContext. DelayCaptureContext starts the
 * chain. It records the caller's context, moves to the UI context to read the polling flag, moves
 * back, and requests either the plain path or the path with "/p" appended. When JSON arrives,
 * DelayedDeliver switches to the UI context again, runs the converter and calls the consumer with
 * the polling flag and the parsed value. Small step classes chain one async to the next, and every
 * closure keeps its captured values in public fields, while DumpKVOwner is a separate IKVOwner
 * that reports empty maps and sends pairs given to SetKV to a logging handler.
 */
namespace MELSALIN.Model
{
  using System;
  using System.Collections.Generic;
  using System.Net.Http;
  using System.Threading;
  using static MELSALIN.Model.Services;
  using MELSALIN.Common;
    using Microsoft.FSharp.Core;
    using Newtonsoft.Json.Linq;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Collections;

    using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

    using ReqResult = MELSALIN.Common.CommonUtil.ResultCommon<Newtonsoft.Json.Linq.JToken, System.Tuple<MELSALIN.Model.Services.ReqErrType, string>>;

   public static partial class RestUtil
    {
        // Binds the raw request result to its handler.
        internal sealed class AsyncBindResult : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// The async whose outcome is either a success JToken or an error pair of ReqErrType
            /// and message; binder receives whichever one it produces.
            /// </summary>
            public FSharpAsync<ReqResult> computation;
            public FSharpFunc<ReqResult, FSharpAsync<Unit>> binder;

            internal AsyncBindResult(FSharpAsync<ReqResult> computation, FSharpFunc<ReqResult, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// AsyncPrimitives.Bind starts computation under ctxt and applies binder to its result
            /// only once it succeeds, so ctxt completes with whatever binder's async produces.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        // Sends a plain GET request and passes the outcome on to the result handler.
        internal sealed class ReqSimpleClosure : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public IRestRequester restReq;
            public string req;
            public string qParam;
            public FSharpFunc<JToken, FSharpAsync<Unit>> OnJson;

            internal ReqSimpleClosure(IRestRequester restReq, string req, string qParam, FSharpFunc<JToken, FSharpAsync<Unit>> onJson)
            {
                this.restReq = restReq;
                this.req = req;
                this.qParam = qParam;
                this.OnJson = onJson;
            }

            /// <summary>
            /// The GET async is created only when this delayed body runs, so each run of the outer
            /// workflow issues a fresh request.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The two trailing arguments are fixed to false and Some(false) for every GET made
                // here.
                FSharpAsync<ReqResult> request = restReq.Request(HttpMethod.Get, req, qParam, false, FSharpOption<bool>.Some(false));
                // ResultLogHandler is built from req, qParam and OnJson, and the request outcome
                // is passed to it.
                FSharpFunc<ReqResult, FSharpAsync<Unit>> onResult = new ResultLogHandler(req, qParam, OnJson);
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindResult(request, onResult));
            }
        }

        // Converts the reply and hands it to the consumer.
        internal sealed class JsonDeliverer<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public bool IsPolling;
            public JToken json;

            internal JsonDeliverer(FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, bool isPolling, JToken json)
            {
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.IsPolling = isPolling;
                this.json = json;
            }

            /// <summary>
            /// Runs on whatever context the previous step left it on; under SwitchToUiDeliver that
            /// is the UI context.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The converter runs before the consumer, so if it throws, OnParsed is never
                // called and the exception flows out through the async.
                T parsed = Converter.Invoke(json);
                // OnParsed is curried: it is first applied to the polling flag, then to the parsed
                // value.
                OnParsed.Invoke(IsPolling).Invoke(parsed);
                return DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Chains two unit asyncs. When computation finishes, it runs the async returned by binder.
        /// </summary>
        internal sealed class UnitBindStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal UnitBindStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        // Switches to the UI context before delivering the reply.
        internal sealed class SwitchToUiDeliver<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public SynchronizationContext uiCtx;
            public bool IsPolling;
            public JToken json;

            internal SwitchToUiDeliver(FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, SynchronizationContext uiCtx, bool isPolling, JToken json)
            {
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.uiCtx = uiCtx;
                this.IsPolling = isPolling;
                this.json = json;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Every delivery hops to uiCtx first, so Converter and OnParsed both run on the UI
                // context.
                FSharpAsync<Unit> toUi = FSharpAsync.SwitchToContext(uiCtx);
                FSharpFunc<Unit, FSharpAsync<Unit>> deliver = new JsonDeliverer<T>(Converter, OnParsed, IsPolling, json);
                return AsyncPrimitives.MakeAsync<Unit>(new UnitBindStep(toUi, deliver));
            }
        }

        /// <summary>
        /// The JSON callback handed to reqJsonEasy. It holds the converter, the consumer, the UI
        /// context and the polling flag, and receives each reply's JSON through Invoke.
        /// </summary>
        internal sealed class DelayedDeliver<T> : FSharpFunc<JToken, FSharpAsync<Unit>>
        {
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public SynchronizationContext uiCtx;
            public bool IsPolling;

            internal DelayedDeliver(FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, SynchronizationContext uiCtx, bool isPolling)
            {
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.uiCtx = uiCtx;
                this.IsPolling = isPolling;
            }

            public override FSharpAsync<Unit> Invoke(JToken json)
            {
                // Delay defers the context switch and the conversion until the returned async is
                // actually run, not when the callback is invoked with the JSON.
                return DefaultAsyncBuilder.Delay<Unit>(new SwitchToUiDeliver<T>(Converter, OnParsed, uiCtx, IsPolling, json));
            }
        }

        internal sealed class ReturnUnitAction : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal ReturnUnitAction()
            {
            }

            /// <summary>
            /// In F#, null is the runtime form of the unit value, so this completes the activation
            /// at once with unit.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Supplies the trailing unit result after the request step, giving the request workflow a
        /// plain completed unit.
        /// </summary>
        internal sealed class ReturnUnitAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal ReturnUnitAsync()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new ReturnUnitAction());
            }
        }

        /// <summary>
        /// Chains the request async with the final unit return; binder runs only after the request
        /// async completes.
        /// </summary>
        internal sealed class SequenceUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal SequenceUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        // Requests the polling endpoint ("/p") when polling, the plain one otherwise.
        internal sealed class PollSuffixRequest<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string req;
            public string qParam;
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public SynchronizationContext uiCtx;
            public IRestRequester restReq;
            /// <summary>
            /// Polling state as read from asPollingF on the UI context. It selects the path and is
            /// passed on to the consumer with each parsed value.
            /// </summary>
            public bool IsPolling;

            internal PollSuffixRequest(string req, string qParam, FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, SynchronizationContext uiCtx, IRestRequester restReq, bool isPolling)
            {
                this.req = req;
                this.qParam = qParam;
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.uiCtx = uiCtx;
                this.restReq = restReq;
                this.IsPolling = isPolling;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Example: with req "status", polling gives the path "status/p" and non-polling
                // gives "status". qParam is sent unchanged in both cases.
                string path = IsPolling ? req + "/p" : req;
                // reqJsonEasy receives DelayedDeliver as its JSON handler, so delivery happens
                // inside this request async, before the trailing unit return.
                FSharpAsync<Unit> request = reqJsonEasy(restReq, path, qParam, new DelayedDeliver<T>(Converter, OnParsed, uiCtx, IsPolling));
                FSharpFunc<Unit, FSharpAsync<Unit>> done = new ReturnUnitAsync();
                return AsyncPrimitives.MakeAsync<Unit>(new SequenceUnitStep(request, done));
            }
        }

        /// <summary>
        /// Chains the switch back to the requesting context with the request step that follows it.
        /// </summary>
        internal sealed class BindUnitStep : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindUnitStep(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        // Reads the polling flag on the UI context, then returns to the requesting context.
        internal sealed class PollingCheck<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string req;
            public string qParam;
            /// <summary>
            /// Called once per run of the workflow, so each request reflects the flag's value at
            /// that moment.
            /// </summary>
            public FSharpFunc<Unit, bool> asPollingF;
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public SynchronizationContext uiCtx;
            public IRestRequester restReq;
            /// <summary>
            /// The context that was current when the workflow started; the request is issued from
            /// it rather than from the UI context.
            /// </summary>
            public SynchronizationContext reqCtx;

            internal PollingCheck(string req, string qParam, FSharpFunc<Unit, bool> asPollingF, FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, SynchronizationContext uiCtx, IRestRequester restReq, SynchronizationContext reqCtx)
            {
                this.req = req;
                this.qParam = qParam;
                this.asPollingF = asPollingF;
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.uiCtx = uiCtx;
                this.restReq = restReq;
                this.reqCtx = reqCtx;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The previous step has already switched to uiCtx, so asPollingF is invoked on the
                // UI context.
                bool polling = asPollingF.Invoke(null);
                // Switching back to reqCtx before the request means only the flag read and the
                // final delivery run on the UI context.
                FSharpAsync<Unit> backToReq = FSharpAsync.SwitchToContext(reqCtx);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new PollSuffixRequest<T>(req, qParam, Converter, OnParsed, uiCtx, restReq, polling);
                return AsyncPrimitives.MakeAsync<Unit>(new BindUnitStep(backToReq, next));
            }
        }

        /// <summary>
        /// Chains the switch to the UI context with the polling check; binder runs once the switch
        /// has completed.
        /// </summary>
        internal sealed class BindUnitStepAlt : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindUnitStepAlt(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        // Remembers the current context and switches to the UI context.
        internal sealed class CaptureContextSwitch<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string req;
            public string qParam;
            public FSharpFunc<Unit, bool> asPollingF;
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public SynchronizationContext uiCtx;
            public IRestRequester restReq;

            internal CaptureContextSwitch(string req, string qParam, FSharpFunc<Unit, bool> asPollingF, FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, SynchronizationContext uiCtx, IRestRequester restReq)
            {
                this.req = req;
                this.qParam = qParam;
                this.asPollingF = asPollingF;
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.uiCtx = uiCtx;
                this.restReq = restReq;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Read when the workflow runs, not when the closure was built. If no context is
                // set this is null, and F#'s SwitchToContext with null continues on the thread
                // pool.
                SynchronizationContext reqCtx = SynchronizationContext.Current;
                FSharpAsync<Unit> toUi = FSharpAsync.SwitchToContext(uiCtx);
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new PollingCheck<T>(req, qParam, asPollingF, Converter, OnParsed, uiCtx, restReq, reqCtx);
                return AsyncPrimitives.MakeAsync<Unit>(new BindUnitStepAlt(toUi, next));
            }
        }

        /// <summary>
        /// Entry closure of the JSON chain. Wrapping in Delay means each run captures the current
        /// context again and reads the polling flag again, so the async can be run repeatedly.
        /// </summary>
        internal sealed class DelayCaptureContext<T> : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public string req;
            public string qParam;
            public FSharpFunc<Unit, bool> asPollingF;
            public FSharpFunc<JToken, T> Converter;
            public FSharpFunc<bool, FSharpFunc<T, Unit>> OnParsed;
            public SynchronizationContext uiCtx;
            public IRestRequester restReq;

            internal DelayCaptureContext(string req, string qParam, FSharpFunc<Unit, bool> asPollingF, FSharpFunc<JToken, T> converter, FSharpFunc<bool, FSharpFunc<T, Unit>> onParsed, SynchronizationContext uiCtx, IRestRequester restReq)
            {
                this.req = req;
                this.qParam = qParam;
                this.asPollingF = asPollingF;
                this.Converter = converter;
                this.OnParsed = onParsed;
                this.uiCtx = uiCtx;
                this.restReq = restReq;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Order of one run: capture the context, switch to UI, read the flag, switch back,
                // request, switch to UI, convert, deliver.
                return DefaultAsyncBuilder.Delay<Unit>(new CaptureContextSwitch<T>(req, qParam, asPollingF, Converter, OnParsed, uiCtx, restReq));
            }
        }

    /// <summary>
    /// An IKVOwner with no stored key-value state. Its maps are always empty and its only effect is
    /// logging the pairs passed to SetKV.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    [Serializable]
    public class DumpKVOwner : IKVOwner
    {
        /// <summary>
        /// Backing events for OnKVPairChanged (key and value pair) and OnKVPairSummaryChanged
        /// (unit). Subscriptions are added and removed through the explicit interface events below.
        /// </summary>
        internal FSharpEvent<Tuple<string, string>> _onKVPairChanged;

        internal FSharpEvent<Unit> _onKVPairSummaryChanged;

        public DumpKVOwner()
        {
            _onKVPairChanged = new FSharpEvent<Tuple<string, string>>();
            _onKVPairSummaryChanged = new FSharpEvent<Unit>();
        }

        /// <summary>
        /// A new KVMapWrapper around an empty map is created on every read, so callers never share
        /// or see stored data.
        /// </summary>
        KVMapWrapper IKVOwner.KeyValues => new KVMapWrapper { map = MapModule.Empty<string, string>() };

        FSharpMap<string, string> IKVOwner.PrevKV => MapModule.Empty<string, string>();

        FSharpMap<string, string> IKVOwner.StoredKV => MapModule.Empty<string, string>();

        void IKVOwner.SetStoredKV(string key, string value)
        {
        }

        event FSharpHandler<Tuple<string, string>> IKVOwner.OnKVPairChanged
        {
            // Handlers are attached through the event's Publish object, cast to IDelegateEvent, so
            // they follow F# event add and remove semantics.
            add { ((IDelegateEvent<FSharpHandler<Tuple<string, string>>>)_onKVPairChanged.Publish).AddHandler(value); }
            remove { ((IDelegateEvent<FSharpHandler<Tuple<string, string>>>)_onKVPairChanged.Publish).RemoveHandler(value); }
        }

        event FSharpHandler<Unit> IKVOwner.OnKVPairSummaryChanged
        {
            add { ((IDelegateEvent<FSharpHandler<Unit>>)_onKVPairSummaryChanged.Publish).AddHandler(value); }
            remove { ((IDelegateEvent<FSharpHandler<Unit>>)_onKVPairSummaryChanged.Publish).RemoveHandler(value); }
        }

        void IKVOwner.SetKV(IEnumerable<Tuple<string, string>> kvs)
        {
            // Iterates the pairs in order, passing each one to a new KeyValueLogHandler; nothing
            // is kept, so an empty sequence has no effect and later reads still return empty maps.
            SeqModule.Iterate<Tuple<string, string>>(new KeyValueLogHandler(), kvs);
        }
    }
    }
}
