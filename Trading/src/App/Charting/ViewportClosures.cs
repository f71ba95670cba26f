/*
 * Wraps operations on a ViewportSet as F# function values, so they can be passed wherever an
 * FSharpFunc is expected. Five of the classes keep the ViewportSet in a public @this field and
 * forward Invoke to it. Because of that, each call reads the set's state when it runs, not when
 * the closure was built. DatumWidthUpdater and ViewportIdentity hold no set and only transform the
 * viewport they are given.
 */
namespace App.Charting
{
    using Microsoft.FSharp.Core;
    using Trading.Chart;

    internal static class ViewportClosures
    {
        internal class ScrollProvider : FSharpFunc<Unit, ChartScroll>
        {
            public ViewportSet @this;

            public override ChartScroll Invoke(Unit a) => 
                this.@this._scroll();
        }

        internal class GraphicsRenderer : FSharpFunc<MisaNo.UI.IGraphics, Unit>
        {
            public ViewportSet @this;
            public FSharpFunc<string, MisaNo.UI.Primitive.Color> ColorLookup;
            internal GraphicsRenderer(ViewportSet @this, FSharpFunc<string, MisaNo.UI.Primitive.Color> ColorLookup)
            {
                this.@this = @this;
                this.ColorLookup = ColorLookup;
            }

            public override Unit Invoke(MisaNo.UI.IGraphics g)
            {
                // The setting is checked on every call, so changing enableScrollBar takes effect
                // at the next render. When it is off, nothing is drawn and null is returned as
                // F#'s unit value.
                if (this.@this._setting.enableScrollBar)
                {
                    // Renderer builds a drawing function from the colour lookup, and that function
                    // is applied to g at once.
                    return this.@this.chartScroll.Renderer(this.ColorLookup).Invoke(g);
                }
                return null;
            }
        }

        internal class DatumWidthUpdater : FSharpFunc<Trading.Chart.BaseTypes.Viewport, Trading.Chart.BaseTypes.Viewport>
        {
            /// <summary>
            /// Fixed at construction, so every Invoke applies this same width to whichever viewport
            /// it receives.
            /// </summary>
            public double width;

            internal DatumWidthUpdater(double width)
            {
                this.width = width;
            }

            public override Trading.Chart.BaseTypes.Viewport Invoke(Trading.Chart.BaseTypes.Viewport vp) => 
                ScrollUtil.updDatumWidth(this.width, vp);
        }

        internal class ViewportIdentity : FSharpFunc<Trading.Chart.BaseTypes.Viewport, Trading.Chart.BaseTypes.Viewport>
        {
            internal ViewportIdentity()
            {
            }

            /// <summary>
            /// Returns the viewport unchanged, giving a no-op transform where a
            /// Viewport-to-Viewport function is required.
            /// </summary>
            public override Trading.Chart.BaseTypes.Viewport Invoke(Trading.Chart.BaseTypes.Viewport x) => 
                Operators.Identity<Trading.Chart.BaseTypes.Viewport>(x);
        }

        internal class CurrentViewportGetter : FSharpFunc<Unit, Trading.Chart.BaseTypes.Viewport>
        {
            public ViewportSet @this;
            internal CurrentViewportGetter(ViewportSet @this)
            {
                this.@this = @this;
            }

            public override Trading.Chart.BaseTypes.Viewport Invoke(Unit unitVar0) => 
                this.@this.curViewport();
        }

        internal class ViewportGetter : FSharpFunc<Unit, Trading.Chart.BaseTypes.Viewport>
        {
            public ViewportSet @this;
            internal ViewportGetter(ViewportSet @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Reads the stored _vPort field directly, unlike CurrentViewportGetter, which goes
            /// through curViewport().
            /// </summary>
            public override Trading.Chart.BaseTypes.Viewport Invoke(Unit unitVar0) => 
                this.@this._vPort;
        }

        internal class ViewportSetter : FSharpFunc<Trading.Chart.BaseTypes.Viewport, Unit>
        {
            public ViewportSet @this;
            internal ViewportSetter(ViewportSet @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Passes true as the first argument to setViewportWithEvent, then returns null as unit
            /// to fit FSharpFunc&lt;Viewport, Unit&gt;.
            /// </summary>
            public override Unit Invoke(Trading.Chart.BaseTypes.Viewport vp)
            {
                this.@this.setViewportWithEvent(true, vp);
                return null;
            }
        }
    }
}
