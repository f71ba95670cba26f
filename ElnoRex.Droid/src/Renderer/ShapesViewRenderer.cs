/*
 * Draws ShapesView elements as native paths. Each entry in Shapes is turned into a circle, rounded
 * rectangle or polygon and added to one Path. The path is filled with FillColor and then outlined
 * with StrokeColor. Subclasses such as the gradient renderer reuse GetFillPath and override Draw.
 * A FillColor change triggers a redraw.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ElnoRex.Controls;
using MELSALIN.Model;
using AppCommon.Controls;
using AppCommon.Utils;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ShapesView), typeof(ElnoRex.Droid.Renderer.ShapesViewRenderer))]

namespace ElnoRex.Droid.Renderer
{
	public class ShapesViewRenderer : BoxRenderer
	{
		public ShapesViewRenderer(Context context) : base(context)
		{
			SetWillNotCacheDrawing(false);
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == ShapesView.FillColorProperty.PropertyName)
			{
				Invalidate();
			}
		}

		public override void Draw(Canvas canvas)
		{
			var shapesView = this.Element as ShapesView;

			using (var paint = new Paint() {Dither = false})
			{
				// Fill and stroke share one path, so the outline traces exactly the filled area.
				var path = GetFillPath();
				paint.Color = shapesView.FillColor.ToAndroid();
				paint.SetStyle(Paint.Style.Fill);
				canvas.DrawPath(path, paint);

				// A zero StrokeWidth leaves only the fill; any other value strokes with
				// StrokeColor.
				if (shapesView.StrokeWidth == 0)
					return; // Border Line Not draw
			
				paint.Color = shapesView.StrokeColor.ToAndroid();
				paint.StrokeWidth = shapesView.StrokeWidth;
				paint.SetStyle(Paint.Style.Stroke);
				canvas.DrawPath(path, paint);
			}
		}

		public virtual Path GetFillPath()
		{
			Path path = new Path();
			// All shapes go into a single path, so overlapping shapes fill as one area under the
			// path's fill rules.
			foreach (var shape in ((ShapesView)this.Element).Shapes)
			{
				AddShape(path, shape);
			}
			return path;
		}

		public virtual Path AddShape(Path path, ShapeObject sp)
		{
			var eleW = (float)Element.Width;
			var eleH = (float)Element.Height;
			// rX and rY are pixels per Forms unit, falling back to 1 when the element has no size
			// yet.
			var rX = (eleW != 0) ? (float)(Width / eleW) : 1.0f;
			var rY = (eleH != 0) ? (float)(Height / eleH) : 1.0f;

			// Absolute shapes use fractions of the view size; other shapes use Forms units. With
			// Width 300 px and Element.Width 100, X 0.5 Absolute and X 50 Relative both land at
			// 150 px.
			var w = (sp.Coordinate == ShapeObject.CoordinateType.Absolute) ?(float) Width : rX;
			var h = (sp.Coordinate == ShapeObject.CoordinateType.Absolute) ?(float) Height : rY;
			
			// Direction true winds clockwise; this matters where shapes overlap in the shared
			// path.
			var direct = sp.Direction ? Path.Direction.Cw : Path.Direction.Ccw;

			if (sp is CircleShape)
			{
				var cp = sp as CircleShape;
				// Radius is a fraction of half the chosen side: on a 300 by 200 Absolute base with
				// AdjustShorter, Radius 1 gives 100 px.
				var radiusBase = cp.AdjustShorter ? Math.Min(w, h) : Math.Max(w, h);
				path.AddCircle(w * cp.X, h * cp.Y, (radiusBase / 2) * cp.Radius, direct);
			}
			else if (sp is RaundRectShape)
			{
				var rsp = sp as RaundRectShape;
				var x = w * rsp.X;
				var y = h * rsp.Y;
				var x2 = x + (w * rsp.Width);
				var y2 = y + (h * rsp.Height);
				var xRadius = rsp.XRadius * ((rsp.RadiusCoordinate == ShapeObject.CoordinateType.Absolute) ? Width : rX);
				var yRadius = rsp.YRadius * ((rsp.RadiusCoordinate == ShapeObject.CoordinateType.Absolute) ? Height : rX);

				path.AddRoundRect(x, y, x2, y2, xRadius, yRadius, direct);
			}
			else if (sp is PolygonShape)
			{
				// Shape types not matched here add nothing to the path.
				path.AddPath(GetPlygonPath(sp as PolygonShape));
			}

			return path;
		}

		public virtual Path GetPlygonPath(PolygonShape shape)
		{
			// A single point or none cannot form a line, so an empty path is returned.
			if (shape.Points == null || shape.Points.Count < 2)
			{
				return new Path();
			}

			var width = (float)Element.Width;
			var height = (float)Element.Height;

			// The scale is clamped at 1, so polygons are enlarged to the pixel size but never
			// shrunk.
			var rX = (float)System.Math.Max(Width / width, 1);
			var rY = (float)System.Math.Max(Height / height, 1);

			// Points are resolved against the element's own size in Forms units, then scaled to
			// pixels below.
			var rt = new Rectangle(0, 0, Element.Bounds.Width,Element.Height);

			Path path = new Path();
			bool first = true;

			// The first point starts the figure and each later point adds a straight edge, in list
			// order.
			foreach (var pos in shape.Points)
			{
				PointF p = OffsetPositionToPointF(pos, rt);
				if (first)
				{
					path.MoveTo((float)p.X * rX, (float)p.Y * rY);
					first = false;
				}
				else
				{
					path.LineTo((float)p.X * rX, (float)p.Y * rY);
				}
			}
			return path;
		}

		public virtual PointF OffsetPositionToPointF(PolyPoint pos, Rectangle rc, bool fRelactive = false)
		{
			var p = DrawingUtil.OffsetPositionToPoint(pos, rc, fRelactive);
			return new PointF((float)p.X, (float)p.Y);
		}
	}
}
