/*
 * Tests whether diff, split into steps of std times ratio, gives more than 20 steps. For example,
 * diff 100, std 2 and ratio 1 gives 50 steps and passes. FindScaleFactor uses this test.
 */
namespace App.Charting
{
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class RatioThresholdPredicate : FSharpFunc<double, bool>
        {
            public double diff;
            public double ratio;

            internal RatioThresholdPredicate(double diff, double ratio)
            {
                this.diff = diff;
                this.ratio = ratio;
            }

            public override bool Invoke(double std)
            {
                return ((this.diff / (std * this.ratio)) > 20.0);
            }
        }
    }
}
