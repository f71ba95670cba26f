/*
 * Last read of stockAnaParser. With the ResultList entry in hand, it reads Stars as text,
 * defaulting to "", and passes the entry to RatingsRowAppender, which pairs it with that text.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static MELSALIN.Model.JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class StarsBinder<TNo> : FSharpFunc<Tuple<KVOwner, FSharpList<string>, string, TNo>, JsonParseUtil.JsonParser<Tuple<Tuple<KVOwner, FSharpList<string>, string, TNo>, string>>>
        {
            [DebuggerNonUserCode]
            internal StarsBinder()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<Tuple<KVOwner, FSharpList<string>, string, TNo>, string>> Invoke(Tuple<KVOwner, FSharpList<string>, string, TNo> entry)
            {
                // The Stars read happens only after the whole ResultList entry has been built.
                return jparser.Bind(WithDefault(atAs<string>("Stars", new StarsText()), ""), new RatingsRowAppender<TNo>(entry));
            }
        }
    }
}
