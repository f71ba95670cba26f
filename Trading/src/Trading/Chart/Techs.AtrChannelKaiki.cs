/*
 * Defines the F# function objects behind several price indicators on a series of bars, where index
 * 0 is the newest bar. Each factory takes a list of named parameters and returns a per-update
 * closure of type bool to unit that overwrites or appends the newest point of output series
 * captured at construction. Covered are ATR bands around a weighted average, center bands with an
 * optional future shift, two range ratios over a window, and a stochastic pair. Bands travel as
 * tuples of a series pair, a level from 1 to 3 and a sign flag. Small closures expose a series'
 * Count and set its IndexerShiftCount, and mappers turn bands into named value series.
 */
namespace Trading.Chart {
  using System;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;

  public static partial class Techs {

    internal partial class SigmaBandSetter2 : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit> {
      /// <summary>
      /// Writes the newest value of one band as the average plus the ATR scaled by the band's flag
      /// and the sigma of its level, where level 1 to 3 picks sigmas[0] to sigmas[2]. For example
      /// avg 100, atr 2, flag -1 and sigmas[2] = 2.5 at level 3 give 100 + 2 * (-2.5) = 95. A level
      /// outside the array's range throws IndexOutOfRangeException. The value replaces the last
      /// point through setLast instead of adding a new one.
      /// </summary>
      public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band) {
        ProcessorBase.SeriesPair<double> pair = band.Item1;
        int level = band.Item2;
        double flag = band.Item3;
        pair.procSeries.setLast(avg + atr * (flag * sigmas[level - 1]));
        return null;
      }
    }

    /// <summary>
    /// Per-update closure for the ATR channel; its bool argument is never read. Each call rewrites
    /// only the newest point of the true range, ATR, average and band series it holds.
    /// </summary>
    internal class AtrBandsUpdater : FSharpFunc<bool, Unit> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> avgSPair;
      /// <summary>
      /// Each tuple is a band's series pair, its level (a 1-based index into sigmas) and its sign
      /// flag.
      /// </summary>
      public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
      public ProcessorBase.SeriesPair<double> trSPair;
      public ProcessorBase.SeriesPair<double> atrSPair;
      public int LwmaPeriod;
      public int AtrPeriod;
      public double[] sigmas;
      /// <summary>
      /// The longer of the average and ATR periods, set by AtrBandsFactory; no average, ATR or band
      /// value is written until the source holds this many bars.
      /// </summary>
      public int kikan;

      internal AtrBandsUpdater(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, ProcessorBase.SeriesPair<double> trSPair, ProcessorBase.SeriesPair<double> atrSPair, int lwmaPeriod, int atrPeriod, double[] sigmas, int kikan) {
        this.src = src;
        this.avgSPair = avgSPair;
        this.sPairs = sPairs;
        this.trSPair = trSPair;
        this.atrSPair = atrSPair;
        this.LwmaPeriod = lwmaPeriod;
        this.AtrPeriod = atrPeriod;
        this.sigmas = sigmas;
        this.kikan = kikan;
      }

