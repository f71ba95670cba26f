using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed partial class TokenToStringMapper : FSharpFunc<JToken, string>
        {
            /// <summary>
            /// Maps a token to text for FirstStringValue, with its conversion defined in the other
            /// part of this partial class.
            /// </summary>
            [DebuggerNonUserCode]
            internal TokenToStringMapper()
            {
            }
        }
    }
}
