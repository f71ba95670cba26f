/*
 * Android renderer for WebViewTransparent that clears the native web view's background, so
 * whatever lies behind the element shows through its page.
 */
using Android.Content;
using Android.Graphics;
using AppCommon.Droid;
using AppCommon.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WebViewTransparent), typeof(TransparentWebViewRenderer))]

namespace AppCommon.Droid.Renderer
{
    public class TransparentWebViewRenderer : WebViewRenderer
    {
        public TransparentWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // Control is the native view created by the base call, so the color is set only after
            // base.OnElementChanged.
            Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }
    }
}
