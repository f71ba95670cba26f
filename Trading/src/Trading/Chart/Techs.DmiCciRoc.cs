/*
 * Builds the per-bar update closures for a set of chart indicators: a directional-movement group
 * driven by Techs.cob, high/low midpoint bands over current and widened windows, values from
 * Techs.percentR and its negation, the commodity channel index, Techs.roc, and a two-window
 * Techs.cod pair. Most indicators follow the same pattern. A binder receives a parameter list and
 * reads integer periods by name through ProcessorBase.toInt. It then returns a calc closure that
 * holds the source series and the procSeries of its output SeriesPairs. Calling that closure
 * writes the newest output values through setLast, but only once the source holds enough bars.
 * Small companion closures report a source's Count or set its IndexerShiftCount.
 */
namespace Trading.Chart
{
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using System;
  using MisaNo.SeriesData;
  using Trading.SeriesData;

  public static partial class Techs
  {
    /// <summary>
    /// Per-bar closure for the directional-movement group; its running state lives in three
    /// FSharpRef list cells created by DmiAdxParamBinder and kept across calls.
    /// </summary>
    internal class DmiAdxRunner : FSharpFunc<bool, Unit>
    {
      public ISeries<ChDatum> src;
      public int DmiPeriod;
      public int AdxPeriod;
      public int AdxrPeriod;
      /// <summary>
      /// Techs.cob is handed these cells, not the lists inside them, so whatever list a call stores
      /// in a cell is what the next call sees.
      /// </summary>
      public FSharpRef<FSharpList<double>> pdmList;
      public FSharpRef<FSharpList<double>> mdmList;
      public FSharpRef<FSharpList<double>> trList;
      /// <summary>
      /// These four series are the procSeries taken from the binder's SeriesPairs; the runner
      /// writes only through them.
      /// </summary>
      public Series<double> PdiSeries;
      public Series<double> MdiSeries;
      public Series<double> AdxSeries;
      public Series<double> AdxrSeries;

      internal DmiAdxRunner(ISeries<ChDatum> src, int dmiPeriod, int adxPeriod, int adxrPeriod, FSharpRef<FSharpList<double>> pdmList, FSharpRef<FSharpList<double>> mdmList, FSharpRef<FSharpList<double>> trList, Series<double> pdiSeries, Series<double> mdiSeries, Series<double> adxSeries, Series<double> adxrSeries)
      {
        this.src = src;
        this.DmiPeriod = dmiPeriod;
        this.AdxPeriod = adxPeriod;
        this.AdxrPeriod = adxrPeriod;
        this.pdmList = pdmList;
        this.mdmList = mdmList;
        this.trList = trList;
        this.PdiSeries = pdiSeries;
        this.MdiSeries = mdiSeries;
        this.AdxSeries = adxSeries;
        this.AdxrSeries = adxrSeries;
      }

      public override Unit Invoke(bool asAppend)
      {
        // With fewer than two bars neither branch runs, so the cells and output series stay
        // untouched.
        if (src.Count > 1)
        {
          if (asAppend)
          {
            // The trailing null is passed as cob's last argument; the three periods follow the
            // seven state and output arguments in this fixed order.
            Techs.cob(src, pdmList, mdmList, trList, PdiSeries, MdiSeries, AdxSeries, AdxrSeries, DmiPeriod, AdxPeriod, AdxrPeriod, null);
            return null;
          }
          // When asAppend is false, the cells are placed in a list as pdm, mdm, tr and a
          // ListTailAdvancer is applied to each in that order; no output series is written on this
          // path.
          ListModule.Iterate<FSharpRef<FSharpList<double>>>(new Techs.ListTailAdvancer(), FSharpList<FSharpRef<FSharpList<double>>>.Cons(pdmList, FSharpList<FSharpRef<FSharpList<double>>>.Cons(mdmList, FSharpList<FSharpRef<FSharpList<double>>>.Cons(trList, FSharpList<FSharpRef<FSharpList<double>>>.Empty))));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Binds DMIKikan, ADXKikan and ADXRKikan to a new DmiAdxRunner over the four output pairs.
    /// </summary>
    internal class DmiAdxParamBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> pdiSPair;
      public ProcessorBase.SeriesPair<double> mdiSPair;
      public ProcessorBase.SeriesPair<double> adxSPair;
      public ProcessorBase.SeriesPair<double> adxrSPair;

      internal DmiAdxParamBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> pdiSPair, ProcessorBase.SeriesPair<double> mdiSPair, ProcessorBase.SeriesPair<double> adxSPair, ProcessorBase.SeriesPair<double> adxrSPair)
      {
        this.src = src;
        this.pdiSPair = pdiSPair;
        this.mdiSPair = mdiSPair;
        this.adxSPair = adxSPair;
        this.adxrSPair = adxrSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int dmiK = ProcessorBase.toInt(prms, "DMIKikan");
        int adxK = ProcessorBase.toInt(prms, "ADXKikan");
        int adxrK = ProcessorBase.toInt(prms, "ADXRKikan");
        // Fresh empty cells are made on every Invoke, so rebinding parameters starts the
        // accumulated lists from empty instead of sharing them with an earlier runner.
        FSharpRef<FSharpList<double>> pdmList = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
        FSharpRef<FSharpList<double>> mdmList = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
        FSharpRef<FSharpList<double>> trList = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
        // Only procSeries of each pair is used; the runner never sees the pairs themselves.
        Series<double> pdiPSer = pdiSPair.procSeries;
        Series<double> mdiPSer = mdiSPair.procSeries;
        Series<double> adxPSer = adxSPair.procSeries;
        Series<double> adxrPSer = adxrSPair.procSeries;
        return new Techs.DmiAdxRunner(src, dmiK, adxK, adxrK, pdmList, mdmList, trList, pdiPSer, mdiPSer, adxPSer, adxrPSer);
      }
    }

