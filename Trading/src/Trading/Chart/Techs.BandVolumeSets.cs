/*
 * Builds the calculation sets for a family of chart indicators: parabolic, envelope and
 * Bollinger-style bands, ichimoku lines, volume, VWAP, margin balances, psychological line,
 * momentum and historical volatility. Each factory casts the source series to the element type it
 * needs, allocates SeriesPair<double> outputs, and gives the same pair instances both to a
 * step-function object that fills them and to a list of named value series that exposes them. It
 * then hands parameters, step function, update and reset function objects and the named outputs to
 * toCalcI2. A few internal helpers format band labels, search for a first value and compute
 * annualized volatility.
 */
namespace Trading.Chart
{
    using System;
    using System.Linq;

    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;

    using MisaNo.SeriesData;

    using Trading.SeriesData;

    using Prms = Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, TypeOfValue>>>;
    using CalcSet = System.Tuple<ProcessorBase.CalcSetInner, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>;

    public static partial class Techs
    {
        /// <summary>
        /// Produces four outputs (Parabolic, AF, EP, Position) that the step object writes and the
        /// name list publishes.
        /// </summary>
        public static CalcSet parabolicCalcSet(Prms prms, ISeries src)
        {
            // The source must hold ChDatum values; any other series makes this cast throw
            // InvalidCastException.
            var series = (ISeries<ChDatum>)src;
            var af = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var ep = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var par = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var position = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            // The step function is curried, taking the parameter list and then a bool, and keeps
            // references to all four pairs so that its writes appear in the named outputs below.
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new ParabolicStepFunc(series, af, ep, par, position);
            var names = ListModule.OfArray(new[]
            {
                ProcessorBase.toDblVSer("Parabolic", par),
                ProcessorBase.toDblVSer("AF", af),
                ProcessorBase.toDblVSer("EP", ep),
                ProcessorBase.toDblVSer("Position", position),
            });
            return toCalcI2(prms, accpt, new ParabolicUpdateFunc(src), new ParabolicResetFunc(src), names, false);
        }

        /// <summary>
        /// Builds a band label from an index and a sign: i=2 with flag 1.0 gives "EnvSigma2", while
        /// flag -1.0, and also 0.0 since it is not above zero, gives "EnvSigma2m".
        /// </summary>
        internal static string FormatEnvSigmaLabel(int i, double flag)
        {
            return "EnvSigma" + (flag > 0.0 ? i.ToString() : i.ToString() + "m");
        }

