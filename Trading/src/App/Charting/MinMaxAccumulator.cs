/*
 * One fold step over close prices: it holds the running minimum and maximum and returns a new pair
 * widened by the datum's close. For a state of (10, 20) and a close of 25 it returns (10, 25).
 */
namespace App.Charting
{
    using System;
    using Trading.SeriesData;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class MinMaxAccumulator : FSharpFunc<ChDatum, Tuple<double, double>>
        {
            public double minV;
            public double maxV;

            internal MinMaxAccumulator(double minV, double maxV)
            {
                this.minV = minV;
                this.maxV = maxV;
            }

            public override Tuple<double, double> Invoke(ChDatum datum)
            {
                return new Tuple<double, double>(Math.Min(this.minV, datum.close), Math.Max(this.maxV, datum.close));
            }
        }
    }
}
