/*
 * Defines a navigation-bar button description and a base content view that publishes its page's
 * title, title image, left and right buttons and bar color through protected subjects exposed as
 * observables. Subclasses push new values into the subjects, and a hosting page subscribes to the
 * observables. On iOS the constructor subscribes to color-pattern changes and OnClose detaches
 * that handler. Both that event and OnAppearing re-publish the bar color and button arrays so
 * subscribers repaint with the current theme.
 */
using System;
using Xamarin.Forms;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.Core;
using Xamarin.Forms.PlatformConfiguration;
using System.Windows.Input;
using System.Reactive.Linq;
using Microsoft.FSharp.Core;

namespace AppCommon.Views
{
    public class NavigateBarButton
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } 
        public FileImageSource Icon { get; set; }
        public ICommand Command { get; set; }

        public NavigateBarButton()
        {
            // The default text color is read from the "NavBarTitleColor" key once, when the button
            // is built.
            this.TextColor = UIUtil.ToColor("NavBarTitleColor");
        }
        public virtual void OnInit(Controls.CustomNavBtnItem btn)
        {
        }
    }
    public class PageViewBase : ContentView, IHasNavigateBarItem, IOnClose, IAppearing
    {
        protected Subject<string> _titleSub = new Subject<string>("");
        protected Subject<string> _titleImgPathSub = new Subject<string>("");
        protected Subject<NavigateBarButton[]> _navBtnSub = new Subject<NavigateBarButton[]>(new NavigateBarButton[0]);
        protected Subject<NavigateBarButton[]> _navLBtnSub = new Subject<NavigateBarButton[]>(new NavigateBarButton[0]);
		/// <summary>
		/// Bar color is published as a factory rather than a Color, so the theme lookup runs
		/// whenever a subscriber invokes it.
		/// </summary>
		protected Subject<Func<Color>> _barColorSub = new Subject<Func<Color>>(() => UIUtil.ToColor("NavBarBgColor"));

		public virtual IObservable<NavigateBarButton[]> RightBtnsOb { get => _navBtnSub.AsObservable();}
		public virtual IObservable<NavigateBarButton[]> LeftBtnsOb { get => _navLBtnSub.AsObservable(); }
		public virtual IObservable<string> TitleSub { get => this._titleSub.AsObservable(); }
		public virtual IObservable<Func<Color>> BarColorOb {get => _barColorSub.AsObservable();}
        /// <summary>
        /// オリジナルのクローズボタンの有無
        /// </summary>
        public virtual bool HasOriginalCloseBtn {get => false;}
        public virtual IObservable<string> TitleImagePathOb {get => _titleImgPathSub.AsObservable();}
        public PageViewBase()
        {
            if (Device.RuntimePlatform == "iOS")
                Utils.ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }
        private void ColorPatternUtil_ColorPatternChanged(string name, System.Collections.Generic.Dictionary<string, Color> pattern)
        {
            this.ResetNaviItemColor();
        }
        /// <summary>
        /// On iOS this must be called to detach from the static event; otherwise the utility class
        /// keeps a reference to this view and keeps calling it.
        /// </summary>
        public virtual void OnClose()
        {
            if (Device.RuntimePlatform == "iOS")
                Utils.ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }
        public virtual void ResetNaviItemColor()
        {
            _barColorSub.Value = () => UIUtil.ToColor("NavBarBgColor");
            // The current arrays are assigned back to Value only to push them to subscribers
            // again, so the buttons are redrawn in the new colors.
            _navBtnSub.Value = _navBtnSub.Value;
            this._navLBtnSub.Value = this._navLBtnSub.Value;
        }
        public void OnAppearing()
        {
            this.ResetNaviItemColor();
        }
    }
}
