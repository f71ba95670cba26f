/*
 * Gives SellBinder the Sell value's child tokens through CreateSequence. Only the first is later
 * kept by FirstStringValue.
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
        internal sealed class SellTokens : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal SellTokens()
            {
            }

            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return CreateSequence(sequence);
            }
        }
    }
}
