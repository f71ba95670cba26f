/*
 * Third link of the valuation-table chain. With CloseValue and HistoricalRating held as fields, it
 * takes the HistoricalAverage tokens, reads HistoricalImportance as a token sequence, and forwards
 * all four columns to PeerRatingBinder.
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
        internal sealed class HistoricalImportanceBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> closeValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalRating;

            [DebuggerNonUserCode]
            internal HistoricalImportanceBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> historicalAverage)
            {
                // Constructor arguments are positional. Swapping two here would put one column's
                // tokens under another column's label once PeerTableBuilder builds the rows.
                return jparser.Bind(atAs<IEnumerable<JToken>>("HistoricalImportance", new HistoricalImportanceTokens()), new PeerRatingBinder(closeValue, historicalRating, historicalAverage));
            }
        }
    }
}
