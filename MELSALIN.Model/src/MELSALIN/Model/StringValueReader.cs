/*
 * Reads a token as a string through ToObject<string>. It is the element conversion
 * TokenStringsToList applies to each token of a list and does no culture formatting of its own.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class StringValueReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal StringValueReader()
            {
            }

            public override string Invoke(JToken x)
            {
                return x.ToObject<string>();
            }
        }
    }
}
