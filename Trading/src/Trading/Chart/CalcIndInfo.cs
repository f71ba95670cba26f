/*
 * Gives chart code one static entry point onto the indicator catalogue in
 * ChartGlobals.IndicatorCatalog and onto the curried calculation closures stored there. The
 * properties read the catalogue on every access and keep no copy, and indDic is the only one that
 * can be assigned. keyToCalcIndiInfo looks an indicator key up in indDic and follows that info's
 * calcKeyValue into calcDic. It wraps the calculation it finds in CalcSetInnerCurryFactory, which
 * takes a parameter list and returns a CalcSetSeriesAdapter that takes the typed series. The
 * nested FSharpFunc subclasses are the closures themselves: two-argument factories that forward a
 * parameter list and a series to a Techs function, an array-taking variant, tuple reshapers for
 * map and list entries, and factories that build a default Color on demand. Every calculation has
 * one shape: parameters first, series second, returning a CalcSetInner paired with a function from
 * a new parameter list to a CalcSetInner.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo;
using MisaNo.SeriesData;
using MisaNo.UI.Primitive;
using static Trading.Chart.ProcessorBase;
using static Trading.Chart.BaseTypes;
using App.Charting;
using ChartGlobals = App.Charting;

namespace Trading.Chart
{
    public static partial class CalcIndInfo
    {
        #region BOILER_CODE

        #region Util Methods

        /// <summary>
        /// Single-series calculations by calculation key. Each value pairs a curried calculation
        /// with its technical name. The calculation takes a parameter list, then an ISeries. Each
        /// parameter is a name paired with a boxed value and a TypeOfValue tag. Because the value
        /// is typed object, the compiler cannot check it against its tag.
        /// </summary>
        public static FSharpMap<string, Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>> calcDic
        {
            // FSharpMap is immutable, so no caller can add, remove or replace entries through the
            // map returned here. A new calculation becomes visible only when the catalogue itself
            // holds a map that contains it.
            get
            {
                // Reads through to ChartGlobals.IndicatorCatalog on every access. Nothing is
                // cached here, so a catalogue whose map has been replaced is seen at once.
                return ChartGlobals.IndicatorCatalog.SingleSeriesCalcsByName;
            }
        }
        
        /// <summary>
        /// Multi-series calculations by calculation key. They take an ISeries array in place of one
        /// ISeries, and unlike calcDic the value carries no technical name.
        /// </summary>
        public static FSharpMap<string, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>> mdnCalcDic
        {
            // This reads through like calcDic, but over a different map, so a key may sit in one
            // map, both or neither. DiffCalcSetArrayFactory's ISeries-array shape fits only this
            // map's value type.
            get
            {
                // As with calcDic, the returned FSharpMap cannot be changed in place, so code
                // holding it keeps a fixed set of calculations even if the catalogue later exposes
                // a different map.
                return ChartGlobals.IndicatorCatalog.MultiSeriesCalcsByName;
            }
        }
        /// <summary>
        /// The series a plot holds until it is bound to its value series: an empty one.
        /// </summary>
        public static Series<double> nullV
        {
            // Each read constructs a fresh Series<double>, so nothing written into one result
            // shows up in a later read, and two reads in one expression give two separate series.
            get { return new Series<double>(); }
        }

        /// <summary>A period parameter (an int, no decimals, shown) under key, labelled name.</summary>
        public static IndicatorParamInfo toPInfo(string key, string name)
        {
            // Only key and name come from the caller. The type tag and the last two arguments are
            // the same for every period parameter made here, so toPInfo("p1", "Period") and
            // toPInfo("p2", "Period") differ only in key.
            return new IndicatorParamInfo(key, name, TypeOfValue.INT, 0, false);
        }

        /// <summary>
        /// Indicator settings by indicator key. This is the first lookup in keyToCalcIndiInfo.
        /// </summary>
        public static Dictionary<string, IndicatorInfo> indDic
        {
            // Dictionary is a mutable reference type. Entries added to or removed from the
            // returned object are seen by every other holder of that same object.
            get
            {
                return ChartGlobals.IndicatorCatalog.IndicatorInfosByName;
            }
            // Nothing here checks value. A null or an empty dictionary is handed to the catalogue
            // just as a filled one is.
            set
            {
                // Replaces the catalogue's dictionary, and later keyToCalcIndiInfo calls look up
                // in the new one. IndicatorList comes from a separate catalogue property that this
                // setter does not touch, so the two can disagree after a set.
                ChartGlobals.IndicatorCatalog.IndicatorInfosByName = value;
            }
        }
        /// <summary>
        /// Keyed indicator settings as an F# list. A list keeps its element order, whereas
        /// Dictionary enumeration order is not specified, so walk this list when order matters and
        /// use indDic for lookups.
        /// </summary>
        internal static FSharpList<Tuple<string, IndicatorInfo>> IndicatorList
        {
            // FSharpList is immutable, so a list obtained here stays the same while it is walked,
            // even if the catalogue later supplies a different list. Read the property again to
            // see the newer one.
            get
            {
                // Unlike indDic, a list of pairs can hold the same key twice, so code that turns
                // it into a map or dictionary decides which entry wins.
                return ChartGlobals.IndicatorCatalog.IndicatorInfoList;
            }
        }

        /// <summary>
        /// The numbered name does not say which policy is returned. This one is the Average3 axis
        /// policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyOne
        {
            // Every AxisPolicy property in this region has only a getter. Policies can be read
            // through CalcIndInfo but not replaced here, and each read goes to the catalogue
            // afresh.
            get
            {
                // Average3 matches Average3CalcSetFactory by name only. Nothing in this class ties
                // a policy to a calculation, so callers pair them.
                return ChartGlobals.IndicatorCatalog.Average3AxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Ema axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyTwo
        {
            get
            {
                // This shares the Ema name with both EmaCalcSetFactory and EmaOldCalcSetFactory.
                // Which of them, if any, uses this policy is decided outside this class.
                return ChartGlobals.IndicatorCatalog.EmaAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Volume axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyThree
        {
            get
            {
                // The Volume policy here and the VolumeMa3 policy of AxisPolicyFour come from
                // separate catalogue properties, so the two need not be the same object.
                return ChartGlobals.IndicatorCatalog.VolumeAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the VolumeMa3 axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyFour
        {
            get
            {
                // VolumeMa3 lines up by name with VolumeCalcMa3SetFactory, whose name orders the
                // words differently. Search for both spellings when tracing its use.
                return ChartGlobals.IndicatorCatalog.VolumeMa3AxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Bolinger axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyFive
        {
            get
            {
                // This is spelled Bolinger, as in Techs.bolingerCalcSet, while the factory class
                // is BollingerCalcSetFactory. Search by both spellings.
                return ChartGlobals.IndicatorCatalog.BolingerAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the KSBolinger axis policy, which differs from AxisPolicyFive.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicySix
        {
            get
            {
                // KSBolinger is written with capital K and S here but as Ks in
                // KsBollingerCalcSetFactory. The difference is in the names only.
                return ChartGlobals.IndicatorCatalog.KSBolingerAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Envelope axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicySeven
        {
            get
            {
                // EnvelopeCalcSetFactory is the only factory here whose name matches this policy,
                // and no code links the two.
                return ChartGlobals.IndicatorCatalog.EnvelopeAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Ichimoku axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyEight
        {
            get
            {
                // IchimokuCalcSetFactory is this policy's name match, again without any link in
                // code.
                return ChartGlobals.IndicatorCatalog.IchimokuAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Macd axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyNine
        {
            get
            {
                // Only Macd has a policy property here. MacdOldCalcSetFactory has no property of
                // its own in this region.
                return ChartGlobals.IndicatorCatalog.MacdAxisPolicy;
            }
        }

        /// <summary>
        /// Returns the Roc axis policy.
        /// </summary>
        internal static BaseTypes.AxisPolicy AxisPolicyTen
        {
            get
            {
                // This is the one Roc-named policy property. KsRocCalcSetFactory and
                // Roc2CalcSetFactory have no separate property here.
                return ChartGlobals.IndicatorCatalog.RocAxisPolicy;
            }
        }
        #endregion

        /// <summary>
        /// Resolves an indicator key in two steps. The key finds the IndicatorInfo, and that info's
        /// calcKeyValue finds the calculation, so several indicator keys can share one calculation
        /// while keeping their own display settings. The result holds the calculation typed for
        /// TSeries, the technical name stored in calcDic, and the IndicatorInfo. Nothing is
        /// calculated here. The returned function runs only when the caller applies a parameter
        /// list and then a series.
        /// </summary>
        public static Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<TSeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string, IndicatorInfo>
            keyToCalcIndiInfo<TSeries>(string key) where TSeries : ISeries
        {
            // The Dictionary indexer has no fallback. An unknown key throws KeyNotFoundException,
            // and a null key throws ArgumentNullException.
            IndicatorInfo cIndiInfo = CalcIndInfo.indDic[key];
            // This lookup uses calcKeyValue, not key. Only calcDic is searched. A calcKeyValue
            // that exists only in mdnCalcDic, or nowhere, makes the FSharpMap indexer throw
            // KeyNotFoundException, even though the first lookup succeeded.
            Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>
                cf1 = CalcIndInfo.calcDic[cIndiInfo.calcKeyValue];
            // The technical name sits beside the calculation, not in the IndicatorInfo. Every
            // indicator that points at the same calcKeyValue gets the same name.
            string cTechName = cf1.Item2;
            // Only the calculation half of the pair goes into the wrapper below. The name travels
            // beside it as Item2 of the result, so the wrapper and the name stay independent.
            FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>
                cf2 = cf1.Item1;

            // The ISeries calculation is wrapped rather than cast. FSharpFunc is a generic class,
            // and C# generic classes are invariant in their type arguments. So FSharpFunc<...,
            // FSharpFunc<ISeries, ...>> can never be used directly where FSharpFunc<...,
            // FSharpFunc<TSeries, ...>> is expected, even though every TSeries is an ISeries.
            // Building the wrapper only stores cf2 and runs nothing.
            return new Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<TSeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string, IndicatorInfo>(
                new CalcIndInfo.CalcSetInnerCurryFactory<TSeries>(cf2), cTechName, cIndiInfo);
        }
        #endregion

        /// <summary>
        /// Reshapes a flat (key, calculation, technical name) triple into (key, (calculation,
        /// technical name)). That is the key/value shape of calcDic's FSharpMap, with the
        /// calculation before the name, so these pairs can serve as map entries.
        /// </summary>
        internal class CalcSetEntryRebuilder : FSharpFunc<Tuple<string, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>, Tuple<string, Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>>>
        {
            /// <summary>
            /// There are no fields, so one instance can be reused for every triple in a mapped
            /// list.
            /// </summary>
            internal CalcSetEntryRebuilder()
            {
            }

            /// <summary>
            /// The key is passed through as is. Nothing here detects an empty key or two triples
            /// with the same key.
            /// </summary>
            public override Tuple<string, Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>> Invoke(Tuple<string, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string> tupledArg)
            {
                // Example: the triple ("k", f, "T") comes out as ("k", (f, "T")), with the key
                // kept in first place.
                string key = tupledArg.Item1;
                // The calculation moves from second place in the triple to first place in the
                // inner pair, which is where keyToCalcIndiInfo reads it as Item1.
                FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>> calc = tupledArg.Item2;
                // The name moves from third place to second place, where keyToCalcIndiInfo reads
                // it as Item2 and returns it as the technical name.
                string techName = tupledArg.Item3;
                // Two new tuples are built per call. The input triple is left as it was, since
                // System.Tuple has no setters.
                return new Tuple<string, Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>>(
                    key, new Tuple<FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>, string>(calc, techName));
            }
        }

        /// <summary>
        /// Two-argument closure over Techs.average3CalcSet. Deriving from
        /// OptimizedClosures.FSharpFunc&lt;T1, T2, TResult&gt; lets an F# caller that supplies both
        /// arguments at once reach the two-argument Invoke directly, without building an
        /// intermediate closure. A caller that supplies only the parameter list gets a partial
        /// application back. Every CalcSetFactory class below follows this pattern and differs only
        /// in the Techs function it calls.
        /// </summary>
        internal class Average3CalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            /// <summary>
            /// There are no fields, so instances are interchangeable and one instance can serve
            /// every lookup of this calculation.
            /// </summary>
            internal Average3CalcSetFactory()
            {
            }

            /// <summary>
            /// The parameter list comes first and the series second, matching the order of
            /// calcDic's values and of CalcSetInnerCurryFactory. Swapping the order breaks those
            /// types. The result pairs a CalcSetInner with a function from a new parameter list to
            /// a CalcSetInner.
            /// </summary>
            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // prms and src are forwarded in the order received and the result is returned
                // untouched. An exception thrown by Techs.average3CalcSet reaches the caller
                // without being caught.
                return Techs.average3CalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.volumeCalcSet. VolumeCalcMa3SetFactory, at the end of this run of
        /// factories, calls a different Techs function, volumeCalcMa3Set, with the same shapes.
        /// </summary>
        internal class VolumeCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal VolumeCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // src is not checked. Any ISeries is passed on, and whether it suits this
                // calculation is left to Techs.
                return Techs.volumeCalcSet(prms, src);
            }
        }

        /// <summary>
        /// The class name spells Bollinger, but the Techs function it calls is bolingerCalcSet. Use
        /// that spelling when tracing the calculation.
        /// </summary>
        internal class BollingerCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal BollingerCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // A null prms or src is not caught here and reaches Techs.bolingerCalcSet as is.
                return Techs.bolingerCalcSet(prms, src);
            }
        }

        /// <summary>
        /// A separate class from BollingerCalcSetFactory that calls Techs.ksBolingerCalcSet. The
        /// two share argument and result types but no code.
        /// </summary>
        internal class KsBollingerCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KsBollingerCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.ksBolingerCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.envelopeCalcSet. AxisPolicySeven carries the Envelope axis policy of
        /// the same name, with no link in code.
        /// </summary>
        internal class EnvelopeCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal EnvelopeCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.envelopeCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.ichimokuCalcSet with the common parameter-list-then-series shape.
        /// </summary>
        internal class IchimokuCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal IchimokuCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // The returned pair is not inspected. Whatever Techs.ichimokuCalcSet yields, a
                // null part included, reaches the caller unchanged.
                return Techs.ichimokuCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.macdCalcSet. MacdOldCalcSetFactory calls macdCalcSet_old instead. Both fit
        /// the same calcDic value type, so either can stand behind a calcKeyValue.
        /// </summary>
        internal class MacdCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal MacdCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.macdCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Picking this class rather than MacdCalcSetFactory changes only which Techs function
        /// runs, here macdCalcSet_old.
        /// </summary>
        internal class MacdOldCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal MacdOldCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // The result of macdCalcSet_old is returned as is. Nothing here reshapes it to
                // match macdCalcSet's result.
                return Techs.macdCalcSet_old(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.emaCalcSet. EmaOldCalcSetFactory is its sibling and calls emaCalcSet_old.
        /// </summary>
        internal class EmaCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal EmaCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.emaCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Paired like the Macd factories: the types are identical, but Techs.emaCalcSet_old runs
        /// instead of emaCalcSet.
        /// </summary>
        internal class EmaOldCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal EmaOldCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.emaCalcSet_old(prms, src);
            }
        }

        /// <summary>
        /// One of three Roc-named factories. This one calls Techs.rocCalcSet, while
        /// KsRocCalcSetFactory and Roc2CalcSetFactory call ksRocCalcSet and roc2CalcSet.
        /// </summary>
        internal class RocCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal RocCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.rocCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.ksRocCalcSet and keeps the Ks prefix, as the Techs name does.
        /// </summary>
        internal class KsRocCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KsRocCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.ksRocCalcSet(prms, src);
            }
        }

        /// <summary>
        /// The class says HistoricalVol but the Techs function is hisVolCalcSet, so search by the
        /// shorter name.
        /// </summary>
        internal class HistoricalVolCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal HistoricalVolCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.hisVolCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.dmiCalcSet. DmiModCalcSetFactory further down calls the separate
        /// dmiModCalcSet.
        /// </summary>
        internal class DmiCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal DmiCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.dmiCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.rsiCalcSet. Like every factory here it adds no default parameters, so
        /// prms reaches Techs exactly as the caller built it.
        /// </summary>
        internal class RsiCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal RsiCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // An exception from Techs.rsiCalcSet passes straight through, because there is no
                // try block here.
                return Techs.rsiCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.stocastSlowCalcSet, spelled stocast in Techs. Two more Stochastic factories
        /// below call stocastKDLineCalcSet and stocastDLineSlowCalcSet.
        /// </summary>
        internal class StochasticSlowCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal StochasticSlowCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.stocastSlowCalcSet(prms, src);
            }
        }

        /// <summary>
        /// The class name is Psychological but the Techs name is psycologicCalcSet. Search by the
        /// Techs spelling.
        /// </summary>
        internal class PsychologicalCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal PsychologicalCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.psycologicCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.smaKairi3CalcSet with prms and src in that order.
        /// </summary>
        internal class SmaKairi3CalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal SmaKairi3CalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.smaKairi3CalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.hlBandCalcSet. KsHlBandCalcSetFactory calls ksHLBandCalcSet, whose HL is
        /// upper case.
        /// </summary>
        internal class HlBandCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal HlBandCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.hlBandCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.ksHLBandCalcSet. The case of HL differs between this class name and the
        /// Techs name, which matters for an exact-case search.
        /// </summary>
        internal class KsHlBandCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KsHlBandCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.ksHLBandCalcSet(prms, src);
            }
        }

        /// <summary>
        /// One of three Atr-named factories: this one calls Techs.atrCalcSet, and the others call
        /// ksAtrCalcSet and atrChannelCalcSet.
        /// </summary>
        internal class AtrCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal AtrCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.atrCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.ksAtrCalcSet with the same types as AtrCalcSetFactory.
        /// </summary>
        internal class KsAtrCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KsAtrCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.ksAtrCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.parabolicCalcSet. KsParabolicCalcSetFactory and ParabolicDivCalcSetFactory
        /// call ksParabolicCalcSet and parabolicDivCalcSet.
        /// </summary>
        internal class ParabolicCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal ParabolicCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // Each call runs Techs.parabolicCalcSet again. Nothing is cached between calls
                // with the same arguments.
                return Techs.parabolicCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.ksParabolicCalcSet, which is a separate function from parabolicCalcSet
        /// despite the shared base name.
        /// </summary>
        internal class KsParabolicCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KsParabolicCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.ksParabolicCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.rciCalcSet. Rci3CalcSetFactory below calls the distinct rci3CalcSet.
        /// </summary>
        internal class RciCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal RciCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.rciCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.cciCalcSet. The series argument is typed ISeries, so any series type
        /// compiles here.
        /// </summary>
        internal class CciCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal CciCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.cciCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.percentRCalcSet. KsPercentRCalcSetFactory calls ksPercentRCalcSet with the
        /// same shapes.
        /// </summary>
        internal class PercentRCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal PercentRCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.percentRCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.ksPercentRCalcSet, the Ks-prefixed sibling of percentRCalcSet.
        /// </summary>
        internal class KsPercentRCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KsPercentRCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.ksPercentRCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.aroonIndiCalcSet. AroonOsciCalcSetFactory is the other Aroon-named factory
        /// and calls aroonOsciCalcSet.
        /// </summary>
        internal class AroonIndiCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal AroonIndiCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.aroonIndiCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.aroonOsciCalcSet. It shares types, but no code, with
        /// AroonIndiCalcSetFactory.
        /// </summary>
        internal class AroonOsciCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal AroonOsciCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.aroonOsciCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.momentumCalcSet. MomentumSgCalcSetFactory calls momentumSgCalcSet.
        /// </summary>
        internal class MomentumCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal MomentumCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.momentumCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.vwapCalcSet. The only inputs are prms and one ISeries, so nothing else
        /// reaches that function from here.
        /// </summary>
        internal class VwapCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal VwapCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                // prms is handed on whole. An empty list arrives at Techs.vwapCalcSet as empty,
                // with no defaults added here.
                return Techs.vwapCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.shinyoZanCalcSet with the same two-argument shape as the others.
        /// </summary>
        internal class ShinyoZanCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal ShinyoZanCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.shinyoZanCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.testCalcWholeCalcSet. The class name reorders the words of the Techs name.
        /// </summary>
        internal class WholeTestCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal WholeTestCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.testCalcWholeCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.averageNCalcSet, a separate function from the average3CalcSet behind
        /// Average3CalcSetFactory.
        /// </summary>
        internal class AverageNCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal AverageNCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.averageNCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.dmiModCalcSet, distinct from the dmiCalcSet behind DmiCalcSetFactory.
        /// </summary>
        internal class DmiModCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal DmiModCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.dmiModCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.rci3CalcSet with the shared two-argument shape.
        /// </summary>
        internal class Rci3CalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal Rci3CalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.rci3CalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.roc2CalcSet, the third of the Roc-named functions wrapped here.
        /// </summary>
        internal class Roc2CalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal Roc2CalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.roc2CalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.momentumSgCalcSet. Only the Techs function differs from
        /// MomentumCalcSetFactory.
        /// </summary>
        internal class MomentumSgCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal MomentumSgCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.momentumSgCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.atrChannelCalcSet, which is distinct from both atrCalcSet and ksAtrCalcSet.
        /// </summary>
        internal class AtrChannelCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal AtrChannelCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.atrChannelCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.standardDeviationCalcSet without touching either argument.
        /// </summary>
        internal class StandardDeviationCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal StandardDeviationCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.standardDeviationCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.kaikiCalcSet with the same types as every single-series factory.
        /// </summary>
        internal class KaikiCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal KaikiCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.kaikiCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Forwards to Techs.hinoharaRatioCalcSet. Nothing beyond the two arguments reaches it from
        /// here.
        /// </summary>
        internal class HinoharaRatioCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal HinoharaRatioCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.hinoharaRatioCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.stocastKDLineCalcSet. The class name writes Stochastic in full.
        /// </summary>
        internal class StochasticKDLineCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal StochasticKDLineCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.stocastKDLineCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.stocastDLineSlowCalcSet, which is separate from the stocastSlowCalcSet
        /// behind StochasticSlowCalcSetFactory.
        /// </summary>
        internal class StochasticDLineSlowCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal StochasticDLineSlowCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.stocastDLineSlowCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.parabolicDivCalcSet, the third Parabolic-named function wrapped here.
        /// </summary>
        internal class ParabolicDivCalcSetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal ParabolicDivCalcSetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.parabolicDivCalcSet(prms, src);
            }
        }

        /// <summary>
        /// Calls Techs.volumeCalcMa3Set. Ma3 sits between Calc and Set in both this class name and
        /// the Techs name.
        /// </summary>
        internal class VolumeCalcMa3SetFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            internal VolumeCalcMa3SetFactory()
            {
            }

            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries src)
            {
                return Techs.volumeCalcMa3Set(prms, src);
            }
        }

        /// <summary>
        /// Unlike the other factories, this one takes an ISeries array, which is the value shape of
        /// mdnCalcDic. Its type does not fit calcDic, so keyToCalcIndiInfo cannot resolve a
        /// calculation of this shape.
        /// </summary>
        internal class DiffCalcSetArrayFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
        {
            /// <summary>
            /// There are no fields, so as with the single-series factories one instance can serve
            /// every call.
            /// </summary>
            internal DiffCalcSetArrayFactory()
            {
            }

            /// <summary>
            /// ISeries[] fills the series slot, so the parameter list is still supplied first and
            /// the array second, the order mdnCalcDic's values expect.
            /// </summary>
            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, ISeries[] srcs)
            {
                // The array is passed on as given. Its length and order are not checked here.
                return Techs.diffCalcSet(prms, srcs);
            }
        }

        /// <summary>
        /// Pairs an IndicatorInfo with its own keyValue, producing the (key, info) shape of
        /// IndicatorList entries. The key comes from keyValue, not from calcKeyValue. Two infos
        /// with the same keyValue both produce pairs, because nothing here rejects duplicates.
        /// </summary>
        internal class IndicatorKeyPairer : FSharpFunc<IndicatorInfo, Tuple<string, IndicatorInfo>>
        {
            /// <summary>
            /// The class is stateless, so one instance can pair every info in a list.
            /// </summary>
            internal IndicatorKeyPairer()
            {
            }

            /// <summary>
            /// info.keyValue is read at call time, so a null info throws NullReferenceException
            /// here instead of producing a pair.
            /// </summary>
            public override Tuple<string, IndicatorInfo> Invoke(IndicatorInfo info)
            {
                // Example: an info whose keyValue is "k1" yields ("k1", info), and calcKeyValue
                // plays no part.
                return new Tuple<string, IndicatorInfo>(info.keyValue, info);
            }
        }

        /// <summary>
        /// Deferred default line colour. Because it is a function of unit, the Color is constructed
        /// on each call rather than held in a shared field. Every UnitColorFactory below that
        /// overrides Invoke returns the same Color(0, 0, 0, 0), so only the class tells them apart.
        /// </summary>
        internal class UnitColorFactory1 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory1 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory1()
            {
            }

            /// <summary>
            /// The unit argument is ignored. All four constructor arguments are zero.
            /// </summary>
            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory2 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory2()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory2, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory3 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory3()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory3 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory4 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory4()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory5 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory5()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory6 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory6()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 6 in UnitColorFactory6 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory7 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory7.
            /// </summary>
            internal UnitColorFactory7()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory8 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory8 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory8()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory9 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory9()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory9, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory10 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory10()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory10 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory11 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory11()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory12 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory12()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory13 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory13()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 13 in UnitColorFactory13 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory14 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory14.
            /// </summary>
            internal UnitColorFactory14()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory15 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory15 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory15()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory16 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory16()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory16, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory17 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory17()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory17 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory18 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory18()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory19 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory19()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory20 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory20()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 20 in UnitColorFactory20 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory21 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory21.
            /// </summary>
            internal UnitColorFactory21()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory22 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory22 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory22()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory23 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory23()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory23, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory24 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory24()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory24 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory25 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory25()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory26 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory26()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory27 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory27()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 27 in UnitColorFactory27 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory28 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory28.
            /// </summary>
            internal UnitColorFactory28()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory29 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory29 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory29()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory30 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory30()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory30, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory31 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory31()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory31 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory32 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory32()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory33 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory33()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory34 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory34()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 34 in UnitColorFactory34 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory35 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory35.
            /// </summary>
            internal UnitColorFactory35()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory36 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory36 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory36()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory37 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory37()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory37, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory38 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory38()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory38 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory39 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory39()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory40 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory40()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory41 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory41()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 41 in UnitColorFactory41 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory42 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory42.
            /// </summary>
            internal UnitColorFactory42()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory43 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory43 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory43()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory44 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory44()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory44, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory45 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory45()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory45 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory46 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory46()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory47 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory47()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory48 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory48()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 48 in UnitColorFactory48 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory49 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory49.
            /// </summary>
            internal UnitColorFactory49()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory50 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory50 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory50()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory51 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory51()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory51, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory52 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory52()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory52 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory53 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory53()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory54 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory54()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory55 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory55()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 55 in UnitColorFactory55 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory56 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory56.
            /// </summary>
            internal UnitColorFactory56()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory57 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory57 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory57()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory58 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory58()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory58, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory59 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory59()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory59 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory60 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory60()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory61 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory61()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory62 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory62()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 62 in UnitColorFactory62 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory63 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory63.
            /// </summary>
            internal UnitColorFactory63()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory64 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory64 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory64()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory65 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory65()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory65, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory66 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory66()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory66 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory67 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory67()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory68 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory68()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory69 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory69()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 69 in UnitColorFactory69 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory70 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory70.
            /// </summary>
            internal UnitColorFactory70()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory71 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory71 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory71()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory72 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory72()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory72, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory73 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory73()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory73 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory74 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory74()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory75 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory75()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory76 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory76()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 76 in UnitColorFactory76 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory77 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory77.
            /// </summary>
            internal UnitColorFactory77()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory78 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory78 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory78()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory79 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory79()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory79, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory80 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory80()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory80 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory81 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory81()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory82 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory82()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory83 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory83()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 83 in UnitColorFactory83 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory84 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory84.
            /// </summary>
            internal UnitColorFactory84()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory85 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory85 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory85()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory86 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory86()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory86, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory87 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory87()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory87 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory88 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory88()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory89 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory89()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory90 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory90()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 90 in UnitColorFactory90 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory91 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory91.
            /// </summary>
            internal UnitColorFactory91()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory92 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory92 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory92()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory93 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory93()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory93, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory94 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory94()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory94 never reads its unit argument, so the null that F# passes for
                // () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory95 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory95()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory96 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory96()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory97 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory97()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 97 in UnitColorFactory97 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory98 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory98.
            /// </summary>
            internal UnitColorFactory98()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory99 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory99 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory99()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory100 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory100()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory100, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory101 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory101()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory101 never reads its unit argument, so the null that F# passes
                // for () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory102 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory102()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory103 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory103()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory104 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory104()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 104 in UnitColorFactory104 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory105 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory105.
            /// </summary>
            internal UnitColorFactory105()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory106 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory106 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory106()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory107 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory107()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory107, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory108 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory108()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory108 never reads its unit argument, so the null that F# passes
                // for () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory109 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory109()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory110 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory110()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory111 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory111()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 111 in UnitColorFactory111 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory112 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory112.
            /// </summary>
            internal UnitColorFactory112()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory113 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory113 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory113()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory114 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory114()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory114, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory115 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory115()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory115 never reads its unit argument, so the null that F# passes
                // for () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory116 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory116()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory117 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory117()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory118 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory118()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 118 in UnitColorFactory118 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory119 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory119.
            /// </summary>
            internal UnitColorFactory119()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory120 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory120 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory120()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory121 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory121()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory121, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory122 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory122()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory122 never reads its unit argument, so the null that F# passes
                // for () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory123 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory123()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory124 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory124()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory125 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory125()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 125 in UnitColorFactory125 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory126 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory126.
            /// </summary>
            internal UnitColorFactory126()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory127 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// The constructor sets nothing, so any two UnitColorFactory127 instances behave
            /// identically.
            /// </summary>
            internal UnitColorFactory127()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory128 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory128()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // Editing this value changes only holders of UnitColorFactory128, not the other
                // numbered factories.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory129 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory129()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // UnitColorFactory129 never reads its unit argument, so the null that F# passes
                // for () is harmless.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory130 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory130()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // No state is read, so every call passes the same arguments to Color, on any
                // thread.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory131 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory131()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // F# calls this as f (). C# callers may pass null for the unit.
                return new Color(0, 0, 0, 0);
            }
        }

        internal class UnitColorFactory132 : FSharpFunc<Unit, Color>
        {
            internal UnitColorFactory132()
            {
            }

            public override Color Invoke(Unit unit)
            {
                // The 132 in UnitColorFactory132 is read by no code here and names no plot.
                return new Color(0, 0, 0, 0);
            }
        }

        internal partial class UnitColorFactory133 : FSharpFunc<Unit, Color>
        {
            /// <summary>
            /// Internal, so only code in this assembly can create UnitColorFactory133.
            /// </summary>
            internal UnitColorFactory133()
            {
            }

            public override Color Invoke(Unit unit)
            {
                return new Color(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Narrows a calculation over ISeries to one over TSeries. The TSeries : ISeries constraint
        /// is what lets the series be handed on as an ISeries without a cast. If TSeries is a value
        /// type, the call boxes it, so the calculation sees a boxed copy rather than the caller's
        /// variable.
        /// </summary>
        internal class CalcSetSeriesAdapter<TSeries> : FSharpFunc<TSeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>
            where TSeries : ISeries
        {
            /// <summary>
            /// The field is public and not readonly, so any code that can reach an adapter may swap
            /// the calculation. The next Invoke uses whatever the field holds at that moment.
            /// </summary>
            public FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>> CalcSetClosure;

            /// <summary>
            /// A null closure is accepted here and fails, with NullReferenceException, only at the
            /// first Invoke.
            /// </summary>
            internal CalcSetSeriesAdapter(FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>> calcSetClosure)
            {
                this.CalcSetClosure = calcSetClosure;
            }

            /// <summary>
            /// Each call runs the held calculation afresh, so two calls with the same series repeat
            /// the work instead of sharing a result.
            /// </summary>
            public override Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>> Invoke(TSeries series)
            {
                // The result pair comes back unchanged. The adapter keeps no state beyond the held
                // closure, so one instance can be called for many series.
                return CalcSetClosure.Invoke(series);
            }
        }

        /// <summary>
        /// Curried adapter from a parameter list to a function of TSeries. It holds the
        /// ISeries-based calculation and narrows only the series argument type. Parameters and
        /// results pass through untouched. It exists for the invariance reason given in
        /// keyToCalcIndiInfo.
        /// </summary>
        internal class CalcSetInnerCurryFactory<TSeries> : FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<TSeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>>
            where TSeries : ISeries
        {
            /// <summary>
            /// This field is public and writable like CalcSetClosure. Replacing it affects later
            /// Invoke calls, but not adapters already returned, because those hold the inner result
            /// rather than this field.
            /// </summary>
            public FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>> calcSetInnerF;

            /// <summary>
            /// A null function is accepted and fails only when a parameter list is applied. Trace:
            /// if calcDic holds an Average3CalcSetFactory under the calcKeyValue, Invoke(prms)
            /// yields that factory's partial application. The adapter's Invoke(series) then reaches
            /// Average3CalcSetFactory.Invoke(prms, series) and so Techs.average3CalcSet.
            /// </summary>
            internal CalcSetInnerCurryFactory(FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>> calcSetInnerF)
            {
                this.calcSetInnerF = calcSetInnerF;
            }

            /// <summary>
            /// Parameters are applied first and the series later. The adapter returned here
            /// therefore reuses this one parameter list for every series passed to it, and each
            /// call makes a new adapter.
            /// </summary>
            public override FSharpFunc<TSeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>> Invoke(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms)
            {
                // Any work the inner function does with the parameters alone happens here, once
                // per call, and not once per series. For the two-argument closures below, applying
                // just the parameter list yields a partial application that captures prms and
                // computes nothing yet.
                FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>> calcSet = calcSetInnerF.Invoke(prms);
                // The adapter holds only calcSet, and prms survives only in whatever calcSet
                // captured. Rebinding the caller's list variable afterwards therefore has no
                // effect on this adapter.
                return new CalcIndInfo.CalcSetSeriesAdapter<TSeries>(calcSet);
            }
        }
    }
}
