/*
 * Builds a XAML-defined navigation view and hands its lazily created views, hamburger and popup
 * choices to the base class setup, with the navigation bar shown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;

namespace AppCommon.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationView : CustomNavigationViewBase
    {
        /// <summary>
        /// The views arrive wrapped in Lazy and are passed on unevaluated, so none are created
        /// here.
        /// </summary>
        public CustomNavigationView (
            Lazy <View[]> lazyViews,
            bool showHamburgerIfNeedBe,
            bool asPopup)
        {
            InitializeComponent ();

            // This view always passes showNavBar as true.
            Initialize (
                lazyViews: lazyViews,
                showHamburgerIfNeedBe: showHamburgerIfNeedBe,
                asPopup: asPopup,
                showNavBar: true);
        }
    }
}
