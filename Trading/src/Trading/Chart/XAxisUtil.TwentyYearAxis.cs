/*
 * Builds the tick and label layout for an X axis that spans two decades. TickRangeBuilder asks
 * enumByKey for dates keyed by 20-year and by 5-year buckets over the fromTo range. It feeds these
 * dates, a year key and label formatters into the curried function that CreateParamFactory
 * returns. Each binder class takes one argument, applies it to the function it holds and wraps
 * what remains in the next binder, so a chain written against IEnumerable<DateTime> can accept the
 * generic sequence type c. The end result is a function of unit that returns two date lists and
 * three DateTime-to-string formatters, and the selector and formatter classes are stateless
 * adapters over XAxisUtil helpers.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
  public static partial class XAxisUtil
  {
    internal partial class AxisLabelTickBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> where c : IEnumerable<DateTime>
    {
      /// <summary>
      /// Fixes the sub label format and rewraps the rest so that its next parameter is typed c
      /// rather than IEnumerable&lt;DateTime&gt;. FSharpFunc is a class without variance, so the
      /// two function types cannot simply be cast and this wrapper bridges them.
      /// </summary>
      public override FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> Invoke(FSharpFunc<DateTime, string> labelFormat)
      {
        // Body is the inner curried function of this partial class, and calling it fixes the label
        // format argument.
        FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> fSharpFunc = this.Body.Invoke(labelFormat);
        // The returned SubEnumApplier<c> is typed to take the sequence of type c as the next
        // argument.
        return new XAxisUtil.SubEnumApplier<c>(fSharpFunc);
      }
    }

    /// <summary>
    /// This is the third stage of the chain: it takes the main label format and returns an
    /// AxisLabelTickBinder that waits for the sub format.
    /// </summary>
    internal class AxisLabelFormatBinder<c> : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> where c : IEnumerable<DateTime>
    {
      /// <summary>
      /// Holds the inner function, still typed on IEnumerable&lt;DateTime&gt;; the attribute hides
      /// it from debugger variable windows.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> formatBinder;

      internal AxisLabelFormatBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> formatBinder)
      {
        this.formatBinder = formatBinder;
      }

      public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> Invoke(FSharpFunc<DateTime, string> labelFormat)
      {
        // After the first formatter is fixed, the sequence parameter is still
        // IEnumerable<DateTime>, so the remaining function is wrapped again.
        FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> fSharpFunc = this.formatBinder.Invoke(labelFormat);
        return new XAxisUtil.AxisLabelTickBinder<c>(fSharpFunc);
      }
    }

    /// <summary>
    /// This is the second stage of the chain: it takes the int key selector (YearIntSelector in
    /// TickRangeBuilder) and returns an AxisLabelFormatBinder.
    /// </summary>
    internal class AxisYearTickBinder<c> : FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> where c : IEnumerable<DateTime>
    {
      /// <summary>
      /// Holds the function built by CreateParamFactory once the list of date sequences has been
      /// applied.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> yearBinder;
      
      internal AxisYearTickBinder(FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> yearBinder)
      {
        this.yearBinder = yearBinder;
      }
      
      public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> Invoke(FSharpFunc<DateTime, int> keyFunc)
      {
        // Applies the key selector to the held function; the remaining formatter arguments are
        // still pending.
        FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> fSharpFunc = this.yearBinder.Invoke(keyFunc);
        return new XAxisUtil.AxisLabelFormatBinder<c>(fSharpFunc);
      }
    }

    /// <summary>
    /// This is the first stage of the chain. It holds the chart settings, and given the list of
    /// date sequences it obtains the curried function from CreateParamFactory. The type parameter a
    /// is whatever type timeToUI has and is passed through unchanged.
    /// </summary>
    internal class AxisTickSeriesFactory<c, a> : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>> where c : IEnumerable<DateTime>
    {
      /// <summary>
      /// These three fields are captured from TickRangeBuilder and handed unchanged to
      /// CreateParamFactory on every Invoke.
      /// </summary>
      public a timeToUI;
      public ChartUIInteraction uiIntera;
      public IChartStyle style;

      internal AxisTickSeriesFactory(a timeToUI, ChartUIInteraction uiIntera, IChartStyle style)
      {
        this.timeToUI = timeToUI;
        this.uiIntera = uiIntera;
        this.style = style;
      }

      public override FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> Invoke(FSharpList<IEnumerable<DateTime>> dateSeqs)
      {
        // A new function is built on each call, so one AxisTickSeriesFactory used with different
        // lists gives independent chains.
        FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> fSharpFunc = XAxisUtil.CreateParamFactory<a>(this.timeToUI, this.uiIntera, this.style, dateSeqs);
        return new XAxisUtil.AxisYearTickBinder<c>(fSharpFunc);
      }
    }

    /// <summary>
    /// Key selector passed to enumByKey to produce the 20-year date sequence.
    /// </summary>
    internal class Year20IntSelector : FSharpFunc<DateTime, int>
    {
      internal Year20IntSelector()
      {
      }

      public override int Invoke(DateTime t)
      {
        return XAxisUtil.to20YearInt(t);
      }
    }

    /// <summary>
    /// Supplied to the chain as its int key function, right after the list of date sequences.
    /// </summary>
    internal class YearIntSelector : FSharpFunc<DateTime, int>
    {
      internal YearIntSelector()
      {
      }

      public override int Invoke(DateTime t)
      {
        return XAxisUtil.toYearInt(t);
      }
    }

    /// <summary>
    /// Supplied as the first label format, mainFormat in TickRangeBuilder.
    /// </summary>
    internal class YearLabelFormatter : FSharpFunc<DateTime, string>
    {
      internal YearLabelFormatter()
      {
      }

      public override string Invoke(DateTime t)
      {
        return XAxisUtil.ToYearText(t);
      }
    }

    /// <summary>
    /// Has the same body as YearLabelFormatter; an instance is supplied as the second label format,
    /// subFormat.
    /// </summary>
    internal class YearLabelFormatterCopy : FSharpFunc<DateTime, string>
    {
      internal YearLabelFormatterCopy()
      {
      }

      public override string Invoke(DateTime t)
      {
        return XAxisUtil.ToYearText(t);
      }
    }

    /// <summary>
    /// Key selector passed to enumByKey to produce the five-year sequence, which is given as the c
    /// argument.
    /// </summary>
    internal class FiveYearIntSelector : FSharpFunc<DateTime, int>
    {
      internal FiveYearIntSelector()
      {
      }

      public override int Invoke(DateTime t)
      {
        return XAxisUtil.to5YearInt(t);
      }
    }

    /// <summary>
    /// Supplied last in the chain, after the five-year dates, to format years with two digits.
    /// </summary>
    internal class Year2LabelFormatter : FSharpFunc<DateTime, string>
    {
      internal Year2LabelFormatter()
      {
      }

      public override string Invoke(DateTime t)
      {
        return XAxisUtil.ToTwoDigitYearText(t);
      }
    }

    /// <summary>
    /// Holds everything needed to lay out the axis and builds the layout only when invoked. The
    /// type parameter b is the coordinate that timeToInter produces and that fromTo bounds, and c
    /// is the sequence type that enumByKey returns.
    /// </summary>
    internal class TickRangeBuilder<a, b, c> : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> where c : IEnumerable<DateTime>
    {
      public a timeToUI;
      public FSharpFunc<DateTime, b> timeToInter;
      /// <summary>
      /// Curried in this order: key selector, then the (from, to) range, then timeToInter; it
      /// returns the dates enumerated for that key.
      /// </summary>
      public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey;
      public ChartUIInteraction uiIntera;
      public IChartStyle style;
      /// <summary>
      /// The pair bounding the enumeration, in b units; both the 20-year call and the 5-year call
      /// use the same range.
      /// </summary>
      public Tuple<b, b> fromTo;

      internal TickRangeBuilder(a timeToUI, FSharpFunc<DateTime, b> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey, ChartUIInteraction uiIntera, IChartStyle style, Tuple<b, b> fromTo)
      {
        this.timeToUI = timeToUI;
        this.timeToInter = timeToInter;
        this.enumByKey = enumByKey;
        this.uiIntera = uiIntera;
        this.style = style;
        this.fromTo = fromTo;
      }

      /// <summary>
      /// The unit argument is ignored. Each call enumerates both date sequences again and builds a
      /// fresh chain, and the result is itself a function of unit that yields the layout tuple.
      /// </summary>
      public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> Invoke(Unit unit)
      {
        XAxisUtil.AxisTickSeriesFactory<c, a> paramFactory = new XAxisUtil.AxisTickSeriesFactory<c, a>(this.timeToUI, this.uiIntera, this.style);
        // The 20-year sequence becomes the only element of the list given to the factory. Viewing
        // c as IEnumerable<DateTime> lets it fit the list's element type.
        FSharpList<IEnumerable<DateTime>> twentyYearDates = FSharpList<IEnumerable<DateTime>>.Cons(FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new XAxisUtil.Year20IntSelector(), this.fromTo, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
        XAxisUtil.YearIntSelector yearKey = new XAxisUtil.YearIntSelector();
        XAxisUtil.YearLabelFormatter mainFormat = new XAxisUtil.YearLabelFormatter();
        XAxisUtil.YearLabelFormatterCopy subFormat = new XAxisUtil.YearLabelFormatterCopy();
        // Unlike the 20-year sequence, this one stays typed c to match the c parameter that the
        // binders expose.
        c fiveYearDates = FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, new XAxisUtil.FiveYearIntSelector(), this.fromTo, this.timeToInter);
        FSharpFunc<DateTime, string> fSharpFunc = new XAxisUtil.Year2LabelFormatter();
        // Arguments reach the chain in this order: the list (AxisTickSeriesFactory), yearKey
        // (AxisYearTickBinder), mainFormat (AxisLabelFormatBinder), subFormat
        // (AxisLabelTickBinder) and fiveYearDates (SubEnumApplier). The two-digit formatter comes
        // last, through the trailing Invoke. These classes derive from plain FSharpFunc, so
        // InvokeFast applies the arguments one at a time.
        return FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<DateTime, int>>.InvokeFast<FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>(paramFactory, twentyYearDates, yearKey, mainFormat, subFormat, fiveYearDates).Invoke(fSharpFunc);
      }
    }

    /// <summary>
    /// Forwards Invoke to a stored function of unit, giving an existing layout thunk a distinct
    /// wrapper type.
    /// </summary>
    internal class AxisLayoutThunk : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> layoutThunk;

      internal AxisLayoutThunk(FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> layoutThunk)
      {
        this.layoutThunk = layoutThunk;
      }

      /// <summary>
      /// Returns whatever the wrapped thunk returns; nothing is cached, so every call runs it
      /// again.
      /// </summary>
      public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> Invoke(Unit unit)
      {
        return this.layoutThunk.Invoke(unit);
      }
    }

    internal partial class AxisDateLabelBinder : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
    {
      /// <summary>
      /// Takes a DateTime formatter and yields a layout thunk of the same tuple shape that
      /// TickRangeBuilder produces; the attribute hides the field from debugger windows.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> BuildLabels;

      internal AxisDateLabelBinder(FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> BuildLabels)
      {
        this.BuildLabels = BuildLabels;
      }
    }
  }
}
