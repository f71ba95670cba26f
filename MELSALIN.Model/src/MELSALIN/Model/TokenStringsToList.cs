/*
 * Ends a list parser by converting each token to a string with StringValueReader and returning the
 * strings as an F# list.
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
        internal sealed class TokenStringsToList : FSharpFunc<IEnumerable<JToken>, JsonParseUtil.JsonParser<FSharpList<string>>>
        {
            [DebuggerNonUserCode]
            internal TokenStringsToList()
            {
            }

            public override JsonParseUtil.JsonParser<FSharpList<string>> Invoke(IEnumerable<JToken> tokens)
            {
                // SeqModule.ToList enumerates the whole sequence here, so every token is converted
                // now; for example, tokens "x" and "y" give the two-element list x, y.
                return jparser.Return(SeqModule.ToList(SeqModule.Map(new StringValueReader(), tokens)));
            }
        }
    }
}
