/*
 * Builds the inputs for a month-level chart time axis as a chain of curried F# function objects.
 * When TimeAxisBuilder is invoked with unit, it enumerates the range once grouped by month and
 * once in full, and picks year as the coarser key along with three date formatters. It hands all
 * of these, one argument at a time, to SeriesLabelBuilder, which ends in a function that still
 * waits for unit before producing the tuple of date/flag pairs, dates and three formatters. The
 * thunk classes each consume one argument per Invoke, so that functions written over
 * IEnumerable<DateTime> can be called with the generic sequence type c.
 */
namespace Trading.Chart {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Reflection;
  using Unit = Microsoft.FSharp.Core.Unit;
  using DT = System.DateTime;
  using clusteredIntList = Microsoft.FSharp.Collections.FSharpList<System.Collections.Generic.IEnumerable<System.DateTime>>;
  public static partial class XAxisUtil {
    /// <summary>
    /// Closure over everything needed for a month axis. Invoking it with unit runs the steps in
    /// Invoke but returns another unit function rather than the tuple, so a caller needs two unit
    /// applications to reach the result.
    /// </summary>
    internal class TimeAxisBuilder<a, b, c>
      : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>> where c : IEnumerable<DT> {
      /// <summary>
      /// Passed unchanged to SeriesLabelBuilder and from there to CreateParamFactory; this class
      /// never reads it itself.
      /// </summary>
      public a timeToUI;
      /// <summary>
      /// Maps a date to the key type b; it goes to both enumByKey and EnumByKeyRange together with
      /// fromTo.
      /// </summary>
      public FSharpFunc<DT, b> timeToInter;

      /// <summary>
      /// Curried enumerator: given an int key selector, a pair of b bounds and the date-to-b
      /// mapping, it yields a c sequence of dates. Invoke calls it with the month key selector to
      /// build the month series.
      /// </summary>
      public FSharpFunc<FSharpFunc<DT, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DT, b>, c>>> enumByKey;

      public BaseTypes.ChartUIInteraction uiIntera;

      public BaseTypes.IChartStyle style;

      /// <summary>
      /// Bounds in b units shared by the month enumeration and EnumByKeyRange, so both sequences
      /// are asked for the same span.
      /// </summary>
      public Tuple<b, b> fromTo;

      internal TimeAxisBuilder(a timeToUI, FSharpFunc<DT, b> timeToInter, FSharpFunc<FSharpFunc<DT, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DT, b>, c>>> enumByKey, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Tuple<b, b> fromTo) {
        this.timeToUI = timeToUI;
        this.timeToInter = timeToInter;
        this.enumByKey = enumByKey;
        this.uiIntera = uiIntera;
        this.style = style;
        this.fromTo = fromTo;
      }

      /// <summary>
      /// The steps before the return are independent of one another; the only ordering that matters
      /// is in the return, where InvokeFast applies five arguments and a separate Invoke then
      /// applies day as the sixth.
      /// </summary>
      public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>> Invoke(Unit unitVar0) {
        SeriesLabelBuilder<c, a> labelBuilder = new SeriesLabelBuilder<c, a>(timeToUI, uiIntera, style);
        // Wraps the month-keyed enumeration in a one-element F# list, so the label builder
        // receives exactly one series. The cast is needed because enumByKey returns c while the
        // list holds IEnumerable<DateTime>.
        clusteredIntList monthSeries = FSharpList<IEnumerable<DT>>.Cons((IEnumerable<DT>)FSharpFunc<FSharpFunc<DT, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DT, b>, c>(enumByKey, (FSharpFunc<DT, int>)new MonthKeySelector2(), fromTo, timeToInter), FSharpList<IEnumerable<DT>>.Empty);
        FSharpFunc<DT, int> yearKey = new YearKeySelector3();
        FSharpFunc<DT, string> ymd = new YmdFormatter();
        FSharpFunc<DT, string> md = new MdFormatter();
        // The full date sequence over fromTo, supplied below as the fifth argument.
        c dates = XAxisUtil.EnumByKeyRange<c, b>(timeToInter, enumByKey, fromTo, null);
        FSharpFunc<DT, string> day = new DayFormatter();
        // Arguments follow SeriesLabelBuilder's curried order: series list, year key,
        // year-month-day formatter, month-day formatter, dates, then day formatter. ymd, md and
        // day share one type, so swapping any two would still compile but would put each formatter
        // in the wrong slot.
        return FSharpFunc<clusteredIntList, FSharpFunc<DT, int>>.InvokeFast<FSharpFunc<DT, string>, FSharpFunc<DT, string>, c, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>(labelBuilder, monthSeries, yearKey, ymd, md, dates).Invoke(day);
      }
    }

    /// <summary>
    /// Int key selector handed to enumByKey; it returns toMonthInt of the date and is what makes
    /// the single series month-based.
    /// </summary>
    internal class MonthKeySelector2 : FSharpFunc<DT, int> {
      internal MonthKeySelector2() {
      }

      public override int Invoke(DT t) {
        return XAxisUtil.toMonthInt(t);
      }
    }

    /// <summary>
    /// Year key, applied as the second argument to the label builder after the month series list.
    /// </summary>
    internal class YearKeySelector3 : FSharpFunc<DT, int> {
      internal YearKeySelector3() {
      }

