/*
 * Exposes the PeerCorrelation token as its child-token sequence for PeerCorrelationBinder. For an
 * array these are its elements.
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
        internal sealed class PeerCorrelationTokens : FSharpFunc<JToken, IEnumerable<JToken>>
        {
            [DebuggerNonUserCode]
            internal PeerCorrelationTokens()
            {
            }

            public override IEnumerable<JToken> Invoke(JToken sequence)
            {
                return CreateSequence(sequence);
            }
        }
    }
}
