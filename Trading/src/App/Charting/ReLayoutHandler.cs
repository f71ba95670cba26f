/*
 * Recomputes the core's layout and then runs the view's doAfterLayout, so the follow-up work
 * always runs after the core layout has been recomputed.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class ReLayoutHandler : FSharpFunc<Unit, Unit>
        {
            public PFView @this;

            public override Unit Invoke(Unit unitVar0)
            {
                this.@this.core.reLayout();
                this.@this.doAfterLayout();
                return null;
            }
        }
    }
}
