/*
 * Provides windowed reductions over ISeries values, a plain average and the Aroon indicator, plus
 * factory methods that assemble indicator calculation sets. The window helpers read src at indices
 * 0 to n-1 (shifted by adjustInd), or 0 to n for FindNthBy, so the caller's series must be
 * indexable that far. Each CalcSet method casts the untyped source to its element type, allocates
 * empty output SeriesPairs, and captures them with the source in a calculation closure. It also
 * names those outputs as ValueSeries, and toCalcI2 turns all of this into a CalcSetInner paired
 * with a CalcSetFactory.
 */
namespace Trading.Chart
{
  using System;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using MisaNo.SeriesData;
  using Trading.SeriesData;

  public static partial class Techs
  {
    /// <summary>
    /// Thin wrapper over double.IsNaN: true only for NaN, false for either infinity.
    /// </summary>
    public static bool IsNaN(double v)
    {
      return double.IsNaN(v);
    }

    /// <summary>
    /// Thin wrapper over double.IsInfinity: true for positive or negative infinity, false for NaN
    /// and finite values.
    /// </summary>
    public static bool isInfinity(double v)
    {
      return double.IsInfinity(v);
    }

    /// <summary>
    /// Maps n consecutive source items through f and hands the whole array to aggr, so aggr decides
    /// the result and sees values in index order.
    /// </summary>
    public static c WindowAggregate<a, b, c>(ISeries<a> src, int n, FSharpFunc<a, b> f, FSharpFunc<b[], c> aggr, int adjustInd)
    {
      // Inclusive range 0..n-1, so n = 3 gives [0, 1, 2] and n <= 0 gives an empty array.
      int[] offsets = SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, n - 1)));
      if (offsets == null)
      {
        throw new ArgumentNullException("array");
      }
      b[] values = new b[offsets.Length];
      for (int i = 0; i < offsets.Length; i++)
      {
        // Reads src[i + adjustInd]; with n = 3 and adjustInd = 2 this reads src[2], src[3],
        // src[4], stored in that order.
        values[i] = f.Invoke(src[offsets[i] + adjustInd]);
      }
      // When n <= 0, aggr is invoked with a zero-length array, so its handling of empty input is
      // what the caller gets.
      return aggr.Invoke(values);
    }

    /// <summary>
    /// WindowAggregate with an ArrayMaxFunc aggregator over the same window, returning the
    /// aggregator's b value directly.
    /// </summary>
    public static b nMaxBy<a, b>(ISeries<a> src, int n, FSharpFunc<a, b> f, int adjustInd)
    {
      return Techs.WindowAggregate<a, b, b>(src, n, f, new ArrayMaxFunc<b>(), adjustInd);
    }

    /// <summary>
    /// Same window as nMaxBy, but reduced by an ArrayMinFunc aggregator.
    /// </summary>
    public static b nMinBy<a, b>(ISeries<a> src, int n, FSharpFunc<a, b> f, int adjustInd)
    {
      return Techs.WindowAggregate<a, b, b>(src, n, f, new ArrayMinFunc<b>(), adjustInd);
    }

    /// <summary>
    /// Folds over indices 0..n with IndexedValueScanStep, carrying an (index, value) pair, and
    /// returns the final pair; the predicate is passed through to the step unchanged.
    /// </summary>
    public static Tuple<int, b> FindNthBy<a, b>(ISeries<a> src, int n, FSharpFunc<a, b> vf, FSharpFunc<b, FSharpFunc<b, bool>> predicate)
    {
      // Rejects n of zero or less before any element is read, so callers such as aroon never
      // divide by a zero n.
      if (n < 1)
      {
        throw new Exception("nthBy:n must be greater than 0");
      }
      else
      {
        // The fold starts from index 0 and vf applied to src[0], so src must have at least one
        // element even before the fold begins.
        Tuple<int, b> seed = new Tuple<int, b>(0, vf.Invoke(src[0]));
        // Inclusive range of n + 1 indices, e.g. n = 3 gives [0; 1; 2; 3]; index 0 is therefore
        // handed to the folder again after already forming the seed.
        FSharpList<int> indices = SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, n)));
        // The step captures src, vf and predicate and is applied as folder(state)(index) for each
        // index in turn.
        FSharpFunc<Tuple<int, b>, FSharpFunc<int, Tuple<int, b>>> folder = new IndexedValueScanStep<b, a>(src, vf, predicate);
        // Left fold, so indices are visited in ascending order and the state returned by the last
        // step is the result.
        return ListModule.Fold<int, Tuple<int, b>>(folder, seed, indices);
      }
    }

    #region average

    /// <summary>
    /// Arithmetic mean of ser[0] to ser[avgCnt - 1].
    /// </summary>
    public static double average(ISeries<double> ser, int avgCnt)
    {
      // avgCnt = 4 gives [0, 1, 2, 3]; avgCnt <= 0 gives an empty array and a sum of 0.0.
      int[] indices = SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, avgCnt - 1)));
      if (indices == null)
      {
        throw new ArgumentNullException("array");
      }
      double sum = 0.0;
      for (int i = 0; i < indices.Length; i++)
      {
        sum += ser[indices[i]];
      }
      // Divides by avgCnt itself: values 2, 4, 6 with avgCnt = 3 give 12 / 3 = 4; avgCnt = 0 gives
      // 0.0 / 0 = NaN rather than an exception.
      return sum / avgCnt;
    }
    #endregion

    #region aroon

    /// <summary>
    /// Aroon over the newest n + 1 bars: 100 * (n - bars since the best value) / n, the best
    /// value being found by FindNthBy with better (best, v) telling whether v beats it.
    /// </summary>
    public static double aroon<T, U>(ISeries<T> src, int n, FSharpFunc<T, U> sel, FSharpFunc<U, FSharpFunc<U, bool>> better)
    {
      // Only the index half of FindNthBy's result is used, and FindNthBy has already thrown if n <
      // 1.
      int since = Techs.FindNthBy<T, U>(src, n, sel, better).Item1;
      // With n = 14: since = 0 gives 100, since = 7 gives 50, since = 14 gives 0; an index above n
      // would make the result negative.
      return 100.0 * (double)(n - since) / (double)n;
    }

    public static double aroonUp(ISeries<ChDatum> src, int n)
    {
      // Aroon over ChDatum bars using the AroonUpSelector value and the AroonUpAggregator
      // comparison.
      return Techs.aroon<ChDatum, double>(src, n, new AroonUpSelector(), new AroonUpAggregator());
    }

    public static double aroonDown(ISeries<ChDatum> src, int n)
    {
      // Same as aroonUp but with the AroonDownSelector value and the AroonDownAggregator
      // comparison.
      return Techs.aroon<ChDatum, double>(src, n, new AroonDownSelector(), new AroonDownAggregator());
    }
    #endregion

    #region calcset

    /// <summary>
    /// Builds a CalcSetInner for prms and pairs it with a CalcSetFactory holding every argument
    /// except prms, which matches the returned function type from a parameter list to a
    /// CalcSetInner.
    /// </summary>
    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> toCalcI2(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> toCalc, FSharpFunc<Unit, int> srcCntF, FSharpFunc<int, Unit> setIndSCntF, FSharpList<ProcessorBase.ValueSeries> valSers, bool calcWhole)
    {
      // toCalc is applied to prms here, before CalcSetInner is constructed, so any work or failure
      // in that first application happens during this call.
      return new Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>(new ProcessorBase.CalcSetInner(prms, valSers, toCalc.Invoke(prms), srcCntF, setIndSCntF, calcWhole), new CalcSetFactory(toCalc, srcCntF, setIndSCntF, valSers, calcWhole));
    }

    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> toCalcI(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> toCalc, ISeries src, FSharpList<ProcessorBase.ValueSeries> valSers)
    {
      // Generic entry point: count and shift callbacks are built from src itself, and calcWhole is
      // always false.
      return Techs.toCalcI2(prms, toCalc, new SeriesCountFunc(src), new SeriesShiftSetter(src), valSers, false);
    }
    #endregion

    #region CalcSet each Indicator
    /// <summary>
    /// Three outputs keyed Short, Middle and Long, built by mapping names instead of by hand as the
    /// other sets do.
    /// </summary>
    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> average3CalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      // UnboxGeneric acts as a cast, so a source that is not an ISeries<double> fails here before
      // any output is created.
      ISeries<double> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      FSharpFunc<string, Tuple<string, ProcessorBase.SeriesPair<double>>> converter = new KeyedSeriesPairFactory();
      FSharpList<string> names = FSharpList<string>.Cons("Short", FSharpList<string>.Cons("Middle", FSharpList<string>.Cons("Long", FSharpList<string>.Empty)));
      // KeyedSeriesPairFactory turns each name into a (name, SeriesPair) tuple, keeping the Short,
      // Middle, Long order.
      FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> sers = ListModule.Map<string, Tuple<string, ProcessorBase.SeriesPair<double>>>(converter, names);
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new Average3CalcClosure(f, sers);
      // Same object as src, viewed through the untyped interface for the count and index
      // callbacks.
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new Average3SourceCountFunc(source);
      FSharpFunc<int, Unit> setIndSCntF = new Average3SetIndexFunc(source);
      FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries> mapper = new DoubleValueSeriesMapper();
      // The same sers list feeds both the closure and the ValueSeries mapping, so the named
      // outputs are built from the pairs the closure receives.
      FSharpList<ProcessorBase.ValueSeries> av = ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>(mapper, sers);
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> rsiCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      // Cast to ISeries<double>; a source of another element type fails here.
      ISeries<double> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      // Fresh, empty pair owned by this calculation set only; each call allocates new ones.
      ProcessorBase.SeriesPair<double> sers = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new RsiCalcClosure(f, sers);
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new RsiSourceCountFunc(source);
      FSharpFunc<int, Unit> setIndSCntF = new RsiSetIndexFunc(source);
      // Single output named RSI, backed by the pair the closure writes through.
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("RSI", sers), FSharpList<ProcessorBase.ValueSeries>.Empty);
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> stocastSlowCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      // Stochastics needs whole bars, so the source must be an ISeries<ChDatum>.
      ISeries<ChDatum> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<ChDatum>>(src);
      ProcessorBase.SeriesPair<double> sers = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers3 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      // The closure takes sers, sers2, sers3 in this order, and they are labelled below as
      // PercentK, PercentD, SPercentD in the same order.
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new StochCalcClosure(f, sers, sers2, sers3);
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new SeriesLengthProvider(source);
      FSharpFunc<int, Unit> setIndSCntF = new ShiftCountAssigner(source);
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("PercentK", sers), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("PercentD", sers2), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("SPercentD", sers3), FSharpList<ProcessorBase.ValueSeries>.Empty)));
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> rciCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      // Cast to ISeries<double>; a source of another element type fails here.
      ISeries<double> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      ProcessorBase.SeriesPair<double> sers = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new RciCalcClosure(f, sers, sers2);
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new RciSourceCountFunc(source);
      FSharpFunc<int, Unit> setIndSCntF = new RciSetIndexFunc(source);
      // Two outputs, RCI from sers and RCI2 from sers2, matching the closure's argument order.
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("RCI", sers), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("RCI2", sers2), FSharpList<ProcessorBase.ValueSeries>.Empty));
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    /// <summary>
    /// Three-output MACD set built around MacdFactory, with outputs labelled MACD, Signal and OSCI
    /// from sers, sers2, sers3.
    /// </summary>
    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> macdCalcSet_old(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      ISeries<double> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      ProcessorBase.SeriesPair<double> sers = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers3 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new MacdFactory(f, sers, sers2, sers3);
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new MacdLegacySourceCountFunc(source);
      FSharpFunc<int, Unit> setIndSCntF = new MacdLegacySetIndexFunc(source);
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("MACD", sers), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Signal", sers2), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("OSCI", sers3), FSharpList<ProcessorBase.ValueSeries>.Empty)));
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    /// <summary>
    /// Five-output MACD set that also exposes the two EMAs it is built from.
    /// </summary>
    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> macdCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      ISeries<double> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      ProcessorBase.SeriesPair<double> sers = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers3 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers4 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      ProcessorBase.SeriesPair<double> sers5 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      // The closure receives the pairs in positional order sers to sers5.
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new MacdCalcClosure(f, sers, sers2, sers3, sers4, sers5);
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new CountReaderOne(source);
      FSharpFunc<int, Unit> setIndSCntF = new MacdSetIndexFunc(source);
      // Labels are not in construction order: MACD, Signal and OSCI come from sers3, sers4 and
      // sers5, and ShortEMA and LongEMA from sers and sers2, so reordering the closure arguments
      // relabels outputs.
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("MACD", sers3), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Signal", sers4), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("OSCI", sers5), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ShortEMA", sers), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("LongEMA", sers2), FSharpList<ProcessorBase.ValueSeries>.Empty)))));
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    /// <summary>
    /// Three-output EMA set using EmaLegacyCalcClosure and its own count and index callbacks.
    /// </summary>
    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> emaCalcSet_old(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      ISeries<double> ser = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      // The closure receives the array itself, so slots 0, 1, 2 are the pairs later labelled
      // Short, Middle and Long.
      ProcessorBase.SeriesPair<double>[] sers = new ProcessorBase.SeriesPair<double>[3];
      for (int i = 0; i < 3; i++)
      {
        sers[i] = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      }
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new EmaLegacyCalcClosure(ser, sers);
      ISeries source = (ISeries)ser;
      FSharpFunc<Unit, int> srcCntF = new CountReaderTwo(source);
      FSharpFunc<int, Unit> setIndSCntF = new EmaLegacySetIndexFunc(source);
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Short", sers[0]), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Middle", sers[1]), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Long", sers[2]), FSharpList<ProcessorBase.ValueSeries>.Empty)));
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    /// <summary>
    /// Same layout as emaCalcSet_old, but the calculation closure is a CrossPairBinder, with
    /// different count and index callbacks.
    /// </summary>
    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> emaCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      ISeries<double> ser = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<double>>(src);
      ProcessorBase.SeriesPair<double>[] sers = new ProcessorBase.SeriesPair<double>[3];
      for (int i = 0; i < 3; i++)
      {
        sers[i] = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      }
      // Array slots 0 to 2 map to Short, Middle and Long below, as in emaCalcSet_old.
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new CrossPairBinder(ser, sers);
      ISeries source = (ISeries)ser;
      FSharpFunc<Unit, int> srcCntF = new CountReaderThree(source);
      FSharpFunc<int, Unit> setIndSCntF = new EmaSetIndexFunc(source);
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Short", sers[0]), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Middle", sers[1]), FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Long", sers[2]), FSharpList<ProcessorBase.ValueSeries>.Empty)));
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }

    public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> ksParabolicCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
    {
      // Parabolic works on whole bars, so the source must be an ISeries<ChDatum>.
      ISeries<ChDatum> f = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<ISeries<ChDatum>>(src);
      ProcessorBase.SeriesPair<double> sers = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
      FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> fcalc = new ParabolicCalcClosure(f, sers);
      ISeries source = (ISeries)f;
      FSharpFunc<Unit, int> srcCntF = new CountReaderFour(source);
      FSharpFunc<int, Unit> setIndSCntF = new ParabolicSetIndexFunc(source);
      // Single output named Parabolic, backed by the pair the closure captures; calcWhole is false
      // as in every set here.
      FSharpList<ProcessorBase.ValueSeries> av = FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Parabolic", sers), FSharpList<ProcessorBase.ValueSeries>.Empty);
      return Techs.toCalcI2(prms, fcalc, srcCntF, setIndSCntF, av, false);
    }
    #endregion
  }
}
