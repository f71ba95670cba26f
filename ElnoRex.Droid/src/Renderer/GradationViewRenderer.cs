/*
 * Paints a ShapesView outline or fill with a linear gradient instead of a solid color. It builds
 * the gradient line from the element's Direction and colors from GradientColors. It then reuses
 * the base renderer's GetFillPath for the shape geometry. A positive StrokeWidth strokes the path;
 * otherwise the path becomes a clip region that is flooded with the gradient. Any exception while
 * drawing is logged and swallowed, so a bad shape leaves the view blank instead of crashing.
 */
using System;
using AppCommon.Utils;
using MELSALIN.Model;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;
using System.Linq;
using ElnoRex.Controls;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(GradationView), typeof(ElnoRex.Droid.Renderer.GradationViewRenderer))]

namespace ElnoRex.Droid.Renderer
{
	public class GradationViewRenderer : ShapesViewRenderer
	{
		public GradationViewRenderer(Context context) : base(context)
		{
			SetWillNotCacheDrawing(false);
		}

		public override void Draw(Canvas canvas)
		{
			try
			{
				using (var paint = new Android.Graphics.Paint() {Dither = false})
				{
					paint.AntiAlias = true;
					
					// Defaults give a horizontal gradient across the top edge, from (0,0) to
					// (Width,0), for any direction not matched below.
					float x1 = 0, y1 = 0;
					float x2 = Width, y2 = 0;

					var gradationView = (GradationView)Element;

					switch (gradationView.Direction)
					{
						case DrawingUtil.GradientDirection.Vertical:
							x1 = y1 = x2 = 0;
							y2 = Height;
							break;
						case DrawingUtil.GradientDirection.Slanting:
							x1 = y1 = 0;
							x2 = Width;
							y2 = Height;
							break;
						// InvertSlanting runs from bottom-left to top-right.
						case DrawingUtil.GradientDirection.InvertSlanting:
							x1 = 0;
							y1 = Height;
							x2 = Width;
							y2 = 0;
							break;
					}

					var c = from col in gradationView.GradientColors select col.ToAndroid().ToArgb();
					var colors = c.ToArray();

					// An empty GradientColors list draws nothing at all, not even a solid fill.
					if (colors.Count() != 0)
					{
						// With null positions the colors are spaced evenly along the line, and
						// Mirror reflects the gradient beyond its end points.
						var shader = new Android.Graphics.LinearGradient(x1, y1, x2, y2, colors, null, Android.Graphics.Shader.TileMode.Mirror);
						paint.SetShader(shader);
						if (gradationView.StrokeWidth > 0)
						{
							paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
							paint.StrokeWidth = gradationView.StrokeWidth;
							// Clipping to the view bounds cuts off the outer half of a stroke that
							// lies on the edge.
							canvas.ClipRect(0, 0, Width, Height);
							canvas.DrawPath(this.GetFillPath(),paint);
						}
						else
						{
							paint.SetStyle(Android.Graphics.Paint.Style.Fill);
							// Clip first, then fill the whole canvas: only pixels inside the shape
							// path receive the gradient.
							canvas.ClipPath(this.GetFillPath());
							canvas.DrawPaint(paint);
						}
					}
				}
			}
			catch (Exception e)
			{
				MELSALIN.Common.Log.error(e.ToString());
			}
		}

		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			// FillColor changes are handled in the base renderer; this adds a redraw for gradient
			// color changes.
			if (e.PropertyName == GradationView.GradientColorsProperty.PropertyName)
			{
				this.Invalidate();
			}
		}
	}
}
