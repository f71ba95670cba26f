/*
 * Returns the given token as the sequence of its child tokens, an array's elements or an object's
 * properties. CreateSequence adds no conversion, so the tokens are passed on as they are.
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
        internal sealed class TokenSequenceCopy : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal TokenSequenceCopy()
            {
            }

            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return CreateSequence(sequence);
            }
        }
    }
}
