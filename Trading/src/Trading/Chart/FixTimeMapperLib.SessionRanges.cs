/*
 * Lays out the session ranges of a fixed time mapper on one continuous coordinate by giving each
 * range an addInter offset. That offset is the previous offset plus a margin plus the previous
 * range's bar count. The outer list holds one group per added day and is newest first; each group
 * is tagged with the number of groups that were older than it. appendNewSRangesIfNeedBe decides
 * whether dt needs new ranges. appendNewSRanges then folds them in with AppendStepFactory and
 * SessionRangeAppender, threading the offset from range to range.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using IntrinsicFunctions = Microsoft.FSharp.Core.Operators;
using OptimizedClosures = Microsoft.FSharp.Core.OptimizedClosures;
using Operators = Microsoft.FSharp.Core.Operators;
using App.Charting;

namespace Trading.Chart
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class test
    {
        /// <summary>
        /// Builds a FixTimeMapper, reads its range list and converts one fixed date, getting an
        /// optional (int, double) pair.
        /// </summary>
        public static void test2()
        {
            FixTimeMapper mapper;
            mapper = new FixTimeMapper();
            FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>> rDaySRangesList;
            rDaySRangesList = mapper._rDaySRangesList;
            FSharpOption<Tuple<int, double>> inter;
            DateTime instance = new DateTime(2011, 5, 2, 9, 0, 0);
            inter = mapper._toInter.Invoke(instance);
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class FixTimeMapperLib
    {
        /// <summary>
        /// Integer division truncates the bar count, and the extra 1 counts the bar at the start. A
        /// 9:00 to 11:30 range with barSecs 60 has 9000 / 60 + 1 = 151 bars, so addInter 100 with
        /// marginCnt 5 gives 256. A barSecs of zero throws.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static double nextAddInter(double addInter, double marginCnt, int barSecs, MapperLib.SessionRange sRange)
        {
            return addInter + marginCnt + ((int)(sRange.endTime - sRange.startTime).TotalSeconds / barSecs + 1);
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>> appendNewSRanges(double marginCnt, int barSecs, FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>> oldSRangesList, FSharpList<MapperLib.SessionRange> newSRanges)
        {
            double startInter;
            // Ranges are consed onto the front, so the head range of the head group is the most
            // recently added one.
            if (oldSRangesList.TailOrNull != null && oldSRangesList.HeadOrDefault.Item2.TailOrNull != null)
            {
                MapperLib.SessionRange lastSRange;
                lastSRange = oldSRangesList.HeadOrDefault.Item2.HeadOrDefault;
                startInter = nextAddInter(lastSRange.addInter, marginCnt, barSecs, lastSRange);
            }
            else
            {
                // With no earlier range, the first new range starts one margin from zero.
                startInter = marginCnt;
            }
            double initInter;
            initInter = startInter;
            Tuple<double, FSharpList<MapperLib.SessionRange>> folded;
            FSharpList<MapperLib.SessionRange> list;
            list = FSharpList<MapperLib.SessionRange>.Empty;
            FSharpList<MapperLib.SessionRange> sourceRanges;
            sourceRanges = newSRanges;
            // The fold carries (offset, list) from range to range. The list comes out in reverse
            // order of newSRanges, which keeps the newest range at its head.
            folded = ListModule.Fold<MapperLib.SessionRange, Tuple<double, FSharpList<MapperLib.SessionRange>>>(new AppendStepFactory(marginCnt, barSecs), new Tuple<double, FSharpList<MapperLib.SessionRange>>(initInter, list), sourceRanges);
            FSharpList<MapperLib.SessionRange> appended;
            appended = folded.Item2;

            // The group index equals the number of older groups, so the first group is 0, the next
            // is 1, and so on.
            return FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>>.Cons(new Tuple<int, FSharpList<MapperLib.SessionRange>>(oldSRangesList.Length, appended), oldSRangesList);
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1 })]
        public static Tuple<bool, FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>>> appendNewSRangesIfNeedBe(double marginCnt, int barSecs, BaseTypes.DataType barType, FSharpFunc<DateTime, BaseTypes.Session[]> dtToSessions, FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>> oldSRangesList, DateTime dt)
        {
            if (oldSRangesList.TailOrNull != null && oldSRangesList.HeadOrDefault.Item2.TailOrNull != null)
            {
                FSharpList<MapperLib.SessionRange> lastRanges;
                MapperLib.SessionRange lastSRange;
                lastRanges = oldSRangesList.HeadOrDefault.Item2;
                lastSRange = lastRanges.HeadOrDefault;
                // A date that is not past the newest range needs no new ranges, so the list is
                // returned unchanged and the flag is false.
                if (!MapperLib.isFuture(dt, lastSRange))
                {
                    return new Tuple<bool, FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>>>(false, oldSRangesList);
                }
            }

            FSharpList<MapperLib.SessionRange> newSRanges;
            // Builds all ranges for the sessions of dt, using the bar length taken from barType.
            newSRanges = MapperLib.toAllSessionRanges(MapperLib.SEFTN.Create(dtToSessions.Invoke(dt), MapperLib.toBarSecs(barType)), dt);
            return new Tuple<bool, FSharpList<Tuple<int, FSharpList<MapperLib.SessionRange>>>>(true, appendNewSRanges(marginCnt, barSecs, oldSRangesList, newSRanges));
        }

        /// <summary>
        /// One step of the fold: it copies sr with the current offset and barSecs, puts the copy on
        /// the list, and returns the next offset.
        /// </summary>
        internal class SessionRangeAppender : FSharpFunc<MapperLib.SessionRange, Tuple<double, FSharpList<MapperLib.SessionRange>>>
        {
            public double marginCnt;
            public int barSecs;
            public double addInter;
            public FSharpList<MapperLib.SessionRange> list;

            internal SessionRangeAppender(double marginCnt, int barSecs, double addInter, FSharpList<MapperLib.SessionRange> list)
            {
                this.marginCnt = marginCnt;
                this.barSecs = barSecs;
                this.addInter = addInter;
                this.list = list;
            }

            public override Tuple<double, FSharpList<MapperLib.SessionRange>> Invoke(MapperLib.SessionRange sr)
            {
                // The copy stores the offset from before the step. With addInter 100 and the
                // 151-bar range above, the copy holds 100 and the next state holds 256.
                return new Tuple<double, FSharpList<MapperLib.SessionRange>>(FixTimeMapperLib.nextAddInter(addInter, marginCnt, barSecs, sr), FSharpList<MapperLib.SessionRange>.Cons(new MapperLib.SessionRange(sr.fromTime, sr.toTime, sr.startTime, sr.endTime, addInter, barSecs), list));
            }
        }

        /// <summary>
        /// Curried step for ListModule.Fold: it takes the state first and returns a function that
        /// takes the range.
        /// </summary>
        internal class AppendStepFactory : FSharpFunc<Tuple<double, FSharpList<MapperLib.SessionRange>>, FSharpFunc<MapperLib.SessionRange, Tuple<double, FSharpList<MapperLib.SessionRange>>>>
        {
            public double marginCnt;
            public int barSecs;

            internal AppendStepFactory(double marginCnt, int barSecs)
            {
                this.marginCnt = marginCnt;
                this.barSecs = barSecs;
            }

            public override FSharpFunc<MapperLib.SessionRange, Tuple<double, FSharpList<MapperLib.SessionRange>>> Invoke(Tuple<double, FSharpList<MapperLib.SessionRange>> tupledArg)
            {
                double addInter = tupledArg.Item1;
                FSharpList<MapperLib.SessionRange> list = tupledArg.Item2;

                return new SessionRangeAppender(marginCnt, barSecs, addInter, list);
            }
        }
    }
}
