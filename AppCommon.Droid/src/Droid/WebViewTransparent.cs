namespace AppCommon.Droid
{
    /// <summary>
    /// A web view whose background lets the Forms content behind it show through;
    /// TransparentWebViewRenderer draws it.
    /// </summary>
    public class WebViewTransparent : Xamarin.Forms.WebView
    {
    }
}
