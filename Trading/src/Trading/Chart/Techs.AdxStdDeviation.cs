/*
 * Supplies the function objects that turn a named parameter list into an update step for several
 * chart series. Most binder classes read integer settings from the list with ProcessorBase.toInt.
 * They return a bool-to-unit updater that holds the source series, the periods and the output
 * series pairs it writes to through setLast. The updaters defined here check that the source holds
 * enough values for each period before writing, so parameters must be bound before any update
 * runs, and binding again replaces the periods. The ADX binder also creates three ref-cell lists
 * that persist between calls of its updater. Getter and setter pairs expose a source's Count and
 * set its IndexerShiftCount, and the last classes build series-pair tuples for the levels 1 to 3.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.SeriesData;
using Trading.Chart;

namespace Trading.Chart
{
    public static partial class Techs
    {
        internal partial class AverageNClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            /// <summary>
            /// Builds one updater for a whole set of keyed series. ListModule.Map applies a
            /// KeyedAverageBinder, made from src and this same parameter list prms, to each (key,
            /// series pair) entry of kSerPairs, which gives one unit-to-unit function per entry.
            /// CalcListRunner2 wraps that list so the caller still receives a single bool-to-unit
            /// updater.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                var nSceils = ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>>(
                    new KeyedAverageBinder(src, prms), kSerPairs);
                return new CalcListRunner2(nSceils);
            }
        }

        /// <summary>
        /// Exposes the source's Count as a function of unit; the same getter shape recurs for each
        /// indicator below.
        /// </summary>
        internal class AverageNGetter : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal AverageNGetter(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Sets the source's IndexerShiftCount to the given int and goes with the Count getter
        /// above; the same setter shape recurs below.
        /// </summary>
        internal class AverageNSetter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal AverageNSetter(ISeries src)
            {
                this.src = src;
            }

            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                // F# represents the unit value as null in C#, so returning null is how every
                // unit-returning Invoke here produces its result.
                return null;
            }
        }

        internal class AverageNValueMapper : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>
        {
            internal AverageNValueMapper()
            {
            }

            /// <summary>
            /// Splits the (key, series pair) tuple and hands both parts to ProcessorBase.toDblVSer,
            /// so the key stays attached to the resulting ValueSeries.
            /// </summary>
            public override ProcessorBase.ValueSeries Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg)
            {
                var key = tupledArg.Item1;
                var sPair = tupledArg.Item2;
                return ProcessorBase.toDblVSer(key, sPair);
            }
        }

        /// <summary>
        /// Updater for three independent periods over one double source, each writing its own
        /// output pair.
        /// </summary>
        internal class RciThreePeriodUpdater : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> rciSPair;
            public ProcessorBase.SeriesPair<double> rci2SPair;
            public ProcessorBase.SeriesPair<double> rci3SPair;
            public int cnt;
            public int cnt2;
            public int cnt3;

            internal RciThreePeriodUpdater(ISeries<double> src, ProcessorBase.SeriesPair<double> rciSPair,
                ProcessorBase.SeriesPair<double> rci2SPair, ProcessorBase.SeriesPair<double> rci3SPair,
                int cnt, int cnt2, int cnt3)
            {
                this.src = src;
                this.rciSPair = rciSPair;
                this.rci2SPair = rci2SPair;
                this.rci3SPair = rci3SPair;
                this.cnt = cnt;
                this.cnt2 = cnt2;
                this.cnt3 = cnt3;
            }

            public override Unit Invoke(bool _arg1)
            {
                // Each period is checked on its own, so a short source can update rci but not rci2
                // or rci3.
                var s0b = src.Count >= cnt;

                // A period below 2 is skipped whatever the data. Example: with cnt = 9, cnt2 = 26,
                // cnt3 = 52 and 30 source values, only the first two outputs receive a new last
                // value, and with cnt = 1 the first is never written.
                if (s0b && (cnt >= 2))
                {
                    // The result of rci over the first cnt values goes into the pair's procSeries,
                    // which is the same object the binder received, so the caller sees it.
                    rciSPair.procSeries.setLast(rci(src, cnt));
                }

                var s1b = src.Count >= cnt2;

                if (s1b && (cnt2 >= 2))
                {
                    rci2SPair.procSeries.setLast(rci(src, cnt2));
                }

                var s2b = src.Count >= cnt3;

                if (s2b && (cnt3 >= 2))
                {
                    rci3SPair.procSeries.setLast(rci(src, cnt3));
                }
                return null;
            }
        }

        internal class Rci3Closure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> rciSPair;
            public ProcessorBase.SeriesPair<double> rci2SPair;
            public ProcessorBase.SeriesPair<double> rci3SPair;

            internal Rci3Closure(ISeries<double> src, ProcessorBase.SeriesPair<double> rciSPair,
                ProcessorBase.SeriesPair<double> rci2SPair, ProcessorBase.SeriesPair<double> rci3SPair)
            {
                this.src = src;
                this.rciSPair = rciSPair;
                this.rci2SPair = rci2SPair;
                this.rci3SPair = rci3SPair;
            }

            /// <summary>
            /// Binding step: the periods are fixed into the returned updater, so new parameter
            /// values take effect only after another call to Invoke.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                // The three periods come from the parameter names Kikan1, Kikan2 and Kikan3, in
                // that order, and map to rci, rci2 and rci3.
                var cnt = ProcessorBase.toInt(prms, "Kikan1");
                var cnt2 = ProcessorBase.toInt(prms, "Kikan2");
                var cnt3 = ProcessorBase.toInt(prms, "Kikan3");
                return new RciThreePeriodUpdater(src, rciSPair, rci2SPair, rci3SPair, cnt, cnt2, cnt3);
            }
        }

        /// <summary>
        /// Count getter over this indicator's source, same as the others.
        /// </summary>
        internal class Rci3Getter : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal Rci3Getter(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// IndexerShiftCount setter over this indicator's source, same as the others.
        /// </summary>
        internal class Rci3Setter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal Rci3Setter(ISeries src)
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
        /// Updater that writes a difference value at a fixed lag and then an average of those
        /// differences.
        /// </summary>
        internal class SignalAverageUpdater : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> sgSPair;
            public int kikan;
            public int nSig;
            /// <summary>
            /// vProcSer is the procSeries of the difference pair, so the average below reads the
            /// same series that holds the written differences.
            /// </summary>
            public Series<double> vProcSer;

            internal SignalAverageUpdater(ISeries<double> src, ProcessorBase.SeriesPair<double> sgSPair,
                int kikan, int nSig, Series<double> vProcSer)
            {
                this.src = src;
                this.sgSPair = sgSPair;
                this.kikan = kikan;
                this.nSig = nSig;
                this.vProcSer = vProcSer;
            }

            public override Unit Invoke(bool _arg1)
            {
                // The comparison is strict because index kikan is read. For example, kikan = 10
                // needs at least 11 source values, and with fewer values neither series changes.
                if (src.Count > kikan)
                {
                    // The new value is src[0] minus src[kikan], written as the last value of
                    // vProcSer.
                    vProcSer.setLast(src[0] - src[kikan]);
                    // The signal is written only once vProcSer itself holds nSig values, so it
                    // starts later than the difference line: with nSig = 5, the first signal needs
                    // five stored differences. The cast through object turns Series<double> into
                    // ISeries<double> for average.
                    if (vProcSer.count() >= nSig) sgSPair.procSeries.setLast(average((ISeries<double>)(object)vProcSer, nSig));

                    return null;
                }
                return null;
            }
        }

        internal class MomentumClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> vSPair;
            public ProcessorBase.SeriesPair<double> sgSPair;

            internal MomentumClosure(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair,
                ProcessorBase.SeriesPair<double> sgSPair)
            {
                this.src = src;
                this.vSPair = vSPair;
                this.sgSPair = sgSPair;
            }

            /// <summary>
            /// Reads the lag from Kikan and the averaging length from SKikan when the parameters
            /// are bound.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                var kikan = ProcessorBase.toInt(prms, "Kikan");
                var nSig = ProcessorBase.toInt(prms, "SKikan");
                // The difference series is taken from vSPair once here, so the updater writes
                // straight into the series that vSPair exposes.
                var vProcSer = vSPair.procSeries;
                return new SignalAverageUpdater(src, sgSPair, kikan, nSig, vProcSer);
            }
        }

        /// <summary>
        /// Count getter over this indicator's source.
        /// </summary>
        internal class MomentumGetter : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal MomentumGetter(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// IndexerShiftCount setter over this indicator's source.
        /// </summary>
        internal class MomentumSetter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal MomentumSetter(ISeries src)
            {
                this.src = src;
            }

            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }

        internal class ListHeadRemover : FSharpFunc<FSharpRef<FSharpList<double>>, Unit>
        {
            internal ListHeadRemover()
            {
            }

            public override Unit Invoke(FSharpRef<FSharpList<double>> l)
            {
                // Drops the first element by replacing the ref cell's contents with its Tail. On
                // an empty list, F#'s Tail throws InvalidOperationException, so the list must hold
                // at least one element.
                l.contents = l.contents.Tail;
                return null;
            }
        }

        /// <summary>
        /// Updater that either runs the full com computation or trims its three carried lists,
        /// depending on the bool it receives.
        /// </summary>
        internal class AdxSeriesUpdater : FSharpFunc<bool, Unit>
        {
            public ISeries<ChDatum> src;
            public int dmiKikan;
            public int adx1Kikan;
            public int adxr1Kikan;
            public int adx2Kikan;
            public int adxr2Kikan;
            /// <summary>
            /// The integer read from ADXModifier, passed through to com unchanged.
            /// </summary>
            public int modifier;
            /// <summary>
            /// These three ref cells outlive single calls. com receives the cells themselves rather
            /// than their current lists, and the non-append path shortens them.
            /// </summary>
            public FSharpRef<FSharpList<double>> pdmList;
            public FSharpRef<FSharpList<double>> mdmList;
            public FSharpRef<FSharpList<double>> trList;
            public Series<double> pdiPSer;
            /// <summary>
            /// Output series taken from the binder's pairs; com receives all six on each append.
            /// </summary>
            public Series<double> mdiPSer;
            public Series<double> adxPSer;
            public Series<double> adxrPSer;
            public Series<double> adx2PSer;
            public Series<double> adxr2PSer;

            internal AdxSeriesUpdater(ISeries<ChDatum> src, int dmiKikan, int adx1Kikan, int adxr1Kikan,
                int adx2Kikan, int adxr2Kikan, int modifier,
                FSharpRef<FSharpList<double>> pdmList, FSharpRef<FSharpList<double>> mdmList,
                FSharpRef<FSharpList<double>> trList,
                Series<double> pdiPSer, Series<double> mdiPSer, Series<double> adxPSer,
                Series<double> adxrPSer, Series<double> adx2PSer, Series<double> adxr2PSer)
            {
                this.src = src;
                this.dmiKikan = dmiKikan;
                this.adx1Kikan = adx1Kikan;
                this.adxr1Kikan = adxr1Kikan;
                this.adx2Kikan = adx2Kikan;
                this.adxr2Kikan = adxr2Kikan;
                this.modifier = modifier;
                this.pdmList = pdmList;
                this.mdmList = mdmList;
                this.trList = trList;
                this.pdiPSer = pdiPSer;
                this.mdiPSer = mdiPSer;
                this.adxPSer = adxPSer;
                this.adxrPSer = adxrPSer;
                this.adx2PSer = adx2PSer;
                this.adxr2PSer = adxr2PSer;
            }

            public override Unit Invoke(bool asAppend)
            {
                // With fewer than two source values, the updater does nothing in either mode.
                if (src.Count > 1)
                {
                    // When asAppend is true, com gets the source, the modifier, the three lists,
                    // all six output series and all five periods; the final argument is passed as
                    // null.
                    if (asAppend)
                    {
                        com(src, modifier, pdmList, mdmList, trList,
                            pdiPSer, mdiPSer, adxPSer,
                            adxrPSer, adx2PSer, adxr2PSer,
                            dmiKikan, adx1Kikan, adxr1Kikan,
                            adx2Kikan, adxr2Kikan, null);
                        return null;
                    }
                    // When not appending, one head element is removed from each of the pdm, mdm
                    // and tr lists. Each list is trimmed on its own, so the order of the Cons
                    // chain does not change the result, and any empty list makes ListHeadRemover
                    // throw.
                    ListModule.Iterate<FSharpRef<FSharpList<double>>>(
                        new ListHeadRemover(),
                        FSharpList<FSharpRef<FSharpList<double>>>.Cons(pdmList,
                            FSharpList<FSharpRef<FSharpList<double>>>.Cons(mdmList,
                                FSharpList<FSharpRef<FSharpList<double>>>.Cons(trList,
                                    FSharpList<FSharpRef<FSharpList<double>>>.Empty))));
                    return null;
                }
                return null;
            }
        }

        internal class AdxParamBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> pdiSPair;
            public ProcessorBase.SeriesPair<double> mdiSPair;
            public ProcessorBase.SeriesPair<double> adxSPair;
            public ProcessorBase.SeriesPair<double> adxrSPair;
            public ProcessorBase.SeriesPair<double> adx2SPair;
            public ProcessorBase.SeriesPair<double> adxr2SPair;

            internal AdxParamBinder(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> pdiSPair,
                ProcessorBase.SeriesPair<double> mdiSPair, ProcessorBase.SeriesPair<double> adxSPair,
                ProcessorBase.SeriesPair<double> adxrSPair, ProcessorBase.SeriesPair<double> adx2SPair,
                ProcessorBase.SeriesPair<double> adxr2SPair)
            {
                this.src = src;
                this.pdiSPair = pdiSPair;
                this.mdiSPair = mdiSPair;
                this.adxSPair = adxSPair;
                this.adxrSPair = adxrSPair;
                this.adx2SPair = adx2SPair;
                this.adxr2SPair = adxr2SPair;
            }

            /// <summary>
            /// Binding step that reads six integers by name: DMIKikan, ADX1Kikan, ADXR1Kikan,
            /// ADX2Kikan, ADXR2Kikan and ADXModifier. All six are fixed into the returned updater.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                var dmiKikan = ProcessorBase.toInt(prms, "DMIKikan");
                var adx1Kikan = ProcessorBase.toInt(prms, "ADX1Kikan");
                var adxr1Kikan = ProcessorBase.toInt(prms, "ADXR1Kikan");
                var adx2Kikan = ProcessorBase.toInt(prms, "ADX2Kikan");
                var adxr2Kikan = ProcessorBase.toInt(prms, "ADXR2Kikan");
                var modifier = ProcessorBase.toInt(prms, "ADXModifier");
                // Fresh empty lists are made on every binding, so parameters bound again start
                // with no carried pdm, mdm or tr values, while the output series still come from
                // the shared pairs.
                var pdmList = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
                var mdmList = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
                var trList = new FSharpRef<FSharpList<double>>(FSharpList<double>.Empty);
                var pdiPSer = pdiSPair.procSeries; var mdiPSer = mdiSPair.procSeries;
                var adxPSer = adxSPair.procSeries; var adxrPSer = adxrSPair.procSeries;
                var adx2PSer = adx2SPair.procSeries; var adxr2PSer = adxr2SPair.procSeries;

                return new AdxSeriesUpdater(src, dmiKikan, adx1Kikan, adxr1Kikan, adx2Kikan, adxr2Kikan,
                    modifier, pdmList, mdmList, trList,
                    pdiPSer, mdiPSer, adxPSer, adxrPSer, adx2PSer, adxr2PSer);
            }
        }

        /// <summary>
        /// Count getter over this indicator's source.
        /// </summary>
        internal class DmiModGetter : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal DmiModGetter(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// IndexerShiftCount setter over this indicator's source.
        /// </summary>
        internal class DmiModSetter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal DmiModSetter(ISeries src)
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
        /// Updater for two periods over one double source, writing roc results into two pairs.
        /// </summary>
        internal class RocUpdater : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> sPair;
            public ProcessorBase.SeriesPair<double> sPair2;
            public int cnt;
            public int cnt2;

            internal RocUpdater(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair,
                ProcessorBase.SeriesPair<double> sPair2, int cnt, int cnt2)
            {
                this.src = src;
                this.sPair = sPair;
                this.sPair2 = sPair2;
                this.cnt = cnt;
                this.cnt2 = cnt2;
            }

            public override Unit Invoke(bool _arg1)
            {
                // The two periods use different bounds: the first needs at least cnt values, the
                // second more than cnt2. With 10 values and cnt = cnt2 = 10, only sPair receives a
                // new value.
                if (src.Count >= cnt)
                {
                    sPair.procSeries.setLast(roc(src, cnt));
                }
                if (src.Count > cnt2)
                {
                    sPair2.procSeries.setLast(roc(src, cnt2));
                    return null;
                }
                return null;
            }
        }

        internal class Roc2Closure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> sPair;
            public ProcessorBase.SeriesPair<double> sPair2;

            internal Roc2Closure(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair,
                ProcessorBase.SeriesPair<double> sPair2)
            {
                this.src = src;
                this.sPair = sPair;
                this.sPair2 = sPair2;
            }

            /// <summary>
            /// Kikan1 feeds sPair and Kikan2 feeds sPair2. Both are read once, when the parameters
            /// are bound.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                return new RocUpdater(src, sPair, sPair2, ProcessorBase.toInt(prms, "Kikan1"), ProcessorBase.toInt(prms, "Kikan2"));
            }
        }

        /// <summary>
        /// Count getter over this indicator's source.
        /// </summary>
        internal class Roc2Getter : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal Roc2Getter(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// IndexerShiftCount setter over this indicator's source.
        /// </summary>
        internal class Roc2Setter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal Roc2Setter(ISeries src)
            {
                this.src = src;
            }

            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }

        internal class SquaredValueSelector : FSharpFunc<int, double>
        {
            public ISeries<double> src;

            internal SquaredValueSelector(ISeries<double> src)
            {
                this.src = src;
            }

            /// <summary>
            /// Returns the square of the value at index x, so 3 becomes 9. The standard deviation
            /// updater uses it to build its sum of squares.
            /// </summary>
            public override double Invoke(int x)
            {
                var temp = src[x];
                return (temp * temp);
            }
        }

        /// <summary>
        /// Updater that writes one deviation value over the first cnt source values.
        /// </summary>
        internal class StandardDeviationUpdater : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> sPair;
            public int cnt;

            internal StandardDeviationUpdater(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair, int cnt)
            {
                this.src = src;
                this.sPair = sPair;
                this.cnt = cnt;
            }

            public override Unit Invoke(bool _arg1)
            {
                // At least cnt values are needed because both loops below read indices 0 to cnt -
                // 1; with fewer values, nothing is written.
                if (src.Count >= cnt)
                {
                    // The first pass adds the squares of the first cnt values through the
                    // selector, and avg0 becomes their mean.
                    FSharpFunc<int, double> isq = new SquaredValueSelector(src);
                    var sqSum = 0.0;
                    for (var x = 0; x < cnt; x++)
                        sqSum += isq.Invoke(x);
                    var avg0 = sqSum / cnt;

                    var sum = 0.0;
                    // A second pass sums the plain values so their mean avg can be squared and
                    // subtracted below.
                    for (var x = 0; x < cnt; x++)
                        sum += src[x];
                    var avg = sum / cnt;

                    // Population standard deviation as E[x²] − E[x]². For the values 2 and 4, avg0
                    // = 10 and avg = 3, so the result is √(10 − 9) = 1. With nearly equal values,
                    // a difference pushed slightly below zero by rounding is treated as zero. A cnt
                    // of 0 passes the length check and gives 0/0, which is NaN.
                    sPair.procSeries.setLast(Math.Sqrt(Math.Max(0.0, avg0 - avg * avg)));
                    return null;
                }
                return null;
            }
        }

        internal class StandardDeviationParamBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> sPair;

            internal StandardDeviationParamBinder(ISeries<double> src, ProcessorBase.SeriesPair<double> sPair)
            {
                this.src = src;
                this.sPair = sPair;
            }

            /// <summary>
            /// Reads the length from Kikan and fixes it into a new updater over the same src and
            /// sPair.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                return new StandardDeviationUpdater(src, sPair, ProcessorBase.toInt(prms, "Kikan"));
            }
        }

        /// <summary>
        /// Count getter over this indicator's source.
        /// </summary>
        internal class SeriesCountGetterSix : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal SeriesCountGetterSix(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// IndexerShiftCount setter over this indicator's source.
        /// </summary>
        internal class SeriesShiftSetterSix : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal SeriesShiftSetterSix(ISeries src)
            {
                this.src = src;
            }

            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }

        internal class SigmaTupleFactory : FSharpFunc<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>
        {
            public double flag;

            internal SigmaTupleFactory(double flag)
            {
                this.flag = flag;
            }

            /// <summary>
            /// Each call makes a new SeriesPair from two new empty Series, so no two tuples share
            /// storage. The level i and flag are stored in the tuple beside the pair.
            /// </summary>
            public override Tuple<ProcessorBase.SeriesPair<double>, int, double> Invoke(int i)
            {
                return new Tuple<ProcessorBase.SeriesPair<double>, int, double>(
                    new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()), i, flag);
            }
        }

        internal class AtrChannelLevelExpander : FSharpFunc<double, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>>>
        {
            internal AtrChannelLevelExpander()
            {
            }

            public override FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> Invoke(double flag)
            {
                // Maps the levels 1, 2 and 3 through SigmaTupleFactory, which gives three tuples
                // in that order. For example, flag = -1.0 yields (pairA, 1, -1.0), (pairB, 2,
                // -1.0) and (pairC, 3, -1.0), each pair newly created.
                return ListModule.Map<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(
                    new SigmaTupleFactory(flag), ListModule.OfArray(new[] { 1, 2, 3 }));
            }
        }

        internal partial class SigmaBandSetter2 : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit>
        {
            /// <summary>
            /// sigmas, avg and atr are set once by the constructor, and the instance is then
            /// applied as a function to one (pair, level, flag) tuple at a time.
            /// </summary>
            public double[] sigmas;
            public double avg;
            public double atr;

            internal SigmaBandSetter2(double[] sigmas, double avg, double atr)
            {
                this.sigmas = sigmas;
                this.avg = avg;
                this.atr = atr;
            }
        }
    }
}
