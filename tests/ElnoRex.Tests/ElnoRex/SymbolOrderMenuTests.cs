using System;
using System.Collections.Concurrent;
using System.Linq;
using AppCommon;
using AppCommon.Views;
using ElnoRex.StandIns;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using static ElnoRex.Tests.ViewsTests.AppStartTests;
using static ElnoRex.Tests.ViewsTests.SignedInMenuTests;

namespace ElnoRex.Tests.ViewsTests {
    /// <summary>From the start, signed in: a stock detail's 注文・登録 menu opens the 2WAY and chart order panels and the sell panel.</summary>
    [Collection("Forms")]
    public class SymbolOrderMenuTests {
        /// <summary>From the start, signed in, 見本電機's detail (as a row's tap pushes it) with its reply in, then its 注文・登録 menu.</summary>
        static void FromTheOrderMenu(Action<App, OrderTypeSelectViewModel> body) {
            FromTheStart(app => {
                var vMgr = PastTheWalkthrough();
                SignIn(app);
                var detail = (SymbolInfoContainerVM)navUtil.getSymbolDetailVM.Invoke(SecT.Kabushiki, "9901", ExchangeCode.Tse, "見本電機", FSharpOption<string>.Some("SymbolDetailView"));
                GlobalDef.postVMsg(vMgr.CurrentPageView.BindingContext, ViewMessage.NewVMShowAsNavPush(detail));
                WaitFor(() => Descendants(app.MainPage).OfType<Label>().FirstOrDefault(l => l.Text == "4,000,000"), "the detail's figures");   // 発行済株式数
                detail.ShowOrdTypeSeleCmd.Execute(null);
                try {
                    body(app, Shown<OrderTypeSelectViewModel>(app));
                } finally {
                    detail.OnDeactivate();   // the account's polls end (as when the detail closes), not to reach a later start
                }
            });
        }

        static T Shown<T>(App app) where T : class =>
            WaitFor(() => Descendants(app.MainPage).Select(e => e.BindingContext).OfType<T>().FirstOrDefault(), typeof(T).Name);

        /// <summary>The app's alerts and action sheets (their message or title), answered with OK and with the sheet's 閉じる.</summary>
        static ConcurrentQueue<string> Dialogs(App app) {
            var shown = new ConcurrentQueue<string>();
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(shown, Page.AlertSignalName, (p, a) => { shown.Enqueue(a.Message); a.SetResult(true); });
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.ActionSheetArguments>(shown, Page.ActionSheetSignalName, (p, a) => { shown.Enqueue(a.Title); a.SetResult(a.Cancel); });
            app.MainPage.IsPlatformEnabled = true;
            return shown;
        }

