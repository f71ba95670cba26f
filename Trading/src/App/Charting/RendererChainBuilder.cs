/*
 * Draws the view by handing the core's Renderer an empty starting list, a list of three handler
 * renderers and the graphics object.
 */
namespace App.Charting
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using MisaNo.UI;
    using Trading.Chart;
    using Trading.SeriesData;

    internal static partial class PFViewHelpers
    {
        internal class RendererChainBuilder : FSharpFunc<IGraphics, Unit>
        {
            public PFView @this;
            internal RendererChainBuilder(PFView @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(IGraphics g)
            {
                ViewCore<ChDatum> core = this.@this.core;
                // The list is rebuilt on every call from _moveYMinMaxPMH, _loupeMH and _loupeXMH
                // in that order, so replacing one of those fields takes effect on the next draw.
                return FSharpFunc<FSharpList<FSharpFunc<IGraphics, Unit>>, FSharpList<FSharpFunc<IGraphics, Unit>>>.InvokeFast<IGraphics, Unit>(core.Renderer, FSharpList<FSharpFunc<IGraphics, Unit>>.Empty, FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new MoveYMinMaxRenderer(this.@this._moveYMinMaxPMH), FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new LoupeRenderer(this.@this._loupeMH), FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new LoupeXRenderer(this.@this._loupeXMH), FSharpList<FSharpFunc<IGraphics, Unit>>.Empty))), g);
            }
        }
    }
}
