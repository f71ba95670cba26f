/*
 * Reads named parameters for several chart indicators and builds the per-bar calculations that
 * write their latest values: a parabolic step, a percentage envelope, a band using sample standard
 * deviation, a band using population deviation, and a channel driven by ChDatum bars. Each of
 * these is an F# function object. A step function takes a name-keyed parameter list and returns an
 * evaluator, and each call of that evaluator writes the newest values into series pairs through
 * setLast. For the three band indicators, a map function turns one multiplier into three tuples of
 * (fresh series pair, level 1..3, multiplier). The evaluator fills each tuple from a three-element
 * sigmas array, and a value function wraps each pair as a labelled ValueSeries. Update functions
 * report the source's element count and reset functions set its IndexerShiftCount, so the captured
 * source series is the state these pieces share.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.SeriesData;

namespace Trading.Chart
{
    /// <summary>
    /// -------------テクニカル指標
    /// </summary>

    public static partial class Techs
    {

        #region -------------PSAR
        internal partial class ParabolicStepFunc : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            /// <summary>
            /// Reads "Step" and "MaxVal" from the name-keyed parameter list and passes them,
            /// together with this object's captured series fields, to a new SarStep. The returned
            /// SarStep is the per-bar function, so the parameters are read once here, when the list
            /// is bound, not on each later call.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                double step = ProcessorBase.toDbl(prms, "Step");
                double maxVal = ProcessorBase.toDbl(prms, "MaxVal");
                // Funcチェインにする
                return new SarStep(src, afSPair, epSPair, sarSPair, posSPair, step, maxVal);
            }
        }

        /// <summary>
        /// Reports the source series' element count through an F# function that takes unit, in the
        /// same shape as the update functions of the other indicators in this file.
        /// </summary>
        internal class ParabolicUpdateFunc : FSharpFunc<Unit, int>
        {
            public ISeries src;
            internal ParabolicUpdateFunc(ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit unit)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Sets the source's IndexerShiftCount to the integer it receives. It returns null because
        /// null is how F# unit is represented in .NET.
        /// </summary>
        internal class ParabolicResetFunc : FSharpFunc<int, Unit>
        {
            public ISeries src;
            internal ParabolicResetFunc(ISeries src)
            {
                this.src = src;
            }
            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }
        #endregion
        #region -------------ENV
        /// <summary>
        /// Builds one band entry: a tuple of a new SeriesPair over two empty Series, the level
        /// index i, and the multiplier captured at construction. Each call allocates new series, so
        /// the entries never share storage.
        /// </summary>
        internal class FlagPairFactory : FSharpFunc<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>
        {
            public double flag;
            internal FlagPairFactory(double flag)
            {
                this.flag = flag;
            }
            public override Tuple<ProcessorBase.SeriesPair<double>, int, double> Invoke(int i)
            {
                return new Tuple<ProcessorBase.SeriesPair<double>, int, double>(new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()), i, flag);
            }
        }

        /// <summary>
        /// Expands a single multiplier into the three band entries that AverageBandEvaluator fills
        /// and EnvelopeValueFunc publishes.
        /// </summary>
        internal class EnvelopeMapFunc : FSharpFunc<double, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>>>
        {
            internal EnvelopeMapFunc()
            {
            }
            public override FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> Invoke(double flag)
            {
                // RangeInt32(1, 1, 3) yields 1, 2 and 3 inclusive, so the list always holds three
                // entries, all with the same flag. The level later selects sigmas[x - 1], so this
                // range must stay matched to the three-element sigmas array built in
                // EnvelopeStepFunc.
                return ListModule.Map<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new FlagPairFactory(flag),
                    SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, 3))));
            }
        }

        /// <summary>
        /// Writes one envelope line, using the average captured from the current evaluation and the
        /// percentages taken from the parameters.
        /// </summary>
        internal class SigmaBandSetter : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit>
        {
            public double[] sigmas;
            public double Average;
            internal SigmaBandSetter(double[] sigmas, double avg)
            {
                this.sigmas = sigmas;
                this.Average = avg;
            }
            public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> tupledArg)
            {
                ProcessorBase.SeriesPair<double> sPair = tupledArg.Item1;
                int x = tupledArg.Item2;
                double v = tupledArg.Item3;

                // The sigma acts as a percentage offset from the average, and the flag sets its
                // sign. Example: Average 100, flag -1, level 2 with sigmas[1] = 2 gives 100 * (1 +
                // -1 * 2 / 100) = 98. A level outside 1..3 would index past the array and throw.
                sPair.procSeries.setLast(Average * (1.00 + v * sigmas[x - 1] / 100));
                return null;
            }
        }

        /// <summary>
        /// Per-bar evaluator for the envelope. It holds the source, the average pair, the three
        /// band entries, the period and the sigmas bound by EnvelopeStepFunc.
        /// </summary>
        internal class AverageBandEvaluator : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> avgSPair;
            public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
            public int Period;
            public double[] sigmas;
            internal AverageBandEvaluator(ISeries<double> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, int period, double[] sigmas)
            {
                this.src = src;
                this.avgSPair = avgSPair;
                this.sPairs = sPairs;
                this.Period = period;
                this.sigmas = sigmas;
            }
            public override Unit Invoke(bool _arg1)
            {
                // Until the source holds at least Period values, neither the average nor any band
                // gets setLast for this call. A Period of zero or less always passes this check.
                if (src.Count >= Period)
                {
                    double avg = average(src, Period);
                    // The average is stored first, and then the same avg value is passed to all
                    // three bands through one SigmaBandSetter, so every band on a bar derives from
                    // a single average.
                    avgSPair.procSeries.setLast(avg);
                    ListModule.Iterate<Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new SigmaBandSetter(sigmas, avg), sPairs);
                }
                return null;
            }
        }

        /// <summary>
        /// Binds the captured source, average pair and band entries to the parameters read in
        /// Invoke, and produces the envelope's per-bar function.
        /// </summary>
        internal class EnvelopeStepFunc : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> avgSPair;
            public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
            internal EnvelopeStepFunc(ISeries<double> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs)
            {
                this.src = src;
                this.avgSPair = avgSPair;
                this.sPairs = sPairs;
            }
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int kikan = ProcessorBase.toInt(prms, "Kikan");
                double sigma1 = ProcessorBase.toDbl(prms, "Sigma1");
                double sigma2 = ProcessorBase.toDbl(prms, "Sigma2");
                double sigma3 = ProcessorBase.toDbl(prms, "Sigma3");
                // The order matters: sigmas[0] is Sigma1 and serves level 1, sigmas[1] serves
                // level 2, and sigmas[2] serves level 3. Kikan becomes the averaging period.
                double[] sigmas = new double[] { sigma1, sigma2, sigma3 };
                // Funcチェインにする
                return new AverageBandEvaluator(src, avgSPair, sPairs, kikan, sigmas);
            }
        }

        /// <summary>
        /// Returns the source's element count, in the same way as the update functions of the other
        /// indicators.
        /// </summary>
        internal class EnvelopeUpdateFunc : FSharpFunc<Unit, int>
        {
            public ISeries src;
            internal EnvelopeUpdateFunc(ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit unit)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Assigns the given integer to the source's IndexerShiftCount and returns null as F# unit.
        /// </summary>
        internal class EnvelopeResetFunc : FSharpFunc<int, Unit>
        {
            public ISeries src;
            internal EnvelopeResetFunc(ISeries src)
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
        /// Turns a band entry into a ValueSeries through toDblVSer. The label comes from
        /// FormatEnvSigmaLabel, given the entry's level and flag.
        /// </summary>
        internal class EnvelopeValueFunc : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>
        {
            internal EnvelopeValueFunc()
            {
            }
            public override ProcessorBase.ValueSeries Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> tupledArg)
            {
                ProcessorBase.SeriesPair<double> sPair = tupledArg.Item1;
                int x = tupledArg.Item2;
                double v = tupledArg.Item3;
                return ProcessorBase.toDblVSer(FormatEnvSigmaLabel(x, v), sPair);
            }
        }
        #endregion
        #region -------------BB
        /// <summary>
        /// Creates a band entry for the Bollinger lines: a new pair of empty series, the level i,
        /// and the captured multiplier.
        /// </summary>
        internal class PairFactory : FSharpFunc<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>
        {
            public double flag;
            internal PairFactory(double flag)
            {
                this.flag = flag;
            }
            public override Tuple<ProcessorBase.SeriesPair<double>, int, double> Invoke(int i)
            {
                return new Tuple<ProcessorBase.SeriesPair<double>, int, double>(new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()), i, flag);
            }
        }

        /// <summary>
        /// Maps one multiplier to the three Bollinger band entries that StdBandEvaluator fills.
        /// </summary>
        internal class BolingerMapFunc : FSharpFunc<double, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>>>
        {
            internal BolingerMapFunc()
            {
            }
            public override FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> Invoke(double flag)
            {
                // Levels 1, 2 and 3 here line up with sigmas[0..2] in StdBandSetter. Changing the
                // range without changing the sigmas array would index out of bounds.
                return ListModule.Map<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new PairFactory(flag),
                    SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, 3))));
            }
        }

        /// <summary>
        /// Returns the square of the source element at position x. StdBandEvaluator feeds it
        /// positions 0 through Period - 1 to build the sum of squares.
        /// </summary>
        internal class SquaredSampler : FSharpFunc<int, double>
        {
            public ISeries<double> src;
            internal SquaredSampler(ISeries<double> src)
            {
                this.src = src;
            }
            public override double Invoke(int x)
            {
                double a = src[x];
                return a * a;
            }
        }

        /// <summary>
        /// Writes one band line at a multiple of the deviation from the average. The deviation is
        /// the sample value computed in StdBandEvaluator.
        /// </summary>
        internal class StdBandSetter : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit>
        {
            public double[] sigmas;
            public double Average;
            public double StdDeviation;
            internal StdBandSetter(double[] sigmas, double avg, double std)
            {
                this.sigmas = sigmas;
                this.Average = avg;
                this.StdDeviation = std;
            }
            public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> tupledArg)
            {
                ProcessorBase.SeriesPair<double> sPair = tupledArg.Item1;
                int x = tupledArg.Item2;
                double v = tupledArg.Item3;

                // Here the sigma counts deviations instead of acting as a percentage. Example:
                // Average 100, StdDeviation 2, flag 1, level 1 with sigmas[0] = 2 gives 100 + 2 *
                // 1 * 2 = 104. The same values with flag -1 give 96.
                sPair.procSeries.setLast(Average + StdDeviation * v * sigmas[x - 1]);
                return null;
            }
        }

        /// <summary>
        /// Per-bar evaluator for the Bollinger band. On each call it computes the average and
        /// sample deviation over the source positions 0 through Period - 1 and writes the average
        /// and all three bands.
        /// </summary>
        internal class StdBandEvaluator : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> avgSPair;
            public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
            public int Period;
            public double[] sigmas;
            internal StdBandEvaluator(ISeries<double> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, int period, double[] sigmas)
            {
                this.src = src;
                this.avgSPair = avgSPair;
                this.sPairs = sPairs;
                this.Period = period;
                this.sigmas = sigmas;
            }
            public override Unit Invoke(bool _arg2)
            {
                // Nothing is written until the source holds at least Period values, so every index
                // read below stays within the count.
                if (src.Count >= Period)
                {
                    double avg = average(src, Period);
                    FSharpFunc<int, double> projection = new SquaredSampler(src);
                    double var = 0.0;
                    // var accumulates the sum of squares Σx² over positions 0 to Period - 1 of the
                    // source, one SquaredSampler call per position.
                    for (int i = 0; i < Period; i++)
                    {
                        var += projection.Invoke(i);
                    }
                    double sum = 0.0;
                    // This second pass sums the same positions to get Σx. The deviation formula
                    // uses this sum, not avg.
                    for (int i = 0; i < Period; i++)
                    {
                        sum += src[i];
                    }
                    // Sample standard deviation via the one-pass formula sqrt((N*Σx² − (Σx)²) /
                    // (N*(N−1))). Example: prices 1,2,3 with Period 3 give var=14, sum=6, so
                    // sqrt((42−36)/6) = 1. A Period of 1 gives a deviation of zero, and a numerator
                    // pushed slightly below zero by rounding for flat prices is treated as zero.
                    double std = Period > 1 ? Math.Sqrt(Math.Max(0.0, Period * var - sum * sum) / (Period * (Period - 1))) : 0.0;
                    // The average goes in before the bands, and every band receives the same avg
                    // and std through one StdBandSetter.
                    avgSPair.procSeries.setLast(avg);
                    ListModule.Iterate<Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new StdBandSetter(sigmas, avg, std), sPairs);
                }
                return null;
            }
        }

        /// <summary>
        /// Binds the Bollinger parameters to the captured series and returns StdBandEvaluator as
        /// the per-bar function.
        /// </summary>
        internal class BolingerStepFunc : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> avgSPair;
            public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
            internal BolingerStepFunc(ISeries<double> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs)
            {
                this.src = src;
                this.avgSPair = avgSPair;
                this.sPairs = sPairs;
            }
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int kikan = ProcessorBase.toInt(prms, "Kikan");
                double sigma1 = ProcessorBase.toDbl(prms, "Sigma1");
                double sigma2 = ProcessorBase.toDbl(prms, "Sigma2");
                double sigma3 = ProcessorBase.toDbl(prms, "Sigma3");
                // Sigma1, Sigma2 and Sigma3 fill indexes 0, 1 and 2, matching band levels 1, 2 and
                // 3. Kikan is the window length for both the average and the deviation.
                double[] sigmas = new double[] { sigma1, sigma2, sigma3 };
                // Funcチェインにする
                return new StdBandEvaluator(src, avgSPair, sPairs, kikan, sigmas);
            }
        }

        /// <summary>
        /// Returns the current element count of the source series.
        /// </summary>
        internal class BolingerUpdateFunc : FSharpFunc<Unit, int>
        {
            public ISeries src;
            internal BolingerUpdateFunc(ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit unit)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Writes the given integer into the source's IndexerShiftCount. The null return stands for
        /// F# unit.
        /// </summary>
        internal class BolingerResetFunc : FSharpFunc<int, Unit>
        {
            public ISeries src;
            internal BolingerResetFunc(ISeries src)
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
        /// Wraps a Bollinger band entry as a ValueSeries labelled by FormatBolSigmaLabel from its
        /// level and flag.
        /// </summary>
        internal class BolingerValueFunc : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>
        {
            internal BolingerValueFunc()
            {
            }
            public override ProcessorBase.ValueSeries Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> tupledArg)
            {
                ProcessorBase.SeriesPair<double> sPair = tupledArg.Item1;
                int x = tupledArg.Item2;
                double v = tupledArg.Item3;
                return ProcessorBase.toDblVSer(FormatBolSigmaLabel(x, v), sPair);
            }
        }
        #endregion
        #region -------------KsBB
        /// <summary>
        /// Creates a band entry for the population-deviation bands: fresh empty series, the level
        /// i, and the captured multiplier.
        /// </summary>
        internal class ChartPairFactory : FSharpFunc<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>
        {
            public double flag;
            internal ChartPairFactory(double flag)
            {
                this.flag = flag;
            }
            public override Tuple<ProcessorBase.SeriesPair<double>, int, double> Invoke(int i)
            {
                return new Tuple<ProcessorBase.SeriesPair<double>, int, double>(new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>()), i, flag);
            }
        }

        /// <summary>
        /// Turns one multiplier into the three entries that BandState fills and KsBolingerValueFunc
        /// publishes.
        /// </summary>
        internal class ChartPairListFactory : FSharpFunc<double, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>>>
        {
            internal ChartPairListFactory()
            {
            }
            public override FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> Invoke(double flag)
            {
                // Levels 1 to 3 select sigmas[0] to sigmas[2] in BandLevelSetter, so the range and
                // the array length must agree.
                return ListModule.Map<int, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new ChartPairFactory(flag),
                    SeqModule.ToList<int>(Operators.CreateSequence<int>(Operators.OperatorIntrinsics.RangeInt32(1, 1, 3))));
            }
        }

        /// <summary>
        /// Squares the source value at position x. BandState sums these over the window to get Σx².
        /// </summary>
        internal class SquaredChartSampler : FSharpFunc<int, double>
        {
            public ISeries<double> src;
            internal SquaredChartSampler(ISeries<double> src)
            {
                this.src = src;
            }
            public override double Invoke(int x)
            {
                double a = src[x];
                return a * a;
            }
        }

        /// <summary>
        /// Uses the same band formula as StdBandSetter, but it receives the population deviation
        /// from BandState.
        /// </summary>
        internal class BandLevelSetter : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, Unit>
        {
            public double[] sigmas;
            public double Average;
            public double StdDeviation;
            internal BandLevelSetter(double[] sigmas, double avg, double std)
            {
                this.sigmas = sigmas;
                this.Average = avg;
                this.StdDeviation = std;
            }
            public override Unit Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> tupledArg)
            {
                ProcessorBase.SeriesPair<double> sPair = tupledArg.Item1;
                int x = tupledArg.Item2;
                double v = tupledArg.Item3;

                // Example: Average 50, StdDeviation 1.5, flag -1, level 3 with sigmas[2] = 2 gives
                // 50 + 1.5 * -1 * 2 = 47.
                sPair.procSeries.setLast(Average + StdDeviation * v * sigmas[x - 1]);
                return null;
            }
        }

        internal partial class BandState : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> avgSPair;
            public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
            public int Period;
            public double[] sigmas;
            internal BandState(ISeries<double> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs, int period, double[] sigmas)
            {
                this.src = src;
                this.avgSPair = avgSPair;
                this.sPairs = sPairs;
                this.Period = period;
                this.sigmas = sigmas;
            }
            /// <summary>
            /// Like the Bollinger bands, but the deviation is the population one,
            /// sqrt(Σx²/N - avg²), over the newest Period values.
            /// </summary>
            public override Unit Invoke(bool _arg2)
            {
                // No value is written before the source holds Period elements, which keeps indexes
                // 0 through Period - 1 valid.
                if (src.Count >= Period)
                {
                    double avg = average(src, Period);
                    FSharpFunc<int, double> projection = new SquaredChartSampler(src);
                    double sq = 0.0;
                    // Accumulates Σx² over the window through SquaredChartSampler, one call per
                    // position.
                    for (int i = 0; i < Period; i++)
                    {
                        sq += projection.Invoke(i);
                    }
                    // With values 1, 2 and 3 and an avg of 2, sq is 14, so std is sqrt(14/3 - 4) ≈
                    // 0.816, below the sample value of 1 for the same data. Max keeps a slightly
                    // negative rounding result on flat prices from producing NaN.
                    double std = Math.Sqrt(Math.Max(0.0, sq / Period - avg * avg));
                    avgSPair.procSeries.setLast(avg);
                    ListModule.Iterate<Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new BandLevelSetter(sigmas, avg, std), sPairs);
                }
                return null;
            }
        }

        /// <summary>
        /// Binds the period and three sigmas from the parameter list and returns BandState as the
        /// per-bar function.
        /// </summary>
        internal class BandParamBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> avgSPair;
            public FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs;
            internal BandParamBinder(ISeries<double> src, ProcessorBase.SeriesPair<double> avgSPair, FSharpList<Tuple<ProcessorBase.SeriesPair<double>, int, double>> sPairs)
            {
                this.src = src;
                this.avgSPair = avgSPair;
                this.sPairs = sPairs;
            }
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int kikan = ProcessorBase.toInt(prms, "Kikan");
                double sigma1 = ProcessorBase.toDbl(prms, "Sigma1");
                double sigma2 = ProcessorBase.toDbl(prms, "Sigma2");
                double sigma3 = ProcessorBase.toDbl(prms, "Sigma3");
                // The array order ties Sigma1 to level 1, Sigma2 to level 2 and Sigma3 to level 3.
                double[] sigmas = new double[] { sigma1, sigma2, sigma3 };
                // Funcチェインにする
                return new BandState(src, avgSPair, sPairs, kikan, sigmas);
            }
        }

        /// <summary>
        /// Returns the source's element count.
        /// </summary>
        internal class KsBolingerUpdateFunc : FSharpFunc<Unit, int>
        {
            public ISeries src;
            internal KsBolingerUpdateFunc(ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit unit)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Sets the source's IndexerShiftCount to the given integer and returns null as F# unit.
        /// </summary>
        internal class KsBolingerResetFunc : FSharpFunc<int, Unit>
        {
            public ISeries src;
            internal KsBolingerResetFunc(ISeries src)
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
        /// Publishes a band entry as a ValueSeries whose label FormatKsBolSigmaLabel builds from
        /// the level and flag.
        /// </summary>
        internal class KsBolingerValueFunc : FSharpFunc<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>
        {
            internal KsBolingerValueFunc()
            {
            }
            public override ProcessorBase.ValueSeries Invoke(Tuple<ProcessorBase.SeriesPair<double>, int, double> tupledArg)
            {
                ProcessorBase.SeriesPair<double> sPair = tupledArg.Item1;
                int x = tupledArg.Item2;
                double v = tupledArg.Item3;
                return ProcessorBase.toDblVSer(FormatKsBolSigmaLabel(x, v), sPair);
            }
        }
        #endregion
        #region -------------ICH
        internal partial class ChDatumToDoubleA : FSharpFunc<ChDatum, double>
        {
            internal ChDatumToDoubleA()
            {
            }
            /// <summary>
            /// Projects a ChDatum to its high field.
            /// </summary>
            public override double Invoke(ChDatum v)
            {
                return v.high;
            }
        }

        internal partial class ChDatumToDoubleB : FSharpFunc<ChDatum, double>
        {
            internal ChDatumToDoubleB()
            {
            }
            /// <summary>
            /// Projects a ChDatum to its low field.
            /// </summary>
            public override double Invoke(ChDatum v)
            {
                return v.low;
            }
        }

        /// <summary>
        /// Per-bar evaluator for the channel indicator. It writes the latest close and several
        /// cnv-derived series, using three lag settings over a ChDatum source.
        /// </summary>
        internal class ChannelSeriesUpdater : FSharpFunc<bool, Unit>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> HighPair;
            public ProcessorBase.SeriesPair<double> LowPair;
            public ProcessorBase.SeriesPair<double> MidPair;
            public ProcessorBase.SeriesPair<double> RangePair;
            public ProcessorBase.SeriesPair<double> ShiftPair;
            public int Lag0;
            public int Lag1;
            public int Lag2;
            internal ChannelSeriesUpdater(ISeries<ChDatum> src,
                                          ProcessorBase.SeriesPair<double> highPair,
                                          ProcessorBase.SeriesPair<double> lowPair,
                                          ProcessorBase.SeriesPair<double> midPair,
                                          ProcessorBase.SeriesPair<double> rangePair,
                                          ProcessorBase.SeriesPair<double> shiftPair,
                                          int lag0,
                                          int lag1,
                                          int lag2)
            {
                this.src = src;
                this.HighPair = highPair;
                this.LowPair = lowPair;
                this.MidPair = midPair;
                this.RangePair = rangePair;
                this.ShiftPair = shiftPair;
                this.Lag0 = lag0;
                this.Lag1 = lag1;
                this.Lag2 = lag2;
            }
            public override Unit Invoke(bool _arg1)
            {
                // The close of src[0] is copied unchanged into MidPair on every call, before any
                // count check.
                MidPair.procSeries.setLast(src[0].close);
                // High and low are written first because the RangePair step below reads item(0) of
                // both. Moving these calls after that step would make it read the previous bar's
                // values.
                cnv(src, Lag0, HighPair.procSeries);
                cnv(src, Lag1, LowPair.procSeries);
                // 大きい方の期間
                int largePeriod;
                // When the two lags are equal the else branch is taken, and Lag0, equal to Lag1,
                // becomes the period.
                if (Lag0 < Lag1)
                {
                    largePeriod = Lag1;
                }
                else
                {
                    largePeriod = Lag0;
                }
                // RangePair waits until the source holds at least the larger lag. For example,
                // with Lag0 9 and Lag1 26 it starts at 26 elements.
                if (src.Count >= largePeriod)
                {
                    // This is the midpoint of the newest high and low values. For example, 110 and
                    // 90 give 100.
                    RangePair.procSeries.setLast((HighPair.procSeries.item(0) + LowPair.procSeries.item(0)) / 2);
                }
                // This step runs on every call, independent of the guard above, with the doubled
                // lag. For example, a Lag2 of 26 passes 52 to cnv.
                cnv(src, 2 * Lag2, ShiftPair.procSeries);
                return null;
            }
        }

        internal partial class ChannelSeriesState : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            /// <summary>
            /// Holds a ChDatum source and five series pairs. Its function type takes a parameter
            /// list and returns a per-bar function, the same shape as EnvelopeStepFunc and the
            /// other binders.
            /// </summary>
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> HighPair;
            public ProcessorBase.SeriesPair<double> KijunPair;
            public ProcessorBase.SeriesPair<double> MidPair;
            public ProcessorBase.SeriesPair<double> RangePair;
            public ProcessorBase.SeriesPair<double> ChikouPair;
        }
        #endregion

    }

}
