/*
 * Draws the main ticks of a time axis as an F# closure: it is built once with the graphics, area,
 * transforms, pens and formatters, then invoked with the tick list. Each time goes through toInter
 * and then the transform's ctm to a UI x position. renderXGridLabel hands it the same notIntersect
 * it later uses for sub labels, so main labels take their space first.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        /// <summary>
        /// Draws the main x grid. Each (time,
        /// first) pair gets a grid line; with labels on, its label goes below the area where it
        /// overlaps no label already placed, formatted by fstFmt for the first time of a main key
        /// and by fmt otherwise. Times right of rightEnd are skipped.
        /// </summary>
        internal class AxisRenderer : FSharpFunc<FSharpList<Tuple<DateTime, bool>>, Unit>
        {
            public DrawXPrm drawXPrm;
            public AreaInfo aInfo;
            public MisaNo.UI.IGraphics g;
            public FSharpFunc<DateTime, double> toInter;
            public ChartUIInteraction uiIntera;
            public XYTransform trans;
            public FSharpFunc<RectangleF, bool> notIntersect;
            public MisaNo.UI.SolidBrush mB;
            public MisaNo.UI.Pen belowPen;
            public double rightEnd;
            /// <summary>
            /// pen draws the grid line inside the area and belowPen the short tick under it;
            /// renderXGridLabel passes one pen for both.
            /// </summary>
            public MisaNo.UI.Pen pen;
            public FSharpFunc<DateTime, string> fstFmt;
            public FSharpFunc<DateTime, string> fmt;
            public Font font;

            internal AxisRenderer(DrawXPrm drawXPrm, AreaInfo aInfo, MisaNo.UI.IGraphics g, FSharpFunc<DateTime, double> toInter, ChartUIInteraction uiIntera, XYTransform trans, FSharpFunc<RectangleF, bool> notIntersect, MisaNo.UI.SolidBrush mB, MisaNo.UI.Pen belowPen, double rightEnd, MisaNo.UI.Pen pen, FSharpFunc<DateTime, string> fstFmt, FSharpFunc<DateTime, string> fmt, Font font)
            {
                this.drawXPrm = drawXPrm; this.aInfo = aInfo; this.g = g; this.toInter = toInter; this.uiIntera = uiIntera;
                this.trans = trans; this.notIntersect = notIntersect; this.mB = mB; this.belowPen = belowPen; this.rightEnd = rightEnd;
                this.pen = pen; this.fstFmt = fstFmt; this.fmt = fmt; this.font = font;
            }

            public override Unit Invoke(FSharpList<Tuple<DateTime, bool>> ts)
            {
                foreach (Tuple<DateTime, bool> tf in ts)
                {
                    double x = trans.ctm.Invoke(toInter.Invoke(tf.Item1));
                    // continue rather than break, so ticks past the right edge are skipped without
                    // relying on the list's order.
                    if (x > rightEnd) continue;
                    RenderUtil.drawXGridLine(g, aInfo, x, pen);
                    if (!drawXPrm.showLabels) continue;
                    string str = (tf.Item2 ? fstFmt : fmt).Invoke(tf.Item1);
                    SizeF size = uiIntera.strToSizeFn.Invoke(new Tuple<string, Font>(str, font));
                    RectangleF r = aInfo.Bounds;
                    // The label is centred on x and set 3 units below the area's bottom edge: a
                    // label 40 wide at x = 100 spans 80 to 120.
                    RectangleF area = new RectangleF(x - size.Width / 2.0, r.Top + r.Height + 3.0, size.Width, size.Height);
                    if (notIntersect.Invoke(area))
                    {
                        // The tick below the area is drawn only with a label that fits, so
                        // unlabelled lines get none.
                        if (drawXPrm.showGridLines)
                            RenderUtil.drawXGridLineBelow(g, aInfo, x, belowPen, 3.0);
                        g.DrawString(str, font, mB, area.Left, area.Top);
                    }
                }
                // Unit is returned as null, as F# closures do.
                return null;
            }
        }
    }
}
