/*
 * Android renderer for ChartView2. Drawing is done by the element's shared chart code: Draw scales
 * the canvas from element units to pixels, gives AdGraphics the canvas, paint and scale, then
 * calls DrawChart. In full mode, every pointer is converted to element units in an F# list and
 * reported to TouchMgr as start, move or end by comparing pointer IDs with the previous event.
 * Otherwise, only a single tap that moves less than 20 element units raises RaiseTapped.
 * OnSizeChanged stores the native size that these conversions divide by.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AC = AppCommon;
using MisaNo.UI.Primitive;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MELSALIN.Model;
using MELSALIN.Common;

[assembly: ExportRenderer(typeof(AC.Views.ChartView2), typeof(AppCommon.Droid.Views.ChartView2Renderer))]

namespace AppCommon.Droid.Views
{
   public class ChartView2Renderer : VisualElementRenderer<AC.Views.ChartView2>
   {
      public ChartView2Renderer(Context context) : base(context) => SetWillNotDraw(false);

      public override void Draw(Android.Graphics.Canvas canvas)
      {
         if (Element != null && Element.Width > 0 && Element.Height > 0)
         {
            //缩放比例
            float scale = (float)(canvas.Width / Element.Width);

            // After scaling, the chart code can draw in element units. Example: a 1080 px canvas
            // and element Width 360 give scale 3.
            canvas.Scale(scale, scale);

            var paint = new Android.Graphics.Paint() { AntiAlias = true };

            if (Element.Graphics != null)
            {
               // The cast throws if Element.Graphics is anything other than AdGraphics.
               var adGraphics = (AdGraphics)Element.Graphics;
               adGraphics.Canvas = canvas;
               adGraphics.Paint = paint;
               adGraphics.Scale = scale;
               Element.DrawChart();
            }
         }
      }

      private bool _tapping = false;
      private double _startX;
      private double _startY;

      private SizeF _nativeSize = SizeF.Empty;
      /// <summary>
      /// Pointer IDs seen in the previous full-mode event, used to classify the next one.
      /// </summary>
      private readonly HashSet<uint> _tIdHSet = new HashSet<uint>();

      private void HandleTouches(Android.Views.MotionEvent e)
      {
         var ts = ToTouches(e);

         // A new ID means TouchStart, a vanished ID means TouchEnd, and otherwise TouchMove.
         // Example: {0} then {0,1} starts a touch, and {0,1} then {0} ends one.
         if (ts.Any(t => !_tIdHSet.Contains(t.Id)))
         {
            Element.TouchMgr.TouchStart(ts);
         }
         else if (_tIdHSet.Any(tId => !ts.Any(t => t.Id == tId)))
         {
            Element.TouchMgr.TouchEnd(ts);
         }
         else
         {
            Element.TouchMgr.TouchMove(ts);
         }
         // The set is replaced by the current IDs after every classification.
         _tIdHSet.Clear();
         foreach (var t in ts) _tIdHSet.Add(t.Id);
      }

      private Microsoft.FSharp.Collections.FSharpList<Trading.Chart.Proto.Controller.Touch> ToTouches(Android.Views.MotionEvent e)
      {
         // Pixel positions become element units. Example: x 540 px with element Width 360 on a
         // 1080 px view gives 180.
         return MELSALIN.Common.Helper.toFSharpList(Enumerable.Range(0, e.PointerCount)
            .Select(i => { return new Trading.Chart.Proto.Controller.Touch((uint)e.GetPointerId(i), e.GetX(i) * (float)Element.Width / _nativeSize.Width, e.GetY(i) * (float)Element.Height / _nativeSize.Height); }));
      }

      public override bool OnTouchEvent(Android.Views.MotionEvent ev)
      {
         // Returning false leaves the event unconsumed, so views behind the chart get it.
         if (Element.InputTransparent) return false;

         HandleTouchEvt(ev);
         return true;
      }

      public override bool OnInterceptTouchEvent(Android.Views.MotionEvent ev)
      {
         HandleTouchEvt(ev);
         // Returning false lets the renderer observe children's touches without ever taking them
         // over.
         return false;
      }

      private void HandleTouchEvt(Android.Views.MotionEvent ev)
      {
         if (Element.AsFull == true)
         {
            // Touches are ignored until OnSizeChanged has set a non-zero native size, because
            // ToTouches divides by it.
            if (_nativeSize.Width != 0 && _nativeSize.Height != 0)
            {
               if (ev.Action == Android.Views.MotionEventActions.Up)
               {
                  // On final lift an empty list ends all touches, and the ID set is reset for the
                  // next gesture.
                  Element.TouchMgr.TouchEnd(Microsoft.FSharp.Collections.FSharpList<Trading.Chart.Proto.Controller.Touch>.Empty);
                  _tIdHSet.Clear();
               }
               else
               {
                  HandleTouches(ev);
               }
            }
         }
         else
         {
            switch (ev.Action)
            {
               case Android.Views.MotionEventActions.Down:
                  _tapping = true;
                  _startX = ev.GetX();
                  _startY = ev.GetY();
                  break;
               case Android.Views.MotionEventActions.Move:
                  // 20 element units in pixels. Example: Width 1080 and element Width 360 give 60
                  // px.
                  var tolerable = 20 * Width / Element.Width;
                  if (_tapping && (Math.Abs(ev.GetX() - _startX) > tolerable || Math.Abs(ev.GetY() - _startY) > tolerable)) _tapping = false;
                  break;
               case Android.Views.MotionEventActions.Up:
                  if (_tapping)
                  {
                     Element.RaiseTapped();
                     _tapping = false;
                  }
                  break;
               case Android.Views.MotionEventActions.Cancel:
                  _tapping = false;
                  break;
            }
         }
      }

      protected override void OnElementChanged(ElementChangedEventArgs<AC.Views.ChartView2> ev)
      {
         base.OnElementChanged(ev);
         if (Element != null)
         {
            // The handler re-checks Element, so an invalidation raised after detach does nothing.
            Element.Invalidated += () => { if (Element != null) Invalidate(); };
         }
      }

      protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
      {
         base.OnSizeChanged(w, h, oldw, oldh);

         // Records the pixel size used to convert touch positions into element units.
         _nativeSize = new SizeF(w, h);
      }

      private Random _rnd = new Random();
   }
}
