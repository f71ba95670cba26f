/*
 * Builds the day-level x-axis tick plan for a chart. TickPlanFactory, when invoked with unit, sets
 * a month-number key and month-day, day and day-only label functions beside two date sequences
 * that the supplied enumByKey function produces over the fromTo range. It feeds them through a
 * chain of curried function objects into CreateParamFactory. Each wrapper class takes one
 * argument, forwards it to the inner curried function and wraps what remains, so callers can pass
 * a concrete TSeq where the inner function expects IEnumerable<DateTime>. The result is still a
 * function of unit returning the AxisLines tuple.
 */
using System;
using System.Collections.Generic;
using static Trading.Chart.BaseTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using DateText = Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>;
using AxisLines = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        /// <summary>Takes the tick sequence as TSeq and hands it on as IEnumerable&lt;DateTime&gt;.</summary>
        internal class EnumClosureFour<TSeq> : FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>> where TSeq : IEnumerable<DateTime>
        {
            /// <summary>
            /// Remainder of the curried chain after the key and both label arguments, with its
            /// sequence slot typed as IEnumerable&lt;DateTime&gt;.
            /// </summary>
            public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>> next;

            internal EnumClosureFour(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>> next)
            {
                this.next = next;
            }

            /// <summary>
            /// TSeq is constrained to IEnumerable&lt;DateTime&gt;, so the same object is passed on
            /// as that type; an FSharpFunc class has no variance, so this adapter is what makes the
            /// types line up.
            /// </summary>
            public override FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>> Invoke(TSeq seq)
            {
                return next.Invoke(seq);
            }
        }

        /// <summary>
        /// Applies the sub-label argument to ThirdStep and wraps the returned function so its next
        /// parameter is TSeq rather than IEnumerable&lt;DateTime&gt;.
        /// </summary>
        internal class ThirdStageWrapper<TSeq> : FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>
            where TSeq : IEnumerable<DateTime>
        {
            public FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>> ThirdStep;

            internal ThirdStageWrapper(FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>> thirdStep)
            {
                this.ThirdStep = thirdStep;
            }

            public override FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>> Invoke(DateText subLabel)
            {
                // The sub-label is applied at once; only the sequence argument still needs
                // retyping, which EnumClosureFour handles.
                FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>> next = ThirdStep.Invoke(subLabel);
                return new EnumClosureFour<TSeq>(next);
            }
        }

        /// <summary>
        /// Same pattern one step earlier: applies the main label and hands the remaining chain to
        /// ThirdStageWrapper.
        /// </summary>
        internal class SecondStageWrapper<TSeq> : FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>
            where TSeq : IEnumerable<DateTime>
        {
            public FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>> SecondStep;

            internal SecondStageWrapper(FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>> secondStep)
            {
                this.SecondStep = secondStep;
            }

            public override FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>> Invoke(DateText mainLabel)
            {
                FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>> next = SecondStep.Invoke(mainLabel);
                return new ThirdStageWrapper<TSeq>(next);
            }
        }

        /// <summary>
        /// Outermost retyping step: applies the key function (toKey) and wraps the remainder in
        /// SecondStageWrapper.
        /// </summary>
        internal class FirstStageWrapper<TSeq> : FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>>
            where TSeq : IEnumerable<DateTime>
        {
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>> FirstStep;

            internal FirstStageWrapper(FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>> firstStep)
            {
                this.FirstStep = firstStep;
            }

            public override FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>> Invoke(FSharpFunc<DateTime, int> toKey)
            {
                FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>> next = FirstStep.Invoke(toKey);
                return new SecondStageWrapper<TSeq>(next);
            }
        }

        /// <summary>
        /// Head of the chain. It captures timeToUI, uiIntera and style at construction and takes
        /// the series list as its first argument. The arguments that follow are, in order: key
        /// function, main label, sub label, tick sequence, another label, then unit.
        /// </summary>
        internal class SeriesLabelPipeline<TSeq, TTimeToUI> : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>>>
            where TSeq : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;

            internal SeriesLabelPipeline(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            public override FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>> Invoke(FSharpList<IEnumerable<DateTime>> series)
            {
                // CreateParamFactory returns a chain whose sequence slot is IEnumerable<DateTime>;
                // wrapping it in FirstStageWrapper exposes that slot as TSeq so the result matches
                // this class's base type.
                FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>>>> first =
                    XAxisUtil.CreateParamFactory<TTimeToUI>(timeToUI, uiIntera, style, series);
                return new FirstStageWrapper<TSeq>(first);
            }
        }

        /// <summary>
        /// Key function that maps a time to XAxisUtil.toMonthInt; TickPlanFactory passes it as the
        /// main key.
        /// </summary>
        internal class MonthIntFunc : FSharpFunc<DateTime, int>
        {
            internal MonthIntFunc()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toMonthInt(t);
            }
        }

        /// <summary>
        /// Main label: formats a time with XAxisUtil.ToMonthDayText.
        /// </summary>
        internal class MonthDayLabelFunc : FSharpFunc<DateTime, string>
        {
            internal MonthDayLabelFunc()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToMonthDayText(t);
            }
        }

        /// <summary>
        /// Sub label: formats a time with XAxisUtil.ToDayText.
        /// </summary>
        internal class DayLabelFunc : FSharpFunc<DateTime, string>
        {
            internal DayLabelFunc()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayText(t);
            }
        }

        /// <summary>
        /// Key function that maps a time to XAxisUtil.toDateInt; it is the key handed to enumByKey
        /// to produce the tick sequence.
        /// </summary>
        internal class DateIntFunc : FSharpFunc<DateTime, int>
        {
            internal DateIntFunc()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Formats with XAxisUtil.ToDayText, the same mapping as DayLabelFunc, and is supplied as
        /// the final label argument.
        /// </summary>
        internal class DayOnlyLabelFunc : FSharpFunc<DateTime, string>
        {
            internal DayOnlyLabelFunc()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayText(t);
            }
        }

        /// <summary>
        /// Holds everything needed to plan day-level ticks between the two TInter bounds in fromTo.
        /// The enumByKey field takes a key function, the range and the time-to-TInter conversion,
        /// and returns a TSeq of times.
        /// </summary>
        internal class TickPlanFactory<TTimeToUI, TInter, TSeq> : FSharpFunc<Unit, FSharpFunc<Unit, AxisLines>>
            where TSeq : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;
            public FSharpFunc<DateTime, TInter> timeToInter;
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TSeq>>> enumByKey;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;
            public Tuple<TInter, TInter> fromTo;

            internal TickPlanFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter,
                FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TSeq>>> enumByKey,
                ChartUIInteraction uiIntera, IChartStyle style, Tuple<TInter, TInter> fromTo)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }

            /// <summary>
            /// Each call builds a fresh pipeline, series list and tick sequence; nothing is cached
            /// between calls, so enumByKey runs again every time.
            /// </summary>
            public override FSharpFunc<Unit, AxisLines> Invoke(Unit unit)
            {
                SeriesLabelPipeline<TSeq, TTimeToUI> pipeline = new SeriesLabelPipeline<TSeq, TTimeToUI>(timeToUI, uiIntera, style);
                // The series list holds exactly one sequence, the result of EnumByKeyRange over
                // fromTo.
                FSharpList<IEnumerable<DateTime>> series = FSharpList<IEnumerable<DateTime>>.Cons(
                    XAxisUtil.EnumByKeyRange<TSeq, TInter>(timeToInter, enumByKey, fromTo, null),
                    FSharpList<IEnumerable<DateTime>>.Empty);
                // Month numbers serve as the main key, while the tick sequence below is keyed by
                // toDateInt, pairing coarse month groups with finer date ticks.
                FSharpFunc<DateTime, int> mainKey = new MonthIntFunc();
                DateText mainLabel = new MonthDayLabelFunc();
                DateText subLabel = new DayLabelFunc();
                // Applies enumByKey to three arguments in one call: the date-int key, the fromTo
                // range and timeToInter.
                TSeq ticks = FSharpFunc<FSharpFunc<DateTime, int>, Tuple<TInter, TInter>>.InvokeFast<FSharpFunc<DateTime, TInter>, TSeq>(
                    enumByKey, new DateIntFunc(), fromTo, timeToInter);
                DateText dayLabel = new DayOnlyLabelFunc();
                // InvokeFast applies the pipeline to series, mainKey, mainLabel, subLabel and
                // ticks, in the parameter order the wrapper chain expects. Swapping the two
                // DateText arguments would still compile but exchange the labels. The trailing
                // Invoke supplies dayLabel and leaves a function of unit returning AxisLines.
                return FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<DateTime, int>>
                    .InvokeFast<DateText, DateText, TSeq, FSharpFunc<DateText, FSharpFunc<Unit, AxisLines>>>(
                        pipeline, series, mainKey, mainLabel, subLabel, ticks)
                    .Invoke(dayLabel);
            }
        }

        /// <summary>
        /// Maps a time to XAxisUtil.toDateInt, the same key DateIntFunc produces.
        /// </summary>
        internal class DateIntKeyFunc : FSharpFunc<DateTime, int>
        {
            internal DateIntKeyFunc()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Also maps a time to XAxisUtil.toDateInt; it has no state, so separate instances behave
        /// identically.
        /// </summary>
        internal class DateIntSelectorFunc : FSharpFunc<DateTime, int>
        {
            internal DateIntSelectorFunc()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Formats a time with XAxisUtil.ToDayHourMinuteText.
        /// </summary>
        internal class DayHourMinuteLabelFunc : FSharpFunc<DateTime, string>
        {
            internal DayHourMinuteLabelFunc()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Same formatting as DayHourMinuteLabelFunc, through XAxisUtil.ToDayHourMinuteText.
        /// </summary>
        internal class DhmLabelFunc : FSharpFunc<DateTime, string>
        {
            internal DhmLabelFunc()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayHourMinuteText(t);
            }
        }

        /// <summary>
        /// Formats a time with XAxisUtil.ToHourMinuteText, leaving out the day part that the two
        /// classes above include.
        /// </summary>
        internal class HourMinuteLabelFunc : FSharpFunc<DateTime, string>
        {
            internal HourMinuteLabelFunc()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }
    }
}
