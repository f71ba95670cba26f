/*
 * Checks PositionListView's column switching and its commodity buttons, and checks that disposing
 * the view clears its BindingContext. The first test sets up the Forms platform itself. It also
 * merges an AppResources holding SeparateLineColor into the application resources and removes it
 * in finally, so later tests in the Forms collection never see it. The other tests rely on
 * ViewTestScope and register the setting, foreign-setting and coach-mark services before the view
 * model and the view are built.
 */
using System.Linq;
using System.Reflection;
using ElnoRex.Tests.AppCommonTests;
using Xamarin.Forms;
using Xunit;

namespace ElnoRex.Tests.ViewsTests {
    [Collection("Forms")]
    public class PositionListViewTests {
        [Fact]
        public void HeaderTapFlipsColumnSetOfHeaderAndRows() {
            FormsTestPlatform.Init();
            // A LoginMgr built with null is registered as the ILoginMgr before the view is
            // constructed.
            MELSALIN.Services.regist<MELSALIN.Model.CommonServices.ILoginMgr>(new MELSALIN.Model.Login.LoginMgr(null));
            var res = new AppResources();
            res["SeparateLineColor"] = Color.Gray;
            Application.Current.Resources.MergedDictionaries.Add(res);
            try {
                var v = new ElnoRex.Views.PositionListView();
                var list = v.FindByName<AppCommon.Controls.CellSwitchListView>("_list_");
                var sw = v.FindByName<AppCommon.Views.SwitchView>("_switchViewHeader");
                // a row builds with both column sets; the first shows while the list's index is "0"
                var row = (Grid)((ViewCell)list.ItemTemplate.CreateContent()).View;
                Assert.NotNull(row);

                // HeaderTapped is private, so the test reaches it by reflection; a null sender and
                // EventArgs.Empty call it the way a tap would.
                var tap = typeof(ElnoRex.Views.PositionListView).GetMethod("HeaderTapped", BindingFlags.Instance | BindingFlags.NonPublic);
                tap.Invoke(v, new object[] { null, System.EventArgs.Empty });
                // One tap moves the list's CurrentCellIndex from "0" to "1" and the header
                // SwitchView to _header2; a second tap returns both, so the header and the rows
                // always flip together.
                Assert.Equal("1", list.CurrentCellIndex);
                Assert.Same(v.FindByName<Grid>("_header2"), sw.CurrentView);
                tap.Invoke(v, new object[] { null, System.EventArgs.Empty });
                Assert.Equal("0", list.CurrentCellIndex);
                Assert.Same(v.FindByName<Grid>("_header1"), sw.CurrentView);
            } finally {
                // This runs even if an assert fails, so the merged dictionary never leaks into
                // another test.
                Application.Current.Resources.MergedDictionaries.Remove(res);
            }
        }

        [Fact]
        public void TheCommodityButtonRowsMarginButtonPicksTheMarginPositions() {
            using var scope = new ViewTestScope();
            ViewTestScope.NoReplyServer();
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new ModelConstructorScreensTests.FirstStartSettings());
            MELSALIN.Services.regist<MELSALIN.Model.ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist<System.Threading.Tasks.Task<MELSALIN.Model.CoachMark.ICoachMarkMgr>>(System.Threading.Tasks.Task.FromResult<MELSALIN.Model.CoachMark.ICoachMarkMgr>(new MELSALIN.Model.CoachMark.CoachMarkMgr()));
            var vm = new MELSALIN.Model.PositionListViewModel();
            var v = new ElnoRex.Views.PositionListView { BindingContext = vm };
            // the button of the row the mode shows
            var margin = ViewTestScope.All(v).OfType<ElnoRex.Controls.TabButton>().Single(b => b.Text == "信用" && ((View)b.Parent).IsVisible);
            // The test runs the tap recognizer's command directly instead of simulating a touch,
            // with a null parameter.
            margin.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null);
            Assert.Equal(MELSALIN.Model.BaseDef.Commodity.Sinyou, vm.Commodity.Value);
        }

        /// <summary>Closing the screen (the app's DisposeView clears its BindingContext) does not throw.</summary>
        [Fact]
        public void ClosingThePositionsScreenClearsItsContextWithoutThrowing() {
            using var scope = new ViewTestScope();
            ViewTestScope.NoReplyServer();
            MELSALIN.Services.regist<MELSALIN.Model.Setting.ISettingMgr>(new ModelConstructorScreensTests.FirstStartSettings());
            MELSALIN.Services.regist<MELSALIN.Model.ForeignSetting.IForeignSettingMgr>(ViewTestScope.OverNoFiles<MELSALIN.Model.ForeignSetting.ForeignSettingMgr>());
            MELSALIN.Services.regist<System.Threading.Tasks.Task<MELSALIN.Model.CoachMark.ICoachMarkMgr>>(System.Threading.Tasks.Task.FromResult<MELSALIN.Model.CoachMark.ICoachMarkMgr>(new MELSALIN.Model.CoachMark.CoachMarkMgr()));
            var v = new ElnoRex.Views.PositionListView { BindingContext = new MELSALIN.Model.PositionListViewModel() };
            // This is the same call the app makes on closing a screen; the test passes if it
            // returns and BindingContext is then null.
            AppCommon.UIUtil.DisposeView(v);
            Assert.Null(v.BindingContext);
        }
    }
}
