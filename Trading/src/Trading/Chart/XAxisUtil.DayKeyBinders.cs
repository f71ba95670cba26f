/*
 * Builds a date x-axis and adapts curried F# functions for it. AxisBuilder5 computes a key series
 * and a tick sequence from enumByKey and then applies the axis chart builder to six arguments.
 * This yields a thunk that produces the axis scale and text functions. The binder classes are a
 * chain of curried adapters. KeyBinder, LabelFormatBinder3, FormatBinder, SeriesBinder and
 * LabelBinder each apply one argument to their stored function and wrap the partial result in the
 * next adapter. AxisThunk ends the chain and evaluates once it is given unit.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using AxisScaleAndTexts = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;

namespace Trading.Chart
{
  using AxisTextsThunk = FSharpFunc<Unit, AxisScaleAndTexts>;
  using DateText = FSharpFunc<DateTime, string>;
  using DateKey = FSharpFunc<DateTime, int>;

  public static partial class XAxisUtil
  {
    internal partial class AxisBuilder5<a, b, c> : FSharpFunc<Unit, AxisTextsThunk> where c : IEnumerable<DateTime>
    {
      /// <summary>
      /// Running this returns a further thunk rather than the axis itself, so the actual scale and
      /// texts are produced only when that result is invoked with unit.
      /// </summary>
      public override AxisTextsThunk Invoke(Unit unitVar) {
        var builder = 
          new XAxisUtil.AxisChartBuilder<c, a>(timeToUI, uiIntera, style);
        // The first argument must be an F# list of sequences, so the single enumerated sequence is
        // consed onto an empty list to make a one-element list.
        var keySeries = 
          FSharpList<IEnumerable<DateTime>>.Cons(enumByKey.Invoke(new XAxisUtil.DateKeyMapper2()).Invoke(fromTo).Invoke(timeToInter), FSharpList<IEnumerable<DateTime>>.Empty);
        var dayIndex = 
          new XAxisUtil.DayIndexMapper();
        var dateLabel = 
          new XAxisUtil.DateLabelFormatter2();
        var monthDayLabel = 
          new XAxisUtil.MonthDayLabelSelector();
        // This uses the same enumByKey, fromTo and timeToInter as the key series but with a
        // different selector. It yields a value of the generic collection type c rather than the
        // upcast sequence.
        c ticks = 
          enumByKey.Invoke(new XAxisUtil.DateIntSelector()).Invoke(fromTo).Invoke(timeToInter);
        DateText dateText = 
          new XAxisUtil.DateFormatter2();
        // Arguments are supplied one at a time in curried order, and the order must match the
        // builder's parameter order.
        return builder.Invoke(keySeries).Invoke(dayIndex).Invoke(dateLabel).Invoke(monthDayLabel).Invoke(ticks).Invoke(dateText);
      }
    }

    /// <summary>
    /// Ends the adapter chain. Invoking it with unit forwards to the wrapped function and returns
    /// its tuple unchanged.
    /// </summary>
    internal class AxisThunk : FSharpFunc<Unit, AxisScaleAndTexts>
    {
      public AxisTextsThunk AxisFactory;

      internal AxisThunk(AxisTextsThunk AxisFactory) {
        this.AxisFactory = AxisFactory;
      }

      public override AxisScaleAndTexts Invoke(Unit arg) {
        return AxisFactory.Invoke(arg);
      }
    }

    /// <summary>
    /// Takes the last text function, applies it to the stored source and wraps the resulting thunk
    /// in an AxisThunk.
    /// </summary>
    internal class LabelBinder : FSharpFunc<DateText, AxisTextsThunk>
    {
      public FSharpFunc<DateText, AxisTextsThunk> LabelSource;

      internal LabelBinder(FSharpFunc<DateText, AxisTextsThunk> LabelSource) {
        this.LabelSource = LabelSource;
      }

      public override AxisTextsThunk Invoke(DateText arg) {
        var next = LabelSource.Invoke(arg);
        return new XAxisUtil.AxisThunk(next);
      }
    }

    /// <summary>
    /// Narrows the accepted collection from any date sequence to the generic type c.
    /// </summary>
    internal class SeriesBinder<c> : FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>> where c : IEnumerable<DateTime>
    {
      public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>> SeriesSource;

      internal SeriesBinder(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>> SeriesSource) {
        this.SeriesSource = SeriesSource;
      }

      /// <summary>
      /// The c argument is passed where a plain date sequence is expected, which works because c is
      /// constrained to IEnumerable of DateTime.
      /// </summary>
      public override FSharpFunc<DateText, AxisTextsThunk> Invoke(c arg) {
        var next = SeriesSource.Invoke(arg);
        return new XAxisUtil.LabelBinder(next);
      }
    }

    /// <summary>
    /// Applies the second text function and hands the remainder to a SeriesBinder.
    /// </summary>
    internal class FormatBinder<c> : FSharpFunc<DateText, FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>>> where c : IEnumerable<DateTime>
    {
      public FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>>> FormatSource;

      internal FormatBinder(FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>>> FormatSource) {
        this.FormatSource = FormatSource;
      }

      public override FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>> Invoke(DateText arg) {
        var next = FormatSource.Invoke(arg);
        return new XAxisUtil.SeriesBinder<c>(next);
      }
    }

    /// <summary>
    /// Applies the first text function and hands the remainder to a FormatBinder.
    /// </summary>
    internal class LabelFormatBinder3<c> : FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>>>> where c : IEnumerable<DateTime>
    {
      public FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>>>> LabelFormatSource;

      internal LabelFormatBinder3(FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>>>> LabelFormatSource) {
        this.LabelFormatSource = LabelFormatSource;
      }

      public override FSharpFunc<DateText, FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>>> Invoke(DateText arg) {
        var next = LabelFormatSource.Invoke(arg);
        return new XAxisUtil.FormatBinder<c>(next);
      }
    }

    /// <summary>
    /// Entry point of the chain. It is given a date-to-int key function, and each following Invoke
    /// consumes one more argument: text, text, series, text, then unit.
    /// </summary>
    internal class KeyBinder<c> : FSharpFunc<DateKey, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>>>>> where c : IEnumerable<DateTime>
    {
      public FSharpFunc<DateKey, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>>>>> KeySource;

      internal KeyBinder(FSharpFunc<DateKey, FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateText, AxisTextsThunk>>>>> KeySource) {
        this.KeySource = KeySource;
      }

      public override FSharpFunc<DateText, FSharpFunc<DateText, FSharpFunc<c, FSharpFunc<DateText, AxisTextsThunk>>>> Invoke(DateKey arg) {
        var next = KeySource.Invoke(arg);
        return new XAxisUtil.LabelFormatBinder3<c>(next);
      }
    }
  }
}
