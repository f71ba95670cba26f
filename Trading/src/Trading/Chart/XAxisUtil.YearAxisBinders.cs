/*
 * Builds a year-scale x-axis description out of F# function values. When AxisBuilder receives
 * Unit, it enumerates dates twice through enumByKey, each time with a different DateTime-to-int
 * key function. It passes both results and four formatters to an XAxisClosure and returns the Unit
 * function that will yield the axis tuple. That tuple holds a list of date/flag pairs, a list of
 * dates and three date-to-string functions. The other classes form a curried adapter chain: each
 * takes one argument, applies it to the inner function it holds and wraps the partial result in
 * the next adapter. The chain lets a function written over IEnumerable<DateTime> accept the
 * concrete collection type c, and it ends at DeferredAxisFactory, which turns Unit into the tuple.
 */
namespace Trading.Chart
{
  using System;
  using System.Collections.Generic;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;

  public static partial
    class XAxisUtil
  {
    internal partial class AxisBuilder<a, b, c> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> where c : IEnumerable<DateTime>
    {
      /// <summary>
      /// Returns a function rather than the tuple, so labels and dates are bound here but the tuple
      /// comes only when the caller applies Unit to the result. The fields timeToUI, uiIntera,
      /// style, enumByKey, fromTo and timeToInter must be set before this runs.
      /// </summary>
      public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unitVar)
      {
        // The closure captures these three instance fields once; it is the curried function that
        // receives the six remaining arguments at the return statement.
        XAxisUtil.XAxisClosure<c, a> labelBuilder = new XAxisUtil.XAxisClosure<c, a>(this.timeToUI, this.uiIntera, this.style);
        // enumByKey takes a DateTime-to-int key function, the (b, b) range fromTo and the
        // DateTime-to-b mapping timeToInter, and yields a c. Here the key function is
        // DateTimeToDecadeYear. The result is upcast to IEnumerable<DateTime> and made the only
        // element of a one-item list, so the closure receives exactly one series.
        FSharpList<IEnumerable<DateTime>> seriesList = FSharpList<IEnumerable<DateTime>>.Cons(FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new XAxisUtil.DateTimeToDecadeYear(), this.fromTo, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
        // Fills the DateTime-to-int parameter that comes right after the series list.
        XAxisUtil.DateOrdinalMapper ordinalMapper = new XAxisUtil.DateOrdinalMapper();
        // Together with the short formatter below, this fills the two DateTime-to-string
        // parameters in this order; swapping them changes which formatter lands in which slot.
        XAxisUtil.DateLabelFormatter labelFormatter = new XAxisUtil.DateLabelFormatter();
        XAxisUtil.DateTimeToShortLabel shortLabelFormatter = new XAxisUtil.DateTimeToShortLabel();
        // Uses the same enumeration, range and mapping as the series above but keys it with
        // DateKeyMapper. The result keeps its concrete type c and becomes the dates argument,
        // separate from the decade-keyed series.
        c keyedDates = FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new XAxisUtil.DateKeyMapper(), this.fromTo, this.timeToInter);
        // Supplied on its own after the five arguments passed together, which leaves the Unit
        // function that is returned.
        FSharpFunc<DateTime, string> defaultFormatter = new XAxisUtil.DateLabelFormatterDefault();
        // InvokeFast passes five arguments in one call when the closure is an optimized
        // multi-argument closure, and otherwise applies them one at a time. Invoke then supplies
        // the sixth. The order must stay: list, key function, formatter, formatter, dates,
        // formatter.
        return FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<DateTime, int>>.InvokeFast<FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>(labelBuilder, seriesList, ordinalMapper, labelFormatter, shortLabelFormatter, keyedDates).Invoke(defaultFormatter);
      }
    }