      public override int Invoke(DT t) {
        return XAxisUtil.toYearInt(t);
      }
    }

    /// <summary>
    /// Formatter from ToYearMonthDayText, supplied as the third argument of the label chain.
    /// </summary>
    internal class YmdFormatter : FSharpFunc<DT, string> {
      internal YmdFormatter() {
      }

      public override string Invoke(DT t) {
        return XAxisUtil.ToYearMonthDayText(t);
      }
    }

    /// <summary>
    /// Formatter from ToMonthDayText, supplied as the fourth argument of the label chain.
    /// </summary>
    internal class MdFormatter : FSharpFunc<DT, string> {
      internal MdFormatter() {
      }

      public override string Invoke(DT t) {
        return XAxisUtil.ToMonthDayText(t);
      }
    }

    /// <summary>
    /// Formatter from ToDayText, applied last before the unit step.
    /// </summary>
    internal class DayFormatter : FSharpFunc<DT, string> {
      internal DayFormatter() {
      }

      public override string Invoke(DT t) {
        return XAxisUtil.ToDayText(t);
      }
    }

    /// <summary>
    /// First step of a six-argument curried function. It takes the list of series, builds the
    /// parameter factory from the stored UI values and that list, and returns KeyFunctionBinder,
    /// which takes the remaining arguments starting with the int key selector.
    /// </summary>
    internal class SeriesLabelBuilder<c, a>
      : FSharpFunc<clusteredIntList, FSharpFunc<FSharpFunc<DT, int>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>>>>> where c : IEnumerable<DT> {
      public a timeToUI;

      public BaseTypes.ChartUIInteraction uiIntera;

      public BaseTypes.IChartStyle style;

      internal SeriesLabelBuilder(a timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style) {
        this.timeToUI = timeToUI;
        this.uiIntera = uiIntera;
        this.style = style;
      }

      public override FSharpFunc<FSharpFunc<DT, int>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>>>> Invoke(clusteredIntList series) {
        // The factory takes its fourth argument as IEnumerable<DateTime>, whereas this method's
        // return type takes c there; KeyFunctionBinder<c> sits between the two.
        FSharpFunc<FSharpFunc<DT, int>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>>>> factory = XAxisUtil.CreateParamFactory<a>(timeToUI, uiIntera, style, series);
        return new KeyFunctionBinder<c>(factory);
      }
    }

    /// <summary>
    /// Final link of the chain: forwards the unit argument to Provider and returns its tuple
    /// unchanged.
    /// </summary>
    internal class UnitThunk
      : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>> Provider;

      internal UnitThunk(FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>> provider) {
        this.Provider = provider;
      }

      public override Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>> Invoke(Unit unitVar) {
        return Provider.Invoke(unitVar);
      }
    }

    /// <summary>
    /// Applies Mapper to one formatter and wraps the resulting unit function in UnitThunk instead
    /// of returning it directly.
    /// </summary>
    internal class StringFuncThunk
      : FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>> Mapper;

      internal StringFuncThunk(FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>> mapper) {
        this.Mapper = mapper;
      }

      public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>> Invoke(FSharpFunc<DT, string> formatter) {
        FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>> provider = Mapper.Invoke(formatter);
        return new UnitThunk(provider);
      }
    }

    /// <summary>
    /// Takes the date sequence as c and upcasts it to IEnumerable&lt;DateTime&gt; for Generator.
    /// The cast cannot fail, because c is constrained to IEnumerable&lt;DateTime&gt;.
    /// </summary>
    internal class SeriesThunk<c>
      : FSharpFunc<c, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>> where c : IEnumerable<DT> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>> Generator;

      internal SeriesThunk(FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>> generator) {
        this.Generator = generator;
      }

      public override FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>> Invoke(c dates) {
        FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>> mapper = Generator.Invoke((IEnumerable<DT>)dates);
        return new StringFuncThunk(mapper);
      }
    }

    /// <summary>
    /// Takes one formatter, applies Selector to it and wraps the result in SeriesThunk&lt;c&gt;, so
    /// the next argument is accepted as c. Chained with SeriesThunk, StringFuncThunk and UnitThunk,
    /// each Invoke consumes exactly one argument: formatter, dates, formatter, unit.
    /// </summary>
    internal class LabelThunk<c>
      : FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>> where c : IEnumerable<DT> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>> Selector;

      internal LabelThunk(FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>> selector) {
        this.Selector = selector;
      }

      public override FSharpFunc<c, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>> Invoke(FSharpFunc<DT, string> formatter) {
        FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>> generator = Selector.Invoke(formatter);
        return new SeriesThunk<c>(generator);
      }
    }

    internal partial class LabelThunkBase<TDates>
      : FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<TDates, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>>> where TDates : IEnumerable<DT> {
      /// <summary>
      /// Takes IEnumerable&lt;DateTime&gt; as its third argument, while the class signature takes
      /// TDates in that position. This is the same widening the thunks above perform one argument
      /// at a time.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>>> Combiner;

      internal LabelThunkBase(FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<IEnumerable<DT>, FSharpFunc<FSharpFunc<DT, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DT, bool>>, FSharpList<DT>, FSharpFunc<DT, string>, FSharpFunc<DT, string>, FSharpFunc<DT, string>>>>>>> combiner) {
        this.Combiner = combiner;
      }
    }
  }
}
