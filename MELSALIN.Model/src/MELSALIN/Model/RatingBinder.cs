/*
 * Second step of TargetPriceParser. Given the TargetPrice text, it reads Rating as text and passes
 * the security type, id and target price to ChangeBinder for the next read.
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
        internal sealed class RatingBinder : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseDef.SecT secT;

            public string id;

            [DebuggerNonUserCode]
            internal RatingBinder(BaseDef.SecT secT, string id)
            {
                this.secT = secT;
                this.id = id;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string targetPrice)
            {
                // The chain reads TargetPrice, Rating, Change and ChangeRate in that order, one
                // key per link.
                return jparser.Bind(atAs<string>("Rating", new RatingText()), new ChangeBinder(secT, id, targetPrice));
            }
        }
    }
}
