/*
 * Runs an account's jobs end to end over HTTP: orders, order detail, trade history, profit and
 * loss, positions and account settings. Each test gets its own instance, so each gets a freshly
 * started TradingServerStandIn, and Dispose stops it. The constructor registers what the model
 * code resolves: the login manager, a handler factory, the indicator manager and an
 * HttpRestRequester aimed at that server. It then signs in synchronously before the test body
 * runs. Tests place orders through OrderUtil, build a screen's view model, call OnActivate and
 * poll with Until, because the replies come back asynchronously.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using ElnoRex.StandIns;
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xunit;
using OU = MELSALIN.Model.OrderUtil;

namespace ElnoRex.Tests.MELSALINModel {
    // An account's jobs as the app's own order code and screens do them, against the trading
    // server's stand-in (signed in as the start signs in).
    [Collection("Forms")]
    public class AccountJobsTests : IDisposable {
        /// <summary>
        /// A field initializer runs before the constructor body, so BaseUri and SharedAspUri are
        /// ready when the requester is built.
        /// </summary>
        readonly TradingServerStandIn server = TradingServerStandIn.Start();

        /// <summary>
        /// HttpRestRequester gets its HTTP handlers from this registered factory, and each call
        /// returns a plain new HttpClientHandler.
        /// </summary>
        sealed class Handlers : Services.IHttpClientHandlerFactory {
            public HttpClientHandler GetHttpClientHandler() => new HttpClientHandler();
        }

        public AccountJobsTests() {
            FormsTestPlatform.Init();
            // ??= keeps any dispatcher set earlier; otherwise posted actions run inline on
            // whichever thread posts them, including the thread a reply arrives on.
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            MELSALIN.Model.Environment.userAgent = "test";
            // Every settings file read here returns an empty JSON object.
            MELSALIN.Model.Environment._readAsStringF = _ => "{}";
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            MELSALIN.Services.regist<Services.IHttpClientHandlerFactory>(new Handlers());
            MELSALIN.Services.regist<Services.INetIndiMgr>(new Services.NetIndiMgr());
            Services.IRestRequester req = new Services.HttpRestRequester(server.BaseUri, server.SharedAspUri);
            MELSALIN.Services.regist(req);
            // Signs in with no user and password (null is None for the FSharpOption argument). It
            // blocks for up to 10 s, and RunSynchronously throws if the time runs out, so no test
            // starts signed out.
            FSharpAsync.RunSynchronously(req.SetToken(null), 10000, null);
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// The first account's trade PIN; orders carrying it pass the server's PIN check.
        /// </summary>
        static readonly string Pin = TradingServerStandIn.Accounts[0].TradePassword;

        /// <summary>
        /// Polls at most 100 times, 50 ms apart, which is about 5 s. It returns quietly when time
        /// runs out, so the asserts that follow are what report a timeout.
        /// </summary>
        static void Until(Func<bool> f) { for (int i = 0; i < 100 && !f(); i++) Thread.Sleep(50); }

        /// <summary>
        /// Blocks for up to 10 s and fails the test unless the result is ERSuccess; it returns the
        /// result so callers can read its messages.
        /// </summary>
        static OU.ExecResult<OU.ORSuccessValue, OU.ORErrorValue> Run(FSharpAsync<OU.ExecResult<OU.ORSuccessValue, OU.ORErrorValue>> a) {
            var r = FSharpAsync.RunSynchronously(a, 10000, null);
            Assert.IsType<OU.ExecResult<OU.ORSuccessValue, OU.ORErrorValue>.ERSuccess>(r);
            return r;
        }

        /// <summary>
        /// A cash Zaraba order for 9901 on Tse in a Tokutei account with the PIN above; the
        /// quantity defaults to 200.
        /// </summary>
        static OU.Order Order(Side side, PriceT priceT, decimal price, decimal qty = 200m) =>
            new OU.Order(ExecM.Normal, Pin, false, "9901", ExchangeCode.Tse, SecT.Kabushiki, side, CashMrgn.Genbutsu, MarginTerm.None, OrderType.Zaraba,
                priceT, price, qty, null, null, null, null, TIForce.Tuujou, 20261231, null, AccountType.Tokutei, OrdRoute.OrdPanel);

        [Fact]
        public void ALimitOrderIsShownInItsDetailThenReplacedThenCancelled() {
            // A limit buy at 1200 on a fresh server, which the detail below reads as order
            // 00000001.
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Buy, PriceT.Sasine, 1200m), false));
            var detail = new OrderDetailViewModel(1, "9901", "1", "00000001", 1, 1);
            detail.OnActivate();
            // The Order_Price key only appears once the detail reply has been loaded.
            Until(() => detail.ResultObj.KeyValues.Map.ContainsKey("Order_Price"));
            Assert.Equal("見本電機", detail.ResultObj.KeyValues["Order_SymbolName"]);
            Assert.True(detail.CancelBtn.Enable);

            // The price is replaced with 1210 and the order is then cancelled; activating the
            // detail again reloads it, and a disabled cancel button shows the cancelled state has
            // arrived.
            Run(OU.doRep(Commodity.Genbutsu, "00000001", new OU.Replace("00000001", Pin, SecT.Kabushiki, ExecM.Normal, null, FSharpOption<decimal>.Some(1210m), null, null, OrdRoute.OrdList, null)));
            Run(OU.doCancel(Commodity.Genbutsu, "00000001", new OU.Cancel("00000001", Pin, SecT.Kabushiki, ExecM.Normal, OrdRoute.OrdList)));
            detail.OnActivate();
            Until(() => !detail.CancelBtn.Enable);
            Assert.Equal("1210", detail.ResultObj.KeyValues["Order_Price"]);
            Assert.False(detail.ReplaceBtn.Enable);
        }

        [Fact]
        public void AnOrderWithAWrongTradePinOrOffTheTradingUnitIsRefusedWithTheServersMessageAndNotKept() {
            // A PIN of "0000" does not match the account's, so the order is refused.
            var wrongPin = new OU.Order(ExecM.Normal, "0000", false, "9901", ExchangeCode.Tse, SecT.Kabushiki, Side.Buy, CashMrgn.Genbutsu, MarginTerm.None, OrderType.Zaraba,
                PriceT.Sasine, 1200m, 100m, null, null, null, null, TIForce.Tuujou, 20261231, null, AccountType.Tokutei, OrdRoute.OrdPanel);
            var refused = FSharpAsync.RunSynchronously(OU.doOrder(Commodity.Genbutsu, wrongPin, false), 10000, null);
            Assert.Equal("取引暗証番号が正しくありません。", Assert.IsType<OU.ExecResult<OU.ORSuccessValue, OU.ORErrorValue>.ERError>(refused).Item.Message);
            // 150 shares is not a whole number of trading units (100 shares each, as the order
            // list test counts), so the server refuses it with a message naming 売買単位.
            var offUnit = FSharpAsync.RunSynchronously(OU.doOrder(Commodity.Genbutsu, Order(Side.Buy, PriceT.Sasine, 1200m, 150m), false), 10000, null);
            Assert.Contains("売買単位", Assert.IsType<OU.ExecResult<OU.ORSuccessValue, OU.ORErrorValue>.ERError>(offUnit).Item.Message);
            // the first order kept gets the first number
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Buy, PriceT.Sasine, 1200m), false));
            // Number 00000001 holds the 200-share order, which shows neither refused order was
            // given a number.
            var detail = new OrderDetailViewModel(1, "9901", "1", "00000001", 1, 1);
            detail.OnActivate();
            Until(() => detail.ResultObj.KeyValues.Map.ContainsKey("Order_OrderQty"));
            Assert.Equal("200", detail.ResultObj.KeyValues["Order_OrderQty"]);
        }

        [Fact]
        public void TheConfirmRowsReadWithTheirUnitsTheExpiryAsADayAndACommission() {
            // ExecM.Check with an empty PIN asks only for the confirmation rows. With 100 shares
            // at 1200, the execution value is 120,000, and adding the 120 commission gives a
            // delivery value of 120,120.
            var check = Run(OU.doOrder(Commodity.Genbutsu, new OU.Order(ExecM.Check, "", false, "9901", ExchangeCode.Tse, SecT.Kabushiki, Side.Buy, CashMrgn.Genbutsu,
                MarginTerm.None, OrderType.Zaraba, PriceT.Sasine, 1200m, 100m, null, null, null, null, TIForce.Tuujou, 20261231, null, AccountType.Tokutei, OrdRoute.OrdPanel), false));
            // ToDictionary throws on a repeated key, so each row key must come back once.
            var rows = ((OU.ExecResult<OU.ORSuccessValue, OU.ORErrorValue>.ERSuccess)check).Item.OResMsgs.Msgs.ToDictionary(r => r.Item1, r => r.Item2.Value);
            Assert.Equal("120,000円", rows["ExecutionValue"]);
            Assert.Equal("120円", rows["Commission"]);
            Assert.Equal("120,120円", rows["DeliveryValue"]);
            // The yyyymmdd expiry integer comes back as a day written with slashes.
            Assert.Equal("2026/12/31", rows["ExpireDay"]);
        }

        [Fact]
        public void AMarketBuyThenItsSaleAreInTheTradeHistoryAndTheSaleInTheProfitAndLoss() {
            // A market buy of 200 shares and then a market sale of them; a Nariyuki order carries
            // price 0.
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Buy, PriceT.Nariyuki, 0m), false));
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Sell, PriceT.Nariyuki, 0m), false));
            var history = new TradeHistoryVM();
            // _refineVM is private, so it is read by reflection to set the day range as the refine
            // panel would.
            var refine = (TradeHistoryRefineVM)typeof(TradeHistoryVM).GetField("_refineVM", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(history);
            history.OnActivate();
            // the range of delivery days up to the trades' (two days on)
            refine.DayTo = DateTime.Today.AddDays(2);
            // Reruns the history query with the new range.
            refine.OnRefineExecEvt();
            Until(() => history.ResultList.Count == 2);
            Assert.Equal(new[] { "買", "売" }, history.ResultList.Select(r => r.KeyValues["SideText"]));
            // A null span option (None) means no span is picked.
            var pl = new AccountPLDetailVM(null);
            pl.OnActivate();
            Until(() => pl.ResultList.Count == 1);
            Assert.Equal("見本電機", pl.ResultList[0].KeyValues["SymbolName"]);
            // The total is the 200 shares sold.
            Assert.Equal("200", pl.TotalQty.Value);
            Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), pl.ResultList[0].KeyValues["DelivDayText"]);
            // the span picked: last month's has no sale of today
            var lastMonth = new AccountPLDetailVM(FSharpOption<SpanType>.Some(SpanType.LastMonth));
            lastMonth.OnActivate();
            // NothingVisibleSub turns true once an empty reply has been handled, so the wait ends
            // before the assert.
            Until(() => lastMonth.NothingVisibleSub.Value);
            Assert.Empty(lastMonth.ResultList);
            // かんたん 損益明細: the month its year and month pickers chose (this month at the start)
            var simple = new ElnoRex.FS.SimpleAccountPLDetailVM();
            simple.OnActivate();
            Until(() => simple.ResultList.Count == 1);
            Assert.Single(simple.ResultList);
            // Writes a value into one of the view model's private picker subjects, as a picker
            // choice would.
            void Pick(string sub, int v) => ((MELSALIN.Common.CommonUtil.Subject<Tuple<string, int>>)typeof(AccountPLDetailVM)
                .GetField(sub, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(simple)).Value = Tuple.Create("", v);
            var prev = DateTime.Today.AddMonths(-1);
            // The year is only moved when last month is in another year: in January the previous
            // month is December of the year before.
            if (prev.Year != DateTime.Today.Year) Pick("_yearPickSub", prev.Year);
            Pick("_monthPickSub", prev.Month);
            Until(() => simple.NothingVisibleSub.Value);
            Assert.Empty(simple.ResultList);
        }

        [Fact]
        public void TheTradeHistorysDayRangeListsOnlyTheTradesInIt() {
            // Only one market buy here, so the wide range lists a single trade.
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Buy, PriceT.Nariyuki, 0m), false));
            var history = new TradeHistoryVM();
            // the refine panel's view model, as the screen's 絞り込み shows it
            var refine = (TradeHistoryRefineVM)typeof(TradeHistoryVM).GetField("_refineVM", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(history);
            history.OnActivate();
            refine.DayTo = DateTime.Today.AddDays(2);   // the trade's delivery day, two days on
            refine.OnRefineExecEvt();
            Until(() => history.ResultList.Count == 1);
            Assert.Single(history.ResultList);
            // A range ending tomorrow stops before the delivery day two days on, so the reply has
            // no rows.
            refine.DayTo = DateTime.Today.AddDays(1);
            refine.OnRefineExecEvt();
            Until(() => history.NothingVisSub.Value);
            Assert.True(history.NothingVisSub.Value);   // the reply's rows: none
        }

        [Fact]
        public void AMarginBuysPositionDetailListsItWithItsInterestAndItsRepaymentCanBeOrdered() {
            // A new margin buy (Sinki, SeidoShinyou) of 300 shares at market.
            Run(OU.doOrder(Commodity.Sinyou, new OU.Order(ExecM.Normal, Pin, false, "9901", ExchangeCode.Tse, SecT.Kabushiki, Side.Buy, CashMrgn.Sinki, MarginTerm.SeidoShinyou,
                OrderType.Zaraba, PriceT.Nariyuki, 0m, 300m, null, null, null, null, TIForce.Tuujou, 20261231, null, AccountType.Tokutei, OrdRoute.OrdPanel), false));
            var row = new KVOwner();
            // The position row a positions list would hand over, built by hand with the keys the
            // detail reads.
            row.SetKV(new[] { ("Commodity", "2"), ("Symbol", "9901"), ("Exchange", "1"), ("SecurityType", "1"), ("SymbolName", "見本電機"), ("Side", "2"),
                ("AccountType", "4"), ("MarginTradeType", "1") }.Select(p => Tuple.Create(p.Item1, p.Item2)));
            var detail = new PositionDetailListViewModel(row);
            detail.OnActivate();
            // CanHensai turns true once the detail reply has been loaded, so it doubles as the
            // wait.
            Until(() => detail.CanHensai);
            var cell = Assert.Single(detail.DetailList);
            Assert.Equal("300", cell.KVOwner.KeyValues["LeavesQty"]);
            // The position's single expense row is the buyer's interest.
            Assert.Equal("買方金利", Assert.Single(cell.ExpensesDetailList.Items).Name);
            // the position chosen for a specified repayment can be ordered
            var repay = new PositionRepaymentSpecifiedViewModel(row, new[] { "00000001" });
            repay.OnActivate();
            Until(() => repay.CanHensai);
            Assert.True(repay.CanHensai);
            Assert.Single(repay.DetailList);
        }

        [Fact]
        public void TheSimpleOrderListShowsTheAccountsOrdersTwoToARow() {
            // An executed market buy and an open limit sell at 1300.
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Buy, PriceT.Nariyuki, 0m), false));
            Run(OU.doOrder(Commodity.Genbutsu, Order(Side.Sell, PriceT.Sasine, 1300m), false));
            // Settings and the foreign-market setting are registered before the list view model is
            // built.
            MELSALIN.Services.regist<Setting.ISettingMgr>(new ElnoRex.Tests.ElnoRexFS.PassSaveSettings());
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ElnoRex.Tests.ViewsTests.ViewTestScope.OverNoFiles<ForeignSetting.ForeignSettingMgr>());
            var list = new ElnoRex.FS.SimpleOrderListViewModel();
            list.OnActivate();
            // The two orders pair into one row, a left cell and a right cell.
            Until(() => list.PairList.Count == 1);
            var row = Assert.Single(list.PairList);
            Assert.True(row.CellRVisibleSub.Value);
            // the quantity in trading units: 200 shares of a 100-share unit
            Assert.Equal("2", row.CellL.KV["OrderUnitQty"]);
            // The right cell is the open sell, which can still be cancelled.
            Assert.Equal("True", row.CellR.KV["CanCancelOrder"]);

            // the filter's 約定 only: the executed buy is left
            list._filterVM.ExecutionChkBtn.Command.Execute(null);
            // Applies the filter, as its execute action would.
            list._filterVM.OnOrderRefineExecuteResultEvt();
            Until(() => !list.PairList[0].CellRVisibleSub.Value);
            Assert.False(list.PairList[0].CellRVisibleSub.Value);
            // Only the executed buy is left, in the left cell.
            Assert.Equal("約定", list.PairList[0].CellL.KV["StateText"]);
        }

        [Fact]
        public void TheCommissionScreenShowsTheAccountsCourses() {
            var commission = new AccountCommissionVM();
            commission.OnActivate();
            // Items stays empty until the reply arrives.
            Until(() => commission.CommissionCourseItems.Items.Length > 0);
            Assert.Equal(new[] { "標準コース", "電話標準コース" }, commission.CommissionCourseItems.Items.Select(r => r.KeyValues["CourseName"]));
        }

        [Fact]
        public void TheCommissionCourseChangeCaptionsItsGroupsInJapanese() {
            var setting = new AccountCommissionSettingVM();
            setting.OnActivate();
            // Two groups, each given a Japanese title.
            Until(() => setting.Items.Items.Length == 2);
            Assert.Equal(new[] { "インターネット取引", "電話取引" }, setting.Items.Items.Select(r => r.Title));
        }

        [Fact]
        public void ADividendReceiveTypeChosenIsSavedAndReadBack() {
            var div = new DividedReceiveSettingVM();
            div.OnActivate();
            // CurrentValue stays empty until the current setting is read.
            Until(() => div.CurrentValue.Value != "");
            Assert.Equal("株式数比例配分方式", div.CurrentValue.Value);
            // The second candidate is picked and then sent.
            div.SeleVM.Candidates[1].SeleCmd.Execute(null);
            div.SetDibidedReceiveCmd.Execute(null);
            DividedReceiveSettingVM again = null;
            // The save is not awaited, so a new view model is activated on each poll; the 100 ms
            // sleep gives its reply time to land.
            Until(() => { again = new DividedReceiveSettingVM(); again.OnActivate(); Thread.Sleep(100); return again.CurrentValue.Value == "登録配当金受領口座方式"; });
            Assert.True(again.SeleVM.Candidates[1].CheckedSub.Value);
        }

        [Fact]
        public void MailNoticesSwitchedOffAreSavedAndReadBack() {
            var mail = new MailSettingVM(null);
            mail.OnActivate();
            // Waits until both lists are loaded with their second notices switched on.
            Until(() => mail.GItems.Items[1].EnableSub.Value && mail.OItems.Items[1].EnableSub.Value);
            // One general notice is switched off and the first other notice is switched on before
            // sending.
            mail.GItems.Items[1].EnableSub.Value = false;
            mail.OItems.Items[0].EnableSub.Value = true;
            mail.SendCmd.Execute(null);
            // the sends are not awaited: the screen is opened again until it reads them back
            MailSettingVM again = null;
            Until(() => { again = new MailSettingVM(null); again.OnActivate(); Thread.Sleep(100); return again.OItems.Items[0].EnableSub.Value && again.GItems.Items[0].EnableSub.Value && !again.GItems.Items[1].EnableSub.Value; });
            // The general notices read back as first on, second off.
            Assert.Equal(new[] { true, false }, again.GItems.Items.Select(i => i.EnableSub.Value));
            Assert.True(again.OItems.Items[1].EnableSub.Value);
        }

        [Fact]
        public void ATradePasswordIsSetOnlyOnceItsConfirmationMatches() {
            // The view model completes this source once the password is set.
            var done = new System.Threading.Tasks.TaskCompletionSource<int>();
            var set = new SetPasswordTradeVM(done);
            set.NewPassSub.Value = "1234";
            set.NewChkPassSub.Value = "1243";
            set.SetPasswordCmd.Execute(null);
            // With a confirmation that does not match, nothing completes within 300 ms.
            Assert.False(done.Task.Wait(300));
            set.NewChkPassSub.Value = "1234";
            // Once the confirmation matches, the set must complete within 5 s.
            set.SetPasswordCmd.Execute(null);
            Assert.True(done.Task.Wait(5000));
        }

        [Fact]
        public void TheImportantNoticesPopupClosedBeforeItsReplyTakesAReplyWithNothingUnread() {
            // The notice list manager is registered before the notice view models are built.
            MELSALIN.Services.regist(new InfoList.InfoListMgr());
            var notices = new InformationViewModel();
            // Marks notices 01, 02 and 03 as read.
            foreach (var id in new[] { "01", "02", "03" }) notices.UpdRead(id, null);
            // the reads are not awaited: a popup opened now finds nothing unread and closes itself
            Until(() => { var done = new System.Threading.Tasks.TaskCompletionSource<int>(); var p = new ForceNotifyVM(done); p.OnActivate(); return done.Task.Wait(200); });
            var closed = new System.Threading.Tasks.TaskCompletionSource<int>();
            var popup = new ForceNotifyVM(closed);
            // The loading state is set up before activation, so the final wait watches this
            // activation's request.
            popup.LoadingVM.Init();
            popup.OnActivate();
            popup.CloseCmd.Execute(null);   // closed before the reply comes
            Assert.True(closed.Task.Wait(5000));
            Until(() => !popup.LoadingVM.IsLoading);
            // Loading ended even though the popup had already closed.
            Assert.False(popup.LoadingVM.IsLoading);   // the reply was taken to its end
        }

        [Fact]
        public void AnOddLotIsListedAndItsBuyBackAskedWithTheTradePassword() {
            var list = new SLTOUListVM();
            list.OnActivate();
            // The fresh server lists one odd lot of 30 shares.
            Until(() => list.ResultList.Count == 1);
            Assert.Equal("30", list.ResultList[0].KeyValues["OddQty"]);
            // Settings are registered before the confirm view model is built.
            MELSALIN.Services.regist<Setting.ISettingMgr>(new ElnoRex.Tests.ElnoRexFS.PassSaveSettings());
            var confirm = new SLTOUConfirmVM(list.ResultList[0]);
            confirm.ExecuteCmd.Execute(null);   // no trade password: nothing is sent
            // With the trade PIN, the buy-back request is sent.
            confirm.Pass = Pin;
            confirm.ExecuteCmd.Execute(null);
            // The request is not awaited, so the list is reloaded on each poll until the row's
            // KaitoriFlag reads False.
            Until(() => { list.OnActivate(); Thread.Sleep(100); return list.ResultList[0].KeyValues["KaitoriFlag"] == "False"; });
            Assert.Equal("受付済", list.ResultList[0].KeyValues["StateText"]);
        }
    }
}
