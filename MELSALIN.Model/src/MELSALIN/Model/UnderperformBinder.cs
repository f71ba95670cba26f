/*
 * Third link of the rating-count chain. Holding Buy and Outperform, it receives the Hold tokens
 * and reads Underperform as a token sequence with an empty fallback. It then passes the three
 * earlier columns to SellBinder.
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
        internal sealed class UnderperformBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> buy;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> outperform;

            [DebuggerNonUserCode]
            internal UnderperformBinder(IEnumerable<JToken> buy, IEnumerable<JToken> outperform)
            {
                this.buy = buy;
                this.outperform = outperform;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(IEnumerable<JToken> hold)
            {
                // Constructor arguments keep the read order Buy, Outperform, Hold, which
                // RatingDistributionBuilder receives positionally and keys in that same order.
                return jparser.Bind(WithDefault(atAs<IEnumerable<JToken>>("Underperform", new UnderperformTokens()), SeqModule.Empty<JToken>()), new SellBinder(buy, outperform, hold));
            }
        }
    }
}
