/*
 * Starts the ten-column valuation-table chain once CloseValue has been read. It reads
 * HistoricalRating as a token sequence and passes both columns to HistoricalAverageBinder; from
 * there the chain adds one column per link until PeerTableBuilder.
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
        internal sealed class HistoricalRatingBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            [DebuggerNonUserCode]
            internal HistoricalRatingBinder()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> closeValue)
            {
                return jparser.Bind(atAs<IEnumerable<JToken>>("HistoricalRating", new HistoricalRatingTokens()), new HistoricalAverageBinder(closeValue));
            }
        }
    }
}
