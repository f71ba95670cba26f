/*
 * Builds the day-level x-axis for a chart as a chain of curried F# function objects.
 * AxisPipelineClosure is the entry point. When invoked with unit, it computes a main date sequence
 * through EnumByKeyRange and a finer sequence through enumByKey keyed by toDateInt, both over the
 * same fromTo range. It then feeds these, a month key selector and three formatters, one argument
 * at a time, into AxisLabelClosure. AxisLabelClosure hands the remaining arguments to a KeyBinder.
 * The Deferred* classes are adapters: each applies one argument to a wrapped factory straight away
 * and returns the next adapter, ending in a unit thunk that yields the axis result.
 */
using static Trading.Chart.BaseTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using AxisResult = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;
using ResultThunk = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>>;
using LabelStage = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>>>;
using EnumStage = Microsoft.FSharp.Core.FSharpFunc<System.Collections.Generic.IEnumerable<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>>>>;

namespace Trading.Chart
{
    public static partial class XAxisUtil
    {
        /// <summary>
        /// First link of the label chain, holding the UI context until the main date list arrives.
        /// Its nested signature fixes the order of the later arguments: an int key selector, two
        /// formatters, the sub-date sequence, then the sub-label formatter.
        /// </summary>
        internal class AxisLabelClosure<TDates, TTimeToUI> : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, LabelStage>>>>> where TDates : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;

            internal AxisLabelClosure(TTimeToUI timeToUI, ChartUIInteraction uiIntera, IChartStyle style)
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            public override FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, LabelStage>>>> Invoke(FSharpList<IEnumerable<DateTime>> arg00)
            {
                // The main dates meet the stored context only here, so CreateParamFactory runs
                // once per Invoke call rather than at construction.
                var paramFactory = XAxisUtil.CreateParamFactory<TTimeToUI>(timeToUI, uiIntera, style, arg00);
                // KeyBinder takes over all the remaining curried arguments. TDates is carried
                // through so the sub-date sequence keeps its concrete type.
                return new XAxisUtil.KeyBinder<TDates>(paramFactory);
            }
        }