        static void Unsubscribe(ConcurrentQueue<string> shown) {
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(shown, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.ActionSheetArguments>(shown, Page.ActionSheetSignalName);
        }

        // 2WAY注文: the symbol's reply allows it, and its panel loads the account's buying power.
        [Fact]
        public void TheTwoWayEntryOpensItsPanelWithTheBuyingPower() {
            FromTheOrderMenu((app, menu) => {
                Assert.True(menu.Cash2WayBVM.EnableSub.Value);
                menu.Cash2WayBVM.Command.Execute(null);
                var panel = Shown<Order2WayVM>(app);
                Assert.Equal("現物買付可能額", WaitFor(() => panel.AvCapInfos.Items.FirstOrDefault(), "buying power").KeyValues["Name"]);
                panel.OnDeactivate();   // its polls end (as when it closes), not to reach a later start
            });
        }

        // チャート注文: the page holds the two-way panel, whose buy (confirmed with the trade PIN) is accepted.
        [Fact]
        public void AChartOrdersBuyIsAccepted() {
            var graphics = ChartView2.GraphicsF;
            // the device's drawing surface (the platform's; the page's chart draws on it)
            ChartView2.GraphicsF = () => System.Reflection.DispatchProxy.Create<global::MisaNo.UI.IGraphics, MenuAndSimpleDetailTests.NoDrawing>();
            try { FromTheOrderMenu((app, menu) => {
                // the main thread's context the app takes at its start (the device's main looper; here none): the chart's redraws go there
                ChartView2.Ctx = new System.Threading.SynchronizationContext();
                var settings = MELSALIN.Services.resolve<Setting.ISettingMgr>();
                var u = settings.UserSetting;   // 現物口座区分 chosen, as the settings page saves it
                settings.UpdUserSetting(new[] { "GenAccT" }, new Setting.UserSetting(u.PollingInterval, u.QuickMenu, u.TradePassOpt, u.PassSaveMode, u.OmitConfirm, AccountType.Tokutei,
                    u.SinyouAccT, u.SeidoIppan, u.DelivTOpt, u.ClosePosT, u.SymbolListSyncOpt, u.ClosePosTFX, u.ClosePosTCFD, u.SlippageFX, u.SlippageCFD, u.DefMarginTradeT,
                    u.FstTLoginAfterVSChange, u.AFFirstSendNyukin, u.AFFirstSendYakujo));
                var shown = Dialogs(app);
                menu.CashChartBVM.Command.Execute(null);
                var page = WaitFor(() => Descendants(app.MainPage).OfType<ElnoRex.Views.OrderPanels.ChartOrderPageView>().FirstOrDefault(), "chart order page");
                var vm = (ChartOrderVM)page.BindingContext;
                try {
                    var buy = WaitFor(() => Descendants(page).OfType<ElnoRex.Views.OrderPanels.Order2wayBtnView>().FirstOrDefault(b => ((Order2WayVM)b.BindingContext).BuyBtnEnableSub.Value), "the panel's buy");
                    ((Order2WayVM)buy.BindingContext).BuyCmd.Execute(null);
                    var confirm = Shown<OrderUtil.OrderConfirmVM>(app);
                    confirm.Pass = TradingServerStandIn.Accounts[0].TradePassword;
                    confirm.ExecuteCmd.Execute(null);
                    Assert.Equal("注文を受け付けました", WaitFor(() => shown.FirstOrDefault(), "the acceptance"));
                } finally {
                    Unsubscribe(shown);
                    // the panel's and chart's polls end (as when it closes), and the page's colour-change
                    // subscription is static: neither is to reach a later start
                    vm.OnDeactivate();
                    page.Dispose();
                }
            }); } finally { ChartView2.GraphicsF = graphics; }
        }

        // 注文・登録 on the チャート tab (the full chart's is the same ChartVM's): the chart's order action (OrderUtil.toOrdTypeSeleVM,
        // set with navUtil's hooks) opens the same menu, with the chart's two-way flag.
        [Fact]
        public void TheChartTabsOrderButtonOpensTheOrderMenu() {
            var graphics = ChartView2.GraphicsF;
            ChartView2.GraphicsF = () => System.Reflection.DispatchProxy.Create<global::MisaNo.UI.IGraphics, MenuAndSimpleDetailTests.NoDrawing>();
            try { FromTheStart(app => {
                var vMgr = PastTheWalkthrough();
                SignIn(app);
                ChartView2.Ctx = new System.Threading.SynchronizationContext();   // the main thread's context (as in AChartOrdersBuyIsAccepted)
                var detail = (SymbolInfoContainerVM)navUtil.getSymbolDetailVM.Invoke(SecT.Kabushiki, "9901", ExchangeCode.Tse, "見本電機", FSharpOption<string>.Some("ChartView"));
                GlobalDef.postVMsg(vMgr.CurrentPageView.BindingContext, ViewMessage.NewVMShowAsNavPush(detail));
                var chart = Shown<ChartVM>(app);
                try {
                    detail.ShowOrdTypeSeleCmd.Execute(null);
                    Assert.True(Shown<OrderTypeSelectViewModel>(app).Cash2WayBVM.EnableSub.Value);   // the chart's flag for a stock
                } finally {
                    chart.OnDeactivate();   // the chart's and the account's polls end (as when the detail closes), not to reach a later start
                    detail.OnDeactivate();
                }
            }); } finally { ChartView2.GraphicsF = graphics; }
        }

        // 売 of a stock the account does not hold: the app's alert, whose OK closes the panel.
        [Fact]
        public void ASellOfAStockNotHeldSaysSoAndCloses() {
            FromTheOrderMenu((app, menu) => {
                var shown = Dialogs(app);
                try {
                    menu.CashSellBVM.Command.Execute(null);
                    var panel = Shown<OrderPanelVM>(app);
                    Assert.Equal("この銘柄の残高はありません。", WaitFor(() => shown.FirstOrDefault(), "the alert"));
                    WaitFor(() => Descendants(app.MainPage).All(e => e.BindingContext != panel) ? "" : null, "the panel closed");
                } finally { Unsubscribe(shown); }
            });
        }

        // A panel the server refuses (a symbol it does not have): the server's message, whose OK closes the panel.
        [Fact]
        public void APanelTheServerRefusesSaysWhyAndCloses() {
            FromTheStart(app => {
                var vMgr = PastTheWalkthrough();
                SignIn(app);
                var shown = Dialogs(app);
                try {
                    var panel = new OrderPanelVM(Commodity.Genbutsu, new Ticket(SecT.Kabushiki, "9999", ExchangeCode.Tse), FSharpOption<Side>.Some(Side.Buy), CashMrgn.Genbutsu, null, null, null);
                    GlobalDef.postVMsg(vMgr.CurrentPageView.BindingContext, ViewMessage.NewVMShowAsPopup(panel));
                    Assert.Equal("銘柄がありません。", WaitFor(() => shown.FirstOrDefault(), "the alert"));
                    WaitFor(() => Descendants(app.MainPage).All(e => e.BindingContext != panel) ? "" : null, "the panel closed");
                } finally { Unsubscribe(shown); }
            });
        }
    }
}