    /// <summary>
    /// Last link of the adapter chain: it holds a function still waiting for Unit and forwards the
    /// call unchanged. The tuple is therefore computed by the wrapped function on every invocation,
    /// and nothing is cached here.
    /// </summary>
    internal class DeferredAxisFactory : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
    {
      /// <summary>
      /// The wrapped Unit function; the attribute hides this field from debugger variable views, as
      /// it does for the other adapter fields.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> unitFunc;
      internal DeferredAxisFactory(FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> unitFunc) { this.unitFunc = unitFunc; }
      public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit arg)
      {
        return this.unitFunc.Invoke(arg);
      }
    }

    /// <summary>
    /// Takes the final date-to-string argument, applies it to the held function and wraps the
    /// resulting Unit function in DeferredAxisFactory.
    /// </summary>
    internal class AxisLabelBinder : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> labelFunc;
      internal AxisLabelBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> labelFunc) { this.labelFunc = labelFunc; }
      public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(FSharpFunc<DateTime, string> arg)
      {
        // The inner function is applied immediately; only the step that produces the tuple is
        // postponed until Unit arrives.
        FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> next = this.labelFunc.Invoke(arg);
        return new XAxisUtil.DeferredAxisFactory(next);
      }
    }

    /// <summary>
    /// Bridges the generic collection type c to the IEnumerable&lt;DateTime&gt; parameter of the
    /// held function.
    /// </summary>
    internal class DatesPartialApplier<c> : FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> where c : IEnumerable<DateTime>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> seriesFunc;
      internal DatesPartialApplier(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> seriesFunc) { this.seriesFunc = seriesFunc; }
      public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> Invoke(c dates)
      {
        // The constraint on c lets dates be passed as the interface, boxed if c is a value type,
        // so the inner function never needs to know c.
        FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> next = this.seriesFunc.Invoke(dates);
        return new XAxisUtil.AxisLabelBinder(next);
      }
    }

    /// <summary>
    /// Takes the second date-to-string argument. It wraps the result, whose next parameter is
    /// IEnumerable&lt;DateTime&gt;, in DatesPartialApplier&lt;c&gt; so the following call can
    /// accept c instead.
    /// </summary>
    internal class LabelFormatterBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> where c : IEnumerable<DateTime>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> formatFunc;
      internal LabelFormatterBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> formatFunc) { this.formatFunc = formatFunc; }
      public override FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> Invoke(FSharpFunc<DateTime, string> arg)
      {
        FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> next = this.formatFunc.Invoke(arg);
        return new XAxisUtil.DatesPartialApplier<c>(next);
      }
    }

    /// <summary>
    /// Takes the first date-to-string argument and wraps what remains in
    /// LabelFormatterBinder&lt;c&gt;.
    /// </summary>
    internal class CurriedLabelBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> where c : IEnumerable<DateTime>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> enumFunc;
      internal CurriedLabelBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> enumFunc) { this.enumFunc = enumFunc; }
      public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> Invoke(FSharpFunc<DateTime, string> arg)
      {
        FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> next = this.enumFunc.Invoke(arg);
        return new XAxisUtil.LabelFormatterBinder<c>(next);
      }
    }

    /// <summary>
    /// Entry point of the adapter chain, taking the DateTime-to-int key function. Applying k, f1,
    /// f2, dates, f3 and then Unit walks KeyFunctionCurry, CurriedLabelBinder,
    /// LabelFormatterBinder, DatesPartialApplier, AxisLabelBinder and DeferredAxisFactory in turn,
    /// and the last step returns the inner function's tuple.
    /// </summary>
    internal class KeyFunctionCurry<c> : FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> where c : IEnumerable<DateTime>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> keyFunc;
      internal KeyFunctionCurry(FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> keyFunc) { this.keyFunc = keyFunc; }
      public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> Invoke(FSharpFunc<DateTime, int> keyOf)
      {
        // Every call builds a fresh wrapper around its own partial result. A link reached once can
        // therefore be reused with different later arguments, and the copies do not affect each
        // other.
        FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> next = this.keyFunc.Invoke(keyOf);
        return new XAxisUtil.CurriedLabelBinder<c>(next);
      }
    }
  }
}
