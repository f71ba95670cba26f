/*
 * Builds a root page from compiled XAML after handing its three constructor settings to the base
 * page, logging around the XAML setup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using AppCommon.Views;
using FFImageLoading.Forms;
using AppCommon;

namespace ElnoRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomRootPage : CustomRootPageBase {
        public CustomRootPage(bool userMore, bool useHamburgerMenu, Action customBackF)
            : base(userMore, useHamburgerMenu, customBackF) {
            var perfA = PerfDef.PerfAnalyzer;
            // The paired entries bracket only InitializeComponent, so the gap between them times
            // XAML loading alone.
            perfA.Log("CustomRPage.begin IniComp");
            InitializeComponent();
            perfA.Log("CustomRPage.end IniComp");
        }
    }
}
