/*
 * Box renderer for RoundRectView that draws a filled rounded rectangle in the element's
 * BackgroundColor. If StrokeWidth is positive, it adds a border in StrokeColor. Sizes given in
 * element units are scaled to pixels by the width ratio. Every property change invalidates the
 * view, so Draw runs again.
 */
using Android.Content;
using Android.Graphics;
using AppCommon.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(RoundRectView), typeof(AppCommon.Droid.Renderer.RoundRectRenderer))]

namespace AppCommon.Droid.Renderer
{
    class RoundRectRenderer: BoxRenderer
    {
        RoundRectView RoundRectView;

        public RoundRectRenderer(Context context) : base(context) => SetWillNotDraw(false);

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Invalidate();
        }

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);
            if (this.Element == null)
            {
                return;
            }
            RoundRectView = (RoundRectView)Element;
        }

        public override void Draw(Canvas canvas)
        {
            using (Paint paint = new Paint())
            {
               float elW = (float)RoundRectView.Width;
               float elH = (float)RoundRectView.Height;
               // Pixels per element unit, at least 1. Example: 900 px over element width 300 gives
               // 3.
               float wRatio = Math.Max(Width / elW, 1);
                paint.AntiAlias = true;
                paint.StrokeWidth = RoundRectView.StrokeWidth * wRatio;
                // A negative CornerRadius means fully rounded ends: half the smaller side, in
                // integer pixels. Example: a 300x120 view gets radius 60.
                float rounded = (RoundRectView.CornerRadius * wRatio);
                if(RoundRectView.CornerRadius < 0)
                {
                    rounded = Math.Max(0, Math.Min(Width, Height) / 2);
                }

                paint.Color = Element.BackgroundColor.ToAndroid();
                paint.SetStyle(Paint.Style.Fill);
                canvas.DrawRoundRect(new RectF(0, 0, Width, Height), rounded, rounded, paint);

                // With a zero stroke width, only the fill is drawn.
                if (paint.StrokeWidth > 0)
                {
                    paint.Color = RoundRectView.StrokeColor.ToAndroid();
                    paint.SetStyle(Paint.Style.Stroke);
                    RectF rectRounded = new RectF(0, 0, Width, Height);
                    // Strokes are centred on the path, so insetting by half the width keeps the
                    // border inside the view. Example: a 6 px stroke is inset 3 px on each side.
                    rectRounded.Inset(paint.StrokeWidth/ 2, paint.StrokeWidth / 2);
                    canvas.DrawRoundRect(rectRounded, rounded, rounded, paint);
                }
            }
        }
    }
}
