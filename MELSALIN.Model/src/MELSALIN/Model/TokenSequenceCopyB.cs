/*
 * Exposes a token as the sequence of its children through CreateSequence, such as an array's
 * elements. No token is converted or reordered here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    using static Operators;

    public static partial class SPAnalysisUtil
    {
        [Serializable]
        internal sealed class TokenSequenceCopyB : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal TokenSequenceCopyB()
            {
            }

            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return CreateSequence(sequence);
            }
        }
    }
}
