/*
 * A curried folder for ArrayModule.Fold in ProcessDataHandler: given the running (min, max) pair,
 * it returns a MinMaxAccumulator that applies one ChDatum, so the fold threads the pair through
 * every close price.
 */
namespace App.Charting
{
    using System;
    using Trading.SeriesData;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class MinMaxFolder : FSharpFunc<Tuple<double, double>, FSharpFunc<ChDatum, Tuple<double, double>>>
        {
            internal MinMaxFolder()
            {
            }

            public override FSharpFunc<ChDatum, Tuple<double, double>> Invoke(Tuple<double, double> tupledArg)
            {
                double minV = tupledArg.Item1;
                double maxV = tupledArg.Item2;
                return new MinMaxAccumulator(minV, maxV);
            }
        }
    }
}