    /// <summary>
    /// Invoke ignores its unit argument and returns src.Count as it is when called, not when
    /// constructed.
    /// </summary>
    internal class DmiPlusDiSource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal DmiPlusDiSource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Stores the given int as src.IndexerShiftCount with no range check here.
    /// </summary>
    internal class DmiMinusDiSource : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal DmiMinusDiSource(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Projection passed to nMaxBy so the window maximum is taken over bar highs.
    /// </summary>
    internal class HighSelector : FSharpFunc<ChDatum, double>
    {
      internal HighSelector()
      {
      }

      public override double Invoke(ChDatum v)
      {
        return v.high;
      }
    }

    /// <summary>
    /// Projection passed to nMinBy so the window minimum is taken over bar lows.
    /// </summary>
    internal class LowSelector : FSharpFunc<ChDatum, double>
    {
      internal LowSelector()
      {
      }

      public override double Invoke(ChDatum v)
      {
        return v.low;
      }
    }

    /// <summary>
    /// Writes the highest high, the lowest low and their midpoint for windows of hCnt and lCnt
    /// bars.
    /// </summary>
    internal class HighLowMidpointCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> cSPair;
      public ProcessorBase.SeriesPair<double> hSPair;
      public ProcessorBase.SeriesPair<double> lSPair;
      public int hCnt;
      public int lCnt;

      internal HighLowMidpointCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> cSPair, ProcessorBase.SeriesPair<double> hSPair, ProcessorBase.SeriesPair<double> lSPair, int hCnt, int lCnt)
      {
        this.src = src;
        this.cSPair = cSPair;
        this.hSPair = hSPair;
        this.lSPair = lSPair;
        this.hCnt = hCnt;
        this.lCnt = lCnt;
      }

      public override Unit Invoke(bool asAppend)
      {
        // The test is strictly greater than, so hCnt 9 needs at least 10 bars before the high
        // series is written.
        if (src.Count > hCnt)
        {
          // nMaxBy gets the count hCnt and a final argument of 1; the lagged variant below passes
          // hCnt + 1 and 0 instead.
          hSPair.procSeries.setLast(Techs.nMaxBy<ChDatum, double>(src, hCnt, new Techs.HighSelector(), 1));
        }
        if (src.Count > lCnt)
        {
          lSPair.procSeries.setLast(Techs.nMinBy<ChDatum, double>(src, lCnt, new Techs.LowSelector(), 1));
        }
        // The center is written only when both guards pass. With hCnt 9, lCnt 26 and 20 bars, the
        // high is written but the low and center are not until the count reaches 27.
        if (src.Count > hCnt && src.Count > lCnt)
        {
          // item(0) reads the newest high and low, which this same call has just written under the
          // same conditions. For example, a high of 120 and a low of 100 give a center of 110.
          cSPair.procSeries.setLast((hSPair.procSeries.item(0) + lSPair.procSeries.item(0)) / 2d);
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads HKikan and LKikan and returns a HighLowMidpointCalc over the three pairs.
    /// </summary>
    internal class HighLowMidpointBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> cSPair;
      public ProcessorBase.SeriesPair<double> hSPair;
      public ProcessorBase.SeriesPair<double> lSPair;

      internal HighLowMidpointBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> cSPair, ProcessorBase.SeriesPair<double> hSPair, ProcessorBase.SeriesPair<double> lSPair)
      {
        this.src = src;
        this.cSPair = cSPair;
        this.hSPair = hSPair;
        this.lSPair = lSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int hCnt = ProcessorBase.toInt(prms, "HKikan");
        int lCnt = ProcessorBase.toInt(prms, "LKikan");
        return new Techs.HighLowMidpointCalc(src, cSPair, hSPair, lSPair, hCnt, lCnt);
      }
    }

