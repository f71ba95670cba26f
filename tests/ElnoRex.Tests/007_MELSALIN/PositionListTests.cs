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
            GlobalDef.beginInvokeOnMainThreadF ??= a => a();
            MELSALIN.Services.regist<CommonServices.ILoginMgr>(new Login.LoginMgr(null));
            MELSALIN.Services.regist<ForeignSetting.IForeignSettingMgr>(ElnoRex.Tests.ViewsTests.ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist<Task<CoachMark.ICoachMarkMgr>>(Task.FromResult<CoachMark.ICoachMarkMgr>(new CoachMark.CoachMarkMgr()));
            return new PositionListViewModel();
        }

        [Fact]
        public void TheMarginButtonShowsTheMarginTotalsInsteadOfTheMarketValue() {
            var vm = NewList();
            Assert.True(vm.TotalMarketValVisible);
            Assert.False(vm.TotalMarginValVisSub.Value);

            // What the margin button sets.
            vm.Commodity.Value = Commodity.Sinyou;

            Assert.False(vm.TotalMarketValVisible);
            Assert.True(vm.TotalMarginValVisSub.Value);
            Assert.True(vm.ISVM.On);
            Assert.False(vm.SSVM.On);
        }
    }
}
