/*
 * Builds chart indicator calculation sets and a few numeric helpers. Each public CalcSet method
 * casts its source to the element type it needs and allocates one SeriesPair of two new double
 * series per output. It hands those pairs to a calculation object, then passes that object to
 * toCalcI2 together with a getter, a setter over the source, a list of named output series and a
 * boolean flag, and returns toCalcI2's tuple. The calculation object and the output list hold the
 * same SeriesPair instances, so each output name is tied to the pair the calculation object
 * received. The fold helpers all start from a two-element zero accumulator, and the name helpers
 * build per-level output names.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using Trading.SeriesData;

namespace Trading.Chart
{
    public static partial class Techs
    {
        /// <summary>
        /// Needs srcs to hold at least two elements, both ISeries&lt;double&gt;. A shorter array
        /// throws IndexOutOfRangeException and any other element type throws InvalidCastException.
        /// Both sources reach the getter and setter as one array, while the single Diff output is
        /// backed by res, the same pair handed to DiffCalcClosure.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> diffCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries[] srcs)
        {
            var src1 = (ISeries<double>)srcs[0];
            var src2 = (ISeries<double>)srcs[1];
            var res = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new DiffCalcClosure(src1, src2, res);
            var ss = new ISeries[] { src1, src2 };
            return toCalcI2(prms,
                calc,
                new DiffValueGetter(ss),
                new DiffValueSetter(ss),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Diff", res), FSharpList<ProcessorBase.ValueSeries>.Empty),
                false);
        }
        /// <summary>
        /// The source must be an ISeries&lt;ChDatum&gt; or the cast throws. The last argument to
        /// toCalcI2 is true here; kaikiCalcSet is the only other factory in this class that passes
        /// true.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> testCalcWholeCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var chds = (ISeries<ChDatum>)src;
            var res = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            return toCalcI2(prms,
                new Rolling100Step(chds, res),
                new ChDatumCountGetter(chds),
                new ChDatumShiftSetter(chds),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("TestCalcWhole", res), FSharpList<ProcessorBase.ValueSeries>.Empty),
                true);
        }

        /// <summary>
        /// Adds cog(ser, cnt, uu) for uu = 0 to cnt - 1 and divides by the triangular number 1 + 2
        /// + ... + cnt, so cnt = 4 gives a divisor of 10. With cnt of zero or less both ranges are
        /// empty, and 0.0 / 0 yields NaN.
        /// </summary>
        public static double LinearWeightedMovingAverage(ISeries<ChDatum> ser, int cnt)
        {
            var uusum = default(double);
            var dsum = 0;
            // SeqModule.ToArray materialises the F# range 0 to cnt - 1, step 1, before the loop
            // runs.
            foreach (var uu in SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, cnt - 1))))
            {
                uusum += cog(ser, cnt, uu);
            }
            foreach (var uu in SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(1, 1, cnt))))
            {
                // checked makes an overflowing divisor throw OverflowException instead of
                // wrapping; cnt(cnt + 1) / 2 passes int.MaxValue from cnt = 65536.
                dsum = checked(dsum + uu);
            }
            // dsum is converted to double, so this is a floating-point division and not an integer
            // one.
            return uusum / dsum;
        }
        /// <summary>
        /// trs[0] is read as the current true range and atrs[1] as the previous ATR, so both series
        /// are indexed from the newest value back.
        /// </summary>
        public static double emaAtr(ISeries<double> trs, ISeries<double> atrs, int cnt)
        {
            // An atrs holding at most the slot for the current value means there is no earlier
            // ATR. The value is seeded with the simple
            // mean of the first cnt true ranges, so trs must hold at least cnt values. With cnt =
            // 0 the division gives NaN.
            if (atrs.Count <= 1)
            {
                var avsum = default(double);
                // Reads trs[0] to trs[cnt - 1]; a series with fewer than cnt values fails on the
                // indexer.
                foreach (var uu in SeqModule.ToArray(Operators.CreateSequence(Operators.OperatorIntrinsics.RangeInt32(0, 1, cnt - 1))))
                {
                    avsum = avsum + trs[uu];
                }
                return avsum / cnt;
            }
            else
            {
                var pre = atrs[1];
                // Exponential update with weight 2 / (cnt + 1), computed in double. For cnt = 14
                // the weight is 2/15 ≈ 0.133, so pre = 1.0 and trs[0] = 1.6 give 1.0 + 0.133 × 0.6
                // ≈ 1.08.
                return pre + 2.0 / (cnt + 1.0) * (trs[0] - pre);
            }
        }
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> averageNCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var src1 = (ISeries<double>)src;
            // MaNameMapper turns each of the five names into a (name, SeriesPair) tuple. The same
            // descs list goes both to AverageNClosure and, through AverageNValueMapper, to the
            // output list. Both therefore see the same tuples in the order Ma1 to Ma5.
            var descs = ListModule.Map<string, Tuple<string, ProcessorBase.SeriesPair<double>>>(new MaNameMapper(),
                FSharpList<string>.Cons("Ma1",
                    FSharpList<string>.Cons("Ma2",
                        FSharpList<string>.Cons("Ma3",
                            FSharpList<string>.Cons("Ma4",
                                FSharpList<string>.Cons("Ma5", FSharpList<string>.Empty)
                            )
                        )
                    )
                )
            );
            var calc = new AverageNClosure(src1, descs);
            // The upcast only changes the static type. The getter and setter receive the same
            // object as the closure.
            var ss = (ISeries)src1;
            return toCalcI2(prms,
                calc,
                new AverageNGetter(ss),
                new AverageNSetter(ss),
                ListModule.Map<Tuple<string, ProcessorBase.SeriesPair<double>>, ProcessorBase.ValueSeries>(new AverageNValueMapper(), descs),
                false);
        }
        /// <summary>
        /// Three outputs, RCI1 to RCI3, are backed by res1 to res3, which go to Rci3Closure in that
        /// same order.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> rci3CalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var src1 = (ISeries<double>)src;
            var res1 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res3 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new Rci3Closure(src1, res1, res2, res3);
            var ss = (ISeries)src1;
            return toCalcI2(prms,
                calc,
                new Rci3Getter(ss),
                new Rci3Setter(ss),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("RCI1", res1),
                    FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("RCI2", res2),
                        FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("RCI3", res3), FSharpList<ProcessorBase.ValueSeries>.Empty))),
                false);
        }
        /// <summary>
        /// res1 backs Momentum and res2 backs Signal, matching the order in which both are passed
        /// to MomentumClosure.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> momentumSgCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var src1 = (ISeries<double>)src;
            var res1 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new MomentumClosure(src1, res1, res2);
            var ss = (ISeries)src1;
            return toCalcI2(prms,
                calc,
                new MomentumGetter(ss),
                new MomentumSetter(ss),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Momentum", res1),
                    FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Signal", res2), FSharpList<ProcessorBase.ValueSeries>.Empty)),
                false);
        }
        /// <summary>
        /// Needs an ISeries&lt;ChDatum&gt;. The six pairs go to AdxParamBinder as res1 to res6 and
        /// are published in that order as +DI, -DI, ADX1, ADXR1, ADX2 and ADXR2. Reordering one
        /// list without the other swaps the values shown under those names.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> dmiModCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var src1 = (ISeries<ChDatum>)src;
            var res1 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res3 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res4 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res5 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res6 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new AdxParamBinder(src1, res1, res2, res3, res4, res5, res6);
            var ss1 = (ISeries)src1;
            return toCalcI2(prms,
                calc,
                new DmiModGetter(ss1),
                new DmiModSetter(ss1),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("+DI", res1),
                    FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("-DI", res2),
                        FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ADX1", res3),
                            FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ADXR1", res4),
                                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ADX2", res5),
                                    FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ADXR2", res6), FSharpList<ProcessorBase.ValueSeries>.Empty)))))),
                false);
        }
        /// <summary>
        /// ROC1 and ROC2 are backed by res1 and res2, given to Roc2Closure in the same order.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> roc2CalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var src1 = (ISeries<double>)src;
            var res1 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var res2 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new Roc2Closure(src1, res1, res2);
            var ss = (ISeries)src1;
            return toCalcI2(prms,
                calc,
                new Roc2Getter(ss),
                new Roc2Setter(ss),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ROC1", res1),
                    FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("ROC2", res2), FSharpList<ProcessorBase.ValueSeries>.Empty)),
                false);
        }
        /// <summary>
        /// There is a single StandardDeviation output. The getter and setter are the Six variants
        /// and take the source as a plain ISeries.
        /// </summary>
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> standardDeviationCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var src1 = (ISeries<double>)src;
            var res1 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new StandardDeviationParamBinder(src1, res1);
            var ss = (ISeries)src1;
            return toCalcI2(prms,
                calc,
                new SeriesCountGetterSix(ss),
                new SeriesShiftSetterSix(ss),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("StandardDeviation", res1), FSharpList<ProcessorBase.ValueSeries>.Empty),
                false);
        }
        /// <summary>
        /// Builds a band output name from level i and direction flag. For example, i = 2 gives
        /// ATRChannelSigma2 for a positive flag and ATRChannelSigma2m otherwise; a flag of exactly
        /// 0.0 also gets the m suffix.
        /// </summary>
        internal static string AtrChannelSigmaName(int i, double flag) => string.Concat("ATRChannelSigma", flag > 0.0 ? i.ToString() : string.Concat(i.ToString(), "m"));
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> atrChannelCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var chd1 = (ISeries<ChDatum>)src;
            var res1 = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            // Collect runs AtrChannelLevelExpander on 1.0 and then on -1.0 and concatenates the
            // lists returned. All tuples for the positive direction therefore come before those
            // for the negative one.
            var numbers = ListModule.Collect<double, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new AtrChannelLevelExpander(),
                FSharpList<double>.Cons(1.0, FSharpList<double>.Cons(-1.0, FSharpList<double>.Empty)));
            var tresult = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var result = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            var calc = new AtrBandsFactory(chd1, res1, numbers, tresult, result);
            var ss1 = (ISeries)chd1;
            // The outputs start with Lma, Tr and Atr, backed by res1, tresult and result. They are
            // followed by one entry per tuple in numbers, in the same order as numbers.
            return toCalcI2(prms,
                calc,
                new AtrChannelGetter(ss1),
                new AtrChannelSetter(ss1),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Lma", res1),
                    FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Tr", tresult),
                        FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Atr", result),
                            ListModule.Map<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>(new AtrChannelValueMapper(), numbers)))),
                false);
        }
        /// <summary>
        /// Folds list through PatternSumFolder, starting from the two-element accumulator [0.0;
        /// 0.0]. An empty list returns that accumulator unchanged.
        /// </summary>
        internal static FSharpList<double> CollectPatternSums(ISeries<ChDatum> src, int avDay, double dSumY, int baseIndex, FSharpList<int> list) => ListModule.Fold<int, FSharpList<double>>(
            new PatternSumFolder(src, avDay, dSumY, baseIndex),
            FSharpList<double>.Cons(0.0, FSharpList<double>.Cons(0.0, FSharpList<double>.Empty)),
            list
        );
        /// <summary>
        /// Same naming rule as AtrChannelSigmaName with a KaikiSigma prefix, so i = 1 with a
        /// negative flag gives KaikiSigma1m.
        /// </summary>
        internal static string KaikiSigmaName(int i, double flag) => string.Concat("KaikiSigma", flag > 0.0 ? i.ToString() : string.Concat(i.ToString(), "m"));
        public static Tuple<ProcessorBase.CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>> kaikiCalcSet(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
        {
            var chd1 = (ISeries<ChDatum>)src;
            var result = new ProcessorBase.SeriesPair<double>(new Series<double>(), new Series<double>());
            // As in atrChannelCalcSet, KaikiLevelExpander's tuples for 1.0 come before those for
            // -1.0, and this list is shared by CenterBandsFactory and the outputs.
            var numbers = ListModule.Collect<double, Tuple<ProcessorBase.SeriesPair<double>, int, double>>(new KaikiLevelExpander(),
                FSharpList<double>.Cons(1.0, FSharpList<double>.Cons(-1.0, FSharpList<double>.Empty)));
            var calc = new CenterBandsFactory(chd1, result, numbers);
            // Kaiki comes first, then one output per tuple in numbers, mapped by
            // CorValueSeriesMapper. The getter and setter take the ISeries<ChDatum> directly
            // rather than an upcast copy of the reference.
            return toCalcI2(prms,
                calc,
                new ChSeriesCountGetter(chd1),
                new ChSeriesShiftSetter(chd1),
                FSharpList<ProcessorBase.ValueSeries>.Cons(ProcessorBase.toDblVSer("Kaiki", result),
                    ListModule.Map<Tuple<ProcessorBase.SeriesPair<double>, int, double>, ProcessorBase.ValueSeries>(new CorValueSeriesMapper(), numbers)),
                true);
        }
        /// <summary>
        /// Same fold shape as CollectPatternSums, using ForwardFoldAccumulator. An empty list
        /// yields [0.0; 0.0].
        /// </summary>
        internal static FSharpList<double> FoldSeriesSums(ISeries<ChDatum> src, FSharpList<int> list) => ListModule.Fold<int, FSharpList<double>>(
            new ForwardFoldAccumulator(src),
            FSharpList<double>.Cons(0.0, FSharpList<double>.Cons(0.0, FSharpList<double>.Empty)),
            list
        );
        /// <summary>
        /// Differs from FoldSeriesSums only in using BackwardFoldAccumulator. An empty list again
        /// yields [0.0; 0.0].
        /// </summary>
        internal static FSharpList<double> FoldSeriesTotals(ISeries<ChDatum> src, FSharpList<int> list) => ListModule.Fold<int, FSharpList<double>>(
            new BackwardFoldAccumulator(src),
            FSharpList<double>.Cons(0.0, FSharpList<double>.Cons(0.0, FSharpList<double>.Empty)),
            list
        );
    }
}
