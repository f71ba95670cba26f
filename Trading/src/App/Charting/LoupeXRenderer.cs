/*
 * Adapts a LoupeXHandlerSrc to an F# graphics callback: each call forwards the graphics object to
 * the handler's Render and returns unit. RendererChainBuilder places it third in its list.
 */
namespace App.Charting
{
    using Microsoft.FSharp.Core;
    using MisaNo.UI;
    using Trading.Chart;

    internal static partial class PFViewHelpers
    {
        internal class LoupeXRenderer : FSharpFunc<IGraphics, Unit>
        {
            public LoupeXHandlerSrc objectArg;

            internal LoupeXRenderer(LoupeXHandlerSrc objectArg)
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
