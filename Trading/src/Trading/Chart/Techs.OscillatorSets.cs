/*
 * Builds the calculation sets for a family of chart indicators, plus one helper that counts
 * decimal places. Every factory follows the same recipe. It casts the untyped source to the
 * element type its binder reads: ChDatum, or double for the ROC and three-period sets. It
 * allocates one SeriesPair of empty double series per output and builds a binder, a curried F#
 * function from the parameter list and a bool to unit. It then hands the parameters, the binder,
 * two helper objects built on the source, the named outputs and false to toCalcI2. The binder and
 * the named output list share the same SeriesPair objects, so the list decides which series
 * callers see and under what names.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.SeriesData;
using static Trading.Chart.ProcessorBase;
using System.Globalization;

namespace Trading.Chart
{
    public static partial class Techs
    {
        /// <summary>
        /// Returns toCalcI2's pair of an initial CalcSetInner and a function that rebuilds one from
        /// a new parameter list; the four outputs are exposed in the order +DI, -DI, ADX, ADXR.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> dmiCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            // A source of any other element type makes this cast throw InvalidCastException before
            // anything is allocated.
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            // Each output gets its own pair of fresh series, so separate calc sets never share
            // output storage.
            SeriesPair<double> PlusDI = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> MinusDI = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> ADX = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> ADXR = new SeriesPair<double>(new Series<double>(), new Series<double>());

            // The binder receives the same four SeriesPair references that go into the output list
            // below, which is what ties computed values to the names +DI, -DI, ADX and ADXR.
            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> modifyVs = new DmiAdxParamBinder(isrc, PlusDI, MinusDI, ADX, ADXR);
            ISeries idx = (ISeries)isrc;
            // The helper objects are built on the source viewed as plain ISeries; the list is
            // built with nested Cons, so the outermost Cons is the first output.
            return toCalcI2(prms, modifyVs, new DmiPlusDiSource(idx), new DmiMinusDiSource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("+DI", PlusDI), FSharpList<ValueSeries>.Cons(toDblVSer("-DI", MinusDI), FSharpList<ValueSeries>.Cons(toDblVSer("ADX", ADX), FSharpList<ValueSeries>.Cons(toDblVSer("ADXR", ADXR), FSharpList<ValueSeries>.Empty)))), false);
        }
        /// <summary>
        /// Reads ChDatum bars and exposes three outputs, Center, HLine and LLine, all filled by one
        /// HighLowMidpointBinder.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> hlBandCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> Center = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> HLine = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> LLine = new SeriesPair<double>(new Series<double>(), new Series<double>());

            // The argument order Center, HLine, LLine must match the binder's constructor, because
            // swapping two of these pairs swaps the names they are published under.
            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new HighLowMidpointBinder(isrc, Center, HLine, LLine);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new HlBandCenterSource(idx), new HlBandLineSource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("Center", Center), FSharpList<ValueSeries>.Cons(toDblVSer("HLine", HLine), FSharpList<ValueSeries>.Cons(toDblVSer("LLine", LLine), FSharpList<ValueSeries>.Empty))), false);
        }
        /// <summary>
        /// Same outputs and names as hlBandCalcSet; only the binder and the two helper objects
        /// passed to toCalcI2 differ.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> ksHLBandCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> Center = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> HLine = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> LLine = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new HighLowMidpointLaggedBinder(isrc, Center, HLine, LLine);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new KsHlBandCenterSource(idx), new IndexerShiftSetter3(idx), FSharpList<ValueSeries>.Cons(toDblVSer("Center", Center), FSharpList<ValueSeries>.Cons(toDblVSer("HLine", HLine), FSharpList<ValueSeries>.Cons(toDblVSer("LLine", LLine), FSharpList<ValueSeries>.Empty))), false);
        }
        /// <summary>
        /// Exposes a single output named PercentR computed from ChDatum bars.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> percentRCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> PercentR = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new PercentRBinder(isrc, PercentR);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new PercentRPrimarySource(idx), new IndexerShiftSetter4(idx), FSharpList<ValueSeries>.Cons(toDblVSer("PercentR", PercentR), FSharpList<ValueSeries>.Empty), false);
        }
        /// <summary>
        /// Same single PercentR output as percentRCalcSet, but with KsPercentRUpdater and its own
        /// pair of helper objects.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> ksPercentRCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> PercentR = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new KsPercentRUpdater(isrc, PercentR);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new KsPercentRPrimarySource(idx), new IndexerShiftSetter5(idx), FSharpList<ValueSeries>.Cons(toDblVSer("PercentR", PercentR), FSharpList<ValueSeries>.Empty), false);
        }
        /// <summary>
        /// Three intermediate series are allocated and all three are published, so TP and TPMA stay
        /// visible alongside CCI.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> cciCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> TypPr = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> TPMA = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> CCI = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new CciUpdater(isrc, TypPr, TPMA, CCI);
            ISeries idx = (ISeries)isrc;
            // The list order CCI, TP, TPMA differs from the allocation order, so CCI is the first
            // output even though TypPr was created first.
            return toCalcI2(prms, calc, new CciPrimarySource(idx), new CciSecondarySource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("CCI", CCI), FSharpList<ValueSeries>.Cons(toDblVSer("TP", TypPr), FSharpList<ValueSeries>.Cons(toDblVSer("TPMA", TPMA), FSharpList<ValueSeries>.Empty))), false);
        }
        /// <summary>
        /// Unlike the bar-based sets, this one reads a plain double series, so the source must
        /// already be a single value per point.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> rocCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            // A ChDatum source fails this cast, so this set can only be attached to a double
            // series.
            ISeries<double> isrc = (ISeries<double>)src;
            SeriesPair<double> Roc = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new RateOfChangeBinder(isrc, Roc);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new RocPrimarySource(idx), new IndexerShiftSetter7(idx), FSharpList<ValueSeries>.Cons(toDblVSer("ROC", Roc), FSharpList<ValueSeries>.Empty), false);
        }
        /// <summary>
        /// Double-series variant with two outputs, ROC and Signal, both filled by one
        /// DualPeriodBinder.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> ksRocCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<double> isrc = (ISeries<double>)src;
            SeriesPair<double> Roc = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> Signal = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new DualPeriodBinder(isrc, Roc, Signal);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new KsRocPrimarySource(idx), new KsRocSecondarySource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("ROC", Roc), FSharpList<ValueSeries>.Cons(toDblVSer("Signal", Signal), FSharpList<ValueSeries>.Empty)), false);
        }
        /// <summary>
        /// Publishes ATR first and TR second, and both pairs are passed to the binder so the
        /// intermediate TR stays available.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> atrCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> TR = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> ATR = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new AtrEmaBinder(isrc, TR, ATR);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new AtrPrimarySource(idx), new AtrSecondarySource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("ATR", ATR), FSharpList<ValueSeries>.Cons(toDblVSer("TR", TR), FSharpList<ValueSeries>.Empty)), false);
        }
        /// <summary>
        /// Same outputs and order as atrCalcSet; it swaps in AtrSmaBinder and its own helper
        /// objects, so switching between the two touches only these three constructors.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> ksAtrCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> TR = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> ATR = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new AtrSmaBinder(isrc, TR, ATR);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new KsAtrPrimarySource(idx), new KsAtrSecondarySource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("ATR", ATR), FSharpList<ValueSeries>.Cons(toDblVSer("TR", TR), FSharpList<ValueSeries>.Empty)), false);
        }
        /// <summary>
        /// Exposes AroonUp and AroonDown from ChDatum bars.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> aroonIndiCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> AroonDown = new SeriesPair<double>(new Series<double>(), new Series<double>());
            SeriesPair<double> AroonUp = new SeriesPair<double>(new Series<double>(), new Series<double>());

            // The binder takes AroonUp before AroonDown, the reverse of the declaration order, and
            // the output list follows the binder's order.
            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new AroonBinder(isrc, AroonUp, AroonDown);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new AroonIndiUpSource(idx), new AroonIndiDownSource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("AroonUp", AroonUp), FSharpList<ValueSeries>.Cons(toDblVSer("AroonDown", AroonDown), FSharpList<ValueSeries>.Empty)), false);
        }
        /// <summary>
        /// Single-output Aroon set that publishes only AroonOsci.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> aroonOsciCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<ChDatum> isrc = (ISeries<ChDatum>)src;
            SeriesPair<double> AroonOsci = new SeriesPair<double>(new Series<double>(), new Series<double>());

            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<bool, Microsoft.FSharp.Core.Unit>> calc = new AroonOsciUpdater(isrc, AroonOsci);
            ISeries idx = (ISeries)isrc;
            return toCalcI2(prms, calc, new AroonOsciPrimarySource(idx), new AroonOsciSecondarySource(idx), FSharpList<ValueSeries>.Cons(toDblVSer("AroonOsci", AroonOsci), FSharpList<ValueSeries>.Empty), false);
        }
        /// <summary>
        /// Reads a double series and produces three parallel outputs held in one array.
        /// </summary>
        public static Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> smaKairi3CalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            ISeries<double> isrc = (ISeries<double>)src;
            SeriesPair<double>[] bands;
            bands = new SeriesPair<double>[3];
            // Each slot gets its own pair; leaving a slot null would hand the binder and toDblVSer
            // a null entry.
            for (int i = 0; i < 3; i++)
            {
                bands[i] = new SeriesPair<double>(new Series<double>(), new Series<double>());
            }

            // The binder takes the whole array rather than separate pairs, so the array length and
            // the three names below must stay in step.
            Microsoft.FSharp.Core.FSharpFunc<
                Microsoft.FSharp.Collections.FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>,
                Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>>
                    calc = new MultiPeriodBinder(isrc, bands);
            ISeries idx = (ISeries)isrc;
            // Index 0, 1 and 2 are published as Short, Middle and Long; reordering the array
            // changes which series carries which name.
            return toCalcI2(prms, calc, new PairSourceCountGetter(idx), new PairSourceShiftSetter(idx),
                FSharpList<ValueSeries>.Cons(toDblVSer("Short", bands[0]),
                FSharpList<ValueSeries>.Cons(toDblVSer("Middle", bands[1]),
                FSharpList<ValueSeries>.Cons(toDblVSer("Long", bands[2]),
                FSharpList<ValueSeries>.Empty))), false);
        }
        /// <summary>
        /// Counts the digits after the decimal point in x's invariant-culture text, for example
        /// 1.25 gives "1.25", split into "1" and "25", so the result is 2. For -2.5 it returns 1.
        /// </summary>
        internal static int CountDecimals(double x)
        {
            // The invariant culture guarantees '.' as the separator; under a culture that writes
            // "1,25", the split would find no '.' and the method would return 0.
            var strs = x.ToString(System.Globalization.CultureInfo.InvariantCulture).Split('.');
            if (strs.Length > 1)
            {
                return strs[1].ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
            }
            else
            {
                // Whole numbers reach this branch, since 3.0 formats as "3", so the result is 0;
                // text with no '.' at all, such as "NaN" or an exponent form like "1E-05", also
                // lands here.
                return "".Length;
            }
        }
       
    }
}
