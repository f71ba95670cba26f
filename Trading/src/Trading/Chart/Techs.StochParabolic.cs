/*
 * Builds F# function objects that compute chart indicators over series and write results with
 * setLast into the procSeries of SeriesPair objects. Setup objects take a parameter list, read
 * named values through ProcessorBase.toInt or toDbl, and return a calc function taking a bool;
 * calling that function computes and stores one result. The count providers return a series Count,
 * and the shift setters write an integer into IndexerShiftCount. For averages, SeriesPairFactory
 * creates keyed pairs, and CalcRunnerFactory turns each key into an AverageCalc whose period is
 * the parameter stored under that key. CalcRunner2 then runs those calcs in list order and copies
 * src[0] into its own pair.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.SeriesData;

namespace Trading.Chart
{
    using PrmsTyp = Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, TypeOfValue>>>;

    // Technical indicators
    public static partial class Techs
    {
        internal partial class SeriesReader : FSharpFunc<int, double>
        {
            public override double Invoke(int i)
            {
                // Series is declared elsewhere in this partial class; the cast throws
                // InvalidCastException if it is not an ISeries<double>.
                return ((ISeries<double>)Series)[i];
            }
        }

        // Stochastics function
        internal class StochasticCalc : FSharpFunc<bool, Unit>
        {
            /// <summary>
            /// The fields hold the series and pairs passed at construction, so each calc reads and
            /// writes the same objects every time it is invoked.
            /// </summary>
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> dSPair;
            public ProcessorBase.SeriesPair<double> sdSPair;
            public int KPeriod;
            public int DPeriod;
            public int SmoothPeriod;

            internal StochasticCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> dSPair, ProcessorBase.SeriesPair<double> sdSPair, int kPeriod, int dPeriod, int smoothPeriod)
            {
                this.src = src;
                this.dSPair = dSPair;
                this.sdSPair = sdSPair;
                this.KPeriod = kPeriod;
                this.DPeriod = dPeriod;
                this.SmoothPeriod = smoothPeriod;
            }

            public override Unit Invoke(bool _)
            {
                // Nothing is computed unless KPeriod is positive and there are enough bars. With
                // KPeriod 14 and DPeriod 3, Count must be at least 16. When DPeriod is 1 or less,
                // the check Count >= KPeriod is the stricter one.
                if (KPeriod > 0 && src.Count >= KPeriod && src.Count >= KPeriod + DPeriod - 1)
                {
                    cox(src, dSPair, sdSPair, KPeriod, DPeriod, SmoothPeriod, null);
                }
                // F# represents the unit value as null, so returning null is the normal result.
                return null;
            }
        }

        /// <summary>
        /// Turns a parameter list into a StochasticCalc bound to this source and these pairs. A new
        /// parameter list therefore yields a new calc over the same series.
        /// </summary>
        internal class StochasticDCalcSetup : FSharpFunc<PrmsTyp, FSharpFunc<bool, Unit>>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> dSPair;
            public ProcessorBase.SeriesPair<double> sdSPair;

            internal StochasticDCalcSetup(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> dSPair, ProcessorBase.SeriesPair<double> sdSPair)
            {
                this.src = src;
                this.dSPair = dSPair;
                this.sdSPair = sdSPair;
            }

            public override FSharpFunc<bool, Unit> Invoke(PrmsTyp prms)
            {
                // The keys map by constructor position: "KKikan" becomes KPeriod, "DKikan" becomes
                // DPeriod and "SDKikan" becomes SmoothPeriod. The local names do not match these
                // roles.
                int kk_ = ProcessorBase.toInt(prms, "KKikan");
                int k_ = ProcessorBase.toInt(prms, "DKikan");
                int d_ = ProcessorBase.toInt(prms, "SDKikan");
                return new StochasticCalc(src, dSPair, sdSPair, kk_, k_, d_);  // exec Stochastics
            }
        }

        /// <summary>
        /// Used as a thunk, so callers read the series Count at call time, not at construction.
        /// </summary>
        internal class SeriesCountProvider : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal SeriesCountProvider(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit _)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// The integer received is stored directly as the series' IndexerShiftCount.
        /// </summary>
        internal class ShiftCountSetter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal ShiftCountSetter(ISeries src)
            {
                this.src = src;
            }

            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }

        // Parabolic SAR
        internal class ParabolicSarCalc : FSharpFunc<bool, Unit>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> afSPair;
            public ProcessorBase.SeriesPair<double> epSPair;
            public ProcessorBase.SeriesPair<double> sarSPair;
            public ProcessorBase.SeriesPair<double> sarBuySPair;
            public ProcessorBase.SeriesPair<double> sarSellSPair;
            public ProcessorBase.SeriesPair<double> posSPair;
            public double AfInit;
            public double Step;
            public double MaxVal;

            internal ParabolicSarCalc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> sarBuySPair, ProcessorBase.SeriesPair<double> sarSellSPair, ProcessorBase.SeriesPair<double> posSPair, double afInit, double step, double maxVal)
            {
                this.src = src;
                this.afSPair = afSPair;
                this.epSPair = epSPair;
                this.sarSPair = sarSPair;
                this.sarBuySPair = sarBuySPair;
                this.sarSellSPair = sarSellSPair;
                this.posSPair = posSPair;
                this.AfInit = afInit;
                this.Step = step;
                this.MaxVal = maxVal;
            }

            public override Unit Invoke(bool _)
            {
                // The tuple is read in the order ep, af, sar, pos, and the single-bar branch must
                // build it in that same order.
                Tuple<double, double, double, double> result;
                // A single bar has no earlier state to continue from. The start therefore uses
                // that bar: the low as ep, AfInit as af, the high as sar, and -1 as pos. Because
                // pos is negative, the first bar's sar goes to sarSellSPair.
                if (src.Count == 1)
                {
                    result = Tuple.Create(src[0].low, AfInit, src[0].high, -1d);
                }
                else
                {
                    // With two or more bars, coy produces the four values from the source and the
                    // stored pair series, using the three parameters.
                    result = coy(src, afSPair, epSPair, sarSPair, posSPair, AfInit, Step, MaxVal, null);    // call SAR
                }
                double ep = result.Item1;
                double af = result.Item2;
                double sar = result.Item3;
                double pos = result.Item4;

                // All four state series get their last value on every call, so the next call sees
                // this bar's state.
                posSPair.procSeries.setLast(pos);
                epSPair.procSeries.setLast(ep);
                afSPair.procSeries.setLast(af);
                sarSPair.procSeries.setLast(sar);
                // Only one of the buy or sell series receives sar for a bar. A positive pos writes
                // to the buy series; zero or a negative pos writes to the sell series.
                if (pos > 0d)
                {
                    sarBuySPair.procSeries.setLast(sar);
                }
                else
                {
                    sarSellSPair.procSeries.setLast(sar);
                }
                return null;
            }
        }

        /// <summary>
        /// Reads "AfInit", "Step" and "MaxVal" as doubles and binds them into a new
        /// ParabolicSarCalc sharing this setup's series.
        /// </summary>
        internal class ParabolicCalcSetup : FSharpFunc<PrmsTyp, FSharpFunc<bool, Unit>>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> afSPair;
            public ProcessorBase.SeriesPair<double> epSPair;
            public ProcessorBase.SeriesPair<double> sarSPair;
            public ProcessorBase.SeriesPair<double> sarBuySPair;
            public ProcessorBase.SeriesPair<double> sarSellSPair;
            public ProcessorBase.SeriesPair<double> posSPair;

            internal ParabolicCalcSetup(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> sarBuySPair, ProcessorBase.SeriesPair<double> sarSellSPair, ProcessorBase.SeriesPair<double> posSPair)
            {
                this.src = src;
                this.afSPair = afSPair;
                this.epSPair = epSPair;
                this.sarSPair = sarSPair;
                this.sarBuySPair = sarBuySPair;
                this.sarSellSPair = sarSellSPair;
                this.posSPair = posSPair;
            }

            public override FSharpFunc<bool, Unit> Invoke(PrmsTyp prms)
            {
                double afInit = ProcessorBase.toDbl(prms, "AfInit");
                double step = ProcessorBase.toDbl(prms, "Step");
                double maxVal = ProcessorBase.toDbl(prms, "MaxVal");
                return new ParabolicSarCalc(src, afSPair, epSPair, sarSPair, sarBuySPair, sarSellSPair, posSPair, afInit, step, maxVal);  // exec SAR
            }
        }

        /// <summary>
        /// Returns the source's Count each time it is invoked.
        /// </summary>
        internal class ParabolicCalcFunc : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal ParabolicCalcFunc(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit _)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Writes the received integer into the source's IndexerShiftCount.
        /// </summary>
        internal class IndexShiftSetter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal IndexShiftSetter(ISeries src)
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
        /// Each key gets two new empty Series. The key is kept in the tuple so AverageCalcFactory2
        /// can later look up the period, and PairToValueSeries can later label the output.
        /// </summary>
        internal class SeriesPairFactory : FSharpFunc<string, Tuple<string, ProcessorBase.SeriesPair<double>>>
        {
            public override Tuple<string, ProcessorBase.SeriesPair<double>> Invoke(string key)
            {
                return Tuple.Create(key, new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()));
            }
        }

        internal class AverageCalc : FSharpFunc<Unit, Unit>
        {
            /// <summary>
            /// src is the input series, serPair receives the average, and cnt is the period.
            /// </summary>
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> serPair;
            public int cnt;

            internal AverageCalc(ISeries<double> src, ProcessorBase.SeriesPair<double> serPair, int cnt)
            {
                this.src = src;
                this.serPair = serPair;
                this.cnt = cnt;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                // The average is skipped until the source holds at least cnt values. For example,
                // with cnt 25 and only 10 values, nothing is written.
                if (src.Count >= cnt)
                {
                    // average receives the whole source and the period, and its result becomes the
                    // last element of this pair.
                    serPair.procSeries.setLast(average(src, cnt));
                }
                return null;
            }
        }

        /// <summary>
        /// Holds a parameter list and builds an AverageCalc for each keyed pair it is given.
        /// </summary>
        internal class AverageCalcFactory2 : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>>
        {
            public ISeries<double> src;
            public PrmsTyp Params;

            internal AverageCalcFactory2(ISeries<double> src, PrmsTyp prms)
            {
                this.src = src;
                this.Params = prms;
            }

            public override FSharpFunc<Unit, Unit> Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg)
            {
                string key = tupledArg.Item1;
                ProcessorBase.SeriesPair<double> serPair = tupledArg.Item2;
                // The pair's key doubles as the parameter name, so each pair's period comes from
                // the entry with the same key.
                int cnt = ProcessorBase.toInt(Params, key);
                return new AverageCalc(src, serPair, cnt);
            }
        }

        internal class CalcInvoker2 : FSharpFunc<FSharpFunc<Unit, Unit>, Unit>
        {
            public override Unit Invoke(FSharpFunc<Unit, Unit> calc)
            {
                // Passing null supplies the F# unit argument.
                return calc.Invoke(null);
            }
        }

        /// <summary>
        /// Runs the prepared average calcs, then records the source value.
        /// </summary>
        internal class CalcRunner2 : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> vSPair;
            public FSharpList<FSharpFunc<Unit, Unit>> calcs;

            internal CalcRunner2(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair, FSharpList<FSharpFunc<Unit, Unit>> calcs)
            {
                this.src = src;
                this.vSPair = vSPair;
                this.calcs = calcs;
            }

            public override Unit Invoke(bool _)
            {
                // compute all process
                ListModule.Iterate(new CalcInvoker2(), calcs);
                // After all averages are set, the value at index 0 of src is written to vSPair.
                // src is indexed through ISeries, so what index 0 returns depends on that
                // implementation.
                vSPair.procSeries.setLast(src[0]);
                return null;
            }
        }

        /// <summary>
        /// Each call reads the parameters afresh. The mapping builds new AverageCalc objects over
        /// the same keyed pairs, so every period follows the current parameter list.
        /// </summary>
        internal class CalcRunnerFactory : FSharpFunc<PrmsTyp, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> vSPair;
            public FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs;

            internal CalcRunnerFactory(ISeries<double> src, ProcessorBase.SeriesPair<double> vSPair, FSharpList<Tuple<string, ProcessorBase.SeriesPair<double>>> kSerPairs)
            {
                this.src = src;
                this.vSPair = vSPair;
                this.kSerPairs = kSerPairs;
            }

            public override FSharpFunc<bool, Unit> Invoke(PrmsTyp prms)
            {
                // Map keeps the length and order of kSerPairs, so there is one calc per key.
                FSharpList<FSharpFunc<Unit, Unit>> calcs = ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, FSharpFunc<Unit, Unit>>(new AverageCalcFactory2(src, prms), kSerPairs);
                return new CalcRunner2(src, vSPair, calcs);
            }
        }

        /// <summary>
        /// Gives callers the series length on demand.
        /// </summary>
        internal class SeriesLengthProvider2 : FSharpFunc<Unit, int>
        {
            public ISeries src;

            internal SeriesLengthProvider2(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit _)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Sets the source's IndexerShiftCount to the integer received.
        /// </summary>
        internal class OffsetSetter : FSharpFunc<int, Unit>
        {
            public ISeries src;

            internal OffsetSetter(ISeries src)
            {
                this.src = src;
            }

            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }

        // parse double series Pair to ValueSeries value
        internal class PairToValueSeries : FSharpFunc<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>
        {
            public override ProcessorBase.ValueSeries Invoke(Tuple<string, ProcessorBase.SeriesPair<double>> tupledArg)
            {
                string key = tupledArg.Item1;
                ProcessorBase.SeriesPair<double> dSPair = tupledArg.Item2;
                // The key is passed on with the pair, so each resulting ValueSeries is created
                // under its parameter key.
                return ProcessorBase.toDblVSer(key, dSPair);
            }
        }
    }
}
