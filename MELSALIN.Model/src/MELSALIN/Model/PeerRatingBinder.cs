/*
 * Fourth link of the valuation-table chain. Carrying CloseValue, HistoricalRating and
 * HistoricalAverage, it receives the HistoricalImportance tokens and reads PeerRating as a token
 * sequence. It then forwards four held columns to PeerAverageBinder.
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
        internal sealed class PeerRatingBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            /// <summary>
            /// Columns from the first three reads, stored so they survive the next Bind.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> closeValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalRating;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> historicalAverage;

            [DebuggerNonUserCode]
            internal PeerRatingBinder(IEnumerable<JToken> closeValue, IEnumerable<JToken> historicalRating, IEnumerable<JToken> historicalAverage)
            {
                this.closeValue = closeValue;
                this.historicalRating = historicalRating;
                this.historicalAverage = historicalAverage;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(IEnumerable<JToken> historicalImportance)
            {
                // The PeerRating tokens become the argument of PeerAverageBinder's Invoke, while
                // the four held columns go into its constructor.
                return jparser.Bind(atAs<IEnumerable<JToken>>("PeerRating", new PeerRatingTokens()), new PeerAverageBinder(closeValue, historicalRating, historicalAverage, historicalImportance));
            }
        }
    }
}
