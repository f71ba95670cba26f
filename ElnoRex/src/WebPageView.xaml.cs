/*
 * Shows web content requested by a WebViewVM binding context. Once that context is set, each
 * request event either initializes the web view with a URL and cookies or loads supplied HTML
 * against a base URL, then forwards the request's title stream into _titleSub.
 */
using System;
using System.Reactive.Linq;
using AppCommon;
using AppCommon.Views;
using MELSALIN.Model;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class WebPageView : PageViewBase
    {
        IDisposable _titleDisp;
        int _mode = 0;
        public WebPageView() {
            InitializeComponent();
        }
        public WebPageView(int mode) {
            _mode = mode;
            InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var vm = BindingContext as WebViewVM;
            if(vm == null) return;
            vm.OnRequest += OnRequest;
        }

        private void OnRequest(object sender, WebReqParam param) {
            // Unauthenticated requests load nothing, yet their title stream is still subscribed
            // below.
            if(param.Authented) {
                if(param.IsRedirect) {
                    _webView.Init(param.URL, param.Cookies);
                } else {
                    _webView.Source = new Xamarin.Forms.HtmlWebViewSource { BaseUrl = param.URL, Html = param.Content };
                }
            }
            _titleDisp = param.TitleSub.AsObservable().WeakSubscribe(s => _titleSub.Value = s);
        }
    }
}
