/*
 * Implements the IGraphics drawing interface on an Android Canvas, routing every call through one
 * shared Paint. Canvas and Paint must be assigned before any drawing method runs. Each method
 * converts the pen or brush colour into the Paint, sets the style or stroke width it needs and
 * forwards to the canvas. Rectangles go through CanvasDrawRect and polylines through
 * DrawLineByPts, and BatchDraw repeats these steps for each tagged batch. Each method sets only
 * some Paint properties, so the style, stroke width and typeface left by one call carry into the
 * next.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using AppCommon.Views;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using PointF = MisaNo.UI.Primitive.PointF;

namespace AppCommon.Droid
{
    public class AdGraphics : IGraphics
    {

        public float Scale { get; set; }

        public Canvas Canvas { get; set; }
        public Paint Paint { get; set; }

        public Region Clip { get; set; }
        /// <summary>
        /// Stroke width applied by the line-drawing paths (DrawLine, DrawLines and line batches);
        /// the rectangle paths do not set it.
        /// </summary>
        float lineWidth = 0.33f;

        public void DrawEllipse(Pen value, double l, double t, double w, double h)
        {
        }

        public void DrawLine2(Pen pen, PointF pt1, PointF pt2)
        {
            DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }
        public void DrawLine(Pen pen, double x1, double y1, double x2, double y2)
        {
            // The pen must be an XFPen, otherwise the cast throws InvalidCastException; the same
            // holds for the other pen casts below.
            Paint.Color = ((XFPen) pen). Color.ToAGColor();
            Paint.StrokeWidth = lineWidth;
            Canvas.DrawLine((float) x1, (float) y1, (float) x2, (float) y2, Paint);
        }
        public void DrawLines(Pen pen, PointF[] pts)
        {
            Paint.Color = ((XFPen)pen).Color.ToAGColor();
            Paint.StrokeWidth = lineWidth;
            DrawLineByPts(pts);
        }
        public void DrawRectangleR(Pen pen, RectangleF rect)
        {
            Paint.Color = ((XFPen)pen).Color.ToAGColor();
            Paint.SetStyle(Paint.Style.Stroke);
            CanvasDrawRect(rect);
        }
        public void DrawRectangle(Pen pen, double l, double t, double w, double h)
        {
            Paint.Color = ((XFPen)pen).Color.ToAGColor();
            Paint.SetStyle(Paint.Style.Stroke);
            CanvasDrawRect(new RectangleF(l,t,w,h));
        }
        public void DrawString(string value, Font font, Brush brush, double x, double y)
        {
            // Android draws text with y as the baseline, so the text is shifted down by the
            // measured height (the font size) to place its top near y.
            Paint.Color = ((XFSolidBrush)brush).Color.ToAGColor();
            Paint.TextSize = (float)font.Size;
            Paint.SetStyle(Paint.Style.Fill);
            Paint.SetTypeface(Typeface.Default);

            var s = MeasureString(value, font);

            Canvas.DrawText(value, (float)x, (float)(y +s.Height), Paint);

        }
        /// <summary>
        /// Width comes from the pixel bounds of the rendered glyphs at the font size, but the
        /// height is the font size itself rather than the measured bounds.
        /// </summary>
        public SizeF MeasureString(string value, Font font)
        {
            Paint.TextSize = (float)font.Size;

            var bounds = new Rect();
            Paint.SetTypeface(Typeface.Default);
            Paint.GetTextBounds(value, 0, value.Length, bounds);
            var height = font.Size;
            return new SizeF(bounds.Width(), height);
        }
        public void FillEllipse(Brush value, double l, double t, double w, double h)
        {
        }
        public void FillPath(Brush value, GraphicsPath path)
        {
        }

        public void FillPolygon(Brush b, PointF[] pts)
        {
            // Only solid and gradient brushes are handled; any other brush leaves the Paint colour
            // and shader as earlier calls left them.
            var sb = b as XFSolidBrush;
            var gb = b as XFGradientBrush;
            if (sb != null)
            {
                Paint.Color = sb.Color.ToAGColor();
            }
            else if (gb != null)
            {
                // The gradient runs from the rectangle's top-left corner down to its bottom-left
                // corner, so it is vertical: Colors[0] at the top, Colors[1] at the bottom, and
                // Clamp repeats the end colours beyond that span.
                var tl_ = gb.Rect.Location;
                var bl_ = gb.Rect.LeftBottom;
                var gradient = new LinearGradient((float) tl_.X, (float) tl_.Y, (float) bl_.X, (float) bl_.Y,
                    gb.Colors[0].ToAGColor(), gb.Colors[1].ToAGColor(), Shader.TileMode.Clamp);
                    // The shader is cleared from the shared paint once the polygon is drawn, so
                    // later solid fills that only set the colour draw with that colour.
                    Paint.SetShader(gradient);
            }
            Paint.SetStyle(Paint.Style.Fill);

            var path = new Android.Graphics.Path();

            // pts needs at least one point; the path starts at the first point, joins each
            // following point in order, and is filled as a closed shape.
            var pts_ = pts.ToArray();
            var fst = pts_[0];
            path.MoveTo((float)fst.X, (float)fst.Y);
            for (int i = 1; i < pts_.Length; i++)
            {
                var pt = pts_[i];
                path.LineTo((float)pt.X, (float)pt.Y);
            }
            Canvas.DrawPath(path, Paint);
            Paint.SetShader(null);
        }
        public void FillRectangleR(Brush brush, RectangleF rect)
        {
            Paint.Color = ((XFSolidBrush)brush).Color.ToAGColor();
            Paint.SetStyle(Paint.Style.Fill);
            CanvasDrawRect(rect);
        }
        public void FillRectangle(Brush brush, double l, double t, double w, double h)
        {
            Paint.Color = ((XFSolidBrush)brush).Color.ToAGColor();
            Paint.SetStyle(Paint.Style.Fill);
            CanvasDrawRect(new RectangleF(l,t,w,h));
        }
        /// <summary>
        /// Always reports false; assigned values are ignored.
        /// </summary>
        public bool AsSimpleDraw { get { return false; } set { } }
        /// <summary>
        /// Each batch is cast to the concrete type matching its Tag; tags without a case are
        /// skipped.
        /// </summary>
        public void BatchDraw(IEnumerable<BatchDraw> batches)
        {
            foreach(var a in batches)
            {
                switch (a.Tag)
                {
                    case MisaNo.UI.BatchDraw.Tags.FillRectangles:
                        var b1 =  (BatchDraw.BDFillRectangles) a;
                        Paint.Color = ((XFSolidBrush)b1.brush).Color.ToAGColor();
                        Paint.SetStyle(Paint.Style.Fill);
                        foreach (var r0 in b1.rects)
                        {
                            CanvasDrawRect(r0);
                        }
                        break;
                    case MisaNo.UI.BatchDraw.Tags.DrawRectangles:
                        var b2 = (BatchDraw.BDDrawRectangles)a;
                        Paint.Color = ((XFPen)b2.pen).Color.ToAGColor();
                        Paint.SetStyle(Paint.Style.Stroke);
                        foreach (var r0 in b2.rects)
                        {
                            CanvasDrawRect(r0);
                        }
                        break;
                    case MisaNo.UI.BatchDraw.Tags.DrawLines:
                        var b0 = (BatchDraw.BDDrawLines)a;
                        var pen = (XFPen)b0.pen;
                        Paint.Color = pen.Color.ToAGColor();
                        Paint.StrokeWidth = lineWidth;
                        foreach (var pts in b0.pts)
                        {
                            DrawLineByPts(pts.ToArray());
                        }
                        break;
                    case MisaNo.UI.BatchDraw.Tags.FillPolygon:
                        // Each entry pairs a solid brush with a list of polygons, and every
                        // polygon is filled with that brush's colour.
                        foreach (var a5 in ((BatchDraw.BDFillPolygon)a).Item)
                        {
                            var b = (XFSolidBrush)a5.Item1;
                            Paint.Color = b.Color.ToAGColor();
                            Paint.SetStyle(Paint.Style.Fill);

                            foreach (var a6 in a5.Item2) { 
                                var path = new Android.Graphics.Path();

                                var pts_ = a6.ToArray();
                                var fst = pts_[0];
                                path.MoveTo((float)fst.X, (float)fst.Y);
                                for (int i = 1; i < pts_.Length; i++)
                                {
                                    var pt = pts_[i];
                                    path.LineTo((float)pt.X, (float)pt.Y);
                                }
                                Canvas.DrawPath(path, Paint);
                            }
                        }
                        break;
                }
            }
        }
        void CanvasDrawRect(RectangleF r)
        {
            // A rectangle with zero height is drawn as a horizontal line from Left to Left + Width
            // at Top instead of as a rectangle.
            if (r.Height == 0.0)
            {
                Canvas.DrawLine((float)r.Left, (float)r.Top, (float) (r.Left + r.Width), (float)r.Top, Paint);
                return;
            }
            // Canvas.DrawRect takes left, top, right and bottom edges, so right and bottom are
            // computed from the width and height.
            Canvas.DrawRect((float)r.Left, (float)r.Top, (float)(r.Left + r.Width), (float)(r.Top + r.Height), Paint);

        }
        /// <summary>
        /// Canvas.DrawLines takes four floats per separate segment, so each inner point is written
        /// twice: as the end of one segment and the start of the next. Needs at least two points.
        /// </summary>
        void DrawLineByPts(PointF[] pts)
        {
            var n = pts.Length;
            var xs = new float[(n - 1) * 4];

            for (int i = 0; i < n; i++)
            { 
                var pt = pts[i];

                float x = (float)pt.X, y = (float)pt.Y;
                if (i == 0)
                {
                    xs[0] = x;
                    xs[1] = y;
                }
                else if (i > 0 && i < n - 1)
                {
                    // For three points p0, p1, p2 the array has 8 floats; i = 1 gives d0 = 2,
                    // filling slots 2-5 with p1 twice, and i = 2 gives d0 = 6, filling slots 6-7
                    // with p2, which yields the segments p0-p1 and p1-p2.
                    int d0 = (i * 2 - 1) * 2;
                    xs[d0] = x;
                    xs[d0 + 1] = y;

                    xs[d0 + 2] = x;
                    xs[d0 + 3] = y;
                }
                else
                { 
                    int d0 = (i * 2 - 1) * 2;
                    xs[d0] = x;
                    xs[d0 + 1] = y;
                }
            }
            Canvas.DrawLines(xs, Paint);
        }

        /// <summary>
        /// The region must be an XFRegion. Save pushes the canvas state before clipping to its
        /// rectangle, so each BeginClip needs a matching EndClip, whose Restore pops that state and
        /// removes the clip.
        /// </summary>
        public void BeginClip(Region rgn)
        {
            var r = (XFRegion)rgn;
            Canvas.Save();
            Canvas.ClipRect(r.Rect.ToAGRect());
        }
        public void EndClip()
        {
            Canvas.Restore();
        }

        public void DrawArc(Pen value1, double value2, double value3, double value4, double value5, double value6)
        {
        }
    }
}
