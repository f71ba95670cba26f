/*
 * Registers a label renderer that, after the base setup builds the native text view, raises its
 * line limit to 1000 so long text can wrap over many lines.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AppCommon.Controls.LongLabel), typeof(AppCommon.Droid.Renderer.LongLabelRenderer))]

namespace AppCommon.Droid.Renderer
{
    /// <summary>
    /// Lets a label wrap to as many as 1000 lines.
    /// </summary>
    public class LongLabelRenderer : LabelRenderer
    {
        public LongLabelRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            // Runs after the base call, which creates Control; text beyond 1000 lines is still cut
            // off.
            Control.SetMaxLines(1000);
        }
    }
}
