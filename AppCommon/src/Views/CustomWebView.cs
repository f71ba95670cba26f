/*
 * A WebViewFix subclass that loads a URL and hands any supplied cookies to OnReceiveCookies
 * subscribers, plus a bindable IsTransparent flag and a plain ArrowOpenUrl flag.
 */
using System;
using System.Net;
using Xamarin.Forms;
using AppCommon.Controls;

namespace AppCommon.Views
{
    public class CustomWebView : WebViewFix
    {
        private bool _arrowOpenUrl = false;

        // WebViewにTransparentを設定した時にレンダが再実行されないので補強
        public static readonly BindableProperty IsTransparentProperty =
            BindableProperty.Create(
                "IsTransparent",
                typeof(bool),
                typeof(CustomWebView),
                defaultValue: true);

        public void Init(string url, CookieContainer cookies)
        {
            // Source is set before cookies are passed on. With null cookies or no subscriber, the
            // cookies go nowhere.
            Source = url;
            if (cookies != null)
            {
                OnReceiveCookies?.Invoke(url, cookies);
            }
        }

        public event Action<string, CookieContainer> OnReceiveCookies;

        public bool ArrowOpenUrl
        {
            get { return _arrowOpenUrl; }
            set { _arrowOpenUrl = value; }
        }

        public bool IsTransparent
        {
            get { return (bool)GetValue(IsTransparentProperty); }
            set { SetValue(IsTransparentProperty, value); }
        }
    }
}
