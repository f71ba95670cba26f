/*
 * Stores a new loupe type on the view's core and then calls resetThenRender, so the reset and the
 * render both run after _loupe already holds the new value.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Trading.SeriesData;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class LoupeSetter : FSharpFunc<LoupeType, Unit>
        {
            public PFView @this;

            public override Unit Invoke(LoupeType l)
            {
                ViewCore<ChDatum> core = this.@this.core;
                core._loupe = l;
                core.resetThenRender();
                return null;
            }
        }
    }
}
