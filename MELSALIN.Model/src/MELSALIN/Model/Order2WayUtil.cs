using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    /// <summary>
    /// How the two-way panel decides between a new position and a repayment: automatically from
    /// the opposite position (O2CMAuto), or as chosen on screen (O2CMManual). The app sets it at
    /// start (App.common: Order2WayUtil._cashMrgnMode).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class O2WayCashMrgnMode
    {
        public static O2WayCashMrgnMode O2CMAuto { get; } = new O2WayCashMrgnMode(0);
        public static O2WayCashMrgnMode O2CMManual { get; } = new O2WayCashMrgnMode(1);

        internal O2WayCashMrgnMode(int tag) { Tag = tag; }

        public int Tag { get; }
        public bool IsO2CMAuto => Tag == 0;
        public bool IsO2CMManual => Tag == 1;
    }

    /// <summary>
    /// The two-way order panel's module: its cash/margin mode and parsers; their state is kept in
    /// Trading.Orders.Order2WayHelpers.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Order2WayUtil
    {
        /// <summary>
        /// The prices the open positions are valued at, sell side and buy side, and the currency
        /// rate that converts them, each when known.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class PosEvalPrice
        {
            internal readonly FSharpOption<decimal> sellEvalPriceOpt;
            internal readonly FSharpOption<decimal> buyEvalPriceOpt;
            internal readonly FSharpOption<decimal> rateOpt2;

            public PosEvalPrice(FSharpOption<decimal> sellEvalPriceOpt, FSharpOption<decimal> buyEvalPriceOpt, FSharpOption<decimal> rateOpt)
            {
                this.sellEvalPriceOpt = sellEvalPriceOpt;
                this.buyEvalPriceOpt = buyEvalPriceOpt;
                this.rateOpt2 = rateOpt;
            }
        }

        public static O2WayCashMrgnMode _cashMrgnMode
        {
            get { return Trading.Orders.Order2WayHelpers.CashMrgnMode; }
            set { Trading.Orders.Order2WayHelpers.CashMrgnMode = value; }
        }

        public static JsonParseUtil.JsonParser<O2WayInfo> initParser => Trading.Orders.Order2WayHelpers.InfoParser;

        /// <summary>
        /// The info parser after the Symbol node: "ExpireDay" (1 when it cannot be read, as on the
        /// full board), the margin flags, the sell and buy margin terms and the available
        /// capacities, gathered with the symbol and its exchanges into one O2WayInfo.
        /// </summary>
        [Serializable]
        internal sealed class O2WayInfoStartStep : FSharpFunc<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]>, JsonParseUtil.JsonParser<O2WayInfo>>
        {
            public override JsonParseUtil.JsonParser<O2WayInfo> Invoke(Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[]> parsed)
            {
                OrderUtil.OrderSymbolInfo2 info = parsed.Item1;
                Tuple<string, BaseDef.ExchangeCode>[] exInfos = parsed.Item2;
                var jp = JsonParseUtil.jparser;
                return jp.Bind(FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast(JsonParseUtil.op_LessBarGreater<int>(), JsonParseUtil.atAs<int>("ExpireDay", new OrderUtil.JTokenToInt()), 1),
                    FuncConvert.FromFunc<int, JsonParseUtil.JsonParser<O2WayInfo>>(expDay =>
                    jp.Bind(OrderUtil.marginParser, FuncConvert.FromFunc<Tuple<bool, bool, bool, bool>, JsonParseUtil.JsonParser<O2WayInfo>>(mrgn =>
                    jp.Bind(ModelCommonUtil.mrgnTTsParser, FuncConvert.FromFunc<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>, JsonParseUtil.JsonParser<O2WayInfo>>(tts =>
                    jp.Bind(OrderUtil.avCapsParser, FuncConvert.FromFunc<Tuple<string, string, string>[], JsonParseUtil.JsonParser<O2WayInfo>>(avCaps =>
                    jp.Return(new O2WayInfo(info, exInfos, expDay, mrgn, tts.Item1, tts.Item2, avCaps))))))))));
            }
        }
    }
}
