namespace MisaNo.UI
{
	using System;
	using System.Collections.Generic;
	using MisaNo.UI.Primitive;

	/// <summary>
	/// Modifier keys held during a mouse event; a touch platform reports None.
	/// </summary>
	[Flags]
	public enum Keys
	{
		None = 0,
		Shift = 0x10000,
		Control = 0x20000,
		Alt = 0x40000
	}

	/// <summary>
	/// The surface every chart renderer draws on. Coordinates are in the view's own units;
	/// AsSimpleDraw asks renderers to skip costly parts of a frame.
	/// </summary>
	public interface IGraphics
	{
		bool AsSimpleDraw { get; set; }
		void DrawLine(Pen pen, double x1, double y1, double x2, double y2);
		void DrawLine2(Pen pen, PointF pt1, PointF pt2);
		void DrawLines(Pen pen, PointF[] pts);
		void DrawRectangle(Pen pen, double l, double t, double w, double h);
		void DrawRectangleR(Pen pen, RectangleF rect);
		void DrawEllipse(Pen value, double l, double t, double w, double h);
		void DrawArc(Pen value1, double value2, double value3, double value4, double value5, double value6);
		void DrawString(string value, Font font, Brush brush, double x, double y);
		SizeF MeasureString(string value, Font font);
		void FillRectangle(Brush brush, double l, double t, double w, double h);
		void FillRectangleR(Brush brush, RectangleF rect);
		void FillEllipse(Brush value, double l, double t, double w, double h);
		void FillPath(Brush value, GraphicsPath path);
		void FillPolygon(Brush b, PointF[] pts);
		void BatchDraw(IEnumerable<BatchDraw> batches);
		void BeginClip(Region rgn);
		void EndClip();
	}

	/// <summary>
	/// Factory for the platform's drawing objects.
	/// </summary>
	public interface IUIContext
	{
		GraphicsPath CreateGraphicsPath();
		LinearGradientBrush CreateLinearGradientBrush(RectangleF r, double[] v1, Color[] colors, double angle);
		Pen CreatePen(Color c, double w);
		Region CreateRegion(RectangleF r);
		SolidBrush CreateSolidBrush(Color c);
		Keys ModifierKeys { get; }
	}

	/// <summary>
	/// The context in place before a platform stores its own: it makes no drawing objects (every
	/// Create gives null) and reports no modifier keys.
	/// </summary>
	public class EmptyUIContext : IUIContext
	{
		public GraphicsPath CreateGraphicsPath() { return null; }
		public LinearGradientBrush CreateLinearGradientBrush(RectangleF r, double[] v1, Color[] colors, double angle) { return null; }
		public Pen CreatePen(Color c, double w) { return null; }
		public Region CreateRegion(RectangleF r) { return null; }
		public SolidBrush CreateSolidBrush(Color c) { return null; }
		public Keys ModifierKeys { get { return Keys.None; } }
	}
}
