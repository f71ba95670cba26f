/*
 * Continuation that wraps the given KVOwner as the parser result, unchanged. Binding a table
 * parser to it leaves that parser's table as the final value.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class KvPassthroughC : FSharpFunc<KVOwner, JsonParseUtil.JsonParser<KVOwner>>
        {
            [DebuggerNonUserCode]
            internal KvPassthroughC()
            {
            }

            public override JsonParseUtil.JsonParser<KVOwner> Invoke(KVOwner table)
            {
                return jparser.Return(table);
            }
        }
    }
}
