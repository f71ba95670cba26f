/*
 * Drives the signed-in parts of the app from a full start: the hamburger menu, its web and report
 * pages, the last sign-in time, the notices list, and the board and order panels. FromTheStart
 * installs the menu factory and a no-op popup hook on CustomRootPageImpl's statics and runs the
 * body on the main thread through StartAsOnAndroid. It then restores both statics and rethrows any
 * captured failure. SignIn goes through the home page's need-login cover and the login popup with
 * the first of TradingServerStandIn's accounts. It waits until the login manager reports an
 * account user and the popup has closed. Every asynchronous change is awaited with WaitFor, and
 * each view model a test activates is deactivated again.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using AppCommon;
using AppCommon.Views;
using ElnoRex.StandIns;
using MELSALIN.Model;
using Xamarin.Forms;
using Xunit;
using static ElnoRex.Tests.ViewsTests.AppStartTests;

namespace ElnoRex.Tests.ViewsTests {
    /// <summary>From the start, signed in against the stand-in: the menu's web pages, its last sign-in's time, the notices list and the board order panel.</summary>
    [Collection("Forms")]
    public class SignedInMenuTests {
        /// <summary>Runs body from the start with the menu as MainActivity builds it.</summary>
        internal static void FromTheStart(Action<App> body) {
            // Both statics are saved so they can be restored for other tests after the run.
            var (menuF, didShowF) = (CustomRootPageImpl.HamburgerMenuContentF, CustomRootPageImpl.OnDidShowAsPopup);
            // The menu is told whether its page is a CustomRootPageBase and is handed the close
            // callback.
            CustomRootPageImpl.HamburgerMenuContentF = (pImpl, closeF) => new ElnoRex.Views.HamburgerMenuView(pImpl.OwnerPage is CustomRootPageBase, closeF);
            CustomRootPageImpl.OnDidShowAsPopup = pView => { };
            // Failures come back as a value rather than as a throw, so the statics below are
            // restored first.
            var error = OnMainThread(() => StartAsOnAndroid(body));
            (CustomRootPageImpl.HamburgerMenuContentF, CustomRootPageImpl.OnDidShowAsPopup) = (menuF, didShowF);
            // The failure is rethrown with its original stack.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>The home page's need-login cover signs the stand-in's account in.</summary>
        internal static void SignIn(App app) {
            var home = WaitFor(() => MELSALIN.Services.resolve<ViewMgr>().CurrentPageView as ElnoRex.Views.HomeView, "home page");
            // SingleOrDefault over the visible covers returns null while none is visible, which
            // keeps WaitFor polling; two visible covers would throw.
            var cover = WaitFor(() => Descendants(home).OfType<ElnoRex.Controls.NeedLoginView>().SingleOrDefault(v => v.IsVisible), "cover");
            ((IButtonController)Descendants(cover).OfType<Button>().Single()).SendClicked();
            var vm = (LoginVM)WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.LoginPageView>().FirstOrDefault(), "login popup").BindingContext;
            (vm.Id, vm.Pass) = (TradingServerStandIn.Accounts[0].Id, TradingServerStandIn.Accounts[0].Password);
            vm.LoginBtnVM.Command.Execute(null);
            // The wait covers both the account user and the removal of the popup, so the next step
            // never runs against the popup.
            WaitFor(() => MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUser.IsAccUser && !Descendants(app.MainPage).OfType<ElnoRex.Views.LoginPageView>().Any() ? "" : null, "signed in");
        }

        static ElnoRex.Views.HamburgerMenuView OpenMenu(App app) {
            // The icon is looked up by the name hamburgerBtnItem on every
            // CustomNavigationViewBase, and hidden icons are skipped.
            var icon = WaitFor(() => Descendants(app.MainPage).OfType<CustomNavigationViewBase>().Select(n => n.FindByName<AppCommon.Controls.CustomNavBtnItem>("hamburgerBtnItem")).FirstOrDefault(b => b != null && b.IsVisible), "menu icon");
            icon.Command.Execute(null);
            // the menu is open once the page holds it as its top view (the menu closes only then)
            var vMgr = MELSALIN.Services.resolve<ViewMgr>();
            return WaitFor(() => vMgr.CurrentPageView is OverwrapContainerView c ? Descendants(c).OfType<ElnoRex.Views.HamburgerMenuView>().FirstOrDefault() : null, "menu");
        }

        [Fact]
        public void BackClosesTheOpenMenu() {
            FromTheStart(app => {
                var vMgr = PastTheWalkthrough();
                OpenMenu(app);
                // The back key on the main page should close the menu and leave the home page
                // current.
                app.MainPage.SendBackButtonPressed();
                Assert.IsType<ElnoRex.Views.HomeView>(vMgr.CurrentPageView);
            });
        }

        [Fact]
        public void AMenuWebPageShowsThePageTheAccountsSignOnPostGets() {
            FromTheStart(app => {
                PastTheWalkthrough();
                SignIn(app);
                // The menu's ItemsSource is read as HamburgerItemVM rows; a row's HeaderCommand
                // opens its page.
                var rows = ((System.Collections.IEnumerable)((ListView)OpenMenu(app).FindByName<View>("listView")).ItemsSource).Cast<ElnoRex.Views.HamburgerItemVM>();
                rows.Single(r => r.Name == "投資情報").HeaderCommand.Execute(null);
                var html = WaitFor(() => Descendants(app.MainPage).OfType<CustomWebView>().Select(w => w.Source).OfType<HtmlWebViewSource>().FirstOrDefault(), "web page");
                // The returned page names the account id, which ties the shown page to the account
                // that signed in.
                Assert.Contains("お客様ページ " + TradingServerStandIn.Accounts[0].Id, html.Html);
            });
        }

        [Fact]
        public void TheMenusLastSignInIsTheOneBeforeThePresent() {
            FromTheStart(app => {
                PastTheWalkthrough();
                string Shown() {
                    var menu = OpenMenu(app);
                    // The label reads 前回ログイン日時, then a space, then the time; the ?. check skips
                    // labels with null text.
                    var shown = Descendants(menu).OfType<Label>().Select(l => l.Text).Single(t => t?.StartsWith("前回ログイン日時") == true);
                    ((System.Windows.Input.ICommand)menu.BindingContext.GetType().GetProperty("CloseCmd").GetValue(menu.BindingContext)).Execute(null);
                    return shown;
                }
                // The text after the first space is parsed to minute precision, with the seconds
                // always zero.
                DateTime At(string shown) => DateTime.ParseExact(shown.Substring(shown.IndexOf(' ') + 1), "yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
                // Going one minute back absorbs that truncation: a sign-in at 10:00:40 shows as
                // 10:00, which is still later than a first of 09:59:40.
                var first = DateTime.Now.AddMinutes(-1);
                SignIn(app);
                // On the first sign-in, the shown time must be earlier, as it is the previous
                // sign-in's.
                Assert.True(At(Shown()) < first);   // not this sign-in's time
                MELSALIN.Services.resolve<CommonServices.ILoginMgr>().Logout();
                WaitFor(() => MELSALIN.Services.resolve<CommonServices.ILoginMgr>().CurrentUser.IsOpenUser ? "" : null, "signed out");
                SignIn(app);
                // After signing out and in again, the shown time is the first sign-in's, so it
                // falls between first and now.
                Assert.InRange(At(Shown()), first, DateTime.Now);   // the first sign-in's
            });
        }

        [Fact]
        public void TheNoticesListShowsItsDatesFormatted() {
            FromTheStart(app => {
                var vMgr = PastTheWalkthrough();
                SignIn(app);
                var home = (ElnoRex.Views.HomeView)vMgr.CurrentPageView;
                // The notices button is the HomeTabView whose BindingContext is the tab view model
                // mapped to InfoListView.
                var button = Descendants(home).OfType<ElnoRex.Views.HomeTabView>().Single(b => b.BindingContext == ((HomeViewModel)home.BindingContext).TabVmMap["InfoListView"]);
                var tap = Descendants(button).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
                // The first tap recognizer's command runs with that recognizer's own parameter, as
                // a tap would.
                tap.Command.Execute(tap.CommandParameter);
                var info = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.InformationPageView, "notices page");
                // the list shown (all notices first): its first row's date
                var rows = ((ITemplatedItemsView<Cell>)Descendants(info).OfType<ListView>().Single()).TemplatedItems;
                var cell = (ViewCell)WaitFor(() => rows.Count > 0 ? rows[0] : null, "a notice");
                // The pattern requires two digits each for month, day, hour and minute, with no
                // year.
                Assert.Matches(@"^\d\d/\d\d \d\d:\d\d$", Descendants(cell.View).OfType<Label>().First().Text);
            });
        }

        /// <summary>Signed out, the home's お知らせ shows the notices page's need-login cover; its ログイン signs in and the notices show.</summary>
        [Fact]
        public void TheNoticesPageSignedOutShowsTheCoverThatSignsIn() {
            FromTheStart(app => {
                var vMgr = PastTheWalkthrough();
                var home = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.HomeView, "home page");
                var button = Descendants(home).OfType<ElnoRex.Views.HomeTabView>().Single(b => b.BindingContext == ((HomeViewModel)home.BindingContext).TabVmMap["InfoListView"]);
                var tap = Descendants(button).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>().First();
                tap.Command.Execute(tap.CommandParameter);
                var info = WaitFor(() => vMgr.CurrentPageView as ElnoRex.Views.InformationPageView, "notices page");
                // Signed out, the notices page shows a visible NeedLoginView.
                var cover = WaitFor(() => Descendants(info).OfType<ElnoRex.Controls.NeedLoginView>().SingleOrDefault(v => v.IsVisible), "cover");
                ((IButtonController)Descendants(cover).OfType<Button>().Single()).SendClicked();
                var vm = (LoginVM)WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.LoginPageView>().FirstOrDefault(), "login popup").BindingContext;
                (vm.Id, vm.Pass) = (TradingServerStandIn.Accounts[0].Id, TradingServerStandIn.Accounts[0].Password);
                vm.LoginBtnVM.Command.Execute(null);
                var rows = ((ITemplatedItemsView<Cell>)Descendants(info).OfType<ListView>().Single()).TemplatedItems;
                // The same info page is watched throughout, so the notices must appear on it
                // without the page being opened again.
                WaitFor(() => !cover.IsVisible && rows.Count > 0 ? "" : null, "cover gone, the notices shown");
            });
        }

        /// <summary>The menu's 取引状況 → 報告書 hands the address GetSSOUrl gives (the account's report page on the server) to the browser.</summary>
        [Fact]
        public void TheMenusReportOpensTheAccountsReportPage() {
            // Opened collects the URIs the platform was asked to open, and it is read under a lock
            // below because another thread may add to it.
            var opened = AppCommonTests.FormsTestPlatform.Instance.Opened;
            FromTheStart(app => {
                PastTheWalkthrough();
                SignIn(app);
                var rows = ((System.Collections.IEnumerable)((ListView)OpenMenu(app).FindByName<View>("listView")).ItemsSource).Cast<ElnoRex.Views.HamburgerItemVM>();
                // 取引状況 holds its sub-rows in RowVMs, and the 報告書 row's NavCmd fetches the address
                // and opens it.
                rows.Single(r => r.Name == "取引状況").RowVMs.Value.Items.Single(r => r.Name == "報告書").NavCmd.Execute(null);
                // ELNOREX_BASE_URI must be set, or the Uri constructor throws; the report address
                // is matched on authority and path only, so query parameters do not matter.
                var server = new Uri(System.Environment.GetEnvironmentVariable("ELNOREX_BASE_URI"));
                WaitFor(() => { lock (opened) return opened.FirstOrDefault(u => u.Authority == server.Authority && u.AbsolutePath == "/SSO/Report"); }, "the report page's address");
            });
        }

        /// <summary>板注文 (a position's menu opens it signed in): the board's panel request sets it up with the buying power.</summary>
        [Fact]
        public void TheBoardOrderPanelOpensWithItsBuyingPower() {
            FromTheStart(app => {
                PastTheWalkthrough();
                SignIn(app);
                // The board view model is built without a view, and OnActivate starts its
                // requests.
                var board = new OrderFullBoardVM(MELSALIN.Model.BaseDef.Commodity.Genbutsu, new MELSALIN.Model.BaseDef.Ticket(MELSALIN.Model.BaseDef.SecT.Kabushiki, "9901", MELSALIN.Model.BaseDef.ExchangeCode.Tse), null);
                board.OnActivate();
                // Its first buying-power row must be the cash buy limit.
                var power = WaitFor(() => board.AvCapInfos.Items.FirstOrDefault(), "buying power");
                Assert.Equal("現物買付可能額", power.KeyValues["Name"]);
                board.OnDeactivate();
            });
        }

        /// <summary>板注文 with 確認画面を省略 on (the PIN saved): two taps on a row's 買数量 order at once, and the board is asked for again.</summary>
        [Fact]
        public void ABoardOrderWithTheConfirmOmittedAsksForTheBoardAgain() {
            FromTheStart(app => {
                PastTheWalkthrough();
                SignIn(app);
                var settings = MELSALIN.Services.resolve<Setting.ISettingMgr>();
                // 自動更新間隔 なし (the board asks only when told), 現物口座区分 and the PIN saved, as the settings page saves them
                var u = settings.UserSetting;
                // The update names the four fields it changes, and the record copies the current
                // settings except for those four: no PollingInterval, the account's trade
                // password, PSEver and Tokutei.
                settings.UpdUserSetting(new[] { "PollingInterval", "GenAccT", "TradePassOpt", "PassSaveMode" }, new Setting.UserSetting(null, u.QuickMenu,
                    Microsoft.FSharp.Core.FSharpOption<string>.Some(TradingServerStandIn.Accounts[0].TradePassword), PassSaveMode.PSEver, u.OmitConfirm, MELSALIN.Model.BaseDef.AccountType.Tokutei,
                    u.SinyouAccT, u.SeidoIppan, u.DelivTOpt, u.ClosePosT, u.SymbolListSyncOpt, u.ClosePosTFX, u.ClosePosTCFD, u.SlippageFX, u.SlippageCFD, u.DefMarginTradeT,
                    u.FstTLoginAfterVSChange, u.AFFirstSendNyukin, u.AFFirstSendYakujo));
                var board = new OrderFullBoardVM(MELSALIN.Model.BaseDef.Commodity.Genbutsu, new MELSALIN.Model.BaseDef.Ticket(MELSALIN.Model.BaseDef.SecT.Kabushiki, "9901", MELSALIN.Model.BaseDef.ExchangeCode.Tse), null);
                board.OnActivate();
                // The board is deactivated in finally, so its requests stop even if a wait fails.
                try {
                    // The buying power before the order is kept for comparison with the value
                    // after it.
                    var power = WaitFor(() => board.AvCapInfos.Items.FirstOrDefault(), "buying power").KeyValues["Value"];
                    board.OmitConfirmSub.Value = true;   // the board's 確認画面を省略
                    // The row picked is the last one whose Price.IsRPSasi is true.
                    var row = WaitFor(() => board.RowsVM.Collection.LastOrDefault(r => r.Price.IsRPSasi), "a priced row");
                    // The first tap marks the row's price and shows the order navigation, while
                    // the second, with the confirm step omitted, places the order.
                    row.BuyTapCmd.Execute(null);
                    WaitFor(() => board.OrderNaviVisibleSub.Value ? "" : null, "the row's price marked");
                    row.BuyTapCmd.Execute(null);
                    // A changed buying-power value shows that the board was requested again after
                    // the order.
                    WaitFor(() => board.AvCapInfos.Items.FirstOrDefault()?.KeyValues["Value"] != power ? "" : null, "the board asked for again, its buying power less the order's");
                } finally { board.OnDeactivate(); }
            });
        }

        /// <summary>The order panel's 今週中 (its day as the order takes it): this week's Friday, on a weekend the coming one.</summary>
        [Fact]
        public void TheOrderPanelsThisWeekIsThisWeeksLastTradingDay() {
            FromTheStart(app => {
                PastTheWalkthrough();
                SignIn(app);
                var panel = new OrderPanelVM(MELSALIN.Model.BaseDef.Commodity.Genbutsu, new MELSALIN.Model.BaseDef.Ticket(MELSALIN.Model.BaseDef.SecT.Kabushiki, "9901", MELSALIN.Model.BaseDef.ExchangeCode.Tse),
                    Microsoft.FSharp.Core.FSharpOption<MELSALIN.Model.BaseDef.Side>.Some(MELSALIN.Model.BaseDef.Side.Buy), MELSALIN.Model.BaseDef.CashMrgn.Genbutsu, null, null, null);
                panel.OnActivate();
                // _thisWeekEDay is private and read by reflection; it holds the day as a yyyyMMdd
                // integer and stays 0 until the panel has loaded its days.
                var week = typeof(OrderPanelVM).GetField("_thisWeekEDay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // (12 − day of week) mod 7 counts the days to Friday: Monday (1) gives 4, Friday
                // (5) gives 0, Saturday (6) gives 6 and Sunday (0) gives 5, so a weekend reaches
                // the coming Friday.
                var friday = DateTime.Today.AddDays((12 - (int)DateTime.Today.DayOfWeek) % 7);
                // WaitFor polls until the field is non-zero, and the boxed int then compares equal
                // to the expected yyyyMMdd number.
                Assert.Equal(int.Parse(friday.ToString("yyyyMMdd")), WaitFor(() => (int)week.GetValue(panel) != 0 ? week.GetValue(panel) : null, "the panel's expiry days"));
                panel.OnDeactivate();
            });
        }
    }
}
