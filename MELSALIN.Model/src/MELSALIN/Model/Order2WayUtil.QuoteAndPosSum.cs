using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class Order2WayUtil
    {
        /// <summary>
        /// The quote the two buttons show: (buy price, sell price), read from "Ask" and "Bid"
        /// (the fields the panel's symbol request selects); either is None when missing. FX and
        /// CFD (isFX) read the same two fields.
        /// </summary>
        public static JsonParseUtil.JsonParser<Tuple<FSharpOption<decimal>, FSharpOption<decimal>>> priceParser(bool isFX)
        {
            JsonParseUtil.JsonParserBuilder jp = JsonParseUtil.jparser;
            return jp.Bind(JsonParseUtil.atAsOpt<decimal>("Ask", FuncConvert.FromFunc<JToken, decimal>(jt => (decimal)jt)),
                FuncConvert.FromFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<Tuple<FSharpOption<decimal>, FSharpOption<decimal>>>>(buyOpt =>
                jp.Bind(JsonParseUtil.atAsOpt<decimal>("Bid", FuncConvert.FromFunc<JToken, decimal>(jt => (decimal)jt)),
                FuncConvert.FromFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<Tuple<FSharpOption<decimal>, FSharpOption<decimal>>>>(sellOpt =>
                jp.Return(Tuple.Create(buyOpt, sellOpt))))));
        }

        /// <summary>
        /// The prices open positions are valued at, taken from the symbol entry jSymInfo, and the
        /// currency rate ("RateToJPY", None when missing) read from the reply the parser is run on.
        /// FX and CFD positions are valued at the quote they close against, as the position list
        /// values them (a buy position at "Bid", a sell position at "Ask"); other commodities at
        /// the current "Price".
        /// </summary>
        public static JsonParseUtil.JsonParser<PosEvalPrice> posEvalParser(BaseDef.Commodity com, JToken jSymInfo)
        {
            FSharpOption<decimal> priceAt(string key)
            {
                JToken t = jSymInfo[key];
                return t == null || t.Type == JTokenType.Null ? null : FSharpOption<decimal>.Some((decimal)t);
            }
            FSharpOption<decimal> sellEval;
            FSharpOption<decimal> buyEval;
            switch (com)
            {
                case BaseDef.Commodity.Tfx:
                case BaseDef.Commodity.CFD:
                    sellEval = priceAt("Ask");
                    buyEval = priceAt("Bid");
                    break;
                default:
                    sellEval = priceAt("Price");
                    buyEval = sellEval;
                    break;
            }
            return JsonParseUtil.jparser.Bind(JsonParseUtil.parseOrDefault(JsonParseUtil.atAsOpt<decimal>("RateToJPY", FuncConvert.FromFunc<JToken, decimal>(jt => (decimal)jt)), null),
                FuncConvert.FromFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<PosEvalPrice>>(rateOpt =>
                JsonParseUtil.jparser.Return(new PosEvalPrice(sellEval, buyEval, rateOpt))));
        }

        /// <summary>
        /// One side's position row: free quantity (leaves less held), average price, and the
        /// unrealized gain at curPOpt (sign -1 for the sell row, +1 for the buy row), times the
        /// control unit and the rate when one is given. No position shows "-" throughout.
        /// </summary>
        public static PosSumDisp pSumOptToD(string pUnitS, string qUnitS, int decNum, decimal cUnit, FSharpOption<decimal> rateOpt, FSharpOption<decimal> curPOpt, decimal sign, FSharpOption<CommonType.PosSum> pSumOpt)
        {
            if (pSumOpt == null)
                return new PosSumDisp("-", "-", "-", "-", "-", 0m, "-");
            CommonType.PosSum ps = pSumOpt.Value;
            string qtyS(decimal q) => q.ToString("#,0") + qUnitS;
            string avgPrice = ModelCommonUtil.priceStr(decNum, ps.dispAvg) + pUnitS;
            if (curPOpt == null)
                return new PosSumDisp(qtyS(ps.leavesQty), qtyS(ps.holdQty), qtyS(ps.leavesQty - ps.holdQty), avgPrice, "-", 0m, "-");
            decimal rate = rateOpt != null ? rateOpt.Value : 1m;
            decimal urPLV = Math.Round((curPOpt.Value - ps.dispAvg) * ps.leavesQty * cUnit * sign * rate, 0, MidpointRounding.AwayFromZero);
            string urPLnounit = urPLV.ToString("+#,0;-#,0;0");
            return new PosSumDisp(qtyS(ps.leavesQty), qtyS(ps.holdQty), qtyS(ps.leavesQty - ps.holdQty), avgPrice, urPLnounit + "円", urPLV, urPLnounit);
        }
    }
}
