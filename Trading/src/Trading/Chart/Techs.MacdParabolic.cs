/*
 * Builds per-bar indicator updaters for MACD, three-period EMA sets and parabolic SAR. Each
 * parameter closure reads its periods or factors by name from the parameter list and returns a
 * step function taking a bool. Each call to that step recomputes the newest value and writes it
 * with setLast into the output series pairs. Where state is kept between calls, the bool marks a
 * newly appended bar, which commits the current state; false recomputes the same bar from the
 * committed state. The small count readers return the source's Count, and the set-index functions
 * store a shift into the source's IndexerShiftCount.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using System;
using System.Collections;
using System.Diagnostics;

using ChDatum = Trading.SeriesData.ChDatum;

namespace Trading.Chart
{
    public static partial class Techs
    {
        #region "MACD+MACDSIG+OSC"
        internal partial class MacdPipelineState : FSharpFunc<bool, Unit>
        {
            /// <summary>
            /// Updates the MACD chain for the newest bar in a fixed order: the short and long EMAs,
            /// then MACD from both, then the signal from MACD, then the oscillator from MACD and
            /// signal. Each stage reads the stage before it, so the order cannot change.
            /// </summary>
            public override Unit Invoke(bool _arg1)
            {
                // Each EMA is written only once the source holds at least that many points. Before
                // then its series stays empty and the later stages are skipped.
                if (src.Count >= PipelineShortPeriod)
                    shortSPair.procSeries.setLast(Techs.ema(src, shortSPair.procSeries, PipelineShortPeriod));
                if (src.Count >= PipelineLongPeriod)
                    longSPair.procSeries.setLast(Techs.ema(src, longSPair.procSeries, PipelineLongPeriod));
                // MACD waits for both EMAs, so in practice it waits for the longer period. With
                // periods 12 and 26, the first MACD value is written at the 26th source point.
                // item(0) is the newest entry of each series.
                if (shortSPair.procSeries.count() >= 1 && longSPair.procSeries.count() >= 1)
                    macdSPair.procSeries.setLast(shortSPair.procSeries.item(0) - longSPair.procSeries.item(0));
                // The signal is an EMA over the MACD series itself, so it needs
                // PipelineSignalPeriod MACD values. With 26 and 9, the first signal appears at the
                // 34th source point (26 + 9 - 1).
                if (macdSPair.procSeries.count() >= PipelineSignalPeriod)
                    sgSPair.procSeries.setLast(Techs.ema((ISeries<double>)(object)macdSPair.procSeries, sgSPair.procSeries, PipelineSignalPeriod));
                // The oscillator is the gap between MACD and signal, so it starts on the same bar
                // as the signal.
                if (sgSPair.procSeries.count() > 0)
                    oscSPair.procSeries.setLast(macdSPair.procSeries.item(0) - sgSPair.procSeries.item(0));
                // Unit results are returned as null.
                return null;
            }
        }

        /// <summary>
        /// Binds the MACD series pairs to one source. Each call with a parameter list builds a new
        /// MacdPipelineState carrying the three periods read from it.
        /// </summary>
        internal class MacdCalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double> shortSPair;
            public ProcessorBase.SeriesPair<double> longSPair;
            public ProcessorBase.SeriesPair<double> macdSPair;
            public ProcessorBase.SeriesPair<double> sgSPair;
            public ProcessorBase.SeriesPair<double> oscSPair;

            internal MacdCalcClosure(ISeries<double> src, ProcessorBase.SeriesPair<double> shortSPair, ProcessorBase.SeriesPair<double> longSPair, ProcessorBase.SeriesPair<double> macdSPair, ProcessorBase.SeriesPair<double> sgSPair, ProcessorBase.SeriesPair<double> oscSPair)
            {
                this.src = src;
                this.shortSPair = shortSPair;
                this.longSPair = longSPair;
                this.macdSPair = macdSPair;
                this.sgSPair = sgSPair;
                this.oscSPair = oscSPair;
            }

            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                // Periods are read by parameter name. The names must match the keys the caller
                // puts in the list.
                int shortCnt = ProcessorBase.toInt(prms, "MacdShort");
                int longCnt = ProcessorBase.toInt(prms, "MacdLong");
                int signalCnt = ProcessorBase.toInt(prms, "SignalKikan");
                return new MacdPipelineState(src, shortSPair, longSPair, macdSPair, sgSPair, oscSPair, shortCnt, longCnt, signalCnt);
            }
        }

        /// <summary>
        /// Reports the current point count of the source it wraps.
        /// </summary>
        internal class CountReaderOne : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal CountReaderOne(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Stores the given integer in the source's IndexerShiftCount and nothing else.
        /// </summary>
        internal class MacdSetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal MacdSetIndexFunc(ISeries src)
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

        #region 3本EMA
        /// <summary>
        /// Produces the next value of one of the three averages. i is the position in the period
        /// array and cnt its period, so i also picks the matching alpha, previous value and output
        /// series.
        /// </summary>
        internal class EmaOrAvgMapper : OptimizedClosures.FSharpFunc<int, int, double>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double>[] sPairs;
            public double[] alphas;
            public double[] lastV;
            public double[] curV;

            internal EmaOrAvgMapper(ISeries<double> src, ProcessorBase.SeriesPair<double>[] sPairs, double[] alphas, double[] lastV, double[] curV)
            {
                this.src = src;
                this.sPairs = sPairs;
                this.alphas = alphas;
                this.lastV = lastV;
                this.curV = curV;
            }

            public override double Invoke(int i, int cnt)
            {
                // Until the source has cnt points, the old current value is passed through
                // unchanged and nothing is written to the output series.
                if (src.Count >= cnt)
                {
                    // emaOrAvg is fed the committed value from before this bar, not the current
                    // one. Recomputing the same bar therefore gives the same result each time.
                    double next = Techs.emaOrAvg(src, cnt, lastV[i], alphas[i]);
                    sPairs[i].procSeries.setLast(next);
                    return next;
                }
                return curV[i];
            }
        }

        /// <summary>
        /// Holds the committed (lastVal) and current (curVal) arrays of the three averages in
        /// shared refs. This lets repeated calls for one bar start from the same base.
        /// </summary>
        internal class EmaMapStep : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double>[] sPairs;
            public int[] cnts;
            public double[] alphas;
            public FSharpRef<double[]> lastVal;
            public FSharpRef<double[]> curVal;

            internal EmaMapStep(ISeries<double> src, ProcessorBase.SeriesPair<double>[] sPairs, int[] cnts, double[] alphas, FSharpRef<double[]> lastVal, FSharpRef<double[]> curVal)
            {
                this.src = src;
                this.sPairs = sPairs;
                this.cnts = cnts;
                this.alphas = alphas;
                this.lastVal = lastVal;
                this.curVal = curVal;
            }

            public override Unit Invoke(bool asAppend)
            {
                // A newly appended bar makes the previous bar's values the new base. Without this,
                // every value would be built from a stale base or from its own earlier result.
                if (asAppend)
                    lastVal.contents = curVal.contents;

                // Both arrays are captured before curVal is replaced, so the mapper sees the
                // values as they were when this call began.
                double[] lastValues = lastVal.contents;
                double[] curValues = curVal.contents;
                // MapIndexed builds a new array. The array shared with lastVal after a commit is
                // therefore never changed in place.
                curVal.contents = ArrayModule.MapIndexed<int, double>(new EmaOrAvgMapper(src, sPairs, alphas, lastValues, curValues), cnts);
                return null;
            }
        }

        /// <summary>
        /// Reads the three periods, turns each into a smoothing factor, and creates zeroed state
        /// refs for the EmaMapStep it returns.
        /// </summary>
        internal class EmaLegacyCalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double>[] sPairs;

            internal EmaLegacyCalcClosure(ISeries<double> src, ProcessorBase.SeriesPair<double>[] sPairs)
            {
                this.src = src;
                this.sPairs = sPairs;
            }

            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                // The order of these names sets the index of each period. The sPairs array must
                // list its series in the same Short, Middle, Long order.
                string[] str = new string[] { "Short", "Middle", "Long" };
                int[] cnts = new int[str.Length];
                for (int i = 0; i < str.Length; i++)
                    cnts[i] = ProcessorBase.toInt(prms, str[i]);

                double[] alphas = new double[cnts.Length];
                // The smoothing factor is 2 / (n + 1). For example, a period of 9 gives 0.2 and a
                // period of 19 gives 0.1.
                for (int i = 0; i < cnts.Length; i++)
                    alphas[i] = 2D / (cnts[i] + 1D);

                // The state arrays hold exactly three slots, one per name above.
                FSharpRef<double[]> lastVal = new FSharpRef<double[]>(ArrayModule.Create<double>(3, 0D));
                FSharpRef<double[]> curVal = new FSharpRef<double[]>(ArrayModule.Create<double>(3, 0D));
                return new EmaMapStep(src, sPairs, cnts, alphas, lastVal, curVal);
            }
        }

        /// <summary>
        /// Reports the current point count of the source it wraps.
        /// </summary>
        internal class CountReaderTwo : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal CountReaderTwo(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Stores the given integer in the source's IndexerShiftCount and nothing else.
        /// </summary>
        internal class EmaLegacySetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal EmaLegacySetIndexFunc(ISeries src)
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

        #region "EMA3"
        /// <summary>
        /// Holds each output series pair with its period and hands every pair to cnm on each call.
        /// It keeps no state between calls of its own.
        /// </summary>
        internal class CrossPairStep : FSharpFunc<bool, Unit>
        {
            public ISeries<double> src;
            public Tuple<ProcessorBase.SeriesPair<double>, int>[] sPair_cnts;

            internal CrossPairStep(ISeries<double> src, Tuple<ProcessorBase.SeriesPair<double>, int>[] sPair_cnts)
            {
                this.src = src;
                this.sPair_cnts = sPair_cnts;
            }

            /// <summary>
            /// The bool argument is ignored, so an appended bar and a recomputed bar are handled
            /// the same way.
            /// </summary>
            public override Unit Invoke(bool _arg2)
            {
                // Pairs are processed in array order, Short, Middle, then Long.
                foreach (Tuple<ProcessorBase.SeriesPair<double>, int> sPair_cnt in sPair_cnts)
                    Techs.cnm(src, sPair_cnt.Item1, sPair_cnt.Item2);
                return null;
            }
        }

        /// <summary>
        /// Reads the Short, Middle and Long periods and pairs them, by position, with the series
        /// pairs it was built with.
        /// </summary>
        internal class CrossPairBinder : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<double> src;
            public ProcessorBase.SeriesPair<double>[] sPairs;

            internal CrossPairBinder(ISeries<double> src, ProcessorBase.SeriesPair<double>[] sPairs)
            {
                this.src = src;
                this.sPairs = sPairs;
            }

            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                string[] str = new string[] { "Short", "Middle", "Long" };
                int[] cnts = new int[str.Length];
                for (int i = 0; i < str.Length; i++)
                    cnts[i] = ProcessorBase.toInt(prms, str[i]);

                // Array zip raises an ArgumentException when the lengths differ, so sPairs must
                // hold exactly three entries.
                Tuple<ProcessorBase.SeriesPair<double>, int>[] sPair_cnts = ArrayModule.Zip<ProcessorBase.SeriesPair<double>, int>(sPairs, cnts);
                return new CrossPairStep(src, sPair_cnts);
            }
        }

        /// <summary>
        /// Reports the current point count of the source it wraps.
        /// </summary>
        internal class CountReaderThree : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal CountReaderThree(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Stores the given integer in the source's IndexerShiftCount and nothing else.
        /// </summary>
        internal class EmaSetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal EmaSetIndexFunc(ISeries src)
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

        #region "パラボリック"
        /// <summary>
        /// Immutable record of the parabolic state after one bar. It holds the extreme point, a
        /// signed trend counter, the acceleration factor, the SAR for this bar and the SAR
        /// projected for the next bar. Any change builds a new instance.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ParabolicVal : IEquatable<ParabolicVal>, IStructuralEquatable, IComparable<ParabolicVal>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Count is positive in an up run and zero or negative otherwise. Its size is the run
            /// length in bars, as ParabolicStep counts it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double extremePointValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int countValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double afValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double sarValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double nextSarValue;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public double ExtremePoint
            {
                get { return this.extremePointValue; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int Count
            {
                get { return this.countValue; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public double AccelerationFactor
            {
                get { return this.afValue; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double Sar
            {
                get { return this.sarValue; }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public double NextSar
            {
                get { return this.nextSarValue; }
            }

            /// <summary>
            /// Arguments are positional: extreme point, count, factor, SAR, next SAR.
            /// </summary>
            public ParabolicVal(double ep, int count, double af, double sar, double nextSar) { this.extremePointValue = ep; this.countValue = count; this.afValue = af; this.sarValue = sar; this.nextSarValue = nextSar; }

            /// <summary>
            /// Orders by extreme point first, then by count; only on a tie in both are the later
            /// fields passed to cnn. A non-null value sorts after null.
            /// </summary>
            public int CompareTo(ParabolicVal obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int result;
                        IComparer comparer = LanguagePrimitives.GenericComparer;

                        {
                            double l = this.extremePointValue;
                            double r = obj.extremePointValue;
                            // When none of <, > and == holds, one operand is NaN, and the generic
                            // comparer decides.
                            result = l < r ? -1 : l > r ? 1 : l == r ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, l, r);
                        }

                        if (result < 0)
                        {
                            return result;
                        }

                        if (result > 0)
                        {
                            return result;
                        }

                        {
                            int l = this.countValue;
                            int r = obj.countValue;
                            result = l < r ? -1 : l > r ? 1 : 0;
                        }

                        if (result < 0)
                        {
                            return result;
                        }

                        if (result > 0)
                        {
                            return result;
                        }

                        return Techs.cnn(this, obj, null);
                    }

                    return 1;
                }

                if (obj != null)
                    return -1;

                return 0;
            }

            /// <summary>
            /// The cast throws InvalidCastException for any object that is not a ParabolicVal. A
            /// null object passes through and sorts before this one.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((ParabolicVal)obj);
            }

            /// <summary>
            /// Follows the same steps as the typed CompareTo, but uses the supplied comparer for
            /// the NaN case and for the tie-break in cno.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                ParabolicVal obj1 = (ParabolicVal)obj;
                if (this != null)
                {
                    if ((ParabolicVal)obj != null)
                    {
                        int result;

                        {
                            double l = this.extremePointValue;
                            double r = obj1.extremePointValue;
                            result = l < r ? -1 : l > r ? 1 : l == r ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, l, r);
                        }

                        if (result < 0)
                        {
                            return result;
                        }

                        if (result > 0)
                        {
                            return result;
                        }

                        {
                            int l = this.countValue;
                            int r = obj1.countValue;
                            result = l < r ? -1 : l > r ? 1 : 0;
                        }

                        if (result < 0)
                        {
                            return result;
                        }

                        if (result > 0)
                        {
                            return result;
                        }

                        return Techs.cno(comp, this, obj1, null);
                    }

                    return 1;
                }

                if ((ParabolicVal)obj != null)
                    return -1;

                return 0;
            }

            /// <summary>
            /// Folds each field into a running hash in reverse field order. Each step adds the
            /// field hash and shifted copies of the hash so far, so equal records give equal
            /// hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.nextSarValue) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.sarValue) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.afValue) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.countValue + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.extremePointValue) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }

                return 0;
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares all five fields with ==, so a record whose fields include NaN is not equal
            /// to itself under this overload. Any object that is not a ParabolicVal gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    ParabolicVal other = obj as ParabolicVal;

                    if (other != null)
                    {
                        return this.extremePointValue == other.extremePointValue
                            && this.countValue == other.countValue
                            && this.afValue == other.afValue
                            && this.sarValue == other.sarValue
                            && this.nextSarValue == other.nextSarValue;
                    }

                    return false;
                }

                return !(obj != null);
            }

            /// <summary>
            /// Every field is zero. Each read returns a new instance.
            /// </summary>
            public static ParabolicVal Empty
            {
                get
                {
                    return new ParabolicVal(0D, 0, 0D, 0D, 0D);
                }
            }

            /// <summary>
            /// Projects the next SAR a fraction af of the way from the SAR toward the extreme
            /// point. For example, SAR 100, EP 110 and af 0.02 give 100 - (100 - 110) * 0.02 =
            /// 100.2, and all other fields are kept.
            /// </summary>
            public ParabolicVal SetNext()
            {
                return new ParabolicVal(extremePointValue, countValue, afValue, sarValue, sarValue - (sarValue - extremePointValue) * afValue);
            }

            /// <summary>
            /// A null argument gives false; otherwise the field comparison is delegated to cnp.
            /// </summary>
            public bool Equals(ParabolicVal obj)
            {
                if (this != null)
                {
                    if (obj != null)
                        return Techs.cnp(this, obj, null);

                    return false;
                }

                return !(obj != null);
            }

            /// <summary>
            /// Arguments that are null or of another type give false before the typed overload is
            /// reached.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                ParabolicVal parabolicVal = obj as ParabolicVal;
                if (parabolicVal != null)
                {
                    return this.Equals(parabolicVal);
                }
                return false;
            }
        }

        /// <summary>
        /// Computes one parabolic SAR value per call and writes it to sPair. The committed state of
        /// the previous bar is kept in lastVal and the working state in curVal, and both refs are
        /// shared across calls.
        /// </summary>
        internal class ParabolicStep : FSharpFunc<bool, Unit>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> sPair;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double afStep;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double afMax;
            public FSharpRef<ParabolicVal> lastVal;
            public FSharpRef<ParabolicVal> curVal;

            internal ParabolicStep(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair, double afStep, double afMax, FSharpRef<ParabolicVal> lastVal, FSharpRef<ParabolicVal> curVal)
            {
                this.src = src;
                this.sPair = sPair;
                this.afStep = afStep;
                this.afMax = afMax;
                this.lastVal = lastVal;
                this.curVal = curVal;
            }

            public override Unit Invoke(bool asAppend)
            {
                ParabolicVal val;
                // The first bar seeds a down trend. The SAR starts at that bar's high, the extreme
                // point at its low, the count at -1 and the factor at afStep. Both refs are set so
                // the next bar starts from this state.
                if (src.Count == 1)
                {
                    double firstSar = src[0].high;
                    sPair.procSeries.setLast(firstSar);
                    val = new ParabolicVal(src[0].low, -1, afStep, firstSar, 0D).SetNext();
                    curVal.contents = val;
                    lastVal.contents = val;
                    return null;
                }

                // A new bar commits the working state. An update to the same bar restores the
                // committed state, so repeated updates never compound.
                if (asAppend)
                    lastVal.contents = curVal.contents;
                else
                    curVal.contents = lastVal.contents;

                val = curVal.contents;

                int count;
                // In an up run, the trend flips to -1 once the projected SAR is above this bar's
                // low; otherwise the run grows by one. For example, with count 3, next SAR 101 and
                // low 100, count becomes -1.
                if (val.countValue > 0)
                {
                    count = val.nextSarValue > src[0].low ? -1 : val.countValue + 1;
                }
                else
                {
                    // With count zero or below, the trend flips to 1 once the projected SAR is
                    // under this bar's high; otherwise count drops by one.
                    count = val.nextSarValue < src[0].high ? 1 : val.countValue - 1;
                }

                Tuple<double, double, double> next;
                // An absolute count of 1 marks a reversal on this bar. The SAR jumps to the old
                // extreme point, the extreme point resets to this bar's high or low, and the
                // factor resets to afStep.
                if (Math.Abs(count) == 1)
                {
                    double ep = count > 0 ? src[0].high : src[0].low;
                    next = new Tuple<double, double, double>(ep, afStep, val.extremePointValue);
                }
                else
                {
                    double ep;
                    // The direction of a continued run is decided by whether the previous bar's
                    // low is above the current SAR. Above means rising, so the extreme point can
                    // only go up; otherwise it can only go down.
                    if (src[1].low > val.sarValue)
                    {
                        ep = Math.Max(src[0].high, val.extremePointValue);
                    }
                    else
                    {
                        ep = Math.Min(src[0].low, val.extremePointValue);
                    }

                    double af;
                    // The factor grows only when the extreme point moved, and it is capped at
                    // afMax. For example, with afStep 0.02, afMax 0.2 and a factor of 0.19, a new
                    // extreme gives 0.2, and the next new extreme keeps it at 0.2.
                    if (val.extremePointValue == ep)
                    {
                        af = val.afValue;
                    }
                    else
                    {
                        af = Math.Min(afMax, val.afValue + afStep);
                    }

                    // Without a reversal, the SAR for this bar is the one projected on the
                    // previous bar.
                    next = new Tuple<double, double, double>(ep, af, val.nextSarValue);
                }

                double sar = next.Item3;
                double nextEp = next.Item1;
                double nextAf = next.Item2;

                // Only the SAR is written out. The extreme point, factor and count stay in curVal
                // until the next call.
                sPair.procSeries.setLast(sar);
                // The next SAR field is passed as zero and filled in at once by SetNext from the
                // new SAR, extreme point and factor.
                curVal.contents = new ParabolicVal(nextEp, count, nextAf, sar, 0D).SetNext();
                return null;
            }
        }

        /// <summary>
        /// Reads the step and maximum factors and returns a ParabolicStep with new state refs. A
        /// new parameter list starts a fresh computation.
        /// </summary>
        internal class ParabolicCalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> sPair;

            internal ParabolicCalcClosure(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> sPair)
            {
                this.src = src;
                this.sPair = sPair;
            }

            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                double step = ProcessorBase.toDbl(prms, "Step");
                double maxVal = ProcessorBase.toDbl(prms, "MaxVal");
                // Empty state has count 0, which the step treats as not rising.
                FSharpRef<ParabolicVal> lastVal = new FSharpRef<ParabolicVal>(ParabolicVal.Empty);
                FSharpRef<ParabolicVal> curVal = new FSharpRef<ParabolicVal>(ParabolicVal.Empty);
                return new ParabolicStep(src, sPair, step, maxVal, lastVal, curVal);
            }
        }

        /// <summary>
        /// Reports the current point count of the source it wraps.
        /// </summary>
        internal class CountReaderFour : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal CountReaderFour(ISeries src)
            {
                this.src = src;
            }

            public override int Invoke(Unit unitVar)
            {
                return src.Count;
            }
        }

        /// <summary>
        /// Stores the given integer in the source's IndexerShiftCount and nothing else.
        /// </summary>
        internal class ParabolicSetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ISeries src;

            internal ParabolicSetIndexFunc(ISeries src)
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
        /// Parabolic variant that writes the extreme point, factor, SAR and a position value into
        /// four output series. It keeps no ref state of its own.
        /// </summary>
        internal class SarStep : FSharpFunc<bool, Unit>
        {
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> afSPair;
            public ProcessorBase.SeriesPair<double> epSPair;
            public ProcessorBase.SeriesPair<double> sarSPair;
            public ProcessorBase.SeriesPair<double> posSPair;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double afStep;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double afMax;

            internal SarStep(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> posSPair, double afStep, double afMax)
            {
                this.src = src;
                this.afSPair = afSPair;
                this.epSPair = epSPair;
                this.sarSPair = sarSPair;
                this.posSPair = posSPair;
                this.afStep = afStep;
                this.afMax = afMax;
            }

            public override Unit Invoke(bool _arg1)
            {
                Tuple<double, double, double, double> next;
                // The first bar is seeded the same way as in ParabolicStep: extreme point at the
                // low, factor at afStep, SAR at the high, position -1.
                if (src.Count == 1)
                {
                    next = new Tuple<double, double, double, double>(src[0].low, afStep, src[0].high, -1D);
                }
                else
                {
                    // Later bars are computed by cnq, which receives the source, all four output
                    // pairs and both factor limits.
                    next = Techs.cnq(src, afSPair, epSPair, sarSPair, posSPair, afStep, afMax, null);
                }

                // Tuple order is extreme point, factor, SAR, position. The fields are read out by
                // item number, not in that order.
                double sar = next.Item3;
                double pos = next.Item4;
                double ep = next.Item1;
                double af = next.Item2;
                // All four series are written on every call, so they stay the same length.
                posSPair.procSeries.setLast(pos);
                epSPair.procSeries.setLast(ep);
                afSPair.procSeries.setLast(af);
                sarSPair.procSeries.setLast(sar);
                return null;
            }
        }

        internal partial class ParabolicStepFunc : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            /// <summary>
            /// These fields are the source and the four output series pairs in the same order as
            /// SarStep's series arguments.
            /// </summary>
            public ISeries<ChDatum> src;
            public ProcessorBase.SeriesPair<double> afSPair;
            public ProcessorBase.SeriesPair<double> epSPair;
            public ProcessorBase.SeriesPair<double> sarSPair;
            public ProcessorBase.SeriesPair<double> posSPair;

            internal ParabolicStepFunc(ISeries<ChDatum> src, ProcessorBase.SeriesPair<double> afSPair, ProcessorBase.SeriesPair<double> epSPair, ProcessorBase.SeriesPair<double> sarSPair, ProcessorBase.SeriesPair<double> posSPair)
            {
                this.src = src;
                this.afSPair = afSPair;
                this.epSPair = epSPair;
                this.sarSPair = sarSPair;
                this.posSPair = posSPair;
            }
        }
        #endregion
    }
}
