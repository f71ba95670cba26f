/*
 * Builds calc sets for chart indicators over a price or volume source. Each public factory casts
 * the untyped source, allocates SeriesPair outputs, names them as value series, and passes its
 * calc closure with a count getter and a shift setter to toCalcI2. ComputeStochasticPair writes %K
 * and %D for the newest bar. The nested FSharpFunc subclasses are closure objects. They cover
 * array min/max, an index-tracking best-value scan with high/low selectors, a calc-set factory
 * that rebuilds per parameter list, and moving averages keyed by name and run in list order.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using ChDatum = Trading.SeriesData.ChDatum;

namespace Trading.Chart
{
	public static partial class Techs
	{
		/// <summary>
		/// Two ratio outputs from a candle source. The cast below throws InvalidCastException
		/// unless src holds ChDatum items.
		/// </summary>
		public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> hinoharaRatioCalcSet(
								FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
		{
			var chSrc = (ISeries<ChDatum>)src;
			var ratioA = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var ratioB = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> calc =
						new RatioCalcSetup(chSrc, ratioA, ratioB);
			var valSers = ListModule.OfArray(new[] {
						ProcessorBase.toDblVSer("RatioA", ratioA),
						ProcessorBase.toDblVSer("RatioB", ratioB) });
			// The final false is passed in the same slot that CalcSetFactory stores as calcWhole.
			return toCalcI2(prms, calc, new PlainSeriesCountGetter(src), new PlainSeriesShiftSetter(src), valSers, false);
		}

		/// <summary>
		/// Sets the newest %K from the highest high and lowest low of the last kPeriod bars. It
		/// sets %D only once enough bars exist, and leaves %D untouched until then.
		/// </summary>
		internal static void ComputeStochasticPair(
								ISeries<ChDatum> src,
								ProcessorBase.SeriesPair<double> kSPair,
								ProcessorBase.SeriesPair<double> dSPair,
								int kPeriod, int dPeriod, Unit unitVar)
		{
			// The trailing 0 is passed as the starting offset, so the window ends at src[0], the
			// bar whose close is used below.
			double highest = nMaxBy<ChDatum, double>(src, kPeriod, new HighPriceSelector2(), 0);
			double lowest = nMinBy<ChDatum, double>(src, kPeriod, new LowPriceSelector2(), 0);
			double percentK;
			// A flat window would divide by zero. In that case the value at index 1 of the %K
			// series is carried over, or 0 is used when the series holds one value or none.
			if (Math.Abs(highest - lowest) == 0d)
				percentK = kSPair.procSeries.count() <= 1 ? 0d : kSPair.procSeries.item(1);
			else
				percentK = (src[0].close - lowest) / (highest - lowest) * 100d;
			kSPair.procSeries.setLast(percentK);

			// %D sums dPeriod windows at offsets 0 to dPeriod-1. The oldest window reaches index
			// kPeriod+dPeriod-2, so kPeriod+dPeriod-1 bars are needed. For example, kPeriod 9 and
			// dPeriod 3 need 11 bars.
			if (src.Count < kPeriod + dPeriod - 1)
				return;

			double numerator = 0d;
			double denominator = 0d;
			// The two parts returned by cou are summed separately and divided once at the end,
			// rather than averaging per-window ratios.
			for (int i = 0; i < dPeriod; i++)
			{
				Tuple<double, double> part = cou(src, kPeriod, i);
				numerator += part.Item1;
				denominator += part.Item2;
			}
			// When every denominator part is zero, %D is pinned to 100 instead of dividing by
			// zero.
			dSPair.procSeries.setLast(denominator == 0d ? 100d : numerator / denominator * 100d);
		}

		/// <summary>
		/// Same shape as the ratio factory, with %K and %D outputs filled by StochasticFactory.
		/// </summary>
		public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> stocastKDLineCalcSet(
								FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
		{
			var chSrc = (ISeries<ChDatum>)src;
			var percentK = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var percentD = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> calc =
						new StochasticFactory(chSrc, percentK, percentD);
			var valSers = ListModule.OfArray(new[] {
						ProcessorBase.toDblVSer("PercentK", percentK),
						ProcessorBase.toDblVSer("PercentD", percentD) });
			// This factory uses the Derived count and shift helpers, where the ratio factory uses
			// the Plain ones.
			return toCalcI2(prms, calc, new DerivedSeriesCountGetter(src), new DerivedSeriesShiftSetter(src), valSers, false);
		}

		/// <summary>
		/// Exposes a PercentD series and a slow %D series, both filled by StochasticDCalcSetup over
		/// the candle source.
		/// </summary>
		public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> stocastDLineSlowCalcSet(
								FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
		{
			var chSrc = (ISeries<ChDatum>)src;
			var percentD = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var slowPercentD = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> calc =
						new StochasticDCalcSetup(chSrc, percentD, slowPercentD);
			var valSers = ListModule.OfArray(new[] {
						ProcessorBase.toDblVSer("PercentD", percentD),
						ProcessorBase.toDblVSer("SPercentD", slowPercentD) });
			return toCalcI2(prms, calc, new SeriesCountProvider(src), new ShiftCountSetter(src), valSers, false);
		}

		/// <summary>
		/// Six outputs are created and all are handed to ParabolicCalcSetup, which fills them. The
		/// named list below orders them differently from the constructor, starting with the circle
		/// markers.
		/// </summary>
		public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> parabolicDivCalcSet(
								FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
		{
			var chSrc = (ISeries<ChDatum>)src;
			var af = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var ep = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var parabolic = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var circleBuy = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var circleSell = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			var position = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> calc =
						new ParabolicCalcSetup(chSrc, af, ep, parabolic, circleBuy, circleSell, position);
			// The names here are the keys under which each series is exposed. Each name is bound
			// to its own SeriesPair, regardless of list position.
			var valSers = ListModule.OfArray(new[] {
						ProcessorBase.toDblVSer("CircleBuy", circleBuy),
						ProcessorBase.toDblVSer("CircleSell", circleSell),
						ProcessorBase.toDblVSer("Parabolic", parabolic),
						ProcessorBase.toDblVSer("AF", af),
						ProcessorBase.toDblVSer("EP", ep),
						ProcessorBase.toDblVSer("Position", position) });
			return toCalcI2(prms, calc, new ParabolicCalcFunc(src), new IndexShiftSetter(src), valSers, false);
		}

		/// <summary>
		/// This factory needs a series of doubles rather than candles. It produces the source copy
		/// plus one average per key.
		/// </summary>
		public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> volumeCalcMa3Set(
								FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
		{
			var volSrc = (ISeries<double>)src;
			var volume = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
			// Each key in Short, Middle and Long becomes a pair with its own output series. The
			// same list feeds both the calc and the value series, so each calc writes to the
			// series that is shown.
			FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> keyedPairs =
						ListModule.Map<string, Tuple<string, ProcessorBase.SeriesPair<double>>>(
							new SeriesPairFactory(),
							ListModule.OfArray(new[] { "Short", "Middle", "Long" }));
			FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> calc =
						new CalcRunnerFactory(volSrc, volume, keyedPairs);
			// Volume is consed in front, so it comes first, followed by the three keyed series in
			// key order.
			var valSers = FSharpList<ProcessorBase.ValueSeries>.Cons(
						ProcessorBase.toDblVSer("Volume", volume),
						ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>(
							new PairToValueSeries(), keyedPairs));
			return toCalcI2(prms, calc, new SeriesLengthProvider2(src), new OffsetSetter(src), valSers, false);
		}

		/// <summary>
		/// Returns the largest element. A null array throws ArgumentNullException and an empty one
		/// throws ArgumentException. The strict greater-than keeps the first of equal maxima.
		/// </summary>
		internal class ArrayMaxFunc<T> : FSharpFunc<T[], T>
		{
			internal ArrayMaxFunc()
			{
			}

			public override T Invoke(T[] array)
			{
				if (array == null)
					throw new ArgumentNullException("array");
				if (array.Length == 0)
					throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
				T max = array[0];
				for (int i = 1; i < array.Length; i++)
				{
					if (LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<T>(array[i], max))
						max = array[i];
				}
				return max;
			}
		}

		/// <summary>
		/// Mirror of ArrayMaxFunc with a strict less-than, so the first of equal minima wins. Null
		/// and empty input throw in the same way.
		/// </summary>
		internal class ArrayMinFunc<T> : FSharpFunc<T[], T>
		{
			internal ArrayMinFunc()
			{
			}

			public override T Invoke(T[] array)
			{
				if (array == null)
					throw new ArgumentNullException("array");
				if (array.Length == 0)
					throw new ArgumentException(LanguagePrimitives.ErrorStrings.InputArrayEmptyString, "array");
				T min = array[0];
				for (int i = 1; i < array.Length; i++)
				{
					if (LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<T>(array[i], min))
						min = array[i];
				}
				return min;
			}
		}

		/// <summary>
		/// One step of a best-value scan. It reads the value of src[i] and returns (i, value) when
		/// the predicate accepts it against BestValue. Otherwise it returns the previous
		/// (DefaultIndex, BestValue) unchanged.
		/// </summary>
		internal class IndexedValueScan<TValue, TItem> : FSharpFunc<int, Tuple<int, TValue>>
		{
			public ISeries<TItem> src;
			public FSharpFunc<TItem, TValue> ValueFunc;
			public FSharpFunc<TValue, FSharpFunc<TValue, bool>> predicate;
			public int DefaultIndex;
			public TValue BestValue;

			internal IndexedValueScan(ISeries<TItem> src, FSharpFunc<TItem, TValue> valueFunc,
						FSharpFunc<TValue, FSharpFunc<TValue, bool>> predicate, int defaultIndex, TValue bestValue)
			{
				this.src = src;
				this.ValueFunc = valueFunc;
				this.predicate = predicate;
				this.DefaultIndex = defaultIndex;
				this.BestValue = bestValue;
			}

			public override Tuple<int, TValue> Invoke(int i)
			{
				TValue value = ValueFunc.Invoke(src[i]);
				// The predicate is curried as predicate(best)(candidate). With AroonUpAggregator,
				// best 10 and candidate 12 gives true, so (i, 12) replaces the state.
				if (FSharpFunc<TValue, TValue>.InvokeFast<bool>(predicate, BestValue, value))
					return new Tuple<int, TValue>(i, value);
				return new Tuple<int, TValue>(DefaultIndex, BestValue);
			}
		}

		/// <summary>
		/// Curried form of the scan: given the current (index, best) state, it returns the step
		/// that takes the next index. This fits a fold whose state is that tuple.
		/// </summary>
		internal class IndexedValueScanStep<TValue, TItem> : FSharpFunc<Tuple<int, TValue>, FSharpFunc<int, Tuple<int, TValue>>>
		{
			public ISeries<TItem> src;
			public FSharpFunc<TItem, TValue> ValueFunc;
			public FSharpFunc<TValue, FSharpFunc<TValue, bool>> predicate;

			internal IndexedValueScanStep(ISeries<TItem> src, FSharpFunc<TItem, TValue> valueFunc,
						FSharpFunc<TValue, FSharpFunc<TValue, bool>> predicate)
			{
				this.src = src;
				this.ValueFunc = valueFunc;
				this.predicate = predicate;
			}

			public override FSharpFunc<int, Tuple<int, TValue>> Invoke(Tuple<int, TValue> tupledArg)
			{
				return new IndexedValueScan<TValue, TItem>(src, ValueFunc, predicate, tupledArg.Item1, tupledArg.Item2);
			}
		}

		/// <summary>
		/// Zero counts as non-negative, since the test is 0 &lt;= y.
		/// </summary>
		internal class NonNegativeTest : FSharpFunc<double, bool>
		{
			internal NonNegativeTest()
			{
			}

			public override bool Invoke(double y)
			{
				return 0d <= y;
			}
		}

		/// <summary>
		/// Difference between a series element and the one after it.
		/// </summary>
		internal class AdjacentDifference : FSharpFunc<int, double>
		{
			public ISeries<double> Series;

			internal AdjacentDifference(ISeries<double> series)
			{
				this.Series = series;
			}

			public override double Invoke(int i)
			{
				// Reads i+1, so i must be below Count-1. For example, Series[0]=12 and
				// Series[1]=10 give 2.
				return Series[i] - Series[i + 1];
			}
		}

		/// <summary>
		/// Keeps the index from the inner tuple but replaces its value with the fixed AverageValue.
		/// The outer double is dropped.
		/// </summary>
		internal class PairWithAverage : FSharpFunc<Tuple<Tuple<int, double>, double>, Tuple<int, double>>
		{
			public double AverageValue;

			internal PairWithAverage(double averageValue)
			{
				this.AverageValue = averageValue;
			}

			public override Tuple<int, double> Invoke(Tuple<Tuple<int, double>, double> tupledArg)
			{
				return new Tuple<int, double>(tupledArg.Item1.Item1, AverageValue);
			}
		}

		internal partial class WeightedSeqBuilder : FSharpFunc<Tuple<double, System.Collections.Generic.IEnumerable<Tuple<Tuple<int, double>, double>>>, System.Collections.Generic.IEnumerable<Tuple<int, double>>>
		{
			internal WeightedSeqBuilder()
			{
			}

			/// <summary>Gives every (index, value) pair of the sequence the average as its value.</summary>
			public override System.Collections.Generic.IEnumerable<Tuple<int, double>> Invoke(Tuple<double, System.Collections.Generic.IEnumerable<Tuple<Tuple<int, double>, double>>> tupledArg)
			{
				// SeqModule.Map is lazy, so the mapping runs only as the result is enumerated.
				return SeqModule.Map<Tuple<Tuple<int, double>, double>, Tuple<int, double>>(new PairWithAverage(tupledArg.Item1), tupledArg.Item2);
			}
		}

		/// <summary>
		/// Two-argument closure suited to mapping with a position. It stores the position as a
		/// one-based rank in the inner tuple and keeps the outer value.
		/// </summary>
		internal class IndexedPairBuilder : OptimizedClosures.FSharpFunc<int, Tuple<int, double>, Tuple<Tuple<int, double>, double>>
		{
			internal IndexedPairBuilder()
			{
			}

			public override Tuple<Tuple<int, double>, double> Invoke(int i, Tuple<int, double> tupledArg)
			{
				// Example: position 0 with (7, 3.5) gives ((7, 1.0), 3.5), because i+1 converts
				// the zero-based position to a rank starting at 1.
				return new Tuple<Tuple<int, double>, double>(
							new Tuple<int, double>(tupledArg.Item1, (double)(i + 1)), tupledArg.Item2);
			}
		}

		/// <summary>
		/// Returns the tuple's value with its sign flipped, so ordering by this result reverses
		/// ordering by the value.
		/// </summary>
		internal class NegateValue : FSharpFunc<Tuple<int, double>, double>
		{
			internal NegateValue()
			{
			}

			public override double Invoke(Tuple<int, double> x)
			{
				return -1d * x.Item2;
			}
		}

		/// <summary>
		/// Extracts the outer double from the nested tuple shape produced by IndexedPairBuilder.
		/// </summary>
		internal class SecondItemSelector : FSharpFunc<Tuple<Tuple<int, double>, double>, double>
		{
			internal SecondItemSelector()
			{
			}

			public override double Invoke(Tuple<Tuple<int, double>, double> tuple)
			{
				return tuple.Item2;
			}
		}

		/// <summary>
		/// Supplies the high of a bar to the scan. Paired with AroonUpAggregator, it tracks the
		/// index of the highest high.
		/// </summary>
		internal class AroonUpSelector : FSharpFunc<ChDatum, double>
		{
			internal AroonUpSelector()
			{
			}

			public override double Invoke(ChDatum v)
			{
				return v.high;
			}
		}

		internal partial class AroonUpAggregator : OptimizedClosures.FSharpFunc<double, double, bool>
		{
			internal AroonUpAggregator()
			{
			}

			/// <summary>True when v beats the best so far (a higher high; ties keep the newer bar).</summary>
			public override bool Invoke(double best, double v)
			{
				return v > best;
			}
		}

		/// <summary>
		/// Supplies the low of a bar. Paired with AroonDownAggregator, it tracks the index of the
		/// lowest low.
		/// </summary>
		internal class AroonDownSelector : FSharpFunc<ChDatum, double>
		{
			internal AroonDownSelector()
			{
			}

			public override double Invoke(ChDatum v)
			{
				return v.low;
			}
		}

		internal partial class AroonDownAggregator : OptimizedClosures.FSharpFunc<double, double, bool>
		{
			internal AroonDownAggregator()
			{
			}

			/// <summary>True when v beats the best so far (a lower low; ties keep the newer bar).</summary>
			public override bool Invoke(double best, double v)
			{
				return v < best;
			}
		}

		/// <summary>
		/// Returns the same field as AroonUpSelector.
		/// </summary>
		internal class HighValueSelector : FSharpFunc<ChDatum, double>
		{
			internal HighValueSelector()
			{
			}

			public override double Invoke(ChDatum v)
			{
				return v.high;
			}
		}

		/// <summary>
		/// Returns the same field as AroonDownSelector.
		/// </summary>
		internal class LowValueSelector : FSharpFunc<ChDatum, double>
		{
			internal LowValueSelector()
			{
			}

			public override double Invoke(ChDatum v)
			{
				return v.low;
			}
		}

		internal partial class CalcSetFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>
		{
			/// <summary>
			/// Builds a fresh calc closure from each parameter list, while the value series, count
			/// function and shift setter stay shared across rebuilds.
			/// </summary>
			public FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> toCalc;
			public FSharpFunc<Unit, int> SourceCountFunc;
			public FSharpFunc<int, Unit> setIndSCntF;
			public FSharpList<ProcessorBase.ValueSeries> valSers;
			public bool calcWhole;

			internal CalcSetFactory(
						FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> toCalc,
						FSharpFunc<Unit, int> sourceCountFunc,
						FSharpFunc<int, Unit> setIndSCntF,
						FSharpList<ProcessorBase.ValueSeries> valSers,
						bool calcWhole)
			{
				this.toCalc = toCalc;
				this.SourceCountFunc = sourceCountFunc;
				this.setIndSCntF = setIndSCntF;
				this.valSers = valSers;
				this.calcWhole = calcWhole;
			}

			/// <summary>A calc set for new parameters over the same value series and source.</summary>
			public override ProcessorBase.CalcSetInner Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
			{
				// Changing parameters reuses the same output series objects and only replaces the
				// calc closure produced by toCalc.
				return new ProcessorBase.CalcSetInner(prms, valSers, toCalc.Invoke(prms), SourceCountFunc, setIndSCntF, calcWhole);
			}
		}

		/// <summary>
		/// Reads src.Count on every call, so it reports the current length rather than the length
		/// at construction.
		/// </summary>
		internal class SeriesCountFunc : FSharpFunc<Unit, int>
		{
			public ISeries src;

			internal SeriesCountFunc(ISeries src)
			{
				this.src = src;
			}

			public override int Invoke(Unit a)
			{
				return src.Count;
			}
		}

		/// <summary>
		/// Writes IndexerShiftCount on the wrapped source.
		/// </summary>
		internal class SeriesShiftSetter : FSharpFunc<int, Unit>
		{
			public ISeries src;

			internal SeriesShiftSetter(ISeries src)
			{
				this.src = src;
			}

			public override Unit Invoke(int i)
			{
				src.IndexerShiftCount = i;
				// F# unit is represented as null here, which is why null is returned.
				return null;
			}
		}

		/// <summary>
		/// Pairs a key with a newly allocated SeriesPair, so no two keys share series.
		/// </summary>
		internal class KeyedSeriesPairFactory : FSharpFunc<string, Tuple<string, ProcessorBase.SeriesPair<double>>>
		{
			internal KeyedSeriesPairFactory()
			{
			}

			public override Tuple<string, ProcessorBase.SeriesPair<double>> Invoke(string key)
			{
				return new Tuple<string, ProcessorBase.SeriesPair<double>>(key,
							new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()));
			}
		}

		/// <summary>
		/// Writes the average of the last cnt source values into procSer.
		/// </summary>
		internal class AverageUpdater : FSharpFunc<Unit, Unit>
		{
			public ISeries<double> src;
			public int cnt;
			public Series<double> procSer;

			internal AverageUpdater(ISeries<double> src, int cnt, Series<double> procSer)
			{
				this.src = src;
				this.cnt = cnt;
				this.procSer = procSer;
			}

			public override Unit Invoke(Unit unitVar0)
			{
				// With fewer than cnt values, nothing is written. For example, cnt 5 over 3 values
				// leaves procSer unchanged.
				if (src.Count >= cnt)
					procSer.setLast(Techs.average(src, cnt));
				return null;
			}
		}

		/// <summary>
		/// Turns one keyed pair into an AverageUpdater.
		/// </summary>
		internal class PairCalcFactory : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>>
		{
			public ISeries<double> src;
			public FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> Parameters;

			internal PairCalcFactory(ISeries<double> src, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> parameters)
			{
				this.src = src;
				this.Parameters = parameters;
			}

			public override FSharpFunc<Unit, Unit> Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg)
			{
				// The period is looked up under the pair's key, such as "Short", once when this
				// runs. It is then fixed inside the updater.
				int cnt = ProcessorBase.toInt(Parameters, tupledArg.Item1);
				return new AverageUpdater(src, cnt, tupledArg.Item2.procSeries);
			}
		}

		/// <summary>
		/// Adapter for ListModule.Iterate that runs one calc, passing null as unit.
		/// </summary>
		internal class RunCalcInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
		{
			internal RunCalcInvoker()
			{
			}

			public override Unit Invoke(FSharpFunc<Unit, Unit> calc)
			{
				return calc.Invoke(null);
			}
		}

		/// <summary>
		/// Runs every calc in list order on each call. The isNewBar flag is not consulted.
		/// </summary>
		internal class CalcListRunner : FSharpFunc<bool, Unit>
		{
			public FSharpList<FSharpFunc<Unit, Unit>> calcs;

			internal CalcListRunner(FSharpList<FSharpFunc<Unit, Unit>> calcs)
			{
				this.calcs = calcs;
			}

			public override Unit Invoke(bool isNewBar)
			{
				// Calcs run one after another in list order, so with the volume lists the Short
				// average is written before Middle and Long.
				ListModule.Iterate<FSharpFunc<Unit, Unit>>(new RunCalcInvoker(), calcs);
				return null;
			}
		}

		internal partial class Average3CalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
		{
			/// <summary>
			/// The source and keyed pairs are captured here so a calc can be built later for a
			/// given parameter list.
			/// </summary>
			public ISeries<double> src;
			public FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs;

			internal Average3CalcClosure(ISeries<double> src, FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs)
			{
				this.src = src;
				this.kSerPairs = kSerPairs;
			}
		}
	}
}
