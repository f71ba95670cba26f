/*
 * An F# function that ignores its unit argument and returns the empty list of double pairs on
 * every call, so any consumer of this source sees no pairs.
 */
namespace App.Charting
{
    using System;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class EmptyTupleListProvider : FSharpFunc<Unit, FSharpList<Tuple<double, double>>>
        {
            internal EmptyTupleListProvider()
            {
            }

            public override FSharpList<Tuple<double, double>> Invoke(Unit unitVar0)
            {
                return FSharpList<Tuple<double, double>>.Empty;
            }
        }
    }
}
