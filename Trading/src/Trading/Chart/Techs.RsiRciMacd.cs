/*
 * Supplies the closure objects that compute RSI, stochastic, RCI and MACD values and a three-way
 * average calculation for chart processing, plus small helpers that read a source series' count or
 * set its IndexerShiftCount. Each indicator follows the same two-stage shape: a closure or factory
 * receives the parameter list, reads integer periods by key with toInt, and returns an updater of
 * type bool -> unit. Calling that updater writes the newest value into the processed series of the
 * relevant SeriesPair through setLast, and writes nothing while the source holds too few values.
 * MacdVal is a record of three moving-average states. MacdUpdater keeps the previous and current
 * MacdVal in two shared refs, so that a call without appending recomputes the same bar instead of
 * advancing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Trading;
using Trading.SeriesData;
using MisaNo;
using MisaNo.SeriesData;
using static Trading.Chart.ProcessorBase;

namespace Trading.Chart
{
    /// <summary>Static class containing algorithms related to techinical analysis.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Techs
    {
        internal partial class Average3CalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            /// <summary>
            /// Maps every (name, series pair) entry of kSerPairs through a PairCalcFactory bound to
            /// src and these parameters, which gives one unit -&gt; unit calculation per pair.
            /// CalcListRunner wraps that list and is returned as the updater, so every pair is
            /// served by the same update call.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                FSharpList<FSharpFunc<Unit, Unit>> a = ListModule.Map((FSharpFunc<Tuple<string, SeriesPair<double>>, FSharpFunc<Unit, Unit>>)new PairCalcFactory(src, 
                    prms), kSerPairs);
                return new CalcListRunner(a);
            }
        }
        internal class Average3SourceCountFunc : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal Average3SourceCountFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit a)
            {
                return src.Count;
            }
        }
        internal class Average3SetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal Average3SetIndexFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }
        internal class DoubleValueSeriesMapper : FSharpFunc<Tuple<string, SeriesPair<double>>, ValueSeries>
        {
            internal DoubleValueSeriesMapper()
            {
            }
            /// <summary>
            /// Splits the tuple into its name and series pair and passes both to toDblVSer to build
            /// a ValueSeries.
            /// </summary>
            public override ValueSeries Invoke(Tuple<string, SeriesPair<double>> tupledArg)
            {
                string a = tupledArg.Item1;
                SeriesPair<double> b = tupledArg.Item2;
                return toDblVSer(a, b);
            }
        }
        /// <summary>
        /// Writes the RSI for the latest value into the processed series. The bool argument is
        /// ignored, so appending and recomputing act the same.
        /// </summary>
        internal class RsiUpdater : FSharpFunc<bool, Unit>
        {
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> rsiSPair;
            public int cnt;
            internal RsiUpdater(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> rsiSPair, int cnt)
            {
                this.src = src;
                this.rsiSPair = rsiSPair;
                this.cnt = cnt;
            }
            public override Unit Invoke(bool _arg1)
            {
                // Requires one more value than the period: with cnt 14, nothing is written until
                // the source holds 15 values, and before that the processed series is left
                // untouched.
                if (src.Count >= cnt + 1)
                {
                    rsiSPair.procSeries.setLast(rsi(src, cnt));
                    return null;
                }
                return null;
            }
        }
        internal class RsiCalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> rsiSPair;
            internal RsiCalcClosure(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> rsiSPair)
            {
                this.src = src;
                this.rsiSPair = rsiSPair;
            }
            /// <summary>
            /// Reads the "Kikan" parameter as the RSI period and binds it, with the source and
            /// target pair, into a new updater.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int a = toInt(prms, "Kikan");
                return new RsiUpdater(src, rsiSPair, a);
            }
        }
        internal class RsiSourceCountFunc : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal RsiSourceCountFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit a)
            {
                return src.Count;
            }
        }
        internal class RsiSetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal RsiSetIndexFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }
        internal class HighPriceSelector : FSharpFunc<ChDatum, double>
        {
            internal HighPriceSelector()
            {
            }
            /// <summary>
            /// Selects the bar's high, which the stochastic uses for its highest-high search.
            /// </summary>
            public override double Invoke(ChDatum v)
            {
                return v.high;
            }
        }
        internal class LowPriceSelector : FSharpFunc<ChDatum, double>
        {
            internal LowPriceSelector()
            {
            }
            /// <summary>
            /// Selects the bar's low, which the stochastic uses for its lowest-low search.
            /// </summary>
            public override double Invoke(ChDatum v)
            {
                return v.low;
            }
        }
        internal partial class PlaceholderPriceSelector : FSharpFunc<ChDatum, double>
        {
            /// <summary>
            /// Returns the bar's close price unchanged.
            /// </summary>
            internal PlaceholderPriceSelector()
            {
            }
            public override double Invoke(ChDatum v)
            {
                return v.close;
            }
        }
        internal partial class PlaceholderPriceSelectorB : FSharpFunc<ChDatum, double>
        {
            /// <summary>
            /// Returns the close price, exactly as PlaceholderPriceSelector does.
            /// </summary>
            internal PlaceholderPriceSelectorB()
            {
            }
            public override double Invoke(ChDatum v)
            {
                return v.close;
            }
        }
        internal class SeriesItemAccessor : FSharpFunc<int, double>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public Series<double> SeriesStore;
            internal SeriesItemAccessor(Series<double> ser)
            {
                this.SeriesStore = ser;
            }
            /// <summary>
            /// Casts the stored series to ISeries&lt;double&gt; and reads the element at index i
            /// through that interface's indexer.
            /// </summary>
            public override double Invoke(int i)
            {
                return ((MisaNo.SeriesData.ISeries<double>)(object)SeriesStore)[i];
            }
        }
        /// <summary>
        /// Computes stochastic %K for the latest bar, then hands the %D and slow %D work to cnj
        /// once enough bars exist. Each period field comes unchanged from the parameters read by
        /// StochCalcClosure.
        /// </summary>
        internal class StochasticUpdater : FSharpFunc<bool, Unit>
        {
            public MisaNo.SeriesData.ISeries<ChDatum> src;
            public SeriesPair<double> kSPair;
            public SeriesPair<double> dSPair;
            public SeriesPair<double> sdSPair;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int KPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int DPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int SdPeriod;
            internal StochasticUpdater(MisaNo.SeriesData.ISeries<ChDatum> src, SeriesPair<double> kSPair, SeriesPair<double> dSPair, SeriesPair<double> sdSPair, int kPeriod, int dPeriod, int sdPeriod)
            {
                this.src = src;
                this.kSPair = kSPair;
                this.dSPair = dSPair;
                this.sdSPair = sdSPair;
                this.KPeriod = kPeriod;
                this.DPeriod = dPeriod;
                this.SdPeriod = sdPeriod;
            }
            public override Unit Invoke(bool _arg1)
            {
                bool b;
                // %K is computed only when the source holds at least KPeriod bars and KPeriod is
                // positive. A period of zero or less never writes anything.
                if (src.Count >= KPeriod)
                {
                    b = (KPeriod > 0);
                }
                else
                {
                    b = false;
                }
                if (b)
                {
                    double a;
                    // Finds the highest high and the lowest low over the last KPeriod bars,
                    // starting from offset 0.
                    double c = nMaxBy(src, KPeriod, new HighPriceSelector(), 0);
                    double d = nMinBy(src, KPeriod, new LowPriceSelector(), 0);
                    double e;
                    // A flat range (highest equals lowest) would divide by zero. In that case the
                    // previous value is repeated: item(1) of the processed series, or 0 when that
                    // series is still empty.
                    if ((double)(Math.Abs((c - d))) == 0d)
                    {
                        if (kSPair.procSeries.count() == 0)
                        {
                            e = 0d;
                        }
                        else
                        {
                            e = kSPair.procSeries.item(1);
                        }
                    }
                    else
                    {
                        // Places the close within the range as a percentage. For example, high
                        // 110, low 100 and close 105 give (105 - 100) / 10 * 100 = 50.
                        e = (src[0].close - d) / (c - d) * 100d;
                    }
                    a = e;
                    kSPair.procSeries.setLast(a);
                    // %D is a further average of %K over DPeriod values, so it needs KPeriod +
                    // DPeriod - 1 bars. With K 9 and D 3 that is 11 bars.
                    if (src.Count >= KPeriod + DPeriod - 1)
                    {
                        cnj(src, dSPair, sdSPair, KPeriod, DPeriod, SdPeriod, null);
                        return null;
                    }
                    return null;
                }
                return null;
            }
        }
        internal class StochCalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public MisaNo.SeriesData.ISeries<ChDatum> src;
            public SeriesPair<double> kSPair;
            public SeriesPair<double> dSPair;
            public SeriesPair<double> sdSPair;
            internal StochCalcClosure(MisaNo.SeriesData.ISeries<ChDatum> src, SeriesPair<double> kSPair, SeriesPair<double> dSPair, SeriesPair<double> sdSPair)
            {
                this.src = src;
                this.kSPair = kSPair;
                this.dSPair = dSPair;
                this.sdSPair = sdSPair;
            }
            /// <summary>
            /// Reads the three stochastic periods under the keys "KKikan", "DKikan" and "SDKikan",
            /// in that order, and passes them to the updater in the same order.
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int a = toInt(prms, "KKikan");
                int b = toInt(prms, "DKikan");
                int c = toInt(prms, "SDKikan");
                return new StochasticUpdater(src, kSPair, dSPair, sdSPair, a, b, c);
            }
        }
        internal class SeriesLengthProvider : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal SeriesLengthProvider(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit a)
            {
                return src.Count;
            }
        }
        internal class ShiftCountAssigner : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal ShiftCountAssigner(MisaNo.SeriesData.ISeries src)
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
        /// Keeps two independent RCI lines over the same source: one with period cnt and one with
        /// Rci2Period. Each line has its own readiness check, so one can be written while the other
        /// is still waiting.
        /// </summary>
        internal class RciUpdater : FSharpFunc<bool, Unit>
        {
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> rciSPair;
            public SeriesPair<double> rci2SPair;
            public int cnt;
            public int Rci2Period;
            internal RciUpdater(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> rciSPair, SeriesPair<double> rci2SPair, int cnt, int cnt2)
            {
                this.src = src;
                this.rciSPair = rciSPair;
                this.rci2SPair = rci2SPair;
                this.cnt = cnt;
                this.Rci2Period = cnt2;
            }
            public override Unit Invoke(bool _arg1)
            {
                bool b;
                // The first line is written only once the source holds cnt values and cnt is at
                // least 2. A single-value window is never computed.
                if (src.Count >= cnt)
                {
                    b = (cnt >= 2);
                }
                else
                {
                    b = false;
                }
                if (b)
                {
                    rciSPair.procSeries.setLast(rci(src, cnt));
                }
                else
                {
                }
                bool c;
                // The second line follows the same rule with its own period. For example, with
                // periods 9 and 26 and 20 values, only the first line is updated.
                if (src.Count >= Rci2Period)
                {
                    c = (Rci2Period >= 2);
                }
                else
                {
                    c = false;
                }
                if (c)
                {
                    rci2SPair.procSeries.setLast(rci(src, Rci2Period));
                    return null;
                }
                return null;
            }
        }
        internal class RciCalcClosure : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> rciSPair;
            public SeriesPair<double> rci2SPair;
            internal RciCalcClosure(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> rciSPair, SeriesPair<double> rci2SPair)
            {
                this.src = src;
                this.rciSPair = rciSPair;
                this.rci2SPair = rci2SPair;
            }
            /// <summary>
            /// Reads the two RCI periods under "Kikan" and "Kikan2".
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int a = toInt(prms, "Kikan");
                int b = toInt(prms, "Kikan2");
                return new RciUpdater(src, rciSPair, rci2SPair, a, b);
            }
        }
        internal class RciSourceCountFunc : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal RciSourceCountFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit a)
            {
                return src.Count;
            }
        }
        internal class RciSetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal RciSetIndexFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }

        /// <summary>MACD indicator.</summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class MacdVal : IEquatable<MacdVal>, IStructuralEquatable, IComparable<MacdVal>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Backing fields for the fast EMA, slow EMA and signal values. MacdUpdater reads these
            /// fields directly rather than through the properties.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)] internal double FastEmaValue;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)] internal double SlowEmaValue;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)] internal double SignalValue;
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public double FastEma
            {
                get
                {
                    return FastEmaValue;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public double SlowEma
            {
                get
                {
                    return SlowEmaValue;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public double Signal
            {
                get
                {
                    return SignalValue;
                }
            }
            /// <summary>
            /// The three arguments go, in order, to fast EMA, slow EMA and signal. No value is
            /// checked.
            /// </summary>
            public MacdVal(double ema1, double ema2, double sig)
            {
                FastEmaValue = ema1;
                SlowEmaValue = ema2;
                SignalValue = sig;
            }

            /// <summary>
            /// A non-null instance sorts after null, and two nulls are equal. Comparisons between
            /// two instances are delegated to cnk.
            /// </summary>
            public int CompareTo(MacdVal obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return cnk(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((MacdVal)obj);
            }

            /// <summary>
            /// Has the same null ordering as CompareTo(MacdVal), but passes the supplied comparer
            /// to cnl. A non-MacdVal argument fails at the cast.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                MacdVal a = (MacdVal)obj;
                if (this != null)
                {
                    if ((MacdVal)obj != null)
                    {
                        return cnl(comp, this, a, null);
                    }
                    return 1;
                }
                if ((MacdVal)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds the three values into one hash in the order signal, slow, fast. Each step adds
            /// the field's comparer-based hash, num shifted left by 6 and num shifted right by 2 to
            /// the constant, so the same values in different fields usually hash differently.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, SignalValue) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, SlowEmaValue) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, FastEmaValue) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the three fields with plain ==, so a NaN in any field makes this overload
            /// return false, even against an identical instance. A non-MacdVal argument also
            /// returns false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    MacdVal a = obj as MacdVal;
                    if (a != null)
                    {
                        if (FastEmaValue == a.FastEmaValue)
                        {
                            if (SlowEmaValue == a.SlowEmaValue)
                            {
                                return SignalValue == a.SignalValue;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Builds a new all-zero instance on every access, so two reads never return the same
            /// reference.
            /// </summary>
            public static MacdVal Empty
            {
                get
                {
                    return new MacdVal(0d, 0d, 0d);
                }
            }

            /// <summary>
            /// Unlike the comparer overload, this treats NaN as equal to NaN. A value that is not
            /// equal to itself is NaN, and the pair counts as a match only when both sides are NaN;
            /// otherwise == decides. Fields are compared fast, then slow, then signal, and the
            /// first mismatch returns false.
            /// </summary>
            public bool Equals(MacdVal obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        double a = FastEmaValue;
                        double b = obj.FastEmaValue;
                        bool c;
                        if (a != a)
                        {
                            c = !(b == b);
                        }
                        else
                        {
                            c = false;
                        }
                        bool d;
                        if (c)
                        {
                            d = true;
                        }
                        else
                        {
                            d = a == b;
                        }
                        if (d)
                        {
                            a = SlowEmaValue;
                            b = obj.SlowEmaValue;
                            bool e;
                            if (a != a)
                            {
                                e = !(b == b);
                            }
                            else
                            {
                                e = false;
                            }
                            bool f;
                            if (e)
                            {
                                f = true;
                            }
                            else
                            {
                                f = a == b;
                            }
                            if (f)
                            {
                                a = SignalValue;
                                b = obj.SignalValue;
                                bool g;
                                if (a != a)
                                {
                                    g = !(b == b);
                                }
                                else
                                {
                                    g = false;
                                }
                                if (g)
                                {
                                    return true;
                                }
                                return a == b;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            public override bool Equals(object obj)
            {
                // Null and objects of other types give false; a MacdVal goes to the typed Equals,
                // so its NaN rule applies here too.
                MacdVal a = obj as MacdVal;
                if (a != null)
                {
                    return Equals(a);
                }
                return false;
            }
        }

        /// <summary>
        /// Updates the MACD line, the signal line and the oscillator for the latest bar. lastVal
        /// holds the state as of the end of the previous bar and curVal the state for the bar being
        /// built; both refs come from the MacdFactory call that created this updater.
        /// </summary>
        internal class MacdUpdater : FSharpFunc<bool, Unit>
        {
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> macdSPair;
            public SeriesPair<double> sgSPair;
            public SeriesPair<double> oscSPair;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int ShortPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int LongPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int SignalPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public double ShortAlpha;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public double LongAlpha;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public double SignalAlpha;
            public FSharpRef<MacdVal> lastVal;
            public FSharpRef<MacdVal> curVal;
            internal MacdUpdater(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> macdSPair, SeriesPair<double> sgSPair, SeriesPair<double> oscSPair, int shortPeriod, int longPeriod, int signalPeriod, double shortAlpha, double longAlpha, double signalAlpha, FSharpRef<MacdVal> lastVal, FSharpRef<MacdVal> curVal)
            {
                this.src = src;
                this.macdSPair = macdSPair;
                this.sgSPair = sgSPair;
                this.oscSPair = oscSPair;
                this.ShortPeriod = shortPeriod;
                this.LongPeriod = longPeriod;
                this.SignalPeriod = signalPeriod;
                this.ShortAlpha = shortAlpha;
                this.LongAlpha = longAlpha;
                this.SignalAlpha = signalAlpha;
                this.lastVal = lastVal;
                this.curVal = curVal;
            }
            public override Unit Invoke(bool asAppend)
            {
                // On an append, the finished bar's state becomes the new seed. Without an append,
                // lastVal stays the same, so calling again for the same bar reproduces the same
                // result instead of applying the EMA twice.
                if (asAppend)
                {
                    lastVal.contents = curVal.contents;
                }
                else
                {
                }
                MacdVal a = lastVal.contents;
                MacdVal c = curVal.contents;
                MacdVal b;
                // The fast EMA is updated only once ShortPeriod values exist. emaOrAvg is seeded
                // with the previous bar's fast value and ShortAlpha. The new MacdVal copies the
                // slow and signal fields from the current state so that they are kept.
                if (src.Count >= ShortPeriod)
                {
                    b = c;
                    c = new MacdVal(emaOrAvg(src, ShortPeriod, a.FastEmaValue, ShortAlpha), b.SlowEmaValue, b.SignalValue);
                }
                else
                {
                }
                // The slow EMA is handled in the same way with LongPeriod, the previous slow value
                // and LongAlpha.
                if (src.Count >= LongPeriod)
                {
                    b = c;
                    c = new MacdVal(b.FastEmaValue, emaOrAvg(src, LongPeriod, a.SlowEmaValue, LongAlpha), b.SignalValue);
                }
                else
                {
                }
                bool d;
                // The MACD line (fast minus slow) is written only when both periods are covered.
                // With 12 and 26, the first value appears at 26 bars.
                if (src.Count >= ShortPeriod)
                {
                    d = (src.Count >= LongPeriod);
                }
                else
                {
                    d = false;
                }
                if (d)
                {
                    macdSPair.procSeries.setLast(c.FastEmaValue - c.SlowEmaValue);
                }
                else
                {
                }
                // The signal is an emaOrAvg over the processed MACD series, not over the source,
                // so it waits until that series holds SignalPeriod values. The oscillator is then
                // the newest MACD value minus the newest signal value.
                if (macdSPair.procSeries.count() >= SignalPeriod)
                {
                    b = c;
                    c = new MacdVal(b.FastEmaValue, b.SlowEmaValue, emaOrAvg((MisaNo.SeriesData.ISeries<double>)(object)macdSPair.procSeries, SignalPeriod, a.SignalValue, SignalAlpha));
                    sgSPair.procSeries.setLast(c.SignalValue);
                    oscSPair.procSeries.setLast(macdSPair.procSeries.item(0) - sgSPair.procSeries.item(0));
                }
                else
                {
                }
                // Saves the state for this bar so that the next append can promote it into
                // lastVal.
                curVal.contents = c;
                return null;
            }
        }

        internal class MacdFactory : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Unit>>
        {
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> macdSPair;
            public SeriesPair<double> sgSPair;
            public SeriesPair<double> oscSPair;
            internal MacdFactory(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> macdSPair, SeriesPair<double> sgSPair, SeriesPair<double> oscSPair)
            {
                this.src = src;
                this.macdSPair = macdSPair;
                this.sgSPair = sgSPair;
                this.oscSPair = oscSPair;
            }
            /// <summary>
            /// Reads "MacdShort", "MacdLong" and "SignalKikan" and turns each period n into the
            /// smoothing factor 2 / (n + 1).
            /// </summary>
            public override FSharpFunc<bool, Unit> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                int a = toInt(prms, "MacdShort");
                int b = toInt(prms, "MacdLong");
                int c = toInt(prms, "SignalKikan");
                // For example, periods 12, 26 and 9 give factors of about 0.1538, 0.0741 and 0.2.
                double d = 2d / (a + 1d);
                double e = 2d / (b + 1d);
                double f = 2d / (c + 1d);
                // Two separate zero-valued refs are created for each parameter set. Every updater
                // built here starts from zero state, and no two updaters share their state refs.
                FSharpRef<MacdVal> g = new FSharpRef<MacdVal>(new MacdVal(0d, 0d, 0d));
                FSharpRef<MacdVal> h = new FSharpRef<MacdVal>(new MacdVal(0d, 0d, 0d));
                return new MacdUpdater(src, macdSPair, sgSPair, oscSPair, a, b, c, d, e, f, g, h);
            }
        }

        internal class MacdLegacySourceCountFunc : FSharpFunc<Unit, int>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal MacdLegacySourceCountFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override int Invoke(Unit a)
            {
                return src.Count;
            }
        }
        internal class MacdLegacySetIndexFunc : FSharpFunc<int, Unit>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public MisaNo.SeriesData.ISeries src;
            internal MacdLegacySetIndexFunc(MisaNo.SeriesData.ISeries src)
            {
                this.src = src;
            }
            public override Unit Invoke(int i)
            {
                src.IndexerShiftCount = i;
                return null;
            }
        }
        internal partial class MacdPipelineState : FSharpFunc<bool, Unit>
        {
            /// <summary>
            /// Holds the source, separate pairs for the short and long averages, the MACD, signal
            /// and oscillator pairs, and the three periods. Each is stored exactly as it was passed
            /// to the constructor.
            /// </summary>
            public MisaNo.SeriesData.ISeries<double> src;
            public SeriesPair<double> shortSPair;
            public SeriesPair<double> longSPair;
            public SeriesPair<double> macdSPair;
            public SeriesPair<double> sgSPair;
            public SeriesPair<double> oscSPair;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int PipelineShortPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int PipelineLongPeriod;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]public int PipelineSignalPeriod;
            internal MacdPipelineState(MisaNo.SeriesData.ISeries<double> src, SeriesPair<double> shortSPair, SeriesPair<double> longSPair, SeriesPair<double> macdSPair, SeriesPair<double> sgSPair, SeriesPair<double> oscSPair, int shortPeriod, int longPeriod, int signalPeriod)
            {
                this.src = src;
                this.shortSPair = shortSPair;
                this.longSPair = longSPair;
                this.macdSPair = macdSPair;
                this.sgSPair = sgSPair;
                this.oscSPair = oscSPair;
                this.PipelineShortPeriod = shortPeriod;
                this.PipelineLongPeriod = longPeriod;
                this.PipelineSignalPeriod = signalPeriod;
            }
        }
    }
}
