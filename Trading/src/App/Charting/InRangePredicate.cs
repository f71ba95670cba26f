/*
 * Captures a lower and an upper bound and tests a double against them through Utils.inRange;
 * NodeValueFromX builds one as the window centre minus and plus 0.5.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class InRangePredicate : FSharpFunc<double, bool>
        {
            public double from;
            public double upperBound;

            internal InRangePredicate(double from, double upperBound)
            {
                this.from = from;
                this.upperBound = upperBound;
            }

            public override bool Invoke(double v)
            {
                return Utils.inRange<double>(this.from, this.upperBound, v);
            }
        }
    }
}
