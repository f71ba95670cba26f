/*
 * Continuation that returns the string list it is given as the parser result without changing it.
 * Binding a list parser to it leaves that parser's output untouched; for example, ["a", "b"] stays
 * the same list.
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
        internal sealed class StringListPassthroughB : FSharpFunc<FSharpList<string>, JsonParseUtil.JsonParser<FSharpList<string>>>
        {
            [DebuggerNonUserCode]
            internal StringListPassthroughB()
            {
            }

            public override JsonParseUtil.JsonParser<FSharpList<string>> Invoke(FSharpList<string> symbols)
            {
                return jparser.Return(symbols);
            }
        }
    }
}
