/*
 * Second link of the valuation-table chain that HistoricalRatingBinder starts. Holding the
 * CloseValue tokens, it receives the HistoricalRating tokens, reads HistoricalAverage as a token
 * sequence, and passes all three columns on to HistoricalImportanceBinder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class HistoricalAverageBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> closeValue;

            [DebuggerNonUserCode]
            internal HistoricalAverageBinder(IEnumerable<JToken> closeValue)
            {
                this.closeValue = closeValue;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> historicalRating)
            {
                // No WithDefault wraps this read, unlike the Outperform, Hold, Underperform and
                // Sell reads, so this column gets no fallback value.
                return jparser.Bind(atAs<IEnumerable<JToken>>("HistoricalAverage", new HistoricalAverageTokens()), new HistoricalImportanceBinder(closeValue, historicalRating));
            }
        }
    }
}
