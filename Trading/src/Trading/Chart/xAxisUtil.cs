/*
 * Builds the time-axis grid for a chart. It takes sorted date streams and session ranges and
 * produces main grid times, each tagged with whether it opens a new key bucket, plus sub grid
 * times that do not repeat a main time. It also provides the integer keys that bucket times and
 * the text functions that label them. toParam runs toGridLabelPoint and turns both results into
 * lists, while CreateParamFactory and CreateXAxisDrawer wrap parameter building and drawing as
 * curried function objects. notIntersectF gives each caller its own list of accepted label
 * rectangles, so a rectangle that overlaps an earlier accepted one is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.MapperLib;
using MisaNo.UI.Primitive;
using Tuple = System.Tuple;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        /// <summary>
        /// What an x axis draw gets: the sub area's transform, whether the labels are drawn (only
        /// the lowest area shows them) and whether the grid lines below them are drawn.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class DrawXPrm
        {
            /// <summary>
            /// Maps the area being drawn to the coordinate transform used for that sub area.
            /// </summary>
            internal FSharpFunc<AreaInfo, XYTransform> subXYTransF;
            internal bool showLabels;
            internal bool showGridLines;

            public DrawXPrm(FSharpFunc<AreaInfo, XYTransform> subXYTransF, bool showLabels, bool showGridLines)
            {
                this.subXYTransF = subXYTransF;
                this.showLabels = showLabels;
                this.showGridLines = showGridLines;
            }
        }

        #region Util Function&Function Construct

        /// <summary>
        /// Each call creates a new, empty rectangle list held in an FSharpRef. The returned filter
        /// therefore keeps state across its own calls but shares none with other calls. Reuse one
        /// filter for a whole pass, because whichever rectangle is offered first wins a contested
        /// spot.
        /// </summary>
        public static FSharpFunc<RectangleF, bool> notIntersectF()
        {
            FSharpRef<FSharpList<RectangleF>> rectList = new FSharpRef<FSharpList<RectangleF>>(FSharpList<RectangleF>.Empty);
            return new NonOverlapFilter(rectList);
        }

        /// <summary>
        /// メインの線をToMainKey射影でまとめる
        /// Sub側はenumにそって位置だけ調べて返す。
        /// </summary>
        public static Tuple<IEnumerable<Tuple<DateTime, bool>>, IEnumerable<DateTime>> toGridLabelPoint<a, b, c>(
            FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, a> toMainKey,
            FSharpFunc<bool, FSharpFunc<DateTime, SizeF>> mainSize, IEnumerable<DateTime> subEnum, b subSize, c timeToUIX)
        {
            // Flattens the main sequences, keeping their list order, into one stream by collecting
            // each one with the identity function.
            var mayMain = SeqModule.Collect<IEnumerable<DateTime>, IEnumerable<DateTime>, DateTime>(new IdentityDateSeq(), mainEnumList);

            // The fold state holds the keys seen, the times seen and the output list. For each
            // time, the flag is true only if its key is new, and a time already seen is dropped.
            // For example, with toMonthInt the times Jan 1, Jan 15, Feb 1 and Jan 15 give (Jan 1,
            // true), (Jan 15, false) and (Feb 1, true).
            var dsAndSet = SeqModule.Fold<DateTime, Tuple<FSharpSet<a>, FSharpSet<DateTime>, FSharpList<Tuple<DateTime, bool>>>>(
                new DateKeyAccumulatorStep<a>(toMainKey),
                Tuple.Create(SetModule.Empty<a>(), SetModule.Empty<DateTime>(), FSharpList<Tuple<DateTime, bool>>.Empty),
                mayMain);
            var timeHSet = dsAndSet.Item2;
            var mainTimeList = dsAndSet.Item3;
            // The accumulator adds to the front of the list, so reversing restores input order.
            var mainLabel = ListModule.Reverse(mainTimeList);
            // Sub times that are already main times are removed so a grid line is never drawn
            // twice. Seq filtering is lazy, so the check runs when the result is enumerated,
            // against the set captured here.
            var subPositoin = SeqModule.Filter<DateTime>(new NotInSetFilter(timeHSet), subEnum);

            return Tuple.Create((IEnumerable<Tuple<DateTime, bool>>)mainLabel, subPositoin);
        }
        /// <returns>Main,Subのグリッドタイム。各ラベル</returns>
        public static Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<b, string>> toParam<a, b, c>(FSharpList<IEnumerable<DateTime>> mainEnumList,
            FSharpFunc<DateTime, a> toMainKey,
            FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt,
            IEnumerable<DateTime> subEnum, FSharpFunc<b, string> subFmt,
            c timeToUI, ChartUIInteraction uiIntera//context
            , IChartStyle style, Unit unitVar0)
        {
            // Times the work below, including enumeration of the lazy sub filter, and writes it to
            // debug output.
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            // The two measure closures are built from the label formatters, the UI interaction and
            // the style, so label sizes follow the current text.
            var gridTimes = toGridLabelPoint<a, FSharpFunc<b, SizeF>, c>(mainEnumList, toMainKey,
                                      new MainLabelMeasure(mainFstFmt, mainFmt, uiIntera, style), subEnum, new SubLabelMeasure<b>(subFmt, uiIntera, style), timeToUI);

            // Converting both sequences to lists here forces all lazy work once, so callers can
            // enumerate the results repeatedly at no extra cost.
            var mainGrid = SeqModule.ToList(gridTimes.Item1);
            var subGrid = SeqModule.ToList(gridTimes.Item2);
            System.Diagnostics.Debug.Write("rect:{" + sw.ElapsedMilliseconds + "}");
            // The formatters are returned unchanged next to the grids, so one tuple carries
            // everything the drawer needs.
            return Tuple.Create(mainGrid, subGrid, mainFstFmt, mainFmt, subFmt);
        }
        #endregion

        #region Horizontal Time Grid

        /// <summary>
        /// !重要!DBや取引日付等で作成されたソート済みのものを受け取る
        /// キーでまとめFilterする
        /// </summary>
        public static IEnumerable<a> enumDateTimeByKey<a, b, c>(IEnumerable<a> dtEnum, FSharpFunc<a, b> toKey, c from, c t, FSharpFunc<a, c> timeToInter)
        {
            // Folds the input into a key set and a list. Only the list is used after this.
            var tuple = SeqModule.Fold<a, Tuple<FSharpSet<b>, FSharpList<a>>>(
                                         new UniqueKeyStepFactory<a, b>(toKey),
                                         Tuple.Create(SetModule.Empty<b>(), FSharpList<a>.Empty),
                                         dtEnum);

            var lastSessionLine = tuple.Item2;

            // The list is reversed before the range filter. Because Seq filtering is lazy,
            // InRangeFilter runs again each time the result is enumerated.
            var sesionList = ListModule.Reverse(lastSessionLine);
            return SeqModule.Filter<a>(new InRangeFilter<a, c>(from, t, timeToInter), sesionList);
        }
        public static IEnumerable<DateTime> enumFromSessionByKey<a, b>(FSharpList<SessionRange> sRangeList, FSharpFunc<DateTime, a> toKey,
                                                                b fromTo_0, b fromTo_1, FSharpFunc<DateTime, b> timeToInter)
        {
            // Maps each session range to one DateTime through SessionTimeSelector, then keys and
            // range-filters those times through enumDateTimeByKey.
            var tLinesByLKey = enumDateTimeByKey<DateTime, a, b>(SeqModule.Map<SessionRange, DateTime>(new SessionTimeSelector(), sRangeList), toKey, fromTo_0, fromTo_1, timeToInter);
            return tLinesByLKey;
        }

        public static IEnumerable<DateTime> enumRoundTime<a>(FSharpList<SessionRange> sRangeList,
                                                             a from, a t, FSharpFunc<DateTime, a> timeToInter, int round)
        {
            // Drops the sessions that SessionOverlapFilter rejects for the from and t bounds, then
            // joins the tick sequence of each remaining session. List filtering keeps session
            // order.
            var enums =
                SeqModule.Collect<SessionRange, IEnumerable<DateTime>, DateTime>(
                    new SessionTickSequence<a>(t, round),
                    ListModule.Filter<SessionRange>(new SessionOverlapFilter<a>(from, t, timeToInter), sRangeList));
            return enums;
        }
        #region convert mili 
        /// <summary>
        /// Integer division buckets years by 20: 2019 gives 100 and 2020 gives 101. The keys below
        /// only need to be distinct within one function, not comparable across functions.
        /// </summary>
        public static int to20YearInt(DateTime t)
        {
            return t.Year / 20;
        }
        public static int to10YearInt(DateTime t)
        {
            return t.Year / 10;
        }
        public static int to5YearInt(DateTime t)
        {
            return t.Year / 5;
        }
        public static int toYearInt(DateTime t)
        {
            return t.Year;
        }
        /// <summary>
        /// Year times 100 plus a half index of 0 or 1, so July of year Y gives Y*100+1. The term
        /// after the year stays below 100, which keeps every key unique.
        /// </summary>
        public static int to6MonthInt(DateTime t)
        {
            return (t.Year * 100) + ((t.Month - 1) / 6);
        }
        /// <summary>
        /// Quarter index 0 to 3. Month 1, 2 or 3 gives 0, and month 10 gives 3.
        /// </summary>
        public static int to3MonthInt(DateTime t)
        {
            return (t.Year * 100) + ((t.Month - 1) / 3);
        }
        public static int toMonthInt(DateTime t)
        {
            // Month 7 of year Y gives Y*100+7, so the keys sort in calendar order.
            return (t.Year * 100) + t.Month;
        }
        /// <summary>
        /// Weeks start on Monday, and deltaDay counts the days back to it. A Sunday at 15:30 maps
        /// to the Monday six days earlier at 00:00.
        /// </summary>
        public static DateTime ToWeekStart(DateTime t)
        {
            int deltaDay;
            switch (t.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    deltaDay = 6;
                    break;
                case DayOfWeek.Monday:
                    deltaDay = 0;
                    break;
                case DayOfWeek.Tuesday:
                    deltaDay = 1;
                    break;
                case DayOfWeek.Wednesday:
                    deltaDay = 2;
                    break;
                case DayOfWeek.Thursday:
                    deltaDay = 3;
                    break;
                case DayOfWeek.Friday:
                    deltaDay = 4;
                    break;
                case DayOfWeek.Saturday:
                    deltaDay = 5;
                    break;
                // Only reached if DayOfWeek holds a value outside the seven named days.
                default: throw new MatchFailureException("E:\\MyDocuments\\cvs\\vsts_RefactorChart\\Source\\AlvoRio.Chart\\xAxisUtil.fs", 123, 41);
            }
            // Rebuilding from year, month and day drops the time of day, so the week start is
            // always at midnight.
            var baseDate = new DateTime(t.Year, t.Month, t.Day);
            DateTime result = baseDate.AddDays(-deltaDay);
            return result;
        }
        public static int toDateInt(DateTime t)
        {
            // Gives Y*10000 + M*100 + D, so the digits read yyyymmdd and numeric order matches
            // date order.
            return (t.Year * 10000) + (t.Month * 100) + t.Day;
        }
        #endregion

        #region to String

        public static string ToTwoDigitYearText(DateTime t)
        {
            // Not padded: year 2005 gives "5", not "05".
            var patternInput = t.Year % 100;
            return ("" + patternInput);
        }
        public static string ToLastDigitYearText(DateTime t)
        {
            var patternInput = t.Year % 10;
            return ("" + patternInput);
        }
        public static string ToYearText(DateTime t)
        {
            var patternInput = t.Year;
            return ("" + patternInput);
        }
        public static string ToYearMonthDayText(DateTime t)
        {
            var patternInput = t.Year;
            var p0 = "" + patternInput;
            patternInput = t.Month;
            var p1 = "" + patternInput;
            patternInput = t.Day;
            var p2 = "" + patternInput;
            // Uses no zero padding, so month 3 day 7 renders as "Y/3/7".
            return (p0 + "/" + p1) + "/" + p2;
        }
        public static string ToYearMonthText(DateTime t)
        {
            var patternInput = t.Year;
            var p0 = "" + patternInput;
            patternInput = t.Month;
            var p1 = "" + patternInput;
            return p0 + "/" + p1;
        }
        public static string ToMonthText(DateTime t)
        {
            var patternInput = t.Month;
            return "" + patternInput;
        }
        public static string ToMonthDayText(DateTime t)
        {
            var patternInput = t.Month;
            var p0 = "" + patternInput;
            patternInput = t.Day;
            var p1 = "" + patternInput;
            return p0 + "/" + p1;
        }
        public static string ToDayText(DateTime t)
        {
            var patternInput = t.Day;
            var p0 = "" + patternInput;
            return p0;
        }
        public static string ToDayHourMinuteText(DateTime t)
        {
            var patternInput = t.Day;
            var p0 = "" + patternInput;
            patternInput = t.Hour;
            var p1 = "" + patternInput;
            patternInput = t.Minute;
            // Only the minute is padded to two digits, so day 4 at 9:05 becomes "4/9:05".
            var p2 = patternInput.ToString("d2");
            return (p0 + "/" + p1) + ":" + p2;
        }
        public static string ToHourMinuteText(DateTime t)
        {
            var patternInput = t.Hour;
            var p0 = "" + patternInput;
            patternInput = t.Minute;
            // Gives "9:05" for 9:05, with the hour unpadded and the minute always two digits.
            var p1 = patternInput.ToString("d2");
            return p0 + ":" + p1;
        }
        public static string ToHourText(DateTime t)
        {
            var patternInput = t.Hour;
            return "" + patternInput;
        }
        public static string ToMinuteText(DateTime t)
        {
            var patternInput = t.Minute;
            return "" + patternInput;
        }
        #endregion
        public static IEnumerable<DateTime> enumSessionStart<a>(FSharpList<SessionRange> sRangeList, a from, a t, FSharpFunc<DateTime, a> timeToInter)
        {
            // Keeps the sessions that SessionStartInRange accepts for the bounds, in list order,
            // and maps each one to its DateTime. The result is an eager F# list.
            var sl = ListModule.Map<SessionRange, DateTime>(new SessionStartSelector(),
                                        ListModule.Filter<SessionRange>(new SessionStartInRange<a>(from, t, timeToInter),
                                                                        sRangeList));
            return sl;
        }
        #endregion

        #region paramToParts&GridFunctions

        /// <summary>
        /// patternInput_0 and patternInput_1 bound a half-open window [start, end). round is a step
        /// in minutes.
        /// </summary>
        internal static Tuple<FSharpList<DateTime>, A> StepRoundPoint<A>(A t, int round, DateTime patternInput_0, DateTime patternInput_1, FSharpList<DateTime> list, DateTime dt)
        {
            FSharpFunc<FSharpList<DateTime>, FSharpFunc<DateTime, Tuple<FSharpList<DateTime>, A>>> condAdd =
                new TickAccumulator<A>(t, round, patternInput_0, patternInput_1);
            // For round 15 and a window of 9:00 to 10:00, dt 8:50 leaves the list alone and passes
            // 9:05 on, while dt 9:20 is added to the front and 9:35 is passed on. Any dt at or
            // after 10:00 returns the list with t.
            if (dt < patternInput_0)
                return condAdd.Invoke(list).Invoke(dt.AddMinutes(round));
            else if (patternInput_0 <= dt && dt < patternInput_1)
                return condAdd.Invoke(FSharpList<DateTime>.Cons(dt, list)).Invoke(dt.AddMinutes(round));
            else
                return Tuple.Create(list, t);
        }

        #region Grid Area Util


        /// <summary>
        /// The curried arguments are a DateTime to int key, the first main formatter, the main
        /// formatter, the sub times, the sub formatter and unit. They mirror toParam's order and
        /// yield the same result tuple.
        /// </summary>
        internal static FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> CreateParamFactory<a>(a timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList)
        {
            return new MainSubAxisFactory<a>(timeToUI, uiIntera, style, mainEnumList);
        }
        #endregion

        #region Grid Position
        internal static C EnumByKeyRange<C, b>(FSharpFunc<DateTime, b> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, C>>> enumByKey, Tuple<b, b> fromTo, Unit unitVar0) where C :IEnumerable<DateTime>
        {
            // InvokeFast applies the curried enumByKey to all three arguments in one call. The key
            // function is MainKeySelector.
            return FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, C>(enumByKey, new MainKeySelector(), fromTo, timeToInter);
        }

        /// <summary>
        /// Walks an ordered list of pairs and stops before the first successor whose Item1 is below
        /// mins. With [(60,x),(30,y),(10,z)] and mins 20 it returns (30,y), and with mins 5 it
        /// returns (10,z).
        /// </summary>
        public static Tuple<a, b> mostDetail<a, b>(FSharpList<Tuple<a, b>> list, a mins)
        {
            while (true)
            {
                if (list.TailOrNull == null)
                {
                    // Reached only for an empty list, since a one-element list returns on the next
                    // check.
                    throw new Exception("failed to find");
                }
                if (list.TailOrNull.TailOrNull == null)
                {
                    return list.HeadOrDefault;
                }
                var tl = list.TailOrNull;
                a s = tl.HeadOrDefault.Item1;
                // Only successors are compared, so the head is returned even if its own Item1 is
                // below mins. With mins 100 the example list returns (60,x).
                if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic(s, mins))
                {
                    return list.HeadOrDefault;
                }
                list = tl;
            }
        }

        internal static FSharpFunc<FSharpList<Tuple<DateTime, bool>>, Unit> CreateXAxisDrawer(DrawXPrm drawXPrm, AreaInfo aInfo, MisaNo.UI.IGraphics g, FSharpFunc<DateTime, double> toInter, ChartUIInteraction uiIntera, XYTransform trans, FSharpFunc<RectangleF, bool> notIntersect, MisaNo.UI.SolidBrush mB, MisaNo.UI.Pen belowPen, double rightEnd, MisaNo.UI.Pen pen, FSharpFunc<DateTime, string> fstFmt, FSharpFunc<DateTime, string> fmt, Font font)
        {
            // Bundles all drawing inputs into an AxisRenderer. The returned function takes the
            // main grid list in the same (time, isNew) form that toParam produces.
            return new AxisRenderer(drawXPrm, aInfo, g, toInter, uiIntera, trans, notIntersect, mB, belowPen, rightEnd, pen, fstFmt, fmt, font);
        }

        #endregion

        #region getInterval
        /// <summary>
        /// 掛かったら、次の単位に移動する
        /// </summary>
        internal static double FindNiceStep(XYTransform trans , double w, double i)
        {
            // Each pass tests i*5, i*2 and i in turn, and the first whose ctn value falls below w
            // returns the next larger value in the 1-2-5 series. If ctn returned its argument, w
            // were 30 and i were 100, the first pass fails and the second returns 50.
            while (true)
            {
                if (trans.ctn.Invoke(i * 5.0) < w)
                {
                    return i * 10.0;
                }
                if (trans.ctn.Invoke(i * 2.0) < w)
                {
                    return i * 5.0;
                }
                if (trans.ctn.Invoke(i) < w)
                {
                    return i * 2.0;
                }
                // When nothing fits and i is already at most 1, the step is 1.0 rather than
                // dividing further.
                if (i <= 1.0)
                {
                    return 1.0;
                }
                i = i / 10.0;
            }
        }
        #endregion
        #endregion
        // internal definitions
        internal class RectangleIntersectFilter : Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.RectangleF,bool> {
          public MisaNo.UI.Primitive.RectangleF Target;
          internal RectangleIntersectFilter(MisaNo.UI.Primitive.RectangleF r) {
            this.Target = r;
          }
          public override bool Invoke(MisaNo.UI.Primitive.RectangleF rect) {
            // Captures one rectangle and tests other rectangles against it, so ListModule.Exists
            // can ask whether any accepted rectangle intersects a new one.
            return rect.IntersectsWith(Target);
          }
        }
        internal class NonOverlapFilter : Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.Primitive.RectangleF,bool> {
          public Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.RectangleF>> rectList;
          internal NonOverlapFilter(Microsoft.FSharp.Core.FSharpRef<Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.RectangleF>> rectList) {
            this.rectList = rectList;
          }
          public override bool Invoke(MisaNo.UI.Primitive.RectangleF r) {
            // A rectangle is recorded only when accepted, so refused rectangles never block later
            // ones.
            if (Microsoft.FSharp.Collections.ListModule.Exists<MisaNo.UI.Primitive.RectangleF>(new Trading.Chart.XAxisUtil.RectangleIntersectFilter(r), rectList.contents)) return false;
            rectList.contents = Microsoft.FSharp.Collections.FSharpList<MisaNo.UI.Primitive.RectangleF>.Cons(r, rectList.contents);
            return true;
          }
        }
        internal class IdentityDateSeq : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<System.DateTime>,System.Collections.Generic.IEnumerable<System.DateTime>> {
          internal IdentityDateSeq() {
          }
          public override System.Collections.Generic.IEnumerable<System.DateTime> Invoke(System.Collections.Generic.IEnumerable<System.DateTime> ds) {
            // Passes each inner sequence through unchanged, so Collect simply concatenates them.
            return ds;
          }
        }
        internal class DateKeyAccumulator<a> : Microsoft.FSharp.Core.FSharpFunc<System.DateTime,System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>,Microsoft.FSharp.Collections.FSharpSet<System.DateTime>,Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>>> {
          public Microsoft.FSharp.Core.FSharpFunc<System.DateTime,a> toMainKey;
          /// <summary>
          /// The keys and times seen before this element. These sets are immutable, so Invoke
          /// returns updated copies rather than changing them.
          /// </summary>
          public Microsoft.FSharp.Collections.FSharpSet<a> mainKeyHSet;
          public Microsoft.FSharp.Collections.FSharpSet<System.DateTime> timeHSet;
          public Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>> acc;
          internal DateKeyAccumulator(Microsoft.FSharp.Core.FSharpFunc<System.DateTime,a> toMainKey, Microsoft.FSharp.Collections.FSharpSet<a> mainKeyHSet, Microsoft.FSharp.Collections.FSharpSet<System.DateTime> timeHSet, Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>> acc) {
            this.toMainKey = toMainKey;
            this.mainKeyHSet = mainKeyHSet;
            this.timeHSet = timeHSet;
            this.acc = acc;
          }
          public override System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>,Microsoft.FSharp.Collections.FSharpSet<System.DateTime>,Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>> Invoke(System.DateTime t) {
            var mainKey = this.toMainKey.Invoke(t);
            // Both membership checks read the state before this time is added.
            bool isNew = !Microsoft.FSharp.Collections.SetModule.Contains<a>(mainKey,this.mainKeyHSet);
            bool ifNoDupAdd = !Microsoft.FSharp.Collections.SetModule.Contains<System.DateTime>(t,this.timeHSet);
            var mainKeyHSet = Microsoft.FSharp.Collections.SetModule.Add<a>(mainKey,this.mainKeyHSet);
            var timeHSet = Microsoft.FSharp.Collections.SetModule.Add<System.DateTime>(t,this.timeHSet);
            // A repeated time still updates the sets but adds no entry, so only its first flag is
            // kept.
            var l = ifNoDupAdd ? Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>.Cons(new System.Tuple<System.DateTime,bool>(t, isNew),this.acc) : this.acc;
            return new System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>,Microsoft.FSharp.Collections.FSharpSet<System.DateTime>,Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>>(mainKeyHSet, timeHSet, l);
          }
        }
        internal class DateKeyAccumulatorStep<a> : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>, Microsoft.FSharp.Collections.FSharpSet<System.DateTime>, Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>>,Microsoft.FSharp.Core.FSharpFunc<System.DateTime, System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>, Microsoft.FSharp.Collections.FSharpSet<System.DateTime>, Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>>>> {
          public Microsoft.FSharp.Core.FSharpFunc<System.DateTime,a> toMainKey;
          internal DateKeyAccumulatorStep(Microsoft.FSharp.Core.FSharpFunc<System.DateTime,a> toMainKey) {
            this.toMainKey = toMainKey;
          }
          /// <summary>
          /// Fold calls the folder with the state first and then the element. This step unpacks the
          /// state tuple and returns a closure that waits for the DateTime.
          /// </summary>
          public override Microsoft.FSharp.Core.FSharpFunc<System.DateTime,System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>, Microsoft.FSharp.Collections.FSharpSet<System.DateTime>, Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>>> Invoke(System.Tuple<Microsoft.FSharp.Collections.FSharpSet<a>, Microsoft.FSharp.Collections.FSharpSet<System.DateTime>, Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime,bool>>> tupledArg) {
            var mainKeyHSet = tupledArg.Item1;
            var timeHSet = tupledArg.Item2;
            var acc = tupledArg.Item3;
            return new Trading.Chart.XAxisUtil.DateKeyAccumulator<a>(toMainKey, mainKeyHSet, timeHSet, acc);
          }
        }
        internal class NotInSetFilter : Microsoft.FSharp.Core.FSharpFunc<System.DateTime,bool> {
          public Microsoft.FSharp.Collections.FSharpSet<System.DateTime> timeHSet;
          internal NotInSetFilter(Microsoft.FSharp.Collections.FSharpSet<System.DateTime> timeHSet) {
            this.timeHSet = timeHSet;
          }
          public override bool Invoke(System.DateTime t) {
            // True for times not in the main set, so the filter keeps only sub times that are not
            // main times.
            return !Microsoft.FSharp.Collections.SetModule.Contains<System.DateTime>(t,this.timeHSet);
          }
        }
        internal partial class MainLabelMeasure : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<bool,System.DateTime,MisaNo.UI.Primitive.SizeF> {
          /// <summary>
          /// Hold the inputs used to measure a main label's size for a given flag and time.
          /// </summary>
          public Microsoft.FSharp.Core.FSharpFunc<System.DateTime,string> mainFstFmt;
          public Microsoft.FSharp.Core.FSharpFunc<System.DateTime,string> mainFmt;
          public BaseTypes.ChartUIInteraction uiIntera;
          public BaseTypes.IChartStyle style;
          internal MainLabelMeasure(Microsoft.FSharp.Core.FSharpFunc<System.DateTime,string> mainFstFmt, Microsoft.FSharp.Core.FSharpFunc<System.DateTime,string> mainFmt, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style) {
            this.mainFstFmt = mainFstFmt;
            this.mainFmt = mainFmt;
            this.uiIntera = uiIntera;
            this.style = style;
          }
        }
    }
}