    /// <summary>
    /// Returns src.Count at call time; the unit argument is ignored.
    /// </summary>
    internal class HlBandCenterSource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal HlBandCenterSource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Sets src.IndexerShiftCount to the given value.
    /// </summary>
    internal class HlBandLineSource : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal HlBandLineSource(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Same high projection as HighSelector, used by the lagged calculation.
    /// </summary>
    internal class HighSelector2 : FSharpFunc<ChDatum, double>
    {
      internal HighSelector2()
      {
      }

      public override double Invoke(ChDatum v)
      {
        return v.high;
      }
    }

    /// <summary>
    /// Same low projection as LowSelector, used by the lagged calculation.
    /// </summary>
    internal class LowSelector2 : FSharpFunc<ChDatum, double>
    {
      internal LowSelector2()
      {
      }

      public override double Invoke(ChDatum v)
      {
        return v.low;
      }
    }

    /// <summary>
    /// Same outputs as HighLowMidpointCalc, but each window is one bar longer and the final
    /// nMaxBy/nMinBy argument is 0.
    /// </summary>
    internal class HighLowMidpointLaggedCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> cSPair;
      public ProcessorBase.SeriesPair<double> hSPair;
      public ProcessorBase.SeriesPair<double> lSPair;
      public int hCnt;
      public int lCnt;

      internal HighLowMidpointLaggedCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> cSPair, ProcessorBase.SeriesPair<double> hSPair, ProcessorBase.SeriesPair<double> lSPair, int hCnt, int lCnt)
      {
        this.src = src;
        this.cSPair = cSPair;
        this.hSPair = hSPair;
        this.lSPair = lSPair;
        this.hCnt = hCnt;
        this.lCnt = lCnt;
      }

      public override Unit Invoke(bool asAppend)
      {
        if (src.Count > hCnt)
        {
          // The guard still compares against hCnt, not hCnt + 1. With hCnt 9, ten bars are enough
          // to run nMaxBy over a window of 10 with argument 0.
          hSPair.procSeries.setLast(Techs.nMaxBy<ChDatum, double>(src, hCnt + 1, new Techs.HighSelector2(), 0));
        }
        if (src.Count > lCnt)
        {
          lSPair.procSeries.setLast(Techs.nMinBy<ChDatum, double>(src, lCnt + 1, new Techs.LowSelector2(), 0));
        }
        if (src.Count > hCnt && src.Count > lCnt)
        {
          // The midpoint is built as in the unlagged version, from the two values this call has
          // just written.
          cSPair.procSeries.setLast((hSPair.procSeries.item(0) + lSPair.procSeries.item(0)) / 2d);
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads HKikan and LKikan, as HighLowMidpointBinder does, but builds the lagged calculation.
    /// </summary>
    internal class HighLowMidpointLaggedBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> cSPair;
      public ProcessorBase.SeriesPair<double> hSPair;
      public ProcessorBase.SeriesPair<double> lSPair;

      internal HighLowMidpointLaggedBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> cSPair, ProcessorBase.SeriesPair<double> hSPair, ProcessorBase.SeriesPair<double> lSPair)
      {
        this.src = src;
        this.cSPair = cSPair;
        this.hSPair = hSPair;
        this.lSPair = lSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int hCnt = ProcessorBase.toInt(prms, "HKikan");
        int lCnt = ProcessorBase.toInt(prms, "LKikan");
        return new Techs.HighLowMidpointLaggedCalc(src, cSPair, hSPair, lSPair, hCnt, lCnt);
      }
    }

    /// <summary>
    /// Returns src.Count at call time.
    /// </summary>
    internal class KsHlBandCenterSource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal KsHlBandCenterSource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Sets src.IndexerShiftCount to the given value.
    /// </summary>
    internal class IndexerShiftSetter3 : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal IndexerShiftSetter3(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Writes Techs.percentR over cnt bars; asAppend is not consulted.
    /// </summary>
    internal class PercentRCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> sPair;
      public int cnt;

      internal PercentRCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair, int cnt)
      {
        this.src = src;
        this.sPair = sPair;
        this.cnt = cnt;
      }

