/*
 * Tests a data index by converting it to the view's inter coordinate with indToInter and passing
 * that value to the captured range predicate; NodeValueFromX uses it to pick the first index whose
 * position falls in its window.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal partial class IndexInRangeFilter : FSharpFunc<int, bool>
        {
            public PFView @this;
            public FSharpFunc<double, bool> rangePredicate;
            internal IndexInRangeFilter(PFView @this, FSharpFunc<double, bool> rangePredicate)
            {
                this.@this = @this;
                this.rangePredicate = rangePredicate;
            }

            public override bool Invoke(int x)
            {
                double num = this.@this.indToInter(x);
                return this.rangePredicate.Invoke(num);
            }
        }
    }
}
