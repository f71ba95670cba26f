/*
 * Sixth link of the valuation-table chain. It holds five columns, CloseValue, the three Historical
 * columns and PeerRating, and receives the PeerAverage tokens. It reads PeerAdjusted as a token
 * sequence, then gives six columns to PeerCorrelationBinder, whose Invoke receives the
 * PeerAdjusted tokens.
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
        internal sealed class PeerAdjustedBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// The fields keep the columns in the order they were read. None of them is indexed
            /// until ValuationRow reads entries from it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> closeValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalRating;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalAverage;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalImportance;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerRating;

            [DebuggerNonUserCode]
            internal PeerAdjustedBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage, IEnumerable<JToken> historicalImportance, IEnumerable<JToken> peerRating)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
                this.historicalImportance = historicalImportance;
                this.peerRating = peerRating;
            }

            /// <summary>
            /// peerAverage is the PeerAverage column that PeerAverageBinder read just before this
            /// link.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> peerAverage)
            {
                // Bind runs the PeerAdjusted read first, then calls PeerCorrelationBinder's Invoke
                // with its tokens. That constructor already holds the six earlier columns, so
                // nothing read so far is lost between links.
                return jparser.Bind(atAs<IEnumerable<JToken>>("PeerAdjusted", new PeerAdjustedTokens()), new PeerCorrelationBinder(closeValue, historicalRating, historicalAverage, historicalImportance, peerRating, peerAverage));
            }
        }
    }
}
