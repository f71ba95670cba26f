/*
 * Tests KantanConditionSearchVM. Its buttons turn the pressed choices into parts of the server's
 * where clause, joined with "and". Its execute command writes the chosen labels into the three
 * subjects it was given. A new form built on the same subjects reopens on the stored choice.
 */
using MELSALIN.Common;
using MELSALIN.Model;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // The simple search's condition form turns the pressed choices into the server's where
    // clause and hands their labels to the result screen.
    public class ConditionSearchTests {
        /// <summary>
        /// The three subjects are the state a form shares with the result screen and with later
        /// forms. The leading true is passed as it stands.
        /// </summary>
        static KantanConditionSearchVM Form(CommonUtil.Subject<string> t, CommonUtil.Subject<string> c, CommonUtil.Subject<string> s)
            => new KantanConditionSearchVM(true, t, c, s);

        [Fact]
        public void PressedChoicesMakeTheWhereClauseAndSearchingStoresTheirLabels() {
            var t = new CommonUtil.Subject<string>("");
            var c = new CommonUtil.Subject<string>("");
            var s = new CommonUtil.Subject<string>("");
            var vm = Form(t, c, s);
            Assert.Equal("", vm.GetWhere);

            // Tradable-value button 2 is the 50000 to 100000 band, and holding button 1 adds
            // HasYuutai=true. Pressing one tradable-value button leaves the others off.
            vm.TradValBVMs.Items[2].Command.Execute(null);
            vm.StockHoldBVMs.Items[1].Command.Execute(null);
            Assert.Equal("(EzTradableValue >= 50000 and EzTradableValue < 100000) and HasYuutai=true", vm.GetWhere);
            Assert.True(vm.TradValBVMs.Items[2].OnSub.Value);
            Assert.False(vm.TradValBVMs.Items[0].OnSub.Value);

            // Executing sets SwitchSub and stores the first and third labels of GetCondStr in t
            // and s.
            vm.ExecCmd.Execute(null);
            Assert.True(vm.SwitchSub.Value);
            Assert.Equal(vm.GetCondStr.Item1, t.Value);
            Assert.Equal(vm.GetCondStr.Item3, s.Value);
        }

        [Fact]
        public void AnOpenBoundGivesOneSidedRangesAndTheFormReopensOnTheStoredChoice() {
            var t = new CommonUtil.Subject<string>("");
            var c = new CommonUtil.Subject<string>("");
            var s = new CommonUtil.Subject<string>("");
            var vm = Form(t, c, s);
            vm.TradValBVMs.Items[1].Command.Execute(null);
            vm.ChangeRatioBVMs.Items[2].Command.Execute(null);
            // Button 1 has only an upper bound, giving "< 50000", and change-ratio button 2 adds
            // SuddenRiseFlag=true.
            Assert.Equal("(EzTradableValue < 50000) and SuddenRiseFlag=true", vm.GetWhere);
            vm.ExecCmd.Execute(null);

            var again = Form(t, c, s);
            Assert.Equal(vm.GetWhere, again.GetWhere);
        }
    }
}
