/*
 * Frame renderer for ShadowFrame that sets the drawable resource shadow as the native background
 * whenever a new element is attached.
 */
using Android.Content;
using AppCommon.Droid;
using AppCommon.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ShadowFrame), typeof(AppCommon.Droid.Renderer.ShadowFrameRenderer))]

namespace AppCommon.Droid.Renderer
{
    class ShadowFrameRenderer: FrameRenderer
    {
        public ShadowFrameRenderer(Context context) : base(context)
        {
            // Lets the view group run its own drawing instead of being skipped as a non-drawing
            // container.
            SetWillNotDraw(false);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null) { return; }

            // Skipped on detach because of the null check above.
            this.ViewGroup.SetBackgroundResource(Resource.Drawable.shadow);
        }
    }
}
