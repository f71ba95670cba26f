/*
 * Android renderer for ListEditorView that turns vertical drags in the right-hand reorder strip
 * into Begin, Move and End calls on the element. Touch positions are converted from native pixels
 * to element units with ToElemRatio. While a drag is active, the parent is told not to intercept,
 * so a scrolling container cannot take the gesture over.
 */
using System;
using Android.Content;
using Android.Graphics;
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ListEditorView), typeof(AppCommon.Droid.Renderer.ListEditorViewRenderer))]

namespace AppCommon.Droid.Renderer
{
   public class ListEditorViewRenderer : VisualElementRenderer<AppCommon.Views.ListEditorView>
   {
      public ListEditorViewRenderer(Android.Content.Context context) : base(context) { }

      /// <summary>
      /// _startY is in native pixels, while _yOnScroll is the drag start in element units.
      /// </summary>
      bool _isDragging = false;
      double _startY = 0.0;
      double _yOnScroll = 0.0;

      protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<AppCommon.Views.ListEditorView> e)
      {
         base.OnElementChanged(e);
      }

      public override bool OnInterceptTouchEvent(Android.Views.MotionEvent ev)
      {
         HandleMotionEvent(ev);
         // Returning _isDragging lets children keep ordinary touches and takes the stream only
         // once a drag has begun.
         return _isDragging;
      }

      public override bool OnTouchEvent(Android.Views.MotionEvent ev)
      {
         HandleMotionEvent(ev);
         return _isDragging;
      }

      /// <summary>
      /// Element units per native pixel. Example: element Height 300 and native Height 900 give
      /// 1/3.
      /// </summary>
      private double ToElemRatio => Element.Height / Height;

      private void HandleMotionEvent(Android.Views.MotionEvent ev)
      {
         var x = ev.GetX();
         switch (ev.Action)
         {
            case Android.Views.MotionEventActions.Down:
               // ReOrderAreaWidth is converted to pixels and measured from the right edge. With a
               // ratio of 1/3, an area of 40 becomes 120 px, so on a 1080 px view the margin is
               // 960.
               var margin = (Width - (Element.ReOrderAreaWidth / ToElemRatio));
               var scrollY = (ev.GetY() * ToElemRatio);
               if (x > margin && Element.IsDraggable(scrollY))
               {
                  _isDragging = true;
                  _startY = ev.GetY();
                  _yOnScroll = scrollY;
                  Element.Begin(_yOnScroll);
                  // Without this call, a parent scroll view could claim the Move events and cancel
                  // the reorder.
                  Parent.RequestDisallowInterceptTouchEvent(true);
               }
               break;
            case Android.Views.MotionEventActions.Move:
               if (_isDragging)
               {
                  // The finger's pixel offset since Down, scaled to element units and added to the
                  // starting position. Example: 90 px down at ratio 1/3 adds 30.
                  var sY = _yOnScroll + ((ev.GetY() - _startY) * ToElemRatio);
                  Element.Move(sY);
               }
               break;
            // Cancel is treated like Up, so an interrupted drag still ends and releases the
            // parent.
            case Android.Views.MotionEventActions.Up:
            case Android.Views.MotionEventActions.Cancel:
               if (_isDragging)
               {
                  Parent.RequestDisallowInterceptTouchEvent(false);
                  _isDragging = false;
                  Element.End();
               }
               break;
         }
      }
   }
}
