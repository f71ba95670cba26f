using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using static MELSALIN.Model.Services;

// Functions of RestUtil that its closures call.
namespace MELSALIN.Model
{
    public static partial class RestUtil
    {
        /// <summary>The request paths RestConfig keeps (FutureList, then OPView); KnownEndpoints is their set.</summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpList<string> ReqPathList => global::Trading.Orders.RestConfig.ViewNames;

        /// <summary>The reply text as a JSON object or array.</summary>
        internal static T ParseJson<T>(string json) where T : JToken => (T)JToken.Parse(json);

        /// <summary>The scalar properties of jo as (prefix + name, text), nested objects flattened when doFlat.</summary>
        internal static IEnumerable<Tuple<string, string>> FlattenJson(bool doFlat, string prefix, JObject jo)
            => new FlattenEnumerator(doFlat, prefix, jo, null, null, 0, null);

        /// <summary>Each object of the array with its flattened keys and the id pair idSelector builds.</summary>
        internal static IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>> jArrToKVs<T>(FSharpFunc<Tuple<int, T, JObject>, Tuple<string, string>> idSelector, T key, JArray jArray)
            => SeqModule.MapIndexed<JToken, Tuple<JObject, IEnumerable<Tuple<string, string>>>>(new ArrayItemFlattener<T>(idSelector, key), jArray);

        /// <summary>The query text of a query parameter; a deferred one is computed now.</summary>
        internal static string qpToS(QueryParam qp)
            => qp is QueryParam.DeferredParam d ? d.item.Invoke(null) : ((QueryParam.LiteralParam)qp).item;

        /// <summary>A plain GET of req; its JSON goes to onJson, a failure is logged.</summary>
        internal static FSharpAsync<Unit> reqJsonEasy(IRestRequester restReq, string req, string qParam, FSharpFunc<JToken, FSharpAsync<Unit>> onJson)
            => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReqSimpleClosure(restReq, req, qParam, onJson));

        /// <summary>Runs body every interval ms for good; a failing step is logged and the loop goes on.</summary>
        internal static FSharpAsync<T> PollLoop<T>(FSharpFunc<Unit, FSharpAsync<Unit>> body, int interval)
            => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<T>(new PollLoopClosure<T>(body, interval));

        internal static FSharpAsync<Unit> OnPollError(Exception e)
        {
            Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>
        /// One GET of req after another, each reply parsed and handed to onF, until stopRef is
        /// raised; a failed round is logged and retried after wait ms.
        /// </summary>
        internal static FSharpAsync<Unit> ReqLoop<T>(string req, string qP, JsonParseUtil.JsonParser<T> parser, FSharpFunc<T, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef, Unit unitVar)
            => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DelayedRetry<T>(req, qP, parser, onF, wait, fsa, stopRef));

