/*
 * Android renderer for WrappedTruncatedLabel that caps the native TextView at the label's Lines
 * count and ends cut-off text with an ellipsis.
 */
using Android.Content;
using Android.Text;
using AppCommon.Droid.Renderer;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(WrappedTruncatedLabel), typeof(WrappedTruncatedLabelRenderer))]
namespace AppCommon.Droid.Renderer
{
    public class WrappedTruncatedLabelRenderer : LabelRenderer
    {
        public WrappedTruncatedLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // With no native TextView, no handler is attached and the label gets no line limit.
            if (Control != null)
            {
                // Reapplied on every native layout change, so the ellipsis and the Lines limit
                // hold after any later text or size update.
                Control.LayoutChange += (s, args) =>
                {
                    WrappedTruncatedLabel mLabel = Element as WrappedTruncatedLabel;
                    // The handler leaves the TextView unchanged when the element is null or not a
                    // WrappedTruncatedLabel.
                    if (mLabel == null)
                        return;
                    Control.Ellipsize = TextUtils.TruncateAt.End;
                    Control.SetMaxLines(mLabel.Lines);
                };
            }
        }
    }
}
