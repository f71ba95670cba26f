/*
 * Android renderer for LongTapView that forwards raw touch events to the element's TouchBegin,
 * TouchMove and TouchEnd. The Touch event is subscribed in the constructor and removed in Dispose.
 * Move coordinates are scaled from native pixels to element units using the width ratio.
 */
using Android.Content;
using Android.Graphics;
using AppCommon.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(LongTapView), typeof(AppCommon.Droid.Renderer.LongTapViewRenderer))]

namespace AppCommon.Droid.Renderer
{
    public class LongTapViewRenderer: VisualElementRenderer<LongTapView>
   {
        public LongTapViewRenderer(Context context): base(context)
        {
            this.Touch += LongTapViewRenderer_Touch;
        }

        private void LongTapViewRenderer_Touch(object sender, Android.Views.View.TouchEventArgs e)
        {
            HandleMotionEvent(e.Event);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<LongTapView> e)
        {
            base.OnElementChanged(e);
        }

        private void HandleMotionEvent(Android.Views.MotionEvent ev)
        {
            switch (ev.Action)
            {
                case Android.Views.MotionEventActions.Down:
                    Element.TouchBegin();
                    break;
                case Android.Views.MotionEventActions.Move:
                    // One ratio, taken from the widths, scales both axes. Example: element Width
                    // 100 and native Width 300 give 1/3, so a touch at (150, 60) becomes (50, 20).
                    var delta = (Element.Width / Width);
                    var sX = (ev.GetX() * delta);
                    var sY = (ev.GetY() * delta);
                    Element.TouchMove(sX, sY);
                    break;
                case Android.Views.MotionEventActions.Up:
                // Cancel also ends the touch, so the element always receives TouchEnd after
                // TouchBegin when the gesture is cut off.
                case Android.Views.MotionEventActions.Cancel:
                    Element.TouchEnd();
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Removing the handler drops the event link that the constructor created.
            this.Touch -= LongTapViewRenderer_Touch;
        }
   }
}
