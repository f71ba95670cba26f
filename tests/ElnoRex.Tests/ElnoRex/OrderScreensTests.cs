/*
 * Builds the order screens' views under a ViewTestScope and binds them to view models or to
 * key-value rows made by ViewTestScope.Kv. The asserts check the Label texts and visibilities that
 * the bindings produce. Each test walks the visual tree with ViewTestScope.All and filters it by
 * type, so the checks rest on what is rendered rather than on view-model state. The simple-order
 * test drives its flow by writing the state subjects directly and re-reads the shown texts after
 * each write, so the order of those writes matters.
 */
using System.Linq;
using AppCommon.Views;
using ElnoRex.Views;
using ElnoRex.Views.OrderPanels;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class OrderScreensTests {
        [Fact]
        public void OrderDetailExecutionRowShowsDateAmountsAndUnits() {
            using var scope = new ViewTestScope();
            var v = new OrderDetailPageView("注文詳細") { BindingContext = new OrderDetailViewModel(1, "7203", "1", "A1", 1, 1) };
            var execs = ViewTestScope.All(v).OfType<AppCommon.Views.ItemsView>().Single();
            // CreateContent builds one execution row from the list's template; the row gets no
            // BindingContext from the list, so the test sets it by hand next.
            var row = (View)execs.ItemTemplate.CreateContent();
            // ExecutionDay and TotalPrice arrive as raw digits; the asserts below expect the row
            // to add slashes to the day and thousands separators to the amount.
            row.BindingContext = ViewTestScope.Kv(("ExecutionDay", "20261214"), ("TotalPrice", "250000"), ("OrderPriceUnit", "円"),
                ("Qty", "100"), ("ExecQtyUnit", "株"), ("Price", "2,500"), ("Commission", "99"), ("CommissionTax", "9"), ("ExecPriceUnit", "円"));
            var texts = ViewTestScope.All(row).OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("2026/12/14", texts);
            Assert.Contains("250,000", texts);
            Assert.Contains("100", texts);
            Assert.Contains("株", texts);
            Assert.Contains("2,500", texts);                       // the price as the server gives it
        }

        [Fact]
        public void OrderDetailShowsTheOrdersFieldsUnderCaptionsAndOnlyTheButtonsItAllows() {
            using var scope = new ViewTestScope();
            var vm = new OrderDetailViewModel(1, "9901", "1", "00000001", 1, 1);
            var v = new OrderDetailPageView("注文詳細") { BindingContext = vm };
            // A Price of 0 is expected to show as 成行 below, and UpdateDateTime as a date with
            // hours and minutes.
            vm.SetKVList(Newtonsoft.Json.Linq.JObject.Parse(@"{""Order"":{""StateText"":""約定"",""SideText"":""買"",""OrderQty"":100,""CumQty"":100,""QtyUnitName"":""株"",
                ""Price"":0,""ExpireDay"":""20261214"",""UpdateDateTime"":""20261214093000""}}"), new System.Tuple<string, string>[0], null,
                Microsoft.FSharp.Collections.MapModule.Empty<string, System.Windows.Input.ICommand>(), true);
            // The final assert expects one button hidden and one shown; ReplaceBtn is switched off
            // here, after SetKVList has set the buttons up.
            vm.ReplaceBtn.Enable = false;
            var texts = ViewTestScope.All(v).OfType<Label>().Select(l => l.Text).ToList();
            foreach (var shown in new[] { "状態", "約定", "注文数量", "100", "株", "注文単価", "成行", "2026/12/14", "2026/12/14 09:30", "約定日", "約定単価" })
                Assert.Contains(shown, texts);
            var buttons = ViewTestScope.All(v).OfType<ElnoRex.Views.OPTBtnView>().ToList();
            // The order matters here, because the tree walk returns the buttons in layout order.
            Assert.Equal(new[] { false, true }, buttons.Select(b => b.IsVisible));
        }

        [Fact]
        public void TwoWayOrderShowsBuyingPowerRowsOfItsViewModel() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<Setting.ISettingMgr>(new ViewTestScope.Settings());
            var vm = new Order2WayVM(Commodity.Genbutsu, new Ticket(SecT.Kabushiki, "7203", ExchangeCode.Tse), null);
            var v = new Order2WayPageView { BindingContext = vm };
            vm.AvCapInfos.Items = new[] { ViewTestScope.Kv(("Name", "現物買付可能額"), ("Value", "1,000,000"), ("Unit", "円")) };
            var asset = ViewTestScope.All(v).OfType<AssetView>().Single();
            var texts = ViewTestScope.All(asset).OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("現物買付可能額", texts);
            Assert.Contains("1,000,000", texts);
            Assert.Contains("円", texts);
        }

        [Fact]
        public void SimpleOrderShowsTheStepItsFlowWaitsIn() {
            using var scope = new ViewTestScope();
            MELSALIN.Services.regist<Setting.ISettingMgr>(new ViewTestScope.Settings());
            var vm = new ElnoRex.FS.SimpleOrderVM(ElnoRex.FS.SimpleOrdMode.SOMBuy, SecT.Kabushiki, "9901", ExchangeCode.Tse);
            var v = new SimpleOrderView { BindingContext = vm };
            // An element counts as shown only if it and every ancestor up to the page are visible,
            // because a visible Label inside a hidden step panel is not on screen; the recursion
            // stops at v.
            bool Shown(Element e) => e == v || ((VisualElement)e).IsVisible && Shown(e.Parent);
            string[] Shows() => ViewTestScope.All(v).Where(e => e is Button || e is Label).Where(Shown)
                .Select(e => e is Button b ? b.Text : ((Label)e).Text).ToArray();
            // Writing _stateSub switches which step panel is visible; each Shows() call walks the
            // tree again, so it sees the new state.
            vm._stateSub.Value = ElnoRex.FS.SimpleOrdState.WaitOrder;
            Assert.Contains("注文", Shows());
            Assert.DoesNotContain("確認", Shows());
            vm._ordConditionSub.Value = "※この注文は成行(100株)で発注します。";
            vm._stateSub.Value = ElnoRex.FS.SimpleOrdState.WaitConfirm;
            Assert.Contains("※この注文は成行(100株)で発注します。", Shows());
            // Contains on a string array compares whole elements, so the condition sentence that
            // merely includes 注文 does not satisfy this check.
            Assert.DoesNotContain("注文", Shows());
            vm._stateSub.Value = ElnoRex.FS.SimpleOrdState.WaitComplete;
            Assert.Contains("注文を受け付けました", Shows());
            Assert.Contains("注文一覧", Shows());
        }

        [Fact]
        public void BoardIsCoveredForAUserWithoutAnAccount() {
            using var scope = new ViewTestScope();
            var v = new BoardView();                                     // LoginMgr starts not signed in
            Assert.True(v.FindByName<View>("coverGrid").IsVisible);
        }
    }
}
