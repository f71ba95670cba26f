/*
 * Recolors a navigation view's bar when the app's color pattern changes. The constructor builds
 * the XAML, passes setup to the base class, then listens for pattern changes. On each change, the
 * view subscribes to the current view's bar-color source, which paints the nav bar and title.
 * OnClose stops listening.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using AppCommon;
using AppCommon.Views;
using AppCommon.Utils;
using static MELSALIN.Services;
using AppCommon.Controls;

namespace ElnoRex.Views
{
	public partial class CustomNavigationView : CustomNavigationViewBase
    {
        IDisposable colorDisp;
        AppCommon.ViewMgr _vMgr = MELSALIN.Services.resolve<AppCommon.ViewMgr>();

        public CustomNavigationView(
            System.Lazy<View[]> lazyViews,
            bool showHamburgerIfNeedBe,
            bool asPopup,
            bool showNavBar)
		{
			// Builds the XAML elements, including navBarGrid and titleLbl, which the handler looks
			// up by name.
			InitializeComponent ();

            base.Initialize(
                lazyViews,
                showHamburgerIfNeedBe,
                asPopup,
                showNavBar);

            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
		}

        void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
        {
             // Only views implementing IHasNavigateBarItem are recolored; for any other view the
             // change is ignored and the bar keeps its colors.
             var viewAsChange = CurrentView as AppCommon.Views.IHasNavigateBarItem;
            if (viewAsChange != null)
                colorDisp = viewAsChange.BarColorOb.WeakSubscribe((color) =>
                {
                    // color is a delegate, so its value is read each time the source fires.
                    this.FindByName<Grid>("navBarGrid").BackgroundColor = color(); 
                    this.FindByName<Label>("titleLbl").TextColor = (Color)Application.Current.Resources["NavBarTitleColor"]; 
                });
        }

        public override void OnClose()
        {
            base.OnClose();
            // The event is reached through the type, so its handler keeps this view referenced
            // until it is removed here.
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }


	}
}
