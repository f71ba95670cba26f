/*
 * Drives a named CustomWebView from a WebViewVM's request events. An authenticated redirect
 * reinitializes the view with a URL and cookies, and other authenticated requests load the
 * supplied HTML against a base URL. Every request also mirrors its title stream into the inherited
 * title subject.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;
using Microsoft.FSharp.Control;
using static MELSALIN.Common.CommonUtil;
using System.Runtime.CompilerServices;
using System.Reactive.Linq;

namespace AppCommon.Views
{
    public abstract class WebPageViewBase : PageViewBase
    {
		/// <summary>
		/// The element is looked up by name on each access, so the markup must define an element
		/// named "_webView" of this type.
		/// </summary>
		private CustomWebView _webView {get => this.FindByName<CustomWebView>("_webView");}

        public WebPageViewBase()
        {
        }
		IDisposable _titleDisp { get; set; }
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			var vm = this.BindingContext as WebViewVM;
			if (vm == null) return;
			vm.OnRequest += this.OnRequest;
		}
		private void OnRequest(object sender, WebReqParam param)
		{
			if (param.Authented)
			{
				if (param.IsRedirect)
				{
					_webView.Init(param.URL, param.Cookies);
				}
				else
				{
					this._webView.Source = new Xamarin.Forms.HtmlWebViewSource
					{
						BaseUrl = param.URL,
						Html = param.Content,
					};
				}
			}
			this._titleDisp = param.TitleSub.AsObservable().WeakSubscribe(s => this._titleSub.Value = s);
		}
	}
}
