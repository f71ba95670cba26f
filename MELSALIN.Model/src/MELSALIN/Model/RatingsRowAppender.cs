/*
 * Final continuation of stockAnaParser. Given the Stars text, it returns the stock entry built
 * earlier paired with that text, so the parser's result is (entry, stars). The entry is the
 * four-tuple of merged table, comparison stock list, header text and the caller's number.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class RatingsRowAppender<TNo> : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<Tuple<KVOwner, FSharpList<string>, string, TNo>, string>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tuple<KVOwner, FSharpList<string>, string, TNo> entry;

            [DebuggerNonUserCode]
            internal RatingsRowAppender(Tuple<KVOwner, FSharpList<string>, string, TNo> entry)
            {
                this.entry = entry;
            }

            public override JsonParseUtil.JsonParser<Tuple<Tuple<KVOwner, FSharpList<string>, string, TNo>, string>> Invoke(string stars)
            {
                return jparser.Return(new Tuple<Tuple<KVOwner, FSharpList<string>, string, TNo>, string>(entry, stars));
            }
        }
    }
}
