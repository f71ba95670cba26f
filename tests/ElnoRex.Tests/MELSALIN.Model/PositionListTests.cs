/*
 * Tests PositionListViewModel and PositionMenuViewModel on the test Forms platform. NewList puts
 * login, foreign-setting and coach-mark services in the global registry before building the list.
 * The "Forms" collection keeps these tests from running in parallel with others that use the same
 * registry. Private pricing is reached by reflection.
 */
using System.Threading.Tasks;
using ElnoRex.Tests.AppCommonTests;
using MELSALIN.Model;
using MELSALIN.Model.BaseDef;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // The position list screen: picking a commodity button switches which totals it shows.
    [Collection("Forms")]
    public class PositionListTests {
        static PositionListViewModel NewList() {
            FormsTestPlatform.Init();
            // ??= keeps any dispatcher already set; otherwise main-thread work runs inline, so
            // updates land before the asserts.
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ElnoRex.Tests.ViewsTests.ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            // The coach-mark manager is registered as an already completed Task.
            MELSALIN.Services.regist<Task<CoachMark.ICoachMarkMgr>>(Task.FromResult<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMarkMgr()));
            return new PositionListViewModel();
        }

        [Fact]
        public void TheMarginButtonShowsTheMarginTotalsInsteadOfTheMarketValue() {
            var vm = NewList();
            // By default the market value shows and the margin totals are hidden.
            Assert.True(vm.TotalMarketValVisible);
            Assert.False(vm.TotalMarginValVisSub.Value);

            // What the margin button sets.
            vm.Commodity.Value = Commodity.Sinyou;

            Assert.False(vm.TotalMarketValVisible);
            Assert.True(vm.TotalMarginValVisSub.Value);
            // ISVM and SSVM are also checked for their On state after the switch.
            Assert.True(vm.ISVM.On);
            Assert.False(vm.SSVM.On);
        }

        [Fact]
        public void AnFXBuyPositionIsValuedAtTheBidAndASellAtTheAsk() {
            var vm = NewList();
            // getCalcPrice is a private instance method, so it is found by reflection, and its
            // result is cast to string.
            var getCalcPrice = typeof(PositionListViewModel).GetMethod("getCalcPrice", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var quote = new[] { System.Tuple.Create("SystemDay", "20261115"), System.Tuple.Create("ReferenceSystemDay", "20261115"),
                System.Tuple.Create("Bid", "150.10"), System.Tuple.Create("Ask", "150.13") };
            // A position map with commodity code "5" and the given side code, priced against a
            // quote with Bid 150.10 and Ask 150.13.
            string Price(string side) => (string)getCalcPrice.Invoke(vm, new object[] {
                Microsoft.FSharp.Collections.MapModule.OfSeq(new[] { System.Tuple.Create("Commodity", "5"), System.Tuple.Create("Side", side) }), quote });
            // Side "2" yields the bid and "1" the ask, matching the name's buy-at-bid and
            // sell-at-ask pairing.
            Assert.Equal("150.10", Price("2"));
            Assert.Equal("150.13", Price("1"));
        }

        [Fact]
        public void ARowsMenuShowsTheFXCFDRowsForAnFXPositionAndTheDerivativeRowsForAnOption() {
            FormsTestPlatform.Init();
            PositionMenuViewModel Menu(string commodity) {
                var kv = new KVOwner();
                kv.SetKV(new[] { System.Tuple.Create("Commodity", commodity), System.Tuple.Create("Symbol", "USDJPY"), System.Tuple.Create("Exchange", "1"),
                    System.Tuple.Create("SecurityType", "1"), System.Tuple.Create("SymbolName", "米ドル/円"), System.Tuple.Create("Side", "1") });
                return new PositionMenuViewModel(kv, null);
            }
            // Commodity "5" shows the FX/CFD rows, and "4" shows the derivative rows instead.
            var fx = Menu("5");
            Assert.True(fx.FXCFDVisible);
            Assert.False(fx.DerivVisible);
            var option = Menu("4");
            Assert.False(option.FXCFDVisible);
            Assert.True(option.DerivVisible);
        }
    }
}
