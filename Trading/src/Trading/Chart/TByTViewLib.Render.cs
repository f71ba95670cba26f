/*
 * Draws a tick-by-tick price series onto a graphics surface. It finds the ticks inside the visible
 * from/to interval and widens that range by one tick on each side. Each tick's index and price are
 * mapped through the view's transforms to UI points. Those points are then stroked, dotted or
 * both, depending on the plot variant.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
using Trading.SeriesData;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    public static partial class TByTViewLib
    {
        /// <summary>
        /// Draws the visible ticks with the view's plot: a dot per tick, a line through the prices, or both (line under the dots).
        /// </summary>
        internal static void renderTick(MisaNo.UI.IGraphics g, MisaNo.SeriesData.Series<TickDatum> ser, FSharpFunc<int, double> indToInter, XYTransform trans, TByTPlot plot, FSharpFunc<Unit, Tuple<double, double>> fromToF)
        {
            int n = ser.Count;
            if (n == 0) return;
            Tuple<double, double> fromTo = fromToF.Invoke(null);
            // A None range means no tick index falls in the interval, so nothing is drawn.
            FSharpOption<Tuple<int, int>> rng = Utils.findSerIRange(fromTo.Item1, fromTo.Item2, indToInter, 0, n - 1);
            if (rng == null) return;
            // One extra tick on each side, clamped to 0..n-1, lets the line run out past the
            // visible edges; e.g. a found range 5..9 in 20 ticks draws 4..10.
            int st = Math.Max(0, rng.Value.Item1 - 1), en = Math.Min(n - 1, rng.Value.Item2 + 1);
            MisaNo.UI.IUIContext ui = Environment._uiContext.contents;
            var pts = new List<PointF>();
            for (int i = st; i <= en; i++)
                pts.Add(new PointF(trans.XInterToUI.Invoke(indToInter.Invoke(i)), trans.YInterToUI.Invoke(trans.ValToInter.Invoke(ser[i].price))));
            FSharpFunc<Unit, Color> dotCF = null, lineCF = null;
            double width = 1.0;
            if (plot is TByTPlot.TByTDot) dotCF = ((TByTPlot.TByTDot)plot)._dotCF;
            else if (plot is TByTPlot.TByTDotLine) { var p = (TByTPlot.TByTDotLine)plot; dotCF = p._dotCF; lineCF = p._lineCF; width = p._width; }
            else if (plot is TByTPlot.TByTLine) { var p = (TByTPlot.TByTLine)plot; lineCF = p._lineCF; width = p._width; }
            // A polyline needs at least two points, so a lone visible tick gets only its dot.
            if (lineCF != null && pts.Count > 1)
                g.DrawLines(ui.CreatePen(lineCF.Invoke(null), width), pts.ToArray());
            if (dotCF != null)
            {
                MisaNo.UI.SolidBrush b = ui.CreateSolidBrush(dotCF.Invoke(null));
                // Each dot is a 4x4 ellipse centred on its point.
                foreach (PointF p in pts) g.FillEllipse(b, p.X - 2.0, p.Y - 2.0, 4.0, 4.0);
            }
        }
    }
}
