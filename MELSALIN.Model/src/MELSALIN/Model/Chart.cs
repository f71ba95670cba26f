/*
 * Feeds chart bars from a polling REST request into a chart. ChartSet owns the chart wrapper, its
 * controller and a BridgeProvider. createReqSet makes a DataHandlerBridge under a fresh guid key,
 * registers it with the provider and builds a ChDataRequester that polls the "Chart" endpoint. For
 * each reply, the requester raises RecvEvt. On the first reply it also parses the symbol, fetches
 * sessions and installs a data node through SetDataNodeAction. It then parses the bars on a
 * background step and posts them to the bridge. The bridge queues batches on its actor until the
 * chart registers a handler through the provider, matched by key; the first non-empty batch goes
 * to OnInitial and later ones to append or update. TLineMode and ChartSetPrm are value types with
 * structural equality and ordering, and the small function classes chain these steps together.
 */
namespace MELSALIN.Model
{
    using System;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using ChDatum = Trading.SeriesData.ChDatum;
    using IDataHandler = Trading.SeriesData.IDataHandler<Trading.SeriesData.ChDatum>;
    using DataType = Trading.Chart.BaseTypes.DataType;
    using CalcNode = Trading.Chart.BaseTypes.CalcNode;
    using Session = Trading.Chart.BaseTypes.Session;
    using SymbolInfo = Trading.Chart.BaseTypes.SymbolInfo;
    using SymbolDataNode = Trading.Chart.BaseTypes.SymbolDataNode;
    using TypedSeriesPair = Trading.Chart.ProcessorBase.TypedSeriesPair;
    using ChartWrap = Trading.Chart.Proto.ChartWrap;
    using ChartController = Trading.Chart.Proto.Controller.ChartController;
    using TouchMgr = Trading.Chart.Proto.Controller.TouchMgr;
    using ReadVHandler = Trading.Chart.Proto.Util.ReadVHandler;
    using HttpMethod = System.Net.Http.HttpMethod;
    using JToken = Newtonsoft.Json.Linq.JToken;
    using CommonUtil = MELSALIN.Common.CommonUtil;
    using ActorUtil = MELSALIN.Common.ActorUtil;
    using Log = MELSALIN.Common.Log;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Chart
    {
        /// <summary>
        /// Logs the full exception text, then waits for the user's choice in the shared error or
        /// retry prompt. The result of that choice is ignored.
        /// </summary>
        internal static FSharpAsync<Unit> LogErrorAsync(Exception ex)
        {
            // ToString is used rather than Message, so the log line keeps the exception type, the
            // stack trace and any inner exceptions, which a bare message would lose.
            string text = ex.ToString();
            Log.logF.Invoke(Log.LogType.LTERR, text);
            // The log line is written as soon as LogErrorAsync is called. The prompt appears only
            // when the returned async is started. ErrorToRetryHandler hands this async to TryWith,
            // which starts it in place of the failed step, so the outer computation finishes
            // normally once the prompt is answered.
            FSharpFunc<Unit, FSharpAsync<Unit>> binder = new UnitAsyncFactory();
            return AsyncPrimitives.MakeAsync<Unit>(new ShowErrRetryBinder(binder));
        }

        /// <summary>
        /// Delay defers all work, so calling this has no effect by itself. When the async runs,
        /// HandleDataStepAsync parses the "Chart" member of jObj and posts the bars to this
        /// requester's bridge. The unit argument plays no part in the result.
        /// </summary>
        internal static FSharpAsync<Unit> HandleDataAsync(ChDataRequester @this, JToken jObj, Unit unitVar0)
        {
            ChDataRequester req = @this;
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new HandleDataStepAsync(jObj, req));
        }

