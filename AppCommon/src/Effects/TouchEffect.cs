/*
 * Routes to the platform effect registered under this id string and relays touches. Calling
 * OnTouchAction raises TouchAction with the given element and arguments, and does nothing when no
 * handler is attached.
 */
using Xamarin.Forms;

namespace AppCommon.Effects
{
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("AppCommon.Effects.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        public bool IsIgnoreAddedGestureView
        {
            get;
            set;
        }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
