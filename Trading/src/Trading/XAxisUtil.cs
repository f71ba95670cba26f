/*
 * Builds the parameters for a chart's date axis by chaining curried F# function objects. When
 * AxisLayoutComputation is invoked with unit, it lists month and day boundaries across its fromTo
 * key range. It then passes a month series, a year key, two label formatters, the day series and a
 * day label into AxisSeriesBuilder, one argument at a time. Each stage returns the next stage as a
 * new FSharpFunc, so the arguments must arrive in that fixed order before an AxisParams thunk
 * comes out. The wrapper classes re-type stages that take IEnumerable<DateTime> into stages that
 * take TDates, because FSharpFunc type parameters are invariant.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using DateLabel = Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>;
using DateKey = Microsoft.FSharp.Core.FSharpFunc<System.DateTime, int>;
using AxisParams = System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>;
using AxisParamsThunk = Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, System.Tuple<Microsoft.FSharp.Collections.FSharpList<System.Tuple<System.DateTime, bool>>, Microsoft.FSharp.Collections.FSharpList<System.DateTime>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>, Microsoft.FSharp.Core.FSharpFunc<System.DateTime, string>>>;

namespace Trading
{
  namespace Chart
  {
    public static partial class XAxisUtil
    {
      internal partial class LabelThunkBase<TDates>
        : FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>>>
        where TDates : IEnumerable<DateTime>
      {
        /// <summary>
        /// Takes the second label in the chain, which is the year-month-day formatter when called
        /// from AxisLayoutComputation, and passes it to Combiner. The result still expects
        /// IEnumerable&lt;DateTime&gt;, so LabelThunk re-types it to accept TDates.
        /// </summary>
        public override FSharpFunc<DateLabel, FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>> Invoke(DateLabel mainLabel)
        {
          FSharpFunc<DateLabel, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateLabel, AxisParamsThunk>>> next = Combiner.Invoke(mainLabel);
          return new LabelThunk<TDates>(next);
        }
      }

      internal class IntervalAxisBuilder<TDates>
        : FSharpFunc<DateKey, FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>>>>
        where TDates : IEnumerable<DateTime>
      {
        /// <summary>
        /// This is the curried factory from CreateParamFactory. Its sequence stage takes
        /// IEnumerable&lt;DateTime&gt; rather than TDates, which is why Invoke wraps its output
        /// instead of returning it directly.
        /// </summary>
        public FSharpFunc<DateKey, FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateLabel, AxisParamsThunk>>>>> ArgumentBuilder;

        internal IntervalAxisBuilder(FSharpFunc<DateKey, FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateLabel, AxisParamsThunk>>>>> argumentBuilder)
        {
          ArgumentBuilder = argumentBuilder;
        }

        public override FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>>> Invoke(DateKey keyOf)
        {
          // Applying the key moves the curried factory forward by exactly one argument, and
          // LabelThunkBase adapts the stages that remain.
          return new LabelThunkBase<TDates>(ArgumentBuilder.Invoke(keyOf));
        }
      }

      internal class AxisSeriesBuilder<TDates, TTimeToUI>
        : FSharpFunc<FSharpList<IEnumerable<DateTime>>, FSharpFunc<DateKey, FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>>>>>
        where TDates : IEnumerable<DateTime>
      {
        public TTimeToUI timeToUI;
        public BaseTypes.ChartUIInteraction uiIntera;
        public BaseTypes.IChartStyle style;

        internal AxisSeriesBuilder(TTimeToUI timeToUI, BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style)
        {
          this.timeToUI = timeToUI;
          this.uiIntera = uiIntera;
          this.style = style;
        }

        /// <summary>
        /// The parameter factory is only created here, once the main series list is known, so each
        /// call with a different list gives a separate builder.
        /// </summary>
        public override FSharpFunc<DateKey, FSharpFunc<DateLabel, FSharpFunc<DateLabel, FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>>>> Invoke(FSharpList<IEnumerable<DateTime>> mainSeries)
        {
          var paramFactory = CreateParamFactory<TTimeToUI>(timeToUI, uiIntera, style, mainSeries);
          return new IntervalAxisBuilder<TDates>(paramFactory);
        }
      }

      /// <summary>
      /// A stateless F# function wrapping toMonthInt. AxisLayoutComputation passes it to enumByKey
      /// to produce the single main series.
      /// </summary>
      internal class MonthIndexSelector : FSharpFunc<DateTime, int>
      {
        internal MonthIndexSelector() { }

        public override int Invoke(DateTime t)
        {
          return toMonthInt(t);
        }
      }

      /// <summary>
      /// Becomes the key argument of IntervalAxisBuilder in the builder chain.
      /// </summary>
      internal class YearIndexSelector : FSharpFunc<DateTime, int>
      {
        internal YearIndexSelector() { }

        public override int Invoke(DateTime t)
        {
          return toYearInt(t);
        }
      }

      /// <summary>
      /// Passed as the first label after the key in the chain.
      /// </summary>
      internal class YmdFormatter2 : FSharpFunc<DateTime, string>
      {
        internal YmdFormatter2() { }

        public override string Invoke(DateTime t)
        {
          return ToYearMonthDayText(t);
        }
      }

      /// <summary>
      /// Passed as the second label, after the year-month-day formatter.
      /// </summary>
      internal class MonthDayFormatter : FSharpFunc<DateTime, string>
      {
        internal MonthDayFormatter() { }

        public override string Invoke(DateTime t)
        {
          return ToMonthDayText(t);
        }
      }

      /// <summary>
      /// The key used to list the day series that is passed as the sequence argument.
      /// </summary>
      internal class DateIndexSelector : FSharpFunc<DateTime, int>
      {
        internal DateIndexSelector() { }

        public override int Invoke(DateTime t)
        {
          return toDateInt(t);
        }
      }

      /// <summary>
      /// Becomes the final sub-label argument of the chain.
      /// </summary>
      internal class DateFormatter : FSharpFunc<DateTime, string>
      {
        internal DateFormatter() { }

        public override string Invoke(DateTime t)
        {
          return ToDayText(t);
        }
      }

      internal class AxisLayoutComputation<TTimeToUI, TKey, TDates>
        : FSharpFunc<Unit, AxisParamsThunk>
        where TDates : IEnumerable<DateTime>
      {
        public TTimeToUI timeToUI;
        public FSharpFunc<DateTime, TKey> timeToInter;
        /// <summary>
        /// A curried enumerator that takes a key function, the key range and the time-to-key
        /// mapping, in that order, and returns a date sequence.
        /// </summary>
        public FSharpFunc<DateKey, FSharpFunc<Tuple<TKey, TKey>, FSharpFunc<FSharpFunc<DateTime, TKey>, TDates>>> enumByKey;
        public BaseTypes.ChartUIInteraction uiIntera;
        public BaseTypes.IChartStyle style;
        public Tuple<TKey, TKey> fromTo;

        internal AxisLayoutComputation(TTimeToUI timeToUI, FSharpFunc<DateTime, TKey> timeToInter,
          FSharpFunc<DateKey, FSharpFunc<Tuple<TKey, TKey>, FSharpFunc<FSharpFunc<DateTime, TKey>, TDates>>> enumByKey,
          BaseTypes.ChartUIInteraction uiIntera, BaseTypes.IChartStyle style, Tuple<TKey, TKey> fromTo)
        {
          this.timeToUI = timeToUI;
          this.timeToInter = timeToInter;
          this.enumByKey = enumByKey;
          this.uiIntera = uiIntera;
          this.style = style;
          this.fromTo = fromTo;
        }

        /// <summary>
        /// InvokeFast applies all three curried arguments at once. It uses an optimized
        /// multi-argument closure when enumByKey is one, and otherwise applies them one by one. The
        /// fromTo and timeToInter values captured at construction decide what is listed.
        /// </summary>
        private TDates EnumerateBy(DateKey keyOf)
        {
          return FSharpFunc<DateKey, Tuple<TKey, TKey>>.InvokeFast<FSharpFunc<DateTime, TKey>, TDates>(enumByKey, keyOf, fromTo, timeToInter);
        }

        /// <summary>
        /// Each call lists both date series again and rebuilds the builder chain, so nothing is
        /// cached between calls.
        /// </summary>
        public override AxisParamsThunk Invoke(Unit unitValue)
        {
          var seriesBuilder = new AxisSeriesBuilder<TDates, TTimeToUI>(timeToUI, uiIntera, style);
          IEnumerable<DateTime> monthStarts = EnumerateBy(new MonthIndexSelector());
          // The main series is a list with exactly one element, the month listing.
          FSharpList<IEnumerable<DateTime>> mainSeries =
            FSharpList<IEnumerable<DateTime>>.Cons(monthStarts, FSharpList<IEnumerable<DateTime>>.Empty);
          DateKey mainKey = new YearIndexSelector();
          DateLabel fullLabel = new YmdFormatter2();
          DateLabel mainLabel = new MonthDayFormatter();
          TDates dayStarts = EnumerateBy(new DateIndexSelector());
          DateLabel subLabel = new DateFormatter();

          // Applies five arguments in order: main series, year key, full-date label, month-day
          // label and day series. The function returned still needs the sub label.
          FSharpFunc<DateLabel, AxisParamsThunk> withSubLabel =
            FSharpFunc<FSharpList<IEnumerable<DateTime>>, DateKey>.InvokeFast<DateLabel, DateLabel, TDates, FSharpFunc<DateLabel, AxisParamsThunk>>(
              seriesBuilder, mainSeries, mainKey, fullLabel, mainLabel, dayStarts);
          return withSubLabel.Invoke(subLabel);
        }
      }

      internal class AxisLayoutThunk3 : FSharpFunc<Unit, AxisParams>
      {
        public FSharpFunc<Unit, AxisParams> ThunkSource;

        internal AxisLayoutThunk3(FSharpFunc<Unit, AxisParams> thunkSource)
        {
          ThunkSource = thunkSource;
        }

        /// <summary>
        /// Passes unit straight to the wrapped thunk and returns its AxisParams unchanged. The
        /// class only adds another FSharpFunc layer.
        /// </summary>
        public override AxisParams Invoke(Unit unitValue)
        {
          return ThunkSource.Invoke(unitValue);
        }
      }

      internal class AxisLayoutWrapper : FSharpFunc<DateLabel, FSharpFunc<Unit, AxisParams>>
      {
        public FSharpFunc<DateLabel, FSharpFunc<Unit, AxisParams>> WrapperSource;

        internal AxisLayoutWrapper(FSharpFunc<DateLabel, FSharpFunc<Unit, AxisParams>> wrapperSource)
        {
          WrapperSource = wrapperSource;
        }

        public override FSharpFunc<Unit, AxisParams> Invoke(DateLabel subLabel)
        {
          // The sub label is applied to WrapperSource at once, so only the last unit application
          // is put off until the thunk is invoked.
          return new AxisLayoutThunk3(WrapperSource.Invoke(subLabel));
        }
      }

      internal class SeriesAxisWrapper<TDates> : FSharpFunc<TDates, FSharpFunc<DateLabel, AxisParamsThunk>>
        where TDates : IEnumerable<DateTime>
      {
        public FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateLabel, AxisParamsThunk>> SeriesSource;

        internal SeriesAxisWrapper(FSharpFunc<IEnumerable<DateTime>, FSharpFunc<DateLabel, AxisParamsThunk>> seriesSource)
        {
          SeriesSource = seriesSource;
        }

        /// <summary>
        /// TDates satisfies IEnumerable&lt;DateTime&gt;, so the sub series goes straight to
        /// SeriesSource. The wrapper only changes the declared input type.
        /// </summary>
        public override FSharpFunc<DateLabel, AxisParamsThunk> Invoke(TDates subSeries)
        {
          return new AxisLayoutWrapper(SeriesSource.Invoke(subSeries));
        }
      }
    }
  }
}
