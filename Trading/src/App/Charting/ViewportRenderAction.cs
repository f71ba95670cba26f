/*
 * Recomputes the viewport with setVPort and then raises a render with false, so the redraw follows
 * the updated viewport.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class ViewportRenderAction : FSharpFunc<Unit, Unit>
        {
            public PFView @this;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.setVPort();
                this.@this.core.raiseRender(false);
                return null;
            }
        }
    }
}
