using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using PLPrimitive = MisaNo.UI.Primitive;
using Utils = Trading.Chart.Utils;

namespace Trading
{
    namespace Chart
    {
        /// <summary>
        /// Horizontal-only loupe; it differs from LoupeHandlerSrc by the _reset flag and its own
        /// start and end factories.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public class LoupeXHandlerSrc : PLPrimitive.IMouseHandlerSource
        {
            internal FSharpFunc<BaseTypes.LoupeType, Microsoft.FSharp.Core.Unit> setLoupe;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.XYRevTransform> getRevTrans;
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.RectangleF> getRect;
            internal FSharpOption<Tuple<double, double, double, double>> _lrtb;
            internal bool _reset;

            // Built by the view with its loupe setter, reverse transform and area rectangle; no
            // drag rectangle yet.
            public LoupeXHandlerSrc(FSharpFunc<BaseTypes.LoupeType, Microsoft.FSharp.Core.Unit> setLoupe, FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.XYRevTransform> getRevTrans, FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.RectangleF> getRect)
            {
                this.setLoupe = setLoupe;
                this.getRevTrans = getRevTrans;
                this.getRect = getRect;
                this._lrtb = null;
            }


            /// <summary>
            /// While the loupe mode is on, a press, move or release inside the area rectangle is
            /// this handler's.
            /// </summary>
            PLPrimitive.MouseHandleResult PLPrimitive.IMouseHandlerSource.Match (PLPrimitive.MouseEvent me, PLPrimitive.MouseHandleContext ctx)
            {
                return PLPrimitive.MouseHandleUtil.ignoreNonDMU(me, FSharpFunc<Microsoft.FSharp.Core.Unit, PLPrimitive.MouseHandleResult>.FromConverter(_ => getRect.Invoke(null).Contains(new PLPrimitive.PointF(me.X, me.Y)) ? PLPrimitive.MouseHandleResult.NewMHRHandled(PLPrimitive.Cursor.CurCross) : PLPrimitive.MouseHandleResult.MHRNotHandled));
            }


            void PLPrimitive.IMouseHandlerSource.ClearMatchState (PLPrimitive.MouseHandleContext ctx)
            {
            }


            /// <summary>
            /// A fresh handler is built per gesture. The start factory receives the start and
            /// current points, and the end factory receives them on release.
            /// </summary>
            PLPrimitive.IMouseHandler PLPrimitive.IMouseHandlerSource.Handler (PLPrimitive.MouseEvent me)
            {
                return (PLPrimitive.IMouseHandler) new PLPrimitive.MouseHandlerBaseByPt((FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.LoupeXRectStartFactory(this), (FSharpFunc<Tuple<PLPrimitive.PointF, PLPrimitive.PointF>, FSharpFunc<PLPrimitive.MouseHandleContext, Microsoft.FSharp.Core.Unit>>) new App.Charting.HandlerFactories.LoupeXRectEndFactory(this), (FSharpFunc<PLPrimitive.MouseEvent, PLPrimitive.Cursor>) new App.Charting.HandlerFactories.DefaultCursorPicker());
            }

            /// <summary>Draws the x range being dragged over the area's full height; a leftward
            /// drag (a reset) is drawn as an outline only.</summary>
            public void Render(MisaNo.UI.IGraphics g)
            {
                if (_lrtb == null) return;
                Tuple<double, double, double, double> lrtb = _lrtb.Value;
                PLPrimitive.RectangleF area = getRect.Invoke(null);
                MisaNo.UI.IUIContext ui = Environment._uiContext.contents;
                PLPrimitive.RectangleF r = new PLPrimitive.RectangleF(lrtb.Item1, area.Top, lrtb.Item2 - lrtb.Item1, area.Height);
                if (!_reset)
                    g.FillRectangleR(ui.CreateSolidBrush(PLPrimitive.Color.FromArgb(60, 128, 128, 128)), r);
                g.DrawRectangleR(ui.CreatePen(PLPrimitive.Color.FromArgb(160, 128, 128, 128), 1.0), r);
            }
        }
    }
}
