/*
 * Converts drawing-item points between absolute chart coordinates, inter values and screen pixels
 * through the transform function sets. Hit tests and drags work in inter values, with a separate
 * margin for each axis. Each Render builds its pens, brushes and fonts from the shared UI context
 * on every call and reads the underscored fields for points, color, width and dash style. Clone
 * takes a new id from a shared counter, while ShrinkIndex keeps the id. ItemStore swaps in a new
 * immutable map on each change, then raises its event with the key and list. Creator and dragger
 * closures build a fresh item for each pointer position, reusing one id.
 */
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

        /// <summary>
        /// Goes through inter values on each axis: X by absXToInterFn then xInterToUiFn, and the
        /// value Y by valToInterFn then yInterToUiFn. abPtToI stops after the first step of each
        /// pair.
        /// </summary>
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

        /// <summary>
        /// Inverse of abPtToI: inter x goes back to an absolute X and inter y back to a value.
        /// moveItem and snapToCandle end with it, so moved and snapped points come back as absolute
        /// points.
        /// </summary>
        internal static AbsolutePoint iToAbPt(AbXYRevTransform revTrans, double x, double y)
        {
            return new AbsolutePoint(revTrans.interToAbXFn.Invoke(x), revTrans.interToValFn.Invoke(y));
        }

        /// <summary>(x, y) lies within the margins of (px, py) on each axis.</summary>
        internal static bool nearPt(double marginX, double marginY, double x, double y, double px, double py)
        {
            // Inclusive on both axes. With margins 3 and 3, (10, 10) is near (13, 7) but (13.1,
            // 10) is not. A negative margin never matches.
            return Math.Abs(x - px) <= marginX && Math.Abs(y - py) <= marginY;
        }

        /// <summary>
        /// (x, y) lies on the segment (x1, y1)-(x2, y2) within the margins: each axis is scaled by
        /// its margin, so the test is a distance of at most 1 in those units.
        /// </summary>
        internal static bool isOnItem(double marginX, double marginY, double x1, double y1, double x2, double y2, double x, double y)
        {
            // A zero or negative margin is replaced by a tiny one so there is no division by zero;
            // that axis then needs an almost exact match.
            double mx = marginX > 0 ? marginX : 1e-9, my = marginY > 0 ? marginY : 1e-9;
            // Dividing every coordinate by its axis margin turns the allowed area into a unit
            // circle around the segment.
            double ax = x1 / mx, ay = y1 / my, bx = x2 / mx, by = y2 / my, px = x / mx, py = y / my;
            double dx = bx - ax, dy = by - ay;
            double len2 = dx * dx + dy * dy;
            // t is the projection of the point onto the segment, clamped to the range 0 to 1, so
            // beyond either end the distance to that end counts. A zero-length segment uses t = 0,
            // which is the distance to its only point.
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((px - ax) * dx + (py - ay) * dy) / len2));
            double ex = ax + t * dx - px, ey = ay + t * dy - py;
            // Example with margins 2 and 4 and the segment (0, 0)-(10, 0). Point (5, 3) scales to
            // (2.5, 0.75), t = 0.5, squared distance 0.5625: a hit. Point (12, 0) scales to (6,
            // 0), t clamps to 1, squared distance exactly 1: still a hit, because the test is
            // inclusive.
            return ex * ex + ey * ey <= 1.0;
        }

        /// <summary>
        /// Moves both points by the offset from the grab point (gx, gy) to abPt, all in inter
        /// values.
        /// </summary>
        internal static Tuple<AbsolutePoint, AbsolutePoint> moveItem(AbXYTransform trans, AbXYRevTransform revTrans, double x1, double y1, double x2, double y2, double gx, double gy, AbsolutePoint abPt)
        {
            // The pointer is taken into inter values and compared with the grab point captured
            // when the drag began, so the offset is the total since then, not per step. Example:
            // grab point (5, 5) and pointer now at (7, 4) give the offset (2, -1), so points (0,
            // 0) and (10, 10) become (2, -1) and (12, 9) before conversion back to absolute
            // points.
            Tuple<double, double> p = abPtToI(trans, abPt);
            double dx = p.Item1 - gx, dy = p.Item2 - gy;
            return new Tuple<AbsolutePoint, AbsolutePoint>(iToAbPt(revTrans, x1 + dx, y1 + dy), iToAbPt(revTrans, x2 + dx, y2 + dy));
        }

        /// <summary>With asHorizontal, the moved point keeps the fixed point's value.</summary>
        internal static AbsolutePoint setSameValOnShift(AbsolutePoint fixedPt, AbsolutePoint movedPt, bool asHorizontal)
        {
            // Only Y is taken from the fixed point; X always comes from the moved one. Without
            // asHorizontal the moved point is returned as is.
            return asHorizontal ? new AbsolutePoint(movedPt.X, fixedPt.Y) : movedPt;
        }

        internal static Pen createPen(Color col, double width, DashStyle lType)
        {
            // Every call creates a new pen from the shared UI context, so each Render builds its
            // pens afresh. The dash style is set only when a pen came back; a null pen is returned
            // unchanged.
            Pen pen = Environment._uiContext.contents.CreatePen(col, width);
            if (pen != null)
                pen.DashStyle = lType;
            return pen;
        }

        /// <summary>A square at the point: filled when highlighted, outlined otherwise.</summary>
        internal static void drawPtMark(IGraphics g, AbXYTransform trans, bool hilited, AbsolutePoint ab)
        {
            // The square is centered on the screen point: with markSize 6 it reaches 3 pixels
            // either way. The color components match drawItemMark's except the first, which is 255
            // here and 96 there.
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
            // Drawn with a solid pen 3 wide, whatever the item's own width. The infinite lines use
            // their own width plus 2 instead.
            g.DrawLine(createPen(new Color(96, 0, 120, 215), 3.0, DashStyle.Solid), a.X, a.Y, b.X, b.Y);
        }

        /// <summary>
        /// The line through a and b extended to the left and right edges of rect (a vertical line
        /// spans the rect's height).
        /// </summary>
        internal static Tuple<PointF, PointF> extendToRect(RectangleF rect, PointF a, PointF b)
        {
            // Exact equality decides whether the line is vertical, so a nearly vertical line takes
            // the slope path with a very steep slope. The y ends are not clamped and can lie far
            // above or below rect. Example: rect Left 0 and Width 100, a (10, 20), b (20, 30) give
            // slope 1 and ends (0, 10) and (100, 110).
            if (a.X == b.X)
                return new Tuple<PointF, PointF>(new PointF(a.X, rect.Top), new PointF(a.X, rect.Top + rect.Height));
            double slope = (b.Y - a.Y) / (b.X - a.X);
            double l = rect.Left, r = rect.Left + rect.Width;
            return new Tuple<PointF, PointF>(new PointF(l, a.Y + slope * (l - a.X)), new PointF(r, a.Y + slope * (r - a.X)));
        }

        /// <summary>The ray from a through b, to the left or right edge of rect.</summary>
        internal static PointF rayToRect(RectangleF rect, PointF a, PointF b)
        {
            // For a vertical ray, b above a (smaller y) runs to the top edge. b below or level
            // with a runs to the bottom, and that includes b equal to a.
            if (a.X == b.X)
                return new PointF(a.X, b.Y < a.Y ? rect.Top : rect.Top + rect.Height);
            // The end x is the edge on b's side of a. Example: a rect 100 wide from 0, a (50, 50),
            // b (60, 40): end x is 100 and y = 50 - 1 * 50 = 0.
            double endX = b.X > a.X ? rect.Left + rect.Width : rect.Left;
            return new PointF(endX, a.Y + (b.Y - a.Y) / (b.X - a.X) * (endX - a.X));
        }

        internal static string ratioText(double r)
        {
            // 0.382 gives 38.2% and 0.5 gives 50.0%. The format follows the current culture, so
            // the decimal separator can differ.
            return (r * 100.0).ToString("0.0") + "%";
        }

        internal static MisaNo.Util.Util.Id nextId()
        {
            // Returns the current shared counter and advances it by one, so successive calls give
            // successive ids, such as 7 then 8.
            int id = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = id + 1;
            return new MisaNo.Util.Util.Id(id);
        }

        public partial class TrendLine
        {
            /// <summary>
            /// The color function is kept only as _colF, and asHorizontal only in its creation
            /// field.
            /// </summary>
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
                // The color function is called with the unit value on every render, so a changed
                // color shows at the next render without rebuilding the item.
                g.DrawLine(createPen(_colF.Invoke(null), _width, _lineType), a.X, a.Y, b.X, b.Y);
            }

            IDrawingItem IDrawingItem.Clone()
            {
                // Built from the current fields, so the clone's creation values are this item's
                // current ones. It gets a new id and leaves this item as it is.
                return new TrendLine(nextId(), _startPoint, _endPoint, _lineType, _colF, _width, asHorizontal);
            }

            IDrawingItem IDrawingItem.ShrinkIndex(int shCnt)
            {
                // Keeps this item's id, unlike Clone. Only the two points go through shrinkIndex
                // with shCnt; everything else is carried over. The other items follow the same
                // pattern.
                return new TrendLine(dItemId, shrinkIndex(shCnt, _startPoint), shrinkIndex(shCnt, _endPoint), _lineType, _colF, _width, asHorizontal);
            }

            MisaNo.Util.Util.Id IDrawingItem.Id { get { return dItemId; } }
        }

        public partial class FiboReTracement
        {
            /// <summary>
            /// The line color arrives as lcolor and is stored both as the creation lcolor and the
            /// current _lineColor.
            /// </summary>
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
                // Pen, brush and font are made once per render and shared by the line between the
                // points and all the ratio lines.
                Brush brush = Environment._uiContext.contents.CreateSolidBrush(_lineColor);
                Font font = fontF.Invoke(null);
                // Ratio lines start at the leftmost of the two points and always end at the area's
                // right edge, whichever point is on the left.
                double left = Math.Min(a.X, b.X), right = aInfo.Bounds.Left + aInfo.Bounds.Width;
                g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
                foreach (double r in lines)
                {
                    // r = 0 falls on pt2's level and r = 1 on pt1's. Example: pt1 at y 100 and pt2
                    // at y 200 on screen, r = 0.382: y = 200 - 100 * 0.382 = 161.8.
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
                    // n = 0 falls on pt1 and n = 1 on pt2. Example: pt1 at x 100, pt2 at x 130, n
                    // = 2 gives x = 160. The two points themselves are not joined by a line.
                    double x = a.X + (b.X - a.X) * n;
                    g.DrawLine(pen, x, top, x, bottom);
                    // Labels use n's default ToString, so 2.0 shows as 2 and fractional numbers
                    // follow the current culture.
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
                    // Example: pt1 at y 200 and pt2 at y 150, r = 0.618: y = 150 - 50 * 0.618 =
                    // 119.1, beyond pt2 in the direction of the move. r = 0 is pt2's own level.
                    double y = b.Y + (b.Y - a.Y) * r;
                    // Unlike the retracement, lines start at pt2's x, not at the leftmost point.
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
            /// <summary>
            /// Takes no ratio list; the fan and the arc use the fixed fiboFanRatios instead.
            /// </summary>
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
                    // The through point sits on pe's vertical, at the ratio r of the way from pe
                    // toward ps. Example: ps (0, 100), pe (50, 0), r = 0.5 gives through (50, 50).
                    // ComputeFiboFanLine returns the segment drawn for ps and this point.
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
                // dist is measured in screen pixels, so the circles stay round whatever the axis
                // scales are.
                double dist = Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
                g.DrawLine(pen, a.X, a.Y, b.X, b.Y);
                foreach (double r in fiboFanRatios)
                {
                    double rad = dist * r;
                    // Example: pt1 at (0, 0) and pt2 at (30, 40) give dist 50. r = 0.5 gives
                    // radius 25 and the bounding box (5, 15, 50, 50).
                    g.DrawEllipse(pen, b.X - rad, b.Y - rad, rad * 2, rad * 2);
                    // Labels go on the side of pt2 that faces pt1. With pt1 above (smaller y) the
                    // label sits at b.Y - rad, which is 15 in the example.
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
            /// <summary>
            /// Takes no font, so the fan draws no labels.
            /// </summary>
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
                    // The through point has pt2's x and a y scaled from pt1 by r. Example: a (0,
                    // 100), b (50, 50), r = 2 gives through (50, 0), a line twice as steep whose
                    // ray runs on to the right edge. With both points at the same x, every ray is
                    // vertical.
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
            /// <summary>
            /// The color is kept only as _lineColor, while view is stored in both view and _view.
            /// </summary>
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
                // A cell less than 1 pixel on either side draws nothing. This also keeps the slope
                // and the cell-count divisions away from zero.
                if (cellW < 1.0 || cellH < 1.0)
                    return;
                Pen pen = createPen(_lineColor, _width, _lineType);
                RectangleF rect = aInfo.Bounds;
                double slope = cellH / cellW;
                // span is the width the line origins must cover: the area width plus the
                // horizontal run a line of this slope needs to cross the area's height.
                double span = rect.Width + rect.Height / slope;
                // Example: rect Left 0, Width 200, Height 100, a (50, 50), b (70, 40). The cell is
                // 20 by 10, slope 0.5, Height / slope 200, span 400. Then before = ceil(250 / 20)
                // = 13 and count = ceil(400 / 20) + 1 = 21, so k runs from -13 to 21: 35 origins
                // on a's row from x -210 to 470, with two lines each.
                int before = (int)Math.Ceiling((a.X - rect.Left + rect.Height / slope) / cellW);
                int count = (int)Math.Ceiling(span / cellW) + 1;
                for (int k = -before; k <= count; k++)
                {
                    // All origins lie on pt1's row. extendToRect stretches the rising and the
                    // falling line through each origin across the full area width.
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
                // Coincident points draw a zero-length line at the point. Otherwise extendToRect
                // would see equal x values and draw a vertical line over the whole height.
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
            /// <summary>
            /// Only _pt1 gets a current value. pt2 is kept as given, no current second point is
            /// set, and Render reads _pt1 alone.
            /// </summary>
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
                // Passes _pt1 for both points, so the clone's second point equals its first;
                // ShrinkIndex below does the same with one shrunk point.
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
                // The current end points live in FirstPoint and SecondPoint rather than in _pt1
                // and _pt2.
                this.FirstPoint = pt1;
                this.SecondPoint = pt2;
                this._dValue = dValue;
                // The copy is fixed here from the given points: pt1 (10, 100) with dValue 5 gives
                // _pt3 (10, 105). Moving an end therefore means building a new ParallelLine, as
                // ParallelLineDragger does.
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
                // margin is converted from screen size to inter size on each axis. Abs keeps both
                // margins non-negative, whatever sign the conversion gives.
                double mx = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
                double my = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
                // hItem is shared by the getters and the handler. Once a drag replaces its
                // contents, get1 and get2 read the moved line's ends, not this one's.
                FSharpRef<ParallelLine> hItem = new FSharpRef<ParallelLine>(this);
                FSharpFunc<Unit, AbsolutePoint> get1 = FSharpFunc<Unit, AbsolutePoint>.FromConverter(_ => hItem.contents.FirstPoint);
                FSharpFunc<Unit, AbsolutePoint> get2 = FSharpFunc<Unit, AbsolutePoint>.FromConverter(_ => hItem.contents.SecondPoint);
                // The ends are copied now, so the end that stays put keeps its value from grab
                // time while the other end follows the pointer.
                AbsolutePoint first = FirstPoint, second = SecondPoint;
                // The end tests come first, and the first end wins when both are within the
                // margins, as on a very short line. asItem skips them, so only whole-item moves
                // remain. The true flag marks the grabbed end.
                if (!asItem && nearPt(mx, my, u.Item1, u.Item2, p1.Item1, p1.Item2))
                    return CreateParallelLineHandler(this, hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>.FromConverter(ab => new Tuple<AbsolutePoint, AbsolutePoint>(ab, second)), ListModule.OfArray(new[] { new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get1, true) }));
                if (!asItem && nearPt(mx, my, u.Item1, u.Item2, p2.Item1, p2.Item2))
                    return CreateParallelLineHandler(this, hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>.FromConverter(ab => new Tuple<AbsolutePoint, AbsolutePoint>(first, ab)), ListModule.OfArray(new[] { new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get2, true) }));
                // A hit on either line moves the whole item; the copy's ends are not grab points.
                // The move uses p1, p2 and u as captured now, so each pointer position is offset
                // from the grab point, and both marks are flagged false.
                if (isOnItem(mx, my, p1.Item1, p1.Item2, p2.Item1, p2.Item2, u.Item1, u.Item2) || isOnItem(mx, my, p3.Item1, p3.Item2, p4.Item1, p4.Item2, u.Item1, u.Item2))
                    return CreateParallelLineHandler(this, hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>.FromConverter(ab => moveItem(trans, revTrans, p1.Item1, p1.Item2, p2.Item1, p2.Item2, u.Item1, u.Item2, ab)), ListModule.OfArray(new[] { new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get1, false), new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(get2, false) }));
                // null is the F# None, meaning the point misses the item.
                return null;
            }

            IDrawingItem IDrawingItem.Clone()
            {
                // The copy's points are not passed; the constructor rebuilds them from the two
                // ends and _dValue, here and in ShrinkIndex.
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

namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        // The store: the items of each key (a chart's symbol and time frame); every change is
        // published with the key and its new list.
        public partial class ItemStore
        {
            public ItemStore()
            {
                // The map is immutable: every change builds a new map and replaces the field, so a
                // list handed out by Items stays as it was after later changes.
                this._keyToItems = MapModule.Empty<DItemKey, FSharpList<IDrawingItem>>();
                this._itemChangedEvent = new Microsoft.FSharp.Control.FSharpEvent<Tuple<DItemKey, FSharpList<IDrawingItem>>>();
            }

            public FSharpList<IDrawingItem> Items(DItemKey key)
            {
                FSharpOption<FSharpList<IDrawingItem>> items = MapModule.TryFind(key, this._keyToItems);
                // An unknown key gives the empty list rather than failing.
                return items == null ? FSharpList<IDrawingItem>.Empty : items.Value;
            }

            internal void upd_trig(DItemKey key, FSharpList<IDrawingItem> items)
            {
                // Map.Add overwrites any existing entry for the key. The map is set before the
                // event fires, so handlers that call Items already see the new list.
                this._keyToItems = this._keyToItems.Add(key, items);
                this._itemChangedEvent.Trigger(new Tuple<DItemKey, FSharpList<IDrawingItem>>(key, items));
            }

            public void Add(DItemKey key, IDrawingItem item)
            {
                // Appends at the end, so the newest item comes last. Adding the same item twice
                // keeps both entries.
                upd_trig(key, ListModule.Append(Items(key), FSharpList<IDrawingItem>.Cons(item, FSharpList<IDrawingItem>.Empty)));
            }

            public void Remove(DItemKey key, IDrawingItem item)
            {
                FSharpFunc<IDrawingItem, bool> isItem = new ItemEqualsPredicate(item);
                // Drops every item the predicate matches. For an unknown key it still stores an
                // empty list and fires the event.
                upd_trig(key, ListModule.Filter(FSharpFunc<IDrawingItem, bool>.FromConverter(x => !isItem.Invoke(x)), Items(key)));
            }

            /// <summary>The stored original of a moved copy (same id) is replaced by the copy.</summary>
            public void Replace(DItemKey key, IDrawingItem originalItem, IDrawingItem movedItem)
            {
                FSharpFunc<IDrawingItem, bool> isOrg = new OrgItemMatchPredicate(originalItem);
                // Every match is swapped for movedItem and the order is kept. With no match, the
                // list is stored and published unchanged.
                upd_trig(key, ListModule.Map(FSharpFunc<IDrawingItem, IDrawingItem>.FromConverter(x => isOrg.Invoke(x) ? movedItem : x), Items(key)));
            }
        }

        public partial class DItemFacade
        {
            /// <summary>The registered key; only asked for while one is registered.</summary>
            internal DItemKey toKey()
            {
                // The constructor sets _registedKey to null, F#'s None, so calling this before a
                // key is registered throws a NullReferenceException.
                return this._registedKey.Value.Item1;
            }
        }
    }
}

namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        public partial class InfiniteTrendLine
        {
            /// <summary>
            /// (x, y) lies within the margins of the infinite line through the two points (a single
            /// point when they coincide); each axis is scaled by its margin.
            /// </summary>
            internal bool isOnItem(double marginX, double marginY, double x1, double y1, double x2, double y2, double x, double y)
            {
                // Inside InfiniteTrendLine this method hides the static isOnItem of the same name,
                // so unqualified calls there get this line test, not the segment test. There is no
                // clamping: points far beyond both ends still hit.
                double mx = marginX > 0 ? marginX : 1e-9, my = marginY > 0 ? marginY : 1e-9;
                double dx = (x2 - x1) / mx, dy = (y2 - y1) / my, px = (x - x1) / mx, py = (y - y1) / my;
                double len = Math.Sqrt(dx * dx + dy * dy);
                if (len == 0)
                    return px * px + py * py <= 1.0;
                // The cross product over the length gives the scaled perpendicular distance.
                // Example with margins 1 and 1 and points (0, 0) and (10, 0): (100, 0.5) is 0.5
                // away, a hit; (5, 1.5) is 1.5 away, a miss.
                return Math.Abs(px * dy - py * dx) / len <= 1.0;
            }

            /// <summary>The selected line's outline between two screen points.</summary>
            internal void drawInfiniteLineMark(IGraphics g, PointF p1, PointF p2)
            {
                // The outline is 2 wider than the line itself, unlike drawItemMark's fixed width
                // of 3.
                g.DrawLine(createPen(new Color(96, 0, 120, 215), _width + 2.0, DashStyle.Solid), p1.X, p1.Y, p2.X, p2.Y);
            }
        }

        public partial class InfiniteHLine
        {
            /// <summary>A horizontal line is hit by vertical distance only.</summary>
            internal bool isOnHLine<a, b>(double margin, a x1, double y1, b x, double y)
            {
                // The x arguments take any type and are ignored. Example: margin 3 around y1 100
                // accepts y from 97 to 103 inclusive.
                return Math.Abs(y - y1) <= margin;
            }

            internal void drawHLineItemMark(IGraphics g, PointF p1, PointF p2)
            {
                g.DrawLine(createPen(new Color(96, 0, 120, 215), _width + 2.0, DashStyle.Solid), p1.X, p1.Y, p2.X, p2.Y);
            }

            internal void drawHLinePtMark(IGraphics g, bool hilited, PointF p)
            {
                // Same square as drawPtMark, but placed at a screen point given directly, with no
                // transform.
                Color col = new Color(255, 0, 120, 215);
                if (hilited)
                    g.FillRectangle(Environment._uiContext.contents.CreateSolidBrush(col), p.X - markSize / 2, p.Y - markSize / 2, markSize, markSize);
                else
                    g.DrawRectangle(createPen(col, 1.0, DashStyle.Solid), p.X - markSize / 2, p.Y - markSize / 2, markSize, markSize);
            }
        }

        /// <summary>Snaps a pointed chart point to the nearest candle, as the creators do.</summary>
        internal static AbsolutePoint snapToCandle(bool[] sticks, IView view, AbXYTransform trans, AbXYRevTransform revTrans, AbsolutePoint pt)
        {
            // The nearest candle is found on screen. Its screen point is then turned back into
            // inter values and on into an absolute point, so the result has the same coordinates
            // as the input.
            PointF candlePt = getNearCandlePoint(sticks, view, trans, pt, false);
            return iToAbPt(revTrans, revTrans.xUiToInterFn.Invoke(candlePt.X), revTrans.yUiToInterFn.Invoke(candlePt.Y));
        }

        /// <summary>While an infinite line is created, its second point follows the pointer.</summary>
        internal class InfiniteTrendLinePointUpdater : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            public DashStyle lType;
            public FSharpFunc<Unit, Color> col;
            public double width;
            public bool[] sticks;
            public IView view;
            public MisaNo.Util.Util.Id newId;
            public AbXYTransform xyTrans;
            public AbXYRevTransform revTrans;
            public AbsolutePoint revp;

            internal InfiniteTrendLinePointUpdater(DashStyle lType, FSharpFunc<Unit, Color> col, double width, bool[] sticks, IView view, MisaNo.Util.Util.Id newId, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp)
            {
                this.lType = lType; this.col = col; this.width = width; this.sticks = sticks; this.view = view;
                this.newId = newId; this.xyTrans = xyTrans; this.revTrans = revTrans; this.revp = revp;
            }

            public override IDrawingItem Invoke(AbsolutePoint pt2)
            {
                // Only the second point is snapped; revp, the first point, is used as stored.
                // Every preview reuses newId, so successive previews carry one id.
                return new InfiniteTrendLine(newId, revp, snapToCandle(sticks, view, xyTrans, revTrans, pt2), lType, col, width, view);
            }
        }

        /// <summary>While a horizontal line is created, it follows the pointer's value.</summary>
        internal class HorizontalLineFactory : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            public DashStyle lType;
            public FSharpFunc<Unit, Color> col;
            public double width;
            public bool[] sticks;
            public IView view;
            public MisaNo.Util.Util.Id newId;
            public AbXYTransform xyTrans;
            public AbXYRevTransform revTrans;
            public AbsolutePoint revp;

            internal HorizontalLineFactory(DashStyle lType, FSharpFunc<Unit, Color> col, double width, bool[] sticks, IView view, MisaNo.Util.Util.Id newId, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp)
            {
                this.lType = lType; this.col = col; this.width = width; this.sticks = sticks; this.view = view;
                this.newId = newId; this.xyTrans = xyTrans; this.revTrans = revTrans; this.revp = revp;
            }

            public override IDrawingItem Invoke(AbsolutePoint pt2)
            {
                // The snapped point serves as both points, so the line sits at the snapped
                // candle's value.
                AbsolutePoint p = snapToCandle(sticks, view, xyTrans, revTrans, pt2);
                return new InfiniteHLine(newId, p, p, lType, col, width, view);
            }
        }

        /// <summary>Nothing extra is drawn while a line is being created.</summary>
        internal class InfiniteTrendLineEventSink : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g) { return null; }
        }

        internal class InfiniteHLineEventSink : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g) { return null; }
        }

        /// <summary>
        /// Builds the moved parallel line (same id and offset) for each pointer position and keeps
        /// it in the shared cell, so the marks follow it.
        /// </summary>
        internal class ParallelLineDragger : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            public ParallelLine @this;
            public FSharpRef<ParallelLine> hItem;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;

            internal ParallelLineDragger(ParallelLine @this, FSharpRef<ParallelLine> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this; this.hItem = hItem; this.newPTF = newPTF;
            }

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {
                Tuple<AbsolutePoint, AbsolutePoint> pts = newPTF.Invoke(abPt);
                // Keeps the id, offset and style and takes only the ends from newPTF. The
                // constructor recomputes _pt3 and _pt4, so the copy follows the new ends.
                ParallelLine moved = new ParallelLine(@this.dItemId, pts.Item1, pts.Item2, @this._dValue, @this._lineType, @this._colF, @this._width, @this._view);
                // Written before returning, so anything sharing hItem sees the same item this call
                // returns.
                hItem.contents = moved;
                return moved;
            }
        }

        /// <summary>The held parallel line's outline, then its point marks.</summary>
        internal class DrawItemMarksAction : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            public FSharpRef<ParallelLine> hItem;
            public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;

            internal DrawItemMarksAction(FSharpRef<ParallelLine> hItem, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
            {
                this.hItem = hItem; this.ptList = ptList;
            }

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                // hItem is read at draw time, so after a drag step both outlines sit at the moved
                // line. The copy gets its own outline from _pt3 and _pt4.
                drawItemMark(g, trans, hItem.contents.FirstPoint, hItem.contents.SecondPoint);
                drawItemMark(g, trans, hItem.contents._pt3, hItem.contents._pt4);
                foreach (Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> p in ptList)
                    drawPtMark(g, trans, p.Item2, p.Item1.Invoke(null));
                return null;
            }
        }

        /// <summary>
        /// Starts a parallel line at the pointed point: both ends there, its copy dValue away; the
        /// second end then follows the pointer.
        /// </summary>
        public static Tuple<IDrawingItem, DItemHandler> createParallelLine(DashStyle lType, FSharpFunc<Unit, Color> col, double width, double dValue, IView view, AbsolutePoint abPt)
        {
            // The id is taken once and shared by the initial item and every preview the converter
            // builds. Previews are not snapped and update no shared cell.
            MisaNo.Util.Util.Id id = nextId();
            // Both ends start at the pointer, so the first item has zero length, with its copy
            // dValue away in value.
            ParallelLine item = new ParallelLine(id, abPt, abPt, dValue, lType, col, width, view);
            return new Tuple<IDrawingItem, DItemHandler>(item, new DItemHandler(
                FSharpFunc<AbsolutePoint, IDrawingItem>.FromConverter(pt2 => new ParallelLine(id, abPt, pt2, dValue, lType, col, width, view)),
                new InfiniteTrendLineEventSink()));
        }
    }
}

namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        public partial class ItemStore
        {
            /// <summary>Every key's items are cleared (each key gets an empty list).</summary>
            public void ClearAll()
            {
                clearAll();
            }
        }

        public partial class DItemFacade
        {
            /// <summary>
            /// A facade over the main area: no key registered, no items, moving items as its
            /// operation, no drag under way.
            /// </summary>
            public DItemFacade(FSharpFunc<bool, Unit> raiseRender, FSharpFunc<Unit, AreaInfo> mainArea, FSharpFunc<FSharpList<IDrawingItem>, FSharpList<IDrawingItem>> dropOld, FSharpFunc<Unit, AbXYTransform> abUITrans, FSharpFunc<Unit, AbXYRevTransform> abUIRevTrans)
            {
                // The area and the transforms are kept as functions of unit, so each use can ask
                // for the current ones instead of values fixed at construction.
                this.raiseRender = raiseRender;
                this.mainArea = mainArea;
                this.dropOld = dropOld;
                this.abUITrans = abUITrans;
                this.abUIRevTrans = abUIRevTrans;
                this._items = FSharpList<IDrawingItem>.Empty;
                this._registedKey = null;
                this._op = DrawingItemOperation.NewDIOpMove(false);
                this._dIHandle = DItemHandle.DIHNone;
                this._mOverHandler = null;
                this._shrinking = false;
            }
        }

        /// <summary>
        /// Starts a trend line at the pointed point, unsnapped: both ends there, the second one
        /// then follows the pointer (kept at the same value with asHorizontal).
        /// </summary>
        public static Tuple<IDrawingItem, DItemHandler> createTrendLine(DashStyle lType, FSharpFunc<Unit, Color> col, double width, bool asHorizontal, AbsolutePoint abPt)
        {
            // The id is taken before the item is built, so the initial item and
            // TrendLineFromPointCreator receive the same one.
            MisaNo.Util.Util.Id id = nextId();
            TrendLine item = new TrendLine(id, abPt, abPt, lType, col, width, asHorizontal);
            return new Tuple<IDrawingItem, DItemHandler>(item, new DItemHandler(new TrendLineFromPointCreator(lType, col, width, asHorizontal, abPt, id), new EmptyItemDrawer()));
        }
    }
}
