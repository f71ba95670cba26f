/*
 * Hosts a view as a page. It records popup, topmost and hamburger flags, and exposes settable
 * delegates for nav-bar geometry plus an event raised by SendViewDidLayoutSubviews. The
 * constructor takes the safe-area setting from the content or from the nav-bar flag and copies the
 * content's title stream into the page title. When the nav bar is enabled, it re-decides the bar's
 * visibility after each size change. Appearing activates the content's view model and forwards
 * OnAppearing. Disappearing deactivates the content, and losing the parent deactivates and
 * disposes it once.
 */
using System;
using System.Collections.Concurrent;
using MELSALIN.Model.Core;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Microsoft.FSharp.Core;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model;

namespace AppCommon.Views
{
	public partial class WrapPage : ContentPage
	{
		public bool AsPopup { get => _asPopup; }
		public bool AsTopmost { get => _asTopmost; }
		bool _showHambugerIfNeedBe;
		public bool ShowHamburgerIfNeedBe { get => _showHambugerIfNeedBe; }
		public NavigationPage OwnerNavigationPage { get; set; }
		public IHasNavigateBarItem HasNavigateBarItem { get; set; }
		public Func<string,int,Xamarin.Forms.Rectangle> GetNavBarBtnRectangle { get; set; }
		public Func<double> GetNavBarEndYPos { get; set; }
		public event EventHandler OnViewDidLayoutSubviews;
		public void SendViewDidLayoutSubviews()
		{
			this.OnViewDidLayoutSubviews?.Invoke(this, EventArgs.Empty);
		}
		bool _didRemove = false;
		bool _asPopup = false;
		bool _asTopmost = false;
		IDisposable _titleDisp = null;
		public WrapPage(View content, bool showHamburgerIfNeedBe, bool asPopup, bool asTopmost, bool showNavBar = true)
		{
			// Content implementing IUseSafeAreaSelectable chooses the iOS safe-area setting
			// itself; otherwise the safe area is used exactly when the nav bar is shown.
			var cont = content as IUseSafeAreaSelectable;
			if(cont != null)
				Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<iOS>(), cont.UseSafeArea);
			else {
				Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<iOS>(), showNavBar);
			}
			this._showHambugerIfNeedBe = showHamburgerIfNeedBe;
			this._asPopup = asPopup;
			this._asTopmost = asTopmost;
			InitializeComponent();
			this.Content = content;
            this.HasNavigateBarItem = content as IHasNavigateBarItem;
            if (this.HasNavigateBarItem != null)
            {
                this._titleDisp = this.HasNavigateBarItem.TitleSub.WeakSubscribe(s => this.Title = s);
            }
            if (showNavBar)
            {
                SizeChanged += (sender, e) =>
                {
                    // Posting to the main thread from a background task delays the visibility
                    // change until after the current size-change handler has returned.
                    System.Threading.Tasks.Task.Run(() =>Device.BeginInvokeOnMainThread(() =>
                    {
                        NavigationPage.SetHasNavigationBar(this, UIUtil.ToNeedShowNavBar(Content, Width, Height));
                    }));
                };
            }
            else
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
        }
		protected override void OnAppearing()
		{
			base.OnAppearing();
			//リッスン開始
			(this.Content?.BindingContext as ViewModelBase)?.OnActivate();
            (this.Content as IAppearing)?.OnAppearing();
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			//リッスン終了
			UIUtil.DeactivateIfNeedBe(this.Content);
        }
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if(this.Parent == null){
                this.RemoveFromParent();
            }
        }
		public void RemoveFromParent( )
		{
			// _didRemove makes this idempotent, so repeated parent clears never deactivate or
			// dispose the content a second time.
			if (!_didRemove)
			{
				UIUtil.DeactivateIfNeedBe(this.Content);
				UIUtil.DisposeView(this.Content);
				_didRemove = true;
			}
		}
	}
}
