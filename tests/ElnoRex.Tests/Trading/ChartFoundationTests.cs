/*
 * Tests chart building blocks on their own. Utils.updateMinMax fills an area's shared MinMax cell
 * from its renderers under an axis policy. Forward and reverse XY transforms take a screen point
 * to a chart point and back, and Series<double> is indexed newest first. Area builds the smallest
 * AreaInfo holding one renderer group in one axis set, so the min/max result depends only on the
 * renderers and the policy.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using MisaNo.UI.Primitive;
using Trading.Chart;
using Xunit;
using static Trading.Chart.BaseTypes;

namespace ElnoRex.Tests.TradingChart {
    public class ChartFoundationTests {
        /// <summary>
        /// Wraps a C# lambda as an F# function value, the form the transform constructors take.
        /// </summary>
        static FSharpFunc<double, double> F(Func<double, double> f) => FSharpFunc<double, double>.FromConverter(x => f(x));

        // A renderer whose data spans a fixed range, whatever x range it is asked about.
        class FixedRangeRenderer : INodeRenderer {
            readonly double min, max;
            public FixedRangeRenderer(double min, double max) { this.min = min; this.max = max; }
            /// <summary>
            /// fromTo is ignored, so the area's range comes only from these two fixed numbers.
            /// </summary>
            public Tuple<double, double> CalcMinMax(Tuple<double, double> fromTo) => new Tuple<double, double>(min, max);
            public FSharpFunc<global::MisaNo.UI.IGraphics, Unit> ToRender(XYTransform t, FSharpFunc<Unit, Tuple<double, double>> f) => null;
        }

        /// <summary>
        /// Puts the given renderers in one group with the normal y transform and an always-true
        /// predicate, inside one axis set that writes into cell under policy; the area itself is
        /// 100 by 50 at the origin.
        /// </summary>
        static AreaInfo Area(FSharpRef<MinMax> cell, AxisPolicy policy, params INodeRenderer[] renderers) {
            var group = new Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>(
                ListModule.OfArray(renderers), Utils.normalYTrans, FSharpFunc<Unit, bool>.FromConverter(_ => true));
            var set = new Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>(
                FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>.Cons(group, FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>.Empty),
                cell, policy);
            return new AreaInfo(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<global::MisaNo.UI.IGraphics, Unit>>>.Empty,
                ListModule.OfArray(new[] { set }), new RectangleF(0, 0, 100, 50),
                new FSharpRef<Tuple<double, double>>(new Tuple<double, double>(0, 0)), AreaProperty.SideAProp, new global::MisaNo.Util.Util.Id(1));
        }

        [Fact]
        public void AreaMinMaxSpansAllRenderersAndAManualBoundWins() {
            var cell = new FSharpRef<MinMax>(new MinMax(0, 0));
            Utils.updateMinMax(0, 10, Area(cell, new AxisPolicy(AxisValType.AVTAuto, AxisValType.AVTAuto, null),
                new FixedRangeRenderer(5, 8), new FixedRangeRenderer(2, 6)));
            // The renderers span 5..8 and 2..6, so the area spans 2..8; MinMax takes the max
            // first, giving MinMax(8, 2).
            Assert.Equal(new MinMax(8, 2), cell.contents);

            var manual = new FSharpRef<MinMax>(new MinMax(0, 0));
            Utils.updateMinMax(0, 10, Area(manual, new AxisPolicy(AxisValType.AVTAuto, AxisValType.NewAVTManual(100), null),
                new FixedRangeRenderer(5, 8)));
            // With AVTManual(100) as the second policy value the max becomes 100, while the min of
            // 5 still comes from the renderer.
            Assert.Equal(new MinMax(100, 5), manual.contents);
        }

        [Fact]
        public void AScreenPointGoesToAChartPointAndBack() {
            // x: screen = inter * 10 + 3; y: screen = 200 - inter * 2, value = inter * 100.
            var rev = new AbXYRevTransform(
                FSharpFunc<double, AbsoluteX>.FromConverter(i => AbsoluteX.NewIndAbX(i, 0)),
                F(x => (x - 3) / 10), F(w => w / 10), F(y => (200 - y) / 2), F(i => i * 100), F(h => -h / 2));
            var fwd = new AbXYTransform(
                FSharpFunc<AbsoluteX, double>.FromConverter(Utils.indAbToInter),
                F(i => i * 10 + 3), F(w => w * 10), F(v => v / 100), F(i => 200 - i * 2));
            // For x, 53 gives inter (53 - 3) / 10 = 5, so IndAbX(5, 0). For y, 120 gives inter
            // (200 - 120) / 2 = 40, and value 40 * 100 = 4000.
            AbsolutePoint p = AbsolutePoint.FromPointF(rev, new PointF(53, 120));
            Assert.Equal(AbsoluteX.NewIndAbX(5, 0), p.Coordinate);
            Assert.Equal(4000, p.Value);
            // Going forward, IndAbX(5, 0) gives inter 5 through indAbToInter, then 5 * 10 + 3 =
            // 53; the value 4000 / 100 = 40 gives 200 - 80 = 120.
            Assert.Equal(53, fwd.XInterToUI.Invoke(fwd.AbXToInter.Invoke(p.Coordinate)));
            Assert.Equal(120, fwd.YInterToUI.Invoke(fwd.ValToInter.Invoke(p.Value)));
        }

        [Fact]
        public void ASeriesReadsNewestFirstAsItGrows() {
            var s = new Series<double>();
            s.SetLast(-1);               // on an empty series the last value is appended
            for (int i = 0; i < 40; i++) s.Append(i);
            // One SetLast and 40 appends make 41 values; index 0 is the newest (39) and index 40
            // the oldest (-1).
            Assert.Equal(41, s.Count);
            Assert.Equal(39, s[0]);
            Assert.Equal(-1, s[40]);
            // On a non-empty series SetLast replaces the newest value rather than appending, so
            // the series reads 99, 38, 37 and so on, as the shifted read below confirms.
            s.SetLast(99);
            Assert.Equal(99, s[0]);
            ((ISeries)s).IndexerShiftCount = 2;
            // A shift of 2 moves every index back by two, so s[0] now reads what s[2] held, 37.
            Assert.Equal(37, s[0]);
        }
    }
}
