using System;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using Trading.SeriesData;

namespace Trading.Chart
{
    /// <summary>
    /// The indicator formulas the calc closures of Techs call. Series
    /// are read newest first: src[0] is the current bar, src[1] the one before it.
    /// </summary>
    public static partial class Techs
    {
        /// <summary>
        /// Exponential moving average over cnt bars, continuing the output series: the previous
        /// output (outSer[1]) moves towards src[0] by 2 / (cnt + 1); the first value is the simple
        /// average of the newest cnt bars.
        /// </summary>
        public static double ema(ISeries<double> src, Series<double> outSer, int cnt)
        {
            if (outSer.Count < 2) return average(src, cnt);
            double prev = outSer[1];
            return prev + 2.0 / (cnt + 1) * (src[0] - prev);
        }

        /// <summary>
        /// EMA step from the last value kept by the caller (alpha given); while there is none yet
        /// (0 or NaN) the simple average of the newest cnt bars.
        /// </summary>
        public static double emaOrAvg(ISeries<double> src, int cnt, double lastV, double alpha)
        {
            if (lastV == 0.0 || double.IsNaN(lastV)) return average(src, cnt);
            return lastV + alpha * (src[0] - lastV);
        }

        /// <summary>
        /// Relative strength index over cnt changes (cnt + 1 values): the rises as a percentage
        /// of all moves; 50 when nothing moved.
        /// </summary>
        public static double rsi(ISeries<double> src, int cnt)
        {
            double up = 0.0, down = 0.0;
            for (int i = 0; i < cnt; i++)
            {
                double d = src[i] - src[i + 1];
                if (d > 0.0) up += d; else down -= d;
            }
            return up + down == 0.0 ? 50.0 : up / (up + down) * 100.0;
        }

        /// <summary>
        /// Rank correlation index over the newest cnt values: the Spearman correlation, in
        /// percent, of the time ranks (newest first) with the price ranks (highest first, ties
        /// sharing their mean rank). Rising prices give +100.
        /// </summary>
        public static double rci(ISeries<double> src, int cnt)
        {
            double d2 = 0.0;
            for (int i = 0; i < cnt; i++)
            {
                double v = src[i];
                int higher = 0, same = 0;
                for (int j = 0; j < cnt; j++)
                {
                    if (src[j] > v) higher++;
                    else if (src[j] == v) same++;
                }
                double priceRank = higher + (same + 1) / 2.0;
                double d = (i + 1) - priceRank;
                d2 += d * d;
            }
            return (1.0 - 6.0 * d2 / (cnt * ((double)cnt * cnt - 1.0))) * 100.0;
        }

        /// <summary>Rate of change in percent of the newest value against the value cnt - 1 bars before it.</summary>
        public static double roc(ISeries<double> src, int cnt)
        {
            double old = src[cnt - 1];
            return (src[0] - old) / old * 100.0;
        }

        /// <summary>
        /// Williams' %R over cnt bars, as a positive percentage: how far the close lies below the
        /// highest high, of the high-low range.
        /// </summary>
        public static double percentR(ISeries<ChDatum> src, int cnt)
        {
            double hh = double.MinValue, ll = double.MaxValue;
            for (int i = 0; i < cnt; i++)
            {
                hh = Math.Max(hh, src[i].high);
                ll = Math.Min(ll, src[i].low);
            }
            return hh == ll ? 0.0 : (hh - src[0].close) / (hh - ll) * 100.0;
        }

        /// <summary>Linearly weighted average of the newest cnt closes, the newest weighing cnt.</summary>
        public static double lwma(ISeries<ChDatum> src, int cnt)
        {
            double sum = 0.0, w = 0.0;
            for (int i = 0; i < cnt; i++)
            {
                sum += (cnt - i) * src[i].close;
                w += cnt - i;
            }
            return sum / w;
        }

        // ---- record comparisons (MacdVal, ParabolicVal), field by field in declaration order ----

        internal static int cmpD(double a, double b)
        {
            return a < b ? -1 : a > b ? 1 : a == b ? 0 : a.CompareTo(b);
        }

        /// <summary>MacdVal order: fast EMA, then slow EMA, then signal.</summary>
        internal static int cnk(MacdVal a, MacdVal b, Unit unitVar)
        {
            int c = cmpD(a.FastEmaValue, b.FastEmaValue);
            if (c != 0) return c;
            c = cmpD(a.SlowEmaValue, b.SlowEmaValue);
            return c != 0 ? c : cmpD(a.SignalValue, b.SignalValue);
        }

