/*
 * Maps any inter coordinate to the same pair, PFViewLib.dateTimeMinValue and 0.0, so the input
 * value never changes the result.
 */
namespace App.Charting
{
    using System;
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class InterToTimeConverter : FSharpFunc<double, Tuple<DateTime, double>>
        {
            internal InterToTimeConverter()
            {
            }

            public override Tuple<DateTime, double> Invoke(double i)
            {
                return new Tuple<DateTime, double>(PFViewLib.dateTimeMinValue, 0.0);
            }
        }
    }
}