        /// <summary>An exception in a ReqLoop round: logged, then the loop goes on after wait ms.</summary>
        internal static FSharpAsync<Unit> ldp<T>(string req, string qP, JsonParseUtil.JsonParser<T> parser, FSharpFunc<T, Unit> onF, int wait, bool fsa, FSharpRef<bool> stopRef, Exception e)
        {
            Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
            return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(FSharpAsync.Sleep(wait), new PollLoop3<T>(req, qP, parser, onF, wait, fsa, stopRef)));
        }

        /// <summary>An exception in a one-shot request: logged, then onErrF runs.</summary>
        internal static FSharpAsync<Unit> ldr(FSharpFunc<Unit, Unit> onErrF, Exception e)
        {
            Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
            onErrF.Invoke(null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>An exception in a timed request: logged only.</summary>
        internal static FSharpAsync<Unit> lds(Exception e)
        {
            Log.logF.Invoke(Log.LogType.LTERR, e.ToString());
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>
        /// Ends a polled request: its cancellation source is cancelled and the shared cells go back
        /// to "no more polling" and a handler that does nothing.
        /// </summary>
        internal static void ResetReqState(CancellationTokenSource cts, FSharpRef<QueryParam> qPrm, FSharpRef<FSharpFunc<Unit, bool>> asPollF, FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF, Unit unitVar)
        {
            cts.Cancel();
            asPollF.contents = new AlwaysFalsePoll();
            onReqF.contents = new NoopAsyncFactory();
        }

        /// <summary>An exception in a polled round: logged and the request state reset.</summary>
        internal static FSharpAsync<Unit> HandleReqFailure(string req, CancellationTokenSource cts, FSharpRef<QueryParam> qPrm, FSharpRef<FSharpFunc<Unit, bool>> asPollF, FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF, Exception e)
        {
            Log.logF.Invoke(Log.LogType.LTERR, req + " " + e.ToString());
            ResetReqState(cts, qPrm, asPollF, onReqF, null);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>One round of a polled request (see ReqAsyncClosure), built when it runs.</summary>
        internal static FSharpAsync<Unit> ExecuteReq(string req, HttpMethod m, FSharpOption<FSharpFunc<Unit, string>> bodyFOpt, FSharpOption<QueryParam> qutPollQPOpt, FSharpOption<int> pollIntervalOpt, bool cacheCheck, ModeFlags fsaPrm, IRestRequester rReq, CancellationTokenSource cts, FSharpRef<QueryParam> qPrm, FSharpRef<FSharpFunc<Unit, bool>> asPollF, FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>> onReqF, FSharpRef<FSharpOption<string>> cacheOpt, FSharpRef<bool> isFst, Unit unitVar)
            => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReqAsyncClosure(req, m, bodyFOpt, qutPollQPOpt, pollIntervalOpt, cacheCheck, fsaPrm, rReq, cts, qPrm, asPollF, onReqF, cacheOpt, isFst));

        /// <summary>Structural hash of a WSyncErr: case, code, message, exception.</summary>
        internal static int HashWSyncErr(IEqualityComparer comp, WSyncErr e, Unit unitVar)
        {
            Tuple<int, string, Exception> f = WSyncErrFields(e);
            int num = e.Tag;
            num = -1640531527 + (f.Item1 + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((f.Item2 == null ? 0 : f.Item2.GetHashCode()) + ((num << 6) + (num >> 2)));
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Exception>(comp, f.Item3) + ((num << 6) + (num >> 2)));
        }

        internal static bool EqualWSyncErrWithComparer(WSyncErr a, WSyncErr b, IEqualityComparer comp, Unit unitVar)
        {
            Tuple<int, string, Exception> x = WSyncErrFields(a), y = WSyncErrFields(b);
            return x.Item1 == y.Item1 && string.Equals(x.Item2, y.Item2) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Exception>(comp, x.Item3, y.Item3);
        }

        internal static bool EqualWSyncErrDefault(WSyncErr a, WSyncErr b, Unit unitVar)
            => EqualWSyncErrWithComparer(a, b, LanguagePrimitives.GenericEqualityERComparer, null);

        static Tuple<int, string, Exception> WSyncErrFields(WSyncErr e)
        {
            switch (e)
            {
                case WSyncErr.WSEConFail c: return new Tuple<int, string, Exception>(c._errCode, c._errMsg, c._ex);
                case WSyncErr.WSEStreamFail s: return new Tuple<int, string, Exception>(s._errCode, s._errMsg, s._ex);
                default: var u = (WSyncErr.WSESubFail)e; return new Tuple<int, string, Exception>(u._errCode, u._errMsg, u._ex);
            }
        }

        internal sealed partial class StopSignal
        {
            internal StopSignal(FSharpRef<bool> stopRef) { this.stopRef = stopRef; }
        }

        /// <summary>
        /// For each dotted key, the array found under it in jo, each object flattened with the id
        /// pair getID (index, key, object) builds.
        /// </summary>
        public static IEnumerable<Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>> joToKVs(FSharpFunc<int, FSharpFunc<string, FSharpFunc<JObject, Tuple<string, string>>>> getID, JObject jo, IEnumerable<string> keys)
        {
            FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>> idSelector = FSharpFunc<Tuple<int, string, JObject>, Tuple<string, string>>.FromConverter(t => FSharpFunc<int, string>.InvokeFast<JObject, Tuple<string, string>>(getID, t.Item1, t.Item2, t.Item3));
            return SeqModule.Map<string, Tuple<string, IEnumerable<Tuple<JObject, IEnumerable<Tuple<string, string>>>>>>(new DottedKeyArrayLookup(idSelector, jo), keys);
        }

        /// <summary>
        /// Starts a request of url that goes on polling every interval ms while asPollF says so
        /// (through pollPrm's endpoint when given); each reply goes to onReqF. Disposing the handle
        /// cancels it and resets its state.
        /// </summary>
        public static IDisposable startReq(HttpMethod m, string url, QueryParam prm, FSharpOption<FSharpFunc<Unit, string>> bodyFOpt, FSharpOption<QueryParam> pollPrm, FSharpFunc<Unit, bool> asPollF, FSharpOption<int> interval, FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>> onReqF, bool cacheCheck, ModeFlags flags)
        {
            var rReq = (IRestRequester)MELSALIN.Services.resolveByType(typeof(IRestRequester));
            var cts = new CancellationTokenSource();
            var qPrm = new FSharpRef<QueryParam>(prm);
            var asPollRef = new FSharpRef<FSharpFunc<Unit, bool>>(asPollF);
            var onReqRef = new FSharpRef<FSharpFunc<bool, FSharpFunc<JToken, FSharpAsync<Unit>>>>(onReqF);
            FSharpAsync<Unit> run = ExecuteReq(url, m, bodyFOpt, pollPrm, interval, cacheCheck, flags, rReq, cts, qPrm, asPollRef, onReqRef, new FSharpRef<FSharpOption<string>>(null), new FSharpRef<bool>(true), null);
            FSharpAsync.StartImmediate(run, FSharpOption<CancellationToken>.Some(cts.Token));
            return new PollState { CancelSource = cts, QueryParam = qPrm, asPollF = asPollRef, onReqF = onReqRef };
        }
    }
}
