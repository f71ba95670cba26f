/*
 * Builds the x-axis description for a five-year chart view out of curried F# function objects.
 * TimeSeriesPipeline is the entry point. When it is invoked with unit, it asks enumByKey for two
 * date sequences over the same fromTo range: one keyed by to5YearInt and one by toYearInt. It then
 * feeds these, together with year key and label functions, into AxisBuilderClosure, which passes
 * the captured timeToUI, uiIntera and style plus the tick list to CreateParamFactory. The classes
 * from AxisLabelFactory down to LazyAxisFactory are adapters; each binds one argument and wraps
 * the function that is left over.
 */
using Microsoft.FSharp.Core;
using System;
using Microsoft.FSharp.Collections;
using System.Collections.Generic;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{

    public static partial class XAxisUtil
{
  /// <summary>
  /// A curried function whose first argument is the list of tick-date sequences. It closes over the
  /// three other values that CreateParamFactory needs. Type a is only passed through to
  /// CreateParamFactory. Type c is the concrete sequence type that the returned function accepts in
  /// place of IEnumerable&lt;DateTime&gt;.
  /// </summary>
  internal class AxisBuilderClosure <c, a>
    : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>>
    where c :  IEnumerable<DateTime>
  {
    /// <summary>
    /// These three fields are set by the constructor and read on every Invoke; this class never
    /// changes them.
    /// </summary>
    public a timeToUI;
    public ChartUIInteraction uiIntera;
    public IChartStyle style;

    internal AxisBuilderClosure (a timeToUI, ChartUIInteraction uiIntera, IChartStyle style)
    {
      this.timeToUI = timeToUI;
      this.uiIntera = uiIntera;
      this.style = style;
    }

    public override FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>
      Invoke(FSharpList<IEnumerable<DateTime>> arg00)
    {
      // The sequence list in arg00 is fixed into the factory here, so every Invoke yields a
      // separate factory. The sequence parameter of this factory is still typed
      // IEnumerable<DateTime>.
      FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>> paramFactory = XAxisUtil.CreateParamFactory<a>(this.timeToUI, this.uiIntera, this.style, arg00);
      // The factory is wrapped in KeyFunctionCurry<c> so that the result matches this class's
      // declared return type, in which the sequence argument is c.
      return new XAxisUtil.KeyFunctionCurry<c>(paramFactory);
    }
  }

/// <summary>
/// The key function for the first tick sequence that TimeSeriesPipeline.Invoke requests from
/// enumByKey; it delegates to to5YearInt.
/// </summary>
internal class FiveYearIntConverter : FSharpFunc<DateTime, int>
{
  internal FiveYearIntConverter()
  {
  }

  public override int Invoke(DateTime t)
  {
    return XAxisUtil.to5YearInt(t);
  }
}

/// <summary>
/// Passed as the builder's yearKey argument. It computes the same value as YearIntKeySelector,
/// which is used instead to enumerate yearTicks.
/// </summary>
internal class YearIntConverter : FSharpFunc<DateTime, int>
{
  internal YearIntConverter()
  {
  }

  public override int Invoke(DateTime t)
  {
    return XAxisUtil.toYearInt(t);
  }
}

/// <summary>
/// Supplies yearText. YearLabelFormatter2 calls the same ToYearText, so both of these label slots
/// give identical text for a given date.
/// </summary>
internal class YearLabelConverter : FSharpFunc<DateTime, string>
{
  internal YearLabelConverter()
  {
  }

  public override string Invoke(DateTime t)
  {
    return XAxisUtil.ToYearText(t);
  }
}

/// <summary>
/// Supplies subYearText; its output is the same as YearLabelConverter's.
/// </summary>
internal class YearLabelFormatter2 : FSharpFunc<DateTime, string>
{
  internal YearLabelFormatter2()
  {
  }

  public override string Invoke(DateTime t)
  {
    return XAxisUtil.ToYearText(t);
  }
}

/// <summary>
/// The key for the yearTicks enumeration; it delegates to toYearInt, as YearIntConverter does.
/// </summary>
internal class YearIntKeySelector : FSharpFunc<DateTime, int>
{
  internal YearIntKeySelector()
  {
  }

  public override int Invoke(DateTime t)
  {
    return XAxisUtil.toYearInt(t);
  }
}

/// <summary>
/// The last label function, applied by a separate Invoke after the five-argument InvokeFast. It
/// uses ToLastDigitYearText rather than ToYearText.
/// </summary>
internal class AlternateYearLabelConverter : FSharpFunc<DateTime, string>
{
  internal AlternateYearLabelConverter()
  {
  }

  public override string Invoke(DateTime t)
  {
    return XAxisUtil.ToLastDigitYearText(t);
  }
}

  /// <summary>
  /// The entry closure for the five-year axis. Every input is captured at construction, and Invoke
  /// with unit runs the pipeline. Type a is the timeToUI value, b is the value produced by
  /// timeToInter, and c is the sequence type that enumByKey returns.
  /// </summary>
  internal class TimeSeriesPipeline <a, b, c>
    : FSharpFunc<Unit, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
    where c :  IEnumerable<DateTime>
  {
    public a timeToUI;
    public FSharpFunc<DateTime, b> timeToInter;
    /// <summary>
    /// A curried enumerator that takes a key function, the fromTo pair and timeToInter, and returns
    /// a sequence of type c. Each Invoke calls it twice, with a different key each time.
    /// </summary>
    public FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey;
    public ChartUIInteraction uiIntera;
    public IChartStyle style;
    /// <summary>
    /// A range of two b values, the same type that timeToInter produces. Both enumByKey calls share
    /// it, so the two tick sequences are taken over one span.
    /// </summary>
    public Tuple<b, b> fromTo;

    internal TimeSeriesPipeline (a timeToUI, FSharpFunc<DateTime, b> timeToInter, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<Tuple<b, b>, FSharpFunc<FSharpFunc<DateTime, b>, c>>> enumByKey, ChartUIInteraction uiIntera, IChartStyle style, Tuple<b, b> fromTo)
    {
      this.timeToUI = timeToUI;
      this.timeToInter = timeToInter;
      this.enumByKey = enumByKey;
      this.uiIntera = uiIntera;
      this.style = style;
      this.fromTo = fromTo;
    }

    public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
      Invoke(Unit unitVar0)
    {
      // A new builder is created on every Invoke. It receives only timeToUI, uiIntera and style;
      // timeToInter, enumByKey and fromTo are used only here, to build the sequences.
      XAxisUtil.AxisBuilderClosure<c, a> axisBuilder = new XAxisUtil.AxisBuilderClosure<c, a>(this.timeToUI, this.uiIntera, this.style);
      // InvokeFast applies all three arguments in one call when enumByKey supports that, and
      // otherwise applies them with one Invoke each. The resulting c is upcast to
      // IEnumerable<DateTime> because the builder's first argument is a list of that type; this
      // sequence is the only item in that list.
      FSharpList<IEnumerable<DateTime>> fiveYearTicks = FSharpList<IEnumerable<DateTime>>.Cons((IEnumerable<DateTime>) FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, (FSharpFunc<DateTime, int>) new XAxisUtil.FiveYearIntConverter(), this.fromTo, this.timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
      XAxisUtil.YearIntConverter yearKey = new XAxisUtil.YearIntConverter();
      XAxisUtil.YearLabelConverter yearText = new XAxisUtil.YearLabelConverter();
      XAxisUtil.YearLabelFormatter2 subYearText = new XAxisUtil.YearLabelFormatter2();
      // The same enumeration over the same range, keyed by year. It stays typed as c because it is
      // the builder's fifth argument.
      c yearTicks = FSharpFunc<FSharpFunc<DateTime, int>, Tuple<b, b>>.InvokeFast<FSharpFunc<DateTime, b>, c>(this.enumByKey, (FSharpFunc<DateTime, int>) new XAxisUtil.YearIntKeySelector(), this.fromTo, this.timeToInter);
      // Applies the builder's first five arguments at once, then the sixth, the label function,
      // with a plain Invoke. The returned function still waits for unit; calling it with unit
      // gives the tuple of date-bool pairs, a date list and three label functions.
      return FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<DateTime, int>>.InvokeFast<FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>((FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<FSharpFunc<DateTime, int>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>>>) axisBuilder, fiveYearTicks, (FSharpFunc<DateTime, int>) yearKey, (FSharpFunc<DateTime, string>) yearText, (FSharpFunc<DateTime, string>) subYearText, yearTicks).Invoke((FSharpFunc<DateTime, string>) new XAxisUtil.AlternateYearLabelConverter());
    }
  }

  /// <summary>
  /// The final adapter in the chain. It holds the function that is left after every label argument
  /// is bound, and it forwards unit to that function.
  /// </summary>
  internal class LazyAxisFactory : FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
  {
    public FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> innerFunction;

    internal LazyAxisFactory (FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> innerFunction)
    {
      this.innerFunction = innerFunction;
    }

    public override Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>
      Invoke(Unit arg60)
    {
      // Nothing is cached here; every call with unit goes straight to innerFunction again.
      return this.innerFunction.Invoke(arg60);
    }
  }

  /// <summary>
  /// Binds the last label function and wraps the remaining unit-taking function in LazyAxisFactory.
  /// </summary>
  internal class AxisLabelBinder2 : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
  {
    public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> innerFunction;

    internal AxisLabelBinder2 (FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> innerFunction)
    {
      this.innerFunction = innerFunction;
    }

    public override FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>
      Invoke(FSharpFunc<DateTime, string> arg50)
    {
      // This partial application happens at once; only the step that takes unit is deferred.
      FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> arg60 = this.innerFunction.Invoke(arg50);
      return (FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>) new XAxisUtil.LazyAxisFactory(arg60);
    }
  }

  /// <summary>
  /// An adapter that accepts the concrete sequence type c and passes it on as
  /// IEnumerable&lt;DateTime&gt;. The where constraint on c guarantees that this conversion is
  /// valid.
  /// </summary>
  internal class SeriesAxisBinder <c>
    : FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>
    where c :  IEnumerable<DateTime>
  {
    public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> innerFunction;

    internal SeriesAxisBinder (FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> innerFunction)
    {
      this.innerFunction = innerFunction;
    }

    public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>
      Invoke(c arg40)
    {
      // The cast always succeeds because c is constrained to IEnumerable<DateTime>.
      FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>> arg50 = this.innerFunction.Invoke((IEnumerable<DateTime>) arg40);
      return (FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>) new XAxisUtil.AxisLabelBinder2(arg50);
    }
  }

  /// <summary>
  /// Binds the second label function and returns a SeriesAxisBinder&lt;c&gt;, which is the step
  /// that changes the sequence argument's type from IEnumerable&lt;DateTime&gt; to c.
  /// </summary>
  internal class SeriesAxisPartial <c>
    : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>
    where c :  IEnumerable<DateTime>
  {
    public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> innerFunction;

    internal SeriesAxisPartial (FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>> innerFunction)
    {
      this.innerFunction = innerFunction;
    }

    public override FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>
      Invoke(FSharpFunc<DateTime, string> arg30)
    {
      // The partially applied function is kept as it is; only its declared parameter type changes
      // in the wrapper.
      FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>> arg40 = this.innerFunction.Invoke(arg30);
      return (FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>) new XAxisUtil.SeriesAxisBinder<c>(arg40);
    }
  }

  internal partial class AxisLabelFactory <c>
    : FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>>
    where c :  IEnumerable<DateTime>
  {
    /// <summary>
    /// A curried function whose sequence parameter is IEnumerable&lt;DateTime&gt;. This class and
    /// the adapters it creates expose that function with c at the sequence position, taking one
    /// argument per Invoke.
    /// </summary>
    public FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> LabelFactory;

    internal AxisLabelFactory (FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>> LabelFactory)
    {
      this.LabelFactory = LabelFactory;
    }

    /// <summary>Binds the first label function; the rest is re-typed to take c.</summary>
    public override FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<c, FSharpFunc<FSharpFunc<DateTime, string>, FSharpFunc<Unit, Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>>>>>
      Invoke(FSharpFunc<DateTime, string> arg20)
    {
      // Every Invoke builds a new SeriesAxisPartial around a fresh partial application, and no
      // state is shared between calls. So one AxisLabelFactory can be applied to several different
      // label functions.
      return new XAxisUtil.SeriesAxisPartial<c>(this.LabelFactory.Invoke(arg20));
    }
  }
}
}
