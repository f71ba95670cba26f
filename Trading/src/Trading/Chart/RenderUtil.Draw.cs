using System;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;

namespace Trading.Chart
{
    /// <summary>
    /// The drawing helpers of RenderUtil that its callers (axes, grids, loupes, drawing items)
    /// use.
    /// </summary>
    public static partial class RenderUtil
    {
        /// <summary>Runs f on g clipped to rect.</summary>
        public static void clip(IGraphics g, FSharpFunc<IGraphics, Unit> f, RectangleF rect)
        {
            g.BeginClip(Environment._uiContext.contents.CreateRegion(rect));
            try
            {
                f.Invoke(g);
            }
            finally
            {
                g.EndClip();
            }
        }

        /// <summary>A vertical grid line at x across the area.</summary>
        public static void drawXGridLine(IGraphics g, BaseTypes.AreaInfo aInfo, double x, Pen pen)
        {
            RectangleF r = aInfo.Bounds;
            g.DrawLine(pen, x, r.Top, x, r.Top + r.Height);
        }

        /// <summary>A tick of length len at x below the area.</summary>
        public static void drawXGridLineBelow(IGraphics g, BaseTypes.AreaInfo aInfo, double x, Pen pen, double len)
        {
            RectangleF r = aInfo.Bounds;
            g.DrawLine(pen, x, r.Top + r.Height, x, r.Top + r.Height + len);
        }

        /// <summary>An x label of the given size centred on x, gap below the area.</summary>
        public static void drawXLabel(IGraphics g, string text, Font font, Brush brush, BaseTypes.AreaInfo aInfo, double x, SizeF size, double gap)
        {
            RectangleF r = aInfo.Bounds;
            g.DrawString(text, font, brush, x - size.Width / 2.0, r.Top + r.Height + gap);
        }

        /// <summary>A rectangle with corners rounded by radius, as a closed path.</summary>
        public static GraphicsPath roundRectPath(IUIContext uiC, RectangleF r, double radius)
        {
            GraphicsPath path = uiC.CreateGraphicsPath();
            double d = radius * 2.0;
            path.AddArc(new RectangleF(r.Left, r.Top, d, d), 180.0, 90.0);
            path.AddArc(new RectangleF(r.Left + r.Width - d, r.Top, d, d), 270.0, 90.0);
            path.AddArc(new RectangleF(r.Left + r.Width - d, r.Top + r.Height - d, d, d), 0.0, 90.0);
            path.AddArc(new RectangleF(r.Left, r.Top + r.Height - d, d, d), 90.0, 90.0);
            path.CloseFigure();
            return path;
        }

        /// <summary>Widens the shared label width to a label's rectangle.</summary>
        internal static void updateLabelWidth(FSharpRef<double> wRef, RectangleF r)
        {
            if (r.Width > wRef.contents) wRef.contents = r.Width;
        }

        /// <summary>The rectangle of a unit label whose right edge is right and top is top.</summary>
        internal static RectangleF measureUnitLabelRect(IGraphics g, string s, double right, double top, Font font)
        {
            SizeF size = g.MeasureString(s, font);
            return new RectangleF(right - size.Width, top, size.Width, size.Height);
        }

        /// <summary>The rectangle of a y label whose right edge is right, centred on y.</summary>
        internal static RectangleF measureYLabelRect(IGraphics g, string s, double right, double y, Font font)
        {
            SizeF size = g.MeasureString(s, font);
            return new RectangleF(right - size.Width, y - size.Height / 2.0, size.Width, size.Height);
        }

        /// <summary>
        /// The inter values at the two y points of an area, given as fractions of its height from
        /// the top (0 the top, at the area's max, 1 the bottom, at its min).
        /// </summary>
        internal static Tuple<double, double> interMinMaxFromMinMaxP(BaseTypes.MinMax minMax, double p1, double p2)
        {
            double range = minMax.InterMax - minMax.InterMin;
            return new Tuple<double, double>(minMax.InterMax - p1 * range, minMax.InterMax - p2 * range);
        }

        internal static void fillTriangle(IGraphics g, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            IUIContext ui = Environment._uiContext.contents;
            g.FillPolygon(ui.CreateSolidBrush(Color.FromArgb(160, 128, 128, 128)), new PointF[] { new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3) });
        }

        /// <summary>The handles of the y min and max points: triangles on the area's right edge at those fractions of its height.</summary>
        internal static void drawYMinMaxTri(IGraphics g, RectangleF r, double p1, double p2)
        {
            const double s = 6.0;
            double right = r.Left + r.Width;
            foreach (double p in new[] { p1, p2 })
            {
                double y = r.Top + r.Height * p;
                fillTriangle(g, right, y, right - s, y - s / 2.0, right - s, y + s / 2.0);
            }
        }

        /// <summary>The handle of the viewport's right end: a triangle on the bottom edge at xMax of the range from..to.</summary>
        internal static void drawXTri(IGraphics g, double from, double to, RectangleF r, double xMax)
        {
            const double s = 6.0;
            double x = r.Left + (xMax - from) / (to - from) * r.Width;
            double bottom = r.Top + r.Height;
            fillTriangle(g, x, bottom - s, x - s / 2.0, bottom, x + s / 2.0, bottom);
        }

        /// <summary>
        /// Draws the y grid lines and labels of one area. Tick values come from labelPositions over the label range; their unit value,
        /// when 1000 or more, becomes the ratio the labels are divided by, named once by the unit
        /// label at the top. Ticks outside the label range are dropped unless
        /// drawYAxisBeyondMinMax.
        /// </summary>
        internal static void drawYGridLabels<T>(bool drawLabel, bool drawGridLine, bool drawYAxisBeyondMinMax, FSharpRef<double> yLabelWidthRef, FSharpOption<int> decimalNum, double labelSpace, FSharpFunc<Unit, double> addXF, FSharpFunc<double, T> lblVToYInter, BaseTypes.AreaInfo aInfo, Color labelColor, Color gridColor, Font yLabelFont, Font yUnitFont, RectangleF rect, FSharpFunc<T, double> yInterToUIY, IGraphics g, double yMinLbl, double yMaxLbl, Unit unitVar)
        {
            IUIContext ui = Environment._uiContext.contents;
            Tuple<double[], double> lbls = labelPositions(rect, Math.Min(yMinLbl, yMaxLbl), Math.Max(yMinLbl, yMaxLbl), labelSpace, decimalNum, drawYAxisBeyondMinMax);
            double toValRatio = lbls.Item2;
            SolidBrush labelB = ui.CreateSolidBrush(labelColor);
            Pen gridP = ui.CreatePen(gridColor, 1.0);
            FSharpFunc<RectangleF, bool> iCheckF = rectChecker().Item1;
            FSharpOption<int> fmt = drawLabel && toValRatio >= 1000.0
                ? DrawUnitLabel(yLabelWidthRef, decimalNum, addXF, yUnitFont, rect, g, toValRatio, labelB, iCheckF, null)
                : decimalNum;
            YRangeChecker inRange = new YRangeChecker(drawYAxisBeyondMinMax, Math.Min(yMinLbl, yMaxLbl), Math.Max(yMinLbl, yMaxLbl));
            YGridLineRenderer<T> line = new YGridLineRenderer<T>(drawLabel, drawGridLine, yLabelWidthRef, addXF, lblVToYInter, aInfo, yLabelFont, rect, yInterToUIY, g, toValRatio, labelB, gridP, iCheckF, fmt);
            foreach (double v in lbls.Item1)
            {
                if (inRange.Invoke(v)) line.Invoke(v);
            }
        }
    }
}
