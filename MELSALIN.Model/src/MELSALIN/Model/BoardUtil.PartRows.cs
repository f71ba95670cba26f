using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

// Members of BoardUtil that the board's files call.
namespace MELSALIN.Model
{
    using Side = MELSALIN.Model.BaseDef.Side;

    public static partial class BoardUtil
    {
        /// <summary>
        /// The ladder row an order stands on: a market order on the market-order row, any other at
        /// its limit price.
        /// </summary>
        internal static RowPrice orderingPrice(MELSALIN.Model.CommonType.Ordering o)
        {
            return o.priceType == BaseDef.PriceT.Nariyuki ? RowPrice.RPNari : RowPrice.NewRPSasi(o.orderPrice);
        }

        /// <summary>A quantity that may be missing: None counts as 0.</summary>
        public static decimal optQ(FSharpOption<decimal> qOpt)
        {
            return qOpt != null ? qOpt.Value : 0m;
        }

        /// <summary>
        /// The rows of the part view from the top: the OVER row (when the board shows over and
        /// under), the sell levels with the farthest on top, the buy levels with the best on top,
        /// then the UNDER row. Sell and buy levels keep their feed order (sortByIdx).
        /// </summary>
        public static Tuple<RowPrice, FSharpOption<Side>>[] toPartRowPrices(bool useOverUnder, BoardPrices bp)
        {
            var rows = new List<Tuple<RowPrice, FSharpOption<Side>>>();
            if (useOverUnder)
                rows.Add(new Tuple<RowPrice, FSharpOption<Side>>(RowPrice.RPOver, FSharpOption<Side>.Some(Side.Sell)));
            rows.AddRange(ListModule.Map(new SellSideTagger(), ListModule.Reverse(bp.sellsValue)));
            foreach (var b in bp.buysValue)
                rows.Add(new Tuple<RowPrice, FSharpOption<Side>>(b.Item2, FSharpOption<Side>.Some(Side.Buy)));
            if (useOverUnder)
                rows.Add(new Tuple<RowPrice, FSharpOption<Side>>(RowPrice.RPUnder, FSharpOption<Side>.Some(Side.Buy)));
            return rows.ToArray();
        }
    }
}
