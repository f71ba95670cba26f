/*
 * Returns the view's _plot field on each call, so a PFDataRenderer built by NodeRendererFactory
 * sees the plot current at render time rather than at construction.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal partial class PlotProvider : FSharpFunc<Unit, PFPlot>
        {
            public PFView @this;
            internal PlotProvider(PFView @this)
            {
                this.@this = @this;
            }

            public override PFPlot Invoke(Unit unitVar0)
            {
                return this.@this._plot;
            }
        }
    }
}
