/*
 * Seventh link of the valuation-table chain. With six columns held, CloseValue to PeerAverage, it
 * receives the PeerAdjusted tokens and reads PeerCorrelation as a token sequence. It then passes
 * seven columns to PeerComparisonBinder.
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
        internal sealed class PeerCorrelationBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// Each field holds one column already read. The JToken sequences are only indexed when
            /// PeerTableBuilder calls ValuationRow.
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

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerAverage;

            [DebuggerNonUserCode]
            internal PeerCorrelationBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage, IEnumerable<JToken> historicalImportance, IEnumerable<JToken> peerRating, IEnumerable<JToken> peerAverage)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
                this.historicalImportance = historicalImportance;
                this.peerRating = peerRating;
                this.peerAverage = peerAverage;
            }

            /// <summary>
            /// peerAdjusted is the result of the PeerAdjusted read done by PeerAdjustedBinder. It
            /// becomes the seventh constructor argument below.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> peerAdjusted)
            {
                // Because the chain is a nest of Binds, these reads happen in key order, and each
                // continuation runs only once the previous read has produced its tokens.
                return jparser.Bind(atAs<IEnumerable<JToken>>("PeerCorrelation", new PeerCorrelationTokens()), new PeerComparisonBinder(closeValue, historicalRating, historicalAverage, historicalImportance, peerRating, peerAverage, peerAdjusted));
            }
        }
    }
}
