/*
 * Builds the JSON parsers for a stock price analysis reply, and the function objects that
 * StockPriceAnalysisVM passes around for requests, results and pane toggles. Most parsers read one
 * named key with a sub-parser, fall back to an empty default through <|> when that fails, and then
 * bind the value through an SPAnalysisUtil step. CloseValueParser and ResultSymbolsParser have no
 * fallback, so when they fail the parse fails. SymbolRequestAsync builds the REST call; its parsed
 * result reaches conpFSub through ConpFSubHandler, and a failure goes to NoOpUnitHandler.
 * RequestSubWithIndex turns a zero-based position into the one-based index that reqSub takes, and
 * the two toggle classes flip a flag on the view model to choose which left/right pair of values
 * is shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model;
using KVTuple = System.Tuple<MELSALIN.Model.KVOwner, MELSALIN.Model.KVOwner, MELSALIN.Model.KVOwner, MELSALIN.Model.KVOwner>;

namespace Trading.Orders
{
    internal static partial class StockPriceAnalysisParsers
    {
        /// <summary>
        /// Reads "Industry" as a token sequence through TokenSequenceCopy. A missing key or a
        /// failed conversion gives an empty sequence instead of a failure, so the Bind step always
        /// receives a sequence, possibly empty, which TokenStringsToList turns into the string
        /// list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<FSharpList<string>> IndustryParser =
            JsonParseUtil.jparser.Bind<IEnumerable<JToken>, FSharpList<string>>(
                FSharpFunc<JsonParseUtil.JsonParser<IEnumerable<JToken>>, IEnumerable<JToken>>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<IEnumerable<JToken>>(),
                    JsonParseUtil.atAs<IEnumerable<JToken>>("Industry", new SPAnalysisUtil.TokenSequenceCopy()),
                    SeqModule.Empty<JToken>()),
                new SPAnalysisUtil.TokenStringsToList());

        /// <summary>
        /// Same shape as IndustryParser but for the "Buy" key, and the sequence goes to
        /// OutperformBinder, which yields a KVOwner instead of a list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVOwner> BuyParser =
            JsonParseUtil.jparser.Bind<IEnumerable<JToken>, KVOwner>(
                FSharpFunc<JsonParseUtil.JsonParser<IEnumerable<JToken>>, IEnumerable<JToken>>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<IEnumerable<JToken>>(),
                    JsonParseUtil.atAs<IEnumerable<JToken>>("Buy", new SPAnalysisUtil.TokenSequenceCopyB()),
                    SeqModule.Empty<JToken>()),
                new SPAnalysisUtil.OutperformBinder());

        /// <summary>
        /// The fallback KVOwner is created once, when this field is initialized, so every parse
        /// that falls back returns that same instance; this also holds for the other KVOwner and
        /// tuple defaults below. PriceTableParser reads the value under "AnalystRatingTable".
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVOwner> AnalystRatingTableParser =
            JsonParseUtil.jparser.Bind<KVOwner, KVOwner>(
                FSharpFunc<JsonParseUtil.JsonParser<KVOwner>, KVOwner>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVOwner>(),
                    JsonParseUtil.parseAt<KVOwner>("AnalystRatingTable", SPAnalysisUtil.PriceTableParser),
                    new KVOwner()),
                new SPAnalysisUtil.KvPassthroughA());

        /// <summary>
        /// Reads "AnalystConsensus" with ConsensusTableParser and falls back to this field's own
        /// shared empty KVOwner.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVOwner> AnalystConsensusParser =
            JsonParseUtil.jparser.Bind<KVOwner, KVOwner>(
                FSharpFunc<JsonParseUtil.JsonParser<KVOwner>, KVOwner>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVOwner>(),
                    JsonParseUtil.parseAt<KVOwner>("AnalystConsensus", SPAnalysisUtil.ConsensusTableParser),
                    new KVOwner()),
                new SPAnalysisUtil.KvPassthroughB());

        /// <summary>
        /// Reads "Contents" as a rating distribution. ContentSymbolsParser and ContentsTableParser
        /// read the same key with other sub-parsers, so the parser chosen decides how that value is
        /// read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVOwner> ContentsParser =
            JsonParseUtil.jparser.Bind<KVOwner, KVOwner>(
                FSharpFunc<JsonParseUtil.JsonParser<KVOwner>, KVOwner>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVOwner>(),
                    JsonParseUtil.parseAt<KVOwner>("Contents", SPAnalysisUtil.RatingDistributionParser),
                    new KVOwner()),
                new SPAnalysisUtil.KvPassthroughC());

        /// <summary>
        /// Falls back to FSharpList&lt;string&gt;.Empty when "ComparisonStocks" is absent or
        /// comparisonStocksParser fails.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<FSharpList<string>> ComparisonStocksParser =
            JsonParseUtil.jparser.Bind<FSharpList<string>, FSharpList<string>>(
                FSharpFunc<JsonParseUtil.JsonParser<FSharpList<string>>, FSharpList<string>>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<FSharpList<string>>(),
                    JsonParseUtil.parseAt<FSharpList<string>>("ComparisonStocks", SPAnalysisUtil.comparisonStocksParser),
                    FSharpList<string>.Empty),
                new SPAnalysisUtil.StringListPassthroughB());

        /// <summary>
        /// Reads the "ValuationAnalysis" key as a string list; ValuationAnalysisTableParser reads
        /// the same key as a tuple of four KVOwners.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<FSharpList<string>> ValuationAnalysisParser =
            JsonParseUtil.jparser.Bind<FSharpList<string>, FSharpList<string>>(
                FSharpFunc<JsonParseUtil.JsonParser<FSharpList<string>>, FSharpList<string>>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<FSharpList<string>>(),
                    JsonParseUtil.parseAt<FSharpList<string>>("ValuationAnalysis", SPAnalysisUtil.StockListParser),
                    FSharpList<string>.Empty),
                new SPAnalysisUtil.StringListPassthroughC());

        /// <summary>
        /// Reads "Contents" as a list of symbols with SectorStocksParser, and falls back to an
        /// empty list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<FSharpList<string>> ContentSymbolsParser =
            JsonParseUtil.jparser.Bind<FSharpList<string>, FSharpList<string>>(
                FSharpFunc<JsonParseUtil.JsonParser<FSharpList<string>>, FSharpList<string>>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<FSharpList<string>>(),
                    JsonParseUtil.parseAt<FSharpList<string>>("Contents", SPAnalysisUtil.SectorStocksParser),
                    FSharpList<string>.Empty),
                new SPAnalysisUtil.StringListPassthroughD());

        /// <summary>
        /// Has no &lt;|&gt; fallback: when "CloseValue" is missing or TokenSequenceCopyC fails, the
        /// whole parser fails instead of yielding empty owners. HistoricalRatingBinder turns the
        /// token sequence into the four-owner tuple.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVTuple> CloseValueParser =
            JsonParseUtil.jparser.Bind<IEnumerable<JToken>, KVTuple>(
                JsonParseUtil.atAs<IEnumerable<JToken>>("CloseValue", new SPAnalysisUtil.TokenSequenceCopyC()),
                new SPAnalysisUtil.HistoricalRatingBinder());

        /// <summary>
        /// The default is one tuple of four distinct empty KVOwners, built once at field
        /// initialization and shared by every fallback.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVTuple> ValuationRatingTableParser =
            JsonParseUtil.jparser.Bind<KVTuple, KVTuple>(
                FSharpFunc<JsonParseUtil.JsonParser<KVTuple>, KVTuple>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVTuple>(),
                    JsonParseUtil.parseAt<KVTuple>("ValuationRatingTable", SPAnalysisUtil.ValuationTableParser),
                    new KVTuple(new KVOwner(), new KVOwner(), new KVOwner(), new KVOwner())),
                new SPAnalysisUtil.TuplePassthroughA());

        /// <summary>
        /// Reads "ValuationAnalysis" with ForecastTableParser into the four-owner tuple, with the
        /// same kind of empty default.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVTuple> ValuationAnalysisTableParser =
            JsonParseUtil.jparser.Bind<KVTuple, KVTuple>(
                FSharpFunc<JsonParseUtil.JsonParser<KVTuple>, KVTuple>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVTuple>(),
                    JsonParseUtil.parseAt<KVTuple>("ValuationAnalysis", SPAnalysisUtil.ForecastTableParser),
                    new KVTuple(new KVOwner(), new KVOwner(), new KVOwner(), new KVOwner())),
                new SPAnalysisUtil.TuplePassthroughB());

        /// <summary>
        /// Third reader of "Contents", here through TargetTableParser into the four-owner tuple.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVTuple> ContentsTableParser =
            JsonParseUtil.jparser.Bind<KVTuple, KVTuple>(
                FSharpFunc<JsonParseUtil.JsonParser<KVTuple>, KVTuple>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVTuple>(),
                    JsonParseUtil.parseAt<KVTuple>("Contents", SPAnalysisUtil.TargetTableParser),
                    new KVTuple(new KVOwner(), new KVOwner(), new KVOwner(), new KVOwner())),
                new SPAnalysisUtil.TuplePassthroughC());

        // The three parsers at ResultList read the ones above: static fields start in the order they are written.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVOwner> ResultListParser =
            JsonParseUtil.jparser.Bind<KVOwner, KVOwner>(
                FSharpFunc<JsonParseUtil.JsonParser<KVOwner>, KVOwner>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVOwner>(),
                    JsonParseUtil.parseAt<KVOwner>("ResultList", SPAnalysisUtil.PeerTableParser),
                    new KVOwner()),
                new SPAnalysisUtil.KvPassthroughD());

        /// <summary>
        /// Unlike the other two "ResultList" readers, this one has no fallback, so a missing key or
        /// an IndexStocksParser failure fails the parse instead of giving an empty list.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<FSharpList<string>> ResultSymbolsParser =
            JsonParseUtil.jparser.Bind<FSharpList<string>, FSharpList<string>>(
                JsonParseUtil.parseAt<FSharpList<string>>("ResultList", SPAnalysisUtil.IndexStocksParser),
                new SPAnalysisUtil.StringListPassthroughE());

        /// <summary>
        /// Reads "ResultList" with SummaryTableParser and falls back to four empty owners.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JsonParseUtil.JsonParser<KVTuple> ResultListTableParser =
            JsonParseUtil.jparser.Bind<KVTuple, KVTuple>(
                FSharpFunc<JsonParseUtil.JsonParser<KVTuple>, KVTuple>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<KVTuple>(),
                    JsonParseUtil.parseAt<KVTuple>("ResultList", SPAnalysisUtil.SummaryTableParser),
                    new KVTuple(new KVOwner(), new KVOwner(), new KVOwner(), new KVOwner())),
                new SPAnalysisUtil.TuplePassthroughD());

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int LoadCount;

        /// <summary>
        /// Yields a ("Name", name) pair first and then the owner's key/value pairs in map order.
        /// For example, a map {a=1, b=2} with name "X" gives ("Name","X"), ("a","1"), ("b","2"). A
        /// "Name" key already in the map is not removed, so it can show up twice.
        /// </summary>
        internal static IEnumerable<Tuple<string, string>> PrependNameEntries(KVOwner owner, string name)
        {
            // The map is read lazily by the appended sequence, so enumeration reflects the owner's
            // map when it is enumerated.
            IEnumerable<Tuple<string, string>> kv = MapModule.ToSeq<string, string>(owner.KeyValues.map);
            // A one-item list holding the name pair, so Append puts it ahead of every map entry.
            FSharpList<Tuple<string, string>> item = FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Name", name), FSharpList<Tuple<string, string>>.Empty);
            return SeqModule.Append<Tuple<string, string>>(item, kv);
        }

        /// <summary>
        /// Adapts the view model's message posting to an F# function from ViewMessage to Unit, so
        /// it can be passed wherever such a callback is expected.
        /// </summary>
        [Serializable]
        internal sealed class PostViewMessageHandler : FSharpFunc<ViewMessage, Unit>
        {
            /// <summary>
            /// The view model every message is posted to; the constructor sets it once.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM sender;

            [DebuggerNonUserCode]
            internal PostViewMessageHandler(StockPriceAnalysisVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                // Forwards the message to the view model given at construction; this sends nothing
                // itself.
                GlobalDef.postVMsg<StockPriceAnalysisVM, ViewMessage>(sender, vMsg);
                // F# Unit is represented as null in compiled code, so returning null is the unit
                // result.
                return null;
            }
        }

        /// <summary>
        /// A Unit-to-Unit callback bound to one view model, for places that need to re-run Request4
        /// without arguments.
        /// </summary>
        [Serializable]
        internal sealed class RequestHandler : FSharpFunc<Unit, Unit>
        {
            internal RequestHandler(StockPriceAnalysisVM @this)
            {
                this.@this = @this;
            }
            public StockPriceAnalysisVM @this;

            public override Unit Invoke(Unit a)
            {
                // Every invocation issues Request4 again; the argument is ignored.
                this.@this.Request4();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ConpFSubHandler : FSharpFunc<Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string>, Unit>
        {
            /// <summary>
            /// The view model whose conpFSub receives each parsed result.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM @this;

            internal ConpFSubHandler(StockPriceAnalysisVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string> tupledArg)
            {
                Tuple<KVOwner, FSharpList<string>, string, int> currSymMetaDic = tupledArg.Item1;
                string prevSym = tupledArg.Item2;
                // Unpacks the tupled argument: Item1 is the metadata for the current symbol and
                // Item2 is the previous symbol, and both go on to conpFSub.
                this.@this.conpFSub<string>(currSymMetaDic, prevSym);
                return null;
            }
        }

        [Serializable]
        internal sealed class NoOpUnitHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal NoOpUnitHandler()
            {
            }

            /// <summary>
            /// Used as the failure callback for the REST request, so errors are dropped without any
            /// effect on the view model.
            /// </summary>
            public override Unit Invoke(Unit _arg1)
            {
                return null;
            }
        }

        /// <summary>
        /// The last async step of a symbol request: it does no work and signals success with unit
        /// to the waiting continuation.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccessContinuation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSuccessContinuation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Completes at once with unit; it is the trailing step after the request in
                // SymbolRequestAsync.
                return ctxt.OnSuccess((Unit)null);
            }
        }

        /// <summary>
        /// Ignores its unit argument and returns a new async built on AsyncSuccessContinuation on
        /// each call; it serves as the binder after the REST request.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactory : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncUnitFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit _arg2)
            {
                // A new AsyncSuccessContinuation per call; it holds no state, so every instance
                // behaves the same.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncSuccessContinuation());
            }
        }

        /// <summary>
        /// An async body that runs two parts in order: the stored computation, then, once that
        /// succeeds, the async that binder produces from its unit result.
        /// </summary>
        [Serializable]
        internal sealed class AsyncBindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            /// <summary>
            /// Called with the computation's unit result; the only binder built here is
            /// AsyncUnitFactory.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal AsyncBindComputation(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Runs the computation first, then the binder. The binder's async only starts
                // after the request has succeeded.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Builds the async for one symbol's analysis request for the captured view model; Symbol
        /// and Index are read only when Invoke runs.
        /// </summary>
        [Serializable]
        internal sealed class SymbolRequestAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal SymbolRequestAsync(StockPriceAnalysisVM @this, string symbol, int index)
            {
                this.@this = @this;
                this.Symbol = symbol;
                this.Index = index;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM @this;

            /// <summary>
            /// Public and mutable; Invoke reads it on each call, so a change after construction
            /// changes the next request body.
            /// </summary>
            public string Symbol;

            /// <summary>
            /// Passed unchanged to stockAnaParser on each Invoke.
            /// </summary>
            public int Index;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Builds the query body as "Symbol=" followed by the symbol, with no escaping. For
                // example, "7203" gives "Symbol=7203".
                string reqM = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Symbol=%s")).Invoke(Symbol);
                // The request method is picked by security type; here it is fixed to Kabushiki
                // whatever symbolInfoVM says.
                string reqM2 = ModelCommonUtil.modReqBySecT.Invoke(MELSALIN.Model.BaseDef.SecT.Kabushiki, "GetStockPriceAnalysis");
                // The parser gets Index and the current SecTSub value, both read when Invoke runs
                // rather than when the closure is built. That means a SecTSub change before the
                // async starts affects the parse. Successful results go to conpFSub and failures
                // are ignored.
                FSharpAsync<Unit> u = RestUtil.reqOnceBase<Tuple<Tuple<KVOwner, FSharpList<string>, string, int>, string>>(reqM2, reqM, SPAnalysisUtil.stockAnaParser<int>(Index, this.@this.symbolInfoVM.SecTSub.Value), new ConpFSubHandler(this.@this), new NoOpUnitHandler(), true);
                // The binder ignores the request's unit result and only adds a final step that
                // completes with unit, so the returned async finishes when the request part does.
                FSharpFunc<Unit, FSharpAsync<Unit>> binder = new AsyncUnitFactory();
                // MakeAsync wraps the bind so that, once started, the request and the trailing
                // step run as one async.
                return AsyncPrimitives.MakeAsync<Unit>(new AsyncBindComputation(u, binder));
            }
        }

        /// <summary>
        /// Derives from OptimizedClosures.FSharpFunc, so callers holding both arguments can call
        /// Invoke(i, symbol) in one step instead of applying them one at a time.
        /// </summary>
        [Serializable]
        internal sealed class RequestSubWithIndex : OptimizedClosures.FSharpFunc<int, string, Unit>
        {
            internal RequestSubWithIndex(StockPriceAnalysisVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM @this;

            public override Unit Invoke(int i, string symbol)
            {
                // The incoming i is zero-based and reqSub expects one-based, so item 0 is
                // requested with index 1.
                int index = i + 1;
                // The argument order flips here: Invoke takes (i, symbol) but reqSub takes
                // (symbol, index). For example, Invoke(2, "7203") calls reqSub("7203", 3).
                this.@this.reqSub(symbol, index);
                return null;
            }
        }

        /// <summary>
        /// Passes each JSON token to the view model's convF and returns unit, for callers that need
        /// a JToken-to-Unit function.
        /// </summary>
        [Serializable]
        internal sealed class ConvertJTokenHandler : FSharpFunc<JToken, Unit>
        {
            internal ConvertJTokenHandler(StockPriceAnalysisVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM @this;

            public override Unit Invoke(JToken jt)
            {
                this.@this.convF(jt);
                return null;
            }
        }

        [Serializable]
        internal sealed class HikakuPairToggle : FSharpFunc<object, Unit>
        {
            internal HikakuPairToggle(StockPriceAnalysisVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM @this;

            /// <summary>
            /// The object argument is ignored. The flag alternates on each call, so after any two
            /// calls it is back at its starting value and the panes show the same pair again.
            /// </summary>
            public override Unit Invoke(object _arg2)
            {
                // Flips the flag before the check, so the first call after construction shows
                // compare1 and compare2 if the flag started out false.
                this.@this._hikakuSwitch = !this.@this._hikakuSwitch;
                if (this.@this._hikakuSwitch)
                {
                    // Left and right are assigned together, so the two panes always show a
                    // matching pair, either 1/2 or 3/4.
                    this.@this._hikakuL.Value = this.@this._compare1;
                    this.@this._hikakuR.Value = this.@this._compare2;
                }
                else
                {
                    // The false branch runs when the flag was true before this call, which is how
                    // a second call returns the panes to the third and fourth comparisons.
                    this.@this._hikakuL.Value = this.@this._compare3;
                    this.@this._hikakuR.Value = this.@this._compare4;
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class RatingTablePairToggle : FSharpFunc<object, Unit>
        {
            internal RatingTablePairToggle(StockPriceAnalysisVM @this)
            {
                this.@this = @this;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public StockPriceAnalysisVM @this;

            /// <summary>
            /// Same pattern as HikakuPairToggle: the argument is ignored and the flag flips on
            /// every call, so repeated calls alternate between the two owner pairs.
            /// </summary>
            public override Unit Invoke(object _arg3)
            {
                // Toggles first, then applies the pair: true shows price/sales with
                // price/earnings, and false shows price/book with the fourth valuation table.
                this.@this._ratingTableSwitch = !this.@this._ratingTableSwitch;
                if (this.@this._ratingTableSwitch)
                {
                    // Both sides change in the same call, so the rating pair is never shown
                    // half-switched.
                    this.@this._ratingTableL.Value = this.@this._priceSalesOwner;
                    this.@this._ratingTableR.Value = this.@this._priceEarningsOwner;
                }
                else
                {
                    this.@this._ratingTableL.Value = this.@this._priceBookOwner;
                    this.@this._ratingTableR.Value = this.@this._fourthValuationOwner;
                }
                return null;
            }
        }
    }
}
