/*
 * Fifth link of the valuation-table chain. Holding CloseValue and the three Historical columns, it
 * takes the PeerRating tokens and reads PeerAverage as a token sequence. It then forwards the five
 * earlier columns to PeerAdjustedBinder along with that read.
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
        internal sealed class PeerAverageBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// Columns read by earlier links, kept in reading order so they can be passed
            /// positionally to the next constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> closeValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalRating;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalAverage;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalImportance;

            [DebuggerNonUserCode]
            internal PeerAverageBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage, IEnumerable<JToken> historicalImportance)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
                this.historicalImportance = historicalImportance;
            }

            /// <summary>
            /// peerRating is the result of the PeerRating read done by PeerRatingBinder.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> peerRating)
            {
                // Without a WithDefault wrapper, the PeerAverage read has no fallback value,
                // unlike the Outperform and Hold reads.
                return jparser.Bind(atAs<IEnumerable<JToken>>("PeerAverage", new PeerAverageTokens()), new PeerAdjustedBinder(closeValue, historicalRating, historicalAverage, historicalImportance, peerRating));
            }
        }
    }
}