        /// <summary>
        /// Key selector that delegates to toMonthInt. In the day pipeline it is the first argument
        /// applied after the main date list.
        /// </summary>
        internal class MonthIntSelector : FSharpFunc<DateTime, int>
        {
            internal MonthIntSelector()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toMonthInt(t);
            }
        }

        /// <summary>
        /// Formatter that delegates to ToMonthDayText, applied as the first of the two formatters
        /// after the month key.
        /// </summary>
        internal class MonthDayFormatter2 : FSharpFunc<DateTime, string>
        {
            internal MonthDayFormatter2()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToMonthDayText(t);
            }
        }

        /// <summary>
        /// Formatter that delegates to ToDayText, applied as the second formatter after the month
        /// key.
        /// </summary>
        internal class DayStringFormatter : FSharpFunc<DateTime, string>
        {
            internal DayStringFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayText(t);
            }
        }

        /// <summary>
        /// Key selector that delegates to toDateInt, used to enumerate the sub-date sequence one
        /// date at a time.
        /// </summary>
        internal class DateIntSelector2 : FSharpFunc<DateTime, int>
        {
            internal DateIntSelector2()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toDateInt(t);
            }
        }

        /// <summary>
        /// Formatter that delegates to ToDayText, applied as the final sub-label argument of the
        /// chain.
        /// </summary>
        internal class DayLabelFormatter : FSharpFunc<DateTime, string>
        {
            internal DayLabelFormatter()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToDayText(t);
            }
        }

        /// <summary>
        /// Entry closure that captures everything the day axis needs. All enumeration waits until
        /// it is invoked with unit, so constructing it does no date work, and each Invoke
        /// recomputes both date sequences.
        /// </summary>
        internal class AxisPipelineClosure<TTimeToUI, TInter, TDates> : FSharpFunc<Unit, ResultThunk> where TDates : IEnumerable<DateTime>
        {
            public TTimeToUI timeToUI;
            public FSharpFunc<DateTime, TInter> timeToInter;
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TDates>>> enumByKey;
            public ChartUIInteraction uiIntera;
            public IChartStyle style;
            /// <summary>
            /// Start and end in the intermediate representation. Both the main and the sub date
            /// sequences are enumerated over this same range.
            /// </summary>
            public Tuple<TInter, TInter> fromTo;

            internal AxisPipelineClosure(TTimeToUI timeToUI, FSharpFunc<DateTime, TInter> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TInter, TInter>, FSharpFunc<FSharpFunc<DateTime, TInter>, TDates>>> enumByKey, ChartUIInteraction uiIntera, IChartStyle style, Tuple<TInter, TInter> fromTo)
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }

            public override ResultThunk Invoke(Unit unitVar0)
            {
                var labels = new XAxisUtil.AxisLabelClosure<TDates, TTimeToUI>(timeToUI, uiIntera, style);
                // The main dates are wrapped in a one-element F# list because AxisLabelClosure
                // takes a list of sequences. The last argument of EnumByKeyRange is passed as null
                // here.
                var mainDates = FSharpList<IEnumerable<DateTime>>.Cons((IEnumerable<DateTime>)XAxisUtil.EnumByKeyRange<TDates, TInter>(timeToInter, enumByKey, fromTo, null), FSharpList<IEnumerable<DateTime>>.Empty);
                var monthKey = new XAxisUtil.MonthIntSelector();
                var monthDayLabel = new XAxisUtil.MonthDayFormatter2();
                var dayLabel = new XAxisUtil.DayStringFormatter();
                // Sub dates come straight from enumByKey, applied in its curried order: key
                // selector, then range, then the time-to-intermediate converter.
                TDates subDates = enumByKey.Invoke(new XAxisUtil.DateIntSelector2()).Invoke(fromTo).Invoke(timeToInter);
                FSharpFunc<DateTime, string> subLabel = new XAxisUtil.DayLabelFormatter();
                // The arguments must be applied in exactly this order to match AxisLabelClosure's
                // nested signature. The returned thunk still has to be invoked with unit to obtain
                // the AxisResult.
                return labels.Invoke(mainDates).Invoke(monthKey).Invoke(monthDayLabel).Invoke(dayLabel).Invoke(subDates).Invoke(subLabel);
            }
        }

        /// <summary>
        /// Last adapter, which forwards the unit argument to the wrapped thunk, so the AxisResult
        /// is produced only when the caller invokes it.
        /// </summary>
        internal class DeferredTupleClosure : ResultThunk
        {
            public ResultThunk TupleFactory;

            internal DeferredTupleClosure(ResultThunk tupleFactory)
            {
                this.TupleFactory = tupleFactory;
            }

            public override AxisResult Invoke(Unit arg60)
            {
                return TupleFactory.Invoke(arg60);
            }
        }

        /// <summary>
        /// Takes the final formatter, applies it to the wrapped stage at once, and wraps the
        /// resulting thunk.
        /// </summary>
        internal class DeferredLabelClosure : LabelStage
        {
            public LabelStage LabelFactory;

            internal DeferredLabelClosure(LabelStage labelFactory)
            {
                this.LabelFactory = labelFactory;
            }

            public override ResultThunk Invoke(FSharpFunc<DateTime, string> arg50)
            {
                var result = LabelFactory.Invoke(arg50);
                return new XAxisUtil.DeferredTupleClosure(result);
            }
        }

        /// <summary>
        /// Adapts a TDates argument to an EnumStage, which expects IEnumerable&lt;DateTime&gt;. The
        /// upcast in Invoke always succeeds because of the TDates constraint.
        /// </summary>
        internal class DeferredEnumClosure<TDates> : FSharpFunc<TDates, LabelStage> where TDates : IEnumerable<DateTime>
        {
            public EnumStage EnumFactory;

            internal DeferredEnumClosure(EnumStage enumFactory)
            {
                this.EnumFactory = enumFactory;
            }

            public override LabelStage Invoke(TDates arg40)
            {
                var labelStage = EnumFactory.Invoke((IEnumerable<DateTime>)arg40);
                return new XAxisUtil.DeferredLabelClosure(labelStage);
            }
        }

        /// <summary>
        /// Takes the second formatter, applies it to the wrapped factory, and returns the adapter
        /// that expects the date sequence.
        /// </summary>
        internal class DeferredFormatClosure<TDates> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, LabelStage>> where TDates : IEnumerable<DateTime>
        {
            public FSharpFunc<FSharpFunc<DateTime, string>, EnumStage> FormatFactory;

            internal DeferredFormatClosure(FSharpFunc<FSharpFunc<DateTime, string>, EnumStage> formatFactory)
            {
                this.FormatFactory = formatFactory;
            }

            public override FSharpFunc<TDates, LabelStage> Invoke(FSharpFunc<DateTime, string> arg30)
            {
                var enumStage = FormatFactory.Invoke(arg30);
                return new XAxisUtil.DeferredEnumClosure<TDates>(enumStage);
            }
        }

        internal partial class DeferredPartialClosure<TDates> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, LabelStage>>> where TDates : IEnumerable<DateTime>
        {
            /// <summary>
            /// Factory that takes two formatters in turn. Each adapter further down the chain holds
            /// the partly applied result of the one before it.
            /// </summary>
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, EnumStage>> PartialFactory;

            internal DeferredPartialClosure(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, EnumStage>> partialFactory)
            {
                this.PartialFactory = partialFactory;
            }

            /// <summary>Takes the first label formatter and hands on the link that takes the second.</summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, LabelStage>> Invoke(FSharpFunc<DateTime, string> arg20)
            {
                // PartialFactory is applied immediately. Among these adapters, only the final unit
                // call is deferred.
                return new XAxisUtil.DeferredFormatClosure<TDates>(PartialFactory.Invoke(arg20));
            }
        }
    }
}
