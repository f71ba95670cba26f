/*
 * Base view for login screens that reads its logo, web view and URL label from elements named in
 * the derived view's markup. Whenever a child is added, it hooks the web view's Navigated event.
 * After the first page finishes loading, it swaps to a Navigating handler. That handler sends http
 * and https links to the external browser instead of loading them in place.
 */
using AppCommon.Controls;
using System;


using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace AppCommon.Views
{
	public abstract class LoginPageViewBase : ContentView
	{
		public Image Logo
		{
			get
			{
				return (Image)this.FindByName("_logo");
			}
		}

        public WebView WebView
        {
            get
            {
                // The element named "_webview" must be a TransparentWebView, or this cast throws.
                return (TransparentWebView)this.FindByName("_webview");
            }
        }

        public Label UrlLabel
        {
            get
            {
                return (Label)this.FindByName("uriLbl");
            }
        }

        public LoginPageViewBase()
		{
		}

		protected override void OnChildAdded(Element child)
		{
			base.OnChildAdded(child);
			Init();
		}

        protected void Init()
        {
            try
            {
                WebView.Navigated += _webview_Navigated;

                WebView.ScaleTo(1.0, 250);
            }
            catch (Exception e)
            {
                MELSALIN.Common.Log.error(e.ToString());
            }
        }

        private void _webview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Unhooking here lets the initial load finish inside the view, and only later
            // navigations are intercepted.
            WebView.Navigated -= _webview_Navigated;
            WebView.Navigating += _webview_Navigating;
        }

        private void _webview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("http"))
            {
                try
                {
                    // A malformed URL throws here, which skips the browser call, but the
                    // navigation is still cancelled below.
                    var url = new Uri(e.Url);
                    MELSALIN.Model.navUtil.openURLByBrowser(e.Url);
                }
                catch (Exception)
                {
                }
                e.Cancel = true;
            }
        }

        void OnShowLogClicked(object sender, EventArgs e)
        {
            // The same log text is shown in the alert and copied to the clipboard.
            var s = LogMgr.Instance.LogsToStr(null);
            UIUtil.ShowAlert("", s, "OK");
            AppCommon.Util.Util.CopyToClipboad(s);
        }
    }
}
