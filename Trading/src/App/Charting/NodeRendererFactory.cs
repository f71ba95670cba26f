/*
 * Creates the renderer for a data node. It ignores both the node and the main flag and returns a
 * PFDataRenderer fed by providers that read the view's _plot and _values whenever those providers
 * are invoked.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class NodeRendererFactory : OptimizedClosures.FSharpFunc<SymbolDataNode, bool, INodeRenderer>
        {
            public PFView @this;
            internal NodeRendererFactory(PFView @this)
            {
                this.@this = @this;
            }

            public override INodeRenderer Invoke(SymbolDataNode node, bool asMain)
            {
                return new PFViewLib.PFDataRenderer(new PlotProvider(this.@this), new ValuesProvider(this.@this));
            }
        }
    }
}