        internal static int cnl(System.Collections.IComparer comp, MacdVal a, MacdVal b, Unit unitVar)
        {
            int c = comp.Compare(a.FastEmaValue, b.FastEmaValue);
            if (c != 0) return c;
            c = comp.Compare(a.SlowEmaValue, b.SlowEmaValue);
            return c != 0 ? c : comp.Compare(a.SignalValue, b.SignalValue);
        }

        /// <summary>ParabolicVal order after extreme point and count: factor, SAR, next SAR.</summary>
        internal static int cnn(ParabolicVal a, ParabolicVal b, Unit unitVar)
        {
            int c = cmpD(a.afValue, b.afValue);
            if (c != 0) return c;
            c = cmpD(a.sarValue, b.sarValue);
            return c != 0 ? c : cmpD(a.nextSarValue, b.nextSarValue);
        }

        internal static int cno(System.Collections.IComparer comp, ParabolicVal a, ParabolicVal b, Unit unitVar)
        {
            int c = comp.Compare(a.afValue, b.afValue);
            if (c != 0) return c;
            c = comp.Compare(a.sarValue, b.sarValue);
            return c != 0 ? c : comp.Compare(a.nextSarValue, b.nextSarValue);
        }

        internal static bool cnp(ParabolicVal a, ParabolicVal b, Unit unitVar)
        {
            return a.extremePointValue.Equals(b.extremePointValue) && a.countValue == b.countValue
                && a.afValue.Equals(b.afValue) && a.sarValue.Equals(b.sarValue) && a.nextSarValue.Equals(b.nextSarValue);
        }

        // ---- averages and oscillators ----

        /// <summary>EMA line of one period (Short, Middle or Long), once cnt values exist.</summary>
        internal static void cnm(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair, int cnt)
        {
            if (cnt > 0 && src.Count >= cnt) sPair.procSeries.setLast(ema(src, sPair.procSeries, cnt));
        }

        /// <summary>Deviation (kairi) in percent of the value from its cnt-value average, once cnt values exist.</summary>
        internal static void coe(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair, int cnt)
        {
            if (cnt > 0 && src.Count >= cnt)
            {
                double avg = average(src, cnt);
                sPair.procSeries.setLast((src[0] - avg) / avg * 100.0);
            }
        }

        /// <summary>Rate of change in percent against the value window bars back.</summary>
        internal static double cod(ISeries<double> src, int window)
        {
            double old = src[window];
            return (src[0] - old) / old * 100.0;
        }

        /// <summary>The weighted term of bar uu in a cnt-bar linearly weighted average: (cnt - uu) * close.</summary>
        internal static double cog(ISeries<ChDatum> ser, int cnt, int uu)
        {
            return (cnt - uu) * ser[uu].close;
        }

        /// <summary>
        /// Ichimoku line: the middle of the highest high and lowest low of the newest lag bars,
        /// once lag bars exist.
        /// </summary>
        internal static void cnv(ISeries<ChDatum> src, int lag, Series<double> outSer)
        {
            if (lag <= 0 || src.Count < lag) return;
            double hh = double.MinValue, ll = double.MaxValue;
            for (int i = 0; i < lag; i++)
            {
                hh = Math.Max(hh, src[i].high);
                ll = Math.Min(ll, src[i].low);
            }
            outSer.setLast((hh + ll) / 2.0);
        }

        /// <summary>
        /// One stochastic window of kPeriod bars starting i bars back: (close - lowest low,
        /// highest high - lowest low).
        /// </summary>
        internal static Tuple<double, double> cou(ISeries<ChDatum> src, int kPeriod, int i)
        {
            double hh = double.MinValue, ll = double.MaxValue;
            for (int j = i; j < i + kPeriod; j++)
            {
                hh = Math.Max(hh, src[j].high);
                ll = Math.Min(ll, src[j].low);
            }
            return new Tuple<double, double>(src[i].close - ll, hh - ll);
        }