      public override Unit Invoke(bool arg) {
        // True range needs the close of the bar before, so it is computed from the second bar on;
        // src[0] is the current bar and src[1] the previous one.
        if (src.Count >= 2) {
          double high = src[0].high;
          double low = src[0].low;
          double prevClose = src[1].close;
          // The true range is the largest of the bar's own range and the distances from the
          // previous close up to the high and down to the low. With high 105, low 100 and previous
          // close 98 this is max(5, 7, -2) = 7.
          trSPair.procSeries.setLast(Math.Max(high - low, Math.Max(high - prevClose, prevClose - low)));
        }
        // The true range above is written without this gate, so it is filled from the second bar
        // on, before the longer period is reached.
        if (src.Count >= kikan) {
          double avg = Techs.lwma(src, LwmaPeriod);
          avgSPair.procSeries.setLast(avg);
          // This bar's true range is already stored when emaAtr is handed the true range series,
          // and the resulting ATR is stored before any band uses it.
          double atr = Techs.emaAtr((MisaNo.SeriesData.ISeries<double>)trSPair.procSeries, (MisaNo.SeriesData.ISeries<double>)atrSPair.procSeries, AtrPeriod);
          atrSPair.procSeries.setLast(atr);
          // Every band of this bar is set from the same avg and atr values.
          ListModule.Iterate(new SigmaBandSetter2(sigmas, avg, atr), sPairs);
        }
        return null;
      }
    }

    /// <summary>
    /// Turns the parameter list into an AtrBandsUpdater bound to the series captured here; each
    /// call yields a new updater over the same output series.
    /// </summary>
    internal class AtrBandsFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> avgSPair;
      public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
      public ProcessorBase.SeriesPair<double> trSPair;
      public ProcessorBase.SeriesPair<double> atrSPair;

      internal AtrBandsFactory(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, ProcessorBase.SeriesPair<double> trSPair, ProcessorBase.SeriesPair<double> atrSPair) {
        this.src = src;
        this.avgSPair = avgSPair;
        this.sPairs = sPairs;
        this.trSPair = trSPair;
        this.atrSPair = atrSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int period = ProcessorBase.toInt(prms, "Kikan");
        int atrPeriod = ProcessorBase.toInt(prms, "ATRKikan");
        double sigma1 = ProcessorBase.toDbl(prms, "Sigma1");
        double sigma2 = ProcessorBase.toDbl(prms, "Sigma2");
        double sigma3 = ProcessorBase.toDbl(prms, "Sigma3");
        double[] sigmas = new double[] { sigma1, sigma2, sigma3 };
        // The longer period gates all derived output: with Kikan 20 and ATRKikan 14, nothing but
        // the true range is written until 20 bars exist.
        int kikan = period > atrPeriod ? period : atrPeriod;
        return new AtrBandsUpdater(src, avgSPair, sPairs, trSPair, atrSPair, period, atrPeriod, sigmas, kikan);
      }
    }

    internal class AtrChannelGetter : FSharpFunc<Unit, int> {
      public MisaNo.SeriesData.ISeries src;

      internal AtrChannelGetter(MisaNo.SeriesData.ISeries src) {
        this.src = src;
      }

      /// <summary>
      /// Reports how many points the source series holds.
      /// </summary>
      public override int Invoke(Unit unit)
      { return src.Count; }
    }

    internal class AtrChannelSetter : FSharpFunc<int, Unit> {
      public MisaNo.SeriesData.ISeries src;

      internal AtrChannelSetter(MisaNo.SeriesData.ISeries src) {
        this.src = src;
      }

      public override Unit Invoke(int i) {
        // Assigns, not adds, the index shift of the source series.
        src.IndexerShiftCount = i;
        return null;
      }
    }

    internal class AtrChannelValueMapper : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries> {
      internal AtrChannelValueMapper() {
      }

      /// <summary>
      /// Names the value series through AtrChannelSigmaName from the band's level and flag.
      /// </summary>
      public override ProcessorBase.ValueSeries Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band)
      { return ProcessorBase.toDblVSer(Techs.AtrChannelSigmaName(band.Item2, band.Item3), band.Item1); }
    }

    internal class SeriesPairTupleFactory : FSharpFunc<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>> {
      public double flag;

      internal SeriesPairTupleFactory(double flag) {
        this.flag = flag;
      }

      /// <summary>
      /// Each call allocates a fresh pair of series, so no two bands share storage.
      /// </summary>
      public override Tuple<ProcessorBase.SeriesPair<double>, int, double> Invoke(int i) {
        ProcessorBase.SeriesPair<double> pair = new ProcessorBase.SeriesPair<double>(new MisaNo.SeriesData.Series<double>(), new MisaNo.SeriesData.Series<double>());
        return new Tuple<ProcessorBase.SeriesPair<double>, int, double>(pair, i, flag);
      }
    }

    internal class KaikiLevelExpander : FSharpFunc<double, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>>> {
      internal KaikiLevelExpander() {
      }

      public override FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> Invoke(double flag) {
        // RangeInt32(1, 1, 3) is inclusive and yields 1, 2 and 3, one per entry of the
        // three-element sigma arrays, so a single flag expands into three bands.
        FSharpList<int> levels = SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(1, 1, 3)));
        return ListModule.Map(new SeriesPairTupleFactory(flag), levels);
      }
    }

    internal class FutureShiftSetter : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit> {
      public int ShiftSpan;

      internal FutureShiftSetter(int shiftSpan) {
        this.ShiftSpan = shiftSpan;
      }

      public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band) {
        ProcessorBase.SeriesPair<double> pair = band.Item1;
        // Both series of the pair get the negated span: a FutureSpan of 5 stores -5 in each. The
        // value is assigned rather than added, so applying it twice leaves the same shift.
        int shift = -1 * ShiftSpan;
        pair.procSeries._shiftCnt = shift;
        pair.series._shiftCnt = shift;
        return null;
      }
    }

    internal class SeriesClearer : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit> {
      internal SeriesClearer() {
      }

      public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band) {
        MisaNo.SeriesData.Series<double> values = band.Item1.procSeries;
        // Empties the band's processing series by setting its element count to zero; the pair's
        // other series is left as it is.
        values._values._cnt = 0;
        return null;
      }
    }

    /// <summary>
    /// Fold step over a window of closes whose accumulator is a two-element list; acc must hold at
    /// least two items or its indexer throws.
    /// </summary>
    internal class PatternSumFolder : OptimizedClosures.FSharpFunc<FSharpList<double>, int, FSharpList<double>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public int avDay;
      public double dSumY;
      public int BaseIndex;

      internal PatternSumFolder(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, int avDay, double dSumY, int baseIndex) {
        this.src = src;
        this.avDay = avDay;
        this.dSumY = dSumY;
        this.BaseIndex = baseIndex;
      }

      public override FSharpList<double> Invoke(FSharpList<double> acc, int i) {
        // The offset measures step i from avDay while the bar index walks backwards from
        // BaseIndex: BaseIndex 10, avDay 2 and i 3 read src[7] with offset 1.
        double offset = (double)i - (double)avDay;
        int index = BaseIndex - i;
        // The first element gains the offset times the close's deviation from dSumY; with offset
        // 1, close 103 and dSumY 100 it grows by 3.
        double sumXY = acc[0] + offset * (src[index].close - dSumY);
        double sumXX = acc[1] - offset * offset;
        // A new two-element list is returned and acc is not changed, since F# lists are immutable.
        return FSharpList<double>.Cons(sumXY, FSharpList<double>.Cons(sumXX, FSharpList<double>.Empty));
      }
    }

    internal class BandValueSetter : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit> {
      public double[] sigmas;
      public double dHensaY;
      public double ma;

      internal BandValueSetter(double[] sigmas, double dHensaY, double ma) {
        this.sigmas = sigmas;
        this.dHensaY = dHensaY;
        this.ma = ma;
      }

      public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band) {
        ProcessorBase.SeriesPair<double> pair = band.Item1;
        int level = band.Item2;
        double flag = band.Item3;
        // The band value is the center value plus the deviation scaled by the flag and the level's
        // sigma: ma 100, dHensaY 2, flag -1 and sigmas[1] = 1.5 at level 2 give 97. It replaces
        // the newest point, whereas BandValueAppender adds one.
        pair.procSeries.setLast(ma + dHensaY * flag * sigmas[level - 1]);
        return null;
      }
    }

    internal class BandValueAppender : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit> {
      public double[] sigmas;
      public double dHensaY;
      public double ma;

      internal BandValueAppender(double[] sigmas, double dHensaY, double ma) {
        this.sigmas = sigmas;
        this.dHensaY = dHensaY;
        this.ma = ma;
      }

      public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band) {
        ProcessorBase.SeriesPair<double> pair = band.Item1;
        int level = band.Item2;
        double flag = band.Item3;
        // Same formula as BandValueSetter, but append adds a new point to the processing series
        // instead of replacing the newest.
        pair.procSeries.append(ma + dHensaY * flag * sigmas[level - 1]);
        return null;
      }
    }

    /// <summary>
    /// Per-update closure for the center line and its bands; the bool argument is unused and
    /// nothing is written until the source holds Period bars.
    /// </summary>
    internal class CenterBandsRunner : FSharpFunc<bool, Unit> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> centerSPair;
      public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
      public int Period;
      public int FutureSpan;
      public double[] sigmas;
      /// <summary>
      /// Extra series pair made by CenterBandsFactory for each runner and passed to every
      /// UpdateTrendBands call.
      /// </summary>
      public ProcessorBase.SeriesPair<double> kaikival;

      internal CenterBandsRunner(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> centerSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, int period, int futureSpan, double[] sigmas, ProcessorBase.SeriesPair<double> kaikival) {
        this.src = src;
        this.centerSPair = centerSPair;
        this.sPairs = sPairs;
        this.Period = period;
        this.FutureSpan = futureSpan;
        this.sigmas = sigmas;
        this.kaikival = kaikival;
      }

      public override Unit Invoke(bool arg) {
        if (src.Count >= Period) {
          Techs.UpdateTrendBands(src, centerSPair, sPairs, sigmas, kaikival, Period, FutureSpan, null);
        }
        return null;
      }
    }

    internal class CenterBandsFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> centerSPair;
      public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;

      internal CenterBandsFactory(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> centerSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs) {
        this.src = src;
        this.centerSPair = centerSPair;
        this.sPairs = sPairs;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int period = ProcessorBase.toInt(prms, "Kikan");
        int futureSpan = ProcessorBase.toInt(prms, "FutureSpan");
        double sigma1 = ProcessorBase.toDbl(prms, "Sigma1");
        double sigma2 = ProcessorBase.toDbl(prms, "Sigma2");
        double sigma3 = ProcessorBase.toDbl(prms, "Sigma3");
        double[] sigmas = new double[] { sigma1, sigma2, sigma3 };
        // The shift is applied once here, at parameter setup, not on each update: the center pair
        // and every band pair get -FutureSpan. A span of zero or less changes no shift.
        if (futureSpan > 0) {
          int shift = -1 * futureSpan;
          centerSPair.procSeries._shiftCnt = shift;
          centerSPair.series._shiftCnt = shift;
          ListModule.Iterate(new FutureShiftSetter(futureSpan), sPairs);
        }
        // A new kaikival pair is made on every call, so runners never share this series.
        ProcessorBase.SeriesPair<double> kaikival = new ProcessorBase.SeriesPair<double>(new MisaNo.SeriesData.Series<double>(), new MisaNo.SeriesData.Series<double>());
        return new CenterBandsRunner(src, centerSPair, sPairs, period, futureSpan, sigmas, kaikival);
      }
    }

    internal class ChSeriesCountGetter : FSharpFunc<Unit, int> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;

      internal ChSeriesCountGetter(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src) {
        this.src = src;
      }

      /// <summary>
      /// Casts to the non-generic ISeries to read Count.
      /// </summary>
      public override int Invoke(Unit unit)
      { return ((MisaNo.SeriesData.ISeries)src).Count; }
    }

    internal class ChSeriesShiftSetter : FSharpFunc<int, Unit> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;

      internal ChSeriesShiftSetter(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src) {
        this.src = src;
      }

      /// <summary>
      /// Sets the index shift through the non-generic ISeries view of the source.
      /// </summary>
      public override Unit Invoke(int i) {
        ((MisaNo.SeriesData.ISeries)src).IndexerShiftCount = i;
        return null;
      }
    }

    internal class CorValueSeriesMapper : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries> {
      internal CorValueSeriesMapper() {
      }

      /// <summary>
      /// Names the band's value series through KaikiSigmaName from its level and flag.
      /// </summary>
      public override ProcessorBase.ValueSeries Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> band)
      { return ProcessorBase.toDblVSer(Techs.KaikiSigmaName(band.Item2, band.Item3), band.Item1); }
    }

    internal partial class ForwardFoldAccumulator : OptimizedClosures.FSharpFunc<FSharpList<double>, int, FSharpList<double>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;

      internal ForwardFoldAccumulator(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src) {
        this.src = src;
      }

      /// <summary>
      /// Ratio B terms of bar i against the close before it: [Σ(high - prev close); Σ(prev close
      /// - low)].
      /// </summary>
      public override FSharpList<double> Invoke(FSharpList<double> acc, int i) {
        // Reads the bar at i + 1, so the bar after index i must exist. With high 105, low 99 and
        // previous close 101 the sums grow by 4 and 2.
        double prevClose = src[i + 1].close;
        return FSharpList<double>.Cons(acc[0] + (src[i].high - prevClose), FSharpList<double>.Cons(acc[1] + (prevClose - src[i].low), FSharpList<double>.Empty));
      }
    }

    internal partial class BackwardFoldAccumulator : OptimizedClosures.FSharpFunc<FSharpList<double>, int, FSharpList<double>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;

      internal BackwardFoldAccumulator(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src) {
        this.src = src;
      }

      /// <summary>Ratio A terms of bar i against its own open: [Σ(high - open); Σ(open - low)].</summary>
      public override FSharpList<double> Invoke(FSharpList<double> acc, int i) {
        // With open 100, high 104 and low 97 the first sum grows by 4 and the second by 3.
        double open = src[i].open;
        return FSharpList<double>.Cons(acc[0] + (src[i].high - open), FSharpList<double>.Cons(acc[1] + (open - src[i].low), FSharpList<double>.Empty));
      }
    }

    /// <summary>
    /// Per-update closure that writes two absolute percentage ratios over the newest cnt bars; its
    /// bool argument is unused.
    /// </summary>
    internal class RatioPairUpdater : FSharpFunc<bool, Unit> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> ratioA;
      public ProcessorBase.SeriesPair<double> ratioB;
      public int cnt;

      internal RatioPairUpdater(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> ratioA, ProcessorBase.SeriesPair<double> ratioB, int cnt) {
        this.src = src;
        this.ratioA = ratioA;
        this.ratioB = ratioB;
        this.cnt = cnt;
      }

      public override Unit Invoke(bool arg) {
        // One bar beyond the window is required: with cnt 10 the folds get indices 0 to 9 and at
        // least 11 bars must exist.
        if (src.Count >= cnt + 1) {
          // RangeInt32(0, 1, cnt - 1) is inclusive and yields cnt indices; with cnt 0 the list is
          // empty.
          FSharpList<double> sums = Techs.FoldSeriesSums(src, SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, cnt - 1))));
          // First sum over second as an absolute percentage: sums 30 and -20 give 150. A zero
          // second sum gives Infinity or NaN instead of an exception, as this is floating-point
          // division.
          ratioB.procSeries.setLast(Math.Abs(sums[0] / sums[1]) * 100d);
          FSharpList<double> totals = Techs.FoldSeriesTotals(src, SeqModule.ToList(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, cnt - 1))));
          // Same ratio, from FoldSeriesTotals, written to ratioA.
          ratioA.procSeries.setLast(Math.Abs(totals[0] / totals[1]) * 100d);
        }
        return null;
      }
    }

    internal class RatioCalcSetup : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> ratioA;
      public ProcessorBase.SeriesPair<double> ratioB;

      internal RatioCalcSetup(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> ratioA, ProcessorBase.SeriesPair<double> ratioB) {
        this.src = src;
        this.ratioA = ratioA;
        this.ratioB = ratioB;
      }

      /// <summary>
      /// Only Kikan is read; it becomes the window length of the returned updater.
      /// </summary>
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int period = ProcessorBase.toInt(prms, "Kikan");
        return new RatioPairUpdater(src, ratioA, ratioB, period);
      }
    }

    internal class PlainSeriesCountGetter : FSharpFunc<Unit, int> {
      public MisaNo.SeriesData.ISeries src;

      internal PlainSeriesCountGetter(MisaNo.SeriesData.ISeries src) {
        this.src = src;
      }

      /// <summary>
      /// Reports how many points the source series holds.
      /// </summary>
      public override int Invoke(Unit unit)
      { return src.Count; }
    }

    internal class PlainSeriesShiftSetter : FSharpFunc<int, Unit> {
      public MisaNo.SeriesData.ISeries src;

      internal PlainSeriesShiftSetter(MisaNo.SeriesData.ISeries src) {
        this.src = src;
      }

      public override Unit Invoke(int i) {
        // Assigns the index shift of the source series.
        src.IndexerShiftCount = i;
        return null;
      }
    }

    internal class HighPriceSelector2 : FSharpFunc<Trading.SeriesData.ChDatum, double> {
      internal HighPriceSelector2() {
      }

      /// <summary>
      /// Projects a bar to its high.
      /// </summary>
      public override double Invoke(Trading.SeriesData.ChDatum v)
      { return v.high; }
    }

    internal class LowPriceSelector2 : FSharpFunc<Trading.SeriesData.ChDatum, double> {
      internal LowPriceSelector2() {
      }

      /// <summary>
      /// Projects a bar to its low.
      /// </summary>
      public override double Invoke(Trading.SeriesData.ChDatum v)
      { return v.low; }
    }

    internal partial class ValueSelectorOne : FSharpFunc<Trading.SeriesData.ChDatum, double> {
      internal ValueSelectorOne() {
      }

      /// <summary>
      /// Projects a bar to its high.
      /// </summary>
      public override double Invoke(Trading.SeriesData.ChDatum v)
      { return v.high; }
    }

    internal partial class ValueSelectorTwo : FSharpFunc<Trading.SeriesData.ChDatum, double> {
      internal ValueSelectorTwo() {
      }

      /// <summary>
      /// Projects a bar to its low.
      /// </summary>
      public override double Invoke(Trading.SeriesData.ChDatum v)
      { return v.low; }
    }

    /// <summary>
    /// Per-update closure for the stochastic pair; its bool argument is unused.
    /// </summary>
    internal class StochasticUpdater2 : FSharpFunc<bool, Unit> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> kSPair;
      public ProcessorBase.SeriesPair<double> dSPair;
      public int KPeriod;
      public int DPeriod;

      internal StochasticUpdater2(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> kSPair, ProcessorBase.SeriesPair<double> dSPair, int kPeriod, int dPeriod) {
        this.src = src;
        this.kSPair = kSPair;
        this.dSPair = dSPair;
        this.KPeriod = kPeriod;
        this.DPeriod = dPeriod;
      }

      public override Unit Invoke(bool arg) {
        // Both guards must hold, so a zero or negative KKikan never reaches ComputeStochasticPair
        // even when bars exist; DPeriod is not checked here.
        if (src.Count >= KPeriod && KPeriod > 0) {
          Techs.ComputeStochasticPair(src, kSPair, dSPair, KPeriod, DPeriod, null);
        }
        return null;
      }
    }

    internal class StochasticFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src;
      public ProcessorBase.SeriesPair<double> kSPair;
      public ProcessorBase.SeriesPair<double> dSPair;

      internal StochasticFactory(MisaNo.SeriesData.ISeries<Trading.SeriesData.ChDatum> src, ProcessorBase.SeriesPair<double> kSPair, ProcessorBase.SeriesPair<double> dSPair) {
        this.src = src;
        this.kSPair = kSPair;
        this.dSPair = dSPair;
      }

      /// <summary>
      /// Reads KKikan and DKikan and binds them to a new updater over the captured series.
      /// </summary>
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int kPeriod = ProcessorBase.toInt(prms, "KKikan");
        int dPeriod = ProcessorBase.toInt(prms, "DKikan");
        return new StochasticUpdater2(src, kSPair, dSPair, kPeriod, dPeriod);
      }
    }

    internal class DerivedSeriesCountGetter : FSharpFunc<Unit, int> {
      public MisaNo.SeriesData.ISeries src;

      internal DerivedSeriesCountGetter(MisaNo.SeriesData.ISeries src) {
        this.src = src;
      }

      /// <summary>
      /// Reports how many points the source series holds.
      /// </summary>
      public override int Invoke(Unit unit)
      { return src.Count; }
    }

    internal class DerivedSeriesShiftSetter : FSharpFunc<int, Unit> {
      public MisaNo.SeriesData.ISeries src;

      internal DerivedSeriesShiftSetter(MisaNo.SeriesData.ISeries src) {
        this.src = src;
      }

      public override Unit Invoke(int i) {
        // Assigns the index shift of the source series.
        src.IndexerShiftCount = i;
        return null;
      }
    }

    internal partial class ValueSelectorThree : FSharpFunc<Trading.SeriesData.ChDatum, double> {
      internal ValueSelectorThree() {
      }

      /// <summary>
      /// Projects a bar to its high.
      /// </summary>
      public override double Invoke(Trading.SeriesData.ChDatum v)
      { return v.high; }
    }

    internal partial class ValueSelectorFour : FSharpFunc<Trading.SeriesData.ChDatum, double> {
      internal ValueSelectorFour() {
      }

      /// <summary>
      /// Projects a bar to its low.
      /// </summary>
      public override double Invoke(Trading.SeriesData.ChDatum v)
      { return v.low; }
    }

    internal partial class SeriesReader : FSharpFunc<int, double> {
      /// <summary>
      /// Series held by this int-to-double function, set once by the constructor.
      /// </summary>
      public MisaNo.SeriesData.Series<double> Series;

      internal SeriesReader(MisaNo.SeriesData.Series<double> series) {
        this.Series = series;
      }
    }
  }
}
