/*
 * Ninth and last reading link of the valuation-table chain. It holds eight columns, CloseValue
 * through PeerCorrelation, and receives the PeerComparison tokens. It reads PeerImportance as a
 * token sequence and hands the nine earlier columns to PeerTableBuilder, whose Invoke receives the
 * tenth.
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
        internal sealed class PeerImportanceBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// Columns in reading order. PeerTableBuilder lists them under their key names in this
            /// same order, so the first field becomes the first cell of every row.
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

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerAdjusted;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> peerCorrelation;

            [DebuggerNonUserCode]
            internal PeerImportanceBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage, IEnumerable<JToken> historicalImportance, IEnumerable<JToken> peerRating, IEnumerable<JToken> peerAverage, IEnumerable<JToken> peerAdjusted, IEnumerable<JToken> peerCorrelation)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
                this.historicalImportance = historicalImportance;
                this.peerRating = peerRating;
                this.peerAverage = peerAverage;
                this.peerAdjusted = peerAdjusted;
                this.peerCorrelation = peerCorrelation;
            }

            /// <summary>
            /// peerComparison is the PeerComparison column read by PeerComparisonBinder, passed in
            /// as this link's argument.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> peerComparison)
            {
                // After PeerImportance no further key is read. PeerTableBuilder builds the four
                // rows from the ten columns and returns them directly.
                return jparser.Bind(atAs<IEnumerable<JToken>>("PeerImportance", new PeerImportanceTokens()), new PeerTableBuilder(closeValue, historicalRating, historicalAverage, historicalImportance, peerRating, peerAverage, peerAdjusted, peerCorrelation, peerComparison));
            }
        }
    }
}