        /// <summary>
        /// %D over dPeriod windows (summed numerators over summed ranges, in percent), then slow
        /// %D as the average of the newest sdPeriod %D values once that many exist.
        /// </summary>
        internal static void cnj(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> dSPair, ProcessorBase.SeriesPair<double> sdSPair, int kPeriod, int dPeriod, int sdPeriod, Unit unitVar)
        {
            double num = 0.0, den = 0.0;
            for (int i = 0; i < dPeriod; i++)
            {
                Tuple<double, double> part = cou(src, kPeriod, i);
                num += part.Item1;
                den += part.Item2;
            }
            dSPair.procSeries.setLast(den == 0.0 ? 0.0 : num / den * 100.0);
            Series<double> d = dSPair.procSeries;
            if (sdPeriod > 0 && d.Count >= sdPeriod)
            {
                double sum = 0.0;
                for (int i = 0; i < sdPeriod; i++) sum += d[i];
                sdSPair.procSeries.setLast(sum / sdPeriod);
            }
        }

        internal static void cox(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> dSPair, ProcessorBase.SeriesPair<double> sdSPair, int kPeriod, int dPeriod, int smoothPeriod, Unit unitVar)
        {
            cnj(src, dSPair, sdSPair, kPeriod, dPeriod, smoothPeriod, unitVar);
        }

        // ---- parabolic SAR ----

        /// <summary>
        /// The next parabolic state (extreme point, factor, SAR, position +1 long / -1 short) from
        /// the previous bar's state in the four series: the SAR moves towards the extreme point by
        /// the factor and may not pass the previous two bars; a bar crossing it turns the
        /// position, the old extreme point becoming the SAR and the factor starting again; a new
        /// extreme raises the factor by step up to max.
        /// </summary>
        internal static Tuple<double, double, double, double> sarNext(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> posSPair, double afInit, double step, double max)
        {
            double ep = epSPair.procSeries[1], af = afSPair.procSeries[1], sar = sarSPair.procSeries[1], pos = posSPair.procSeries[1];
            ChDatum bar = src[0], prev = src[1];
            bool two = src.Count > 2;
            double next = sar + af * (ep - sar);
            if (pos > 0.0)
            {
                next = Math.Min(next, two ? Math.Min(prev.low, src[2].low) : prev.low);
                if (bar.low < next) return Tuple.Create(bar.low, afInit, ep, -1.0);
                if (bar.high > ep) { ep = bar.high; af = Math.Min(af + step, max); }
                return Tuple.Create(ep, af, next, 1.0);
            }
            next = Math.Max(next, two ? Math.Max(prev.high, src[2].high) : prev.high);
            if (bar.high > next) return Tuple.Create(bar.high, afInit, ep, 1.0);
            if (bar.low < ep) { ep = bar.low; af = Math.Min(af + step, max); }
            return Tuple.Create(ep, af, next, -1.0);
        }

        internal static Tuple<double, double, double, double> cnq(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> posSPair, double afStep, double afMax, Unit unitVar)
        {
            return sarNext(src, afSPair, epSPair, sarSPair, posSPair, afStep, afStep, afMax);
        }

        internal static Tuple<double, double, double, double> coy(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> posSPair, double afInit, double step, double max, Unit unitVar)
        {
            return sarNext(src, afSPair, epSPair, sarSPair, posSPair, afInit, step, max);
        }

        // ---- DMI / ADX ----

        /// <summary>
        /// Adds the newest bar's +DM, -DM and true range to the histories (newest first) and,
        /// once dmiPeriod of them exist, writes +DI and -DI (percent of the summed true range),
        /// ADX (DX smoothed over adxPeriod: (previous * (n - 1) + DX) / n) and ADXR (the mean of
        /// ADX and ADX adxrPeriod - 1 bars back).
        /// </summary>
        internal static void dmiStep(ISeries<ChDatum> src, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> pdmList, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> mdmList, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> trList, Series<double> pdiSer, Series<double> mdiSer, int dmiPeriod, Series<double>[] adxSers, Series<double>[] adxrSers, int[] adxPeriods, int[] adxrPeriods)
        {
            ChDatum bar = src[0], prev = src[1];
            double up = bar.high - prev.high, down = prev.low - bar.low;
            double pdm = up > down && up > 0.0 ? up : 0.0;
            double mdm = down > up && down > 0.0 ? down : 0.0;
            double tr = Math.Max(bar.high - bar.low, Math.Max(Math.Abs(bar.high - prev.close), Math.Abs(bar.low - prev.close)));
            pdmList.contents = Microsoft.FSharp.Collections.FSharpList<double>.Cons(pdm, pdmList.contents);
            mdmList.contents = Microsoft.FSharp.Collections.FSharpList<double>.Cons(mdm, mdmList.contents);
            trList.contents = Microsoft.FSharp.Collections.FSharpList<double>.Cons(tr, trList.contents);
            if (dmiPeriod <= 0 || trList.contents.Length < dmiPeriod) return;
            double sp = System.Linq.Enumerable.Sum(System.Linq.Enumerable.Take(pdmList.contents, dmiPeriod));
            double sm = System.Linq.Enumerable.Sum(System.Linq.Enumerable.Take(mdmList.contents, dmiPeriod));
            double st = System.Linq.Enumerable.Sum(System.Linq.Enumerable.Take(trList.contents, dmiPeriod));
            double pdi = st == 0.0 ? 0.0 : sp / st * 100.0, mdi = st == 0.0 ? 0.0 : sm / st * 100.0;
            pdiSer.setLast(pdi);
            mdiSer.setLast(mdi);
            double dx = pdi + mdi == 0.0 ? 0.0 : Math.Abs(pdi - mdi) / (pdi + mdi) * 100.0;
            for (int k = 0; k < adxSers.Length; k++)
            {
                Series<double> adx = adxSers[k];
                int n = adxPeriods[k];
                double v = adx.Count >= 2 && n > 0 ? (adx[1] * (n - 1) + dx) / n : dx;
                adx.setLast(v);
                int r = adxrPeriods[k];
                if (r > 0 && adx.Count >= r) adxrSers[k].setLast((adx[0] + adx[r - 1]) / 2.0);
            }
        }

