using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    // The drawing items' own geometry and drawing: converting their absolute points to the screen
    // and to inter values, hit tests, moves, point marks, and each item's constructor, Render,
    // Clone, ShrinkIndex and Id. An item keeps its creation values (pt1, width, ...) and the
    // current ones (_pt1, _width, ...); both start equal.
    public static partial class DrawingItemLib
    {
        /// <summary>Side of the square drawn at an item's point.</summary>
        internal const double markSize = 6.0;

        internal static PointF ptFromAb(AbXYTransform trans, AbsolutePoint ab)
        {
            return new PointF(trans.xInterToUiFn.Invoke(trans.absXToInterFn.Invoke(ab.X)), trans.yInterToUiFn.Invoke(trans.valToInterFn.Invoke(ab.Y)));
        }

        /// <summary>An absolute point as (x inter, y inter).</summary>
        internal static Tuple<double, double> abPtToI(AbXYTransform trans, AbsolutePoint ab)
        {
            return new Tuple<double, double>(trans.absXToInterFn.Invoke(ab.X), trans.valToInterFn.Invoke(ab.Y));
        }

        /// <summary>A screen point as (x inter, y inter).</summary>
        internal static Tuple<double, double> uiPtToI(AbXYRevTransform revTrans, PointF pt)
        {
            return new Tuple<double, double>(revTrans.xUiToInterFn.Invoke(pt.X), revTrans.yUiToInterFn.Invoke(pt.Y));
        }

        internal static AbsolutePoint iToAbPt(AbXYRevTransform revTrans, double x, double y)
        {
            return new AbsolutePoint(revTrans.interToAbXFn.Invoke(x), revTrans.interToValFn.Invoke(y));
        }

        /// <summary>(x, y) lies within the margins of (px, py) on each axis.</summary>
        internal static bool nearPt(double marginX, double marginY, double x, double y, double px, double py)
        {
            return Math.Abs(x - px) <= marginX && Math.Abs(y - py) <= marginY;
        }

        /// <summary>
        /// (x, y) lies on the segment (x1, y1)-(x2, y2) within the margins: each axis is scaled by
        /// its margin, so the test is a distance of at most 1 in those units.
        /// </summary>
        internal static bool isOnItem(double marginX, double marginY, double x1, double y1, double x2, double y2, double x, double y)
        {
            double mx = marginX > 0 ? marginX : 1e-9, my = marginY > 0 ? marginY : 1e-9;
            double ax = x1 / mx, ay = y1 / my, bx = x2 / mx, by = y2 / my, px = x / mx, py = y / my;
            double dx = bx - ax, dy = by - ay;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((px - ax) * dx + (py - ay) * dy) / len2));
            double ex = ax + t * dx - px, ey = ay + t * dy - py;
            return ex * ex + ey * ey <= 1.0;
        }

        /// <summary>
        /// Moves both points by the offset from the grab point (gx, gy) to abPt, all in inter
        /// values.
        /// </summary>
        internal static Tuple<AbsolutePoint, AbsolutePoint> moveItem(AbXYTransform trans, AbXYRevTransform revTrans, double x1, double y1, double x2, double y2, double gx, double gy, AbsolutePoint abPt)
        {
            Tuple<double, double> p = abPtToI(trans, abPt);
            double dx = p.Item1 - gx, dy = p.Item2 - gy;
            return new Tuple<AbsolutePoint, AbsolutePoint>(iToAbPt(revTrans, x1 + dx, y1 + dy), iToAbPt(revTrans, x2 + dx, y2 + dy));
        }

        /// <summary>With asHorizontal, the moved point keeps the fixed point's value.</summary>
        internal static AbsolutePoint setSameValOnShift(AbsolutePoint fixedPt, AbsolutePoint movedPt, bool asHorizontal)
        {
            return asHorizontal ? new AbsolutePoint(movedPt.X, fixedPt.Y) : movedPt;
        }

        internal static Pen createPen(Color col, double width, DashStyle lType)
        {
            Pen pen = Environment._uiContext.contents.CreatePen(col, width);
            if (pen != null)
                pen.DashStyle = lType;
            return pen;
        }

        /// <summary>A square at the point: filled when highlighted, outlined otherwise.</summary>
        internal static void drawPtMark(IGraphics g, AbXYTransform trans, bool hilited, AbsolutePoint ab)
        {
            PointF p = ptFromAb(trans, ab);
            Color col = new Color(255, 0, 120, 215);
            if (hilited)
                g.FillRectangle(Environment._uiContext.contents.CreateSolidBrush(col), p.X - markSize / 2, p.Y - markSize / 2, markSize, markSize);
            else
                g.DrawRectangle(createPen(col, 1.0, DashStyle.Solid), p.X - markSize / 2, p.Y - markSize / 2, markSize, markSize);
        }

        /// <summary>The selected item's outline: a light line between its two points.</summary>
        internal static void drawItemMark(IGraphics g, AbXYTransform trans, AbsolutePoint p1, AbsolutePoint p2)
        {
            PointF a = ptFromAb(trans, p1), b = ptFromAb(trans, p2);
            g.DrawLine(createPen(new Color(96, 0, 120, 215), 3.0, DashStyle.Solid), a.X, a.Y, b.X, b.Y);
        }

        /// <summary>
        /// The line through a and b extended to the left and right edges of rect (a vertical line
        /// spans the rect's height).
        /// </summary>
        internal static Tuple<PointF, PointF> extendToRect(RectangleF rect, PointF a, PointF b)
        {
            if (a.X == b.X)
                return new Tuple<PointF, PointF>(new PointF(a.X, rect.Top), new PointF(a.X, rect.Top + rect.Height));
            double slope = (b.Y - a.Y) / (b.X - a.X);
            double l = rect.Left, r = rect.Left + rect.Width;
            return new Tuple<PointF, PointF>(new PointF(l, a.Y + slope * (l - a.X)), new PointF(r, a.Y + slope * (r - a.X)));
        }

        /// <summary>The ray from a through b, to the left or right edge of rect.</summary>
        internal static PointF rayToRect(RectangleF rect, PointF a, PointF b)
        {
            if (a.X == b.X)
                return new PointF(a.X, b.Y < a.Y ? rect.Top : rect.Top + rect.Height);
            double endX = b.X > a.X ? rect.Left + rect.Width : rect.Left;
            return new PointF(endX, a.Y + (b.Y - a.Y) / (b.X - a.X) * (endX - a.X));
        }

        internal static string ratioText(double r)
        {
            return (r * 100.0).ToString("0.0") + "%";
        }

        internal static MisaNo.Util.Util.Id nextId()
        {
            int id = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = id + 1;
            return new MisaNo.Util.Util.Id(id);
        }

        public partial class TrendLine
        {
            public TrendLine(MisaNo.Util.Util.Id id, AbsolutePoint startPoint, AbsolutePoint endPoint, DashStyle lineType, FSharpFunc<Unit, Color> colF, double width, bool asHorizontal)
            {
                this.dItemId = id;
                this.startPoint = startPoint;
                this.endPoint = endPoint;
                this.lineType = lineType;
                this.width = width;
                this.asHorizontal = asHorizontal;
                this._startPoint = startPoint;
                this._endPoint = endPoint;
                this._colF = colF;
                this._width = width;
                this._lineType = lineType;
            }

            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _startPoint), b = ptFromAb(trans, _endPoint);
                g.DrawLine(createPen(_colF.Invoke(null), _width, _lineType), a.X, a.Y, b.X, b.Y);
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new TrendLine(nextId(), _startPoint, _endPoint, _lineType, _colF, _width, asHorizontal);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new TrendLine(dItemId, shrinkIndex(shCnt, _startPoint), shrinkIndex(shCnt, _endPoint), _lineType, _colF, _width, asHorizontal);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class FiboReTracement
        {
            public FiboReTracement(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lcolor, double width, FSharpFunc<Unit, Font> fontF, double[] lines, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.lcolor = lcolor;
                this.width = width;
                this.fontF = fontF;
                this.lines = lines;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._lineColor = lcolor;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// One horizontal line per ratio r at the value pt2 + (pt1 - pt2) * r, from the left
            /// point to the area's right edge, labelled with the ratio.
            /// </summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                Pen pen = createPen(_lineColor, _width, _lineType);
                Brush brush = Environment._uiContext.contents.CreateSolidBrush(_lineColor);
                Font font = fontF.Invoke(null);
                double left = Math.Min(a.X, b.X), right = aInfo.Bounds.Left + aInfo.Bounds.Width;
                g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
                foreach (double r in lines)
                {
                    double y = b.Y + (a.Y - b.Y) * r;
                    g.DrawLine(pen, left, y, right, y);
                    g.DrawString(ratioText(r), font, brush, left, y);
                }
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new FiboReTracement(nextId(), _pt1, _pt2, _lineType, _lineColor, _width, fontF, lines, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new FiboReTracement(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _lineColor, _width, fontF, lines, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class FiboTimeZone
        {
            public FiboTimeZone(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lineColor, double width, FSharpFunc<Unit, Font> fontF, double[] lines, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.lineColor = lineColor;
                this.width = width;
                this.fontF = fontF;
                this.lines = lines;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._lineCol = lineColor;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// One vertical line per number n at pt1 + (pt2 - pt1) * n along x, over the area's
            /// height, labelled with n.
            /// </summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                Pen pen = createPen(_lineCol, _width, _lineType);
                Brush brush = Environment._uiContext.contents.CreateSolidBrush(_lineCol);
                Font font = fontF.Invoke(null);
                double top = aInfo.Bounds.Top, bottom = aInfo.Bounds.Top + aInfo.Bounds.Height;
                foreach (double n in lines)
                {
                    double x = a.X + (b.X - a.X) * n;
                    g.DrawLine(pen, x, top, x, bottom);
                    g.DrawString(n.ToString(), font, brush, x, top);
                }
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new FiboTimeZone(nextId(), _pt1, _pt2, _lineType, _lineCol, _width, fontF, lines, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new FiboTimeZone(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _lineCol, _width, fontF, lines, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class FiboExpansion
        {
            public FiboExpansion(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lineColor, double width, FSharpFunc<Unit, Font> fontF, double[] lines, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.lineColor = lineColor;
                this.width = width;
                this.fontF = fontF;
                this.lines = lines;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._lineColor = lineColor;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// One horizontal line per ratio r at the value pt2 + (pt2 - pt1) * r, projecting the
            /// move beyond pt2, from pt2 to the area's right edge, labelled with the ratio.
            /// </summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                Pen pen = createPen(_lineColor, _width, _lineType);
                Brush brush = Environment._uiContext.contents.CreateSolidBrush(_lineColor);
                Font font = fontF.Invoke(null);
                double right = aInfo.Bounds.Left + aInfo.Bounds.Width;
                g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
                foreach (double r in lines)
                {
                    double y = b.Y + (b.Y - a.Y) * r;
                    g.DrawLine(pen, b.X, y, right, y);
                    g.DrawString(ratioText(r), font, brush, b.X, y);
                }
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new FiboExpansion(nextId(), _pt1, _pt2, _lineType, _lineColor, _width, fontF, lines, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new FiboExpansion(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _lineColor, _width, fontF, lines, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        /// <summary>The fan and arc ratios.</summary>
        internal static readonly double[] fiboFanRatios = new double[] { 0.382, 0.5, 0.618 };

        public partial class FiboFan
        {
            public FiboFan(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lineColor, double width, FSharpFunc<Unit, Font> fontF, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.lineColor = lineColor;
                this.width = width;
                this.fontF = fontF;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._lineColor = lineColor;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// The line ps-pe and, per fan ratio r, the ray from ps through (pe.X, pe.Y + (ps.Y -
            /// pe.Y) * r) to the area's edge, labelled with the ratio.
            /// </summary>
            internal void drawFiboFan(IGraphics g, PointF ps, PointF pe, Font font)
            {
                Pen pen = createPen(_lineColor, _width, _lineType);
                Brush brush = Environment._uiContext.contents.CreateSolidBrush(_lineColor);
                g.DrawLine(pen, ps.X, ps.Y, pe.X, pe.Y);
                foreach (double r in fiboFanRatios)
                {
                    PointF through = new PointF(pe.X, pe.Y + (ps.Y - pe.Y) * r);
                    Tuple<PointF, PointF> line = ComputeFiboFanLine(this, ps, through);
                    g.DrawLine(pen, line.Item1.X, line.Item1.Y, line.Item2.X, line.Item2.Y);
                    g.DrawString(ratioText(r), font, brush, through.X, through.Y);
                }
            }
        }

        public partial class FiboArc
        {
            public FiboArc(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lineColor, double width, FSharpFunc<Unit, Font> fontF, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.lineColor = lineColor;
                this.width = width;
                this.fontF = fontF;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._lineColor = lineColor;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// The line pt1-pt2 and, per ratio r, a circle around pt2 whose radius is r times the
            /// distance between the points, labelled with the ratio.
            /// </summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                Pen pen = createPen(_lineColor, _width, _lineType);
                Brush brush = Environment._uiContext.contents.CreateSolidBrush(_lineColor);
                Font font = fontF.Invoke(null);
                double dist = Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
                g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
                foreach (double r in fiboFanRatios)
                {
                    double rad = dist * r;
                    g.DrawEllipse(pen, b.X - rad, b.Y - rad, rad * 2, rad * 2);
                    g.DrawString(ratioText(r), font, brush, b.X, b.Y + (a.Y < b.Y ? -rad : rad));
                }
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new FiboArc(nextId(), _pt1, _pt2, _lineType, _lineColor, _width, fontF, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new FiboArc(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _lineColor, _width, fontF, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class GannFan
        {
            public GannFan(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lineColor, double width, double[] lines, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.lineColor = lineColor;
                this.width = width;
                this.lines = lines;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._lineColor = lineColor;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// Per ratio r, the ray from pt1 whose slope is r times the slope of pt1-pt2 (r = 1 is
            /// the 1x1 line through pt2), to the area's edge.
            /// </summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                Pen pen = createPen(_lineColor, _width, _lineType);
                foreach (double r in lines)
                {
                    PointF end = rayToRect(aInfo.Bounds, a, new PointF(b.X, a.Y + (b.Y - a.Y) * r));
                    g.DrawLine(pen, a.X, a.Y, end.X, end.Y);
                }
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new GannFan(nextId(), _pt1, _pt2, _lineType, _lineColor, _width, lines, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new GannFan(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _lineColor, _width, lines, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class GannGrid
        {
            public GannGrid(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, Color lineColor, double width, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this._lineColor = lineColor;
                this.width = width;
                this.view = view;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>
            /// The 45-degree lines of a grid whose cell is the box pt1-pt2: rising and falling
            /// lines through pt1 and every cell width beside it, over the area.
            /// </summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                double cellW = Math.Abs(b.X - a.X), cellH = Math.Abs(b.Y - a.Y);
                if (cellW < 1.0 || cellH < 1.0)
                    return;
                Pen pen = createPen(_lineColor, _width, _lineType);
                RectangleF rect = aInfo.Bounds;
                double slope = cellH / cellW;
                double span = rect.Width + rect.Height / slope;
                int before = (int)Math.Ceiling((a.X - rect.Left + rect.Height / slope) / cellW);
                int count = (int)Math.Ceiling(span / cellW) + 1;
                for (int k = -before; k <= count; k++)
                {
                    PointF o = new PointF(a.X + k * cellW, a.Y);
                    Tuple<PointF, PointF> up = extendToRect(rect, o, new PointF(o.X + cellW, o.Y - cellH));
                    Tuple<PointF, PointF> down = extendToRect(rect, o, new PointF(o.X + cellW, o.Y + cellH));
                    g.DrawLine(pen, up.Item1.X, up.Item1.Y, up.Item2.X, up.Item2.Y);
                    g.DrawLine(pen, down.Item1.X, down.Item1.Y, down.Item2.X, down.Item2.Y);
                }
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new GannGrid(nextId(), _pt1, _pt2, _lineType, _lineColor, _width, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new GannGrid(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _lineColor, _width, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class InfiniteTrendLine
        {
            public InfiniteTrendLine(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, FSharpFunc<Unit, Color> colF, double width, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.width = width;
                this._pt1 = pt1;
                this._pt2 = pt2;
                this._colF = colF;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>The line through both points, across the whole area.</summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1), b = ptFromAb(trans, _pt2);
                Tuple<PointF, PointF> line = (a.X == b.X && a.Y == b.Y) ? new Tuple<PointF, PointF>(a, b) : extendToRect(aInfo.Bounds, a, b);
                g.DrawLine(createPen(_colF.Invoke(null), _width, _lineType), line.Item1.X, line.Item1.Y, line.Item2.X, line.Item2.Y);
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new InfiniteTrendLine(nextId(), _pt1, _pt2, _lineType, _colF, _width, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new InfiniteTrendLine(dItemId, shrinkIndex(shCnt, _pt1), shrinkIndex(shCnt, _pt2), _lineType, _colF, _width, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class InfiniteHLine
        {
            public InfiniteHLine(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, DashStyle lineType, FSharpFunc<Unit, Color> colF, double width, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.width = width;
                this._pt1 = pt1;
                this._colF = colF;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
            }

            /// <summary>A horizontal line at the point's value, across the whole area.</summary>
            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                PointF a = ptFromAb(trans, _pt1);
                RectangleF rect = aInfo.Bounds;
                g.DrawLine(createPen(_colF.Invoke(null), _width, _lineType), rect.Left, a.Y, rect.Left + rect.Width, a.Y);
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new InfiniteHLine(nextId(), _pt1, _pt1, _lineType, _colF, _width, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                AbsolutePoint p = shrinkIndex(shCnt, _pt1);
                return new InfiniteHLine(dItemId, p, p, _lineType, _colF, _width, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class ParallelLine
        {
            /// <summary>
            /// The line pt1-pt2 and its copy dValue away in value (the third and fourth points).
            /// </summary>
            public ParallelLine(MisaNo.Util.Util.Id id, AbsolutePoint pt1, AbsolutePoint pt2, double dValue, DashStyle lineType, FSharpFunc<Unit, Color> colF, double width, IView view)
            {
                this.dItemId = id;
                this.pt1 = pt1;
                this.pt2 = pt2;
                this.lineType = lineType;
                this.width = width;
                this._colF = colF;
                this._width = width;
                this._lineType = lineType;
                this._view = view;
                this.FirstPoint = pt1;
                this.SecondPoint = pt2;
                this._dValue = dValue;
                this._pt3 = new AbsolutePoint(pt1.X, pt1.Y + dValue);
                this._pt4 = new AbsolutePoint(pt2.X, pt2.Y + dValue);
            }

            void IDrawingItem.Render(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                Pen pen = createPen(_colF.Invoke(null), _width, _lineType);
                PointF a = ptFromAb(trans, FirstPoint), b = ptFromAb(trans, SecondPoint), c = ptFromAb(trans, _pt3), d = ptFromAb(trans, _pt4);
                g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
                g.DrawLine(pen, c.X, c.Y, d.X, d.Y);
            }

            /// <summary>
            /// Like a trend line: an end of the first line moves that end (the copy follows), a
            /// point on either line moves the whole item.
            /// </summary>
            FSharpOption<DItemHandler> IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, PointF pt)
            {
                Tuple<double, double> u = uiPtToI(revTrans, pt);
                Tuple<double, double> p1 = abPtToI(trans, FirstPoint), p2 = abPtToI(trans, SecondPoint), p3 = abPtToI(trans, _pt3), p4 = abPtToI(trans, _pt4);
                double mx = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
                double my = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
                FSharpRef<ParallelLine> hItem = new FSharpRef<ParallelLine>(this);
                FSharpFunc<Unit, AbsolutePoint> get1 = FSharpFunc<Unit, AbsolutePoint>.FromConverter(_ => hItem.contents.FirstPoint);
                FSharpFunc<Unit, AbsolutePoint> get2 = FSharpFunc<Unit, AbsolutePoint>.FromConverter(_ => hItem.contents.SecondPoint);
                AbsolutePoint first = FirstPoint, second = SecondPoint;
                if (!asItem && nearPt(mx, my, u.Item1, u.Item2, p1.Item1, p1.Item2))
                    return CreateParallelLineHandler(this, hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>.FromConverter(ab => new Tuple<AbsolutePoint, AbsolutePoint>(ab, second)), ListModule.OfArray(new[] { new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get1, true) }));
                if (!asItem && nearPt(mx, my, u.Item1, u.Item2, p2.Item1, p2.Item2))
                    return CreateParallelLineHandler(this, hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>.FromConverter(ab => new Tuple<AbsolutePoint, AbsolutePoint>(first, ab)), ListModule.OfArray(new[] { new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get2, true) }));
                if (isOnItem(mx, my, p1.Item1, p1.Item2, p2.Item1, p2.Item2, u.Item1, u.Item2) || isOnItem(mx, my, p3.Item1, p3.Item2, p4.Item1, p4.Item2, u.Item1, u.Item2))
                    return CreateParallelLineHandler(this, hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>.FromConverter(ab => moveItem(trans, revTrans, p1.Item1, p1.Item2, p2.Item1, p2.Item2, u.Item1, u.Item2, ab)), ListModule.OfArray(new[] { new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get1, false), new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get2, false) }));
                return null;
            }

            IDrawingItem IDrawingItem.Clone()
            {
                return new ParallelLine(nextId(), FirstPoint, SecondPoint, _dValue, _lineType, _colF, _width, _view);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                return new ParallelLine(dItemId, shrinkIndex(shCnt, FirstPoint), shrinkIndex(shCnt, SecondPoint), _dValue, _lineType, _colF, _width, _view);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }
    }
}
