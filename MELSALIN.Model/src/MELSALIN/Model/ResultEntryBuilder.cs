/*
 * Closes the ResultList parser in stockAnaParser. Once the StockHeader text is read, it unpacks
 * the Contents pair and returns a four-tuple of merged table, comparison stock list, header text
 * and the number the caller passed in.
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
        internal sealed class ResultEntryBuilder<TNo> : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>, string, TNo>>>
        {
            /// <summary>
            /// Caller-supplied value, copied unchanged into the last tuple slot. Its type is
            /// whatever stockAnaParser was called with.
            /// </summary>
            public TNo no;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Tuple<KVOwner, FSharpList<string>> contents;

            [DebuggerNonUserCode]
            internal ResultEntryBuilder(TNo no, Tuple<KVOwner, FSharpList<string>> contents)
            {
                this.no = no;
                this.contents = contents;
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, FSharpList<string>, string, TNo>> Invoke(string stockHeader)
            {
                return jparser.Return(new Tuple<KVOwner, FSharpList<string>, string, TNo>(contents.Item1, contents.Item2, stockHeader, no));
            }
        }
    }
}
