using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;

namespace Trading.Orders
{
    /// <summary>
    /// Holds JSON parsers, label constants and shared view-model state for order handling, all
    /// built once by the static constructor; the fields that are not readonly can be reassigned by
    /// other code after that.
    /// </summary>
    internal static class OrderParserCache
    {
        /// <summary>
        /// Curried factory: it takes a ticket first, then a flag, and returns the view model; it is
        /// assigned in the static constructor but not readonly, so it can be replaced later.
        /// </summary>
        internal static FSharpFunc<BaseDef.Ticket, FSharpFunc<bool, MELSALIN.Model.Core.ViewModelBase>> TicketViewModelFactory;
        internal static bool IsInitialized;
        /// <summary>
        /// Built from ModelCommonUtil.symbolInfoParser followed by TradingUnitStep;
        /// OrderSymbolInfoParser has the same result type but starts from OrderUtil.oSymInfoParser
        /// and ExParseStep, so the two are not interchangeable.
        /// </summary>
        internal static readonly JsonParseUtil.JsonParser<OrderUtil.OrderSymbolInfo2> SymbolInfoParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, int, bool>> CaptionParser;
        internal static readonly JsonParseUtil.JsonParser<OrderUtil.OrderSymbolInfo2> OrderSymbolInfoParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>[]> ExchangeDivisionsParser;
        /// <summary>
        /// Starts from the same base parser as OrderSymbolInfoParser, but ParseExListStep pairs the
        /// symbol info with an array of name and exchange-code tuples.
        /// </summary>
        internal static readonly JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>> SymbolWithDivisionsParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, string, string>> NameTripleParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, string, string>[]> AssetTripleArrayParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<decimal, decimal>> UpperLimitParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<decimal, decimal>> TtsParser;
        /// <summary>
        /// The four flags have the same shape that MarginTypeMapper takes as input, so this
        /// parser's result can be fed straight into that mapper.
        /// </summary>
        internal static readonly JsonParseUtil.JsonParser<Tuple<bool, bool, bool, bool>> SystemMarginFlagsParser;
        internal static readonly Tuple<string, string, string, string> StopOrderTypeNames;
        internal static readonly string TrailOrderName;
        internal static readonly string StopPxName;
        internal static readonly string StopLossMarketName;
        internal static readonly string StopLossLimitName;
        internal static readonly Tuple<string, string, string> LosscutOrderNames;
        internal static readonly string ProfitOrderName;
        internal static readonly string LosscutMarketOrderName;
        internal static readonly string LosscutLimitOrderName;
        /// <summary>
        /// Pairs a JSON key with its display label, in display order.
        /// </summary>
        internal static readonly FSharpList<Tuple<string, string>> ColumnLabels;
        /// <summary>
        /// These four keys are the last four keys of ColumnLabels, in the same order.
        /// </summary>
        internal static readonly FSharpList<string> DeliveryDayKeys;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>> SymbolOptionParser;
        internal static readonly FSharpFunc<FSharpList<Tuple<string, FSharpOption<string>>>, IEnumerable<Tuple<string, string>>> ListFlattener;
        internal static readonly FSharpFunc<Tuple<string, FSharpOption<string>>, Tuple<string, string>> PairToTupleMapper;
        internal static readonly JsonParseUtil.JsonParser<OrderUtil.ExecResult<Tuple<int, int>, OrderUtil.ORErrorValue>> ExecResultParser;
        /// <summary>
        /// Kept as an async value rather than a result, so whatever runs it decides when the alert
        /// takes part in the workflow.
        /// </summary>
        internal static readonly FSharpAsync<Unit> CancelFailureAlert;
        /// <summary>
        /// Turns the four margin flags into a map from side and SeidoIppan pairs to MarginTerm.
        /// </summary>
        internal static readonly FSharpFunc<Tuple<bool, bool, bool, bool>, FSharpMap<Tuple<BaseDef.Side, BaseDef.SeidoIppan>, BaseDef.MarginTerm>> MarginTypeMapper;
        /// <summary>
        /// This and the two maps below are mutable shared state; the constructor only gives them
        /// starting values of false and empty maps.
        /// </summary>
        internal static bool HasPendingUpdate;
        internal static FSharpMap<BaseDef.MarginTerm, Tuple<string, string>> MarginTypeNames;
        internal static FSharpMap<BaseDef.MarginTerm, int> MarginTypeCounts;
        internal static readonly CommonUtil.Check<decimal> PriceCheck;
        internal static readonly CommonUtil.Subject<string> StatusSubject;
        /// <summary>
        /// Not set in the static constructor, so it starts at the int default of 0.
        /// </summary>
        internal static int PendingCount;

