/*
 * Eighth link of the valuation-table chain. It holds seven columns, CloseValue through
 * PeerAdjusted, and receives the PeerCorrelation tokens. It reads PeerComparison as a token
 * sequence and passes eight columns to PeerImportanceBinder for the last read.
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
        internal sealed class PeerComparisonBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// Each field is one column already read, stored because the next Invoke gets only the
            /// newest read.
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

            [DebuggerNonUserCode]
            internal PeerComparisonBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage, IEnumerable<JToken> historicalImportance, IEnumerable<JToken> peerRating, IEnumerable<JToken> peerAverage, IEnumerable<JToken> peerAdjusted)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
                this.historicalImportance = historicalImportance;
                this.peerRating = peerRating;
                this.peerAverage = peerAverage;
                this.peerAdjusted = peerAdjusted;
            }

            /// <summary>
            /// The parameter is the PeerCorrelation column even though this class reads
            /// PeerComparison. Each link is named after the key it reads, while its argument is the
            /// result of the previous link's read.
            /// </summary>
            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> peerCorrelation)
            {
                // PeerImportanceBinder's constructor takes the columns in the same order
                // PeerTableBuilder labels them. The eighth argument, peerCorrelation, becomes its
                // peerCorrelation field.
                return jparser.Bind(atAs<IEnumerable<JToken>>("PeerComparison", new PeerComparisonTokens()), new PeerImportanceBinder(closeValue, historicalRating, historicalAverage, historicalImportance, peerRating, peerAverage, peerAdjusted, peerCorrelation));
            }
        }
    }
}
