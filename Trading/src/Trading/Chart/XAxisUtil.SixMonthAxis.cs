/*
 * Builds the x-axis description for a six-month chart view by applying a curried axis factory one
 * argument at a time. AxisSeriesFactory enumerates two date series over one shared range with
 * enumByKey: a half-year keyed series for the tick list and a month keyed series for the sub
 * dates. It feeds these through ChartAxisBuilder and the binder classes, together with a year key,
 * year-month text and month-name text. Each binder applies one argument to the function that
 * CreateParamFactory returned and wraps the rest in the next binder, so the dates argument can be
 * typed TDates instead of IEnumerable<DateTime>. The arguments must come in a fixed order: tick
 * series, main key, main label format, sub label format, sub dates, UI label function, then Unit,
 * which yields the five-part tuple.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


namespace Trading.Chart
{
    using TOD_price = Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>;

    public static partial class XAxisUtil
    {
        /// <summary>
        /// Fourth stage of the chain: binds the sub label format, here the month name.
        /// SeriesAxisFactory then takes the sub dates.
        /// </summary>
        /// <summary>Takes the dates as TDates and hands them on as IEnumerable&lt;DateTime&gt;.</summary>
        internal class SeriesAxisFactory<TDates> : FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>> where TDates : IEnumerable<DateTime>
        {
            /// <summary>
            /// The remainder of the curried factory once tick series, main key and both label
            /// formats are bound; it still takes the dates as IEnumerable&lt;DateTime&gt;, then the
            /// UI label function, then Unit.
            /// </summary>
            public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>> bound;

            internal SeriesAxisFactory(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>> bound)
            {
                this.bound = bound;
            }

            /// <summary>
            /// dates reaches bound through the IEnumerable&lt;DateTime&gt; constraint on TDates.
            /// The returned function still needs the UI label function and then Unit before any
            /// tuple exists.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>> Invoke(TDates dates)
            {
                return bound.Invoke(dates);
            }
        }

        /// <summary>
        /// Binds the sub label format (month-name text in AxisSeriesFactory) and hands the rest to
        /// a SeriesAxisFactory, so the next argument, the dates, is typed TDates.
        /// </summary>
        internal class PartialBinderWithLabel<TDates>
            : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>
            where TDates : IEnumerable<DateTime>
        {
            /// <summary>
            /// The factory after tick series, main key and main label format are bound; its next
            /// argument is the sub label format.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> ClosureStage3;

            internal PartialBinderWithLabel(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> closureStage3) : base()
            {
                this.ClosureStage3 = closureStage3;
            }

            /// <summary>
            /// Applying ClosureStage3 runs one step of the curried factory; the wrapper around its
            /// result changes only the static type of the dates parameter, not what is computed.
            /// </summary>
            public override FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> Invoke(FSharpFunc<DateTime, string> subFormat)
            {
                FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> bound = ClosureStage3.Invoke(subFormat);
    
                FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>> result = new XAxisUtil.SeriesAxisFactory<TDates>(bound);

               return result;
            }
        }

        /// <summary>
        /// Binds the main label format (year-month text in AxisSeriesFactory) and hands the rest on
        /// as a PartialBinderWithLabel.
        /// </summary>
        internal class PartialBinderWithInterval<TDates>
            : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>
            where TDates : IEnumerable<DateTime>
        {
            /// <summary>
            /// The factory after tick series and main key are bound; it takes the main label format
            /// next, then the sub label format.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> ClosureStage2;

            internal PartialBinderWithInterval(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> closureStage2) : base()
            {
                this.ClosureStage2 = closureStage2;
            }

            /// <summary>
            /// mainFormat and the later subFormat share the type DateTime to string, so only their
            /// position in the chain tells them apart.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> Invoke(FSharpFunc<DateTime, string> mainFormat)
            {
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> bound = ClosureStage2.Invoke(mainFormat);
                
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>>> result = new XAxisUtil.PartialBinderWithLabel<TDates>(bound);

                return result;
            }
        }

        /// <summary>
        /// First binder after ChartAxisBuilder: takes the int key selector used as the main key
        /// (the year key in AxisSeriesFactory) and passes the rest to a PartialBinderWithInterval.
        /// </summary>
        internal class PartialBinderWithKey<TDates>
            : FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>
            where TDates : IEnumerable<DateTime>
        {
            /// <summary>
            /// The function returned by CreateParamFactory, which already holds the tick series,
            /// timeToUI, uiIntera and style; its first remaining argument is the main key.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> ClosureStage1;

            internal PartialBinderWithKey(FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> closureStage1) : base()
            {
                this.ClosureStage1 = closureStage1;
            }

            /// <summary>
            /// Applies the main key and re-wraps, so the chain keeps its TDates-typed dates
            /// argument.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> Invoke(FSharpFunc<DateTime, int> mainKey)
            {
                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> bound = ClosureStage1.Invoke(mainKey);

                FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>>>> result = new XAxisUtil.PartialBinderWithInterval<TDates>(bound);

                return result;
            }
        }

        /// <summary>
        /// Entry of the chain: it holds the values CreateParamFactory needs besides the tick
        /// series, and it starts the binder chain once it is given that list.
        /// </summary>
        internal class ChartAxisBuilder<TDates, TTimeToUI>
            : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>>
            where TDates : IEnumerable<DateTime>
        {

            /// <summary>
            /// timeToUI, uiIntera and style are handed unchanged to CreateParamFactory on every
            /// Invoke and are not read anywhere else here.
            /// </summary>
            public TTimeToUI timeToUI;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;

            internal ChartAxisBuilder(TTimeToUI timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style) : base()
            {
                this.timeToUI = timeToUI;
                this.uiIntera = uiIntera;
                this.style = style;
            }

            /// <summary>
            /// Each call invokes CreateParamFactory again with the given list, so one builder can
            /// serve several tick series lists; the list goes on unchanged, with no check for an
            /// empty list here.
            /// </summary>
            public override FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> Invoke(FSharpList<IEnumerable<DateTime>> tickSeries)
            {
                FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> factory
                    = XAxisUtil.CreateParamFactory<TTimeToUI>(timeToUI, uiIntera, style, tickSeries);
                
                FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, TOD_price>>>>>> result = new XAxisUtil.PartialBinderWithKey<TDates>(factory);
                
                return result;
            }
        }

        /// <summary>
        /// Key function for half-year grouping via to6MonthInt; AxisSeriesFactory uses it to choose
        /// the tick series dates.
        /// </summary>
        internal sealed class SixMonthKeySelector : FSharpFunc<DateTime, int>
        {
            internal SixMonthKeySelector() : base()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.to6MonthInt(t);
            }
        }

        /// <summary>
        /// Key function via toYearInt; AxisSeriesFactory passes it as the main key.
        /// </summary>
        internal sealed class YearKeySelector2 : FSharpFunc<DateTime, int>
        {
            internal YearKeySelector2() : base()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toYearInt(t);
            }
        }

        /// <summary>
        /// Label function via ToYearMonthText; AxisSeriesFactory passes it as the main label
        /// format.
        /// </summary>
        internal sealed class YearMonthLabelSelector : FSharpFunc<DateTime, string>
        {
            internal YearMonthLabelSelector() : base()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToYearMonthText(t);
            }
        }

        /// <summary>
        /// Returns ToMonthText, as MonthNameLabelFormatter does, so the sub label and the UI label
        /// built in AxisSeriesFactory give the same text for a given date.
        /// </summary>
        internal sealed class MonthNameLabelSelector : FSharpFunc<DateTime, string>
        {
            internal MonthNameLabelSelector() : base()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToMonthText(t);
            }
        }

        /// <summary>
        /// Key function via toMonthInt; AxisSeriesFactory uses it to choose the sub dates.
        /// </summary>
        internal sealed class MonthKeySelector : FSharpFunc<DateTime, int>
        {
            internal MonthKeySelector() : base()
            {
            }

            public override int Invoke(DateTime t)
            {
                return XAxisUtil.toMonthInt(t);
            }
        }

        /// <summary>
        /// Used as the last label argument (t2UI) in AxisSeriesFactory; its output matches
        /// MonthNameLabelSelector for the same date.
        /// </summary>
        internal sealed class MonthNameLabelFormatter : FSharpFunc<DateTime, string>
        {
            internal MonthNameLabelFormatter() : base()
            {
            }

            public override string Invoke(DateTime t)
            {
                return XAxisUtil.ToMonthText(t);
            }
        }

        /// <summary>
        /// Holds the inputs needed to enumerate dates over fromTo. When invoked with Unit, it runs
        /// the whole six-month chain and returns the final Unit function.
        /// </summary>
        internal class AxisSeriesFactory<TTimeToUI, TKey, TDates>
            : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
            where TDates : IEnumerable<DateTime>
        {

            public TTimeToUI timeToUI;
            /// <summary>
            /// Maps a DateTime into the TKey space that fromTo uses; it is always the last argument
            /// given to enumByKey.
            /// </summary>
            public FSharpFunc<DateTime, TKey> timeToInter;
            /// <summary>
            /// Curried enumerator: an int key selector, then the (from, to) range, then
            /// timeToInter, giving the dates; Invoke calls it twice with different keys.
            /// </summary>
            public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TKey, TKey>, FSharpFunc<FSharpFunc<DateTime, TKey>, TDates>>> enumByKey;
            public BaseTypes.ChartUIInteraction uiIntera;
            public BaseTypes.IChartStyle style;
            /// <summary>
            /// One range serves both enumerations, so the tick series and the month dates cover the
            /// same span.
            /// </summary>
            public Tuple<TKey, TKey> fromTo;

            internal AxisSeriesFactory(TTimeToUI timeToUI, FSharpFunc<DateTime, TKey> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<TKey, TKey>, FSharpFunc<FSharpFunc<DateTime, TKey>, TDates>>> enumByKey, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Tuple<TKey, TKey> fromTo)
                : base()
            {
                this.timeToUI = timeToUI;
                this.timeToInter = timeToInter;
                this.enumByKey = enumByKey;
                this.uiIntera = uiIntera;
                this.style = style;
                this.fromTo = fromTo;
            }

            /// <summary>
            /// Returns a function of Unit, not the tuple; the tuple is built only when that
            /// function is called. Each call enumerates twice and creates a new ChartAxisBuilder,
            /// so repeated calls redo all of that work.
            /// </summary>
            public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar0)
            {
                XAxisUtil.ChartAxisBuilder<TDates, TTimeToUI> builder = new XAxisUtil.ChartAxisBuilder<TDates, TTimeToUI>(timeToUI, uiIntera, style);
    
                // The tick series is a one-element list holding the half-year keyed dates.
                // InvokeFast applies all three arguments at once when enumByKey is an F# optimized
                // multi-argument closure, and one at a time otherwise, with the same result.
                FSharpList<IEnumerable<DateTime>> list = FSharpList<IEnumerable<DateTime>>.Cons(FSharpFunc<FSharpFunc<DateTime, int>, Tuple<TKey, TKey>>.InvokeFast<FSharpFunc<DateTime, TKey>, TDates>(enumByKey, new XAxisUtil.SixMonthKeySelector(), fromTo, timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
                XAxisUtil.YearKeySelector2 yearKey = new XAxisUtil.YearKeySelector2();
                XAxisUtil.YearMonthLabelSelector yearMonthLabel = new XAxisUtil.YearMonthLabelSelector();
                XAxisUtil.MonthNameLabelSelector monthLabel = new XAxisUtil.MonthNameLabelSelector();

                // Second enumeration over the same range with the month key; these dates become
                // the sub dates of the axis.
                TDates monthDates = FSharpFunc<FSharpFunc<DateTime, int>, Tuple<TKey, TKey>>.InvokeFast<FSharpFunc<DateTime, TKey>, TDates>(enumByKey, new XAxisUtil.MonthKeySelector(), fromTo, timeToInter);
                FSharpFunc<DateTime, string> t2ui = new XAxisUtil.MonthNameLabelFormatter();
                // The locals below only name each argument. The call that follows must apply them
                // in the curried order: tick series, main key, main format, sub format, sub dates,
                // UI label function.
                XAxisUtil.ChartAxisBuilder<TDates, TTimeToUI> axisBuilder = builder;
                FSharpList<IEnumerable<DateTime>> list2 = list;
                FSharpFunc<DateTime, int> mainKey = yearKey;
                FSharpFunc<DateTime, string> mainFormat = yearMonthLabel;
                FSharpFunc<DateTime, string> subFormat = monthLabel;
                TDates subDates = monthDates;
                FSharpFunc<DateTime, string> t2UI = t2ui;

                // Each Invoke peels off one binder. Swapping mainFormat and subFormat would still
                // compile, because both map DateTime to string, but month names would then appear
                // where year-month text is expected.
                return axisBuilder.Invoke(list2).Invoke(mainKey).Invoke(mainFormat).Invoke(subFormat).Invoke(subDates).Invoke(t2UI);
            }
        }

        /// <summary>
        /// Adds nothing to the stored function: each Invoke makes exactly one call to ClosureStage6
        /// with the same Unit and returns its tuple unchanged.
        /// </summary>
        internal class DeferredAxisFactory2 : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
        {

            /// <summary>
            /// The Unit to tuple function whose work is run on each Invoke; its type matches what
            /// AxisSeriesFactory.Invoke returns.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> ClosureStage6;

            internal DeferredAxisFactory2(FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> closureStage6) : base()
            {
                this.ClosureStage6 = closureStage6;
            }

            /// <summary>
            /// The tuple is produced here, at call time, by whatever ClosureStage6 computes; this
            /// class caches nothing.
            /// </summary>
            public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit unitVar)
            {
                return ClosureStage6.Invoke(unitVar);
            }
        }
    }
}
