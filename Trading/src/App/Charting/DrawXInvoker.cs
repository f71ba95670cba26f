/*
 * Adapts PFView.drawXImpl into an F# function of the X-axis draw parameters, area info and
 * graphics, so the view's X-axis drawing can be handed around as a value.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using MisaNo.UI;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        /// <summary>
        /// The OptimizedClosures base lets callers pass all three arguments in one call through
        /// InvokeFast instead of one at a time.
        /// </summary>
        internal class DrawXInvoker : OptimizedClosures.FSharpFunc<XAxisUtil.DrawXPrm, AreaInfo, IGraphics, Unit>
        {
            /// <summary>
            /// Set once by the constructor.
            /// </summary>
            public PFView @this;
            internal DrawXInvoker(PFView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Forwards to drawXImpl; returns null as F# Unit.
            /// </summary>
            public override Unit Invoke(XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g)
            {
                this.@this.drawXImpl(drawXPrm, aInfo, g);
                return null;
            }
        }
    }
}
