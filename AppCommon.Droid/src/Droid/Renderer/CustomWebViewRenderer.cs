/*
 * Android renderer for CustomWebView. On attach it installs a chrome client that answers pop-up
 * window requests and turns on multiple-window support. It also subscribes to OnReceiveCookies so
 * cookies from a CookieContainer are copied into the Android CookieManager, and it can clear the
 * view's background. Each pop-up gets a detached WebView whose client sends PDF links to
 * navUtil.openURLByBrowser and loads other URLs into the original view. Every element property
 * change re-applies the viewport and zoom settings.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppCommon.Views;
using Android.Graphics;
using MELSALIN.Common;
using MELSALIN.Model;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(AppCommon.Droid.Renderer.CustomWebViewRenderer))]

namespace AppCommon.Droid.Renderer
{
   public class CustomWebViewRenderer : WebViewRenderer
   {
      public CustomWebViewRenderer(Context context) : base(context) { }

      protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
      {
         base.OnElementChanged(e);
         if (e.NewElement != null)
         {
            var customWebView = Element as CustomWebView;
            var uri = customWebView.ArrowOpenUrl;

            // 嘗試處理link開新視窗問題
            Control.SetWebChromeClient(new CustomWebChromeClient(Control));
            // http://stackoverflow.com/questions/18691347/android-webview-issues-with-target-blank
            Control.Settings.SetSupportMultipleWindows(true);

            // 同步cookie
            customWebView.OnReceiveCookies += (url, cookieContainer) =>
            {
               // Each time the element raises OnReceiveCookies, all stored cookies are wiped
               // first, so the manager then holds only the cookies the container returns for this
               // url.
               var cookieManager = CookieManager.Instance;
               cookieManager.SetAcceptCookie(true);
               cookieManager.RemoveAllCookie();
               // new Uri throws UriFormatException if url is not an absolute URI. GetCookies
               // returns only the cookies that match this URI.
               var cookies = cookieContainer.GetCookies(new Uri(url));
               for (var i = 0; i < cookies.Count; i++)
               {
                  var cookieValue = cookies[i].Value;
                  var cookieDomain = cookies[i].Domain;
                  var cookieName = cookies[i].Name;
                  // Only name=value is written, keyed by the cookie's Domain, so path, expiry and
                  // secure flags are not carried over.
                  cookieManager.SetCookie(cookieDomain, $"{cookieName}={cookieValue}");
               }
            };

            if (customWebView.IsTransparent) Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
         }
      }

      protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         base.OnElementPropertyChanged(sender, e);
         if (Control != null)
         {
            // These settings are re-applied on every property change of the element, not just
            // once.
            Control.Settings.UseWideViewPort = true;
            Control.Settings.SetSupportZoom(true);
            Control.Settings.BuiltInZoomControls = true;
            Control.Settings.DisplayZoomControls = true;
         }
      }

      /// <summary>
      /// Answers window.open or target=_blank requests from the page, which only reach this client
      /// because SetSupportMultipleWindows(true) is set.
      /// </summary>
      private class CustomWebChromeClient : WebChromeClient
      {
         private Android.Webkit.WebView _webView;
         public CustomWebChromeClient(Android.Webkit.WebView webView) => _webView = webView;

         public override bool OnCreateWindow(Android.Webkit.WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
         {
            // The new view is never added to a layout. It only receives the pop-up's first
            // navigation, which DummyWebViewClient redirects.
            var newView = new Android.Webkit.WebView(Forms.Context);
            newView.SetWebViewClient(new DummyWebViewClient(_webView));
            ((Android.Webkit.WebView.WebViewTransport)resultMsg.Obj).WebView = newView;
            // Sending the message hands newView back to WebKit, which then navigates it. Returning
            // true reports that a window was created.
            resultMsg.SendToTarget();
            return true;
         }
      }

      /// <summary>
      /// Client for the pop-up view. It reroutes every URL the pop-up is asked to load.
      /// </summary>
      private class DummyWebViewClient : WebViewClient
      {
         private Android.Webkit.WebView _webView;
         public DummyWebViewClient(Android.Webkit.WebView webView) => _webView = webView;

         public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
         {
            Log.debug("---OnPageStarted.");
            base.OnPageStarted(view, url, favicon);
         }

         public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, IWebResourceRequest request)
         {
            Log.debug("---ShouldOverrideUrlLoading request.");
            var url = request.Url.ToString();
            // The test is case-sensitive and needs the URL text to end in ".pdf", so "a.PDF" or
            // "a.pdf?x=1" fall to the else branch. Returning true stops the pop-up view from
            // loading the PDF itself.
            if (url.EndsWith(".pdf"))
            {
               navUtil.openURLByBrowser.Invoke(url);
               return true;
            }
            else
            {
               // Non-PDF URLs load in the original view. The base return value decides whether the
               // pop-up view also loads them.
               _webView.LoadUrl(url);
               return base.ShouldOverrideUrlLoading(view, request);
            }
         }

         /// <summary>
         /// Same routing for the older string-based callback, which older Android versions call
         /// instead of the request overload.
         /// </summary>
         public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
         {
            Log.debug("---ShouldOverrideUrlLoading string.");
            if (url.EndsWith(".pdf"))
            {
               navUtil.openURLByBrowser.Invoke(url);
               return true;
            }
            else
            {
               _webView.LoadUrl(url);
               return base.ShouldOverrideUrlLoading(view, url);
            }
         }
      }
   }
}