      public override Unit Invoke(bool asAppend)
      {
        // This guard uses >= where the midpoint calcs use >, so cnt 14 first writes on the 14th
        // bar.
        if (src.Count >= cnt)
        {
          sPair.procSeries.setLast(Techs.percentR(src, cnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads Kikan and returns a PercentRCalc writing into sPair.
    /// </summary>
    internal class PercentRBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> sPair;

      internal PercentRBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair)
      {
        this.src = src;
        this.sPair = sPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int cnt = ProcessorBase.toInt(prms, "Kikan");
        return new Techs.PercentRCalc(src, sPair, cnt);
      }
    }

    /// <summary>
    /// Returns src.Count at call time.
    /// </summary>
    internal class PercentRPrimarySource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal PercentRPrimarySource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Sets src.IndexerShiftCount to the given value.
    /// </summary>
    internal class IndexerShiftSetter4 : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal IndexerShiftSetter4(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Same guard and window as PercentRCalc, but stores the sign-flipped result.
    /// </summary>
    internal class NegatedPercentRCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> sPair;
      public int cnt;

      internal NegatedPercentRCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair, int cnt)
      {
        this.src = src;
        this.sPair = sPair;
        this.cnt = cnt;
      }

      public override Unit Invoke(bool asAppend)
      {
        if (src.Count >= cnt)
        {
          // Multiplying by -1 flips only the sign: a percentR of 20 is stored as -20, and -80 as
          // 80.
          sPair.procSeries.setLast(-1d * Techs.percentR(src, cnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads Kikan and binds it to a NegatedPercentRCalc rather than to PercentRCalc.
    /// </summary>
    internal class KsPercentRUpdater : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> sPair;

      internal KsPercentRUpdater(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair)
      {
        this.src = src;
        this.sPair = sPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int cnt = ProcessorBase.toInt(prms, "Kikan");
        return new Techs.NegatedPercentRCalc(src, sPair, cnt);
      }
    }

    /// <summary>
    /// Returns src.Count at call time.
    /// </summary>
    internal class KsPercentRPrimarySource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal KsPercentRPrimarySource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Sets src.IndexerShiftCount to the given value.
    /// </summary>
    internal class IndexerShiftSetter5 : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal IndexerShiftSetter5(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    internal partial class CommodityChannelIndexCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<ChDatum> src;
      /// <summary>
      /// The typical-price series doubles as the window that the mean and deviation are computed
      /// over, so it must not be written by anything else.
      /// </summary>
      public ProcessorBase.SeriesPair<double> tpSPair;
      public ProcessorBase.SeriesPair<double> tpmaSPair;
      public ProcessorBase.SeriesPair<double> cciSPair;
      public int cnt;

      internal CommodityChannelIndexCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> tpSPair, ProcessorBase.SeriesPair<double> tpmaSPair, ProcessorBase.SeriesPair<double> cciSPair, int cnt)
      {
        this.src = src;
        this.tpSPair = tpSPair;
        this.tpmaSPair = tpmaSPair;
        this.cciSPair = cciSPair;
        this.cnt = cnt;
      }

      /// <summary>
      /// Typical price (high + low + close) / 3, its cnt-bar average, and the commodity channel
      /// index (tp - average) / (0.015 * mean deviation) once cnt typical prices exist.
      /// </summary>
      public override Unit Invoke(bool _arg1)
      {
        // An empty source writes nothing, not even the typical price.
        if (src.Count == 0) return null;
        // src[0] is taken as the current bar. tps[0] is then used as the current typical price,
        // and tps[1] onward as earlier ones.
        ChDatum d = src[0];
        tpSPair.procSeries.setLast((d.high + d.low + d.close) / 3.0);
        Series<double> tps = tpSPair.procSeries;
        // cnt > 0 keeps sum / cnt and dev / cnt from dividing by zero. Until tps holds cnt values,
        // only the typical price is written and the mean and CCI series keep whatever they held.
        if (cnt > 0 && tps.Count >= cnt)
        {
          double sum = 0.0;
          for (int i = 0; i < cnt; i++) sum += tps[i];
          double ma = sum / cnt;
          // Mean absolute deviation around ma. For example, tps 15, 9, 12 with cnt 3 give ma 12
          // and dev (3 + 3 + 0) / 3 = 2.
          double dev = 0.0;
          for (int i = 0; i < cnt; i++) dev += Math.Abs(tps[i] - ma);
          dev /= cnt;
          tpmaSPair.procSeries.setLast(ma);
          // Continuing the example: (15 - 12) / (0.015 * 2) = 100. If all cnt values are equal,
          // both dev and tps[0] - ma are 0, and the double division yields NaN.
          cciSPair.procSeries.setLast((tps[0] - ma) / (0.015 * dev));
        }
        return null;
      }
    }

    /// <summary>
    /// Reads Kikan and returns a CommodityChannelIndexCalc over the three output pairs.
    /// </summary>
    internal class CciUpdater : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<ChDatum> src;
      public ProcessorBase.SeriesPair<double> tpSPair;
      public ProcessorBase.SeriesPair<double> tpmaSPair;
      public ProcessorBase.SeriesPair<double> cciSPair;

      internal CciUpdater(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> tpSPair, ProcessorBase.SeriesPair<double> tpmaSPair, ProcessorBase.SeriesPair<double> cciSPair)
      {
        this.src = src;
        this.tpSPair = tpSPair;
        this.tpmaSPair = tpmaSPair;
        this.cciSPair = cciSPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int cnt = ProcessorBase.toInt(prms, "Kikan");
        return new Techs.CommodityChannelIndexCalc(src, tpSPair, tpmaSPair, cciSPair, cnt);
      }
    }

    /// <summary>
    /// Returns src.Count at call time.
    /// </summary>
    internal class CciPrimarySource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal CciPrimarySource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Sets src.IndexerShiftCount to the given value.
    /// </summary>
    internal class CciSecondarySource : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal CciSecondarySource(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Writes Techs.roc over cnt values of a double series; asAppend is not consulted.
    /// </summary>
    internal class RateOfChangeCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> sPair;
      public int cnt;

      internal RateOfChangeCalc(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair, int cnt)
      {
        this.src = src;
        this.sPair = sPair;
        this.cnt = cnt;
      }

      public override Unit Invoke(bool asAppend)
      {
        // As with percentR, the guard is >=, so the first value is written once the count equals
        // cnt.
        if (src.Count >= cnt)
        {
          sPair.procSeries.setLast(Techs.roc(src, cnt));
          return null;
        }
        return null;
      }
    }

    /// <summary>
    /// Reads Kikan and returns a RateOfChangeCalc writing into sPair.
    /// </summary>
    internal class RateOfChangeBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
    {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> sPair;

      internal RateOfChangeBinder(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair)
      {
        this.src = src;
        this.sPair = sPair;
      }

      public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
      {
        int cnt = ProcessorBase.toInt(prms, "Kikan");
        return new Techs.RateOfChangeCalc(src, sPair, cnt);
      }
    }

    /// <summary>
    /// Returns src.Count at call time.
    /// </summary>
    internal class RocPrimarySource : FSharpFunc<Unit, int>
    {
      public ISeries src;

      internal RocPrimarySource(ISeries src)
      {
        this.src = src;
      }

      public override int Invoke(Unit unit)
      {
        return src.Count;
      }
    }

    /// <summary>
    /// Sets src.IndexerShiftCount to the given value.
    /// </summary>
    internal class IndexerShiftSetter7 : FSharpFunc<int, Unit>
    {
      public ISeries src;

      internal IndexerShiftSetter7(ISeries src)
      {
        this.src = src;
      }

      public override Unit Invoke(int i)
      {
        src.IndexerShiftCount = i;
        return null;
      }
    }

    /// <summary>
    /// Runs Techs.cod over two independent windows of the same source, writing one output series
    /// per window.
    /// </summary>
    internal class DualPeriodCalc : FSharpFunc<bool, Unit>
    {
      public ISeries<double> src;
      public ProcessorBase.SeriesPair<double> sPair;
      public ProcessorBase.SeriesPair<double> sigSPair;
      public int Window1;
      public int Window2;

      internal DualPeriodCalc(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair, ProcessorBase.SeriesPair<double> sigSPair, int window1, int window2)
      {
        this.src = src;
        this.sPair = sPair;
        this.sigSPair = sigSPair;
        this.Window1 = window1;
        this.Window2 = window2;
      }

      public override Unit Invoke(bool asAppend)
      {
        // Each guard is strict and checked on its own. With Window1 10, Window2 20 and 15 values,
        // only sPair is written; sigSPair starts at 21 values.
        if (src.Count > Window1)
        {
          sPair.procSeries.setLast(Techs.cod(src, Window1));
        }
        if (src.Count > Window2)
        {
          sigSPair.procSeries.setLast(Techs.cod(src, Window2));
          return null;
        }
        return null;
      }
    }
  }
}
