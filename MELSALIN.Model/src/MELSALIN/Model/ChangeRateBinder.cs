/*
 * Fourth step of TargetPriceParser. With the Change text in hand, it reads ChangeRate as text and
 * gives all five collected values to PriceTargetRowsBuilder, which emits the block's rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class ChangeRateBinder : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseDef.SecT secT;

            /// <summary>
            /// Key prefix; for example, id "R" gives keys such as "R_ChangeRate".
            /// </summary>
            public string id;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string targetPrice;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string rating;

            [DebuggerNonUserCode]
            internal ChangeRateBinder(BaseDef.SecT secT, string id, string targetPrice, string rating)
            {
                this.secT = secT;
                this.id = id;
                this.targetPrice = targetPrice;
                this.rating = rating;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string change)
            {
                // Earlier values travel as constructor arguments because each Bind continuation
                // only receives the result of the read just before it.
                return jparser.Bind(atAs<string>("ChangeRate", new ChangeRateText()), new PriceTargetRowsBuilder(secT, id, targetPrice, rating, change));
            }
        }
    }
}
