/*
 * Tests PositionDetailListCellVM on rows built from ID, LeavesQty and HoldQty. The closable amount
 * is LeavesQty less HoldQty, and the cell's starting input, its over-limit flag and its check
 * toggle all follow from it.
 */
using System;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using Xunit;

namespace ElnoRex.Tests.MELSALINModel {
    // One row of the position detail list: its quantity box holds what can be closed now, and a
    // tap checks it only when something can be closed.
    public class PositionDetailTests {
        static KVOwner Row(string leaves, string hold) {
            var kv = new KVOwner();
            kv.SetKV(new[] { Tuple.Create("ID", "P1"), Tuple.Create("LeavesQty", leaves), Tuple.Create("HoldQty", hold) });
            return kv;
        }

        /// <summary>
        /// The validation callback calls the action passed, so tests can count runs. The expense
        /// list and message callback are left empty.
        /// </summary>
        static PositionDetailListCellVM Cell(KVOwner kv, bool isOrder, FSharpOption<decimal> kept, Action validated)
            => new PositionDetailListCellVM(isOrder, kv, new Items.ObservableItems<ExpenesesItem>(), FSharpFunc<Unit, Unit>.FromConverter(_ => { validated(); return null; }), FSharpFunc<ViewMessage, Unit>.FromConverter(_ => null), kept);

        [Fact]
        public void TheBoxStartsAtTheClosableQuantityAndAKeptAmountAboveItIsOver() {
            // 300 left less 100 held puts 200 in the box, which is not over.
            var cell = Cell(Row("300", "100"), true, null, () => { });
            Assert.Equal(200m, cell.InputNum);
            Assert.False(cell.IsOverNum);

            // A kept amount of 250 exceeds the 200 closable, so the cell is flagged over.
            var kept = Cell(Row("300", "100"), true, FSharpOption<decimal>.Some(250m), () => { });
            Assert.True(kept.IsOverNum);
        }

        [Fact]
        public void ATapTogglesAndValidatesOnlyARowThatCanBeClosed() {
            var runs = 0;
            var open = Cell(Row("300", "100"), false, null, () => runs++);
            open.CheckCmd.Execute(null);
            Assert.True(open.IsOrder);
            Assert.Equal(1, runs);

            // All 300 are held, leaving nothing to close. The tap neither checks the row nor
            // validates, so runs stays 1.
            var held = Cell(Row("300", "300"), false, null, () => runs++);
            held.CheckCmd.Execute(null);
            Assert.False(held.IsOrder);
            Assert.Equal(1, runs);
        }
    }
}