        internal static void cob(ISeries<ChDatum> src, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> pdmList, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> mdmList, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> trList, Series<double> pdiSer, Series<double> mdiSer, Series<double> adxSer, Series<double> adxrSer, int dmiPeriod, int adxPeriod, int adxrPeriod, Unit unitVar)
        {
            dmiStep(src, pdmList, mdmList, trList, pdiSer, mdiSer, dmiPeriod, new[] { adxSer }, new[] { adxrSer }, new[] { adxPeriod }, new[] { adxrPeriod });
        }

        /// <summary>
        /// The DMI with two ADX/ADXR pairs. The "ADXModifier" setting comes along; what it changes
        /// is not known, so it does not enter the values.
        /// </summary>
        internal static void com(ISeries<ChDatum> src, int modifier, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> pdmList, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> mdmList, FSharpRef<Microsoft.FSharp.Collections.FSharpList<double>> trList, Series<double> pdiSer, Series<double> mdiSer, Series<double> adxSer, Series<double> adxrSer, Series<double> adx2Ser, Series<double> adxr2Ser, int dmiKikan, int adx1Kikan, int adxr1Kikan, int adx2Kikan, int adxr2Kikan, Unit unitVar)
        {
            dmiStep(src, pdmList, mdmList, trList, pdiSer, mdiSer, dmiKikan, new[] { adxSer, adx2Ser }, new[] { adxrSer, adxr2Ser }, new[] { adx1Kikan, adx2Kikan }, new[] { adxr1Kikan, adxr2Kikan });
        }

        // ---- regression trend bands ----

        /// <summary>
        /// Regression (kaiki) line over the newest period closes: the centre is the line's value
        /// at the newest bar, the slope goes to kaikival, and each band lies sigma times the
        /// residual deviation above or below the centre.
        /// </summary>
        internal static void UpdateTrendBands(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> centerSPair, Microsoft.FSharp.Collections.FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, double[] sigmas, ProcessorBase.SeriesPair<double> kaikival, int period, int futureSpan, Unit unitVar)
        {
            int n = period;
            double avDay = (n - 1) / 2.0;
            double meanY = 0.0;
            for (int i = 0; i < n; i++) meanY += src[i].close;
            meanY /= n;
            double sxy = 0.0, sxx = 0.0;
            for (int i = 0; i < n; i++)
            {
                double x = (n - 1 - i) - avDay;
                sxy += x * (src[i].close - meanY);
                sxx += x * x;
            }
            double b = sxx == 0.0 ? 0.0 : sxy / sxx;
            double center = meanY + b * ((n - 1) - avDay);
            double res = 0.0;
            for (int i = 0; i < n; i++)
            {
                double fit = meanY + b * ((n - 1 - i) - avDay);
                double e = src[i].close - fit;
                res += e * e;
            }
            double dev = Math.Sqrt(res / n);
            centerSPair.procSeries.setLast(center);
            kaikival.procSeries.setLast(b);
            Microsoft.FSharp.Collections.ListModule.Iterate<Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new BandValueSetter(sigmas, dev, center), sPairs);
        }
    }
}
