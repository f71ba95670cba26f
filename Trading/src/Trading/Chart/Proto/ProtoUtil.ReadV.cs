/*
 * Keeps a cursor point set by mouse presses and drags, reads every series' values at that x
 * through the view, and draws cross lines and a value box from that state. Mouse events pass
 * through Match, which claims only a Down or a Move with a button held while a kv switch is on.
 * Handler then returns this same object, whose OnMouseEvent stores the point in _pos, refills
 * _vals through setValByCurrent and calls SetNeedRender. Render later reads _pos and _vals as they
 * were last set, so the box shows the last read until another event or a direct call to
 * setValByCurrent.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart.Proto
{
    public static partial class Util
    {
        /// <summary>
        /// Reads the chart's values under the cursor: while the kv switch "useCrossCursor" or
        /// "useReadValue" is on, a touch or a drag puts the cursor at the pointer. "useCrossCursor"
        /// draws the cross lines; "useReadValue" reads the values of every series at that x, draws
        /// them in a box and sends them to sendInfoF as (indicator, value, series, cursor x,
        /// cursor y, colour). The getters read the chart at each call, so a view change is seen at
        /// once.
        /// </summary>
        public sealed class ReadVHandler : IMouseHandlerSource, IMouseHandler
        {
            /// <summary>
            /// Each of these getters is invoked with null as the unit argument at every use, so the
            /// handler holds no copy of the view, the switches or the size.
            /// </summary>
            internal readonly FSharpFunc<Unit, IView> viewF;
            internal readonly FSharpFunc<Unit, FSharpMap<string, bool>> kvMapF;
            internal readonly FSharpFunc<string, Color> colorF;
            internal readonly FSharpFunc<Unit, SizeF> sizeF;
            internal readonly FSharpFunc<Unit, LayoutBase> layoutF;
            internal readonly FSharpFunc<Unit, Tuple<double, double>> fromToF;
            /// <summary>
            /// With None, values are still read and kept in _vals but are sent nowhere.
            /// </summary>
            internal readonly FSharpOption<FSharpFunc<FSharpList<Tuple<string, double, string, double, double, Color>>, Unit>> sendInfoF;

            /// <summary>The cursor point; None until the first touch.</summary>
            internal FSharpOption<PointF> _pos;
            /// <summary>
            /// Starts empty, so render draws no value box until a read has happened.
            /// </summary>
            internal FSharpList<Tuple<string, double, string, double, double, Color>> _vals = FSharpList<Tuple<string, double, string, double, double, Color>>.Empty;

            /// <summary>
            /// By default the box is at least 50 wide, 5 from the side edge and 15 from the top;
            /// render widens it to fit its text.
            /// </summary>
            public RVHInfoPosType InfoPosType { get; set; } = RVHInfoPosType.NewLeftOrRight(50.0, 5.0, 15.0);
            public Font ReadVTitleFont { get; set; } = new Font("Arial", 10.0, FontType.FTBold);
            public Font ReadVNumFont { get; set; } = new Font("Arial", 10.0, FontType.FTBold);
            public Font CrossCursorFont { get; set; } = new Font("Arial", 10.0, FontType.FTRegular);
            /// <summary>Draws a small triangle on the x axis under the cursor.</summary>
            public bool DrawTriOnX { get; set; }
            /// <summary>Moves the cursor's value label up (negative) or down.</summary>
            public double CrossCursorLblAdjustY { get; set; }

            public ReadVHandler(FSharpFunc<Unit, IView> viewF, FSharpFunc<Unit, FSharpMap<string, bool>> kvMapF, FSharpFunc<string, Color> colorF,
                FSharpFunc<Unit, SizeF> sizeF, FSharpFunc<Unit, LayoutBase> layoutF, FSharpFunc<Unit, Tuple<double, double>> fromToF,
                FSharpOption<FSharpFunc<FSharpList<Tuple<string, double, string, double, double, Color>>, Unit>> sendInfoF)
            {
                this.viewF = viewF;
                this.kvMapF = kvMapF;
                this.colorF = colorF;
                this.sizeF = sizeF;
                this.layoutF = layoutF;
                this.fromToF = fromToF;
                this.sendInfoF = sendInfoF;
            }

            /// <summary>The values read at the cursor, as last sent.</summary>
            public FSharpList<Tuple<string, double, string, double, double, Color>> Values { get { return _vals; } }

            /// <summary>Reads the values again at the cursor, e.g. after new data came in.</summary>
            public void setValByCurrent()
            {
                // Returns with no cursor yet or with reading off, leaving _vals as it was.
                if (_pos == null || !asBool<string>(kvMapF.Invoke(null), "useReadValue")) return;
                PointF p = _pos.Value;
                IView view = viewF.Invoke(null);
                // A null view also leaves the earlier values in place.
                if (view == null) return;
                // Item1's entries are appended before Item2's, so they come first in the box and
                // in the list sent.
                var vs = view.ValueFromX(p.X);
                var vals = FSharpList<Tuple<string, double, string, double, double, Color>>.Empty;
                // Every value gets the same number colour, looked up once per read; render draws
                // each number in the colour its tuple carries.
                Color numColor = colorF.Invoke("数値読み取り_数値");
                foreach (DNodeValFromX dv in vs.Item1)
                    vals = ListModule.Append(vals, toInfos(dv.CalcNodeVs, p, numColor));
                foreach (MDNodeValFromX mv in vs.Item2)
                    vals = ListModule.Append(vals, toInfos(mv.CalcNodeVs, p, numColor));
                _vals = vals;
                // Sent only after _vals is replaced, so a receiver that reads Values sees the same
                // list.
                if (sendInfoF != null) sendInfoF.Value.Invoke(vals);
            }

            /// <summary>
            /// Walks the list reversed and conses each tuple onto the front, which keeps the
            /// original order: [a; b] reversed is [b; a], and consing b then a gives [a; b]. Each
            /// tuple carries the cursor's x and y, not the series point.
            /// </summary>
            static FSharpList<Tuple<string, double, string, double, double, Color>> toInfos(FSharpList<Tuple<CalcNode, SeriesPlotInfo, MisaNo.SeriesData.Series<double>, double>> cvs, PointF p, Color c)
            {
                var res = FSharpList<Tuple<string, double, string, double, double, Color>>.Empty;
                foreach (var cv in ListModule.Reverse(cvs))
                    res = FSharpList<Tuple<string, double, string, double, double, Color>>.Cons(
                        Tuple.Create(cv.Item1.IndicatorInfo.DisplayName, cv.Item4, cv.Item2.Name, p.X, p.Y, c), res);
                return res;
            }

            /// <summary>Draws the cross cursor and the box of values read at it.</summary>
            public FSharpFunc<IGraphics, Unit> Render { get { return FSharpFunc<IGraphics, Unit>.FromConverter(g => { render(g); return null; }); } }

            internal void render(IGraphics g)
            {
                // Nothing is drawn before the first touch.
                if (_pos == null) return;
                PointF p = _pos.Value;
                SizeF size = sizeF.Invoke(null);
                FSharpMap<string, bool> kvMap = kvMapF.Invoke(null);
                if (asBool<string>(kvMap, "useCrossCursor"))
                {
                    Pen pen = Environment._uiContext.contents.CreatePen(colorF.Invoke("ｸﾛｽｶｰｿﾙ_ｸﾛｽｶｰｿﾙ"), 1.0);
                    // The lines span the whole size from sizeF, not only the main area.
                    g.DrawLine(pen, p.X, 0.0, p.X, size.Height);
                    g.DrawLine(pen, 0.0, p.Y, size.Width, p.Y);
                    if (DrawTriOnX)
                        g.FillPolygon(Environment._uiContext.contents.CreateSolidBrush(colorF.Invoke("ｸﾛｽｶｰｿﾙ_ｸﾛｽｶｰｿﾙ")), new[] { new PointF(p.X, size.Height - 6.0), new PointF(p.X - 4.0, size.Height), new PointF(p.X + 4.0, size.Height) });
                }
                // The cross lines can show without the box when only "useCrossCursor" is on.
                if (_vals.IsEmpty || !asBool<string>(kvMap, "useReadValue")) return;
                var pos = InfoPosType as RVHInfoPosType.LeftOrRight;
                // A position of any other kind falls back to the same numbers as the default.
                double boxW = pos != null ? pos.Item1 : 50.0, edge = pos != null ? pos.Item2 : 5.0, top = pos != null ? pos.Item3 : 15.0;
                // Each value takes two rows, its title and its number; with both fonts at size 10,
                // lineH is 14.
                double lineH = Math.Max(ReadVTitleFont.Size, ReadVNumFont.Size) + 4.0;
                // The width grows to the widest title or number plus 4, and never drops below the
                // configured width.
                foreach (var v in _vals)
                    boxW = Math.Max(boxW, Math.Max(g.MeasureString(v.Item1 + " " + v.Item3, ReadVTitleFont).Width, g.MeasureString(v.Item2.ToString(), ReadVNumFont).Width) + 4.0);
                // The box stands on the side away from the cursor, so it never covers it.
                double left = p.X < size.Width / 2.0 ? size.Width - boxW - edge : edge;
                // For example, 3 values with lineH 14 give a box 84 high.
                double h = lineH * 2.0 * _vals.Length;
                g.FillRectangle(Environment._uiContext.contents.CreateSolidBrush(colorF.Invoke("数値読み取り_背景")), left, top, boxW, h);
                g.DrawRectangle(Environment._uiContext.contents.CreatePen(colorF.Invoke("数値読み取り_外枠"), 1.0), left, top, boxW, h);
                double y = top;
                foreach (var v in _vals)
                {
                    g.DrawString(v.Item1 + " " + v.Item3, ReadVTitleFont, Environment._uiContext.contents.CreateSolidBrush(colorF.Invoke("数値読み取り_見出(価格)")), left + 2.0, y);
                    g.DrawString(v.Item2.ToString(), ReadVNumFont, Environment._uiContext.contents.CreateSolidBrush(v.Item6), left + 2.0, y + lineH);
                    y += lineH * 2.0;
                }
            }

            MouseHandleResult IMouseHandlerSource.Match(MouseEvent e, MouseHandleContext c)
            {
                FSharpMap<string, bool> kvMap = kvMapF.Invoke(null);
                // With both switches off, the event goes to other handlers.
                if (!asBool<string>(kvMap, "useCrossCursor") && !asBool<string>(kvMap, "useReadValue"))
                    return MouseHandleResult.MHRNotHandled;
                // A plain hover move, with no button held, is not claimed, so the cursor moves
                // only on a press or a drag.
                if (e.EventType == MouseEventType.Down || (e.EventType == MouseEventType.Move && e.Button != MouseButtons.None))
                    return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
                return MouseHandleResult.MHRNotHandled;
            }

            /// <summary>
            /// Keeps no state during matching, so there is nothing to clear.
            /// </summary>
            void IMouseHandlerSource.ClearMatchState(MouseHandleContext c) { }

            /// <summary>
            /// The source is its own handler, so matching and handling share _pos and _vals.
            /// </summary>
            IMouseHandler IMouseHandlerSource.Handler(MouseEvent e) { return this; }

            MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent e, MouseHandleContext c)
            {
                // An Up is not handled, so the cursor stays where the last press or drag put it.
                if (e.EventType == MouseEventType.Up) return MouseHandleResult.MHRNotHandled;
                _pos = FSharpOption<PointF>.Some(new PointF(e.X, e.Y));
                setValByCurrent();
                // Called after setValByCurrent, so the render that follows sees the new values.
                c.SetNeedRender(false);
                return MouseHandleResult.NewMHRHandled(Cursor.CurDefault);
            }
        }
    }
}
