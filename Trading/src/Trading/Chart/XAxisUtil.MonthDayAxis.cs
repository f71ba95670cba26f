/*
 * Builds an x-axis result tuple by feeding a fixed set of key and label functions into a curried
 * parameter factory, one argument at a time. AxisSeriesFactory2 starts the process. When it is
 * given unit, it enumerates dates over its fromTo range and calls AxisLabelBuilder. That result
 * then passes through AxisLabelClosure1, 2 and 3 and finally SeriesAxisWrapper, each stage
 * applying one more argument to the function the stage before returned. The argument order is
 * fixed: date-set list, key function, two label functions, the dates, then one last label
 * function. DeferredAxisSeries holds a finished ResultThunk so it can be run later.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using LabelFunc = Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>;
using KeyFunc = Microsoft.FSharp.Core.FSharpFunc<System.DateTime, int>;
using AxisResult = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;
using ResultThunk = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>>;
using SeriesStage = Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>>>>;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        /// <summary>
        /// Third stage of the chain. It receives the second label function, applies it to the
        /// wrapped stage, and wraps the returned SeriesStage so the next argument is typed as
        /// TDates rather than IEnumerable&lt;DateTime&gt;. The TDates : IEnumerable&lt;DateTime&gt;
        /// constraint is what makes that substitution type-correct.
        /// </summary>
        internal class AxisLabelClosure3<TDates> : FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>>
            where TDates : IEnumerable<DateTime>
        {
            /// <summary>
            /// Partly applied factory that already holds the date sets, the key and the first
            /// label. It is public and mutable, so replacing it after construction changes what
            /// Invoke calls.
            /// </summary>
            public FSharpFunc<LabelFunc, SeriesStage> Stage3Function;

            internal AxisLabelClosure3(FSharpFunc<LabelFunc, SeriesStage> stage3Function)
            {
                Stage3Function = stage3Function;
            }

            public override FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>> Invoke(LabelFunc label)
            {
                SeriesStage next = Stage3Function.Invoke(label);
                return new SeriesAxisWrapper<TDates>(next);
            }
        }

        /// <summary>
        /// Second stage. It applies the first label function to the factory returned by the key
        /// step and hands the remainder to AxisLabelClosure3. Only the TDates type parameter is
        /// carried forward; the function is the only stored value.
        /// </summary>
        internal class AxisLabelClosure2<TDates> : FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>>>
            where TDates : IEnumerable<DateTime>
        {
            public FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, SeriesStage>> Stage2Function;

            internal AxisLabelClosure2(FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, SeriesStage>> stage2Function)
            {
                Stage2Function = stage2Function;
            }

            public override FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>> Invoke(LabelFunc label)
            {
                FSharpFunc<LabelFunc, SeriesStage> next = Stage2Function.Invoke(label);
                return new AxisLabelClosure3<TDates>(next);
            }
        }

        /// <summary>
        /// First stage after the date sets. It applies the key function and returns
        /// AxisLabelClosure2 around the rest. These classes derive from FSharpFunc directly rather
        /// than from an optimized multi-argument closure, so FSharpFunc.InvokeFast calls their
        /// Invoke one argument at a time, and each step allocates one wrapper.
        /// </summary>
        internal class AxisLabelClosure1<TDates> : FSharpFunc<KeyFunc, FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>>>>
            where TDates : IEnumerable<DateTime>
        {
            public FSharpFunc<KeyFunc, FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, SeriesStage>>> Stage1Function;

            internal AxisLabelClosure1(FSharpFunc<KeyFunc, FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, SeriesStage>>> stage1Function)
            {
                Stage1Function = stage1Function;
            }

            public override FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>>> Invoke(KeyFunc key)
            {
                FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, SeriesStage>> next = Stage1Function.Invoke(key);
                return new AxisLabelClosure2<TDates>(next);
            }
        }

        /// <summary>
        /// Outermost function of the chain. It captures timeToUI, uiIntera and style, and when
        /// given the date-set list it wraps the resulting factory in AxisLabelClosure1 so the
        /// remaining arguments can be supplied in turn.
        /// </summary>
        internal class AxisLabelBuilder<TDates, TTimeToUI> : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<KeyFunc, FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>>>>>
            where TDates : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;

            internal AxisLabelBuilder(TTimeToUI timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            public override FSharpFunc<KeyFunc, FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, FSharpFunc<TDates, FSharpFunc<LabelFunc, ResultThunk>>>>> Invoke(FSharpList<IEnumerable<DateTime>> dateSets)
            {
                // The factory is created fresh on every Invoke, so one builder instance can serve
                // different date-set lists.
                FSharpFunc<KeyFunc, FSharpFunc<LabelFunc, FSharpFunc<LabelFunc, SeriesStage>>> factory =
                    XAxisUtil.CreateParamFactory<TTimeToUI>(timeToUI, uiIntera, style, dateSets);
                return new AxisLabelClosure1<TDates>(factory);
            }
        }

        /// <summary>
        /// Key function passed to the builder in the slot right after the date sets; it forwards
        /// each date to toMonthInt unchanged.
        /// </summary>
        internal class MonthIntConverter : KeyFunc
        {
            internal MonthIntConverter()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toMonthInt(t);
            }
        }

        /// <summary>
        /// First label function given to the builder; it formats a date through ToMonthDayText.
        /// </summary>
        internal class MonthDayLabeler : LabelFunc
        {
            internal MonthDayLabeler()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToMonthDayText(t);
            }
        }

        /// <summary>
        /// Second label function given to the builder; it formats a date through ToDayText.
        /// </summary>
        internal class DayLabeler : LabelFunc
        {
            internal DayLabeler()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayText(t);
            }
        }

        /// <summary>
        /// Key function handed directly to enumByKey to produce the TDates argument; it forwards
        /// each date to toDateInt.
        /// </summary>
        internal class DateIntConverter : KeyFunc
        {
            internal DateIntConverter()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Last label function, applied after the dates. It calls ToDayText just as DayLabeler
        /// does, so both return the same text for a given date.
        /// </summary>
        internal class DayOnlyLabeler : LabelFunc
        {
            internal DayOnlyLabeler()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayText(t);
            }
        }

        /// <summary>
        /// Deferred starting point of the build. The fields hold every input, and nothing is
        /// enumerated or labelled until Invoke receives unit.
        /// </summary>
        internal class AxisSeriesFactory2<TTimeToUI, TInter, TDates> : FSharpFunc<Unit, ResultThunk>
            where TDates : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;
            public FSharpFunc<DateTime, TInter> timeToInter;
            public FSharpFunc<KeyFunc, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TDates>>> enumByKey;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
            /// <summary>
            /// Range of TInter values, the type timeToInter produces. It is passed unchanged to
            /// both enumerations in Invoke.
            /// </summary>
            public Tuple<TInter, TInter> fromTo;

            internal AxisSeriesFactory2(
                TTimeToUI timeToUI,
                FSharpFunc<DateTime, TInter> timeToInter,
                FSharpFunc<KeyFunc, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TDates>>> enumByKey,
                BaseTypes.ChartUIInteraction uiIntera,
                BaseTypes.IChartStyle style,
                Tuple<TInter, TInter> fromTo)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }

            /// <summary>
            /// Each call creates a new builder and new converter and labeler instances and reruns
            /// both enumerations; nothing is cached between calls.
            /// </summary>
            public override ResultThunk Invoke(Unit unitVar)
            {
                var builder = new AxisLabelBuilder<TDates, TTimeToUI>(timeToUI, uiIntera, style);
                // The date-set list holds exactly one element: the sequence EnumByKeyRange returns
                // for timeToInter, enumByKey and fromTo, with the trailing null passed as is.
                FSharpList<IEnumerable<DateTime>> dateSets = FSharpList<IEnumerable<DateTime>>.Cons(
                    XAxisUtil.EnumByKeyRange<TDates, TInter>(timeToInter, enumByKey, fromTo, null),
                    FSharpList<IEnumerable<DateTime>>.Empty);
                var monthKey = new MonthIntConverter();
                var monthDayLabel = new MonthDayLabeler();
                var dayLabel = new DayLabeler();
                // Applies enumByKey to DateIntConverter, then fromTo, then timeToInter to get the
                // TDates argument. This runs before the builder is invoked.
                TDates dates = FSharpFunc<KeyFunc, Tuple<TInter, TInter>>.InvokeFast<FSharpFunc<DateTime, TInter>, TDates>(
                    enumByKey, new DateIntConverter(), fromTo, timeToInter);
                LabelFunc dayOnlyLabel = new DayOnlyLabeler();
                // One InvokeFast call applies the first five arguments: dateSets, monthKey,
                // monthDayLabel, dayLabel and dates. InvokeFast overloads take at most five
                // arguments, so the sixth, dayOnlyLabel, is applied with a plain Invoke. The
                // result is a ResultThunk that still has to be called with unit to produce the
                // axis tuple.
                return FSharpFunc<FSharpList<IEnumerable<DateTime>>, KeyFunc>
                    .InvokeFast<LabelFunc, LabelFunc, TDates, FSharpFunc<LabelFunc, ResultThunk>>(
                        builder, dateSets, monthKey, monthDayLabel, dayLabel, dates)
                    .Invoke(dayOnlyLabel);
            }
        }

        /// <summary>
        /// Wraps a ResultThunk so it can be stored and run later. Invoke passes its unit argument
        /// straight through and returns the tuple unchanged, computing nothing itself.
        /// </summary>
        internal class DeferredAxisSeries : FSharpFunc<Unit, AxisResult>
        {
            public ResultThunk Stage6Function;

            internal DeferredAxisSeries(ResultThunk stage6Function)
            {
                Stage6Function = stage6Function;
            }

            public override AxisResult Invoke(Unit unitVar)
            {
                return Stage6Function.Invoke(unitVar);
            }
        }
    }
}
