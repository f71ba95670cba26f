/*
 * Android renderer for DrawArcView that draws a progress ring. AnglePercent is parsed as a
 * percentage. An arc in StrokeColor is drawn clockwise from 12 o'clock, and the rest of the circle
 * is drawn in SubStrokeColor. Any element property change invalidates the view, so the ring is
 * redrawn with new values.
 */
using Android.Content;
using Android.Graphics;
using AppCommon.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DrawArcView), typeof(AppCommon.Droid.Renderer.DrawArcViewRenderer))]

namespace AppCommon.Droid.Renderer
{
   class DrawArcViewRenderer: ViewRenderer
   {
      DrawArcView arcView;

      /// <summary>
      /// Without SetWillNotDraw(false) Android skips Draw for this view group, and the ring would
      /// never appear.
      /// </summary>
      public DrawArcViewRenderer(Context context) : base(context) => SetWillNotDraw(false);

      protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         base.OnElementPropertyChanged(sender, e);
         Invalidate();
      }

      protected override void OnElementChanged(ElementChangedEventArgs<View> e)
      {
         base.OnElementChanged(e);
         // The element is cached on every attach, so a later swap replaces the old reference.
         if (this.Element == null)
         {
            return;
         }
         arcView = (DrawArcView)Element;
      }

      public override void Draw(Canvas canvas)
      {

         // A null or non-numeric AnglePercent draws nothing at all, not even the background ring.
         if (!Decimal.TryParse(arcView.AnglePercent, out decimal percent))
         {
            return;
         }
         // Example: "25" gives 360 * 0.25 = 90 degrees.
         float sweepAngle = (float)(360 * (percent / 100));
         // The circle fits a Height-sized square centred horizontally. With Width 200 and Height
         // 100, startW = 50, and a 2-pixel margin gives the rectangle (52, 2, 148, 98).
         int startW = (this.Width - this.Height)/2;
         // 設置圓對應得矩形區域
         RectF rectF = new RectF(startW + 2f, 2, startW+this.Height - 2, this.Height - 2);
         // The second arc starts where the first ends (sweepAngle - 90), so the two arcs together
         // always cover 360 degrees.
         using (Paint paint = new Paint())
         {
            paint.AntiAlias = true;
            // 設置圓型Paint style為 空心
            paint.SetStyle(Paint.Style.Stroke);
            // 設置圓的線寬為5
            paint.StrokeWidth = 5;
            // 設置該變色圓顏色
            paint.Color = arcView.StrokeColor.ToAndroid();
            // 畫這個變色圓
            canvas.DrawArc(rectF, -90, sweepAngle, false, paint);
            // 設置外環圓顏色
            paint.Color = arcView.SubStrokeColor.ToAndroid();
            // 繪製外環圓
            canvas.DrawArc(rectF, sweepAngle - 90, 360 - sweepAngle, false, paint);
         }
      }
   }
}
