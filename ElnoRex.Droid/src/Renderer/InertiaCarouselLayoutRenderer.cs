/*
 * Feeds native touch events to the shared InertiaCarouselLayout and lets the layout stop parent
 * views from stealing its gestures. Each touch is mapped to a TouchType and its pixel position is
 * rescaled to Forms units before Element.HandleTouch receives it. The layout can call
 * RequestDisallowInterceptTouchEventF, set when the element attaches, to block interception by the
 * native parent.
 */
using System;
using ElnoRex.Views;
using MELSALIN.Model;
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(InertiaCarouselLayout), typeof(ElnoRex.Droid.Renderer.InertiaCarouselLayoutRenderer))]

namespace ElnoRex.Droid.Renderer
{
    public class InertiaCarouselLayoutRenderer : VisualElementRenderer<InertiaCarouselLayout>
    {
        public InertiaCarouselLayoutRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<InertiaCarouselLayout> e)
        {
            base.OnElementChanged(e);
            Element.RequestDisallowInterceptTouchEventF = () => Parent.RequestDisallowInterceptTouchEvent(true);
        }
        public override bool OnTouchEvent(MotionEvent ev)
        {
            HandleMotionEvent(ev);
            // Returning true claims the whole gesture so Move and Up events keep arriving.
            return true;
        }

        async void HandleMotionEvent(MotionEvent ev)
        {
            // Actions other than Down, Move and Up, such as Cancel, are still forwarded, as
            // TouchType.None.
            var type = TouchType.None;
            if (ev.Action == MotionEventActions.Down)
                type = TouchType.Begin;
            else if (ev.Action == MotionEventActions.Move)
                type = TouchType.Move;
            else if (ev.Action == MotionEventActions.Up)
                type = TouchType.End;

            // Before layout Width is zero, and the touch is dropped rather than dividing by it.
            if (Width > 0)
            {
                // Converts native pixels to Forms units: Element.Width 360 over Width 1080 gives
                // 1/3, so a touch at x 540 px reaches the element as 180.
                var ratio = Element.Width / Width;
                var touchP = new ElnoRex.Views.Point() { X = ev.GetX()*ratio, Y = ev.GetY()*ratio};
                Element.HandleTouch(type, touchP);
            }
        }
        public override void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            base.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }
    }
}
