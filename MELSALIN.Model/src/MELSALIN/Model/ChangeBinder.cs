/*
 * Third step of TargetPriceParser. Given the Rating text, it reads Change as text and passes the
 * security type, id, target price and rating on to ChangeRateBinder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class ChangeBinder : FSharpFunc<string, JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public BaseDef.SecT secT;

            /// <summary>
            /// Key prefix used by PriceTargetRowsBuilder, for example "A" in "A_Change".
            /// </summary>
            public string id;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string targetPrice;

            [DebuggerNonUserCode]
            internal ChangeBinder(BaseDef.SecT secT, string id, string targetPrice)
            {
                this.secT = secT;
                this.id = id;
                this.targetPrice = targetPrice;
            }

            public override JsonParseUtil.JsonParser<IEnumerable<Tuple<string, string>>> Invoke(string rating)
            {
                // Unlike the section-level reads, this read has no WithDefault around it.
                return jparser.Bind(atAs<string>("Change", new ChangeText()), new ChangeRateBinder(secT, id, targetPrice, rating));
            }
        }
    }
}
