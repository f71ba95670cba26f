/*
 * Converts one token to a string with ToObject<string>. StringAt uses it on every token of a
 * column before picking one by index.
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
        internal sealed class StringTokenReader : FSharpFunc<JToken, string>
        {
            [DebuggerNonUserCode]
            internal StringTokenReader()
            {
            }

            public override string Invoke(JToken x)
            {
                return x.ToObject<string>();
            }
        }
    }
}
