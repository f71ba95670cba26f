/*
 * Tests the mapping between clock times and the continuous inter axis when a trading day has a day
 * session and a night session that crosses midnight. Sessions are given as start hour, minute and
 * length in minutes; the mappers turn them into dated ranges, number minutes across those ranges
 * without the gaps between sessions, and map the numbers back to times. Session merging and Tenkan
 * turning points are checked as well.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using Trading.Chart;
using Trading.SeriesData;
using Xunit;
using static Trading.Chart.BaseTypes;

namespace ElnoRex.Tests.TradingChart {
    public class TimeMapperTests {
        // A day session 08:45-15:15 and a night session 17:00-06:00 that crosses midnight.
        static readonly Session[] DayAndNight = { new Session(8, 45, 390), new Session(17, 0, 780) };

        [Fact]
        public void TimeAfterMidnightMapsToTheNightSessionOfThePreviousDayAndBack() {
            var dtToSessions = FSharpFunc<DateTime, Session[]>.FromConverter(_ => DayAndNight);
            var dt = new DateTime(2011, 5, 3, 1, 0, 0);
            // Builds, from an empty list, the ranges needed to cover dt; only the second item of
            // the result, the list of keyed range lists, is used.
            var list = FixTimeMapperLib.appendNewSRangesIfNeedBe(2.0, 60, DataType.NewBarMin(1), dtToSessions,
                FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>>.Empty, dt).Item2;

            var ranges = list.SelectMany(d => d.Item2).ToList();
            // 1:00 falls inside the night session begun at 17:00 the evening before, so both of
            // that trading day's ranges are dated the previous day.
            var night = ranges.Single(r => r.Start.Hour == 17);
            Assert.Equal(new DateTime(2011, 5, 2, 17, 0, 0), night.Start);
            Assert.Equal(new DateTime(2011, 5, 3, 6, 0, 0), night.End);
            Assert.Equal(new DateTime(2011, 5, 2, 8, 45, 0), ranges.Single(r => r.Start.Hour == 8).Start);

            var inter = FixTimeMapperLib.getDaySRange(list, dt).Value.Item2;
            // 17:00 to 1:00 is eight hours, so dt lies 480 minutes past the night range's
            // AddInter.
            Assert.Equal(night.AddInter + 8 * 60, inter);
            var back = MapperLib.toTimeN(ListModule.OfSeq(ranges), inter);
            Assert.Equal(dt, back.Item1);
            // The remainder is 0.0 because dt falls on a whole minute.
            Assert.Equal(0.0, back.Item2);
        }

        [Fact]
        public void InTheDayMapperNumbersBarsAcrossMidnightWithoutTheGapsBetweenSessions() {
            var mapper = new InTheDayTimeMapper();
            var sessions = new SessionInfo(ListModule.OfArray(new[] { Tuple.Create(new DateTime(2000, 1, 1), DayAndNight) }));
            ITSTimeMapper m = mapper;
            // The two SetTime calls put a time in each session of the same day before any ToInter
            // is asked.
            m.Init(0, DataType.NewBarMin(1), sessions);
            m.SetTime(0, new DateTime(2011, 5, 2, 15, 0, 0));
            m.SetTime(0, new DateTime(2011, 5, 2, 23, 0, 0));

            // The night session starts one slot after the day session's last bar (15:15).
            Assert.Equal(m.ToInter(new DateTime(2011, 5, 2, 15, 15, 0)) + 1, m.ToInter(new DateTime(2011, 5, 2, 17, 0, 0)));
            var afterMidnight = new DateTime(2011, 5, 3, 1, 0, 0);
            var x = m.ToInter(afterMidnight);
            // As with the fixed mapper, 1:00 lies 480 minutes after the night session's first
            // minute.
            Assert.Equal(m.ToInter(new DateTime(2011, 5, 2, 17, 0, 0)) + 8 * 60, x);
            Assert.Equal(Tuple.Create(afterMidnight, 0.0), m.ToTimeN(x));
        }

        [Fact]
        public void MergeSessionsJoinsOverlapsAndCutsAt24Hours() {
            // 9:00 for 150 minutes ends at 11:30 and overlaps 10:00 for 140, which ends at 12:20,
            // so they join into 9:00 for 200 minutes; 20:00 for 900 would run to 11:00 next day,
            // and it is cut to 780 minutes, ending at 9:00, 24 hours after the earliest start.
            var merged = MapperLib.mergeSessions(ListModule.OfArray(new[] {
                new Session(20, 0, 900), new Session(9, 0, 150), new Session(10, 0, 140) }));
            Assert.Equal(new[] { (9, 0, 200), (20, 0, 780) }, merged.Select(s => (s.Hour, s.Minute, s.TotalM)));
        }

        [Fact]
        public void TenkanTurnsAtTheKikanExtremeAndAtTheReversalPrice() {
            var ser = new Series<ChDatum>();
            double[] highs = { 100, 104, 110, 108, 99, 97, 101 };
            for (int i = 0; i < highs.Length; i++) {
                var t = new DateTime(2020, 1, 1).AddDays(i);
                ser.Append(new ChDatum(t, t, DatumType.Real, highs[i], highs[i], highs[i] - 1, highs[i], 0, 0, 0, 0));
            }
            // The period comes from the unit function as 2 and the fraction as 0.1; the series
            // function ignores its node, so the node is set to null. Each result row is read as
            // day index, price and IsTen.
            var proc = new Tenkan.TenkanProc<ChDatum>(FSharpFunc<SymbolDataNode, Series<ChDatum>>.FromConverter(_ => ser),
                FSharpFunc<ChDatum, double>.FromConverter(d => d.High), FSharpFunc<ChDatum, double>.FromConverter(d => d.Low),
                FSharpFunc<ChDatum, DateTime>.FromConverter(d => d.DatumTime),
                FSharpFunc<Unit, int>.FromConverter(_ => 2), FSharpFunc<Unit, double>.FromConverter(_ => 0.1));
            ((IDataEventProc)proc).SetSymbolDataNode(null);
            ((IDataEventProc)proc).OnAll().Invoke(null);

            // The high of day 2 (110) turns when day 4's low (98) reaches 110 * 0.9 = 99; day 5's lower low (96) moves that low.
            Assert.Equal(new[] { (5, 96.0, false), (2, 110.0, true) },
                proc.UITenkans.Select(v => (v.DatumTime.Day - 1, v.TenkanPrice, v.IsTen)));
        }
    }
}