        /// <summary>
        /// Outputs a moving-average line named "Sma" followed by one line per band entry.
        /// </summary>
        public static CalcSet envelopeCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var env = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            // Collect maps each sign in [1.0, -1.0] to a list of (pair, int, double) entries and
            // concatenates the lists, so entries for the positive sign come before those for the
            // negative sign.
            var sigs = ListModule.Collect<double, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new EnvelopeMapFunc(), ListModule.OfArray(new[] { 1.0, -1.0 }));
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new EnvelopeStepFunc(series, env, sigs);
            // Cons puts "Sma" first, and the mapped band series follow in the same order as sigs,
            // so output order matches the order the step object fills them.
            var names = FSharpList<ProcessorBase.ValueSeries>.Cons(
                ProcessorBase.toDblVSer("Sma", env),
                ListModule.Map<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>(new EnvelopeValueFunc(), sigs));
            return toCalcI2(prms, accpt, new EnvelopeUpdateFunc(src), new EnvelopeResetFunc(src), names, false);
        }

        /// <summary>
        /// Same sign rule as the envelope label: i=1 with flag -1.0 gives "BolSigma1m".
        /// </summary>
        internal static string FormatBolSigmaLabel(int i, double flag)
        {
            return "BolSigma" + (flag > 0.0 ? i.ToString() : i.ToString() + "m");
        }

        /// <summary>
        /// Shares the sm pair and the sigs entries between the step object and the names list, so
        /// the named series are the ones being computed.
        /// </summary>
        public static CalcSet bolingerCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var sm = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var sigs = ListModule.Collect<double, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new BolingerMapFunc(), ListModule.OfArray(new[] { 1.0, -1.0 }));
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new BolingerStepFunc(series, sm, sigs);
            var names = FSharpList<ProcessorBase.ValueSeries>.Cons(
                ProcessorBase.toDblVSer("Sma", sm),
                ListModule.Map<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>(new BolingerValueFunc(), sigs));
            return toCalcI2(prms, accpt, new BolingerUpdateFunc(src), new BolingerResetFunc(src), names, false);
        }

        /// <summary>
        /// Uses the same "BolSigma" prefix as FormatBolSigmaLabel, so the two band sets produce
        /// matching labels for the same index and sign.
        /// </summary>
        internal static string FormatKsBolSigmaLabel(int i, double flag)
        {
            return "BolSigma" + (flag > 0.0 ? i.ToString() : i.ToString() + "m");
        }

        /// <summary>
        /// Builds the same shape as bolingerCalcSet (an Sma line plus band entries for both signs),
        /// but with its own entry factory, step binder and update and reset functions.
        /// </summary>
        public static CalcSet ksBolingerCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var sm = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            // ChartPairListFactory is the per-sign mapping passed to Collect; its result lists are
            // concatenated, positive sign first.
            var sigs = ListModule.Collect<double, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new ChartPairListFactory(), ListModule.OfArray(new[] { 1.0, -1.0 }));
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new BandParamBinder(series, sm, sigs);
            var names = FSharpList<ProcessorBase.ValueSeries>.Cons(
                ProcessorBase.toDblVSer("Sma", sm),
                ListModule.Map<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>(new KsBolingerValueFunc(), sigs));
            return toCalcI2(prms, accpt, new KsBolingerUpdateFunc(src), new KsBolingerResetFunc(src), names, false);
        }

        /// <summary>
        /// Exposes five ichimoku lines, each pair created here and shared with the
        /// ChannelSeriesState step object.
        /// </summary>
        public static CalcSet ichimokuCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<ChDatum>)src;
            var conver = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var base_ = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var lagSpan = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var spanA = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var spanB = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new ChannelSeriesState(series, conver, base_, lagSpan, spanA, spanB);
            // Pairs each display name with its output series; mapping this list keeps the names in
            // the same order as the list.
            var lines = ListModule.OfArray(new[]
            {
                Tuple.Create("TenkanLine", conver),
                Tuple.Create("KijunLine", base_),
                Tuple.Create("DelayLine", lagSpan),
                Tuple.Create("PrecedLine1", spanA),
                Tuple.Create("PrecedLine2", spanB),
            });
            var names = ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>(new IchimokuLineFunc(), lines);
            return toCalcI2(prms, accpt, new IchimokuUpdateFunc(src), new IchimokuResetFunc(src), names, false);
        }

        /// <summary>
        /// Produces a "Volume" line followed by one series for each of the keys Short, Middle and
        /// Long.
        /// </summary>
        public static CalcSet volumeCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var swVol = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            // Map gives exactly one (key, pair) entry per key, so vols always holds three entries
            // in key order.
            var vols = ListModule.Map<string, Tuple<string, ProcessorBase.SeriesPair<double>>>(new KeyToSeriesPair(), ListModule.OfArray(new[] { "Short", "Middle", "Long" }));
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new ValueCalcBuilder(series, swVol, vols);
            var names = FSharpList<ProcessorBase.ValueSeries>.Cons(
                ProcessorBase.toDblVSer("Volume", swVol),
                ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>(new PairToValueSeries2(), vols));
            // SeriesCountGetter2 and SeriesShiftSetter2 fill the update and reset positions that
            // the other factories fill with indicator-specific function objects.
            return toCalcI2(prms, accpt, new SeriesCountGetter2(src), new SeriesShiftSetter2(src), names, false);
        }

        /// <summary>
        /// Single-output set: the step object fills one pair, published as "Vwap".
        /// </summary>
        public static CalcSet vwapCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var vol = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new FirstValueUpdaterFactory(series, vol);
            var names = ListModule.OfArray(new[] { ProcessorBase.toDblVSer("Vwap", vol) });
            return toCalcI2(prms, accpt, new SeriesCountGetter3(src), new SeriesShiftSetter3(src), names, false);
        }

        /// <summary>
        /// Returns the first value the search function picks while scanning indices from 0 upward,
        /// or 0.0 when none matches.
        /// </summary>
        internal static double FindFirstValue(ISeries<ChDatum> src, FSharpFunc<ChDatum, double> vF)
        {
            // Math.Max keeps the count non-negative because Enumerable.Range throws on a negative
            // count; an empty series yields an empty index list.
            var found = SeqModule.TryPick<int, double>(new FirstValueSearchFunc(src, vF), ListModule.OfSeq(Enumerable.Range(0, Math.Max(src.Count, 0))));
            // An F# None option appears as null in C#, so a series with no match, or no elements,
            // gives 0.0.
            return found != null ? found.Value : 0.0;
        }

        /// <summary>
        /// Produces two outputs, "MarginBuying" and "MarginSelling", both written by one step
        /// object.
        /// </summary>
        public static CalcSet shinyoZanCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<ChDatum>)src;
            var u = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var r = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new PriceSeriesUpdaterFactory(series, u, r);
            var names = ListModule.OfArray(new[] { ProcessorBase.toDblVSer("MarginBuying", u), ProcessorBase.toDblVSer("MarginSelling", r) });
            return toCalcI2(prms, accpt, new SeriesCountGetter4(src), new SeriesShiftSetter4(src), names, false);
        }

        /// <summary>
        /// Single output "PsyCologic", filled by KikanSeriesUpdaterFactory from a double series.
        /// </summary>
        public static CalcSet psycologicCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var pc = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new KikanSeriesUpdaterFactory(series, pc);
            var names = ListModule.OfArray(new[] { ProcessorBase.toDblVSer("PsyCologic", pc) });
            return toCalcI2(prms, accpt, new PsycologicUpdateFunc(src), new PsycologicResetFunc(src), names, false);
        }

        /// <summary>
        /// Single output "Momentum", filled by DifferenceUpdaterFactory from a double series.
        /// </summary>
        public static CalcSet momentumCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var pc = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new DifferenceUpdaterFactory(series, pc);
            var names = ListModule.OfArray(new[] { ProcessorBase.toDblVSer("Momentum", pc) });
            return toCalcI2(prms, accpt, new MomentumUpdateFunc(src), new MomentumResetFunc(src), names, false);
        }

        internal static double ComputeAnnualizedVolatility(ISeries<double> src, int kikan, int term, Unit unit)
        {
            // Folds over the indices 0..kikan-1 starting from Some((0, 0)); the fold function can
            // turn the state into None, which ends in the 0.0 result below.
            var sums = ListModule.Fold<int, FSharpOption<Tuple<double, double>>>(
                new AnnualizedVolatilityFoldFunc(src),
                FSharpOption<Tuple<double, double>>.Some(Tuple.Create(0.0, 0.0)),
                ListModule.OfSeq(Enumerable.Range(0, Math.Max(kikan, 0))));
            if (sums != null)
            {
                // Item1 holds the running sum and Item2 the running sum of squares built up by the
                // fold.
                double sumSq = sums.Value.Item2;
                double sum = sums.Value.Item1;
                // Sample standard deviation from the sums: values 1, 2, 3 with kikan 3 give sum 6
                // and sumSq 14, so (3·14 − 36)/3/2 = 1 and sig = 1.
                double sig = Math.Sqrt((kikan * sumSq - sum * sum) / kikan / (kikan - 1));
                // term selects the scale from the table (0→1, 1→250, 2→50, 3→12); a term outside
                // 0..3 throws IndexOutOfRangeException.
                double factor = new[] { 1.0, 250.0, 50.0, 12.0 }[term];
                // Scales by the square root of the factor and converts to percent: sig 0.01 with
                // term 1 gives 0.01·√250·100 ≈ 15.81.
                return sig * Math.Sqrt(factor) * 100.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Single output "HisVol", filled by HisVolStepFunc from a double series.
        /// </summary>
        public static CalcSet hisVolCalcSet(Prms prms, ISeries src)
        {
            var series = (ISeries<double>)src;
            var his = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            FSharpFunc<Prms, FSharpFunc<bool, Unit>> accpt = new HisVolStepFunc(series, his);
            var names = ListModule.OfArray(new[] { ProcessorBase.toDblVSer("HisVol", his) });
            return toCalcI2(prms, accpt, new HisVolUpdateFunc(src), new HisVolResetFunc(src), names, false);
        }
    }
}