        /// <summary>
        /// Runs once before first use of the class; the fields are assigned in the order written,
        /// and the parsers built with the shared locals below rely on that order.
        /// </summary>
        static OrderParserCache()
        {
            TicketViewModelFactory = new OrderUtil.TicketViewFactory();
            IsInitialized = true;
            // Each Bind here runs the first parser, then hands its value to the step object, which
            // yields the final result type.
            SymbolInfoParser = JsonParseUtil.jparser.Bind<MELSALIN.Model.CommonType.SymbolInfo, OrderUtil.OrderSymbolInfo2>(ModelCommonUtil.symbolInfoParser, new OrderUtil.TradingUnitStep());
            CaptionParser = JsonParseUtil.jparser.Bind<string, Tuple<string, int, bool>>(JsonParseUtil.atAs<string>("Caption", new OrderUtil.TokenToStringConverter()), new OrderUtil.ExpireDayStep());
            OrderSymbolInfoParser = JsonParseUtil.jparser.Bind<OrderUtil.OrderSymbolInfo2, OrderUtil.OrderSymbolInfo2>(OrderUtil.oSymInfoParser, new OrderUtil.ExParseStep());
            ExchangeDivisionsParser = JsonParseUtil.parseAt<Tuple<string, BaseDef.ExchangeCode>[]>("ExchangeDivisions", JsonParseUtil.arrayAs<Tuple<string, BaseDef.ExchangeCode>>(ModelCommonUtil.exParser));
            SymbolWithDivisionsParser = JsonParseUtil.jparser.Bind<OrderUtil.OrderSymbolInfo2, Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>>(OrderUtil.oSymInfoParser, new OrderUtil.ParseExListStep());
            NameTripleParser = JsonParseUtil.jparser.Bind<string, Tuple<string, string, string>>(JsonParseUtil.atAs<string>("Name", new OrderUtil.JTokenToStringInvariant()), new OrderUtil.ValueKeyStringStep());
            AssetTripleArrayParser = JsonParseUtil.parseAt<Tuple<string, string, string>[]>("Asset", JsonParseUtil.arrayAs<Tuple<string, string, string>>(OrderUtil.avCapParser));
            // The locals d, a, b, e, f and c only stage arguments; a and b are reused for the TTS
            // parser, so UpperLimitParser must be built before they are reassigned.
            JsonParseUtil.JsonParserBuilder d = JsonParseUtil.jparser;
            JsonParseUtil.JsonParser<decimal> a = JsonParseUtil.atAs<decimal>("UpperLimit", new OrderUtil.JTokenToDecimal());
            decimal b = 1m;
            // The UpperLimit parser and the decimal 1 are combined through JsonParseUtil's <|>
            // operator, and the resulting decimal parser is bound into LowerLimitPairStep to
            // produce a pair.
            UpperLimitParser = d.Bind<decimal, Tuple<decimal, decimal>>(FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), a, b), new OrderUtil.LowerLimitPairStep());
            JsonParseUtil.JsonParserBuilder e = JsonParseUtil.jparser;
            a = JsonParseUtil.atAs<decimal>("TTS", new OrderUtil.JTokenToDecimalAlt());
            b = 0m;
            // Same pattern as the UpperLimit parser, but it reads TTS with a different token
            // converter, passes 0 to the operator, and binds into TtbPairStep.
            TtsParser = e.Bind<decimal, Tuple<decimal, decimal>>(FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), a, b), new OrderUtil.TtbPairStep());
            JsonParseUtil.JsonParserBuilder f = JsonParseUtil.jparser;
            JsonParseUtil.JsonParser<bool> c = JsonParseUtil.atAs<bool>("SystemMarginBuy", new OrderUtil.JTokenToBoolFlag());
            // Reads only SystemMarginBuy, combined with false through <|>; SystemMarginSellStep
            // then widens that single bool into the four-flag tuple.
            SystemMarginFlagsParser = f.Bind<bool, Tuple<bool, bool, bool, bool>>(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast<JsonParseUtil.JsonParser<bool>>(JsonParseUtil.op_LessBarGreater<bool>(), c, false), new OrderUtil.SystemMarginSellStep());
            // Item order is StopPx, StopLossLimit, StopLossMarket, TrailOrder; the four names
            // below take Item1 through Item4 of OrderUtil.TrailingLabels, so Item4 goes to
            // TrailOrderName and Item2 to StopLossLimitName.
            StopOrderTypeNames = new Tuple<string, string, string, string>("StopPx", "StopLossLimit", "StopLossMarket", "TrailOrder");
            TrailOrderName = OrderUtil.TrailingLabels.Item4;
            StopPxName = OrderUtil.TrailingLabels.Item1;
            StopLossMarketName = OrderUtil.TrailingLabels.Item3;
            StopLossLimitName = OrderUtil.TrailingLabels.Item2;
            // Item order is ProfitOrder, LosscutLimitOrder, LosscutMarketOrder; the names below
            // read OrderUtil.StopLabels by the same positions, so Item2 is the limit name and
            // Item3 the market name.
            LosscutOrderNames = new Tuple<string, string, string>("ProfitOrder", "LosscutLimitOrder", "LosscutMarketOrder");
            ProfitOrderName = OrderUtil.StopLabels.Item1;
            LosscutMarketOrderName = OrderUtil.StopLabels.Item3;
            LosscutLimitOrderName = OrderUtil.StopLabels.Item2;
            // Nested Cons calls keep reading order: the head is Exchange and the last of the 21
            // entries is CConvRate; OrdCondition and OrderConditionText share one label.
            ColumnLabels = FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Exchange", "市場"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("CashMargin", "取引区分"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("MarginTradeType", "信用区分"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Side", "売買"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Qty", "数量"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("OrdCondition", "執行条件"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("OrderConditionText", "執行条件"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("ExecutionValue", "概算約定金額"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("Commission", "概算手数料(消費税込)"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("DeliveryValue", "概算受渡金額"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("EstimateExecutionValue_2", "子注文 概算約定金額"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("EstimateCommissionTotal_2", "子注文 概算手数料(消費税込)"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("EstimateDeliveryValue_2", "子注文 概算受渡金額"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("TotalProfitLossValue", "概算通算損益"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("ExpireDay", "注文期限"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("AccountType", "口座区分"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("OrderCount", "注文件数"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("TradingDay", "現地約定予定日"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("ExecutionDay", "国内約定予定日"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("DelivDay", "国内受渡予定日"), FSharpList<Tuple<string, string>>.Cons(new Tuple<string, string>("CConvRate", "参考レート"), FSharpList<Tuple<string, string>>.Empty)))))))))))))))))))));
            DeliveryDayKeys = FSharpList<string>.Cons("TradingDay", FSharpList<string>.Cons("ExecutionDay", FSharpList<string>.Cons("DelivDay", FSharpList<string>.Cons("CConvRate", FSharpList<string>.Empty))));
            // Reads Symbol as an optional key/value pair, then ExchangeBinder builds the string
            // and list-of-options result.
            SymbolOptionParser = JsonParseUtil.jparser.Bind<FSharpOption<Tuple<string, FSharpOption<string>>>, Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>>(OrderUtil.asKVPOpt<string>(new OrderUtil.JTokenInvariantText(), "Symbol"), new OrderUtil.ExchangeBinder());
            // Wraps a .NET delegate as an F# function so it can be passed to F# list and sequence
            // operations.
            PairToTupleMapper = FuncConvert.FromFunc<Tuple<string, FSharpOption<string>>, Tuple<string, string>>(OrderUtil.DefaultDashMapper);
            ListFlattener = FuncConvert.FromFunc<FSharpList<Tuple<string, FSharpOption<string>>>, IEnumerable<Tuple<string, string>>>(OrderUtil.MapPairsToStrings);
            ExecResultParser = JsonParseUtil.jparser.Bind<string, OrderUtil.ExecResult<Tuple<int, int>, OrderUtil.ORErrorValue>>(JsonParseUtil.atAs<string>("Result", new OrderUtil.JTokenToString2()), new OrderUtil.OrderCodeDispatcher());
            // Alert text and a single OK button for a cancellation that failed for some of the
            // orders.
            CancelFailureAlert = ViewInteraction.showAlert("一部の注文の取り消しに失敗しました。", "OK");
            MarginTypeMapper = new OrderUtil.FlagsToMrgnMap();
            HasPendingUpdate = false;
            MarginTypeNames = MapModule.Empty<BaseDef.MarginTerm, Tuple<string, string>>();
            MarginTypeCounts = MapModule.Empty<BaseDef.MarginTerm, int>();
            // The check starts as a plain successful value of 0.
            PriceCheck = CommonUtil.check.Return<decimal>(0m);
            // The subject is created with an initial string value.
            StatusSubject = new CommonUtil.Subject<string>("");
        }

        /// <summary>
        /// Holds nothing and does nothing; Invoke returns null because F# represents the unit value
        /// as null in .NET.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnitFunc : FSharpFunc<Unit, Unit>
        {
            internal NoOpUnitFunc()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }
        }

        /// <summary>
        /// Same no-op behavior as NoOpUnitFunc, kept as a separate type.
        /// </summary>
        [Serializable]
        internal sealed class NoOpUnitAction : FSharpFunc<Unit, Unit>
        {
            internal NoOpUnitAction()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }
        }

        /// <summary>
        /// Captures one disclaimer view model and posts each incoming view message through
        /// GlobalDef.postVMsg with that view model as the sender.
        /// </summary>
        [Serializable]
        internal sealed class DisclaimerMessagePoster : FSharpFunc<ViewMessage, Unit>
        {
            public KaigaiKabuDisclaimerVM sender;

            internal DisclaimerMessagePoster(KaigaiKabuDisclaimerVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(ViewMessage vMsg)
            {
                GlobalDef.postVMsg<KaigaiKabuDisclaimerVM, ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Ignores its argument and posts VMCloseOverwrapFromContent through the stored poster; a
        /// DisclaimerMessagePoster matches the type of postVMsg, so the two can be chained.
        /// </summary>
        [Serializable]
        internal sealed class CloseOverwrapHandler : FSharpFunc<object, Unit>
        {
            public FSharpFunc<ViewMessage, Unit> postVMsg;

            internal CloseOverwrapHandler(FSharpFunc<ViewMessage, Unit> postVMsg)
            {
                this.postVMsg = postVMsg;
            }

            public override Unit Invoke(object _arg1)
            {
                // Returns whatever the poster returns, so the caller gets the same unit result.
                return this.postVMsg.Invoke(ViewMessage.VMCloseOverwrapFromContent);
            }
        }
    }
}
