/*
 * Continuation that wraps its four-KVOwner tuple as the parser result, unchanged. A four-table
 * parser bound to it yields the same tuple, with Item1 to Item4 in their original order.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    using static MELSALIN.Model.JsonParseUtil;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class TuplePassthroughB : FSharpFunc<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>, JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>>>
        {
            [DebuggerNonUserCode]
            internal TuplePassthroughB()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<KVOwner, KVOwner, KVOwner, KVOwner>> Invoke(Tuple<KVOwner, KVOwner, KVOwner, KVOwner> tables)
            {
                return jparser.Return(tables);
            }
        }
    }
}
