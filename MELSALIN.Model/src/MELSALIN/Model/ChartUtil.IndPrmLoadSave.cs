/*
 * Loads the chart indicator property list from the stored JSON file and supplies the small F#
 * function objects that look up, filter and fold saved indicator parameter values. Saved
 * parameters are nested as indicator key, then entries per DataType, then (parameter key, value)
 * pairs; the finders walk that nesting, first matching the DataType and then the parameter key,
 * and return an option. On the save side, IndPrmToSave keeps only parameters whose two values
 * differ, and SavePrmFold merges each result into a map keyed by indicator. SeriesPlotInfoUpdater
 * rewrites a plot entry when a binding with the same series key list exists.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;


using static Trading.Chart.BaseTypes;
using Trading.Chart.Proto;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using MELSALIN.Common;
using MELSALIN.Model;
using static MELSALIN.Model.Storage;

namespace MELSALIN.Model
{
    public static partial class ChartUtil
    {
        internal sealed partial class IndPropsLoader : FSharpFunc<Unit, ChIndProp[]>
        {
            /// <summary>
            /// Returns the parsed property array, or an empty array when the file is absent, fails
            /// to parse or any step throws. Each failure is logged as an error first, so callers
            /// never get null and never see an exception from here.
            /// </summary>
            public override ChartUtil.ChIndProp[] Invoke(Unit unitVar)
            {
                try
                {
                    // The storage manager comes from the service locator on every call, so the
                    // file is re-read each time this closure is invoked rather than cached.
                    IStorageMgr storageMgr = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<IStorageMgr>(MELSALIN.Services.resolveByType(typeof(IStorageMgr)));
                    // ReadAsString gives an F# option; None is represented as null, which is why
                    // the next check compares with null instead of using IsSome.
                    FSharpOption<string> content = storageMgr.ReadAsString("chartIndProps.json");
                    if (content != null)
                    {
                        string str1 = content.Value;
                        // Deserializes to a raw JToken first, then applies the array parser built
                        // from indPropParser, which returns a result union instead of throwing on
                        // shape errors. Malformed JSON text still throws in DeserializeObject and
                        // ends up in the catch below.
                        JsonParseUtil.JsonParseResult<ChartUtil.ChIndProp[]> jsonParseResult = JsonParseUtil.arrayAs<ChartUtil.ChIndProp>(ChartUtil.indPropParser).item.Invoke(JsonConvert.DeserializeObject<JToken>(str1));
                        // The union has an error case and a success case; once the error case is
                        // ruled out, the cast to the success case below cannot fail.
                        if (jsonParseResult is JsonParseUtil.JsonParseResult<ChartUtil.ChIndProp[]>.JParseError parseError)
                        {
                            string str2 = parseError.item1;
                            Log.logF.Invoke(Log.LogType.LTERR, (str2));
                            return new ChartUtil.ChIndProp[0];
                        }
                        return ((JsonParseUtil.JsonParseResult<ChartUtil.ChIndProp[]>.JParseSuccess)(object)jsonParseResult).item1;
                    }
                    // Reached only when storage returned None for the file name.
                    string str = string.Concat("indProps:", "failed to read chartIndProp.json");
                    Log.logF.Invoke(Log.LogType.LTERR, (str));
                    return new ChartUtil.ChIndProp[0];
                }
                catch (Exception ex)
                {
                    // The full exception text, including the stack trace, goes to the log under
                    // the same "indProps:" prefix used above.
                    Log.logF.Invoke(Log.LogType.LTERR, ("indProps:" + ex.ToString()));
                    return new ChartUtil.ChIndProp[0];
                }
            }
        }
        /// <summary>
        /// Predicate for finding an indicator property whose indKey2 equals the captured key,
        /// compared ordinally with the static string.Equals.
        /// </summary>
        [Serializable]
       internal sealed class IndKeyMatch : FSharpFunc<ChartUtil.ChIndProp, bool>
        {
            public string indKey;

            [DebuggerNonUserCode]
            internal IndKeyMatch(string indKey) => this.indKey = indKey;

            /// <summary>
            /// Static string.Equals treats two nulls as equal, but a null property p would throw
            /// here.
            /// </summary>
            public override bool Invoke(ChartUtil.ChIndProp p) => string.Equals(p.indKey2, this.indKey);
        }
        /// <summary>
        /// Predicate matching a parameter property by its paramKey, using the same ordinal
        /// comparison as IndKeyMatch.
        /// </summary>
        [Serializable]
       internal sealed class PrmKeyMatch : FSharpFunc<ChartUtil.ChPrmProp, bool>
        {
            public string pKey;

            [DebuggerNonUserCode]
            internal PrmKeyMatch(string pKey) => this.pKey = pKey;

            public override bool Invoke(ChartUtil.ChPrmProp p) => string.Equals(p.paramKey, this.pKey);
        }
        /// <summary>
        /// Predicate selecting the (DataType, parameter pairs) entry whose DataType is structurally
        /// equal to the captured one.
        /// </summary>
        [Serializable]
       internal sealed class DTypeMatch : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, bool>
        {
            public DataType dType;

            [DebuggerNonUserCode]
            internal DTypeMatch(DataType dType) => this.dType = dType;

            /// <summary>
            /// Passing GenericEqualityComparer gives the same structural comparison as F# "=", not
            /// reference equality.
            /// </summary>
            public override bool Invoke(Tuple<DataType, Tuple<string, double>[]> x) => this.dType.Equals((object)x.Item1, LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Same structural DataType test as DTypeMatch, but taking a bare DataType, so it can be
        /// combined with DTypeFuncMatch.
        /// </summary>
        [Serializable]
        internal sealed class DataTypeEqualityMatcher : FSharpFunc<DataType, bool>
        {
            public DataType ExpectedDataType;

            [DebuggerNonUserCode]
            internal DataTypeEqualityMatcher(DataType expectedDataType) => this.ExpectedDataType = expectedDataType;

            public override bool Invoke(DataType y) => this.ExpectedDataType.Equals((object)y, LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Adapts any DataType predicate so it can run on a (DataType, pairs) entry by testing only
        /// its first item.
        /// </summary>
        [Serializable]
        internal sealed class DTypeFuncMatch : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, bool>
        {
            public FSharpFunc<DataType, bool> func2;

            [DebuggerNonUserCode]
            internal DTypeFuncMatch(FSharpFunc<DataType, bool> func2) => this.func2 = func2;

            public override bool Invoke(Tuple<DataType, Tuple<string, double>[]> x) => this.func2.Invoke(x.Item1);
        }
        /// <summary>
        /// Turns a found (key, value) pair into Some value, for use as the binder in Option.bind
        /// after a TryFind.
        /// </summary>
        [Serializable]
       internal sealed class SeriesValueOption : FSharpFunc<Tuple<string, double>, FSharpOption<double>>
        {
            [DebuggerNonUserCode]
            internal SeriesValueOption()
            {
            }

            public override FSharpOption<double> Invoke(Tuple<string, double> _arg3) => FSharpOption<double>.Some(_arg3.Item2);
        }
        /// <summary>
        /// Ordinal equality test against a fixed key, used to match parameter keys.
        /// </summary>
        [Serializable]
       internal sealed class StringEqualsMatcher : FSharpFunc<string, bool>
        {
            public string ExpectedKey;

            [DebuggerNonUserCode]
            internal StringEqualsMatcher(string expectedKey) => this.ExpectedKey = expectedKey;

            public override bool Invoke(string y) => string.Equals(this.ExpectedKey, y);
        }
        /// <summary>
        /// Lifts a string predicate onto a (key, value) pair by testing the key only.
        /// </summary>
        [Serializable]
        internal sealed class TupleKeyAdapter : FSharpFunc<Tuple<string, double>, bool>
        {
            public FSharpFunc<string, bool> func2;

            [DebuggerNonUserCode]
            internal TupleKeyAdapter(FSharpFunc<string, bool> func2) => this.func2 = func2;

            public override bool Invoke(Tuple<string, double> x) => this.func2.Invoke(x.Item1);
        }
        /// <summary>
        /// Looks up one parameter's saved value inside a single DataType entry, ignoring which
        /// DataType the entry has.
        /// </summary>
        [Serializable]
        internal sealed class FindParamValue : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, FSharpOption<double>>
        {
            public ChPrmProp Prm;

            [DebuggerNonUserCode]
            internal FindParamValue(ChPrmProp prm) => this.Prm = prm;

            /// <summary>
            /// TryFind takes the first pair whose key equals Prm.paramKey, and Bind unwraps its
            /// value; with no match TryFind gives None and Bind passes None through. Example: pairs
            /// [("len", 14.0), ("mult", 2.0)] with paramKey "mult" yield Some 2.0, and paramKey
            /// "shift" yields None.
            /// </summary>
            public override FSharpOption<double> Invoke(Tuple<DataType, Tuple<string, double>[]> _arg2)
            {
                Tuple<string, double>[] x = _arg2.Item2;
                SeriesValueOption instance = new ChartUtil.SeriesValueOption();
                string x1 = Prm.paramKey;
                FSharpFunc<string, bool> func2 = new ChartUtil.StringEqualsMatcher(x1);
                return OptionModule.Bind<Tuple<string, double>, double>((FSharpFunc<Tuple<string, double>, FSharpOption<double>>)instance, ArrayModule.TryFind<Tuple<string, double>>((FSharpFunc<Tuple<string, double>, bool>)new ChartUtil.TupleKeyAdapter(func2), x));
            }
        }
        [Serializable]
       internal sealed class SeriesValueOptionAlt : FSharpFunc<Tuple<string, double>, FSharpOption<double>>
        {
            [DebuggerNonUserCode]
            internal SeriesValueOptionAlt()
            {
            }

            public override FSharpOption<double> Invoke(Tuple<string, double> _arg7) => FSharpOption<double>.Some(_arg7.Item2);
        }
        [Serializable]
       internal sealed class StringEqualsMatcherAlt : FSharpFunc<string, bool>
        {
            public string ExpectedSeriesKey;

            [DebuggerNonUserCode]
            internal StringEqualsMatcherAlt(string expectedSeriesKey) => this.ExpectedSeriesKey = expectedSeriesKey;

            public override bool Invoke(string y) => string.Equals(this.ExpectedSeriesKey, y);
        }
        [Serializable]
        internal sealed class TupleKeyAdapterAlt : FSharpFunc<Tuple<string, double>, bool>
        {
            public FSharpFunc<string, bool> func2;

            [DebuggerNonUserCode]
            internal TupleKeyAdapterAlt(FSharpFunc<string, bool> func2) => this.func2 = func2;

            public override bool Invoke(Tuple<string, double> x) => this.func2.Invoke(x.Item1);
        }
        /// <summary>
        /// Same lookup as FindParamValue, built from the Alt helper classes; SavedPrmValue uses it
        /// as the second stage of its two-level search.
        /// </summary>
        [Serializable]
        internal sealed class FindParamValueOfSeries : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, FSharpOption<double>>
        {
            public ChPrmProp Prm;

            [DebuggerNonUserCode]
            internal FindParamValueOfSeries(ChPrmProp prm) => this.Prm = prm;

            /// <summary>
            /// Only the pair array is read; the DataType in Item1 is assumed to have already been
            /// matched by the caller.
            /// </summary>
            public override FSharpOption<double> Invoke(Tuple<DataType, Tuple<string, double>[]> _arg6)
            {
                Tuple<string, double>[] x = _arg6.Item2;
                SeriesValueOptionAlt instance = new ChartUtil.SeriesValueOptionAlt();
                string x1 = Prm.paramKey;
                FSharpFunc<string, bool> func2 = new ChartUtil.StringEqualsMatcherAlt(x1);
                return OptionModule.Bind<Tuple<string, double>, double>((FSharpFunc<Tuple<string, double>, FSharpOption<double>>)instance, ArrayModule.TryFind<Tuple<string, double>>((FSharpFunc<Tuple<string, double>, bool>)new ChartUtil.TupleKeyAdapterAlt(func2), x));
            }
        }
        /// <summary>
        /// Structural DataType match, the first stage of SavedPrmValue's search.
        /// </summary>
        [Serializable]
       internal sealed class DataTypeTupleMatcherAlt : FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, bool>
        {
            public DataType dType;

            [DebuggerNonUserCode]
            internal DataTypeTupleMatcherAlt(DataType dType) => this.dType = dType;

            public override bool Invoke(Tuple<DataType, Tuple<string, double>[]> x) => this.dType.Equals((object)x.Item1, LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Finds a parameter's saved value for one DataType within one indicator's saved record.
        /// </summary>
        [Serializable]
       internal sealed class SavedPrmValue : FSharpFunc<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>, FSharpOption<double>>
        {
            public DataType dType;
            public ChPrmProp Prm;

            [DebuggerNonUserCode]
            internal SavedPrmValue(DataType dType, ChPrmProp prm)
            {
                this.dType = dType;
                this.Prm = prm;
            }

            /// <summary>
            /// Item1, the indicator key, is not checked here; the record is expected to have been
            /// picked already, for instance with IndKeyTupleMatcher. The result is None if either
            /// no entry has dType or that entry lacks the parameter key.
            /// </summary>
            public override FSharpOption<double> Invoke(Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]> _arg5)
            {
                Tuple<DataType, Tuple<string, double>[]>[] x = _arg5.Item2;
                // Two chained option steps: first TryFind the entry for dType, then bind it
                // through FindParamValueOfSeries. Example: entries [(Daily, [("len", 20.0)])] with
                // dType Daily and paramKey "len" give Some 20.0, while dType Weekly gives None at
                // the first step.
                return OptionModule.Bind<Tuple<DataType, Tuple<string, double>[]>, double>((FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, FSharpOption<double>>)new ChartUtil.FindParamValueOfSeries(Prm), ArrayModule.TryFind<Tuple<DataType, Tuple<string, double>[]>>((FSharpFunc<Tuple<DataType, Tuple<string, double>[]>, bool>)new ChartUtil.DataTypeTupleMatcherAlt(dType), x));
            }
        }
        /// <summary>
        /// Selects a saved indicator record by its key, ordinal comparison.
        /// </summary>
        [Serializable]
       internal sealed class IndKeyTupleMatcher : FSharpFunc<Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>, bool>
        {
            public string indKey;

            [DebuggerNonUserCode]
            internal IndKeyTupleMatcher(string indKey) => this.indKey = indKey;

            public override bool Invoke(Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]> x) => string.Equals(this.indKey, x.Item1);
        }
        /// <summary>
        /// Maps an indicator key to a pair of that key and its parameter info list, so the result
        /// can feed a keyed lookup.
        /// </summary>
        [Serializable]
       internal sealed class SavedParamsBuilder : FSharpFunc<string, Tuple<string, FSharpList<Tuple<string, ChartUtil.ChPrmInfo>>>>
        {
            public DataType dType;
            public Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms;

            [DebuggerNonUserCode]
            internal SavedParamsBuilder(DataType dType, Tuple<string, Tuple<DataType, Tuple<string, double>[]>[]>[] savedPrms)
            {
                this.dType = dType;
                this.savedPrms = savedPrms;
            }

            /// <summary>
            /// All of the work is done by ToPrmInfoList with the captured dType and full
            /// saved-parameter array; this class only pairs the result with the key.
            /// </summary>
            public override Tuple<string, FSharpList<Tuple<string, ChartUtil.ChPrmInfo>>> Invoke(string indKey) => new Tuple<string, FSharpList<Tuple<string, ChartUtil.ChPrmInfo>>>(indKey, ChartUtil.ToPrmInfoList(indKey, this.dType, this.savedPrms));
        }
        /// <summary>
        /// Despite its name, it keeps parameters that are not hidden; the two doubles in the tuple
        /// are ignored.
        /// </summary>
        [Serializable]
       internal sealed class InvertedParamFilter : FSharpFunc<Tuple<ChartUtil.ChPrmProp, double, double>, bool>
        {
            [DebuggerNonUserCode]
            internal InvertedParamFilter()
            {
            }

            public override bool Invoke(Tuple<ChartUtil.ChPrmProp, double, double> tupledArg)
            {
                ChartUtil.ChPrmProp item1 = tupledArg.Item1;
                double num1 = tupledArg.Item2;
                double num2 = tupledArg.Item3;
                return !item1.isHidden;
            }
        }
        /// <summary>
        /// Keeps a parameter only when its two values differ, so parameters whose values match are
        /// not written to the save.
        /// </summary>
        [Serializable]
       internal sealed class UnequalRangeFilter : FSharpFunc<Tuple<string, System.Tuple<double, double>>, bool>
        {
            [DebuggerNonUserCode]
            internal UnequalRangeFilter()
            {
            }

            public override bool Invoke(Tuple<string, System.Tuple<double, double>> tupledArg)
            {
                string item1 = tupledArg.Item1;
                System.Tuple<double, double> tuple = tupledArg.Item2;
                double num1 = tuple.Item1;
                double num2 = tuple.Item2;
                // With IEEE comparison, a NaN on either side makes the values unequal, so such
                // parameters are kept. Example: (14.0, 14.0) is dropped and (14.0, 20.0) is kept.
                return !(num1 == num2);
            }
        }
        /// <summary>
        /// Converts one indicator's (key, (a, b)) parameter list into the (key, value) pairs that
        /// are saved, after dropping parameters with equal values.
        /// </summary>
        [Serializable]
       internal sealed class IndPrmToSave : FSharpFunc<Tuple<string, Tuple<string, System.Tuple<double, double>>[]>, Tuple<string, Tuple<string, double>[]>>
        {
            [DebuggerNonUserCode]
            internal IndPrmToSave()
            {
            }

            public override Tuple<string, Tuple<string, double>[]> Invoke(Tuple<string, Tuple<string, System.Tuple<double, double>>[]> tupledArg)
            {
                string a = tupledArg.Item1;
                Tuple<string, System.Tuple<double, double>>[] array1 = tupledArg.Item2;
                string x = a;
                // Filter builds a new array and leaves the input untouched; the order of the
                // remaining parameters is kept.
                Tuple<string, System.Tuple<double, double>>[] array2 = ArrayModule.Filter<Tuple<string, System.Tuple<double, double>>>(new ChartUtil.UnequalRangeFilter(), array1);
                if (array2 == null)
                    throw new ArgumentNullException("array");
                Tuple<string, double>[] tuple1Array = new Tuple<string, double>[array2.Length];
                string tuple1i1 = x;
                for (int index = 0; index < tuple1Array.Length; ++index)
                    tuple1Array[index] = ChartUtil.ToSavedPrm(array2[index].Item1, array2[index].Item2);
                return new Tuple<string, Tuple<string, double>[]>(tuple1i1, tuple1Array);
            }
        }
        /// <summary>
        /// Two-argument map filter that keeps indicators with at least one DataType entry; the key
        /// is ignored. A null array would throw.
        /// </summary>
        [Serializable]
       internal sealed class NonEmptySeriesPredicate : OptimizedClosures.FSharpFunc<string, Tuple<DataType, Tuple<string, double>[]>[], bool>
        {
            [DebuggerNonUserCode]
            internal NonEmptySeriesPredicate()
            {
            }

            public override bool Invoke(string _arg5, Tuple<DataType, Tuple<string, double>[]>[] dps) => dps.Length > 0;
        }
        /// <summary>
        /// Two-argument map filter that keeps DataType entries with at least one parameter pair.
        /// </summary>
        [Serializable]
       internal sealed class NonEmptyParamPredicate : OptimizedClosures.FSharpFunc<DataType, Tuple<string, double>[], bool>
        {
            [DebuggerNonUserCode]
            internal NonEmptyParamPredicate()
            {
            }

            public override bool Invoke(DataType _arg4, Tuple<string, double>[] ps) => ps.Length > 0;
        }
        /// <summary>
        /// Fold step that merges one indicator's parameters for the captured DataType into the map
        /// of all saved parameters.
        /// </summary>
        [Serializable]
       internal sealed class SavePrmFold :
                     OptimizedClosures.FSharpFunc<
                                     FSharpMap<string
                                                   , Tuple<DataType, Tuple<string, double>[]>[]>
                                    , Tuple<string, Tuple<string, double>[]>
                                    , FSharpMap<string, Tuple<DataType, Tuple<string, double>[]>[]>>
        {
            public DataType dType;

            [DebuggerNonUserCode]
            internal SavePrmFold(DataType dType) => this.dType = dType;

            /// <summary>
            /// Returns a new map, leaving sPrms unchanged. The indicator's existing entries are
            /// loaded, the entry for dType is replaced by par, empty entries are dropped, and the
            /// result is stored back under the key.
            /// </summary>
            public override FSharpMap<string, Tuple<DataType, Tuple<string, double>[]>[]> Invoke(
                                        FSharpMap<string, Tuple<DataType, Tuple<string, double>[]>[]> sPrms
                                        , Tuple<string, Tuple<string, double>[]> tupledArg)
            {
                string key = tupledArg.Item1;
                Tuple<string, double>[] par = tupledArg.Item2;
                NonEmptyParamPredicate instance = new ChartUtil.NonEmptyParamPredicate();
                // A key with nothing saved yet starts from an empty per-DataType map.
                FSharpOption<Tuple<DataType, Tuple<string, double>[]>[]> path = MapModule.TryFind<string, Tuple<DataType, Tuple<string, double>[]>[]>(key, sPrms);
                // OfArray keeps the last entry when a DataType repeats, so after this step each
                // DataType appears once.
                FSharpMap<DataType, Tuple<string, double>[]> _map =
                (path == null ? MapModule.Empty<DataType, Tuple<string, double>[]>()
                 : MapModule.OfArray<DataType, Tuple<string, double>[]>(path.Value));
                // Adding par replaces any earlier value for dType. Filtering then removes empty
                // lists, so passing an empty par deletes that DataType. ToArray returns entries
                // sorted by DataType. Example: "MA" holding [(Daily, [("len", 20.0)])] folded with
                // ("MA", []) for Daily leaves "MA" mapped to an empty array.
                Tuple<DataType, Tuple<string, double>[]>[] array
                    = MapModule.ToArray<DataType,Tuple<string, double>[]>
                                                    (MapModule.Filter<DataType, Tuple<string, double>[]>(instance, _map.Add(dType, par)));
                // The key stays in the map even when its array ends up empty;
                // NonEmptySeriesPredicate is the filter that tests for that case.
                return sPrms.Add(key, array);
            }
        }
        /// <summary>
        /// Produces a random value centred on zero from the shared random source.
        /// </summary>
        [Serializable]
        internal sealed class RandomOffsetGenerator : FSharpFunc<Unit, double>
        {
            [DebuggerNonUserCode]
            internal RandomOffsetGenerator()
            {
            }

            /// <summary>
            /// NextDouble is in [0, 1), so the result lies in [-50, 50). Example: 0.8 gives (0.8 -
            /// 0.5) * 100 = 30.
            /// </summary>
            public override double Invoke(Unit a) => (Trading.Chart.Proto.Common.SharedRandom.NextDouble() - 0.5) * 100.0;
        }
        [Serializable]
        internal sealed class PlaceholderDoubleSource : FSharpFunc<Unit, double>
        {
            [DebuggerNonUserCode]
            internal PlaceholderDoubleSource()
            {
            }

            /// <summary>Gives NaN, the value this chart data stands in with where there is none.</summary>
            public override double Invoke(Unit a) => Double.NaN;
        }
        /// <summary>
        /// Predicate comparing a series key list with the captured one structurally, so both lists
        /// need the same strings in the same order.
        /// </summary>
        [Serializable]
        internal sealed class StringListEquals : FSharpFunc<FSharpList<string>, bool>
        {
            public FSharpList<string> ExpectedKeys;

            [DebuggerNonUserCode]
            internal StringListEquals(FSharpList<string> expectedKeys) => this.ExpectedKeys = expectedKeys;

            public override bool Invoke(FSharpList<string> y) => this.ExpectedKeys.Equals((object)y, LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Lifts a key-list predicate onto a (key list, string) binding by testing the list only.
        /// </summary>
        [Serializable]
        internal sealed class StringListTupleAdapter : FSharpFunc<Tuple<FSharpList<string>, string>, bool>
        {
            public FSharpFunc<FSharpList<string>, bool> func2;

            [DebuggerNonUserCode]
            internal StringListTupleAdapter(FSharpFunc<FSharpList<string>, bool> func2) => this.func2 = func2;

            public override bool Invoke(Tuple<FSharpList<string>, string> x) => this.func2.Invoke(x.Item1);
        }
        /// <summary>
        /// Rewrites a series plot entry with the string from the first binding whose key list
        /// equals the entry's BindSeriesKeys.
        /// </summary>
        [Serializable]
        internal sealed class SeriesPlotInfoUpdater : FSharpFunc<Trading.Chart.BaseTypes.SeriesPlotInfo, Trading.Chart.BaseTypes.SeriesPlotInfo>
        {
            public FSharpList<Tuple<FSharpList<string>, string>> Bindings;

            [DebuggerNonUserCode]
            internal SeriesPlotInfoUpdater(FSharpList<Tuple<FSharpList<string>, string>> bindings) => this.Bindings = bindings;

            public override Trading.Chart.BaseTypes.SeriesPlotInfo Invoke(Trading.Chart.BaseTypes.SeriesPlotInfo sp)
            {
                // The matcher captures this entry's key list, so a new predicate is built for each
                // SeriesPlotInfo.
                FSharpFunc<FSharpList<string>, bool> instance = new ChartUtil.StringListEquals(sp.BindSeriesKeys);
                FSharpOption<Tuple<FSharpList<string>, string>> source = ListModule.TryFind<Tuple<FSharpList<string>, string>>((FSharpFunc<Tuple<FSharpList<string>, string>, bool>)new ChartUtil.StringListTupleAdapter(instance), this.Bindings);
                // Bindings are searched in list order; when several have the same key list, only
                // the first one is applied.
                if (source != null)
                {
                    FSharpOption<Tuple<FSharpList<string>, string>> fsharpOption = source;
                    // The keys, Plot and Enable are copied unchanged; only the last constructor
                    // argument takes the binding's string.
                    return new Trading.Chart.BaseTypes.SeriesPlotInfo(sp.BindSeriesKeys, sp.Plot, sp.Enable, fsharpOption.Value.Item2);
                }
                // With no matching binding, the original instance is returned as it is, not a
                // copy.
                return sp;
            }
        }
        [Serializable]
        internal sealed partial class PlotColorSelector : FSharpFunc<Trading.Chart.BaseTypes.SeriesPlotInfo, FSharpOption<FSharpFunc<Unit, MisaNo.UI.Primitive.Color>>>
        {
            /// <summary>
            /// The constructor captures no state, so every instance behaves alike.
            /// </summary>
            [DebuggerNonUserCode]
            internal PlotColorSelector()
            {
            }
        }
    }
}
