/*
 * Builds minute-scale x-axis tick settings for session-based charts, with one factory each for
 * half-hour, fifteen-minute and ten-minute sub-ticks. Each factory holds the session list, two
 * range bounds of type TInter, a DateTime-to-TInter converter, an opaque TTimeToUI value, the UI
 * interaction and the style. Invoking a factory with unit builds the main tick sequences, an int
 * key function, two main-label formatters, a sub-tick sequence and a sub-label formatter. It packs
 * these into a Prebuilt*AxisParams object, and invoking that object with unit passes every stored
 * value to toParam. The work is therefore split across two unit calls, and toParam runs only at
 * the second.
 */
using static Trading.Chart.MapperLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using static Trading.Chart.BaseTypes;
using System.Diagnostics;
namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        internal partial class HourMinuteFormatter2 : FSharpFunc<DateTime, string>
        {
            /// <summary>
            /// Delegates to ToHourMinuteText. The half-hour factory uses this as its sub-label
            /// formatter, so half-hour sub-ticks get full hour-minute text instead of the bare
            /// minute number that the other two factories print.
            /// </summary>
            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Holds one complete set of axis inputs from the half-hour factory and delays the toParam
        /// call until it is invoked with unit. The fields are written only in the constructor, so
        /// every Invoke sends the same values to toParam.
        /// </summary>
        internal class PrebuiltHalfHourAxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            /// <summary>
            /// Opaque value passed unchanged to toParam as its TTimeToUI argument; nothing here
            /// reads it.
            /// </summary>
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// List of main tick sequences, head first. From the half-hour factory it holds one
            /// sequence: the session starts from enumSessionStart.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            /// <summary>
            /// Maps each main tick to an int key. toParam is instantiated with int as the key type,
            /// so the key function and that type argument must agree.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            /// <summary>
            /// Formatter kept separately from mainFmt and passed to toParam ahead of it. Both go to
            /// toParam, and toParam decides which label each is applied to.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFmt;

            /// <summary>
            /// Sub-tick times that the half-hour factory gets from enumRoundTime with 30 as its
            /// last argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            /// <summary>
            /// Formatter for sub-tick labels; from the half-hour factory it is
            /// HourMinuteFormatter2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> subFmt;

            /// <summary>
            /// Stores the nine arguments exactly as given, with no checks. A null passes straight
            /// through to toParam at Invoke time.
            /// </summary>
            internal PrebuiltHalfHourAxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
                this.mainEnumList = mainEnumList;
                this.toMainKey = toMainKey;
                this.mainFstFmt = mainFstFmt;
                this.mainFmt = mainFmt;
                this.subEnum = subEnum;
                this.subFmt = subFmt;
            }

            /// <summary>
            /// Passes the fields to toParam in a fixed order, with unitVar last. No result is
            /// cached here, so each call runs toParam again on the same stored enumerables.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit unitVar)
            {
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, unitVar);
            }
        }

        /// <summary>
        /// First stage of the half-hour axis. Its Invoke returns a new PrebuiltHalfHourAxisParams
        /// instead of calling toParam, so the caller gets a unit function it can run later.
        /// </summary>
        internal class SessionHalfHourAxisFactory<TTimeToUI, TInter> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            /// <summary>
            /// Opaque value copied into each prebuilt params object this factory creates.
            /// </summary>
            public TTimeToUI timeToUI;

            /// <summary>
            /// Converts DateTime to TInter, the type of both bounds. It is passed to
            /// enumSessionStart and enumRoundTime, so every sequence built here shares one
            /// conversion.
            /// </summary>
            public FSharpFunc<DateTime, TInter> timeToInter;

            /// <summary>
            /// First range bound. It is always passed before fromTo_1 to both enumerators, so
            /// swapping the two fields changes the range those calls see.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter fromTo_0;

            /// <summary>
            /// Second range bound, always the argument after fromTo_0 in the enumerator calls.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter fromTo_1;

            /// <summary>
            /// Session ranges passed as the first argument to both enumSessionStart and
            /// enumRoundTime.
            /// </summary>
            public FSharpList<SessionRange> sRangeList;

            /// <summary>
            /// Forwarded through the prebuilt object to toParam; this class never reads it.
            /// </summary>
            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Stores the seven captured values as given. Nothing is computed until Invoke.
            /// </summary>
            internal SessionHalfHourAxisFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, TInter fromTo_0, TInter fromTo_1, FSharpList<SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.fromTo_0 = fromTo_0;
                this.fromTo_1 = fromTo_1;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            /// <summary>
            /// Each call reads the current field values and creates new formatter objects and new
            /// enumerables. Changing a public field after construction therefore affects the next
            /// Invoke, but not a prebuilt object that already exists.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                // The main list has a single entry, the session-start sequence. Unlike the
                // fifteen- and ten-minute factories, no 60-minute sequence is added here.
                FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.DateIntKeyFunction();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.DayHourMinuteLabelFormatter();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.HourMinuteLabelFormatter();
                // Sub-ticks come from enumRoundTime with 30. The other factories pass 15 and 10
                // here, and pass 60 for their second main sequence.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 30);
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.HourMinuteFormatter2();
                // Wraps the built values without calling toParam. The TTimeToUI, interaction and
                // style fields are passed in the order the constructor expects.
                return new XAxisUtil.PrebuiltHalfHourAxisParams<TTimeToUI>(this.timeToUI, this.uiIntera, this.style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Returns toDateInt(t). The fifteen-minute factory uses it as the main key function,
        /// matching the int key type that toParam is instantiated with.
        /// </summary>
        internal class DateKeyFormatter : FSharpFunc<DateTime, int>
        {
            internal DateKeyFormatter()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Delegates to ToDayHourMinuteText; the fifteen-minute factory passes it as mainFstFmt.
        /// </summary>
        internal class DayHourMinuteFormatter2 : FSharpFunc<DateTime, string>
        {
            internal DayHourMinuteFormatter2()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Delegates to ToHourMinuteText; the fifteen-minute factory passes it as mainFmt.
        /// </summary>
        internal class HourMinuteLabelFormatter2 : FSharpFunc<DateTime, string>
        {
            internal HourMinuteLabelFormatter2()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Labels a sub-tick with only its Minute component, with no hour and no zero padding. For
        /// example, 09:45 gives "45", 10:05 gives "5" and 11:00 gives "0".
        /// </summary>
        internal class MinuteLabelFormatter : FSharpFunc<DateTime, string>
        {
            internal MinuteLabelFormatter()
            {
            }

            /// <summary>
            /// Minute is always in 0..59, so the label is one or two digits.
            /// </summary>
            public override string Invoke(DateTime t)
            {
                DateTime dateTime = t;
                int minute = dateTime.Minute;
                int num = minute;
                return num.ToString();
            }
        }

        /// <summary>
        /// Same shape and forwarding as the half-hour holder. The fifteen-minute factory creates
        /// it, so mainEnumList holds two sequences here.
        /// </summary>
        internal class PrebuiltFifteenMinuteAxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> subFmt;

            /// <summary>
            /// Stores the nine arguments unchanged; the instance keeps no other state.
            /// </summary>
            internal PrebuiltFifteenMinuteAxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
                this.mainEnumList = mainEnumList;
                this.toMainKey = toMainKey;
                this.mainFstFmt = mainFstFmt;
                this.mainFmt = mainFmt;
                this.subEnum = subEnum;
                this.subFmt = subFmt;
            }

            /// <summary>
            /// Forwards every field plus unitVar to toParam&lt;int, DateTime, TTimeToUI&gt;,
            /// running toParam afresh on each call.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit unitVar)
            {
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, unitVar);
            }
        }

        /// <summary>
        /// First stage of the fifteen-minute axis. It differs from the half-hour factory in its
        /// two-sequence main list, its sub interval of 15 and its minute-only sub labels.
        /// </summary>
        internal class SessionFifteenMinuteAxisFactory<TTimeToUI, TInter> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            public TTimeToUI timeToUI;

            /// <summary>
            /// DateTime-to-TInter converter shared by all three enumerator calls in Invoke.
            /// </summary>
            public FSharpFunc<DateTime, TInter> timeToInter;

            /// <summary>
            /// Lower-position bound passed first to every enumerator call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter fromTo_0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter fromTo_1;

            public FSharpList<SessionRange> sRangeList;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Stores the captured values; no sequences are built until Invoke.
            /// </summary>
            internal SessionFifteenMinuteAxisFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, TInter fromTo_0, TInter fromTo_1, FSharpList<SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.fromTo_0 = fromTo_0;
                this.fromTo_1 = fromTo_1;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            /// <summary>
            /// Builds fresh formatters and enumerables on each call and returns them wrapped,
            /// without calling toParam.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                // The main list holds two sequences, in order: session starts, then enumRoundTime
                // with 60. Both use the same session list, bounds and converter, so they cover the
                // same range.
                FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumRoundTime<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 60), FSharpList<IEnumerable<DateTime>>.Empty));
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.DateKeyFormatter();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.DayHourMinuteFormatter2();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.HourMinuteLabelFormatter2();
                // Sub-ticks come from enumRoundTime with 15. Paired with the minute formatter
                // below, a sub-tick at 10:15 is labelled "15".
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 15);
                // Sub labels show only the minute, so a sub-tick relies on the main labels for its
                // hour.
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.MinuteLabelFormatter();
                return new XAxisUtil.PrebuiltFifteenMinuteAxisParams<TTimeToUI>(this.timeToUI, this.uiIntera, this.style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Returns toDateInt(t); the ten-minute factory uses it as the main key function.
        /// </summary>
        internal class DateKeyValueFormatter : FSharpFunc<DateTime, int>
        {
            internal DateKeyValueFormatter()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Delegates to ToDayHourMinuteText; the ten-minute factory passes it as mainFstFmt.
        /// </summary>
        internal class DayHourMinuteLabelFormatter2 : FSharpFunc<DateTime, string>
        {
            internal DayHourMinuteLabelFormatter2()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Delegates to ToHourMinuteText; the ten-minute factory passes it as mainFmt.
        /// </summary>
        internal class HourMinuteTextFormatter : FSharpFunc<DateTime, string>
        {
            internal HourMinuteTextFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Returns only the Minute as an unpadded number, the same output as MinuteLabelFormatter.
        /// For example, 14:50 gives "50" and 14:00 gives "0".
        /// </summary>
        internal class MinuteTextFormatter : FSharpFunc<DateTime, string>
        {
            internal MinuteTextFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                DateTime dateTime = t;
                int minute = dateTime.Minute;
                int num = minute;
                return num.ToString();
            }
        }

        /// <summary>
        /// Holder created by the ten-minute factory. It stores the built values and defers toParam
        /// to Invoke, the same way the other holders do.
        /// </summary>
        internal class PrebuiltTenMinuteAxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> subFmt;

            /// <summary>
            /// Copies the arguments into the public fields without validation.
            /// </summary>
            internal PrebuiltTenMinuteAxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
                this.mainEnumList = mainEnumList;
                this.toMainKey = toMainKey;
                this.mainFstFmt = mainFstFmt;
                this.mainFmt = mainFmt;
                this.subEnum = subEnum;
                this.subFmt = subFmt;
            }

            /// <summary>
            /// Runs toParam on the stored values each time it is invoked with unit.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit unitVar)
            {
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, unitVar);
            }
        }

        /// <summary>
        /// First stage of the ten-minute axis. It matches the fifteen-minute factory except that
        /// the sub interval is 10 and it uses its own formatter instances, which give the same
        /// output.
        /// </summary>
        internal class SessionTenMinuteAxisFactory<TTimeToUI, TInter> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            public TTimeToUI timeToUI;

            /// <summary>
            /// Converter from DateTime to TInter, used for every sequence this factory builds.
            /// </summary>
            public FSharpFunc<DateTime, TInter> timeToInter;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter fromTo_0;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter fromTo_1;

            public FSharpList<SessionRange> sRangeList;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Stores the captured values; all construction of sequences happens in Invoke.
            /// </summary>
            internal SessionTenMinuteAxisFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, TInter fromTo_0, TInter fromTo_1, FSharpList<SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.fromTo_0 = fromTo_0;
                this.fromTo_1 = fromTo_1;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            /// <summary>
            /// Builds new enumerables and formatter objects on each call, then wraps them
            /// unexecuted.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                // Session starts come first in the list, followed by enumRoundTime with 60, the
                // same main list the fifteen-minute factory builds.
                FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumRoundTime<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 60), FSharpList<IEnumerable<DateTime>>.Empty));
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.DateKeyValueFormatter();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.DayHourMinuteLabelFormatter2();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.HourMinuteTextFormatter();
                // Sub-ticks come from enumRoundTime with 10. A sub-tick at 09:40 is labelled "40"
                // by the minute formatter.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<TInter>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 10);
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.MinuteTextFormatter();
                // Returns the deferred holder; toParam runs only when the caller invokes that
                // holder with unit.
                return new XAxisUtil.PrebuiltTenMinuteAxisParams<TTimeToUI>(this.timeToUI, this.uiIntera, this.style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Returns toDateInt(t), giving the same int key as DateKeyFormatter and
        /// DateKeyValueFormatter.
        /// </summary>
        internal class DateKeyIndexFormatter : FSharpFunc<DateTime, int>
        {
            internal DateKeyIndexFormatter()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Delegates to ToDayHourMinuteText, like DayHourMinuteFormatter2.
        /// </summary>
        internal class DayHourMinuteTextFormatter : FSharpFunc<DateTime, string>
        {
            internal DayHourMinuteTextFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Delegates to ToHourMinuteText, like the other hour-minute formatters here.
        /// </summary>
        internal class HourMinuteValueFormatter : FSharpFunc<DateTime, string>
        {
            internal HourMinuteValueFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Returns t.Minute as an unpadded string; for example, 08:05 gives "5".
        /// </summary>
        internal class MinuteValueFormatter : FSharpFunc<DateTime, string>
        {
            internal MinuteValueFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                DateTime dateTime = t;
                int minute = dateTime.Minute;
                int num = minute;
                return num.ToString();
            }
        }

        /// <summary>
        /// Holder of the same shape as the other three. Whatever the constructor receives is what
        /// toParam gets when the holder is invoked with unit.
        /// </summary>
        internal class PrebuiltDefaultAxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> mainFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, string> subFmt;

            /// <summary>
            /// Assigns each argument to its matching field with no checks or copies.
            /// </summary>
            internal PrebuiltDefaultAxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
                this.mainEnumList = mainEnumList;
                this.toMainKey = toMainKey;
                this.mainFstFmt = mainFstFmt;
                this.mainFmt = mainFmt;
                this.subEnum = subEnum;
                this.subFmt = subFmt;
            }

            /// <summary>
            /// Passes mainEnumList, toMainKey, the three formatters, subEnum, timeToUI, uiIntera,
            /// style and unitVar to toParam in that order, and returns toParam's tuple unchanged.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit unitVar)
            {
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, unitVar);
            }
        }
    }
}
