/*
 * Builds the per-bar calculation steps for true-range averages, Aroon up/down and oscillator
 * values, multi-period series, difference series and keyed averages, each as an F# function
 * object. Binder classes take the parameter list of name/value/type tuples and read integer
 * periods by key through ProcessorBase.toInt. They return a step that takes a bool and writes the
 * newest result into a SeriesPair's procSeries with setLast. Count-getter and shift-setter classes
 * wrap a series so a caller can read its Count and set its IndexerShiftCount. The keyed classes
 * near the end create one series pair per key and one averaging step per pair, then run those
 * steps in list order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.SeriesData;

namespace Trading.Chart {
  public static partial class Techs {
    /// <summary>
    /// Reads the two periods under the keys "Kikan1" and "Kikan2" and passes them, in that order,
    /// with the source and both series pairs to Techs.DualPeriodCalc. The parameter list must hold
    /// both keys for ProcessorBase.toInt to find them.
    /// </summary>
    internal class DualPeriodBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;

      public ProcessorBase.SeriesPair<double> sPair;

      public ProcessorBase.SeriesPair<double> sigSPair;

      internal DualPeriodBinder(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair, ProcessorBase.SeriesPair<double> sigSPair) {
        this.src = src;
        this.sPair = sPair;
        this.sigSPair = sigSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int num = ProcessorBase.toInt(prms, "Kikan1");
        int num2 = ProcessorBase.toInt(prms, "Kikan2");
        return new Techs.DualPeriodCalc(src, sPair, sigSPair, num, num2);
      }
    }

    /// <summary>
    /// Returns the wrapped series' Count and ignores its Unit argument. It pairs with
    /// KsRocSecondarySource, which wraps the same kind of series for setting its shift.
    /// </summary>
    internal class KsRocPrimarySource : FSharpFunc<Unit, int> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal KsRocPrimarySource(ISeries src) {
        this.src = src;
      }

      public override int Invoke(Unit a) {
        return src.Count;
      }
    }

    internal class KsRocSecondarySource : FSharpFunc<int, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal KsRocSecondarySource(ISeries src) {
        this.src = src;
      }

      /// <summary>
      /// Writes i straight into IndexerShiftCount and returns null, which is the Unit value F# code
      /// expects from this function.
      /// </summary>
      public override Unit Invoke(int i) {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Writes one true-range value per call into trSPair, then feeds the accumulated true-range
    /// series to Techs.ema to update atrSPair once at least cnt values exist.
    /// </summary>
    internal class AtrEmaStep : FSharpFunc<bool, Unit> {
      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> trSPair;

      public ProcessorBase.SeriesPair<double> atrSPair;

      /// <summary>
      /// Period read from the "Kikan" parameter by AtrEmaBinder, used both as the minimum
      /// true-range count and as the ema length.
      /// </summary>
      public int cnt;

      internal AtrEmaStep(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> trSPair, ProcessorBase.SeriesPair<double> atrSPair, int cnt) {
        this.src = src;
        this.trSPair = trSPair;
        this.atrSPair = atrSPair;
        this.cnt = cnt;
      }

      public override Unit Invoke(bool _arg1) {
        // True range needs a previous bar, so with fewer than two bars no value is written. For
        // high 105, low 100 and index-1 close 98, it is max(5, max(7, -2)) = 7, so the gap from
        // the prior close wins over the bar's own range.
        if (src.Count >= 2) {
          double high = src[0].high;
          double low = src[0].low;
          double prevClose = src[1].close;
          trSPair.procSeries.setLast(System.Math.Max(high - low, System.Math.Max(high - prevClose, prevClose - low)));
        }
        // This check reads the true-range series' count, not the bar count, so ATR waits for cnt
        // true-range values. With cnt at 0 or below the check always passes.
        if (trSPair.procSeries.count() >= cnt) {
          // Techs.ema gets the ATR series as well as the true-range series, so each new value is
          // built from the prior ATR output.
          atrSPair.procSeries.setLast(Techs.ema(trSPair.procSeries, atrSPair.procSeries, cnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads a single "Kikan" period and builds an AtrEmaStep around the same source and series
    /// pairs, so repeated calls share those pairs.
    /// </summary>
    internal class AtrEmaBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> trSPair;

      public ProcessorBase.SeriesPair<double> atrSPair;

      internal AtrEmaBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> trSPair, ProcessorBase.SeriesPair<double> atrSPair) {
        this.src = src;
        this.trSPair = trSPair;
        this.atrSPair = atrSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int num = ProcessorBase.toInt(prms, "Kikan");
        return new Techs.AtrEmaStep(src, trSPair, atrSPair, num);
      }
    }

    internal class AtrPrimarySource : FSharpFunc<Unit, int> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal AtrPrimarySource(ISeries src) {
        this.src = src;
      }

      public override int Invoke(Unit a) {
        return src.Count;
      }
    }

    internal class AtrSecondarySource : FSharpFunc<int, Unit> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal AtrSecondarySource(ISeries src) {
        this.src = src;
      }
      /// <summary>
      /// Sets IndexerShiftCount to the given value with no range check. The value is passed through
      /// unchanged.
      /// </summary>
      public override Unit Invoke(int i) {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Same true-range step as AtrEmaStep, but the ATR comes from Techs.average over the last cnt
    /// true-range values, with no reference to earlier ATR output.
    /// </summary>
    internal class AtrSmaStep : FSharpFunc<bool, Unit> {

      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> trSPair;

      public ProcessorBase.SeriesPair<double> atrSPair;

      public int cnt;

      internal AtrSmaStep(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> trSPair, ProcessorBase.SeriesPair<double> atrSPair, int cnt) {
        this.src = src;
        this.trSPair = trSPair;
        this.atrSPair = atrSPair;
        this.cnt = cnt;
      }

      public override Unit Invoke(bool _arg1) {
        // True range is max(high - low, high - prevClose, prevClose - low). For high 12, low 10
        // and index-1 close 13 this is max(2, -1, 3) = 3.
        if (src.Count >= 2) {
          double high = src[0].high;
          double low = src[0].low;
          double prevClose = src[1].close;
          trSPair.procSeries.setLast(System.Math.Max(high - low, System.Math.Max(high - prevClose, prevClose - low)));
        }
        // The ATR is written only once the true-range series holds at least cnt values. Until then
        // atrSPair is left unchanged for this bar.
        if (trSPair.procSeries.count() >= cnt)
        {
          atrSPair.procSeries.setLast(Techs.average(trSPair.procSeries, cnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads the "Kikan" period and wraps it in an AtrSmaStep. It differs from AtrEmaBinder only in
    /// which step it builds.
    /// </summary>
    internal class AtrSmaBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> trSPair;

      public ProcessorBase.SeriesPair<double> atrSPair;

      internal AtrSmaBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> trSPair, ProcessorBase.SeriesPair<double> atrSPair) {
        this.src = src;
        this.trSPair = trSPair;
        this.atrSPair = atrSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int num = ProcessorBase.toInt(prms, "Kikan");
        return new Techs.AtrSmaStep(src, trSPair, atrSPair, num);
      }
    }

    internal class KsAtrPrimarySource : FSharpFunc<Unit, int> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal KsAtrPrimarySource(ISeries src) {
        this.src = src;
      }

      public override int Invoke(Unit a) {
        return src.Count;
      }
    }

    internal class KsAtrSecondarySource : FSharpFunc<int, Unit> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal KsAtrSecondarySource(ISeries src) {
        this.src = src;
      }
      /// <summary>
      /// Stores the shift on the series and returns null, the Unit value F# code expects.
      /// </summary>
      public override Unit Invoke(int i) {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Updates Aroon up and Aroon down independently, each with its own period, so one can start
    /// producing values before the other.
    /// </summary>
    internal class AroonUpDownStep : FSharpFunc<bool, Unit> {

      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> upSPair;

      public ProcessorBase.SeriesPair<double> downSPair;

      public int upCnt;

      public int downCnt;

      internal AroonUpDownStep(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> upSPair, ProcessorBase.SeriesPair<double> downSPair, int upCnt, int downCnt) {
        this.src = src;
        this.upSPair = upSPair;
        this.downSPair = downSPair;
        this.upCnt = upCnt;
        this.downCnt = downCnt;
      }

      public override Unit Invoke(bool _arg1) {
        // Strictly more bars than the period are needed. With upCnt 14, the first up value appears
        // once 15 bars exist.
        if (src.Count > upCnt)
        {
          upSPair.procSeries.setLast(Techs.aroonUp(src, upCnt));
        }
        // The down check is separate from the up check, so a longer down period only delays the
        // down series.
        if (src.Count > downCnt)
        {
          downSPair.procSeries.setLast(Techs.aroonDown(src, downCnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads "UpKikan" and "DownKikan" and builds an AroonUpDownStep that writes into the shared up
    /// and down series pairs.
    /// </summary>
    internal class AroonBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> upSPair;

      public ProcessorBase.SeriesPair<double> downSPair;

      internal AroonBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> upSPair, ProcessorBase.SeriesPair<double> downSPair) {
        this.src = src;
        this.upSPair = upSPair;
        this.downSPair = downSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int num = ProcessorBase.toInt(prms, "UpKikan");
        int num2 = ProcessorBase.toInt(prms, "DownKikan");
        return new Techs.AroonUpDownStep(src, upSPair, downSPair, num, num2);
      }
    }

    internal class AroonIndiUpSource : FSharpFunc<Unit, int> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal AroonIndiUpSource(ISeries src) {
        this.src = src;
      }

      public override int Invoke(Unit a) {
        return src.Count;
      }
    }

    internal class AroonIndiDownSource : FSharpFunc<int, Unit> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal AroonIndiDownSource(ISeries src) {
        this.src = src;
      }
      /// <summary>
      /// Sets the wrapped series' IndexerShiftCount to i and returns null as Unit.
      /// </summary>
      public override Unit Invoke(int i) {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Writes a single value, Techs.aroonUp minus Techs.aroonDown, into one series pair.
    /// </summary>
    internal class AroonOscillatorStep : FSharpFunc<bool, Unit> {

      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> sPair;

      public int upCnt;

      public int downCnt;

      internal AroonOscillatorStep(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair, int upCnt, int downCnt) {
        this.src = src;
        this.sPair = sPair;
        this.upCnt = upCnt;
        this.downCnt = downCnt;
      }

      public override Unit Invoke(bool _arg1) {
        // Both periods must be satisfied. With upCnt 25 and downCnt 14, nothing is written until
        // 26 bars exist, even though the down side could run earlier.
        if (src.Count > upCnt && src.Count > downCnt)
        {
          sPair.procSeries.setLast(Techs.aroonUp(src, upCnt) - Techs.aroonDown(src, downCnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Uses the same "UpKikan" and "DownKikan" keys as AroonBinder, so one parameter list can
    /// configure both.
    /// </summary>
    internal class AroonOsciUpdater : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> sPair;

      internal AroonOsciUpdater(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair) {
        this.src = src;
        this.sPair = sPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        int num = ProcessorBase.toInt(prms, "UpKikan");
        int num2 = ProcessorBase.toInt(prms, "DownKikan");
        return new Techs.AroonOscillatorStep(src, sPair, num, num2);
      }
    }

    internal class AroonOsciPrimarySource : FSharpFunc<Unit, int> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal AroonOsciPrimarySource(ISeries src) {
        this.src = src;
      }

      public override int Invoke(Unit a) {
        return src.Count;
      }
    }

    internal class AroonOsciSecondarySource : FSharpFunc<int, Unit> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal AroonOsciSecondarySource(ISeries src) {
        this.src = src;
      }
      public override Unit Invoke(int i) {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Runs Techs.coe once per pair/count tuple over the same source, in array order. The bool
    /// argument is ignored.
    /// </summary>
    internal class SeriesPairCountsStep : FSharpFunc<bool, Unit> {

      public ISeries<double> src;

      public Tuple<ProcessorBase.SeriesPair<double>, int>[] sPair_cnts;

      internal SeriesPairCountsStep(ISeries<double> src, Tuple<ProcessorBase.SeriesPair<double>, int>[] sPair_cnts) {
        this.src = src;
        this.sPair_cnts = sPair_cnts;
      }

      public override Unit Invoke(bool _arg2) {
        foreach (Tuple<ProcessorBase.SeriesPair<double>, int> current in sPair_cnts)
        {
          Techs.coe(src, current.Item1, current.Item2);
        }
        return null;
      }
    }

    /// <summary>
    /// Reads the "Short", "Middle" and "Long" periods in that order and zips them with sPairs. The
    /// first pair gets Short, the second Middle and the third Long.
    /// </summary>
    internal class MultiPeriodBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      public ISeries<double> src;

      public ProcessorBase.SeriesPair<double>[] sPairs;

      internal MultiPeriodBinder(ISeries<double> src, ProcessorBase.SeriesPair<double>[] sPairs) {
        this.src = src;
        this.sPairs = sPairs;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        string[] expr = new string[3]
        {
          "Short",
          "Middle",
          "Long"
        };
        int[] cnts = new int[expr.Length];
        for (int index = 0; index < expr.Length; index++)
        {
          cnts[index] = ProcessorBase.toInt(prms, expr[index]);
        }
        // ArrayModule.Zip throws when the arrays differ in length, so sPairs must hold exactly
        // three pairs.
        Tuple<ProcessorBase.SeriesPair<double>, int>[] sPair_cnts = ArrayModule.Zip<ProcessorBase.SeriesPair<double>, int>(sPairs, cnts);
        return new Techs.SeriesPairCountsStep(src, sPair_cnts);
      }
    }

    internal class PairSourceCountGetter : FSharpFunc<Unit, int> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal PairSourceCountGetter(ISeries src) {
        this.src = src;
      }

      /// <summary>
      /// Returns the wrapped series' Count. The Unit argument is not used.
      /// </summary>
      public override int Invoke(Unit a) {
        return src.Count;
      }
    }

    internal class PairSourceShiftSetter : FSharpFunc<int, Unit> {
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      public ISeries src;

      internal PairSourceShiftSetter(ISeries src) {
        this.src = src;
      }

      /// <summary>
      /// Sets IndexerShiftCount on the wrapped series to i, then returns null as Unit.
      /// </summary>
      public override Unit Invoke(int i) {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Writes src2 minus src1 at index 0, rounded to the larger decimal count of the two inputs.
    /// This removes floating-point residue from the subtraction. The parameter list is ignored.
    /// </summary>
    internal class DiffCalcClosure : OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, bool, Unit> {
      public ISeries<double> src1;

      public ISeries<double> src2;

      public ProcessorBase.SeriesPair<double> sPair;

      internal DiffCalcClosure(ISeries<double> src1, ISeries<double> src2, ProcessorBase.SeriesPair<double> sPair) {
        this.src1 = src1;
        this.src2 = src2;
        this.sPair = sPair;
      }

      public override Unit Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, bool _arg1) {
        // If either series is empty there is no index-0 value to read, so nothing is written.
        if (src1.Count > 0 && src2.Count > 0)
        {
          int num = Techs.CountDecimals(src1[0]);
          int num2 = Techs.CountDecimals(src2[0]);
          // Takes the larger of the two decimal counts, so the result keeps the precision of the
          // more precise input.
          int num3 = (num >= num2) ? num : num2;
          double num4 = src2[0] - src1[0];
          // Scales the difference, rounds and scales back. For 1.3 minus 1.25, num3 is 2 and the
          // raw 0.05000000000000004 becomes 5.000000000000004, which rounds to 5. Math.Round with
          // no mode rounds midpoints to even.
          double num5 = System.Math.Round(num4 * ((num3 >= 0) ? Operators.OperatorIntrinsics.PowDouble(10.0, num3) : (1.0 / Operators.OperatorIntrinsics.PowDouble(10.0, num3))));
          // Divides by the same factor used for scaling, so 5 becomes 0.05 in the example above.
          sPair.procSeries.setLast(num5 / ((num3 >= 0) ? Operators.OperatorIntrinsics.PowDouble(10.0, num3) : (1.0 / Operators.OperatorIntrinsics.PowDouble(10.0, num3))));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Delegates to ProcessorBase.multiSerCntF with the whole array of source series, so
    /// DiffCalcClosure's two inputs are counted together.
    /// </summary>
    internal class DiffValueGetter : FSharpFunc<Unit, int> {
      public ISeries[] srcs;

      internal DiffValueGetter(ISeries[] srcs) {
        this.srcs = srcs;
      }

      public override int Invoke(Unit a) {
        return ProcessorBase.multiSerCntF(srcs, a);
      }
    }

    internal class DiffValueSetter : FSharpFunc<int, Unit> {
      public ISeries[] srcs;

      internal DiffValueSetter(ISeries[] srcs) {
        this.srcs = srcs;
      }

      /// <summary>
      /// Delegates to ProcessorBase.multiSetIndSCntF, so all source series receive the same shift
      /// value i.
      /// </summary>
      public override Unit Invoke(int i) {
        ProcessorBase.multiSetIndSCntF(srcs, i);
        return null;
      }
    }

    /// <summary>
    /// Once the source has ten bars, replaces the output series' contents with the last ten closes,
    /// each plus 100.
    /// </summary>
    internal class Rolling100Step : OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, bool, Unit> {

      public ISeries<ChDatum> src;

      public ProcessorBase.SeriesPair<double> sPair;

      internal Rolling100Step(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair) {
        this.src = src;
        this.sPair = sPair;
      }

      public override Unit Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, bool _arg1) {
        if (src.Count >= 10)
        {
          Series<double> procSer = sPair.procSeries;
          // Sets the series' internal count to zero before copying, so each call starts from an
          // empty store rather than adding to the previous ten values.
          procSer._values._cnt = 0;
          // The range 9, 8, …, 0 puts index 9 first and index 0 last. With a close of 50 at index
          // 0, the array's final element is 150.
          double[] ary = (
            from x in SeqModule.ToArray<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(9, -1, 0)))
            select 100.0 + src[x].close).ToArray<double>();
          sPair.procSeries._values.copyFromArray(ary);
          return null;
        }
        return null;
      }
    }

    internal class ChDatumCountGetter : FSharpFunc<Unit, int> {
      public ISeries<ChDatum> src;

      internal ChDatumCountGetter(ISeries<ChDatum> src) {
        this.src = src;
      }

      /// <summary>
      /// Returns the count of the typed chart-data series. It is the typed counterpart of the
      /// ISeries count getters above.
      /// </summary>
      public override int Invoke(Unit a) {
        return this.src.Count;
      }
    }

    internal class ChDatumShiftSetter : FSharpFunc<int, Unit> {
      public ISeries<ChDatum> src;

      internal ChDatumShiftSetter(ISeries<ChDatum> src) {
        this.src = src;
      }

      /// <summary>
      /// Sets IndexerShiftCount on the typed series to i and returns null as Unit.
      /// </summary>
      public override Unit Invoke(int i) {
        this.src.IndexerShiftCount = i;
        return null;
      }
    }

    internal class MaNameMapper : FSharpFunc<string, Tuple<string, ProcessorBase.SeriesPair<double>>> {
      internal MaNameMapper() {
      }

      /// <summary>
      /// Pairs the key with a new SeriesPair built from two fresh Series&lt;double&gt;. Each call
      /// allocates its own series, so no two keys share storage.
      /// </summary>
      public override Tuple<string, ProcessorBase.SeriesPair<double>> Invoke(string key) {
        return new Tuple<string, ProcessorBase.SeriesPair<double>>(key, new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()));
      }
    }

    /// <summary>
    /// Writes the average of the source's last cnt values into procSer, but only after the source
    /// holds at least cnt values.
    /// </summary>
    internal class AverageStep : FSharpFunc<Unit, Unit> {

      public ISeries<double> src;

      public int cnt;

      public Series<double> procSer;

      internal AverageStep(ISeries<double> src, int cnt, Series<double> procSer) {
        this.src = src;
        this.cnt = cnt;
        this.procSer = procSer;
      }

      public override Unit Invoke(Unit unitVar0) {
        // With fewer than cnt values in the source, procSer is left unchanged for this bar.
        if (src.Count >= cnt)
        {
          procSer.setLast(Techs.average(src, cnt));
          return null;
        }
        return null;
      }
    }

    internal class KeyedAverageBinder : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>> {

      public ISeries<double> src;

      public FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms;

      internal KeyedAverageBinder(ISeries<double> src, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms) {
        this.src = src;
        this.prms = prms;
      }

      /// <summary>
      /// The key doubles as the parameter name. A pair keyed "5" reads its period from the
      /// parameter named "5", so every key must exist in prms.
      /// </summary>
      public override FSharpFunc<Unit, Unit> Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg) {
        string item = tupledArg.Item1;
        ProcessorBase.SeriesPair<double> item2 = tupledArg.Item2;
        int num = ProcessorBase.toInt(this.prms, item);
        // The step writes into the pair's procSeries only. The pair's other series is not touched.
        Series<double> procSer = item2.procSeries;
        return new Techs.AverageStep(this.src, num, procSer);
      }
    }

    internal class CalcRunner : FSharpFunc<FSharpFunc<Unit, Unit>, Unit> {
      internal CalcRunner() {
      }

      /// <summary>
      /// Passes null because F# represents the Unit value as null on the .NET side.
      /// </summary>
      public override Unit Invoke(FSharpFunc<Unit, Unit> calc) {
        return calc.Invoke(null);
      }
    }

    internal class CalcListRunner2 : FSharpFunc<bool, Unit> {

      public FSharpList<FSharpFunc<Unit, Unit>> calcs;

      internal CalcListRunner2(FSharpList<FSharpFunc<Unit, Unit>> calcs) {
        this.calcs = calcs;
      }

      /// <summary>
      /// Runs every stored calculation through CalcRunner in list order. The bool argument is not
      /// used.
      /// </summary>
      public override Unit Invoke(bool _arg1) {
        ListModule.Iterate<FSharpFunc<Unit, Unit>>(new Techs.CalcRunner(), calcs);
        return null;
      }
    }

    internal partial class AverageNClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>> {
      /// <summary>
      /// The source series that every keyed average is computed from.
      /// </summary>
      public ISeries<double> src;

      /// <summary>
      /// Key/series-pair tuples of the shape MaNameMapper returns and KeyedAverageBinder takes, one
      /// tuple per configured period name.
      /// </summary>
      public FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs;

      internal AverageNClosure(ISeries<double> src, FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs) {
        this.src = src;
        this.kSerPairs = kSerPairs;
      }
    }
  }
}