        /// <summary>
        /// Returns a function from indicator key to unit. It adds that indicator to the chart,
        /// using the parameters saved for the set's data type at call time, and publishes the new
        /// calc node in cnOptSub. setDataNodeToController passes it to OptionModule.Iterate, so a
        /// None key adds nothing.
        /// </summary>
        internal static FSharpFunc<string, Unit> CreateAddCNodeHandler(ChartSet @this, Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms, CommonUtil.Subject<FSharpOption<CalcNode>> cnOptSub)
        {
            ChartSet chartSet = @this;
            return new AddCNodeForKey(savedPrms, cnOptSub, chartSet);
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class DataHandlerBridge
        {
            /// <summary>
            /// Queue shared by RegistCh and ProcData. Both post request objects here, and regCh,
            /// procData and the dispatch they start run when the actor takes those requests.
            /// </summary>
            internal ActorUtil.ActorWrap2 _actor;
            /// <summary>
            /// Time of the latest accepted bar. It starts at DateTime.MinValue, is set from the
            /// last valid bar by doOnInitial, and is then carried through each batch by
            /// doOnAppendOrUpd.
            /// </summary>
            internal DateTime _lastDt;
            /// <summary>
            /// Batches waiting for a handler, newest first, because procData conses onto the front.
            /// It is emptied after each dispatch in doOnXXXIfPossible.
            /// </summary>
            internal FSharpList<ChDatum[]> _dataList;
            /// <summary>
            /// The registered chart handler. It is None (null) until regCh runs, and while it is
            /// None every batch stays queued. A later regCh replaces it.
            /// </summary>
            internal FSharpOption<IDataHandler> _hOpt;
            /// <summary>
            /// Stays false until a non-empty batch has gone to OnInitial. DispatchDataHandler reads
            /// it for each batch to choose between doOnInitial and doOnAppendOrUpd.
            /// </summary>
            internal bool _didOnInitial;
            public DataHandlerBridge()
            {
                _actor = new ActorUtil.ActorWrap2(null, null);
                _lastDt = DateTime.MinValue;
                _dataList = FSharpList<ChDatum[]>.Empty;
                _hOpt = null;
                _didOnInitial = false;
            }
            /// <summary>
            /// Posted to the actor so that registration and data processing run one at a time on
            /// the same queue and never race on _dataList or _lastDt.
            /// </summary>
            public void RegistCh(IDataHandler h)
            {
                _actor.PostReq(new RegistChRequest(this, h));
            }
            /// <summary>
            /// Also posted to the actor. Data may arrive before or after RegistCh, and ordering is
            /// kept by the queue.
            /// </summary>
            public void ProcData(ChDatum[] data)
            {
                _actor.PostReq(new ProcDataRequest(this, data));
            }

            /// <summary>
            /// Replaces any earlier handler and delivers whatever is already queued. A second
            /// registration does not reset _didOnInitial, so a handler registered after the initial
            /// load receives only appends and updates, never OnInitial.
            /// </summary>
            internal void regCh(IDataHandler h)
            {
                _hOpt = FSharpOption<IDataHandler>.Some(h);
                doOnXXXIfPossible();
            }
            /// <summary>
            /// Adds one batch and tries to deliver it at once. Without a handler the call only
            /// grows the queue.
            /// </summary>
            internal void procData(ChDatum[] data)
            {
                // Queued newest first; doOnXXXIfPossible reverses the queue.
                _dataList = FSharpList<ChDatum[]>.Cons(data, _dataList);
                doOnXXXIfPossible();
            }
            /// <summary>
            /// Handles the first load for a handler. It calls h.OnInitial with the ordered bars and
            /// fixes the base time for later batches. In this code it is reached only from
            /// DispatchDataHandler while _didOnInitial is false.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal void doOnInitial(IDataHandler h, ChDatum[] data)
            {
                // An empty first batch is ignored and _didOnInitial stays false, so the next
                // non-empty batch is still treated as the initial load.
                if (data.Length > 0)
                {
                    Log.logF.Invoke(Log.LogType.LTDEBUG, "--- h.onInitial");
                    // Split the batch into bars in strictly increasing time order and the indexed
                    // bars that break that order. Example: times 1, 3, 2, 4 give valids 1, 3, 4
                    // and invalids (2, time 2).
                    Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>> tuple = ArrayModule.Fold<Tuple<int, ChDatum>, Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>>(
                        new PartitionFolderStep(),
                        new Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>(FSharpList<ChDatum>.Empty, FSharpList<Tuple<int, ChDatum>>.Empty),
                        ArrayModule.MapIndexed<ChDatum, Tuple<int, ChDatum>>(new IndexedPairMapper(), data));
                    // Both lists come out of the fold newest first. Item1 holds the accepted bars
                    // and Item2 the rejected (index, bar) pairs, and both are reversed before use.
                    FSharpList<Tuple<int, ChDatum>> invalids = tuple.Item2;
                    FSharpList<ChDatum> valids = tuple.Item1;
                    if (invalids.Length > 0)
                    {
                        // Out-of-order bars are only logged. OnInitial still receives the accepted
                        // bars, so the chart loads without the rejected ones rather than failing.
                        Log.logF.Invoke(Log.LogType.LTERR, "###data's order is invalid");
                        // Reversed so the log lists the rejected bars in arrival order, as
                        // "index,time".
                        ListModule.Iterate<Tuple<int, ChDatum>>(new LogInvalidOrderItem(), ListModule.Reverse(invalids));
                    }

                    // The valids are never empty here, because the first bar is always accepted,
                    // so taking the last element below cannot fail.
                    ChDatum[] narg = ArrayModule.OfList(ListModule.Reverse(valids));

                    // Example: times 1, 3, 2, 4 build valids as [4; 3; 1], which reversed gives
                    // [1; 3; 4]. OnInitial therefore gets the bars in arrival order, and that
                    // order is also strictly increasing in time.
                    h.OnInitial(narg);
                    // The last valid bar is the latest one, which sets the base time that later
                    // append and update decisions compare against.
                    this._lastDt = narg[narg.Length - 1].RealTime;
                    // Only set after OnInitial, so a throwing handler leaves the bridge in its
                    // initial-load state.
                    this._didOnInitial = true;
                }
            }
            /// <summary>
            /// Called for every batch after the initial load. An empty batch leaves _lastDt
            /// unchanged, because the fold then just returns its seed, _lastDt.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal void doOnAppendOrUpd(IDataHandler h, ChDatum[] data)
            {
                // Fold over the batch, carrying the last time seen. A bar newer than it is
                // appended, a bar equal to it updates the current bar, and an older bar is dropped
                // silently. Example: with the last time at 10:05, bars 10:05, 10:06 and 10:04 give
                // OnUpdate, then OnAppend, and 10:04 is skipped, leaving 10:06.
                this._lastDt = ArrayModule.Fold<ChDatum, DateTime>(new LastDtUpdater(h), this._lastDt, data);
            }
            /// <summary>
            /// Delivers all queued batches once a handler is present. Batches that arrive before
            /// RegistCh stay in _dataList until a handler is registered.
            /// </summary>
            internal void doOnXXXIfPossible()
            {
                // Example: batches A and then B arrive before registration, so _dataList is [B;
                // A]. After regCh they are dispatched as A, B. A goes to OnInitial if it is
                // non-empty, and B goes to the append or update fold.
                FSharpOption<IDataHandler> hOpt = this._hOpt;
                FSharpList<ChDatum[]> dataList = this._dataList;
                if (hOpt != null)
                {
                    FSharpOption<IDataHandler> optionVal = hOpt;
                    // A non-null TailOrNull means the list is non-empty. An empty queue is left
                    // alone.
                    if (dataList.TailOrNull != null)
                    {
                        FSharpList<ChDatum[]> list = dataList;
                        FSharpList<ChDatum[]> tail = list.TailOrNull;
                        ChDatum[] head = list.HeadOrDefault;
                        // The handler is taken once, so every batch in this dispatch goes to the
                        // same handler, even if it is the one that completes the initial load.
                        IDataHandler h = optionVal.Value;

                        // _dataList is built newest first, so it is reversed here to hand the
                        // batches over in arrival order. The first batch goes to OnInitial and the
                        // rest go to append or update.
                        ListModule.Iterate<ChDatum[]>(new DispatchDataHandler(this, h), ListModule.Reverse(this._dataList));

                        // Cleared only after dispatch. Since the bridge's actor serialises calls,
                        // nothing can be queued during the iteration.
                        this._dataList = FSharpList<ChDatum[]>.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Request object posted to the bridge's actor. Invoking it runs regCh with the captured
        /// handler. Returning null is how F# unit is represented.
        /// </summary>
        [Serializable]
        internal sealed class RegistChRequest : FSharpFunc<Unit, Unit>
        {
            public DataHandlerBridge Owner;
            public IDataHandler h;
            internal RegistChRequest(DataHandlerBridge owner, IDataHandler h)
            {
                this.Owner = owner;
                this.h = h;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                Owner.regCh(h);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ProcDataRequest : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// Captures the bridge and one batch, so that procData runs when the actor takes this
            /// request rather than inside the caller's ProcData call.
            /// </summary>
            public DataHandlerBridge @this;
            public ChDatum[] data;
            [DebuggerNonUserCode]
            internal ProcDataRequest(DataHandlerBridge @this, ChDatum[] data)
            {
                this.@this = @this; this.data = data;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.procData(data);
                return null;
            }
        }

        /// <summary>
        /// Second stage of the curried fold step. It holds the accumulator lists that
        /// PartitionFolderStep captured and is applied to one (index, bar) pair to produce the next
        /// accumulator.
        /// </summary>
        [Serializable]
        internal sealed class OrderPartitioner : FSharpFunc<Tuple<int, ChDatum>, Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>>
        {
            public FSharpList<ChDatum> valids;
            public FSharpList<Tuple<int, ChDatum>> invalids;
            internal OrderPartitioner(FSharpList<ChDatum> valids, FSharpList<Tuple<int, ChDatum>> invalids)
            {
                this.valids = valids;
                this.invalids = invalids;
            }
            /// <summary>
            /// One fold step. It accepts a bar only if it is strictly later than the last accepted
            /// bar and records the rest with their original index. Both lists are built by Cons, so
            /// they come out newest first and the caller reverses them.
            /// </summary>
            public override Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>> Invoke(Tuple<int, ChDatum> tupledArg)
            {
                int i = tupledArg.Item1;
                ChDatum v = tupledArg.Item2;
                // For an F# list, TailOrNull is non-null exactly when the list has at least one
                // element. So this branch runs for every bar after the first accepted one.
                if (valids.TailOrNull != null)
                {
                    // Only the most recent accepted bar is compared, so a bar must be later than
                    // the latest valid time, not merely later than its neighbour. Example: 1, 5,
                    // 3, 4 gives valids 1, 5 and invalids (2, 3) and (3, 4).
                    ChDatum head = valids.HeadOrDefault;
                    // Equal timestamps count as out of order here, unlike in LastDtUpdater, so the
                    // initial load never holds two bars with the same time.
                    if (LanguagePrimitives.HashCompare.GenericGreaterOrEqualIntrinsic<DateTime>(head.RealTime, v.RealTime))
                    {
                        // The rejected bar is stored with its original index for the log. valids
                        // is passed on unchanged, so the next bar is again compared with the same
                        // latest accepted time.
                        return new Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>(valids, FSharpList<Tuple<int, ChDatum>>.Cons(new Tuple<int, ChDatum>(i, v), invalids));
                    }
                    else
                    {
                        return new Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>(FSharpList<ChDatum>.Cons(v, valids), invalids);
                    }
                }
                else
                {
                    // The first bar always seeds the valid list, whatever its time.
                    return new Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>(FSharpList<ChDatum>.Cons(v, FSharpList<ChDatum>.Empty), invalids);
                }
            }
        }

        /// <summary>
        /// Folder in curried form. Given the accumulator pair, it returns an OrderPartitioner that
        /// takes the next element. It holds no state, so one instance serves the whole fold.
        /// </summary>
        [Serializable]
        internal sealed class PartitionFolderStep : FSharpFunc<Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>, FSharpFunc<Tuple<int, ChDatum>, Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>>>
        {
            internal PartitionFolderStep()
            {
            }
            public override FSharpFunc<Tuple<int, ChDatum>, Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>>> Invoke(Tuple<FSharpList<ChDatum>, FSharpList<Tuple<int, ChDatum>>> tupledArg)
            {
                FSharpList<ChDatum> valids = tupledArg.Item1;
                FSharpList<Tuple<int, ChDatum>> invalids = tupledArg.Item2;
                return new OrderPartitioner(valids, invalids);
            }
        }

        /// <summary>
        /// Pairs each bar with its position in the batch, so that rejected bars can be logged by
        /// their index in the original array.
        /// </summary>
        [Serializable]
        internal sealed class IndexedPairMapper : OptimizedClosures.FSharpFunc<int, ChDatum, Tuple<int, ChDatum>>
        {
            internal IndexedPairMapper()
            {
            }
            public override Tuple<int, ChDatum> Invoke(int i, ChDatum v)
            {
                return new Tuple<int, ChDatum>(i, v);
            }
        }

        /// <summary>
        /// Last stage of the curried "%d,%s" formatter used by LogInvalidOrderItem. It only
        /// forwards the string argument to the inner function.
        /// </summary>
        [Serializable]
        internal sealed class StringFormatOne : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> innerFunc;
            internal StringFormatOne(FSharpFunc<string, string> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override string Invoke(string arg20)
            {
                return innerFunc.Invoke(arg20);
            }
        }

        /// <summary>
        /// Applies the int argument of the curried formatter and wraps what is left in
        /// StringFormatOne. InvokeFast then supplies the index and the time text in one call.
        /// </summary>
        [Serializable]
        internal sealed class StringFormatCurry2 : FSharpFunc<int, FSharpFunc<string, string>>
        {
            public FSharpFunc<int, FSharpFunc<string, string>> innerFunc;
            internal StringFormatCurry2(FSharpFunc<int, FSharpFunc<string, string>> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override FSharpFunc<string, string> Invoke(int arg10)
            {
                FSharpFunc<string, string> next = innerFunc.Invoke(arg10);
                return new StringFormatOne(next);
            }
        }

        /// <summary>
        /// Writes one error line per rejected bar: the index, a comma, then the bar's time. The
        /// time part is DateTime.ToString with no format, so its exact text follows the current
        /// culture.
        /// </summary>
        [Serializable]
        internal sealed class LogInvalidOrderItem : FSharpFunc<Tuple<int, ChDatum>, Unit>
        {
            internal LogInvalidOrderItem()
            {
            }
            public override Unit Invoke(Tuple<int, ChDatum> tupledArg)
            {
                int i = tupledArg.Item1;
                ChDatum v = tupledArg.Item2;
                // The format object is built again on each call. Only its two holes, the int and
                // the string, are filled.
                FSharpFunc<int, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<string, string>>>(
                    new PrintfFormat<FSharpFunc<int, FSharpFunc<string, string>>, Unit, string, string, Tuple<int, string>>("%d,%s"));
                StringFormatCurry2 formatter = new StringFormatCurry2(format);
                DateTime realTime = v.RealTime;
                string line = FSharpFunc<int, string>.InvokeFast<string>(formatter, i, realTime.ToString());
                Log.logF.Invoke(Log.LogType.LTERR, line);
                return null;
            }
        }

        /// <summary>
        /// Folder for doOnAppendOrUpd. It carries the latest time through a batch and calls the
        /// handler for each bar that is not older than that time.
        /// </summary>
        [Serializable]
        internal sealed class LastDtUpdater : OptimizedClosures.FSharpFunc<DateTime, ChDatum, DateTime>
        {
            public IDataHandler h;
            internal LastDtUpdater(IDataHandler h)
            {
                this.h = h;
            }
            public override DateTime Invoke(DateTime dt, ChDatum d)
            {
                // The comparison is strict, so the equal case falls through to the next branch.
                // That is what lets the server resend the bar that is still forming as an update
                // and not as a new bar.
                if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<DateTime>(dt, d.RealTime))
                {
                    h.OnAppend(d);
                    return d.RealTime;
                }
                else if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<DateTime>(dt, d.RealTime))
                {
                    h.OnUpdate(d);
                    return d.RealTime;
                }
                else
                {
                    // Stale bars leave the carried time unchanged and reach no handler callback.
                    return dt;
                }
            }
        }

        [Serializable]
        internal sealed partial class DispatchDataHandler : FSharpFunc<ChDatum[], Unit>
        {
            public DataHandlerBridge @this;
            public IDataHandler h;
            [DebuggerNonUserCode]
            internal DispatchDataHandler(DataHandlerBridge @this, IDataHandler h)
            {
                this.@this = @this; this.h = h;
            }
            /// <summary>
            /// _didOnInitial is read anew for each batch, so a batch that completes the initial
            /// load switches the rest of the same dispatch to append or update. Example: queued
            /// batches [], [a], [b] give nothing, then OnInitial([a]), then the fold for [b].
            /// </summary>
            public override Unit Invoke(ChDatum[] data)
            {
                // After the initial load, every batch goes through the append or update fold.
                if (this.@this._didOnInitial)
                {
                    this.@this.doOnAppendOrUpd(h, data);
                    return null;
                }
                else
                {
                    this.@this.doOnInitial(h, data);
                    return null;
                }
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class BridgeProvider : Trading.SeriesData.ISeriesDataProvider<SymbolInfo>
        {
            /// <summary>
            /// Queue of the provider itself, separate from each bridge's queue. It orders key
            /// switches and handler registrations against each other.
            /// </summary>
            internal ActorUtil.ActorWrap2 _actor;
            /// <summary>
            /// Key that regCh compares with string.Equals, which is an ordinal comparison.
            /// regBridge replaces it.
            /// </summary>
            internal string _curHKey;
            /// <summary>
            /// The bridge that receives handlers registered for _curHKey. The constructor starts it
            /// as a fresh bridge of its own, until the first RegistBridge request runs.
            /// </summary>
            internal DataHandlerBridge _curBridge;
            public BridgeProvider()
            {
                _actor = new ActorUtil.ActorWrap2(null, null);
                _curHKey = "";
                _curBridge = new DataHandlerBridge();
            }
            [CompilationArgumentCounts(new[] { 1, 1 })]
            public void RegistBridge(string hKey, DataHandlerBridge bridge)
            {
                // Serialised through the actor together with regCh, so a registration posted
                // afterwards sees the new key.
                _actor.PostReq(new RegistBridgeRequest(this, hKey, bridge));
            }

            /// <summary>
            /// Called by the chart to register a handler. The key is compared on the provider's
            /// actor when ProviderRegistChRequest runs, not at call time, so a RegistBridge posted
            /// earlier is already in effect.
            /// </summary>
            void Trading.SeriesData.ISeriesDataProvider<SymbolInfo>.RegistCh(SymbolInfo sInfo, IDataHandler h)
            {
                _actor.PostReq(new ProviderRegistChRequest(this, sInfo, h));
            }

            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal void regCh(string hKey, IDataHandler h)
            {
                string a = PrintfModule.PrintFormatToStringThen<string>(
                    new PrintfFormat<string, Unit, string, string, Unit>("--- regCh"));
                Log.logF.Invoke(Log.LogType.LTDEBUG, a);

                // A handler is attached only if its symbol key matches the bridge that was
                // registered last. Registrations for a key that has been replaced are ignored, so
                // stale charts never receive data.
                if (string.Equals(hKey, this._curHKey))
                {
                    // Forwarded to the bridge, which queues the registration on its own actor. Any
                    // batches already waiting there are then delivered to this handler.
                    this._curBridge.RegistCh(h);
                }
            }

            /// <summary>
            /// The previous bridge is not notified and keeps whatever handler it had. New chart
            /// registrations go only to the bridge stored here.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal void regBridge(string hKey, DataHandlerBridge bridge)
            {
                // The bridge registered last replaces the one before it (see regCh).
                this._curHKey = hKey;
                this._curBridge = bridge;
            }

            // Bars only come through the bridge: this provider serves no ticks, and a handler
            // whose key was replaced is already ignored by regCh, so there is nothing to undo.
            void Trading.SeriesData.ISeriesDataProvider<SymbolInfo>.RegistTick(SymbolInfo sInfo, Trading.SeriesData.IDataHandler<Trading.SeriesData.TickDatum> h) { }

            void Trading.SeriesData.ISeriesDataProvider<SymbolInfo>.UnRegistCh(SymbolInfo sInfo) { }

            void Trading.SeriesData.ISeriesDataProvider<SymbolInfo>.UnRegistTick(SymbolInfo sInfo) { }
        }

        [Serializable]
        internal sealed partial class RegistBridgeRequest : FSharpFunc<Unit, Unit>
        {
            public BridgeProvider @this;
            public string hKey;
            public DataHandlerBridge bridge;
            [DebuggerNonUserCode]
            internal RegistBridgeRequest(BridgeProvider @this, string hKey, DataHandlerBridge bridge)
            {
                this.@this = @this; this.hKey = hKey; this.bridge = bridge;
            }
            /// <summary>
            /// Runs regBridge when the provider's actor reaches this request, so it stays in order
            /// with the handler registrations posted around it.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.regBridge(hKey, bridge);
                return null;
            }
        }

        /// <summary>
        /// Carries one ISeriesDataProvider.RegistCh call to the provider's actor, together with the
        /// symbol info whose key is matched there.
        /// </summary>
        [Serializable]
        internal sealed class ProviderRegistChRequest : FSharpFunc<Unit, Unit>
        {
            public BridgeProvider x;
            public SymbolInfo sInfo;
            public IDataHandler h;
            internal ProviderRegistChRequest(BridgeProvider x, SymbolInfo sInfo, IDataHandler h)
            {
                this.x = x;
                this.sInfo = sInfo;
                this.h = h;
            }
            public override Unit Invoke(Unit unitVar0)
            {
                // SymbolInfo.SymbolKey is matched against the guid string that ChartSet used when
                // it registered the bridge.
                x.regCh(sInfo.SymbolKey, h);
                return null;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class ChDataRequester
        {
            /// <summary>
            /// Ticket for the request. Its security type chooses the URL, and OrderUtil.ticketSSep
            /// turns it into the text that starts every query string.
            /// </summary>
            internal BaseDef.Ticket ticket;
            /// <summary>
            /// Called once the sessions of the first reply are known, with the decimal count and
            /// the sessions. ChartSet passes a SetDataNodeAction bound to this requester's guid
            /// key.
            /// </summary>
            internal FSharpFunc<int, FSharpFunc<Tuple<DateTime, Session[]>[], Unit>> setDataNodeToController;
            /// <summary>
            /// Receives the delay flag parsed from each reply, before that reply's bars are
            /// handled.
            /// </summary>
            internal FSharpFunc<bool, Unit> setAsDelayF;
            /// <summary>
            /// Fixed when the requester is built, and sent as an integer RequestType in every
            /// query.
            /// </summary>
            internal ChartUtil.ReqType reqType;
            /// <summary>
            /// Fixed when the requester is built. ChartUtil.dTypeToQS turns it into the LegType
            /// query value.
            /// </summary>
            internal DataType dType;
            /// <summary>
            /// Bridge that each reply's parsed bars are posted to. It is shared with BridgeProvider
            /// under this requester's guid key.
            /// </summary>
            internal DataHandlerBridge dHBridge;
            /// <summary>
            /// Handle of the running RestUtil request; disposing it stops polling. It is None
            /// before startReq and after disposeReq.
            /// </summary>
            internal FSharpOption<IDisposable> _reqDOpt;
            /// <summary>
            /// Set once by dispose and never reset. HandleResponseAsync and TriggerJObjEvent both
            /// check it, so a reply already in flight when dispose is called stops at the next
            /// check.
            /// </summary>
            internal bool _disposed;
            /// <summary>
            /// Symbol info from the first reply that completed setup. While it is None, each reply
            /// again parses the symbol, raises InfoEvt and fetches sessions.
            /// </summary>
            internal FSharpOption<ChartUtil.ChartInfo> _infoOpt;
            /// <summary>
            /// Time of the last received bar, used both in the query and in the validity check.
            /// None makes the query ask for a fixed count and makes the validity check report
            /// false.
            /// </summary>
            internal FSharpOption<DateTime> _lastDtOpt;
            /// <summary>
            /// These four events belong to the owning ChartSet and reach the requester through the
            /// tuple in the constructor. Raising them here therefore notifies that set's
            /// subscribers.
            /// </summary>
            internal FSharpEvent<Unit> _recvEvt;
            internal FSharpEvent<JToken> _jObjEvt;
            internal FSharpEvent<ChartUtil.ChartInfo> _infoEvt;
            internal FSharpEvent<string> _errEvt;
            public ChDataRequester(BaseDef.Ticket ticket, DataType dType, ChartUtil.ReqType reqType, DataHandlerBridge dHBridge,
                Tuple<FSharpEvent<Unit>, FSharpEvent<string>, FSharpEvent<ChartUtil.ChartInfo>, FSharpEvent<JToken>> evts,
                FSharpOption<DateTime> lastDtOpt, FSharpFunc<int, FSharpFunc<Tuple<DateTime, Session[]>[], Unit>> setDataNodeToController,
                FSharpFunc<bool, Unit> setAsDelayF)
            {
                this.ticket = ticket;
                this.setDataNodeToController = setDataNodeToController;
                this.setAsDelayF = setAsDelayF;
                this.reqType = reqType;
                this.dType = dType;
                this.dHBridge = dHBridge;
                _reqDOpt = null;
                _disposed = false;
                _infoOpt = null;
                _lastDtOpt = lastDtOpt;
                _recvEvt = evts.Item1;
                _errEvt = evts.Item2;
                _infoEvt = evts.Item3;
                _jObjEvt = evts.Item4;
            }
            internal void trg<T>(FSharpEvent<T> evt, T arg)
            {
                evt.Trigger(arg);
            }
            /// <summary>
            /// With nothing running the option is None, so Iterate does nothing. Calling this again
            /// after a stop or dispose has no further effect.
            /// </summary>
            internal void disposeReq()
            {
                OptionModule.Iterate<IDisposable>(FuncConvert.FromAction<IDisposable>(d => d.Dispose()), _reqDOpt);
                _reqDOpt = null;
            }
            /// <summary>
            /// Stops polling but leaves _disposed false. startReq can then run again on the same
            /// requester, and replies already in flight are still handled.
            /// </summary>
            internal void stopReq() { disposeReq(); }
            /// <summary>Later responses are dropped (see HandleResponseAsync).</summary>
            internal void dispose()
            {
                _disposed = true;
                disposeReq();
            }
            /// <summary>
            /// Adapter for RestUtil's reply callback. The first argument plays no part; the reply
            /// goes to HandleResponseAsync, which does nothing until the async runs.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal FSharpAsync<Unit> jObjF<TArg>(TArg arg, JToken jObj)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new HandleResponseAsync(this, jObj));
            }
            internal void startReq()
            {
                Chart.ChDataRequester _ = this;
                // Any running request is disposed first, so one requester never polls twice at the
                // same time.
                _.disposeReq();
                // Built as a function rather than a fixed string so that every poll reads the
                // current _lastDtOpt.
                FSharpFunc<Unit, string> reqSF = new BuildReqQueryString(this);
                FSharpOption<int> pollingIntervalOpt = OptionModule.Map<int, int>(new MinPollingInterval(), ModelCommonUtil.pollingInterval());
                // The URL is built by ModelCommonUtil.modReqBySecT from the ticket's security type
                // and the request name "Chart".
                string url = ModelCommonUtil.modReqBySecT.Invoke(_.ticket.securityType, "Chart");
                // The login manager is resolved once, here. HasAccountUserAndDate reads its
                // CurrentUser on each check, so a change of user affects later polls without a
                // restart.
                CommonServices.ILoginMgr lMgr = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<CommonServices.ILoginMgr>(MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr)));
                // Polling counts as valid only for an account user and only once a last bar time
                // is known.
                FSharpFunc<Unit, bool> isValidF = new HasAccountUserAndDate(this, lMgr);
                // QF wraps the query function, so RestUtil can rebuild the query from the current
                // state. JObjHandlerAdapter routes every reply back into jObjF.
                this._reqDOpt = FSharpOption<IDisposable>.Some(RestUtil.startReq(HttpMethod.Get, url, RestUtil.QueryParam.NewQF(reqSF), null, null,
                    isValidF, pollingIntervalOpt, new JObjHandlerAdapter(this), false, new RestUtil.ModeFlags(true, true)));
            }
        }

        [Serializable]
        internal sealed partial class SessionsReceiver : FSharpFunc<Tuple<DateTime, Session[]>[], FSharpAsync<Unit>>
        {
            /// <summary>
            /// Continuation of the session fetch. It holds the requester and the parsed symbol
            /// info, and receives the sessions for that symbol.
            /// </summary>
            public ChDataRequester @this;
            public ChartUtil.ChartInfo info;
            [DebuggerNonUserCode]
            internal SessionsReceiver(ChDataRequester @this, ChartUtil.ChartInfo info)
            {
                this.@this = @this; this.info = info;
            }
            public override FSharpAsync<Unit> Invoke(Tuple<DateTime, Session[]>[] sessions)
            {
                // The info is stored before the controller is set up, so it is already there when
                // the sessions reach the data node.
                this.@this._infoOpt = FSharpOption<ChartUtil.ChartInfo>.Some(info);
                Log.logF.Invoke(Log.LogType.LTDEBUG, "     setDNodeToC->");
                // The first argument is the symbol decimal count taken from the info. The
                // controller needs the sessions before any bars can be shown.
                FSharpFunc<int, Tuple<DateTime, Session[]>[]>.InvokeFast<Unit>(this.@this.setDataNodeToController, info.symbolInfo.DecsNum, sessions);
                Log.logF.Invoke(Log.LogType.LTDEBUG, "     <-setDNodeToC");
                // Returns a completed async. The data node was already set up synchronously inside
                // this step, before it returns.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Bind step. It runs the session fetch and then passes the resulting sessions to
        /// SessionsReceiver within the same async context.
        /// </summary>
        [Serializable]
        internal sealed class BindSessionsAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Tuple<DateTime, Session[]>[]> computation;
            public FSharpFunc<Tuple<DateTime, Session[]>[], FSharpAsync<Unit>> binder;
            internal BindSessionsAsync(FSharpAsync<Tuple<DateTime, Session[]>[]> computation, FSharpFunc<Tuple<DateTime, Session[]>[], FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Tuple<DateTime, Session[]>[]>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class SessionFetchAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ChDataRequester @this;
            public ChartUtil.ChartInfo info;
            [DebuggerNonUserCode]
            internal SessionFetchAsync(ChDataRequester @this, ChartUtil.ChartInfo info)
            {
                this.@this = @this; this.info = info;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Sessions are fetched per security type and the symbol's exchange.
                FSharpAsync<Tuple<DateTime, Session[]>[]> sessionsAsync = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISessionMgr>(MELSALIN.Services.resolveByType(typeof(ISessionMgr))).ToSessionAsync(info.secType, info.symbolInfo.Exchange);
                // The info is stored only in SessionsReceiver. A failed session fetch therefore
                // leaves _infoOpt as None, and the next reply parses the symbol, raises InfoEvt
                // and fetches sessions again.
                FSharpFunc<Tuple<DateTime, Session[]>[], FSharpAsync<Unit>> binder = new SessionsReceiver(this.@this, info);
                return AsyncPrimitives.MakeAsync<Unit>(new BindSessionsAsync(sessionsAsync, binder));
            }
        }

        /// <summary>
        /// Turns any exception into Some(LogErrorAsync). TryWith runs that in place of the failed
        /// computation, so the caller's async continues normally after the prompt.
        /// </summary>
        [Serializable]
        internal sealed class ErrorToRetryHandler : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
        {
            internal ErrorToRetryHandler()
            {
            }
            public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception edi)
            {
                return FSharpOption<FSharpAsync<Unit>>.Some(Chart.LogErrorAsync(edi));
            }
        }

        [Serializable]
        internal sealed class TryWithAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            internal TryWithAsync(FSharpAsync<Unit> computation)
            {
                this.computation = computation;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Any exception in fetching sessions or setting them is logged, and the error or
                // retry prompt is then shown. It is not rethrown to the caller.
                return AsyncPrimitives.TryWith<Unit>(ctxt, computation, new ErrorToRetryHandler());
            }
        }

        [Serializable]
        internal sealed partial class DelayedStartAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Built only when a reply finds no stored info. It wraps the session fetch and the
            /// data node setup in one error handler.
            /// </summary>
            public ChDataRequester @this;
            public ChartUtil.ChartInfo info;
            [DebuggerNonUserCode]
            internal DelayedStartAsync(ChDataRequester @this, ChartUtil.ChartInfo info)
            {
                this.@this = @this; this.info = info;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay keeps the session manager lookup inside the TryWith, because that lookup
                // happens in SessionFetchAsync.Invoke. A failing lookup is therefore logged and
                // prompted like any other failure.
                FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SessionFetchAsync(this.@this, info));
                return AsyncPrimitives.MakeAsync<Unit>(new TryWithAsync(computation));
            }
        }

        [Serializable]
        internal sealed partial class TriggerJObjEvent : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ChDataRequester @this;
            public JToken jObj;
            [DebuggerNonUserCode]
            internal TriggerJObjEvent(ChDataRequester @this, JToken jObj)
            {
                this.@this = @this; this.jObj = jObj;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Responses that arrive after dispose are dropped without raising the event.
                if (!this.@this._disposed)
                {
                    this.@this.trg<JToken>(this.@this._jObjEvt, jObj);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Runs the data step and then the event step. If the data step throws, the binder never
        /// runs and JObjEvt is not raised for that reply.
        /// </summary>
        [Serializable]
        internal sealed class BindJObjAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal BindJObjAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class SetDelayAndHandleAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ChDataRequester @this;
            public JToken jObj;
            [DebuggerNonUserCode]
            internal SetDelayAndHandleAsync(ChDataRequester @this, JToken jObj)
            {
                this.@this = @this; this.jObj = jObj;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The delay flag is applied before the bars are processed, so consumers see the
                // delayed state together with the data.
                this.@this.setAsDelayF.Invoke(JsonParseUtil.parse<bool>(ModelCommonUtil.asDelayParser, jObj));
                // The bars are handled first, and only then is JObjEvt raised, so subscribers see
                // a chart that is already updated.
                FSharpAsync<Unit> handle = Chart.HandleDataAsync(this.@this, jObj, null);
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new TriggerJObjEvent(this.@this, jObj);
                return AsyncPrimitives.MakeAsync<Unit>(new BindJObjAsync(handle, binder));
            }
        }

        /// <summary>
        /// Ignores its unit input and returns the async it holds. It is used to run the data and
        /// log computation after the first-reply setup.
        /// </summary>
        [Serializable]
        internal sealed class ReturnStoredAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;
            internal ReturnStoredAsync(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs the first-reply setup, or Zero when the info is already known, and then the stored
        /// data and log computation.
        /// </summary>
        [Serializable]
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            internal BindComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        /// <summary>
        /// Final step of a reply's handling. It only writes the closing debug line.
        /// </summary>
        [Serializable]
        internal sealed class LogJObjAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal LogJObjAsync()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                Log.logF.Invoke(Log.LogType.LTDEBUG, "   <-chDReq.jObj");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Chains the log step after the data step, returning the stored log async when the data
        /// step completes.
        /// </summary>
        [Serializable]
        internal sealed class ReturnStoredAsyncLazy : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;
            internal ReturnStoredAsyncLazy(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        [Serializable]
        internal sealed class BindStoredAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            internal BindStoredAsync(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation1, part2);
            }
        }

        [Serializable]
        internal sealed class HandleResponseAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public ChDataRequester @this;
            public JToken jObj;
            [DebuggerNonUserCode]
            internal HandleResponseAsync(ChDataRequester @this, JToken jObj)
            {
                this.@this = @this; this.jObj = jObj;
            }
            /// <summary>
            /// Order for one reply: drop it if disposed, raise RecvEvt, and on the first reply
            /// parse the symbol, raise InfoEvt and set up sessions and the data node. Then apply
            /// the delay flag, handle the bars, raise JObjEvt and log. A failed setup is caught
            /// inside DelayedStartAsync, so the data step still runs.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Responses that arrive after dispose are dropped.
                if (this.@this._disposed)
                {
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Every reply ends a waiting pull-to-refresh.
                this.@this.trg<Unit>(this.@this._recvEvt, null);
                FSharpAsync<Unit> computation1;
                // The first reply's symbol (ChartUtil.initParser at "Symbol") goes to the info
                // subscribers, then its sessions set up the controller; SessionsReceiver stores
                // the info, so later replies skip this.
                if (this.@this._infoOpt == null)
                {
                    ChartUtil.ChartInfo info = JsonParseUtil.parse(JsonParseUtil.parseAt("Symbol", ChartUtil.initParser), jObj);
                    // InfoEvt fires before the sessions are fetched, so subscribers see the symbol
                    // before the chart has a data node for it.
                    this.@this.trg<ChartUtil.ChartInfo>(this.@this._infoEvt, info);
                    computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DelayedStartAsync(this.@this, info));
                }
                else
                {
                    computation1 = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                FSharpAsync<Unit> handle = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new SetDelayAndHandleAsync(this.@this, jObj));
                FSharpAsync<Unit> log = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LogJObjAsync());
                FSharpAsync<Unit> computation2 = AsyncPrimitives.MakeAsync<Unit>(new BindStoredAsync(handle, new ReturnStoredAsyncLazy(log)));
                return AsyncPrimitives.MakeAsync<Unit>(new BindComputation(computation1, new ReturnStoredAsync(computation2)));
            }
        }

        /// <summary>
        /// Completes at once with the parsed bars held in value.
        /// </summary>
        [Serializable]
        internal sealed class ReturnChDataAsync : FSharpFunc<AsyncActivation<ChDatum[]>, AsyncReturn>
        {
            public ChDatum[] value;
            internal ReturnChDataAsync(ChDatum[] value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<ChDatum[]> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        [Serializable]
        internal sealed partial class ParseChDataAsync : FSharpFunc<Unit, FSharpAsync<ChDatum[]>>
        {
            public JToken jObj;
            internal ParseChDataAsync(JToken jObj)
            {
                this.jObj = jObj;
            }
            public override FSharpAsync<ChDatum[]> Invoke(Unit unitVar)
            {
                // Reads the "Chart" member of the reply with ChartUtil.chartDataParser. The result
                // is wrapped in an async that completes at once.
                ChDatum[] parsed = JsonParseUtil.parse<ChDatum[]>(JsonParseUtil.parseAt<ChDatum[]>("Chart", ChartUtil.chartDataParser), jObj);
                return AsyncPrimitives.MakeAsync<ChDatum[]>(new ReturnChDataAsync(parsed));
            }
        }

        [Serializable]
        internal sealed partial class ProcessParsedDataHandler : FSharpFunc<ChDatum[], FSharpAsync<Unit>>
        {
            public ChDataRequester @this;
            [DebuggerNonUserCode]
            internal ProcessParsedDataHandler(ChDataRequester @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<Unit> Invoke(ChDatum[] data)
            {
                string a = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(
                    new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>("parsed data len=%d")).Invoke(data.Length);
                Log.logF.Invoke(Log.LogType.LTDEBUG, a);
                // The bars are passed on before _lastDtOpt moves forward, so the next query string
                // asks from the latest received time.
                this.@this.dHBridge.ProcData(data);
                // If the parsed array is empty, this may reset the last time. That depends on
                // toLastDtOpt, so check it before sending an empty batch here.
                this.@this._lastDtOpt = ChartUtil3.toLastDtOpt(data);
                Log.logF.Invoke(Log.LogType.LTDEBUG, "    <-handleData");
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Binds the background parse to ProcessParsedDataHandler, so bars are posted to the bridge
        /// and _lastDtOpt moves only after parsing has finished.
        /// </summary>
        [Serializable]
        internal sealed class BindParsedDataAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<ChDatum[]> computation;
            public FSharpFunc<ChDatum[], FSharpAsync<Unit>> binder;
            internal BindParsedDataAsync(FSharpAsync<ChDatum[]> computation, FSharpFunc<ChDatum[], FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, ChDatum[]>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class HandleDataStepAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public JToken jObj;
            public ChDataRequester @this;
            [DebuggerNonUserCode]
            internal HandleDataStepAsync(JToken jObj, ChDataRequester @this)
            {
                this.jObj = jObj; this.@this = @this;
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                Log.logF.Invoke(Log.LogType.LTDEBUG, "    handleData->");
                // JSON parsing runs on a background thread. The continuation then passes the bars
                // to the bridge.
                FSharpAsync<ChDatum[]> d = CommonUtil.runOnBg<ChDatum[]>(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ChDatum[]>(new ParseChDataAsync(jObj)));
                FSharpFunc<ChDatum[], FSharpAsync<Unit>> e = new ProcessParsedDataHandler(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(new BindParsedDataAsync(d, e));
            }
        }

        /// <summary>
        /// Completes with unit at once. It ends the error prompt chain that UnitAsyncFactory
        /// builds.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal ReturnUnitAsync()
            {
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Continuation after the prompt. It ignores the prompt's unit result and returns a
        /// computation that completes at once.
        /// </summary>
        [Serializable]
        internal sealed class UnitAsyncFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal UnitAsyncFactory()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new ReturnUnitAsync());
            }
        }

        /// <summary>
        /// Runs ViewInteraction.showErrRetryOrOther and then the binder, in the async context it is
        /// given.
        /// </summary>
        [Serializable]
        internal sealed class ShowErrRetryBinder : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            internal ShowErrRetryBinder(FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, ViewInteraction.showErrRetryOrOther, binder);
            }
        }

        /// <summary>
        /// Last stage of the curried query formatter. It forwards the final string hole, the count
        /// part.
        /// </summary>
        [Serializable]
        internal sealed class StringFormatWrapper : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> innerFunc;
            internal StringFormatWrapper(FSharpFunc<string, string> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override string Invoke(string arg50)
            {
                return innerFunc.Invoke(arg50);
            }
        }

        [Serializable]
        internal sealed class StringFormatCurry3 : FSharpFunc<string, FSharpFunc<string, string>>
        {
            public FSharpFunc<string, FSharpFunc<string, string>> innerFunc;
            internal StringFormatCurry3(FSharpFunc<string, FSharpFunc<string, string>> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override FSharpFunc<string, string> Invoke(string arg40)
            {
                FSharpFunc<string, string> next = innerFunc.Invoke(arg40);
                return new StringFormatWrapper(next);
            }
        }

        [Serializable]
        internal sealed class StringFormatCurry4 : FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>
        {
            public FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> innerFunc;
            internal StringFormatCurry4(FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(int arg30)
            {
                FSharpFunc<string, FSharpFunc<string, string>> next = innerFunc.Invoke(arg30);
                return new StringFormatCurry3(next);
            }
        }

        [Serializable]
        internal sealed class StringFormatCurry5 : FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>
        {
            public FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>> innerFunc;
            internal StringFormatCurry5(FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg20)
            {
                FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>> next = innerFunc.Invoke(arg20);
                return new StringFormatCurry4(next);
            }
        }

        /// <summary>
        /// First stage of the curried "%s&amp;LegType=%s&amp;RequestType=%d%s%s" formatter. Each
        /// stage applies one argument and wraps the rest, so InvokeFast can fill all five holes in
        /// order.
        /// </summary>
        [Serializable]
        internal sealed class StringFormatCurry6 : FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>>
        {
            public FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>> innerFunc;
            internal StringFormatCurry6(FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>> innerFunc)
            {
                this.innerFunc = innerFunc;
            }
            public override FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>> Invoke(string arg10)
            {
                FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>> next = innerFunc.Invoke(arg10);
                return new StringFormatCurry5(next);
            }
        }

        [Serializable]
        internal sealed partial class BuildReqQueryString : FSharpFunc<Unit, string>
        {
            public ChDataRequester @this;
            [DebuggerNonUserCode]
            internal BuildReqQueryString(ChDataRequester @this)
            {
                this.@this = @this;
            }
            public override string Invoke(Unit unitVar0)
            {
                FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>> clo1 = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>>>(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<string, string>>>>>, Unit, string, string, Tuple<string, string, int, string, string>>("%s&LegType=%s&RequestType=%d%s%s"));
                StringFormatCurry6 formatter = new StringFormatCurry6(clo1);
                // Example: with no last time known the query ends with "&Count=500". Once a time
                // is known the count part is empty and the query ends with the text from
                // ChartUtil.lastDTOptToQS.
                string ticketPart = OrderUtil.ticketSSep(this.@this.ticket);
                string dTypePart = ChartUtil.dTypeToQS(this.@this.dType);
                // reqType and dType are fixed per requester. Changing ChartSet's DType or ReqType
                // takes effect only through a new requester made by createReqSet.
                ChartUtil.ReqType reqType = this.@this.reqType;
                string lastDtPart = ChartUtil.lastDTOptToQS(this.@this._lastDtOpt);
                // The first request has no last time, so it asks for 500 bars. Later polls send
                // only the last time and get the bars from there on.
                string countPart = (this.@this._lastDtOpt == null) ? "&Count=500" : "";
                // The query has the form
                // "<ticket>&LegType=<dType>&RequestType=<n><lastDt><count>". The ReqType enum is
                // sent as its integer value.
                return FSharpFunc<string, string>.InvokeFast<int, string, string, string>(formatter, ticketPart, dTypePart, (int)reqType, lastDtPart, countPart);
            }
        }

        [Serializable]
        internal sealed class MinPollingInterval : FSharpFunc<int, int>
        {
            internal MinPollingInterval()
            {
            }
            /// <summary>
            /// Sets a floor on the configured polling interval. Example: 3000 becomes 5000, while
            /// 8000 stays 8000. If no interval is configured, the option stays None.
            /// </summary>
            public override int Invoke(int interval)
            {
                // The comparison is strict, so an interval of exactly 5000 takes the second return
                // and still gives 5000.
                if (5000 < interval)
                {
                    return interval;
                }
                return 5000;
            }
        }

        [Serializable]
        internal sealed partial class HasAccountUserAndDate : FSharpFunc<Unit, bool>
        {
            public ChDataRequester @this;
            public CommonServices.ILoginMgr lMgr;
            [DebuggerNonUserCode]
            internal HasAccountUserAndDate(ChDataRequester @this, CommonServices.ILoginMgr lMgr)
            {
                this.@this = @this; this.lMgr = lMgr;
            }
            public override bool Invoke(Unit unitVar0)
            {
                // CurrentUser is read on every check. Any value that is not User.AccUser,
                // including null, fails the type test below and makes the poll invalid.
                User user = this.lMgr.CurrentUser;
                FSharpOption<DateTime> lastDtOpt = this.@this._lastDtOpt;
                if (user is User.AccUser)
                {
                    // Without a last time no poll is valid. The initial data must therefore come
                    // from elsewhere, for example from the first request or from data preset in
                    // ChartSet.
                    return lastDtOpt != null;
                }
                else
                {
                    return false;
                }
            }
        }

        [Serializable]
        internal sealed partial class JObjHandlerAdapter : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Adapts RestUtil's two-argument reply callback, a bool and the reply, to jObjF.
            /// </summary>
            public ChDataRequester @this;
            [DebuggerNonUserCode]
            internal JObjHandlerAdapter(ChDataRequester @this)
            {
                this.@this = @this;
            }
            public override FSharpAsync<Unit> Invoke(bool arg, JToken jObj)
            {
                return this.@this.jObjF<bool>(arg, jObj);
            }
        }

        /// <summary>
        /// Four-case union with no data. The public case properties return one shared instance per
        /// case, and equality, hashing and ordering depend only on the tag.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class TLineMode : IEquatable<TLineMode>, System.Collections.IStructuralEquatable, IComparable<TLineMode>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// The tag runs from 0 to 3 in case order: TLNone, TLCreate, TLMove, TLDelete.
            /// setTLMode switches on it.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TLineMode _unique_TLNone = new TLineMode(0);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TLineMode _unique_TLCreate = new TLineMode(1);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TLineMode _unique_TLMove = new TLineMode(2);
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly TLineMode _unique_TLDelete = new TLineMode(3);
            internal TLineMode(int _tag)
            {
                this._tag = _tag;
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static TLineMode TLNone
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_TLNone;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTLNone
            {
                get
                {
                    return Tag == 0;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static TLineMode TLCreate
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_TLCreate;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTLCreate
            {
                get
                {
                    return Tag == 1;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static TLineMode TLMove
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return _unique_TLMove;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTLMove
            {
                get
                {
                    return Tag == 2;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static TLineMode TLDelete
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
                get
                {
                    return _unique_TLDelete;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsTLDelete
            {
                get
                {
                    return Tag == 3;
                }
            }
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                get
                {
                    return _tag;
                }
            }
            /// <summary>
            /// Debugger text, formatted with F# %+0.8A.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TLineMode, string>>(new PrintfFormat<FSharpFunc<TLineMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// %+A prints the case name, for example "TLMove".
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TLineMode, string>>(new PrintfFormat<FSharpFunc<TLineMode, string>, Unit, string, string, TLineMode>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Union cases order by tag, so TLNone &lt; TLCreate &lt; TLMove &lt; TLDelete. A null
            /// argument sorts before this value.
            /// </summary>
            public int CompareTo(TLineMode obj)
            {
                if (obj != null)
                {
                    int x = this._tag;
                    int y = obj._tag;
                    if (x == y)
                    {
                        return 0;
                    }
                    else
                    {
                        // Tags lie in 0..3, so the difference is between -3 and 3 and cannot
                        // overflow. Example: TLMove against TLCreate gives 2 - 1 = 1.
                        return x - y;
                    }
                }
                else
                {
                    return 1;
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException for an argument of another type. A null
            /// argument casts to null and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((TLineMode)obj);
            }
            /// <summary>
            /// The comparer argument is not consulted; only the tags are compared, as in
            /// CompareTo(TLineMode).
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                TLineMode other = (TLineMode)obj;
                if (other != null)
                {
                    int res1 = this._tag;
                    int res2 = other._tag;
                    if (res1 == res2)
                    {
                        return 0;
                    }
                    else
                    {
                        return res1 - res2;
                    }
                }
                else
                {
                    return 1;
                }
            }

            /// <summary>
            /// The tag itself is the hash, so the four cases hash to 0, 1, 2 and 3.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                return this._tag;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Unlike CompareTo(object), an argument of another type gives false here instead of
            /// throwing.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                TLineMode other = obj as TLineMode;
                if (other != null)
                {
                    int x = this._tag;
                    int y = other._tag;
                    return x == y;
                }
                else
                {
                    return false;
                }
            }

            public bool Equals(TLineMode obj)
            {
                if (obj != null)
                {
                    int x = this._tag;
                    int y = obj._tag;
                    return x == y;
                }
                else
                {
                    return false;
                }
            }

            public sealed override bool Equals(object obj)
            {
                TLineMode other = obj as TLineMode;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        /// <summary>
        /// The rest of ChartSetPrm's comparison: the data type result (non-negative) decides when
        /// nonzero, then reqType, mainOpt, subOpt and useReadVHandler in field order.
        /// </summary>
        internal static int CompareChartSetPrmFrom(System.Collections.IComparer comp, ChartSetPrm a, ChartSetPrm b, int dataTypeCompared)
        {
            if (dataTypeCompared > 0)
                return dataTypeCompared;
            // reqType2 is compared by its integer value. Example: with equal data and data type,
            // request types 1 and 2 give 1.CompareTo(2), which is -1.
            int c = ((int)a.reqType2).CompareTo((int)b.reqType2);
            if (c != 0)
                return c;
            // Option comparison puts None before any Some. Two Somes compare their strings through
            // the generic comparer.
            c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.mainOpt, b.mainOpt);
            if (c != 0)
                return c;
            c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.subOpt, b.subOpt);
            if (c != 0)
                return c;
            // Bool ordering puts false before true, so the setting without a read-value handler
            // sorts first.
            return a.useReadVHandler.CompareTo(b.useReadVHandler);
        }

        /// <summary>
        /// Settings a ChartSet starts from: optional preset bars, data type, request type, main and
        /// sub indicator keys, and whether to build a read-value handler. All fields are readonly
        /// and set only in the constructor.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ChartSetPrm : IEquatable<ChartSetPrm>, System.Collections.IStructuralEquatable, IComparable<ChartSetPrm>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Preset bars. None means that the first requester starts with no last time and so
            /// asks the server for its fixed count.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<ChDatum[]> dataOpt2;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly DataType dataType;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly ChartUtil.ReqType reqType2;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<string> mainOpt;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<string> subOpt;
            /// <summary>
            /// Decides in the ChartSet constructor whether a ReadVHandler is created, configured
            /// and installed on the view.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly bool useReadVHandler;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpOption<ChDatum[]> DataOpt
            {
                get
                {
                    return this.dataOpt2;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public DataType DataType
            {
                get
                {
                    return this.dataType;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public ChartUtil.ReqType ReqType
            {
                get
                {
                    return this.reqType2;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpOption<string> MainOpt
            {
                get
                {
                    return this.mainOpt;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpOption<string> SubOpt
            {
                get
                {
                    return this.subOpt;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public bool UseReadVHandler
            {
                get
                {
                    return this.useReadVHandler;
                }
            }
            public ChartSetPrm(FSharpOption<ChDatum[]> dataOpt, DataType dataType, ChartUtil.ReqType reqType,
                  FSharpOption<string> mainOpt, FSharpOption<string> subOpt, bool useReadVHandler)
            {
                this.dataOpt2 = dataOpt;
                this.dataType = dataType;
                this.reqType2 = reqType;
                this.mainOpt = mainOpt;
                this.subOpt = subOpt;
                this.useReadVHandler = useReadVHandler;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChartSetPrm, string>>(new PrintfFormat<FSharpFunc<ChartSetPrm, string>, Unit, string, string, ChartSetPrm>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Compares by data first and then by data type. The remaining fields are decided in
            /// CompareChartSetPrmFrom, and only when the data type comparison is not negative.
            /// </summary>
            public int CompareTo(ChartSetPrm obj)
            {
                if (obj != null)
                {
                    // The preset bar arrays come first in the ordering, so two settings with
                    // different preset data compare by that data before anything else.
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<ChDatum[]>>(LanguagePrimitives.GenericComparer,
                          this.dataOpt2, obj.dataOpt2);
                    if (num < 0)
                    {
                        return num;
                    }
                    else if (num > 0)
                    {
                        return num;
                    }
                    else
                    {
                        int num2 = this.dataType.CompareTo((object)obj.dataType, LanguagePrimitives.GenericComparer);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        else
                        {
                            return Chart.CompareChartSetPrmFrom(LanguagePrimitives.GenericComparer, this, obj, num2);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }

            public int CompareTo(object obj)
            {
                return CompareTo((ChartSetPrm)obj);
            }
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                // The cast throws for an argument of another type. A null argument gives 1, as in
                // the typed overload.
                ChartSetPrm y = (ChartSetPrm)obj;
                if (y != null)
                {
                    int num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<ChDatum[]>>(comp, this.dataOpt2, y.dataOpt2);
                    if (num < 0)
                    {
                        return num;
                    }
                    else if (num > 0)
                    {
                        return num;
                    }
                    else
                    {
                        int num2 = this.dataType.CompareTo((object)y.dataType, comp);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        else
                        {
                            return Chart.CompareChartSetPrmFrom(comp, this, y, num2);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }

            /// <summary>
            /// This combines the fields in reverse order, using the 0x9E3779B9 constant
            /// (-1640531527) and shifts. It stays consistent with Equals, because each field Equals
            /// compares is hashed.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                int num = 0;
                // Example of the first step: with num at 0 and useReadVHandler true, this gives
                // -1640531527 + 1 = -1640531526. C# arithmetic is unchecked by default, so later
                // steps wrap around instead of throwing.
                num = (-1640531527 + ((this.useReadVHandler ? 1 : 0) + ((num << 6) + (num >> 2))));
                num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.subOpt) + ((num << 6) + (num >> 2))));
                num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<string>>(comp, this.mainOpt) + ((num << 6) + (num >> 2))));
                num = (-1640531527 + (((int)this.reqType2) + ((num << 6) + (num >> 2))));
                num = (-1640531527 + (this.dataType.GetHashCode(comp) + ((num << 6) + (num >> 2))));
                num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<ChDatum[]>>(comp, this.dataOpt2) + ((num << 6) + (num >> 2))));
                return num;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                ChartSetPrm y = obj as ChartSetPrm;
                if (y != null)
                {
                    // The comparer given here is used for the preset bars and both keys, and
                    // dataType receives it through its own structural Equals.
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<ChDatum[]>>(comp, this.dataOpt2, y.dataOpt2))
                    {
                        if (this.dataType.Equals((object)y.dataType, comp))
                        {
                            if (this.reqType2 == y.reqType2)
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.mainOpt, y.mainOpt))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<string>>(comp, this.subOpt, y.subOpt))
                                    {
                                        return this.useReadVHandler == y.useReadVHandler;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            public bool Equals(ChartSetPrm obj)
            {
                if (obj != null)
                {
                    // The ER form of generic equality treats NaN as equal to NaN, so any NaN
                    // values inside the preset bars do not make two otherwise equal settings
                    // unequal.
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<ChDatum[]>>(this.dataOpt2, obj.dataOpt2))
                    {
                        if (this.dataType.Equals(obj.dataType))
                        {
                            if (this.reqType2 == obj.reqType2)
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.mainOpt, obj.mainOpt))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(this.subOpt, obj.subOpt))
                                    {
                                        return this.useReadVHandler == obj.useReadVHandler;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            public sealed override bool Equals(object obj)
            {
                ChartSetPrm other = obj as ChartSetPrm;
                if (other != null)
                {
                    return Equals(other);
                }
                return false;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class ChartSet : IDisposable
        {
            /// <summary>
            /// Read from the chart's main data node on each get. It is None before a data node
            /// exists and when the node holds another series type.
            /// </summary>
            public FSharpOption<ChDatum[]> DNodeDataOpt
            {
                get
                {
                    return this.dataOpt();
                }
            }
            /// <summary>
            /// A ref cell, so the owner can change the ticket. createReqSet reads the current
            /// contents whenever it builds a requester.
            /// </summary>
            internal FSharpRef<BaseDef.Ticket> ticket;
            internal FSharpFunc<bool, Unit> setAsDelayF;
            /// <summary>
            /// Data provider handed to the chart wrapper. Each createReqSet registers its new
            /// bridge here under a new key.
            /// </summary>
            internal BridgeProvider _prov;
            internal TouchMgr _tMgr;
            internal ChartController _controller;
            internal ChartWrap _chartWrap;
            internal FSharpOption<ReadVHandler> _rVHOpt;
            /// <summary>
            /// Current main and sub calc nodes. setDataNodeToController clears them and then
            /// refills them from _mainOpt and _subOpt.
            /// </summary>
            internal CommonUtil.Subject<FSharpOption<CalcNode>> _mainCNodeOptSub;
            internal CommonUtil.Subject<FSharpOption<CalcNode>> _subCNodeOptSub;
            /// <summary>
            /// Preset bars for the next requester. createReqSet consumes them and clears the field.
            /// </summary>
            internal FSharpOption<ChDatum[]> _dataOpt;
            internal DataType _dType;
            internal ChartUtil.ReqType _reqType;
            internal FSharpOption<string> _mainOpt;
            internal FSharpOption<string> _subOpt;
            /// <summary>
            /// The current requester. It is None before the first createReqSet and after
            /// disposeCurReqOpt.
            /// </summary>
            internal FSharpOption<ChDataRequester> _curReqOpt;
            internal bool initDataHandled;
            internal FSharpEvent<Unit> _recvEvt;
            internal FSharpEvent<string> _errEvt;
            internal FSharpEvent<ChartUtil.ChartInfo> _infoEvt;
            internal FSharpEvent<JToken> _jObjEvt;
            internal bool _black;
            /// <summary>
            /// Builds the chart wrapper over a fresh bridge provider, its controller and touch
            /// manager, a read-value handler when prm asks for one, and a tenkan process of 10
            /// periods and ratio 0.5 for the view properties. isEx is taken as the callers give it.
            /// </summary>
            public ChartSet(FSharpRef<BaseDef.Ticket> ticket, ChartSetPrm prm, FSharpFunc<bool, Unit> setAsDelayF, Tuple<bool, bool> isEx)
            {
                this.ticket = ticket;
                this.setAsDelayF = setAsDelayF;
                this._prov = new BridgeProvider();
                // The wrapper takes the provider, so the chart's handler registrations reach
                // BridgeProvider and are matched there by key.
                this._chartWrap = new ChartWrap(this._prov);
                this._chartWrap.HookIndInfoF = new IndicatorInfoModifier();
                this._controller = Trading.Chart.Proto.Controller.createController(this._chartWrap);
                this._tMgr = new TouchMgr(this._controller);
                this._rVHOpt = prm.UseReadVHandler
                    ? FSharpOption<ReadVHandler>.Some(Trading.Chart.Proto.ChartWrapUtil.toReadVHandler(this._chartWrap, null))
                    : null;
                OptionModule.Iterate<ReadVHandler>(new ReadVHandlerConfigurer { @this = this }, this._rVHOpt);
                Trading.Chart.Tenkan.TenkanProc<ChDatum> tProc = Trading.Chart.Tenkan.toChTenkanProc(new ReturnTen(), new ReturnHalf());
                this._chartWrap.SetViewPropF(new ViewPropertyFactory(tProc, this._rVHOpt));
                // Both indicator slots start empty (None) until a data node is set and the
                // remembered keys are applied.
                this._mainCNodeOptSub = new CommonUtil.Subject<FSharpOption<CalcNode>>(null);
                this._subCNodeOptSub = new CommonUtil.Subject<FSharpOption<CalcNode>>(null);
                this._dataOpt = prm.DataOpt;
                this._dType = prm.DataType;
                this._reqType = prm.ReqType;
                this._mainOpt = prm.MainOpt;
                this._subOpt = prm.SubOpt;
                this._curReqOpt = null;
                this.initDataHandled = false;
                this._recvEvt = new FSharpEvent<Unit>();
                this._errEvt = new FSharpEvent<string>();
                this._infoEvt = new FSharpEvent<ChartUtil.ChartInfo>();
                this._jObjEvt = new FSharpEvent<JToken>();
                this._black = false;
            }
            public FSharpOption<CalcNode> MainCNodeOpt
            {
                get
                {
                    return this._mainCNodeOptSub.Value;
                }
            }
            public FSharpOption<CalcNode> SubCNodeOpt
            {
                get
                {
                    return this._subCNodeOptSub.Value;
                }
            }
            public IObservable<FSharpOption<CalcNode>> MainCNodeOptOb
            {
                get
                {
                    return this._mainCNodeOptSub.AsObservable();
                }
            }
            public IObservable<FSharpOption<CalcNode>> SubCNodeOptOb
            {
                get
                {
                    return this._subCNodeOptSub.AsObservable();
                }
            }
            public IEvent<FSharpHandler<Unit>, Unit> RecvEvt
            {
                get
                {
                    return this._recvEvt.Publish;
                }
            }
            public IEvent<FSharpHandler<string>, string> ErrEvt
            {
                get
                {
                    return this._errEvt.Publish;
                }
            }
            public IEvent<FSharpHandler<ChartUtil.ChartInfo>, ChartUtil.ChartInfo> InfoEvt
            {
                get
                {
                    return this._infoEvt.Publish;
                }
            }
            public IEvent<FSharpHandler<JToken>, JToken> JObjEvt
            {
                get
                {
                    return this._jObjEvt.Publish;
                }
            }
            /// <summary>
            /// Changing the data type does not affect a running requester, which keeps the type it
            /// was built with. Indicator parameters read the new value at once through
            /// toCurDTypePrms.
            /// </summary>
            public DataType DType
            {
                get
                {
                    return this._dType;
                }
                set
                {
                    this._dType = value;
                }
            }

            /// <summary>
            /// Write-only. The next createReqSet passes it to the new requester.
            /// </summary>
            public ChartUtil.ReqType ReqType
            {
                set
                {
                    this._reqType = value;
                }
            }
            /// <summary>
            /// Write-only. If set before a restart, createReqSet queues these bars as the new
            /// bridge's first batch and polls from their last time.
            /// </summary>
            public FSharpOption<ChDatum[]> DataOpt
            {
                set
                {
                    this._dataOpt = value;
                }
            }
            /// <summary>
            /// Sets the remembered key without touching the chart. The key is applied at the next
            /// setDataNodeToController.
            /// </summary>
            public FSharpOption<string> MainOpt
            {
                set
                {
                    this._mainOpt = value;
                }
            }
            public FSharpOption<string> SubOpt
            {
                set
                {
                    this._subOpt = value;
                }
            }

            [CompilationArgumentCounts(new[] { 1, 1 })]
            public void SetIndicator(bool isMain, FSharpOption<string> indKeyOpt) { this.setIndicator(isMain, indKeyOpt); }
            /// <summary>
            /// Returns a new setter on each get. Calling it switches the view's trend-line
            /// operation through setTLMode.
            /// </summary>
            public FSharpFunc<TLineMode, Unit> SetTLineMode
            {
                get
                {
                    return new TLineModeSetter(this);
                }
            }
            public void StartReq() { this.startReq(); }
            /// <summary>
            /// Builds a new key, bridge and requester and starts them. The chart's data node is
            /// replaced once the first reply's sessions arrive.
            /// </summary>
            public void RestartReq() { this.createReqSet(true); }
            /// <summary>
            /// Stops polling but keeps the requester, so StartReq resumes with the same bridge and
            /// the same last time.
            /// </summary>
            public void StopReq() { this.stopCurReqOpt(); }
            public ChartWrap ChartWrap
            {
                get
                {
                    return this._chartWrap;
                }
            }
            public ChartController Controller
            {
                get
                {
                    return this._controller;
                }
            }
            public TouchMgr TouchMgr
            {
                get
                {
                    return this._tMgr;
                }
            }
            public FSharpOption<ReadVHandler> ReadVHandlerOpt
            {
                get
                {
                    return this._rVHOpt;
                }
            }
            /// <summary>
            /// The chart wrapper is disposed before the requester. The shared drawing store is then
            /// cleared for all charts.
            /// </summary>
            void IDisposable.Dispose()
            {
                Chart.ChartSet _ = this;
                ((IDisposable)this._chartWrap).Dispose();
                _.disposeCurReqOpt();
                Trading.Chart.DrawingItemLib.store.ClearAll();
            }

            /// <summary>
            /// Looks up the saved parameters of indKey for the current _dType through
            /// ChartUtil.toIndPrms.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal FSharpList<Tuple<string, Tuple<object, Trading.Chart.TypeOfValue>>> toCurDTypePrms(string indKey, Tuple<string, Tuple<
                DataType, Tuple<string, double>[]>[]>[] savedPrms) { return ChartUtil.toIndPrms(indKey, this._dType, savedPrms); }
            /// <summary>
            /// Adds the indicator to the chart with the two extra lists left empty, then publishes
            /// the new node in the given slot.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1, 1 })]
            internal void addCNode(CommonUtil.Subject<FSharpOption<CalcNode>> cNodeOptSub, string indKey, FSharpList<Tuple<string,
                  Tuple<object, Trading.Chart.TypeOfValue>>> prms)
            {
                CalcNode narg = this._chartWrap.AddIndicator(indKey, prms, FSharpList<Tuple<string, bool>>.Empty, FSharpList<double>.Empty);
                cNodeOptSub.Value = FSharpOption<CalcNode>.Some(narg);
            }

            /// <summary>
            /// Runs from SessionsReceiver on a requester's first reply. hKey is that requester's
            /// guid, so the new data node is keyed the way the provider expects when the chart
            /// registers its handler.
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1, 1 })]
            internal void setDataNodeToController(string hKey, int decNum, Tuple<DateTime, Session[]>[] sessions)
            {
                Log.logF.Invoke(Log.LogType.LTDEBUG, "===========setDataNodeToCont");

                // The data node cannot be built without session times, so an empty array fails
                // fast. DelayedStartAsync's TryWith will log this and show the prompt.
                if (sessions.Length == 0)
                {
                    throw new Exception("sessions isn't set");
                }

                // Both indicator slots are cleared before the data node is replaced, because the
                // old calc nodes belong to the previous node.
                this._mainCNodeOptSub.Value = null;
                this._subCNodeOptSub.Value = null;
                // Arguments: key, empty name, data type, sessions, decimal count, and a fixed 300.
                SymbolDataNode dataNode = this._controller.SetData2.Invoke(new
                    Tuple<string, string, DataType, Tuple<DateTime, Session[]>[], FSharpOption<int>,
                    FSharpOption<int>>(hKey, "", this._dType, sessions, FSharpOption<int>.Some(decNum), FSharpOption<int>.Some(300)));

                Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<
                DataType, Tuple<string, double>[]>[]>[], DataType, ChartUtil.ReqType, bool> tuple = ChartUtil.savedSetting();
                // Only the saved parameter table (Item3) is used here; the other saved fields play
                // no part in restoring indicators.
                Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms = tuple.Item3;
                FSharpOption<string> arg00_LAST = this._mainOpt;
                // Recreates the remembered main and sub indicators on the new node, using the
                // parameters saved for the current data type. A None key adds nothing.
                OptionModule.Iterate<string>(Chart.CreateAddCNodeHandler(this, savedPrms, this._mainCNodeOptSub), arg00_LAST);

                arg00_LAST = this._subOpt;
                OptionModule.Iterate<string>(Chart.CreateAddCNodeHandler(this, savedPrms, this._subCNodeOptSub), arg00_LAST);
            }

            /// <summary>
            /// Stops the current requester, if there is one, and leaves it in _curReqOpt so that
            /// StartReq can resume it.
            /// </summary>
            internal void stopCurReqOpt() { OptionModule.Iterate<ChDataRequester>(new StopRequestAction(), this._curReqOpt); }
            /// <summary>
            /// Disposes the current requester, if there is one, and clears _curReqOpt through
            /// DisposeRequestAction.
            /// </summary>
            internal void disposeCurReqOpt() { OptionModule.Iterate<ChDataRequester>(new DisposeRequestAction(this), this._curReqOpt); }
            /// <summary>
            /// Builds a fresh bridge and requester under a new guid key. The previous requester is
            /// disposed first, so its late responses no longer reach the chart.
            /// </summary>
            internal void createReqSet(bool startReq)
            {
                Chart.ChartSet _ = this;
                _.disposeCurReqOpt();
                // Each requester gets a new key, so a handler the chart registers under an older
                // key no longer matches in BridgeProvider.regCh.
                string guidS = Guid.NewGuid().ToString();
                DataHandlerBridge bridge = new DataHandlerBridge();
                // Registered under the new guid before any data is queued. The provider then
                // attaches only handlers for this key.
                this._prov.RegistBridge(guidS, bridge);
                FSharpOption<DateTime> lastDtOpt;
                FSharpOption<ChDatum[]> curDataOpt = this._dataOpt;
                // Preset bars are queued into the bridge as its initial batch, and their last time
                // starts the polling there rather than with a 500-bar request. _dataOpt is
                // consumed once and cleared.
                if (curDataOpt != null)
                {
                    ChDatum[] dat = curDataOpt.Value;

                    string a = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, string>>(
                        new PrintfFormat<FSharpFunc<int, string>, Unit, string, string, int>
                        ("## procData by dataOpt len=%d")).Invoke(
                        dat.Length);
                    Log.logF.Invoke(Log.LogType.LTDEBUG, a);
                    // Queued before any handler exists. The bridge holds the batch until the chart
                    // registers and then passes it to OnInitial, provided it is non-empty.
                    bridge.ProcData(dat);
                    this._dataOpt = null;
                    lastDtOpt = ChartUtil3.toLastDtOpt(dat);
                }
                else
                {
                    // None makes the first query ask for the fixed count and keeps
                    // HasAccountUserAndDate false until a time is known.
                    lastDtOpt = null;
                }
                FSharpEvent<Unit> recvEvt = this._recvEvt;
                FSharpEvent<string> errEvt = this._errEvt;
                FSharpEvent<ChartUtil.ChartInfo> infoEvt = this._infoEvt;
                FSharpEvent<JToken> jObjEvt = this._jObjEvt;
                Tuple<FSharpEvent<Unit>, FSharpEvent<string>, FSharpEvent<ChartUtil.ChartInfo>, FSharpEvent<JToken>> tuple =
                    new Tuple<FSharpEvent<Unit>, FSharpEvent<string>, FSharpEvent<ChartUtil.ChartInfo>, FSharpEvent<JToken>>(
                      recvEvt, errEvt, infoEvt, jObjEvt);
                // The requester shares this set's events, so subscribers carry over across
                // restarts.
                ChDataRequester req = new ChDataRequester(this.ticket.contents, this._dType, this._reqType, bridge, tuple, lastDtOpt, new SetDataNodeAction(this, guidS), this.setAsDelayF);
                if (startReq)
                {
                    req.startReq();
                }
                // Stored even when not started. StartReq then reuses it and does not create a new
                // one.
                this._curReqOpt = FSharpOption<ChDataRequester>.Some(req);
            }
            /// <summary>
            /// Handles four cases of current node and requested key: the same key updates
            /// parameters in place, an empty slot adds, a None key removes, and a different key
            /// replaces. Example: a main slot holding "X" with request Some "Y" removes X, adds Y
            /// and stores Some "Y".
            /// </summary>
            [CompilationArgumentCounts(new[] { 1, 1 })]
            internal void setIndicator(bool isMain, FSharpOption<string> indKeyOpt)
            {
                Chart.ChartSet _ = this;
                CommonUtil.Subject<FSharpOption<CalcNode>> cNodeOptSub = isMain ? _._mainCNodeOptSub : _._subCNodeOptSub;
                Tuple<FSharpOption<string>, FSharpOption<string>, Tuple<string, Tuple<
                DataType, Tuple<string, double>[]>[]>[], DataType, ChartUtil.ReqType, bool> tuple = ChartUtil.savedSetting();
                Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms = tuple.Item3;
                FSharpOption<CalcNode> cNodeOpt = cNodeOptSub.Value;
                // Same indicator key as the current one: only its parameters are reapplied, and
                // the node is not rebuilt.
                if (cNodeOpt != null && indKeyOpt != null && string.Equals(cNodeOpt.Value.IndicatorInfo.Key, indKeyOpt.Value))
                {
                    string key = indKeyOpt.Value;
                    CalcNode final = cNodeOpt.Value;
                    _._chartWrap.UpdateIndicatorInfo(Trading.Chart.Proto.Util.applyPrmToCalcNode(_.toCurDTypePrms(key, savedPrms),
                        FSharpList<Tuple<string, bool>>.Empty, FSharpList<double>.Empty, final));
                }
                else if (cNodeOpt == null)
                {
                    // When both the node and the key are None the chart is not touched, though the
                    // None key is still remembered below.
                    if (indKeyOpt != null)
                    {
                        string key = indKeyOpt.Value;
                        this.addCNode(cNodeOptSub, key, this.toCurDTypePrms(key, savedPrms));
                    }
                }
                else if (indKeyOpt == null)
                {
                    CalcNode final = cNodeOpt.Value;
                    _._chartWrap.RemoveIndicator(final);
                    cNodeOptSub.Value = null;
                }
                else
                {
                    string key = indKeyOpt.Value;
                    CalcNode final = cNodeOpt.Value;
                    _._chartWrap.RemoveIndicator(final);
                    this.addCNode(cNodeOptSub, key, this.toCurDTypePrms(key, savedPrms));
                }

                // The key is remembered so that setDataNodeToController can restore it after the
                // next data reset.
                if (isMain)
                {
                    _._mainOpt = indKeyOpt;
                }
                else
                {
                    _._subOpt = indKeyOpt;
                }
            }
            internal void setTLMode(TLineMode mode)
            {
                // Tag 1 is create, 2 is move and 3 is delete. TLNone and any other tag fall back
                // to no view operation.
                switch (mode.Tag)
                {
                    case 1:
                        {
                            this._controller.Chart.SetCreateTLine(false);
                            return;
                        }
                    case 2:
                        {
                            this._controller.Chart.SetMoveDItem(false);
                            return;
                        }
                    case 3:
                        {
                            this._controller.Chart.SetDeleteDItem();
                            return;
                        }
                    default:
                        {
                            this._controller.Chart.SetViewOpNone();
                            return;
                        }
                }
            }
            /// <summary>
            /// None when the main data is not a ChDatum series (a tag other than 1) or there is no
            /// main data.
            /// </summary>
            internal FSharpOption<ChDatum[]> dataOpt()
            {
                return OptionModule.Bind<SymbolDataNode, ChDatum[]>(new ExtractDataOpt(), this._chartWrap.View.MainData);
            }
            /// <summary>
            /// Starts the existing requester if there is one. Otherwise it creates one and starts
            /// it.
            /// </summary>
            internal void startReq()
            {
                Chart.ChartSet _ = this;
                FSharpOption<ChDataRequester> curReqOpt = this._curReqOpt;
                if (curReqOpt != null)
                {
                    ChDataRequester req = curReqOpt.Value;
                    // Reusing the requester keeps its bridge and _lastDtOpt, so polling resumes
                    // from the last received time rather than reloading the chart.
                    req.startReq();
                }
                else
                {
                    _.createReqSet(true);
                }
            }
        }

        /// <summary>
        /// Hook that the chart wrapper applies to each indicator's info when the indicator is
        /// created. It delegates to ChartUtil.modifyIndInfoOnCreation.
        /// </summary>
        [Serializable]
        internal sealed class IndicatorInfoModifier : FSharpFunc<Trading.Chart.BaseTypes.IndicatorInfo, Trading.Chart.BaseTypes.IndicatorInfo>
        {
            internal IndicatorInfoModifier()
            {
            }
            public override Trading.Chart.BaseTypes.IndicatorInfo Invoke(Trading.Chart.BaseTypes.IndicatorInfo indInfo)
            {
                return ChartUtil.modifyIndInfoOnCreation(indInfo);
            }
        }

        [Serializable]
        internal sealed partial class ReadVHandlerConfigurer : FSharpFunc<ReadVHandler, Unit>
        {
            public ChartSet @this;
            public override Unit Invoke(ReadVHandler rVH)
            {
                rVH.InfoPosType = Trading.Chart.Proto.Util.RVHInfoPosType.NewLeftOrRight(50d, 5d, 15d);
                rVH.ReadVTitleFont = new MisaNo.UI.Primitive.Font(ChartUtil._titleFont, 10d, MisaNo.UI.Primitive.FontType.FTBold);
                rVH.ReadVNumFont = new MisaNo.UI.Primitive.Font(ChartUtil._numFont, 10d, MisaNo.UI.Primitive.FontType.FTBold);
                rVH.CrossCursorFont = new MisaNo.UI.Primitive.Font(ChartUtil._numFont, 10d, MisaNo.UI.Primitive.FontType.FTBold);
                rVH.DrawTriOnX = true;
                rVH.CrossCursorLblAdjustY = -1d;
                // This replaces the cross-cursor font set three lines above, so the 12-point
                // regular font is the one used.
                rVH.CrossCursorFont = new MisaNo.UI.Primitive.Font(ChartUtil._numFont, 12d, MisaNo.UI.Primitive.FontType.FTRegular);
                // Installs this handler as the view's only optional mouse source, replacing any
                // earlier list.
                LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<Trading.Chart.TSView>((object)this.@this._chartWrap.View).OptionalMHSrcs =
                    FSharpList<MisaNo.UI.Primitive.IMouseHandlerSource>.Cons(rVH, FSharpList<MisaNo.UI.Primitive.IMouseHandlerSource>.Empty);
                return null;
            }
        }

        /// <summary>
        /// Supplies the constant 10 to toChTenkanProc as a function, which the tenkan process calls
        /// when it needs the value.
        /// </summary>
        [Serializable]
        internal sealed class ReturnTen : FSharpFunc<Unit, int>
        {
            internal ReturnTen()
            {
            }
            public override int Invoke(Unit unitVar)
            {
                return 10;
            }
        }

        /// <summary>
        /// Supplies the constant 0.5 to toChTenkanProc in the same way as ReturnTen.
        /// </summary>
        [Serializable]
        internal sealed class ReturnHalf : FSharpFunc<Unit, double>
        {
            internal ReturnHalf()
            {
            }
            public override double Invoke(Unit unitVar)
            {
                return 0.5;
            }
        }

        /// <summary>
        /// Called by the chart wrapper to build view properties. It passes the captured tenkan
        /// process and optional read-value handler, with the chart's own arguments, to
        /// ChartUtil.viewPropF.
        /// </summary>
        [Serializable]
        internal sealed class ViewPropertyFactory : OptimizedClosures.FSharpFunc<Trading.Chart.Chart, FSharpMap<string, bool>, Trading.Chart.BaseTypes.ChartUIInteraction, FSharpFunc<string, MisaNo.UI.Primitive.Color>, Trading.Chart.BaseTypes.ViewProperty>
        {
            public Trading.Chart.Tenkan.TenkanProc<ChDatum> tProc;
            public FSharpOption<ReadVHandler> readVHOpt;
            internal ViewPropertyFactory(Trading.Chart.Tenkan.TenkanProc<ChDatum> tProc, FSharpOption<ReadVHandler> readVHOpt)
            {
                this.tProc = tProc;
                this.readVHOpt = readVHOpt;
            }
            public override Trading.Chart.BaseTypes.ViewProperty Invoke(Trading.Chart.Chart chart, FSharpMap<string, bool> kvMap, Trading.Chart.BaseTypes.ChartUIInteraction uiIntera, FSharpFunc<string, MisaNo.UI.Primitive.Color> colorF)
            {
                return ChartUtil.viewPropF(readVHOpt, tProc, chart, kvMap, uiIntera, colorF);
            }
        }

        [Serializable]
        internal sealed partial class TLineModeSetter : FSharpFunc<TLineMode, Unit>
        {
            public ChartSet @this;
            [DebuggerNonUserCode]
            internal TLineModeSetter(ChartSet @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(TLineMode mode)
            {
                this.@this.setTLMode(mode);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class AddCNodeForKey : FSharpFunc<string, Unit>
        {
            /// <summary>
            /// The saved parameter table that ChartUtil.savedSetting returned when this handler was
            /// made.
            /// </summary>
            public Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms;
            public CommonUtil.Subject<FSharpOption<CalcNode>> cnOptSub;
            public ChartSet @this;
            [DebuggerNonUserCode]
            internal AddCNodeForKey(Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms, CommonUtil.Subject<FSharpOption<CalcNode>> cnOptSub, ChartSet @this)
            {
                this.savedPrms = savedPrms; this.cnOptSub = cnOptSub; this.@this = @this;
            }
            public override Unit Invoke(string iKey)
            {
                // _dType is read when the key is applied, not when the handler was made.
                this.@this.addCNode(cnOptSub, iKey, this.@this.toCurDTypePrms(iKey, savedPrms));
                return null;
            }
        }

        [Serializable]
        internal sealed class StopRequestAction : FSharpFunc<ChDataRequester, Unit>
        {
            internal StopRequestAction()
            {
            }
            public override Unit Invoke(ChDataRequester req)
            {
                req.stopReq();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class DisposeRequestAction : FSharpFunc<ChDataRequester, Unit>
        {
            public ChartSet @this;
            [DebuggerNonUserCode]
            internal DisposeRequestAction(ChartSet @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(ChDataRequester req)
            {
                // The set's reference is cleared as well, so StartReq creates a new requester
                // afterwards.
                req.dispose();
                this.@this._curReqOpt = null;
                return null;
            }
        }

        [Serializable]
        internal sealed partial class SetDataNodeAction : OptimizedClosures.FSharpFunc<int, Tuple<DateTime, Session[]>[], Unit>
        {
            /// <summary>
            /// Holds the requester's guid key, so the requester has to supply only the decimal
            /// count and the sessions.
            /// </summary>
            public ChartSet @this;
            public string guidS;
            [DebuggerNonUserCode]
            internal SetDataNodeAction(ChartSet @this, string guidS)
            {
                this.@this = @this; this.guidS = guidS;
            }
            public override Unit Invoke(int decNum, Tuple<DateTime, Session[]>[] sessions)
            {
                this.@this.setDataNodeToController(guidS, decNum, sessions);
                return null;
            }
        }

        [Serializable]
        internal sealed class ExtractDataOpt : FSharpFunc<SymbolDataNode, FSharpOption<ChDatum[]>>
        {
            internal ExtractDataOpt()
            {
            }
            public override FSharpOption<ChDatum[]> Invoke(SymbolDataNode sNode)
            {
                TypedSeriesPair pair = sNode.VSeries;
                // Tag 1 is the ChDatum series case, and the cast below depends on that check. Any
                // other series type gives None.
                if (pair.Tag == 1)
                {
                    TypedSeriesPair.ChDatumSerPair chPair = (TypedSeriesPair.ChDatumSerPair)pair;
                    Trading.Chart.ProcessorBase.SeriesPair<ChDatum> value = chPair.Item;
                    return FSharpOption<ChDatum[]>.Some(value.Series.Values);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
