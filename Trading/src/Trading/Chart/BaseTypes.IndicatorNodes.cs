/*
 * Defines immutable record-shaped types that describe chart indicators and the nodes that carry
 * their calculation state. IndicatorParamInfo describes one parameter and provides field-by-field
 * equality, a combined hash, and ordering that compares keys first and then defers to
 * CompareIndicatorParams. IndicatorInfo bundles everything about an indicator: keys, raw parameter
 * tuples, parameter descriptions, plot series, scale lines, area, axis policy and an optional
 * decimal count. MDNCalcReadValueStyle is a two-case tag that is compared only by its tag number.
 * MDNHandlerSrc pairs an IndicatorInfo with curried functions that build calculation state from
 * parameters and input series, while CalcNode and SymbolDataNode link that state into per-symbol
 * trees.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.SeriesData;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Id = MisaNo.Util.Util.Id;

namespace Trading.Chart
{
    using T3 = System.Tuple<string, System.Tuple<object, TypeOfValue>>;
    using CalcSetInner = ProcessorBase.CalcSetInner;

    public static partial class BaseTypes
    {
        /// <summary>
        /// Describes one indicator parameter: a key, a display name, a value type, a decimal scale
        /// and a hidden flag. Its fields are set only by the constructor, so an instance behaves as
        /// a value whose equality and hash come from all five fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class IndicatorParamInfo : IEquatable<IndicatorParamInfo>, IStructuralEquatable, IComparable<IndicatorParamInfo>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Stores the arguments without validation. Null strings are accepted; the equality and
            /// hash members below treat them as null, and null hashes as 0.
            /// </summary>
            public IndicatorParamInfo(string paramKey, string name, TypeOfValue type, int decScale, bool hidden)
            {
                this.keyText = paramKey;
                this.nameText = name;
                this.valueType = type;
                this.decimalScale = decScale;
                this.isHidden = hidden;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string ParamKey
            {
                get
                {
                    return this.keyText;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Name
            {
                get
                {
                    return this.nameText;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public TypeOfValue Type
            {
                get
                {
                    return this.valueType;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int DecScale
            {
                get
                {
                    return this.decimalScale;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public bool Hidden
            {
                get
                {
                    return this.isHidden;
                }
            }
            /// <summary>
            /// Orders by key first and consults the remaining fields only on a key tie. For
            /// example, keys "len" and "period" return a negative number because 'l' sorts before
            /// 'p', and CompareIndicatorParams is never reached. A null argument sorts before any
            /// instance, so the result is 1.
            /// </summary>
            public int CompareTo(IndicatorParamInfo obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num;
                        // The comparison is ordinal over UTF-16 code units, so it is
                        // case-sensitive. "Len" sorts before "len" because 'L' is 76 and 'l' is
                        // 108. The magnitude of num is passed through unchanged, so callers must
                        // test only its sign.
                        num = String.CompareOrdinal(this.keyText, obj.keyText);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // Reached only when the keys are equal. Deciding ties on the other fields
                        // keeps the ordering consistent with Equals, which also compares all five
                        // fields.
                        return CompareIndicatorParams(this, obj, null);
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// The cast throws InvalidCastException for any object of another type. A null argument
            /// passes the cast and is treated as smaller than this instance, returning 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((IndicatorParamInfo)obj);
            }
            /// <summary>
            /// Works like the typed CompareTo, but the supplied comparer is passed to
            /// CompareIndicatorParamsWith for the fields after the key. The key itself is still
            /// compared ordinally and ignores comp.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                IndicatorParamInfo indicatorParamInfo = (IndicatorParamInfo)obj;
                if (this != null)
                {
                    if ((IndicatorParamInfo)obj != null)
                    {
                        int num = String.CompareOrdinal(this.keyText, indicatorParamInfo.keyText);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        return CompareIndicatorParamsWith(comp, this, indicatorParamInfo, null);
                    }
                    return 1;
                }
                if ((IndicatorParamInfo)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Folds the fields in reverse declaration order: hidden, scale, type, name, then key.
            /// Each step computes num = C + (field + (num &lt;&lt; 6) + (num &gt;&gt; 2)), where C
            /// is the constant shown. For example, with hidden true the first step gives
            /// -1640531527 + (1 + 0 + 0) = -1640531526. Overflow wraps around, because C#
            /// arithmetic is unchecked by default.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + ((isHidden ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (decimalScale + ((num << 6) + (num >> 2)));
                    // Only the value type's hash uses comp. The two strings use their own
                    // GetHashCode, which stays consistent with the ordinal string.Equals used in
                    // the Equals methods.
                    num = -1640531527 + (valueType.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    // A null name or key contributes 0, so a null string and a string whose hash
                    // happens to be 0 mix into the result identically.
                    num = -1640531527 + ((nameText == null ? 0 : nameText.GetHashCode()) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((keyText == null ? 0 : keyText.GetHashCode()) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            /// <summary>
            /// Routes through the F# generic equality comparer, so the parameterless hash agrees
            /// with the structural Equals(object, IEqualityComparer) that F# collections call.
            /// </summary>
            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Compares key, name, type, scale and hidden in that order and returns false at the
            /// first mismatch. The strings are compared ordinally and case-sensitively, and only
            /// the type comparison receives comp. A non-IndicatorParamInfo argument, including
            /// null, yields false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    IndicatorParamInfo indicatorParamInfo = obj as IndicatorParamInfo;
                    if (indicatorParamInfo != null)
                    {
                        if (string.Equals(this.keyText, indicatorParamInfo.keyText))
                        {
                            if (string.Equals(this.nameText, indicatorParamInfo.nameText))
                            {
                                TypeOfValue typeOfValue = this.valueType;
                                TypeOfValue typeOfValue2 = indicatorParamInfo.valueType;
                                if (typeOfValue.Equals((object)typeOfValue2, comp))
                                {
                                    if (this.decimalScale == indicatorParamInfo.decimalScale)
                                    {
                                        return this.isHidden == indicatorParamInfo.isHidden;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }
            /// <summary>
            /// Builds a new instance on every read, with an empty key and name, INT type, scale 0
            /// and not hidden. Two reads are therefore different references, but they compare equal
            /// through Equals.
            /// </summary>
            public static IndicatorParamInfo Default
            {
                get
                {
                    return new IndicatorParamInfo("", "", TypeOfValue.INT, 0, false);
                }
            }
            /// <summary>
            /// Applies the same five-field check as the comparer overload, except that the value
            /// type is compared with its own Equals instead of through a supplied comparer.
            /// </summary>
            public bool Equals(IndicatorParamInfo obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (string.Equals(this.keyText, obj.keyText))
                        {
                            if (string.Equals(this.nameText, obj.nameText))
                            {
                                if (this.valueType.Equals(obj.valueType))
                                {
                                    if (this.decimalScale == obj.decimalScale)
                                    {
                                        return this.isHidden == obj.isHidden;
                                    }
                                    return false;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }
            /// <summary>
            /// Returns false for null or for an object of any other type, and otherwise defers to
            /// the typed Equals.
            /// </summary>
            public override bool Equals(object obj)
            {
                IndicatorParamInfo indicatorParamInfo = obj as IndicatorParamInfo;
                if (indicatorParamInfo != null)
                {
                    return this.Equals(indicatorParamInfo);
                }
                return false;
            }
            /// <summary>
            /// These fields are internal, so code in the same assembly can assign them. Changing
            /// one after an instance has been placed in a hashed or sorted collection would make
            /// its stored hash or position stale.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string keyText;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string nameText;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypeOfValue valueType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int decimalScale;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool isHidden;
        }
        /// <summary>
        /// Holds the full description of an indicator. It declares no equality members of its own,
        /// so two instances with identical contents are equal only when they are the same
        /// reference.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class IndicatorInfo
        {
            /// <summary>
            /// Stores every argument as given, with no checks. Nothing ties the entries of params
            /// to those of paramInfos, so any pairing between them depends on the callers. For
            /// decimalNum, F# represents None as null at runtime.
            /// </summary>
            public IndicatorInfo(string key, string calcKey, string displayName, TypeOfValue sourceType, FSharpList<T3> @params, FSharpList<IndicatorParamInfo> paramInfos, FSharpList<SeriesPlotInfo> seriesPlots, FSharpList<ScaleLine> scaleLines, IndicatorArea area, AxisPolicy axisPolicy, FSharpOption<int> decimalNum)
            {
                this.keyValue = key;
                this.calcKeyValue = calcKey;
                this.displayText = displayName;
                this.sourceValueType = sourceType;
                this.paramList = @params;
                this.paramInfoList = paramInfos;
                this.seriesPlotList = seriesPlots;
                this.scaleLineList = scaleLines;
                this.areaValue = area;
                this.axisPolicyValue = axisPolicy;
                this.decimalNumValue = decimalNum;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Key
            {
                get
                {
                    return this.keyValue;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string CalcKey
            {
                get
                {
                    return this.calcKeyValue;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string DisplayName
            {
                get
                {
                    return this.displayText;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public TypeOfValue SourceType
            {
                get
                {
                    return this.sourceValueType;
                }
            }
            /// <summary>
            /// Each entry is a (key, (value, type)) tuple. The value is boxed as object and paired
            /// with its TypeOfValue, so readers must unbox it according to that tag.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpList<T3> Params
            {
                get
                {
                    return this.paramList;
                }
            }
            /// <summary>
            /// These are the parameter descriptions, kept separately from the raw values in Params.
            /// Their order and count are whatever the constructor received.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public FSharpList<IndicatorParamInfo> ParamInfos
            {
                get
                {
                    return this.paramInfoList;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public FSharpList<SeriesPlotInfo> SeriesPlots
            {
                get
                {
                    return this.seriesPlotList;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public FSharpList<ScaleLine> ScaleLines
            {
                get
                {
                    return this.scaleLineList;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public IndicatorArea Area
            {
                get
                {
                    return this.areaValue;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 9)]
            public AxisPolicy AxisPolicy
            {
                get
                {
                    return this.axisPolicyValue;
                }
            }
            /// <summary>
            /// None is null at runtime, so reading .Value without first checking the option throws
            /// a NullReferenceException when no decimal count was given.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 10)]
            public FSharpOption<int> DecimalNum
            {
                get
                {
                    return this.decimalNumValue;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string keyValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string calcKeyValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string displayText;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypeOfValue sourceValueType;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<T3> paramList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<IndicatorParamInfo> paramInfoList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<SeriesPlotInfo> seriesPlotList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<ScaleLine> scaleLineList;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IndicatorArea areaValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal AxisPolicy axisPolicyValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<int> decimalNumValue;
        }
        /// <summary>
        /// A two-case union. Tag 0 is MDNCRVSingle and tag 1 is MDNCRVMulti, and each case is
        /// served by a shared static instance. Equality, ordering and hashing all look only at the
        /// tag, so two separately built instances with the same tag are interchangeable.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class MDNCalcReadValueStyle : IEquatable<MDNCalcReadValueStyle>, IStructuralEquatable, IComparable<MDNCalcReadValueStyle>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The constructor is internal, so only code in the same assembly can create instances.
            /// The static fields at the end of the class create the two cases once each.
            /// </summary>
            [DebuggerNonUserCode]
            internal MDNCalcReadValueStyle(int _tag)
            {
                this._tag = _tag;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static MDNCalcReadValueStyle MDNCRVSingle
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_MDNCRVSingle;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsMDNCRVSingle
            {
                [DebuggerNonUserCode]
                get
                {
                    // Compares the stored tag rather than the reference, so the result is also
                    // correct for an instance that is not the shared singleton.
                    return this.Tag == 0;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static MDNCalcReadValueStyle MDNCRVMulti
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_MDNCRVMulti;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsMDNCRVMulti
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Formats the value through F#'s "%+0.8A" printf pattern. The DebuggerDisplay
                // attribute on the class shows this result in the debugger.
                return PrintFormatToString<FSharpFunc<MDNCalcReadValueStyle, string>>(new PrintfFormat<FSharpFunc<MDNCalcReadValueStyle, string>, Unit, string, string>("%+0.8A")).Invoke(this);
            }
            /// <summary>
            /// Orders by tag, so Single sorts before Multi: 0 - 1 gives -1. Because the tags are
            /// only 0 or 1, the subtraction cannot overflow. A null argument gives 1.
            /// </summary>
            public int CompareTo(MDNCalcReadValueStyle obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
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
                return this.CompareTo((MDNCalcReadValueStyle)obj);
            }
            /// <summary>
            /// The comparer is not used, because a tag-only union has no fields to hand to it. A
            /// cast of an object of another type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                MDNCalcReadValueStyle mdncalcReadValueStyle = (MDNCalcReadValueStyle)obj;
                if (this != null)
                {
                    if ((MDNCalcReadValueStyle)obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = mdncalcReadValueStyle._tag;
                        if (tag == tag2)
                        {
                            return 0;
                        }
                        return tag - tag2;
                    }
                    return 1;
                }
                if ((MDNCalcReadValueStyle)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Returns 0 for tag 0 and 1 for any other tag, so the hash matches the tag for the two
            /// cases that exist.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    if (this.Tag == 0)
                    {
                        num = 0;
                        return num;
                    }
                    num = 1;
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Two values are equal when their tags match. Null or an object of another type yields
            /// false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    MDNCalcReadValueStyle mdncalcReadValueStyle = obj as MDNCalcReadValueStyle;
                    if (mdncalcReadValueStyle != null)
                    {
                        int tag = this._tag;
                        int tag2 = mdncalcReadValueStyle._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                return !(obj != null);
            }
            public bool Equals(MDNCalcReadValueStyle obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int tag = this._tag;
                        int tag2 = obj._tag;
                        return tag == tag2;
                    }
                    return false;
                }
                return !(obj != null);
            }
            /// <summary>
            /// Sealed together with GetHashCode, so no subclass can make equality and hashing
            /// disagree.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                MDNCalcReadValueStyle mdncalcReadValueStyle = obj as MDNCalcReadValueStyle;
                if (mdncalcReadValueStyle != null)
                {
                    return this.Equals(mdncalcReadValueStyle);
                }
                return false;
            }
            /// <summary>
            /// Readonly and assigned only by the constructor, so a value's case cannot change after
            /// it is created.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Both singletons are built when the type is initialized. The MDNCRVSingle and
            /// MDNCRVMulti getters return these same objects, so values obtained through those
            /// properties can also be compared by reference.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly MDNCalcReadValueStyle _unique_MDNCRVSingle = new MDNCalcReadValueStyle(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly MDNCalcReadValueStyle _unique_MDNCRVMulti = new MDNCalcReadValueStyle(1);
        }
        /// <summary>
        /// Bundles what is needed to create an indicator's calculation: an id, a curried
        /// calculation factory, the indicator description, a plot-info updater and the read style.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class MDNHandlerSrc
        {
            /// <summary>
            /// calcSetInnerF is applied first to the parameter tuple list and then to the input
            /// series array. It returns a CalcSetInner together with a function that builds a new
            /// CalcSetInner from a different parameter list. updateSeriesPlotInfoF takes an Id, a
            /// string and the current plot list, and returns a new list.
            /// </summary>
            public MDNHandlerSrc(Id id, FSharpFunc<FSharpList<T3>, FSharpFunc<ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<T3>, CalcSetInner>>>> calcSetInnerF, IndicatorInfo indicatorInfo, FSharpFunc<Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>> updateSeriesPlotInfoF, MDNCalcReadValueStyle readValueStyle)
            {
                this.idValue = id;
                this.calcSetInnerFunc = calcSetInnerF;
                this.indicatorInfoValue = indicatorInfo;
                this.updatePlotInfoFunc = updateSeriesPlotInfoF;
                this.readStyleValue = readValueStyle;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Id Id
            {
                get
                {
                    return this.idValue;
                }
            }
            /// <summary>
            /// From C#, call it with chained Invoke: first the parameter list, then the ISeries
            /// array. Item1 of the result is the initial calculation state, and Item2 rebuilds that
            /// state for new parameters.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpFunc<FSharpList<T3>, FSharpFunc<ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<T3>, CalcSetInner>>>> CalcSetInnerF
            {
                get
                {
                    return this.calcSetInnerFunc;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public IndicatorInfo IndicatorInfo
            {
                get
                {
                    return this.indicatorInfoValue;
                }
            }
            /// <summary>
            /// The function returns a new FSharpList rather than changing the one it is given,
            /// because F# lists are immutable. Callers must keep the returned list.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpFunc<Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>> UpdateSeriesPlotInfoF
            {
                get
                {
                    return this.updatePlotInfoFunc;
                }
            }
            /// <summary>
            /// Holds one of the two MDNCalcReadValueStyle cases.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public MDNCalcReadValueStyle ReadValueStyle
            {
                get
                {
                    return this.readStyleValue;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Id idValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<FSharpList<T3>, FSharpFunc<ISeries[], Tuple<CalcSetInner, FSharpFunc<FSharpList<T3>, CalcSetInner>>>> calcSetInnerFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IndicatorInfo indicatorInfoValue;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpFunc<Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>> updatePlotInfoFunc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal MDNCalcReadValueStyle readStyleValue;
        }
        /// <summary>
        /// One node in a calculation tree. It holds an indicator description, axis information and
        /// its own CalculateSet, and CalcNodeList holds its child nodes. The list is an immutable
        /// F# list, so adding or removing a child means building a new CalcNode.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CalcNode
        {
            /// <summary>
            /// The arguments are stored without checks. The child list is kept by reference, which
            /// is harmless because F# lists cannot change after they are built.
            /// </summary>
            public CalcNode(Id id, IndicatorInfo indicatorInfo, TSAxisInfo axisInfo, ProcessorBase.CalculateSet calculateSet, FSharpList<CalcNode> calcNodeList)
            {
                this.nodeId = id;
                this.nodeIndicatorInfo = indicatorInfo;
                this.nodeAxisInfo = axisInfo;
                this.nodeCalculateSet = calculateSet;
                this.childNodes = calcNodeList;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Id Id
            {
                get
                {
                    return this.nodeId;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public IndicatorInfo IndicatorInfo
            {
                get
                {
                    return this.nodeIndicatorInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public TSAxisInfo AxisInfo
            {
                get
                {
                    return this.nodeAxisInfo;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public ProcessorBase.CalculateSet CalculateSet
            {
                get
                {
                    return this.nodeCalculateSet;
                }
            }
            /// <summary>
            /// An empty child list is FSharpList.Empty, not null, so code can walk the tree by
            /// testing IsEmpty.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public FSharpList<CalcNode> CalcNodeList
            {
                get
                {
                    return this.childNodes;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Id nodeId;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IndicatorInfo nodeIndicatorInfo;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TSAxisInfo nodeAxisInfo;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ProcessorBase.CalculateSet nodeCalculateSet;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<CalcNode> childNodes;
        }
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class SymbolDataNode
        {
            /// <summary>
            /// The properties here expose only the id, symbol details and series pair. The
            /// remaining fields below have no accessor in this declaration.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Id Id
            {
                get
                {
                    return this.identifier;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public SymbolInfo SymbolInfo
            {
                get
                {
                    return this.symbolDetail;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public ProcessorBase.TypedSeriesPair VSeries
            {
                get
                {
                    return this.seriesPair;
                }
            }
            /// <summary>
            /// As in the other records, these fields are internal and assignable within the
            /// assembly. The public properties above only read them.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Id identifier;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SymbolInfo symbolDetail;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ProcessorBase.TypedSeriesPair seriesPair;
            /// <summary>
            /// Holds the roots of the CalcNode trees that belong to this symbol. Each root carries
            /// its own children.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<CalcNode> calcNodes;
            /// <summary>
            /// An immutable F# list of data-event processors. Changing the set means storing a new
            /// list in this field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpList<IDataEventProc> eventProcs;
            /// <summary>
            /// An FSharpRef is a mutable cell whose contents can be replaced while the node keeps
            /// the same cell. It holds an optional double, and None is null at runtime, so it must
            /// be checked before its value is read.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpRef<FSharpOption<double>> lastValueRef;
        }
    }
}
