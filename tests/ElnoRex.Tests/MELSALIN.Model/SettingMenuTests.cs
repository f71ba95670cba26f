/*
 * Drives one select-type setting through a row and a choice page that share one Subject<int>.
 * toSeleItem2 builds the row, whose label follows the subject. toSeleVM builds the page, whose
 * candidates' check marks follow it. Executing a candidate's command writes that candidate's value
 * into the subject, which updates both.
 */
using System;
using System.Linq;
using MELSALIN.Common;
using MELSALIN.Model;
using Microsoft.FSharp.Collections;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // A select row of the settings page shows the current choice; its choice page writes the
    // picked value to the setting and moves the check mark.
    public class SettingMenuTests {
        /// <summary>
        /// Candidates are (label, value) pairs in display order: index 2 is the pair for 10, and
        /// the value 7 used below matches none of them.
        /// </summary>
        static FSharpList<Tuple<string, int>> Cands() => ListModule.OfArray(new[] {
            Tuple.Create("なし", 0), Tuple.Create("5秒", 5), Tuple.Create("10秒", 10) });

        [Fact]
        public void PickingAChoiceSetsTheValueMovesTheCheckAndRelabelsTheRow() {
            var sub = new CommonUtil.Subject<int>(5);
            var row = SettingUtil.toSeleItem2<int>(null, "自動更新間隔", sub, Cands(), true);
            // The row's Type must be the SMSelect case; its valSSub holds the label for the
            // subject's current value, so 5 gives the second label.
            var sel = Assert.IsType<SettingUtil.MenuItemType.SMSelect>(row.Type);
            Assert.Equal("5秒", sel.valSSub.Value);

            var page = SettingUtil.toSeleVM("自動更新間隔", Cands(), sub);
            Assert.Equal(new[] { false, true, false }, page.Candidates.Select(c => c.CheckedSub.Value));

            page.Candidates[2].SeleCmd.Execute(null);
            Assert.Equal(10, sub.Value);
            Assert.Equal(new[] { false, false, true }, page.Candidates.Select(c => c.CheckedSub.Value));
            Assert.Equal("10秒", sel.valSSub.Value);
        }

        [Fact]
        public void AValueOutsideTheChoicesChecksNothingAndShowsNoLabel() {
            var sub = new CommonUtil.Subject<int>(7);
            var page = SettingUtil.toSeleVM("t", Cands(), sub);
            Assert.All(page.Candidates, c => Assert.False(c.CheckedSub.Value));
            // toSeleLabel looks a value up among the candidates and gives an empty label when none
            // has it.
            Assert.Equal("", SettingUtil.toSeleLabel(Cands(), 7));
        }
    }
}
