/*
 * Box renderer for PolygonView that draws its Points as one filled path in FillColor. Each point
 * is converted by PolygonView.OffsetPositionToPoint into element coordinates within the element's
 * bounds. The result is then multiplied by the pixel-per-unit ratios so the shape fills the native
 * view.
 */
using Android.Content;
using Android.Graphics;
using AppCommon.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AppCommon.Droid.Renderer
{
    class PolygonViewRenderer: BoxRenderer
    {
        PolygonView polygonView;

        public PolygonViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);
            if (this.Element == null)
            {
                return;
            }
            polygonView = (PolygonView)Element;
        }

        public override void Draw(Canvas canvas)
        {
            // An empty list or a single point draws nothing.
            if (polygonView.Points == null || polygonView.Points.Count < 2){ return; }
            using (Paint paint = new Paint())
            {
               float elW = (float)polygonView.Width;
               float elH = (float)polygonView.Height;
               // Native pixels per element unit, never below 1. Example: Width 300 px over element
               // width 100 gives 3.
               float wRatio = Math.Max(Width / elW, 1);
               float hRatio = Math.Max(Height / elH, 1);
                paint.AntiAlias = true;
                paint.StrokeWidth = 0.1f;
                paint.SetStyle(Paint.Style.Fill);
                paint.Color = polygonView.FillColor.ToAndroid();
                var calcArea = new Rectangle(0, 0, polygonView.Bounds.Width, polygonView.Height);
                Path path = new Path();
                // The first point starts the path with MoveTo and every later point adds a LineTo.
                // With Fill style, Android fills the open path as if it were closed.
                bool fMoved = true;
                foreach (var pos in polygonView.Points)
                {
                    PointF ptF = OffsetPositionToPointF(pos, calcArea);
                    if (fMoved) {
                        path.MoveTo(ptF.X * wRatio, ptF.Y * hRatio);
                        fMoved = false;
                    } else {
                        path.LineTo(ptF.X * wRatio, ptF.Y * hRatio);
                    }
                }
                canvas.DrawPath(path, paint);
            }
        }

        /// <summary>
        /// Converts the shared double-based Point into Android's float PointF.
        /// </summary>
        private PointF OffsetPositionToPointF(PolyPoint pos, Rectangle rc, bool fRelactive = false) {
            var pt = PolygonView.OffsetPositionToPoint(pos, rc, fRelactive);
            return new PointF((float)pt.X, (float)pt.Y);
        }
    }
}
