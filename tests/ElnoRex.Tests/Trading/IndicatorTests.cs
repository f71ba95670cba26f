/*
 * Exercises the chart's indicator calculations and the data path that feeds them. Each indicator
 * test builds a source series oldest first, gets a calc set from a Techs function, runs the tasks
 * from CalcAll_Tasks or CalcAppend_Tasks in order, and reads back one named value series. The hub
 * tests push bars through a provider into a SymbolDataNode whose series pair is also the calc
 * set's source, so trimming and recalculation show up in the series the assertions read. The rest
 * pins the index search helpers and the y-axis label layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using Trading.Chart;
using Trading.SeriesData;
using Xunit;
using static Trading.Chart.BaseTypes;

namespace ElnoRex.Tests.TradingChart {
    public class IndicatorTests {
        /// <summary>
        /// Builds a one-entry parameter list holding an integer tagged TypeOfValue.INT; the calc
        /// set functions look their settings up by key.
        /// </summary>
        static FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> Prms(string key, int v) =>
            ListModule.OfArray(new[] { new Tuple<string, Tuple<object, TypeOfValue>>(key, new Tuple<object, TypeOfValue>(v, TypeOfValue.INT)) });

        /// <summary>
        /// Values are appended in argument order, so the first one is the oldest.
        /// </summary>
        static Series<double> Values(params double[] oldestFirst) {
            var s = new Series<double>();
            foreach (var v in oldestFirst) s.Append(v);
            return s;
        }

        static ChDatum Bar(int day, double o, double h, double l, double c) {
            var t = new DateTime(2020, 1, 1).AddDays(day);
            return new ChDatum(t, t, DatumType.Real, o, h, l, c, 0, 0, 0, 0);
        }

        // The shown series of a calc set's value series, oldest first, rounded.
        static double[] Shown(ProcessorBase.CalculateSet cs, string key) {
            // First throws when no value series has the key, so a misspelt key fails the test
            // instead of comparing against an empty array.
            var vs = cs.ValSeriesList.First(v => v.Key == key);
            // Rounding to four places lets fractions such as 2/3 be compared as 66.6667.
            return ProcessorBase.toDoubleSerPair(vs.SeriesPair).Series.Values.Select(v => Math.Round(v, 4)).ToArray();
        }

        /// <summary>
        /// Runs the tasks one by one in list order; null is how C# passes the F# unit value.
        /// </summary>
        static void Run(FSharpList<FSharpFunc<Unit, Unit>> tasks) { foreach (var t in tasks) t.Invoke(null); }

        [Fact]
        public void PsychologicalLineIsTheShareOfRisesAndFollowsAnAppendedClose() {
            var src = Values(10, 11, 12, 13, 12);
            var t = Techs.psycologicCalcSet(Prms("Kikan", 3), src);
            var cs = new ProcessorBase.CalculateSet(t.Item1, t.Item2);
            Run(cs.CalcAll_Tasks());
            // A value needs kikan + 1 closes: 10..13 rise three times, 11..12 twice of three.
            Assert.Equal(new[] { 100.0, 66.6667 }, Shown(cs, "PsyCologic"));

            src.Append(11);
            // Only the appended close is added: the last four closes 12, 13, 12, 11 give one rise
            // and two falls, so 1 of 3 is 33.3333.
            Run(cs.CalcAppend_Tasks());
            Assert.Equal(new[] { 100.0, 66.6667, 33.3333 }, Shown(cs, "PsyCologic"));
        }

        [Fact]
        public void RsiIsTheRisesShareOfAllMoves() {
            var src = Values(10, 12, 11, 14);
            var t = Techs.rsiCalcSet(Prms("Kikan", 3), src);
            var cs = new ProcessorBase.CalculateSet(t.Item1, t.Item2);
            Run(cs.CalcAll_Tasks());
            // moves +2, -1, +3: rises 5 of 6
            Assert.Equal(new[] { 83.3333 }, Shown(cs, "RSI"));
        }

        [Fact]
        public void BollingerBandsOfFlatClosesLieOnTheAverage() {
            var src = Values(2.7, 2.7, 2.7);
            // Unlike Prms, these settings mix an INT period with DOUBLE sigma values, so the list
            // is built by hand.
            var prms = ListModule.OfArray(new[] {
                Tuple.Create("Kikan", Tuple.Create((object)3, TypeOfValue.INT)),
                Tuple.Create("Sigma1", Tuple.Create((object)1.0, TypeOfValue.DOUBLE)),
                Tuple.Create("Sigma2", Tuple.Create((object)2.0, TypeOfValue.DOUBLE)),
                Tuple.Create("Sigma3", Tuple.Create((object)3.0, TypeOfValue.DOUBLE)) });
            var t = Techs.bolingerCalcSet(prms, src);
            var cs = new ProcessorBase.CalculateSet(t.Item1, t.Item2);
            Run(cs.CalcAll_Tasks());
            // no spread, so every band sits on the average
            Assert.Equal(new[] { 2.7 }, Shown(cs, "BolSigma1"));
            Assert.Equal(new[] { 2.7 }, Shown(cs, "BolSigma3m"));
        }

        [Fact]
        public void AroonCountsBarsSinceTheExtremeAndTiesKeepTheNewerBar() {
            var s = new Series<ChDatum>();
            // Arguments are day, open, high, low and close; only the highs and lows matter to
            // Aroon.
            s.Append(Bar(0, 10, 15, 9, 10));
            s.Append(Bar(1, 10, 12, 8, 10));
            s.Append(Bar(2, 10, 15, 9, 10));
            s.Append(Bar(3, 10, 11, 9, 10));
            // highest high 15 stands 3 and 1 bars back; the newer one counts: (3 - 1) / 3
            Assert.Equal(66.6667, Math.Round(Techs.aroonUp(s, 3), 4));
            // lowest low 8 stands 2 bars back: (3 - 2) / 3
            Assert.Equal(33.3333, Math.Round(Techs.aroonDown(s, 3), 4));
        }

        [Fact]
        public void SeriesIndexRangeOfAnAreaWhosePositionsFallWithTheIndex() {
            // index 0 is the newest bar at the right: x = 100 - 10 * i
            var toX = FSharpFunc<int, double>.FromConverter(i => 100.0 - 10.0 * i);
            // With x = 100 - 10i, the range 35..72 holds i = 3 (70), 4 (60), 5 (50) and 6 (40); i
            // = 2 gives 80 and i = 7 gives 30, both outside.
            var r = Utils.findSerIRange(35.0, 72.0, toX, 0, 9);
            Assert.Equal(new Tuple<int, int>(3, 6), r.Value);
            // No index gives x above 100, the value at i = 0, so the range 101..120 finds nothing
            // and the result is None.
            Assert.Null(Utils.findSerIRange(101.0, 120.0, toX, 0, 9));
            // comparer: 0 on a match, negative when the element lies after the target
            var found = Utils.bSearch(FSharpFunc<int, int>.FromConverter(v => Utils.rangeComp(7.5, 8.5, (double)v)), new[] { 2, 4, 8, 9 });
            // The result pairs the index with the element: 8, at index 2, is the only element
            // within 7.5..8.5.
            Assert.Equal(new Tuple<int, int>(2, 8), found.Value);
            // No element lies within 5.5..6.5, so the search returns None.
            Assert.Null(Utils.bSearch(FSharpFunc<int, int>.FromConverter(v => Utils.rangeComp(5.5, 6.5, (double)v)), new[] { 2, 4, 8, 9 }));
        }

        /// <summary>
        /// Keeps the handler the hub registers, so the test can push bars into it directly;
        /// unregistering clears it, which shows whether disposing the hub unregistered the symbol.
        /// </summary>
        class CapturingProvider : ISeriesDataProvider<SymbolInfo> {
            public IDataHandler<ChDatum> Handler;
            public void RegistCh(SymbolInfo s, IDataHandler<ChDatum> h) { Handler = h; }
            public void RegistTick(SymbolInfo s, IDataHandler<TickDatum> h) { }
            public void UnRegistCh(SymbolInfo s) { Handler = null; }
            public void UnRegistTick(SymbolInfo s) { }
        }

        [Fact]
        public void ProcessHubFeedsANodeRecalculatesItsIndicatorAndDropsDataOverTheMaximum() {
            var prov = new CapturingProvider();
            var hub = new Processor.ProcessHub(prov);
            var pair = TypedSeriesPairOf(ProcessorBase.SeriesPair<ChDatum>.New());
            var t = Techs.psycologicCalcSet(Prms("Kikan", 2), Utils.convertSrc(pair, TypeOfValue.DOUBLE, ""));
            var cs = new ProcessorBase.CalculateSet(t.Item1, t.Item2);
            var cNode = new CalcNode(new global::MisaNo.Util.Util.Id(2), null, null, cs, FSharpList<CalcNode>.Empty);
            var info = new SymbolInfo("K", "name", DataType.NewBarDay(1), null, null, FSharpOption<int>.Some(4));
            // The node holds the pair and lists cNode, so bars the hub writes into the pair reach
            // the calc set built on that same pair.
            var node = new SymbolDataNode(new global::MisaNo.Util.Util.Id(1), info, pair, ListModule.OfArray(new[] { cNode }), FSharpList<IDataEventProc>.Empty, new FSharpRef<FSharpOption<double>>(null));
            var events = new List<Tuple<int, int>>();
            // Keeps only ProcData events, each as its first item paired with the union case tag of
            // its payload.
            hub.ProcessedEvt.AddHandler((s, e) => {
                var pd = e.Item2 as Processor.ProcessType.ProcData;
                if (pd != null) events.Add(new Tuple<int, int>(e.Item1, pd.Item.Tag));
            });

            hub.addDNode(node);
            prov.Handler.OnInitial(new[] { Bar(0, 1, 1, 1, 10), Bar(1, 1, 1, 1, 11), Bar(2, 1, 1, 1, 12), Bar(3, 1, 1, 1, 10) });
            // The closes drive the indicator: with Kikan 2, 10, 11, 12 rise twice (100) and 11,
            // 12, 10 once (50).
            Assert.Equal(new[] { 100.0, 50.0 }, Shown(cs, "PsyCologic"));

            // The fifth bar goes over the four set as the last SymbolInfo argument, so the oldest
            // bar, close 10, is dropped.
            prov.Handler.OnAppend(Bar(4, 1, 1, 1, 9));
            // five bars, four kept: 11 12 10 9, and the indicator is redone over them
            var shown = ProcessorBase.toChSeriesPair(pair).Series;
            Assert.Equal(new[] { 11.0, 12.0, 10.0, 9.0 }, shown.Values.Select(d => d.Close).ToArray());
            // Over 11, 12, 10, 9 the window 11, 12, 10 rises once (50) and 12, 10, 9 never (0).
            Assert.Equal(new[] { 50.0, 0.0 }, Shown(cs, "PsyCologic"));
            // One event is expected for the initial load and two for the append, in that order.
            Assert.Equal(new[] { new Tuple<int, int>(1, 0), new Tuple<int, int>(1, 2), new Tuple<int, int>(1, 3) }, events);

            ((IDisposable)hub).Dispose();
            // Disposing the hub went through UnRegistCh, which cleared the captured handler.
            Assert.Null(prov.Handler);
        }

        [Fact]
        public void DummyFeedGivesChainedDailyBarsThatTheHubFeedsIntoANode() {
            var prov = new Trading.Chart.Proto.DummyProvider.DummyProv(1000000, 500.0);
            var hub = new Processor.ProcessHub(prov);
            var pair = TypedSeriesPairOf(ProcessorBase.SeriesPair<ChDatum>.New());
            var info = new SymbolInfo("DUMMY", "dummy", DataType.NewBarDay(1), null, null, null);
            var node = new SymbolDataNode(new global::MisaNo.Util.Util.Id(7), info, pair, FSharpList<CalcNode>.Empty, FSharpList<IDataEventProc>.Empty, new FSharpRef<FSharpOption<double>>(null));
            var loaded = new System.Threading.ManualResetEventSlim();
            hub.ProcessedEvt.AddHandler((s, e) => {
                var pd = e.Item2 as Processor.ProcessType.ProcData;
                if (pd != null && pd.Item.Tag == 0) loaded.Set();
            });
            hub.addDNode(node);
            // Waits for the first ProcData event with tag 0 before reading the pair, and fails if
            // none arrives within five seconds.
            Assert.True(loaded.Wait(5000));

            var bars = ProcessorBase.toChSeriesPair(pair).Series.Values;
            // the first generated bar only seeds the chain
            Assert.Equal(Trading.Chart.Proto.DummyProvider.initCnt.contents - 1, bars.Length);
            // Each bar opens at the previous close, is dated one day later, and its high and low
            // enclose its open and close.
            for (int i = 1; i < bars.Length; i++) {
                Assert.Equal(bars[i - 1].Close, bars[i].Open);
                Assert.Equal(bars[i - 1].DatumTime.AddDays(1), bars[i].DatumTime);
                Assert.True(bars[i].High >= Math.Max(bars[i].Open, bars[i].Close) && bars[i].Low <= Math.Min(bars[i].Open, bars[i].Close));
            }
        }

        [Fact]
        public void YLabelsFallOnTheLargestStepThatStillFitsAndStayOffTheEdges() {
            // 0..100 on 100 px with 10 px labels and 10 px spacing: at most 5 labels, so the step
            // is 20; 100 lies within half a label of the top edge and is left out.
            var r = Trading.Chart.Util.LabelPositions(100, 10, 10, 5, 0, 100, null, false, false);
            // Item2 is the unit the labels are counted in; with no decimals given it is 1.
            Assert.Equal(1.0, r.Item2);
            Assert.Equal(new[] { 20.0, 40.0, 60.0, 80.0 }, r.Item1.Select(t => t.Item2).ToArray());
            // The first item of every label is true here, as every label lies inside the edges.
            Assert.All(r.Item1, t => Assert.True(t.Item1));
        }

        [Fact]
        public void YLabelsOfASmallRangeAreValuesNotUnits() {
            // 0..10 with one decimal is counted in units of 0.1: the step of 20 units gives the
            // values 2, 4, 6 and 8 (a sector index's 1500..1516 scale the same way).
            var r = Trading.Chart.Util.LabelPositions(100, 10, 10, 5, 0, 10, FSharpOption<int>.Some(1), false, false);
            // Compared to ten places, since 0.1 has no exact binary form.
            Assert.Equal(0.1, r.Item2, 10);
            // Each value is a whole number of 0.1 units, so rounding to six places removes the
            // binary error of the multiplication.
            Assert.Equal(new[] { 2.0, 4.0, 6.0, 8.0 }, r.Item1.Select(t => Math.Round(t.Item2, 6)).ToArray());
        }

        static ProcessorBase.TypedSeriesPair TypedSeriesPairOf(ProcessorBase.SeriesPair<ChDatum> p) => ProcessorBase.TypedSeriesPair.NewChDatumSerPair(p);
    }
}
