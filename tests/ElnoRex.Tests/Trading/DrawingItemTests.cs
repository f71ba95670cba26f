/*
 * Checks how a trend line answers the pointer: Pick asks the item for a handler at a screen point,
 * and that handler's HandleF turns a drop point into a new item. The transforms are identities
 * apart from the index-to-x conversion, so screen points equal data points and each assertion
 * reads straight off the line's ends.
 */
using Microsoft.FSharp.Core;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.Chart;
using Xunit;
using static Trading.Chart.BaseTypes;

namespace ElnoRex.Tests.TradingChart {
    public class DrawingItemTests {
        static FSharpFunc<double, double> Id() => FSharpFunc<double, double>.FromConverter(x => x);
        // Screen, inter and chart values are the same numbers; x is an index position.
        static readonly AbXYTransform Trans = new AbXYTransform(FSharpFunc<AbsoluteX, double>.FromConverter(Utils.indAbToInter), Id(), Id(), Id(), Id());
        static readonly AbXYRevTransform Rev = new AbXYRevTransform(FSharpFunc<double, AbsoluteX>.FromConverter(i => AbsoluteX.NewIndAbX(i, 0)), Id(), Id(), Id(), Id(), Id());
        static AbsolutePoint P(double x, double y) => new AbsolutePoint(AbsoluteX.NewIndAbX(x, 0), y);
        /// <summary>
        /// Returns None, which C# sees as null, when the point does not hit the item; the same
        /// false flag is passed in every test.
        /// </summary>
        static FSharpOption<DItemHandler> Pick(IDrawingItem item, double x, double y) => item.ToHandler(Trans, Rev, false, new PointF(x, y));

        [Fact]
        public void AGrabbedEndMovesAloneAndTheItemKeepsItsId() {
            IDrawingItem line = new DrawingItemLib.TrendLine(new global::MisaNo.Util.Util.Id(7), P(0, 0), P(100, 100), DashStyle.Solid, null, 1.0, false);
            Assert.Null(Pick(line, 50, 0));                       // far from the line: not picked
            FSharpOption<DItemHandler> h = Pick(line, 1, 1);      // at the start point
            Assert.NotNull(h);
            // Dropping the grabbed start at (30, 70) rebuilds the line from there to the unchanged
            // end (100, 100), so the old start (0, 0) no longer hits.
            IDrawingItem moved = h.Value.HandleF.Invoke(P(30, 70));
            Assert.Equal(line.Id, moved.Id);
            Assert.NotNull(Pick(moved, 30, 70));                  // the start is where it was dropped
            Assert.Null(Pick(moved, 0, 0));
            Assert.NotNull(Pick(moved, 100, 100));                // the end stayed
        }

        [Fact]
        public void AGrabbedLineMovesBothEndsByTheDrag() {
            IDrawingItem line = new DrawingItemLib.TrendLine(new global::MisaNo.Util.Util.Id(8), P(0, 0), P(100, 100), DashStyle.Solid, null, 1.0, false);
            FSharpOption<DItemHandler> h = Pick(line, 50, 50);    // on the body
            // Grabbing at (50, 50) and dropping at (50, 80) is a drag of +30 in y, so the ends
            // move from (0, 0) and (100, 100) to (0, 30) and (100, 130).
            IDrawingItem moved = h.Value.HandleF.Invoke(P(50, 80));
            Assert.NotNull(Pick(moved, 0, 30));
            Assert.NotNull(Pick(moved, 100, 130));
            Assert.Null(Pick(moved, 0, 0));
        }
    }
}
