/*
 * Exposes PFView.indToInter as a two-argument F# function over a data node and an index, giving
 * the inter position of that index in the view.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class IndexToInterFunc : OptimizedClosures.FSharpFunc<SymbolDataNode, int, double>
        {
            /// <summary>
            /// Held by reference, so each call uses indToInter on the view's current state.
            /// </summary>
            public PFView @this;
            internal IndexToInterFunc(PFView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Ignores the node; the position depends only on the index.
            /// </summary>
            public override double Invoke(SymbolDataNode node, int ind)
            {
                return this.@this.indToInter(ind);
            }
        }
    }
}
