/*
 * Starts the rating-count chain once the Buy tokens are read. It reads Outperform as a token
 * sequence, falling back to an empty one, and hands Buy and Outperform to HoldBinder. The chain
 * then goes through UnderperformBinder and SellBinder to RatingDistributionBuilder.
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
        internal sealed class OutperformBinder : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerNonUserCode]
            internal OutperformBinder()
            {
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(IEnumerable<JToken> buy)
            {
                return jparser.Bind(WithDefault(atAs<IEnumerable<JToken>>("Outperform", new OutperformTokens()), SeqModule.Empty<JToken>()), new HoldBinder(buy));
            }
        }
    }
}
