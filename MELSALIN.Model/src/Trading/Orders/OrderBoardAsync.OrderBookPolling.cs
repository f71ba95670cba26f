/*
 * Requests and applies an order book for the full order board view model, using F# function
 * objects and async steps. OrderBookRequestStarter starts a GET against "OrderBookPanel" and
 * stores the request handle on the view model. It passes in a ticket query string, a polling test
 * and JObjHandler, which hands each (asPoll, JSON) pair to jObjF. PollRefreshAsync applies one
 * response: it clears the pull-refresh flag, calls procInitial for the first non-poll response,
 * then runs ProcessOrderUpdate. ProcessOrderUpdate feeds reqSA, replaces orders, positions and
 * capacity items for non-poll responses, and then flattens the payload into the key-value owner.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using Microsoft.FSharp.Collections;
using System.Net.Http;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.CommonType;
using static MELSALIN.Model.Items;
using static MELSALIN.Model.OrderUtil;
using static MELSALIN.Model.RestUtil;
using Newtonsoft.Json.Linq;
using Microsoft.FSharp.Core.CompilerServices;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
namespace Trading.Orders
{
    internal static partial class OrderBoardAsync
    {
        /// <summary>Whether a board row holding several orders may be replaced at once (OrderFullBoardUtil._allowRepMultiOrds); off until the app turns it on.</summary>
        internal static bool IsEnabled = false;

        internal sealed partial class CorrectionContext : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            /// <summary>
            /// Runs BeginCorrectionAsync inside a try/finally whose finally step is
            /// EndCorrectionUnit, so the end step runs even when the begin step throws or is
            /// cancelled.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Delay defers building the begin step until the async actually runs, so any
                // exception it raises stays inside the try/finally.
                FSharpAsync<Unit> computation1 = DefaultAsyncBuilder.Delay<Unit>(new BeginCorrectionAsync(this.@this, side, row, Orders));
                FSharpFunc<Unit, Unit> part2 = new EndCorrectionUnit(this.@this);
                return AsyncPrimitives.MakeAsync<Unit>(new TryFinallyCorrectionAsync(computation1, part2));
            }
        }

        /// <summary>
        /// A thunk that returns the decimal it was built with on every call.
        /// </summary>
        [Serializable]
        internal sealed class ConstantDecimal : FSharpFunc<Unit, decimal>
        {
            public decimal Value;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ConstantDecimal(decimal tn)
            {
                this.Value = tn;
            }

            public override decimal Invoke(Unit unitVar0)
            {
                return this.Value;
            }
        }

        /// <summary>
        /// Takes unit and scrolls the board's rows view model to the current row.
        /// </summary>
        [Serializable]
        internal sealed class JumpToCurrentClosure : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal JumpToCurrentClosure(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this._rowsVM.JumpToCurrent(false);
                // Null is the F# unit value.
                return null;
            }
        }

        /// <summary>
        /// Fixes jObj and first so that convSAF can be applied to tokens through a one-argument
        /// function.
        /// </summary>
        [Serializable]
        internal sealed class ConvertSafClosure : FSharpFunc<JToken, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            public JToken jObj;

            public bool first;

            internal ConvertSafClosure(OrderFullBoardVM @this, JToken jObj, bool first)
            {
                this.@this = @this;
                this.jObj = jObj;
                this.first = first;
            }

            public override Unit Invoke(JToken jt)
            {
                this.@this.convSAF(jt, this.jObj, this.first);
                return null;
            }
        }

        /// <summary>
        /// A unit-to-unit function with no effect, usable where a callback is required but nothing
        /// should happen.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnit : FSharpFunc<Unit, Unit>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal NoOpUnit()
            {
            }

            public override Unit Invoke(Unit _arg8)
            {
                return null;
            }
        }

        /// <summary>
        /// Predicate that keeps an Ordering only when its isActive flag is set.
        /// </summary>
        [Serializable]
        internal sealed class ActiveOrderingFilter : FSharpFunc<Ordering, bool>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ActiveOrderingFilter()
            {
            }

            public override bool Invoke(Ordering ord)
            {
                return ord.isActive;
            }
        }

        [Serializable]
        internal sealed partial class SetKvAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            public JToken jObj;

            internal SetKvAsync(OrderFullBoardVM @this, JToken jObj)
            {
                this.@this = @this;
                this.jObj = jObj;
            }

            /// <summary>
            /// Casts the payload to JObject, so a payload that is not a JSON object throws here. It
            /// then flattens the JSON and hands the result to SetKV. The work is done synchronously
            /// and an empty async is returned.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                this.@this._kvOwner.SetKV(RestUtil.FlattenJson(true, "", (JObject)this.jObj));
                return DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Continuation for a bind: it ignores the unit result of the first step and returns the
        /// stored second computation.
        /// </summary>
        [Serializable]
        internal sealed class SecondStepThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SecondStepThunk(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        [Serializable]
        internal sealed class BindActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal BindActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// Runs computation1 in the given activation and then part2 with its result, so both
            /// steps share one cancellation and continuation context.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class ProcessOrderUpdate : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            public bool asPoll;

            public JToken jObj;

            public bool first;

            internal ProcessOrderUpdate(OrderFullBoardVM @this, bool asPoll, JToken jObj, bool first)
            {
                this.@this = @this;
                this.asPoll = asPoll;
                this.jObj = jObj;
                this.first = first;
            }

            /// <summary>
            /// Every step before the final bind runs when Invoke is called. Only the key-value
            /// update is deferred into the returned async, so SetKV always comes after reqSA and
            /// the collection updates.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // A poll response wraps its payload in a ResultList array, and only the first
                // entry is used. Any other response is itself the payload.
                JToken asArq = this.asPoll ? ((JArray)this.jObj["ResultList"]).First : this.jObj;
                // Called for both kinds of response. first tells reqSA whether this payload is the
                // initial snapshot.
                this.@this.reqSA(asArq, this.first);
                FSharpAsync<Unit> computation0;
                // Only non-poll responses go through this branch. It replaces orders, position
                // summaries and available-capacity items, while a poll updates only through reqSA
                // and SetKV.
                if (!this.asPoll)
                {
                    // Reads the "OrderingList" array from the payload with the shared ordering
                    // parser.
                    Ordering[] oss = JsonParseUtil.parse<Ordering[]>(JsonParseUtil.parseAt<Ordering[]>("OrderingList", JsonParseUtil.arrayAs<Ordering>(ModelCommonUtil.orderingParser)), asArq);
                    // Inactive orders are dropped before publishing. For example, three parsed
                    // orders of which one is inactive leave two.
                    Ordering[] oss2 = ArrayModule.Filter<Ordering>(new ActiveOrderingFilter(), oss);
                    OrderingSet _ordsSet = this.@this._ordsSet;
                    // Assigns the whole filtered array to the order set, replacing the previous
                    // contents rather than merging.
                    _ordsSet._ordsSub.Value = oss2;
                    // Position summaries come from the "PositionSummaryReal" section and are
                    // converted to an F# list before they are stored.
                    FSharpList<PosSum> pos = ListModule.OfArray<PosSum>(JsonParseUtil.parse<PosSum[]>(ModelCommonUtil.posSumsParser("PositionSummaryReal"), asArq));
                    PosSumSet _posSumSet = this.@this._posSumSet;
                    _posSumSet._posSumsSub.Value = pos;
                    Items.ObservableItems<KVOwner> _avCapInfos = this.@this._avCapInfos;
                    KVOwner[] items = OrderUtil.avCapsToKVItems(JsonParseUtil.parse<Tuple<string, string, string>[]>(OrderUtil.avCapsParser, asArq));
                    // The item array is swapped first and the change event fires afterwards, so
                    // handlers read the new items.
                    _avCapInfos._items = items;
                    _avCapInfos._itemsChgdEvt.Trigger(null);
                    computation0 = DefaultAsyncBuilder.Zero();
                }
                else
                {
                    computation0 = DefaultAsyncBuilder.Zero();
                }
                // Both branches produce an empty async, so this bind exists only to put SetKvAsync
                // after the work already done above.
                FSharpAsync<Unit> computation1 = computation0;
                FSharpAsync<Unit> computation2 = DefaultAsyncBuilder.Delay<Unit>(new SetKvAsync(this.@this, asArq));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new SecondStepThunk(computation2);
                return AsyncPrimitives.MakeAsync<Unit>(new BindActivation(computation1, part2));
            }
        }

        /// <summary>
        /// Same role as SecondStepThunk: it discards the first step's unit result and returns the
        /// stored follow-up.
        /// </summary>
        [Serializable]
        internal sealed class AfterPollThunk : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AfterPollThunk(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Binds computation1 to part2 in the caller's activation, like BindActivation.
        /// </summary>
        [Serializable]
        internal sealed class ChainActivation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ChainActivation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed class PollRefreshAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            public bool asPoll;

            public JToken jObj;

            internal PollRefreshAsync(OrderFullBoardVM @this, bool asPoll, JToken jObj)
            {
                this.@this = @this;
                this.asPoll = asPoll;
                this.jObj = jObj;
            }

            /// <summary>
            /// Like ProcessOrderUpdate, the work before the bind runs when Invoke is called, and
            /// only ProcessOrderUpdate is deferred.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The pull-to-refresh flag is cleared before any of the response is processed.
                this.@this._rowsVM.PullRefreshingSub.Value = false;
                // Null is None for _osInfoOpt. Example: the first direct fetch, with no info yet
                // and asPoll false, gives true and runs procInitial. A later poll gives false.
                bool initialProc = this.@this._osInfoOpt == null && !this.asPoll;
                FSharpAsync<Unit> computation1;
                if (initialProc)
                {
                    // procInitial gets the raw response. ProcessOrderUpdate receives the same
                    // object afterwards and unwraps it itself.
                    this.@this.procInitial(this.jObj);
                    computation1 = DefaultAsyncBuilder.Zero();
                }
                else
                {
                    computation1 = DefaultAsyncBuilder.Zero();
                }
                FSharpAsync<Unit> computation2 = computation1;
                // initialProc becomes ProcessOrderUpdate's first flag, so the same response is
                // marked as the initial snapshot there too.
                FSharpAsync<Unit> computation3 = DefaultAsyncBuilder.Delay<Unit>(new ProcessOrderUpdate(this.@this, this.asPoll, this.jObj, initialProc));
                FSharpFunc<Unit, FSharpAsync<Unit>> part2 = new AfterPollThunk(computation3);
                return AsyncPrimitives.MakeAsync<Unit>(new ChainActivation(computation2, part2));
            }
        }

        [Serializable]
        internal sealed partial class TicketQueryString : FSharpFunc<Unit, string>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal TicketQueryString(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Reads _ticketRef at call time rather than at construction, so the query follows
            /// whichever ticket is current.
            /// </summary>
            public override string Invoke(Unit unitVar0)
            {
                Ticket tkt = this.@this._ticketRef.contents;
                // Example: a ticket whose ToString is "T1" gives
                // "Ticket=T1&DepthFlag=true&WithOrderBook=true".
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string>("Ticket=%s")).Invoke(tkt.ToString()) + "&DepthFlag=true&WithOrderBook=true";
            }

        }

        [Serializable]
        internal sealed partial class IsPollingFlag : FSharpFunc<Unit, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal IsPollingFlag(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Asks the view model's asPolling on every call instead of caching the answer.
            /// </summary>
            public override bool Invoke(Unit a)
            {
                return this.@this.asPolling();
            }
        }

        [Serializable]
        internal sealed partial class JObjHandler : OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            internal JObjHandler(OrderFullBoardVM @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// A two-argument closure that passes the poll flag and JSON response straight to jObjF
            /// and returns its async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(bool asPoll, JToken jObj)
            {
                return this.@this.jObjF(asPoll, jObj);
            }
        }

        [Serializable]
        internal sealed class OrderBookRequestStarter : FSharpFunc<string, Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public OrderFullBoardVM @this;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public string QueryId;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpOption<int> Limit;

            internal OrderBookRequestStarter(OrderFullBoardVM @this, string QueryId, FSharpOption<int> Limit)
            {
                this.@this = @this;
                this.QueryId = QueryId;
                this.Limit = Limit;
            }

            /// <summary>
            /// The uId argument is not used. The request depends only on the view model, QueryId
            /// and Limit.
            /// </summary>
            public override Unit Invoke(string uId)
            {
                // Builds a GET for "OrderBookPanel" with QueryId as the query, a null body and the
                // ticket query function. It also passes the polling test, Limit and the response
                // handler. The returned IDisposable is stored as Some in _reqDOpt, replacing any
                // handle already there.
                this.@this._reqDOpt = FSharpOption<IDisposable>.Some(RestUtil.startReq(HttpMethod.Get, "OrderBookPanel", QueryParam.NewQ(this.QueryId), null, FSharpOption<QueryParam>.Some(QueryParam.NewQF(new TicketQueryString(this.@this))), new IsPollingFlag(this.@this), this.Limit, new JObjHandler(this.@this), true, new ModeFlags(false, true)));
                return null;
            }
        }


    }
}
