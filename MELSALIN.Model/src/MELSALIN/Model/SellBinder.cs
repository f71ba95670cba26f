/*
 * Fourth link of the rating-count chain. Carrying Buy, Outperform and Hold, it receives the
 * Underperform tokens and reads Sell as a token sequence with an empty fallback. It then gives all
 * five columns to RatingDistributionBuilder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using static MELSALIN.Model.JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class SellBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<KVOwner>>
        {
            /// <summary>
            /// Columns from the earlier reads, kept because the next Invoke receives only the
            /// latest one.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> buy;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> outperform;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> hold;

            [DebuggerNonUserCode]
            internal SellBinder(IEnumerable<JToken> buy, IEnumerable<JToken> outperform, IEnumerable<JToken> hold)
            {
                this.buy = buy;
                this.outperform = outperform;
                this.hold = hold;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(IEnumerable<JToken> underperform)
            {
                // Sell is the last key of this chain. RatingDistributionBuilder reads no further
                // key and only builds the table.
                return jparser.Bind(WithDefault(atAs<IEnumerable<JToken>>("Sell", new SellTokens()), SeqModule.Empty<JToken>()), new RatingDistributionBuilder(buy, outperform, hold, underperform));
            }
        }
    }
}
