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
    }
}
