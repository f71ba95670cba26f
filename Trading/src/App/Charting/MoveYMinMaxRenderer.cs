/*
 * Adapts a MoveYMinMaxPtHandlerSrc to an F# graphics callback: each call forwards the graphics
 * object to the handler's Render and returns unit. RendererChainBuilder places it first in its
 * list.
 */
namespace App.Charting
{
    using Microsoft.FSharp.Core;
    using MisaNo.UI;
    using Trading.Chart;
    using Trading.SeriesData;

    internal static partial class PFViewHelpers
    {
        internal class MoveYMinMaxRenderer : FSharpFunc<IGraphics, Unit>
        {
            public MoveYMinMaxPtHandlerSrc<ChDatum> objectArg;

            internal MoveYMinMaxRenderer(MoveYMinMaxPtHandlerSrc<ChDatum> objectArg)
            {
                this.objectArg = objectArg;
            }

            public override Unit Invoke(IGraphics arg00)
            {
                this.objectArg.Render(arg00);
                return null;
            }
        }
    }
}
