/*
 * Sets up the app's colors and page navigation. setupColor registers the Dark and Light color
 * patterns from one embedded XML resource, then re-applies the pattern whenever the global setting
 * stream emits or a page switch begins. preparePages builds platform-specific page factories keyed
 * by name, plus an ordered list of functions that pick the starting page. listenSetting switches
 * between the kantan tab page and the home page when the display mode setting changes after
 * startup, then initializes the symbol list for the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MELSALIN.Model.Setting;
using Microsoft.FSharp.Control;
using static Trading.Chart.ColorDef;
using static MELSALIN.Model.SymbolList;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.Core;
using static MELSALIN.Model.OPanelUtil;
using static MELSALIN.Model.CommonServices;
using AppCommon;
using AppCommon.Views;
using AppCommon.Utils;
using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.Environment;
using static MELSALIN.Services;

namespace ElnoRex
{
    public partial class App
    {
        void setupColor()
        {
            // Both patterns come from the same resource; the third argument selects which pattern
            // is read, and the same name is used to register it.
            var d = ColorPatternUtil.LoadColorPatternFromXml(typeof(App).GetTypeInfo().Assembly, "ElnoRex.ColorPatterns.xml", "Dark");
            ColorPatternUtil.AddColorPattern("Dark", d);
            var l = ColorPatternUtil.LoadColorPatternFromXml(typeof(App).GetTypeInfo().Assembly, "ElnoRex.ColorPatterns.xml", "Light");
            ColorPatternUtil.AddColorPattern("Light", l);
            var sm = resolve<ISettingMgr>();
            // Goes through BeginInvokeOnMainThread so the color change runs on the main thread
            // whatever thread the observable emits on.
            sm.GlobalSettingOb.Subscribe(g => Device.BeginInvokeOnMainThread(() => SetColorPattern(g)));
            var ViewMgr = resolve<ViewMgr>();
            // Re-applies the current global setting before every page switch, so the page being
            // switched to uses the active pattern.
            ViewMgr.OnBeforeSwitchPage += () => SetColorPattern(sm.GlobalSetting);
            UIUtil.DarkTitleColor = UIUtil.ToColor("NavBarTitleColor");
            UIUtil.LightTitleColor = UIUtil.ToColor("NavBarTitleColorLight");
        }
        
        /// <summary>
        /// Returns the named page factories and, separately, the ordered functions that yield
        /// startup page keys; these keys must match the names passed to SwitchPage elsewhere.
        /// </summary>
        Tuple<Tuple<string, Func<Xamarin.Forms.Page>>[], Func<string>[]> preparePages()
        {
            var vMgr = resolve<ViewMgr>();
            Func<ViewModelBase> homeVMF = () => new HomeViewModel(CreateHomeTabInfos(), DisableOnOpenUserTabKeys);

            Func<Xamarin.Forms.Page> tabPageF;
            Func<Xamarin.Forms.Page> kantanTabPageF;
            Func<Xamarin.Forms.Page> homePageF;
            Func<Xamarin.Forms.Page> walkThrougPageF;
            switch (Device.OS) {
                case TargetPlatform.Android:
                    // Android uses custom root pages and sets the navigation view factory globally
                    // on CustomRootPageImpl; the tab page's callback switches to homePage.
                    CustomRootPageImpl.CreateCustomNavigationViewF = (lazyViews, showHamburgerIfNeedBe, asPopup, showNavBar) => new Views.CustomNavigationView(lazyViews, showHamburgerIfNeedBe, asPopup, showNavBar);
                    tabPageF = () => new Views.CustomRootPage(false, true, () => resolve<ViewMgr>().SwitchPage("homePage"));
                    kantanTabPageF = () => new Views.CustomRootPage(false, false, null);
                    homePageF = () => new Views.CustomSingleRootPage(vMgr.VMToViewWithBind(homeVMF()), true, true);
                    walkThrougPageF = () => new Views.CustomSingleRootPage(vMgr.VMToViewWithBind(new MELSALIN.Model.WalkThroug.WalkThrougVM(ElnoRex.FS.VMParamUtil.walkThrougKeyToNavF)), false, false);
                    break;
                case TargetPlatform.iOS:
                    tabPageF = () => new Views.TabbedRootPage(false, true);
                    kantanTabPageF = () => new Views.TabbedRootPage(false, false);
                    // The wrapped home view gets its owning navigation page only after that page
                    // is built, since each references the other.
                    homePageF = () => {
                        var page = new WrapPage(vMgr.VMToViewWithBind(homeVMF()), showHamburgerIfNeedBe: false, asPopup: false, asTopmost: false, showNavBar: true);
                        var np = new SingleRootPage(page, true, true);
                        page.OwnerNavigationPage = np;
                        return np;
                    };
                    walkThrougPageF = () => new SingleRootPage(new WrapPage(vMgr.VMToViewWithBind(new MELSALIN.Model.WalkThroug.WalkThrougVM(ElnoRex.FS.VMParamUtil.walkThrougKeyToNavF)), showHamburgerIfNeedBe: false, asPopup: false, asTopmost: false, showNavBar: false), false, false);
                    break;
                default:
                    // Only Android and iOS are handled; any other platform stops setup with an
                    // exception.
                    throw new Exception($"unknown platform={Device.OS}");
            }

            var pages = new List<Tuple<string, Func<Xamarin.Forms.Page>>>{ 
                Tuple.Create("tabPage", tabPageF),
                Tuple.Create("homePage", homePageF),
                Tuple.Create("kantanTabPage", kantanTabPageF)
            };
            var initPageKeyFs = new List<Func<string>>();
            // While the walkthrough is unfinished, its page is registered and its key goes first
            // in the startup list, ahead of the display-mode choice.
            if (!MELSALIN.Model.WalkThroug.isWalkthroughFin()) {
                initPageKeyFs.Add(() => "walkThrougPage");
                pages.Add(Tuple.Create("walkThrougPage", walkThrougPageF));
            }
            var sm = resolve<ISettingMgr>();
            // Evaluated only when called, so it reads DispMode at that time: DispMode 1 yields
            // kantanTabPage, while 0 or 2 yields homePage.
            initPageKeyFs.Add(() => sm.GlobalSetting.DispMode == 1 ? "kantanTabPage" : "homePage");

            return Tuple.Create(pages.ToArray(), initPageKeyFs.ToArray());
        }

        TabInfo[] createInitialViewTabInfos() => CreateInitialView();

        void listenSetting()
        {
            var sm = resolve<ISettingMgr>();
            sm.GlobalSettingChanged += (_, s) => {
                var keys = s.Item1;
                var gs = s.Item2;
                // Ignores changes whose key set lacks the display mode key, and any change that
                // arrives before startup has finished.
                if (!keys.Contains(MELSALIN.Model.Setting.skDispMode) || !_startupFinished) return;
                Device.BeginInvokeOnMainThread(() => {
                    var vMgr = resolve<ViewMgr>();
                    // Passes freshly created initial tab infos along with the target page key.
                    vMgr.SwitchPage(gs.DispMode == 1 ? "kantanTabPage" : "homePage", true, CreateInitialView());
                    // Blocks until the symbol list manager task completes, then initializes the
                    // manager for the current user after the page switch.
                    var m = resolve<Task<ISymbolListMgr>>().Result;
                    m.Initialize(resolve<ILoginMgr>().CurrentUser);
                });
            };
        }

        /// <summary>
        /// Event data that carries only the lifecycle event type as a string.
        /// </summary>
        public class LifecycleEventArg : EventArgs
        {
            public string EventType { get; set; }
        }
    }
}
