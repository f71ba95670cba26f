/*
 * Builds the settings for a chart's time x-axis, which has two tiers of ticks: main ticks at
 * session starts or from a caller-supplied enumerator, and sub ticks at rounded time steps or at
 * session starts. Each builder is a curried function and runs in two steps. Invoking it with unit
 * builds the tick sequences and chooses a key function and three label functions. The params
 * object it returns, when invoked with unit, passes all of these to toParam together with the
 * style, the UI interaction and the time-to-UI mapper. The key and label classes hold no state and
 * only wrap toDateInt, ToDayHourMinuteText, ToHourMinuteText or the hour number.
 */
namespace Trading.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    public static partial class XAxisUtil
    {
        internal partial class TwoHourSessionAxisBuilder<a, b> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            /// <summary>
            /// First step of the two-hour variant. It uses session starts between FromValue and
            /// ToValue as the only main sequence and rounded times at step 120 as sub ticks. It
            /// then wraps everything in a WideAxisThunk, which builds the final tuple when it is
            /// invoked with unit.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                // The main list is a one-element F# list (Cons onto Empty). toParam receives a
                // list of sequences, but this builder supplies exactly one.
                FSharpList<IEnumerable<DateTime>> enumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<b>(this.sRangeList, this.FromValue, this.ToValue, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                // Unlike the hourly builders, this one takes its key and main label functions from
                // the Wide* classes, not from the date-int and text wrappers in this file.
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.WideDateKeyFunc();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.WideDhmFormatter();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.WideHmFormatter();
                // The step 120 is twice the 60 that the hourly builders pass to enumRoundTime, so
                // sub ticks fall half as often over the same range. Sub labels still show only the
                // hour number.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<b>(this.sRangeList, this.FromValue, this.ToValue, this.timeToInter, 120);
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.WideHourFormatter();
                // The nine arguments follow the same order as the MainSubAxisParams constructor
                // below: time-to-UI mapper, interaction, style, main sequences, key, first-main
                // label, main label, sub sequence, sub label.
                return new XAxisUtil.WideAxisThunk<a>(this.timeToUI, this.uiIntera, this.style, enumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }
        }

        /// <summary>
        /// Key function that turns each main tick into an int through toDateInt.
        /// HourlySessionAxisBuilder passes it as toMainKey, the int key type that toParam&lt;int,
        /// ...&gt; expects.
        /// </summary>
        internal class DateIntKeyOfDateTime : FSharpFunc<DateTime, int>
        {
            internal DateIntKeyOfDateTime()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Label function for the first main tick, built from ToDayHourMinuteText. This gives the
        /// first label more context than the later main ticks, which use HourMinuteFormatter.
        /// </summary>
        internal class DayHourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal DayHourMinuteFormatter() : base()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Label function for main ticks after the first. It uses ToHourMinuteText, which is
        /// shorter than the day-hour-minute text shown on the first tick.
        /// </summary>
        internal class HourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal HourMinuteFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Sub-tick label that shows only the hour of the tick.
        /// </summary>
        internal class HourOfDayLabelFormatter : FSharpFunc<DateTime, string>
        {
            internal HourOfDayLabelFormatter() : base()
            {
            }

            /// <summary>
            /// Gives the 0–23 hour with no padding and no minutes. For example, 09:30 becomes "9"
            /// and 14:45 becomes "14", so two sub ticks within the same hour get the same label.
            /// </summary>
            public override string Invoke(DateTime t)
            {
                DateTime dateTime = t;
                int num = dateTime.Hour;
                int num2 = num;
                return num2.ToString();
            }
        }

        /// <summary>
        /// Second step of HourlySessionAxisBuilder. It holds the values chosen in the first step
        /// and turns them into the final axis tuple only when it is invoked with unit.
        /// </summary>
        internal class MainSubAxisParams<a> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            /// <summary>
            /// Stores the values only. Nothing is enumerated or formatted until Invoke runs.
            /// </summary>
            internal MainSubAxisParams(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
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
            /// Passes every stored value, plus the incoming unit, to toParam&lt;int, DateTime,
            /// a&gt;. The first type argument matches the int keys from toMainKey, and a is the
            /// type of the time-to-UI mapper. The result tuple holds a list of (DateTime, bool)
            /// pairs, a list of DateTimes and three DateTime-to-string functions.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit b)
            {
                return XAxisUtil.toParam<int, DateTime, a>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, b);
            }

            /// <summary>
            /// The fields are public and stay mutable after construction. A change made before
            /// Invoke affects the tuple that toParam builds.
            /// </summary>
            public a timeToUI;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
            /// <summary>
            /// DebuggerBrowsable(Never) hides these fields from debugger variable windows. It does
            /// not change how the code runs.
            /// </summary>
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
        }

        /// <summary>
        /// Builder for an hourly axis. Main ticks fall at session starts, with day-hour-minute text
        /// on the first tick and hour-minute text on later ones. Sub ticks fall at rounded times
        /// with step 60 and show only the hour.
        /// </summary>
        internal class HourlySessionAxisBuilder<a, b> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            /// <summary>
            /// fromTo_0 and fromTo_1 are range bounds in type b, the same type that timeToInter
            /// produces from a DateTime. The session sequences below get both bounds and the
            /// mapper, so their types must agree.
            /// </summary>
            internal HourlySessionAxisBuilder(a timeToUI, FSharpFunc<DateTime, b> timeToInter, b fromTo_0, b fromTo_1, FSharpList<MapperLib.SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style)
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
            /// First step: creates one fresh set of key and label objects per call and returns a
            /// MainSubAxisParams that holds them.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                // The session-start sequence over [fromTo_0, fromTo_1] is the only entry in the
                // main list, as in the two-hour builder.
                FSharpList<IEnumerable<DateTime>> enumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<b>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.DateIntKeyOfDateTime();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.DayHourMinuteFormatter();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.HourMinuteFormatter();
                // Step 60 here, against 120 in the two-hour builder. The sub sequence uses the
                // same session list, bounds and mapper as the main sequence, so both tiers cover
                // one span.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<b>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 60);
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.HourOfDayLabelFormatter();
                // Passes the nine values in constructor order. Swapping mainFstFmt and mainFmt
                // would put the short hour-minute text on the first main tick.
                return new XAxisUtil.MainSubAxisParams<a>(this.timeToUI, this.uiIntera, this.style, enumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }

            public a timeToUI;
            public FSharpFunc<DateTime, b> timeToInter;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public b fromTo_0;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public b fromTo_1;
            public FSharpList<MapperLib.SessionRange> sRangeList;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
        }

        /// <summary>
        /// Key function that EnumByKeyAxisBuilder passes into the caller's enumByKey function. It
        /// maps each DateTime to the int from toDateInt.
        /// </summary>
        internal class SessionDateIntKey : FSharpFunc<DateTime, int>
        {
            internal SessionDateIntKey()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Same toDateInt mapping as SessionDateIntKey, but this instance becomes toMainKey for
        /// toParam rather than an argument of enumByKey.
        /// </summary>
        internal class RoundDateIntKey2 : FSharpFunc<DateTime, int>
        {
            internal RoundDateIntKey2()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// First-main-tick label for EnumByKeyAxisBuilder, built from ToDayHourMinuteText.
        /// </summary>
        internal class SessionDayHourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal SessionDayHourMinuteFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Later-main-tick label for EnumByKeyAxisBuilder. It also uses ToDayHourMinuteText, so the
        /// first and later main ticks in this variant get the same text format.
        /// </summary>
        internal class RoundDayHourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal RoundDayHourMinuteFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Sub-tick label for EnumByKeyAxisBuilder. Here the sub ticks are session starts, labelled
        /// with hour-minute text instead of a bare hour.
        /// </summary>
        internal class SessionHourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal SessionHourMinuteFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Second step of EnumByKeyAxisBuilder. It has the same fields and the same forwarding to
        /// toParam as MainSubAxisParams, and differs only in which builder creates it.
        /// </summary>
        internal class EnumByKeyAxisParams<a> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            internal EnumByKeyAxisParams(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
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
            /// Forwards the stored values and the unit argument to toParam, with int as the key
            /// type because toMainKey returns toDateInt values.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit b)
            {
                return XAxisUtil.toParam<int, DateTime, a>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, b);
            }

            public a timeToUI;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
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
        }

        /// <summary>
        /// Builder whose main ticks come from the caller's enumByKey function instead of session
        /// starts, and whose sub ticks are session starts. The constraint c :
        /// IEnumerable&lt;DateTime&gt; guarantees that enumByKey's result can be used as a main
        /// sequence.
        /// </summary>
        internal class EnumByKeyAxisBuilder<a, b, c> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> where c : IEnumerable<DateTime>
        {
            /// <summary>
            /// Takes the range twice: as the tuple fromTo, which enumByKey receives, and as
            /// fromTo_0 and fromTo_1, which enumSessionStart receives. A caller must give both the
            /// same bounds, or main and sub ticks will span different ranges.
            /// </summary>
            internal EnumByKeyAxisBuilder(a timeToUI, FSharpFunc<DateTime, b> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey, b fromTo_0, b fromTo_1, FSharpList<MapperLib.SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Tuple<b, b> fromTo)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.fromTo_0 = fromTo_0;
                this.fromTo_1 = fromTo_1;
                this.sRangeList = sRangeList;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }

            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                // InvokeFast applies the curried three-argument enumByKey in one call, with the
                // date-int key, the range tuple and timeToInter. The cast to IEnumerable<DateTime>
                // always succeeds because of the constraint on c. The result becomes the only
                // entry in the main list.
                FSharpList<IEnumerable<DateTime>> enumList = FSharpList<IEnumerable<DateTime>>.Cons((IEnumerable<DateTime>) FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new XAxisUtil.SessionDateIntKey(), this.fromTo, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                // The main key given to toParam is also toDateInt, the same mapping that was
                // passed into enumByKey. This keeps the keys of the enumerated main ticks
                // consistent with the keys toParam computes.
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.RoundDateIntKey2();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.SessionDayHourMinuteFormatter();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.RoundDayHourMinuteFormatter();
                // The sub sequence is session starts rather than enumRoundTime, so the step-based
                // rounding used by the hourly builders does not apply in this variant.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumSessionStart<b>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter);
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.SessionHourMinuteFormatter();
                // Returns the second-step object. No labels are formatted until toParam runs
                // inside its Invoke.
                return new XAxisUtil.EnumByKeyAxisParams<a>(this.timeToUI, this.uiIntera, this.style, enumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }

            public a timeToUI;
            public FSharpFunc<DateTime, b> timeToInter;
            /// <summary>
            /// Curried function of key mapper, range tuple and DateTime-to-b mapper that returns
            /// the main tick sequence of type c.
            /// </summary>
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public b fromTo_0;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public b fromTo_1;
            public FSharpList<MapperLib.SessionRange> sRangeList;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
            /// <summary>
            /// Range tuple passed as a whole to enumByKey. Its items are expected to match fromTo_0
            /// and fromTo_1.
            /// </summary>
            public Tuple<b, b> fromTo;
        }

        /// <summary>
        /// Main-tick key for HourlyAxisBuilder. It is the same toDateInt mapping as the other
        /// date-int key classes here.
        /// </summary>
        internal class HourlyDateIntKey : FSharpFunc<DateTime, int>
        {
            internal HourlyDateIntKey()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// First-main-tick label for HourlyAxisBuilder, using day-hour-minute text.
        /// </summary>
        internal class HourlyDayHourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal HourlyDayHourMinuteFormatter() : base()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Later-main-tick label for HourlyAxisBuilder, using the shorter hour-minute text.
        /// </summary>
        internal class HourlyHourMinuteFormatter : FSharpFunc<DateTime, string>
        {
            internal HourlyHourMinuteFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Sub-tick label for HourlyAxisBuilder. It shows the bare hour number, like
        /// HourOfDayLabelFormatter.
        /// </summary>
        internal class HourOfDayLabel : FSharpFunc<DateTime, string>
        {
            internal HourOfDayLabel() : base()
            {
            }

            /// <summary>
            /// For example, 00:15 gives "0" and 23:59 gives "23". Minutes and the date are dropped.
            /// </summary>
            public override string Invoke(DateTime t)
            {
                DateTime dateTime = t;
                int num = dateTime.Hour;
                int num2 = num;
                return num2.ToString();
            }
        }

        /// <summary>
        /// Second step of HourlyAxisBuilder. It stores the chosen values and builds the tuple
        /// through toParam on Invoke.
        /// </summary>
        internal class HourlyAxisParams<a> : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {
            internal HourlyAxisParams(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, FSharpList<IEnumerable<DateTime>> mainEnumList, FSharpFunc<DateTime, int> toMainKey, FSharpFunc<DateTime, string> mainFstFmt, FSharpFunc<DateTime, string> mainFmt, IEnumerable<DateTime> subEnum, FSharpFunc<DateTime, string> subFmt)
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
            /// Passes the nine stored values plus the unit to toParam, as the other params classes
            /// do.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit b)
            {
                return XAxisUtil.toParam<int, DateTime, a>(this.mainEnumList, this.toMainKey, this.mainFstFmt, this.mainFmt, this.subEnum, this.subFmt, this.timeToUI, this.uiIntera, this.style, b);
            }

            public a timeToUI;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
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
        }

        /// <summary>
        /// Hourly builder that sets up the same configuration as HourlySessionAxisBuilder:
        /// session-start main ticks, step-60 rounded sub ticks and bare-hour sub labels. It returns
        /// a HourlyAxisParams.
        /// </summary>
        internal class HourlyAxisBuilder<a, b> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
        {
            internal HourlyAxisBuilder(a timeToUI, FSharpFunc<DateTime, b> timeToInter, b fromTo_0, b fromTo_1, FSharpList<MapperLib.SessionRange> sRangeList, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style)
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
            /// Creates its key and label objects each time it is invoked, so two calls give params
            /// objects that share none of them.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                FSharpList<IEnumerable<DateTime>> enumList = FSharpList<IEnumerable<DateTime>>.Cons(XAxisUtil.enumSessionStart<b>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                FSharpFunc<DateTime, int> toMainKey = new XAxisUtil.HourlyDateIntKey();
                FSharpFunc<DateTime, string> mainFstFmt = new XAxisUtil.HourlyDayHourMinuteFormatter();
                FSharpFunc<DateTime, string> mainFmt = new XAxisUtil.HourlyHourMinuteFormatter();
                // Rounded sub ticks at step 60, over the same session list and bounds as the main
                // sequence.
                IEnumerable<DateTime> subEnum = XAxisUtil.enumRoundTime<b>(this.sRangeList, this.fromTo_0, this.fromTo_1, this.timeToInter, 60);
                FSharpFunc<DateTime, string> subFmt = new XAxisUtil.HourOfDayLabel();
                return new XAxisUtil.HourlyAxisParams<a>(this.timeToUI, this.uiIntera, this.style, enumList, toMainKey, mainFstFmt, mainFmt, subEnum, subFmt);
            }

            public a timeToUI;
            public FSharpFunc<DateTime, b> timeToInter;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public b fromTo_0;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public b fromTo_1;
            public FSharpList<MapperLib.SessionRange> sRangeList;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
        }

        /// <summary>
        /// A stateless toDateInt key, like the other date-int key classes in this file.
        /// </summary>
        internal class DateIntKeyFunction : FSharpFunc<DateTime, int>
        {
            internal DateIntKeyFunction()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// A stateless day-hour-minute label function built from ToDayHourMinuteText.
        /// </summary>
        internal class DayHourMinuteLabelFormatter : FSharpFunc<DateTime, string>
        {
            internal DayHourMinuteLabelFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// A stateless hour-minute label function built from ToHourMinuteText.
        /// </summary>
        internal class HourMinuteLabelFormatter : FSharpFunc<DateTime, string>
        {
            internal HourMinuteLabelFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        internal partial class HourMinuteFormatter2 : FSharpFunc<DateTime, string>
        {
            /// <summary>
            /// Takes no arguments and sets no fields, so every instance behaves the same.
            /// </summary>
            internal HourMinuteFormatter2()
            {
            }
        }
    }
}
