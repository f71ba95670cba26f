using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppCommon;
using AppCommon.Utils;
using ElnoRex.StandIns;
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Model;
using Xamarin.Forms;
using AppCommon.Views;
using System.Linq;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class AppStartTests {
        /// <summary>
        /// What the Android start does (MainActivityBase.Start, then MainActivity's CreateAndStartApp):
        /// device facts, storage in the app's folder (a temp folder), the settings copied, PreInit with
        /// App.ToPreInitParam("Android") pointed at the trading server's stand-in, new App(), Start().
        /// </summary>
        [Fact]
        public void NewAppThenStartSetsTheFirstPage() {
            var error = OnMainThread(() => { StartAsOnAndroid(app => {
                // The first page: the walkthrough (not finished yet in a fresh folder), shown alone.
                Assert.IsType<ElnoRex.Views.CustomSingleRootPage>(app.MainPage);
                // The second splash hides it (no tap reaches it) until the start waits for it.
                var vMgr = MELSALIN.Services.resolve<ViewMgr>();
                Assert.IsType<SndSplashView>(vMgr.CurrentPageView);
                // The start's sign-in goes through against the stand-in.
                Assert.True(MELSALIN.Model.Startup.modelSUpTaskCmplSrc.Task.Wait(TimeSpan.FromSeconds(30)));
                WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.WalkThroughContainerView, "walkthrough");
            }); });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// From the start past the walkthrough (its "Normal" choice shows its last page, then the
        /// walkthrough is finished) and the sign-in to the home page; the home page's buttons open
        /// the search (rankings), order and market tabs, the start keys the account tab's positions
        /// and orders.
        /// </summary>
        [Fact]
        public void FromTheStartThroughTheWalkthroughToTheHomeTabs() {
            var error = OnMainThread(() => { StartAsOnAndroid(OpenTheHomeTabs); });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Runs body on a main thread of its own, outside the test's synchronisation context (the start's page work goes on waiting after Start returns); what it threw, or null.</summary>
        /// <remarks>A wait that timed out, or a page changed by two threads at once, runs body once more (a fresh start):
        /// the test platform has no single main thread, and on a loaded machine a page's step can be lost or crossed
        /// between its threads. A broken job fails twice.</remarks>
        internal static Exception OnMainThread(Action body) {
            Exception error = null;
            for (int run = 0; run < 2 && (run == 0 || error is TimeoutException || error is InvalidOperationException e
                    && (e.Message.StartsWith("Collection was modified") || e.Message.StartsWith("Cannot change ObservableCollection"))); run++) {
                error = null;
                var main = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
                main.Start();
                main.Join();
            }
            return error;
        }

        /// <summary>The walkthrough's "Normal" choice and the start's end (the home page comes next).</summary>
        internal static ViewMgr PastTheWalkthrough() {
            var vMgr = MELSALIN.Services.resolve<ViewMgr>();
            var walk = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.WalkThroughContainerView, "walkthrough");
            ((MELSALIN.Model.WalkThroug.WalkThrougVM)walk.BindingContext).KeyToNavCmd.Execute("Normal");
            if (!MELSALIN.Model.GlobalDef.allStartupComplSrc.Task.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("the start's end");
            return vMgr;
        }

        // The test platform's ticker never ticks; the page animations (popups sliding in) are
        // brought to their end as the device's ticker would.
        internal static T WaitFor<T>(Func<T> f, string what) where T : class {
            for (int i = 0; i < 300; i++) {
                ((FormsTestPlatform.StillTicker)Xamarin.Forms.Internals.Ticker.Default).Finish();
                T v;
                // the app's threads change its pages and lists while they are read here: read again
                try { v = f(); } catch (InvalidOperationException e) when (e.Message.StartsWith("Collection was modified")) { v = null; }
                if (v != null) return v; Thread.Sleep(100);
            }
            throw new TimeoutException(what);
        }

        internal static System.Collections.Generic.IEnumerable<Element> Descendants(Element e) {
            yield return e;
            foreach (var c in ((IElementController)e).LogicalChildren)
                foreach (var d in Descendants(c)) yield return d;
        }

        internal static string Texts(View v) => string.Join("|", Descendants(v).OfType<Label>().Select(l => l.Text));

        static void OpenTheHomeTabs(App app) {
            var vMgr = MELSALIN.Services.resolve<ViewMgr>();
            var walk = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.WalkThroughContainerView, "walkthrough");
            // The walkthrough's last slide: "Normal" (the standard screens) shows its last page,
            // and a second later the walkthrough is finished and the start goes on to the home page.
            ((MELSALIN.Model.WalkThroug.WalkThrougVM)walk.BindingContext).KeyToNavCmd.Execute("Normal");
            if (!MELSALIN.Model.GlobalDef.allStartupComplSrc.Task.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("the start's end");
            Assert.True(MELSALIN.Model.WalkThroug.isWalkthroughFin());

            // The home page, signed in; each of its tab buttons opens the tab page on that tab.
            var home = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page");
            var homePage = app.MainPage;
            // A home button opens the tab page on its tab: search on the rankings and the keyword
            // search, order on the order's symbol choice, market on the main indices. The account
            // tab has no home button: the app's start keys (StartScreensF) open its positions and
            // orders from outside. Last, order again: the market tab is left (its list deactivates).
            foreach (var (name, label) in new[] { ("銘柄検索", "ランキング"), ("注文", null),
                ("AccountViewTab,PositionListView", "残高照会"), ("AccountViewTab,OrderListView", "注文約定照会"), ("マーケット", "主要指数"), ("注文", null) }) {
                View view;
                if (name.Contains(",")) {
                    vMgr.NavigateToFromOuter(name.Split(','));
                    view = WaitFor(() => Texts(vMgr.CurrentPageView).Contains(label) ? vMgr.CurrentPageView : null, "screen of " + name);
                } else {
                    if (app.MainPage != homePage) vMgr.SwitchPage("homePage");
                    var button = Descendants(home).OfType<ElnoRex.Views.HomeTabView>().Single(b => (b.BindingContext as HomeTabVM)?.Name == name);
                    var tap = Descendants(button).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
                    tap.Command.Execute(tap.CommandParameter);
                    WaitFor(() => app.MainPage as ElnoRex.Views.CustomRootPage, "tab page for " + name);
                    // the tab page is kept between taps: its screen is the tab's once the tab is activated
                    view = WaitFor(() => vMgr.CurrentPageView is View v && (label == null ? v is ElnoRex.Views.OrderSymbolSelectPageView : Texts(v).Contains(label)) ? v : null, "screen of " + name);
                }
                if (label == null) { Assert.IsType<ElnoRex.Views.OrderSymbolSelectPageView>(view); continue; }
                Assert.IsType<ElnoRex.Views.ViewContainerPageView>(view);
                Assert.Contains(label, Texts(view));
            }
        }

        /// <summary>
        /// From the start to the home page (as above); the home page's menu icon opens the hamburger
        /// menu (as MainActivity builds it), its 設定 row the settings page, where a switch is
        /// turned and stored; then the home page's お知らせ and 入金 buttons open their screens.
        /// </summary>
        [Fact]
        public void FromTheHomePageTheMenuSettingsNoticesAndDeposit() {
            // What MainActivityBase sets from MainActivity's parameters: the menu's content and
            // the step after a popup is shown.
            var (menuF, didShowF) = (CustomRootPageImpl.HamburgerMenuContentF, CustomRootPageImpl.OnDidShowAsPopup);
            CustomRootPageImpl.HamburgerMenuContentF = (pImpl, closeF) => new ElnoRex.Views.HamburgerMenuView(pImpl.OwnerPage is CustomRootPageBase, closeF);
            CustomRootPageImpl.OnDidShowAsPopup = pView => ((pView as ChartIndSettingPageViewBase)?.BindingContext as ChartIndSettingVM)?.ResetPrmV();
            var error = OnMainThread(() => { StartAsOnAndroid(OpenMenuSettingsNoticesAndDeposit); });
            (CustomRootPageImpl.HamburgerMenuContentF, CustomRootPageImpl.OnDidShowAsPopup) = (menuF, didShowF);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static void OpenMenuSettingsNoticesAndDeposit(App app) {
            var vMgr = PastTheWalkthrough();
            var home = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page");
            var homePage = app.MainPage;

            // The menu icon of the home page's bar opens the menu.
            var icon = Descendants(homePage).OfType<CustomNavigationViewBase>().Select(n => n.FindByName<AppCommon.Controls.CustomNavBtnItem>("hamburgerBtnItem")).Single(b => b != null && b.IsVisible);
            icon.Command.Execute(null);
            var menu = WaitFor(() => vMgr.CurrentPageView is OverwrapContainerView c ? Descendants(c).OfType<ElnoRex.Views.HamburgerMenuView>().FirstOrDefault() : null, "hamburger menu");   // open once the page holds it
            var rows = ((System.Collections.IEnumerable)((ListView)menu.FindByName<View>("listView")).ItemsSource).Cast<ElnoRex.Views.HamburgerItemVM>().ToArray();
            Assert.Contains(rows, r => r.Name == "ホーム");
            rows.Single(r => r.Name == "設定").HeaderCommand.Execute(null);
            var setting = WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.SettingPageView>().FirstOrDefault(), "settings page");
            Assert.Contains("基本設定", Texts(setting));   // the sections the app's menu builder gives
            // The 自動ログイン row's switch, turned, is stored in the global setting.
            var sMgr = MELSALIN.Services.resolve<MELSALIN.Model.Setting.ISettingMgr>();
            var autoLogin = sMgr.GlobalSetting.AutoLogin;
            var row = Descendants(setting).OfType<AppCommon.Views.Setting.BoolItemView>().Single(v => Texts(v).Contains("自動ログイン"));
            Descendants(row).OfType<Switch>().Single().IsToggled = !autoLogin;
            Assert.Equal(!autoLogin, sMgr.GlobalSetting.AutoLogin);
            // The settings page closed, the home page's お知らせ button opens the notices page on
            // the list of all notices (the start's user is not an account user: nothing is asked
            // for); its 入金 button is for account users only.
            GlobalDef.postVMsg(setting.BindingContext, ViewMessage.VMClosePopup);
            WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page again");
            var tabVMs = ((HomeViewModel)home.BindingContext).TabVmMap;
            var button = Descendants(home).OfType<ElnoRex.Views.HomeTabView>().Single(b => b.BindingContext == tabVMs["InfoListView"]);
            var tap = Descendants(button).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
            tap.Command.Execute(tap.CommandParameter);
            var info = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.InformationPageView, "notices page");
            Assert.Equal(AllOrIndividual.All, ((InformationViewModel)info.BindingContext).InfoType.Value);
            Assert.Contains("全体のお知らせ", Texts(info));
            Assert.Contains("お客様へのお知らせ", Texts(info));
            Assert.False(MELSALIN.Services.resolve<MELSALIN.Model.CommonServices.ILoginMgr>().CurrentUser.IsAccUser);
            Assert.False(tabVMs["NyukinTORVATRA"].NavCmd.CanExecute(null));
        }

        /// <summary>
        /// The search tab opens on the stock ranking; the menu's 市場選択 lists both markets, a tap
        /// clears one (saved), and the last selected one cannot be cleared.
        /// </summary>
        [Fact]
        public void TheRankingTabAndTheMenusMarketChoice() {
            var (menuF, didShowF) = (CustomRootPageImpl.HamburgerMenuContentF, CustomRootPageImpl.OnDidShowAsPopup);
            CustomRootPageImpl.HamburgerMenuContentF = (pImpl, closeF) => new ElnoRex.Views.HamburgerMenuView(pImpl.OwnerPage is CustomRootPageBase, closeF);
            CustomRootPageImpl.OnDidShowAsPopup = pView => { };
            var error = OnMainThread(() => { StartAsOnAndroid(app => {
                var vMgr = PastTheWalkthrough();
                var home = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page");
                var homePage = app.MainPage;
                var button = Descendants(home).OfType<ElnoRex.Views.HomeTabView>().Single(b => (b.BindingContext as HomeTabVM)?.Name == "銘柄検索");
                var tap = Descendants(button).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
                tap.Command.Execute(tap.CommandParameter);
                // its tabs loop: the ranking, the last, is left of the first
                ((ViewContainerVM)WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.ViewContainerPageView, "search tab").BindingContext).ChangeToLeft();
                var ranking = WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.RankingContainerPageView>().FirstOrDefault(r => r.BindingContext != null), "ranking");
                Assert.Equal(MELSALIN.Model.BaseDef.SecT.Kabushiki, ((RankingContainerViewModel)ranking.BindingContext).CurrentVmSub.Value.SecurityType);

                vMgr.SwitchPage("homePage");
                var icon = WaitFor(() => Descendants(homePage).OfType<CustomNavigationViewBase>().Select(n => n.FindByName<AppCommon.Controls.CustomNavBtnItem>("hamburgerBtnItem")).SingleOrDefault(b => b != null && b.IsVisible), "menu icon");
                icon.Command.Execute(null);
                var menu = WaitFor(() => vMgr.CurrentPageView is OverwrapContainerView c ? Descendants(c).OfType<ElnoRex.Views.HamburgerMenuView>().FirstOrDefault() : null, "hamburger menu");   // open once the page holds it
                var rows = ((System.Collections.IEnumerable)((ListView)menu.FindByName<View>("listView")).ItemsSource).Cast<ElnoRex.Views.HamburgerItemVM>();
                rows.Single(r => r.Name == "市場選択").HeaderCommand.Execute(null);
                var markets = WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.ForeignSettingView>().FirstOrDefault(), "market choice");
                Assert.Contains("日本株|米国株", Texts(markets));
                var vm = (ForeignSetting.ForeignSettingVM)markets.BindingContext;
                var items = vm.DefSecTList.Items;
                vm.SelectCmd.Execute(items[1]);
                vm.SelectCmd.Execute(items[0]);
                Assert.Equal(new[] { true, false }, items.Select(x => x.Selected));
                Assert.Equal(new[] { "1" }, ForeignSetting.getSecTs());
                Assert.Contains("\"Selected\":false", MELSALIN.Services.resolve<Storage.IStorageMgr>().ReadAsString("foreignSetting.json").Value.Replace(" ", ""));
            }); });
            (CustomRootPageImpl.HamburgerMenuContentF, CustomRootPageImpl.OnDidShowAsPopup) = (menuF, didShowF);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Keys the start registers with no page mapped before: buying power (CapacityView) and the
        /// forex list (ForexView) give their view models on the app's pages, titled.
        /// </summary>
        [Fact]
        public void TheBuyingPowerAndForexKeysGiveTheirPages() {
            var error = OnMainThread(() => { StartAsOnAndroid(app => {
                var vMgr = PastTheWalkthrough();
                foreach (var (key, vmType, pageType, title) in new[] { ("CapacityView", typeof(CapacityViewModel), typeof(ElnoRex.Views.CapacityPageView), "預り資産照会"),
                        ("ForexView", typeof(ForexSymbolListVM), typeof(ElnoRex.Views.ForexPageView), "為替") }) {
                    var vm = MELSALIN.Model.VMInfoUtil.keyToVMInfo(key).VMF.Invoke(null);
                    Assert.IsType(vmType, vm);
                    var page = (PageViewBase)vMgr.ViewFromVM(vm);
                    Assert.IsType(pageType, page);
                    page.BindingContext = vm;   // binds without fault
                    string shown = null;
                    using (page.TitleSub.Subscribe(t => shown = t)) { }
                    Assert.Equal(title, shown);
                }
            }); });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// From the start to the home page; its need-login cover's ログイン button opens the login
        /// popup (LoginVM): a wrong password is refused with the stand-in's message, the right one
        /// signs the account in; logout returns to the open user.
        /// </summary>
        [Fact]
        public void TheLoginPopupRefusesAWrongPasswordAndSignsInWithTheRight() {
            var didShowF = CustomRootPageImpl.OnDidShowAsPopup;
            CustomRootPageImpl.OnDidShowAsPopup = pView => ((pView as ChartIndSettingPageViewBase)?.BindingContext as ChartIndSettingVM)?.ResetPrmV();
            var error = OnMainThread(() => { StartAsOnAndroid(SignInFromTheHomePage); });
            CustomRootPageImpl.OnDidShowAsPopup = didShowF;
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static void SignInFromTheHomePage(App app) {
            var vMgr = PastTheWalkthrough();
            var home = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page");
            var alerts = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // The app's alerts (Page.DisplayAlert) go to the platform once the page is on it, as on the device.
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(alerts, Page.AlertSignalName, (p, a) => { alerts.Enqueue(a.Message); a.SetResult(true); });
            app.MainPage.IsPlatformEnabled = true;
            var cover = Descendants(home).OfType<ElnoRex.Controls.NeedLoginView>().Single(v => v.IsVisible);
            ((IButtonController)Descendants(cover).OfType<Button>().Single()).SendClicked();
            var login = WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.LoginPageView>().FirstOrDefault(), "login popup");
            var vm = (LoginVM)login.BindingContext;
            var account = TradingServerStandIn.Accounts[0];
            var loginMgr = MELSALIN.Services.resolve<MELSALIN.Model.CommonServices.ILoginMgr>();
            vm.Id = account.Id;
            vm.Pass = account.Password + "x";
            vm.LoginBtnVM.Command.Execute(null);
            Assert.Equal(TradingServerStandIn.Refused, WaitFor(() => alerts.TryPeek(out var m) ? m : null, "refusal"));
            Assert.False(loginMgr.CurrentUser.IsAccUser);
            vm.Pass = account.Password;
            vm.LoginBtnVM.Command.Execute(null);
            WaitFor(() => loginMgr.CurrentUser.IsAccUser ? "" : null, "account signed in");
            // Logout (the menu's ログアウト) returns to the open user.
            loginMgr.Logout();
            WaitFor(() => loginMgr.CurrentUser.IsOpenUser ? "" : null, "open user again");
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(alerts, Page.AlertSignalName);
        }

        /// <summary>
        /// The ranking tab's need-login cover (on the tab page, which a sign-in rewinds) signs the
        /// account in: the login popup closes (once) and the cover goes.
        /// </summary>
        [Fact]
        public void TheRankingTabsCoverSignsIn() {
            var didShowF = CustomRootPageImpl.OnDidShowAsPopup;
            CustomRootPageImpl.OnDidShowAsPopup = pView => { };
            var error = OnMainThread(() => { StartAsOnAndroid(app => {
                var vMgr = PastTheWalkthrough();
                var home = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page");
                var button = Descendants(home).OfType<ElnoRex.Views.HomeTabView>().Single(b => (b.BindingContext as HomeTabVM)?.Name == "銘柄検索");
                var tap = Descendants(button).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
                tap.Command.Execute(tap.CommandParameter);
                ((ViewContainerVM)WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.ViewContainerPageView, "search tab").BindingContext).ChangeToLeft();
                var cover = WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.RankingPageView>().SelectMany(Descendants).OfType<ElnoRex.Controls.NeedLoginView>().FirstOrDefault(v => v.IsVisible), "ranking's cover");
                ((IButtonController)Descendants(cover).OfType<Button>().Single()).SendClicked();
                var vm = (LoginVM)WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.LoginPageView>().FirstOrDefault(), "login popup").BindingContext;
                (vm.Id, vm.Pass) = (TradingServerStandIn.Accounts[0].Id, TradingServerStandIn.Accounts[0].Password);
                vm.LoginBtnVM.Command.Execute(null);
                WaitFor(() => !cover.IsVisible && !Descendants(app.MainPage).OfType<ElnoRex.Views.LoginPageView>().Any() ? "" : null, "cover and popup gone");
            }); });
            CustomRootPageImpl.OnDidShowAsPopup = didShowF;
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        sealed class HeldOrientation : IOrientation {
            public void SetAll() { }
            public void SetPortrait() { }
        }

        internal static void StartAsOnAndroid(Action<App> afterStart) {
            var dir = Path.Combine(Path.GetTempPath(), "elnorex-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            FormsTestPlatform.Init();
            // Forms.Init registers the [Dependency] services of the platform's assembly, among them
            // AppCommon.Droid's colour settings initialiser (internal there).
            var colorInit = typeof(AppCommon.Droid.MainActivityBase).Assembly.GetType("AppCommon.Droid.Helper.ColorInitilizer", true);
            Array.Find(typeof(DependencyService).GetMethods(), m => m.Name == "Register" && m.GetGenericArguments().Length == 2)
                .MakeGenericMethod(typeof(IColorSettingInitilizer), colorInit).Invoke(null, null);
            // MainActivityBase registers its orientation service (it turns the activity); here no
            // activity turns: one that does nothing.
            DependencyService.Register<IOrientation, HeldOrientation>();
            var shared = Application.Current;
            var server = TradingServerStandIn.Start();
            // Fresh keys, as the launcher gives them to the stand-in and MainActivity to the app.
            var (key, iv) = (Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)), Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16)));
            server.UseKeys(key, iv);
            MELSALIN.Model.Services.useEncrypt = true;
            MELSALIN.Model.Services.encryptF = EncryptUtil.ToRijndaelEncryptAuthF(key, iv);
            System.Environment.SetEnvironmentVariable("ELNOREX_BASE_URI", server.BaseUri);
            System.Environment.SetEnvironmentVariable("ELNOREX_SHARED_ASP_URI", server.SharedAspUri);
            try {
                MELSALIN.Model.Environment.appVersion = "1.0.0";
                MELSALIN.Model.Environment.osVer = "14";
                MELSALIN.Model.Environment.deviceName = "test";
                MELSALIN.Model.Environment.osStr = "Android";
                GlobalDef.beginInvokeOnMainThreadF = Device.BeginInvokeOnMainThread;
                StorageUtil.DirectoryExists = Directory.Exists;
                StorageUtil.CreateDirectory = path => Directory.CreateDirectory(path);
                StorageUtil.GetPersonalFolderPath = () => dir;
                StorageUtil.FileExists = File.Exists;
                StorageUtil.Delete = File.Delete;
                StorageUtil.ReadAllText = File.ReadAllText;
                StorageUtil.WriteAllText = File.WriteAllText;
                StorageUtil.EnumerateFiles = Directory.EnumerateFiles;
                StorageUtil.EnumerateDirectories = Directory.EnumerateDirectories;
                AppCommon.Util.Util.CopySettings(typeof(App).Assembly, "ElnoRex", new[] { "props.json", "chartIndProps.json", "coach.json", "apiurl.json", "apiurl_sharedASP.json" });
                AppBaseUtil.PreInit(App.ToPreInitParam("Android"));

                // A phone's process ends with its app's views; here the earlier starts' views live on: they stop
                // listening to the colour pattern (a view of theirs that failed would fail each start after).
                typeof(ColorPatternUtil).GetField(nameof(ColorPatternUtil.ColorPatternChanged), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
                // Likewise the process's one message actor: a message of an earlier start's app that never ended (its
                // process would have ended with it) no longer holds back this app's.
                var actor = typeof(GlobalDef).GetProperty("msgHandlerActor", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                var actorField = (Func<string, System.Reflection.FieldInfo>)(name => typeof(MELSALIN.Common.ActorUtil.ActorWrap).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic));
                lock (actorField("_gate").GetValue(actor)) actorField("_tail").SetValue(actor, System.Threading.Tasks.Task.CompletedTask);
                var app = new App();
                // AppBase takes the charts' context from its thread (MainActivity's looper on a phone); this thread has none.
                AppCommon.Views.ChartView2.Ctx = new SynchronizationContext();
                app.Start();
                // MainActivityBase after LoadApplication: the app is loaded, view messages may be handled.
                GlobalDef.msgHandleTSrc.SetResult(0);
                afterStart(app);
            } finally {
                server.Dispose();
                Application.Current = shared;
                System.Environment.SetEnvironmentVariable("ELNOREX_BASE_URI", null);
                System.Environment.SetEnvironmentVariable("ELNOREX_SHARED_ASP_URI", null);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }
    }
}
