/*
 * Removes the underline from a native text input by swapping its background for a transparent
 * rectangle drawable. Nothing is restored when the effect is detached.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Graphics.Drawables.Shapes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ElnoRex.Droid.Effects
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class RemoveEntryLineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // A zero-width, transparent stroke draws nothing, so the control keeps its
            // padding-free bounds but loses the default underline drawable.
            ShapeDrawable sd = new ShapeDrawable(new RectShape());
            sd.Paint.Color = Android.Graphics.Color.Transparent;
            sd.Paint.StrokeWidth = 0;
            sd.Paint.SetStyle(Paint.Style.Stroke);
            Control.Background = sd;
        }

        protected override void OnDetached()
        {
        }
    }
}
