/*
 * Second link of the rating-count chain. Holding the Buy tokens, it receives the Outperform
 * tokens, reads Hold as a token sequence with an empty fallback, and passes all three columns to
 * UnderperformBinder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class HoldBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<JToken> buy;

            [DebuggerNonUserCode]
            internal HoldBinder(IEnumerable<JToken> buy)
            {
                this.buy = buy;
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(IEnumerable<JToken> outperform)
            {
                // When WithDefault takes the empty fallback, the chain continues with an empty
                // Hold sequence.
                return jparser.Bind(WithDefault(atAs<IEnumerable<JToken>>("Hold", new HoldTokens()), SeqModule.Empty<JToken>()), new UnderperformBinder(buy, outperform));
            }
        }
    }
}
