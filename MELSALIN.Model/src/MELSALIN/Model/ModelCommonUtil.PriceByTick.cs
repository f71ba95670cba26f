using System;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// The price t ticks away from p (up for t &gt; 0, down for t &lt; 0) on the symbol's tick
        /// table. A band's lower limit belongs to the band below, so a step up from a limit takes
        /// the upper band's tick and a step down to it the lower band's. With onGrid, a price off
        /// the tick grid first moves to the grid price on that side (that move is the step), and
        /// t = 0 puts it on the grid price below; without it every step is one whole tick.
        /// </summary>
        public static decimal priceByTick(bool onGrid, CommonType.TickSizeInfo[] tsInfos, int t, decimal p)
        {
            if (t == 0)
            {
                if (!onGrid)
                    return p;
                decimal u0 = tickUnit(tsInfos, p, false);
                return decimal.Truncate(p / u0) * u0;
            }
            for (int i = 0; i < Math.Abs(t); i++)
            {
                bool up = t > 0;
                decimal u = tickUnit(tsInfos, p, up);
                decimal r = p / u;
                decimal whole = decimal.Truncate(r);
                if (!onGrid || whole == r)
                    p = up ? p + u : p - u;
                else
                    p = (up ? whole + 1m : whole) * u;
            }
            return p;
        }

        /// <summary>The tick of the band a step from p moves in (up: lower &lt;= p &lt; upper; down: lower &lt; p &lt;= upper).</summary>
        private static decimal tickUnit(CommonType.TickSizeInfo[] tsInfos, decimal p, bool up)
        {
            foreach (var ts in tsInfos)
            {
                bool aboveLower = ts.LowerValue == null || (up ? ts.LowerValue.Value <= p : ts.LowerValue.Value < p);
                bool belowUpper = ts.UpperValue == null || (up ? p < ts.UpperValue.Value : p <= ts.UpperValue.Value);
                if (aboveLower && belowUpper)
                    return ts.UnitValue;
            }
            throw new Exception($"priceByTick: no tick size for price {p}");
        }
    }
}
