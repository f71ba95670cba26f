/*
 * Builds deferred parameter sets for multi-hour chart X axes, each handed to XAxisUtil.toParam.
 * Three factory closures (session-key, round-time 360 and round-time 180) do the same thing when
 * invoked with unit. Each builds a one-element list of main tick times, a date-int key function,
 * two main label formatters, a sub tick sequence and a sub label formatter. It wraps these in a
 * matching parameter closure, and invoking that closure with unit calls toParam. The call order is
 * therefore factory, then parameter closure, then toParam. No state is shared between instances
 * beyond the references passed to each constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.MapperLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {

        /// <summary>
        /// Second-stage closure for the session-key axis: it only holds the values computed by
        /// SessionKeyAxisFactory.Invoke and forwards them unchanged to toParam.
        /// </summary>
        internal class SessionKeyAxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>
        {
            /// <summary>
            /// Kept as an opaque generic value and passed through to toParam as its TTimeToUI
            /// argument; nothing here calls or inspects it.
            /// </summary>
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// The list of main tick sequences; the factory always builds it with exactly one
            /// element. Hidden from debugger variable windows, like the other captured values
            /// below.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            /// <summary>
            /// Maps each main tick time to the int key given to toParam; its int result fixes the
            /// first type argument of that call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            /// <summary>
            /// Forwarded to toParam just before mainFmt, keeping the same argument order as the
            /// constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFmt;

            /// <summary>
            /// Sub tick times, built from the session ranges by enumSessionStart.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> subFmt;

            /// <summary>
            /// Stores every argument as given with no null or range check, so invalid values
            /// surface only when Invoke reaches toParam.
            /// </summary>
            internal SessionKeyAxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, String> mainFstFmt, FSharpFunc<DateTime, String> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, String> subFmt)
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
            /// Ignores its own role and passes the stored fields plus the unit argument straight to
            /// toParam. Each call recomputes the result, so calling it twice runs toParam twice.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>> Invoke(Unit unitVar)
            {
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt, timeToUI, uiIntera, style, unitVar);
            }
        }

        /// <summary>
        /// First-stage closure for the session-key axis. TEnum is constrained to
        /// IEnumerable&lt;DateTime&gt; so that the sequence returned by enumByKey can be stored in
        /// a list of IEnumerable&lt;DateTime&gt;.
        /// </summary>
        internal class SessionKeyAxisFactory<TTimeToUI, TInter, TEnum> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>> where TEnum : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;

            public FSharpFunc<DateTime, TInter> timeToInter;

            /// <summary>
            /// Curried function taking a key selector, then a (from, to) pair, then a time
            /// converter, and returning the main tick sequence. It is applied to all three
            /// arguments at once in Invoke.
            /// </summary>
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TEnum>>> enumByKey;

            /// <summary>
            /// Lower bound of the range passed to enumSessionStart; RangeEnd is the matching upper
            /// bound. Both are in the TInter space produced by timeToInter.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter RangeStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter RangeEnd;

            /// <summary>
            /// Session ranges used to generate the sub tick sequence.
            /// </summary>
            public FSharpList<SessionRange> sRangeList;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Range used only for the main tick sequence through enumByKey; the sub ticks use
            /// RangeStart and RangeEnd instead, so the two may differ.
            /// </summary>
            public Tuple<TInter, TInter> fromTo;

            internal SessionKeyAxisFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TEnum>>> enumByKey, TInter rangeStart, TInter rangeEnd, FSharpList<SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style, Tuple<TInter, TInter> fromTo)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.RangeStart = rangeStart;
                this.RangeEnd = rangeEnd;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }

            /// <summary>
            /// Builds every component fresh on each call, including new formatter instances, and
            /// returns a new SessionKeyAxisParams rather than calling toParam itself.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>> Invoke(Unit unitVar0)
            {
                // InvokeFast applies the curried enumByKey to three arguments in one step: a new
                // DateIntKeyFunc, fromTo and timeToInter. Consing the result onto Empty gives a
                // list of exactly one sequence.
                FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(FSharpFunc<FSharpFunc<DateTime, int>, Tuple<TInter, TInter>>.InvokeFast<FSharpFunc<DateTime, TInter>, TEnum>(enumByKey, new XAxisUtil.DateIntKeyFunc(), fromTo, timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.DateIntSelectorFunc();
                FSharpFunc<DateTime, String> mainFstFmt = new XAxisUtil.DayHourMinuteLabelFunc();
                FSharpFunc<DateTime, String> mainFmt = new XAxisUtil.DhmLabelFunc();
                // Sub ticks come from the session ranges clipped by RangeStart and RangeEnd,
                // converted through timeToInter.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumSessionStart<TInter>(sRangeList, RangeStart, RangeEnd, timeToInter);
                FSharpFunc<DateTime, String> subFmt = new XAxisUtil.HourMinuteLabelFunc();
                // timeToUI, uiIntera and style are passed on untouched so the second stage can
                // hand them to toParam.
                return new XAxisUtil.SessionKeyAxisParams<TTimeToUI>(timeToUI, uiIntera, style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Key function used by RoundTime360AxisFactory: returns toDateInt of the time with no
        /// other processing.
        /// </summary>
        internal class MainDateIntKey : FSharpFunc<DateTime, int>
        {
            internal MainDateIntKey()
            {
            }

            /// <summary>
            /// Stateless, so a fresh instance per factory call behaves the same as a shared one.
            /// </summary>
            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Main label formatter for the 360 axis, passed to toParam ahead of MainHmLabel.
        /// </summary>
        internal class MainDhmLabel : FSharpFunc<DateTime, String>
        {
            internal MainDhmLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Second main label formatter for the 360 axis; it delegates entirely to ToHourMinuteText.
        /// </summary>
        internal class MainHmLabel : FSharpFunc<DateTime, String>
        {
            internal MainHmLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Sub tick label for the 360 axis: the hour of day alone, as an unpadded integer.
        /// </summary>
        internal class MainHourLabel : FSharpFunc<DateTime, String>
        {
            internal MainHourLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                // Hour is 0 to 23, so 07:45 yields "7" and 14:30 yields "14"; minutes are dropped.
                // The intermediate locals only copy the value.
                DateTime time = t;
                int hour = time.Hour;
                int hourValue = hour;
                return hourValue.ToString();
            }
        }

        /// <summary>
        /// Second-stage closure for the 360 round-time axis, with the same fields and forwarding as
        /// SessionKeyAxisParams.
        /// </summary>
        internal class RoundTime360AxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>
        {
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Always a one-element list holding the session-start sequence built by
            /// RoundTime360AxisFactory.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFmt;

            /// <summary>
            /// Sub ticks produced by enumRoundTime with 360 as its last argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> subFmt;

            internal RoundTime360AxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, String> mainFstFmt, FSharpFunc<DateTime, String> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, String> subFmt)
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

            public override Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>> Invoke(Unit unitVar)
            {
                // Forwards everything to toParam with int as the key type, matching the toMainKey
                // field.
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt, timeToUI, uiIntera, style, unitVar);
            }
        }

        /// <summary>
        /// First-stage closure for the 360 round-time axis. Unlike the session-key factory it takes
        /// no enumByKey or fromTo, and both tick sequences come from the session ranges.
        /// </summary>
        internal class RoundTime360AxisFactory<TTimeToUI, TInter> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>>
        {
            public TTimeToUI timeToUI;

            public FSharpFunc<DateTime, TInter> timeToInter;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter RangeStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter RangeEnd;

            /// <summary>
            /// Used twice in Invoke: once for the main session-start ticks and once for the sub
            /// round-time ticks.
            /// </summary>
            public FSharpList<SessionRange> sRangeList;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            internal RoundTime360AxisFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, TInter rangeStart, TInter rangeEnd, FSharpList<SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.RangeStart = rangeStart;
                this.RangeEnd = rangeEnd;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            /// <summary>
            /// Each call allocates new formatter instances and new sequences and returns them
            /// wrapped in RoundTime360AxisParams. toParam does not run until that wrapper is
            /// invoked.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>> Invoke(Unit unitVar0)
            {
                // Session starts here become the main ticks. The session-key axis uses the same
                // enumSessionStart call for its sub ticks instead.
                FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<TInter>(sRangeList, RangeStart, RangeEnd, timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.MainDateIntKey();
                FSharpFunc<DateTime, String> mainFstFmt = new XAxisUtil.MainDhmLabel();
                FSharpFunc<DateTime, String> mainFmt = new XAxisUtil.MainHmLabel();
                // The only line that differs from RoundTime180AxisFactory apart from the label
                // classes: 360 is the final argument to enumRoundTime.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<TInter>(sRangeList, RangeStart, RangeEnd, timeToInter, 360);
                FSharpFunc<DateTime, String> subFmt = new XAxisUtil.MainHourLabel();
                return new XAxisUtil.RoundTime360AxisParams<TTimeToUI>(timeToUI, uiIntera, style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Key function for the 180 axis, with the same body as MainDateIntKey.
        /// </summary>
        internal class RoundDateIntKey : FSharpFunc<DateTime, int>
        {
            internal RoundDateIntKey()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Main label formatter for the 180 axis, passed to toParam ahead of RoundHmLabel.
        /// </summary>
        internal class RoundDhmLabel : FSharpFunc<DateTime, String>
        {
            internal RoundDhmLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Second main label formatter for the 180 axis, delegating to ToHourMinuteText.
        /// </summary>
        internal class RoundHmLabel : FSharpFunc<DateTime, String>
        {
            internal RoundHmLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Sub tick label for the 180 axis; like MainHourLabel, it writes only the hour with no
        /// leading zero.
        /// </summary>
        internal class RoundHourLabel : FSharpFunc<DateTime, String>
        {
            internal RoundHourLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                // For 00:15 the result is "0"; for 23:59 it is "23".
                DateTime time = t;
                int hour = time.Hour;
                int hourValue = hour;
                return hourValue.ToString();
            }
        }

        /// <summary>
        /// Second-stage closure for the 180 round-time axis, with the same shape and behaviour as
        /// RoundTime360AxisParams.
        /// </summary>
        internal class RoundTime180AxisParams<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>
        {
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Always a one-element list built by RoundTime180AxisFactory from enumSessionStart.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFmt;

            /// <summary>
            /// Sub ticks produced by enumRoundTime with 180 as its last argument.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> subFmt;

            internal RoundTime180AxisParams(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, String> mainFstFmt, FSharpFunc<DateTime, String> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, String> subFmt)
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

            public override Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>> Invoke(Unit unitVar)
            {
                // Passes the stored values and unit on to toParam with int as the key type.
                return XAxisUtil.toParam<int, DateTime, TTimeToUI>(mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt, timeToUI, uiIntera, style, unitVar);
            }
        }

        /// <summary>
        /// First-stage closure for the 180 round-time axis. Its fields and construction match
        /// RoundTime360AxisFactory.
        /// </summary>
        internal class RoundTime180AxisFactory<TTimeToUI, TInter> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>>
        {
            public TTimeToUI timeToUI;

            public FSharpFunc<DateTime, TInter> timeToInter;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter RangeStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TInter RangeEnd;

            public FSharpList<SessionRange> sRangeList;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// Stores the references without validation; RangeStart and RangeEnd are in the TInter
            /// space produced by timeToInter.
            /// </summary>
            internal RoundTime180AxisFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, TInter rangeStart, TInter rangeEnd, FSharpList<SessionRange> sRangeList, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.RangeStart = rangeStart;
                this.RangeEnd = rangeEnd;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            /// <summary>
            /// Builds the same kind of components as the 360 factory, but uses the Round* formatter
            /// classes and passes 180 to enumRoundTime.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>> Invoke(Unit unitVar0)
            {
                // Main ticks are the session starts within RangeStart to RangeEnd, wrapped in a
                // single-element list.
                FSharpList<IEnumerable<DateTime>> mainEnumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<TInter>(sRangeList, RangeStart, RangeEnd, timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.RoundDateIntKey();
                FSharpFunc<DateTime, String> mainFstFmt = new XAxisUtil.RoundDhmLabel();
                FSharpFunc<DateTime, String> mainFmt = new XAxisUtil.RoundHmLabel();
                // Same arguments as the sub tick call in the 360 factory except for the value 180.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<TInter>(sRangeList, RangeStart, RangeEnd, timeToInter, 180);
                FSharpFunc<DateTime, String> subFmt = new XAxisUtil.RoundHourLabel();
                return new XAxisUtil.RoundTime180AxisParams<TTimeToUI>(timeToUI, uiIntera, style, mainEnumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Key function returning toDateInt of the time, with the same body as MainDateIntKey and
        /// RoundDateIntKey.
        /// </summary>
        internal class PlainDateIntKey : FSharpFunc<DateTime, int>
        {
            internal PlainDateIntKey()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Formatter delegating to ToDayHourMinuteText, matching MainDhmLabel.
        /// </summary>
        internal class PlainDhmLabel : FSharpFunc<DateTime, String>
        {
            internal PlainDhmLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Formatter delegating to ToHourMinuteText, matching MainHmLabel.
        /// </summary>
        internal class PlainHmLabel : FSharpFunc<DateTime, String>
        {
            internal PlainHmLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Hour-only label with the same result as MainHourLabel: 0 to 23, unpadded.
        /// </summary>
        internal class PlainHourLabel : FSharpFunc<DateTime, String>
        {
            internal PlainHourLabel()
            {
            }

            public override string Invoke(DateTime t)
            {
                // 09:00 gives "9"; the copies into time, hour and hourValue do not change the
                // value.
                DateTime time = t;
                int hour = time.Hour;
                int hourValue = hour;
                return hourValue.ToString();
            }
        }

        internal partial class MinuteAxisThunk<TTimeToUI> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, Boolean>>, FSharpList<DateTime>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>, FSharpFunc<DateTime, String>>>
        {
            /// <summary>
            /// Holds the same nine values as the other parameter closures: three passed-through
            /// context references, a one-element-style list of main tick sequences, a key function,
            /// two main formatters, a sub tick sequence and a sub formatter.
            /// </summary>
            public TTimeToUI timeToUI;

            public ChartUIInteraction uiIntera;

            public IChartStyle style;

            /// <summary>
            /// List of main tick sequences, hidden from debugger views like the other captured
            /// values in this class.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<IEnumerable<DateTime>> mainEnumList;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, int> toMainKey;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFstFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> mainFmt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<DateTime> subEnum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<DateTime, String> subFmt;

            /// <summary>
            /// Copies each argument into the public field of the same name without checks; the
            /// fields stay mutable after construction.
            /// </summary>
            internal MinuteAxisThunk(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, String> mainFstFmt, FSharpFunc<DateTime, String> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, String> subFmt)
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
        }
    }
}
