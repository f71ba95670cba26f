/*
 * Builds the function objects behind several chart indicators: a shifted channel, a set of moving
 * averages, first-value tracking, a percentage-of-rising-bars line, a difference over a period and
 * a log-return volatility. Each factory class receives the indicator's parameter list, reads the
 * integers it needs once with ProcessorBase.toInt, and returns a per-tick function of bool that
 * writes the newest result into a pair's procSeries with setLast. The count getters and shift
 * setters that sit beside the factories only read a source's Count or store a value in its
 * IndexerShiftCount. Because the updaters capture the periods, a change of parameters takes effect
 * only through a new factory call.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Reflection;
using MisaNo.SeriesData;
using Trading.SeriesData;
using Trading.Chart;
namespace Trading.Chart
{
  public static partial class Techs
  {
    internal partial class ChannelSeriesState : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      /// <summary>
      /// The five pairs arrive in the order high, kijun, mid, range, chikou, and the matching
      /// fields are later passed to ChannelSeriesUpdater in that same order.
      /// </summary>
      internal ChannelSeriesState(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> patternInput_0, ProcessorBase.SeriesPair<double> patternInput_1, ProcessorBase.SeriesPair<double> patternInput_2, ProcessorBase.SeriesPair<double> patternInput_3, ProcessorBase.SeriesPair<double> patternInput_4) {
        this.src = src;
        this.HighPair = patternInput_0;
        this.KijunPair = patternInput_1;
        this.MidPair = patternInput_2;
        this.RangePair = patternInput_3;
        this.ChikouPair = patternInput_4;
      }

      /// <summary>
      /// The shift counts must be set before the updater is returned, because the updater receives
      /// these same pair objects and does not get the shift values directly.
      /// </summary>
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int tenkanKikan = ProcessorBase.toInt(prms, "TenkanKikan");
        int kijunKikan = ProcessorBase.toInt(prms, "KijunKikan");
        int spanKikan = ProcessorBase.toInt(prms, "SpanKikan");
        // For example, KijunKikan 26 gives shift 25: the mid pair is shifted by 25, and the range
        // and chikou pairs by -25.
        int shift = kijunKikan - 1;
        
// Both the procSeries and the series of a pair get the same count, which keeps the two halves of
// the pair indexed alike.
MidPair.procSeries._shiftCnt = shift;
        MidPair.series._shiftCnt = shift;
        int backShift = -shift;
        
RangePair.procSeries._shiftCnt = backShift;
        RangePair.series._shiftCnt = backShift;
        int chikouShift = -shift;
        
ChikouPair.procSeries._shiftCnt = chikouShift;
        ChikouPair.series._shiftCnt = chikouShift;
        // TenkanKikan, KijunKikan and SpanKikan are passed on unchanged; nothing here checks their
        // range.
        return new ChannelSeriesUpdater(src, HighPair, KijunPair, MidPair, RangePair, ChikouPair, tenkanKikan, kijunKikan, spanKikan);
      }
    }

    internal class IchimokuUpdateFunc : FSharpFunc<Unit, int> {
      public ISeries src;
      internal IchimokuUpdateFunc(ISeries src) {
        this.src = src;
      }
      /// <summary>
      /// Returns the live Count of src on every call, not a value cached at construction.
      /// </summary>
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class IchimokuResetFunc : FSharpFunc<int, Unit> {
      public ISeries src;
      internal IchimokuResetFunc(ISeries src) {
        this.src = src;
      }
      /// <summary>
      /// Stores i in the source's IndexerShiftCount and returns unit, which F# represents as null.
      /// </summary>
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal class IchimokuLineFunc : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries> {
      internal IchimokuLineFunc() {
      }
      /// <summary>
      /// Turns one (name, pair) entry into a value series through toDblVSer, keeping the name as
      /// given.
      /// </summary>
      public override ProcessorBase.ValueSeries Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg) {
        string name = tupledArg.Item1;
        ProcessorBase.SeriesPair<double> serPair = tupledArg.Item2;
        return ProcessorBase.toDblVSer(name, serPair);
      }
    }

    internal class KeyToSeriesPair : FSharpFunc<string, Tuple<string, ProcessorBase.SeriesPair<double>>> {
      internal KeyToSeriesPair() {
      }
      public override Tuple<string, ProcessorBase.SeriesPair<double>> Invoke(string key) {
        // Each key gets two new empty Series, so no two pairs share storage, even when the same
        // key appears twice.
        return new Tuple<string, ProcessorBase.SeriesPair<double>>(key, new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()));
      }
    }

    internal class AverageUpdater2 : FSharpFunc<Unit, Unit> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> serPair;
      public int cnt;
      internal AverageUpdater2(ISeries<double> src, ProcessorBase.SeriesPair<double> serPair, int cnt) {
        this.src = src;
        this.serPair = serPair;
        this.cnt = cnt;
      }
      public override Unit Invoke(Unit unitVar0) {
        // The average is written only once src holds at least cnt values; before that, the
        // procSeries is not touched on this tick.
        if (src.Count >= cnt)
          
serPair.procSeries.setLast(Techs.average(src, cnt));
        return null;
      }
    }

    internal class AverageCalcFactory : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>> {
      public ISeries<double> src;
      public FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms;
      internal AverageCalcFactory(ISeries<double> src, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        this.src = src;
        this.prms = prms;
      }
      public override FSharpFunc<Unit, Unit> Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg) {
        string name = tupledArg.Item1;
        
ProcessorBase.SeriesPair<double> serPair = tupledArg.Item2;
        // The period is looked up under the pair's own name, so a pair named "Short" reads the
        // "Short" parameter.
        int cnt = ProcessorBase.toInt(prms, name);
        
return new AverageUpdater2(src, serPair, cnt);
      }
    }

    internal class CalcInvoker : FSharpFunc<FSharpFunc<Unit, Unit>, Unit> {
      internal CalcInvoker() {
      }
      public override Unit Invoke(FSharpFunc<Unit, Unit> calc) {
        // Runs one calculation for its side effect on its series.
        return calc.Invoke((Unit)null);
      }
    }

    internal class ValueCalcRunner : FSharpFunc<bool, Unit> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> vSPair;
      public FSharpList<FSharpFunc<Unit, Unit>> calcs;
      internal ValueCalcRunner(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair, FSharpList<FSharpFunc<Unit, Unit>> calcs) {
        this.src = src;
        this.vSPair = vSPair;
        this.calcs = calcs;
      }
      public override Unit Invoke(bool tick) {
        // All averages are updated first, in list order, and only then is the raw value src[0]
        // written to vSPair.
        ListModule.Iterate<FSharpFunc<Unit, Unit>>(new CalcInvoker(), calcs);
        
vSPair.procSeries.setLast(src[0]);
        return null;
      }
    }

    internal class ValueCalcBuilder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> vSPair;
      public FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs;
      internal ValueCalcBuilder(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair, FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs) {
        this.src = src;
        this.vSPair = vSPair;
        this.kSerPairs = kSerPairs;
      }
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        // The parameters are read here, once per build; each resulting calc keeps its own period.
        FSharpList<FSharpFunc<Unit, Unit>> calcs =
        ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>>(new AverageCalcFactory(src, prms), kSerPairs);
        return new ValueCalcRunner(src, vSPair, calcs);
      }
    }

    internal class SeriesCountGetter2 : FSharpFunc<Unit, int> {
      public ISeries src;
      internal SeriesCountGetter2(ISeries src) {
        this.src = src;
      }
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class SeriesShiftSetter2 : FSharpFunc<int, Unit> {
      public ISeries src;
      internal SeriesShiftSetter2(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal class PairToValueSeries2 : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries> {
      internal PairToValueSeries2() {
      }
      public override ProcessorBase.ValueSeries Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg) {
        string name = tupledArg.Item1;
        ProcessorBase.SeriesPair<double> serPair = tupledArg.Item2;
        return ProcessorBase.toDblVSer(name, serPair);
      }
    }

    internal class FirstValueUpdater : FSharpFunc<bool, Unit> {
      public ISeries<double> src;
      public Series<double> pSer;
      internal FirstValueUpdater(ISeries<double> src, Series<double> pSer) {
        this.src = src;
        this.pSer = pSer;
      }
      /// <summary>
      /// Once pSer holds any value, src[0] is copied on every tick, including zero and NaN. Until
      /// then, only a nonzero, non-NaN value is copied, so leading zero or NaN values are skipped.
      /// For example, a source reading 0, NaN and then 5 leaves pSer empty until 5 arrives. Nothing
      /// is written while src is empty.
      /// </summary>
      public override Unit Invoke(bool tick) {
        if (src.Count > 0) {
          if (pSer.count() > 0)
            
pSer.setLast(src[0]);
          else if (src[0] != 0.0 && !double.IsNaN(src[0]))
            
pSer.setLast(src[0]);
        }
        return null;
      }
    }

    internal class FirstValueUpdaterFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> vSPair;
      internal FirstValueUpdaterFactory(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair) {
        this.src = src;
        this.vSPair = vSPair;
      }
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        // The parameter list is not used; only the pair's procSeries is captured.
        Series<double> pSer = vSPair.procSeries;
        return new FirstValueUpdater(src, pSer);
      }
    }

    internal class SeriesCountGetter3 : FSharpFunc<Unit, int> {
      public ISeries src;
      internal SeriesCountGetter3(ISeries src) {
        this.src = src;
      }
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class SeriesShiftSetter3 : FSharpFunc<int, Unit> {
      public ISeries src;
      internal SeriesShiftSetter3(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal class FirstValueSearchFunc : FSharpFunc<int, FSharpOption<double>> {
      public ISeries<ChDatum> src;
      public FSharpFunc<ChDatum, double> vF;
      internal FirstValueSearchFunc(ISeries<ChDatum> src, FSharpFunc<ChDatum, double> vF) {
        this.src = src;
        this.vF = vF;
      }
      /// <summary>
      /// Reads the value at position i through vF and returns None, represented as null, when that
      /// value is NaN, or Some(value) otherwise.
      /// </summary>
      public override FSharpOption<double> Invoke(int i) {
        double v = vF.Invoke(src[i]);
        if (double.IsNaN(v))
          return null;
        return FSharpOption<double>.Some(v);
      }
    }

    internal class HighValueSelector2 : FSharpFunc<ChDatum, double> {
      internal HighValueSelector2() {
      }
      public override double Invoke(ChDatum d) {
        // Selects the marginBuying field of a datum.
        return d.marginBuying;
      }
    }

    internal class LowValueSelector2 : FSharpFunc<ChDatum, double> {
      internal LowValueSelector2() {
      }
      public override double Invoke(ChDatum d) {
        // Selects the marginSelling field of a datum.
        return d.marginSelling;
      }
    }

    internal class PriceSeriesUpdater : FSharpFunc<bool, Unit> {
      public ISeries<ChDatum> src;
      public Series<double> bProcSer;
      public Series<double> sProcSer;
      internal PriceSeriesUpdater(ISeries<ChDatum> src, Series<double> bProcSer, Series<double> sProcSer) {
        this.src = src;
        this.bProcSer = bProcSer;
        this.sProcSer = sProcSer;
      }
      public override Unit Invoke(bool tick) {
        
// Both series are filled through Techs.FindFirstValue from the same source, one using marginBuying
// and one using marginSelling.
bProcSer.setLast(Techs.FindFirstValue(src, new HighValueSelector2()));
        
sProcSer.setLast(Techs.FindFirstValue(src, new LowValueSelector2()));
        return null;
      }
    }

    internal class PriceSeriesUpdaterFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> bSPair;
      public ProcessorBase.SeriesPair<double> sSPair;
      internal PriceSeriesUpdaterFactory(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> bSPair, ProcessorBase.SeriesPair<double> sSPair) {
        this.src = src;
        this.bSPair = bSPair;
        this.sSPair = sSPair;
      }
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        // The parameter list is ignored; only the two procSeries are captured for the updater.
        Series<double> bProcSer = bSPair.procSeries;
        Series<double> sProcSer = sSPair.procSeries;
        return new PriceSeriesUpdater(src, bProcSer, sProcSer);
      }
    }

    internal class SeriesCountGetter4 : FSharpFunc<Unit, int> {
      public ISeries src;
      internal SeriesCountGetter4(ISeries src) {
        this.src = src;
      }
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class SeriesShiftSetter4 : FSharpFunc<int, Unit> {
      public ISeries src;
      internal SeriesShiftSetter4(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal partial class KikanSeriesUpdater : FSharpFunc<bool, Unit> {
      public ISeries<double> src;
      public int kikan;
      public Series<double> vProcSer;
      internal KikanSeriesUpdater(ISeries<double> src, int kikan, Series<double> vProcSer) {
        this.src = src;
        this.kikan = kikan;
        this.vProcSer = vProcSer;
      }
      /// <summary>
      /// Psychological line: the share, in percent, of the last kikan bars that closed above the
      /// bar before them; needs kikan + 1 values.
      /// </summary>
      public override Unit Invoke(bool _arg1) {
        // The kikan > 0 test prevents a division by zero.
        if (kikan > 0 && src.Count > kikan) {
          int up = 0;
          // Position 0 is compared with position 1, and so on up to kikan - 1 against kikan. For
          // kikan = 3 and values 10, 9, 9, 8, the checks 10 > 9 and 9 > 8 count as up and 9 > 9
          // does not, so the result is 2 * 100 / 3 ≈ 66.67. Equal neighbours never count as up.
          for (int i = 0; i < kikan; i++) {
            if (src[i] > src[i + 1]) up++;
          }
          vProcSer.setLast((double)up * 100.0 / (double)kikan);
        }
        return null;
      }
    }

    internal class KikanSeriesUpdaterFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> vSPair;
      internal KikanSeriesUpdaterFactory(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair) {
        this.src = src;
        this.vSPair = vSPair;
      }
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        // The period comes from the "Kikan" parameter and is fixed for the life of the returned
        // updater.
        int kikan = ProcessorBase.toInt(prms, "Kikan");
        Series<double> vProcSer = vSPair.procSeries;
        return new KikanSeriesUpdater(src, kikan, vProcSer);
      }
    }

    internal class PsycologicUpdateFunc : FSharpFunc<Unit, int> {
      public ISeries src;
      internal PsycologicUpdateFunc(ISeries src) {
        this.src = src;
      }
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class PsycologicResetFunc : FSharpFunc<int, Unit> {
      public ISeries src;
      internal PsycologicResetFunc(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal class DifferenceUpdater : FSharpFunc<bool, Unit> {
      public ISeries<double> src;
      public int kikan;
      public Series<double> vProcSer;
      internal DifferenceUpdater(ISeries<double> src, int kikan, Series<double> vProcSer) {
        this.src = src;
        this.kikan = kikan;
        this.vProcSer = vProcSer;
      }
      public override Unit Invoke(bool tick) {
        // Writes the change over kikan positions once Count exceeds kikan. For kikan 10, a value
        // of 105 at position 0 and 100 at position 10 gives 5, and a fall gives a negative result.
        if (src.Count > kikan)
          
vProcSer.setLast(src[0] - src[kikan]);
        return null;
      }
    }

    internal class DifferenceUpdaterFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> vSPair;
      internal DifferenceUpdaterFactory(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair) {
        this.src = src;
        this.vSPair = vSPair;
      }
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        // Like the percentage factory above, this reads "Kikan" once and captures the procSeries.
        int kikan = ProcessorBase.toInt(prms, "Kikan");
        Series<double> vProcSer = vSPair.procSeries;
        return new DifferenceUpdater(src, kikan, vProcSer);
      }
    }

    internal class MomentumUpdateFunc : FSharpFunc<Unit, int> {
      public ISeries src;
      internal MomentumUpdateFunc(ISeries src) {
        this.src = src;
      }
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class MomentumResetFunc : FSharpFunc<int, Unit> {
      public ISeries src;
      internal MomentumResetFunc(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal class AnnualizedVolatilityFoldFunc : OptimizedClosures.FSharpFunc<FSharpOption<Tuple<double, double>>, int, FSharpOption<Tuple<double, double>>> {
      public ISeries<double> src;
      internal AnnualizedVolatilityFoldFunc(ISeries<double> src) {
        this.src = src;
      }
      /// <summary>
      /// This is a fold step whose state is the running (sum, sum of squares) of log ratios, with
      /// one step per position i2.
      /// </summary>
      public override FSharpOption<Tuple<double, double>> Invoke(FSharpOption<Tuple<double, double>> vOpt, int i2) {
        FSharpOption<Tuple<double, double>> matchValue = vOpt;
        // A None state stays None: after one step fails, the whole fold yields None.
        if (matchValue != null) {
          double sumSq = matchValue.Value.Item2;
          double sum = matchValue.Value.Item1;
          double vi = src[i2];
          double vi1 = src[i2 + 1];
          // A zero value on either side ends the fold with None rather than taking the log of zero
          // or dividing by zero.
          if (vi == 0 || vi1 == 0)
            return null;
          // For src[i2] = 110 and src[i2 + 1] = 100, the log ratio is ln(1.1) ≈ 0.0953. That adds
          // 0.0953 to the sum and about 0.00908 to the sum of squares.
          double vLog = Math.Log(vi / vi1);
          return FSharpOption<Tuple<double, double>>.Some(new Tuple<double, double>(sum + vLog, sumSq + (vLog * vLog)));
        }
        return null;
      }
    }

    internal class TermAverageUpdater : FSharpFunc<bool, Unit> {
      public ISeries<double> src;
      public int kikan;
      public int term;
      public Series<double> vProcSer;
      internal TermAverageUpdater(ISeries<double> src, int kikan, int term, Series<double> vProcSer) {
        this.src = src;
        this.kikan = kikan;
        this.term = term;
        this.vProcSer = vProcSer;
      }
      public override Unit Invoke(bool tick) {
        // This needs more than kikan values, matching the kikan ratios that use positions up to
        // kikan.
        if (src.Count > kikan)
          
vProcSer.setLast(Techs.ComputeAnnualizedVolatility(src, kikan, term, null));
        return null;
      }
    }

    internal class HisVolStepFunc : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> vSPair;
      internal HisVolStepFunc(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair) {
        this.src = src;
        this.vSPair = vSPair;
      }
      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        // Both "Kikan" and "Term" are read once here and fixed in the returned updater.
        int kikan = ProcessorBase.toInt(prms, "Kikan");
        int term = ProcessorBase.toInt(prms, "Term");
        Series<double> vProcSer = vSPair.procSeries;
        return new TermAverageUpdater(src, kikan, term, vProcSer);
      }
    }

    internal class HisVolUpdateFunc : FSharpFunc<Unit, int> {
      public ISeries src;
      internal HisVolUpdateFunc(ISeries src) {
        this.src = src;
      }
      public override int Invoke(Unit unitVar) {
        return src.Count;
      }
    }

    internal class HisVolResetFunc : FSharpFunc<int, Unit> {
      public ISeries src;
      internal HisVolResetFunc(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount =
        i;
        return null;
      }
    }

    internal class ListTailAdvancer : FSharpFunc<FSharpRef<FSharpList<double>>, Unit> {
      internal ListTailAdvancer() {
      }
      public override Unit Invoke(FSharpRef<FSharpList<double>> l) {
        // Moves the referenced list forward by one element in place, so every holder of the same
        // ref sees the shorter list. An empty list throws here, because Tail of an empty F# list
        // raises an exception.
        l.contents = l.contents.Tail;
        return null;
      }
    }
  }
}
