/*
 * Defines immutable F# record types for replace-panel save state. RepDR3Data and RepDR5Data wrap
 * optional decimals, and RepDR2Data's equality here looks only at TargetNumberValue.
 * ReplacePanelSaveData bundles an optional decimal, the ChangeSJ and OmitConfirm flags and nine
 * optional sub-records, and ReplacePanelSer pairs a ReplacePanelPrm with a ReplacePanelSaveData.
 * Values are set once in the constructors and read through getter-only properties over internal
 * fields. Equality, ordering and hashing are structural and walk fields in declared order, using
 * FSharp.Core generic primitives under which None equals only None and sorts before any Some. Past
 * its first fields, ReplacePanelSaveData hands comparison, equality and hashing to RepUtil
 * helpers.
 */
using System;

using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    public static partial class RepUtil
    {
        //#ReplacePanel #置換えパネル #replace
        public sealed partial class RepDR2Data : global::System.IEquatable<RepDR2Data>, global::System.IComparable<RepDR2Data>, global::System.IComparable, global::System.Collections.IStructuralEquatable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Two instances are equal when both TargetNumberValue options are None or both hold
            /// equal decimals; a null argument gives false.
            /// </summary>
            public bool Equals(RepDR2Data obj)
            {
                if (this != null)
                {
                    return obj != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(TargetNumberValue, obj.TargetNumberValue);
                }
                return obj == null;
            }
            public sealed override bool Equals(object obj)
            {
                // The as cast yields null both for null input and for any other type, so both give
                // false instead of throwing; otherwise the typed Equals decides.
                global::MELSALIN.Model.RepUtil.RepDR2Data objA = obj as global::MELSALIN.Model.RepUtil.RepDR2Data;
                return objA != null && Equals(objA);
            }
        }

        /// <summary>
        /// Immutable record of two optional decimals, TrgNumOpt and OrdNumOpt. It orders by
        /// TrgNumOpt first and uses OrdNumOpt only to break ties.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public sealed class RepDR3Data : global::System.IEquatable<RepDR3Data>, global::System.IComparable<RepDR3Data>, global::System.IComparable, global::System.Collections.IStructuralEquatable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Internal backing field hidden from the debugger; code outside the assembly reads it
            /// only through TrgNumOpt.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<decimal> trgNumOpt;
            /// <summary>
            /// CompilationMapping Field 0 marks TrgNumOpt as the record's first field for F#
            /// reflection and printing.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public global::Microsoft.FSharp.Core.FSharpOption<decimal> TrgNumOpt
            {
                get
                {
                    return trgNumOpt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<decimal> ordNumOpt;
            /// <summary>
            /// Field 1, the second record field and the tie-breaker in ordering.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public global::Microsoft.FSharp.Core.FSharpOption<decimal> OrdNumOpt
            {
                get
                {
                    return ordNumOpt;
                }
            }
            /// <summary>
            /// Stores both options as given, with no check; None, which is null in .NET, is allowed
            /// for either.
            /// </summary>
            public RepDR3Data(global::Microsoft.FSharp.Core.FSharpOption<decimal> trgNumOpt, global::Microsoft.FSharp.Core.FSharpOption<decimal> ordNumOpt)
            {
                this.trgNumOpt = trgNumOpt;
                this.ordNumOpt = ordNumOpt;
            }
            public override string ToString()
            {
                // Builds a printf formatter for %+A and applies it to this, giving F#'s structured
                // record layout with field names and Some/None values.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<RepDR3Data, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.RepUtil.RepDR3Data, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.RepUtil.RepDR3Data>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Lexicographic ordering. For example, (Some 1, Some 9) sorts before (Some 2, None)
            /// because 1 &lt; 2, and (None, Some 5) sorts before (Some 0, None) because None is
            /// below any Some. A null argument counts as smaller, so a non-null instance returns 1.
            /// </summary>
            public int CompareTo(RepDR3Data obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Compares with FSharp.Core's default GenericComparer; any nonzero result
                        // is returned unchanged, so only its sign carries meaning.
                        var num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, trgNumOpt, obj.trgNumOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // TrgNumOpt tied, so OrdNumOpt's comparison is the final result; two
                        // records order as equal only when both options match.
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, ordNumOpt, obj.ordNumOpt);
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
                // The hard cast throws InvalidCastException when obj is another type; a null obj
                // passes the cast, and the typed overload then returns 1.
                return CompareTo((RepDR3Data)obj);
            }
            /// <summary>
            /// Same steps as the typed overload, but the caller's comparer is passed to each field
            /// comparison, which lets an enclosing structure's comparer reach these options.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                // Unlike Equals(object, comp), this uses a hard cast, so a wrong type throws
                // instead of returning a result.
                RepDR3Data repDR3Data = (RepDR3Data)obj;
                if (this != null)
                {
                    if ((RepDR3Data)obj != null)
                    {
                        int num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, trgNumOpt, repDR3Data.trgNumOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, ordNumOpt, repDR3Data.ordNumOpt);
                    }
                    return 1;
                }
                if ((RepDR3Data)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            /// <summary>
            /// Folds field hashes as num = -1640531527 + (fieldHash + (num &lt;&lt; 6) + (num
            /// &gt;&gt; 2)), starting from 0, OrdNumOpt first and TrgNumOpt second. With h1 for
            /// OrdNumOpt, the first step gives -1640531527 + h1, because both shifts of 0 are 0.
            /// That value is then shifted and mixed with TrgNumOpt's hash in the second step.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // Fields are mixed in reverse of declaration order; the order is fixed so
                    // equal records still hash alike, but swapping these two lines changes every
                    // hash produced.
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, ordNumOpt) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, trgNumOpt) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                // Delegates to the comparer-taking overload with FSharp.Core's
                // GenericEqualityComparer.
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// False for null or another type; otherwise both option fields must match under comp,
            /// TrgNumOpt checked first, stopping at the first mismatch.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    RepDR3Data repDR3Data = obj as RepDR3Data;
                    return repDR3Data != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, trgNumOpt, repDR3Data.trgNumOpt) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, ordNumOpt, repDR3Data.ordNumOpt);
                }
                return obj == null;
            }
            /// <summary>
            /// Typed equality used by Equals(object): both fields compared with F#'s
            /// equivalence-relation equality; a null argument gives false.
            /// </summary>
            public bool Equals(RepDR3Data obj)
            {
                if (this != null)
                {
                    return obj != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(trgNumOpt, obj.trgNumOpt) && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(ordNumOpt, obj.ordNumOpt);
                }
                return obj == null;
            }
            public sealed override bool Equals(object obj)
            {
                RepDR3Data repDR3Data = obj as RepDR3Data;
                // as cast: null or another type gives false rather than an exception.
                return repDR3Data != null && Equals(repDR3Data);
            }
        }

        /// <summary>
        /// Single-field record wrapping the optional decimal OrdNumOpt; ordering, equality and hash
        /// all reduce to that one option, so None sorts first and two None values are equal.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public sealed class RepDR5Data : global::System.IEquatable<RepDR5Data>, global::System.IComparable<RepDR5Data>, global::System.IComparable, global::System.Collections.IStructuralEquatable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Internal backing field hidden in the debugger, read through OrdNumOpt.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<decimal> ordNumOpt;

            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public global::Microsoft.FSharp.Core.FSharpOption<decimal> OrdNumOpt
            {
                get
                {
                    return ordNumOpt;
                }
            }

            /// <summary>
            /// Accepts None or any Some value without validation.
            /// </summary>
            public RepDR5Data(global::Microsoft.FSharp.Core.FSharpOption<decimal> ordNumOpt)
            {
                this.ordNumOpt = ordNumOpt;
            }

            public override string ToString()
            {
                // %+A structured print of the single field.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<RepDR5Data, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.RepUtil.RepDR5Data, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.RepUtil.RepDR5Data>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Ordering is that of OrdNumOpt under GenericComparer. Some 3 against Some 7 is
            /// negative, None against Some 0 is negative, and a null argument gives 1.
            /// </summary>
            public int CompareTo(RepDR5Data obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, ordNumOpt, obj.ordNumOpt);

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
                // Hard cast: another type throws InvalidCastException, while null goes on to the
                // typed overload.
                return CompareTo((RepDR5Data)obj);
            }
            /// <summary>
            /// Comparer-aware form that passes comp through to the single field comparison.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                RepDR5Data repDR5Data = (RepDR5Data)obj;
                if (this != null)
                {
                    if ((RepDR5Data)obj != null)
                    {
                        return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, ordNumOpt, repDR5Data.ordNumOpt);

                    }
                    return 1;
                }
                if ((RepDR5Data)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // One step of the fold used by RepDR3Data. With h as OrdNumOpt's hash and num
                    // starting at 0, both shifts add nothing, so the result is -1640531527 + h.
                    num = -1640531527 + (global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, ordNumOpt) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                // Uses FSharp.Core's GenericEqualityComparer for the field hash.
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// False for null or another type; otherwise OrdNumOpt must match under comp.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    RepDR5Data repDR5Data = obj as RepDR5Data;
                    return repDR5Data != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, ordNumOpt, repDR5Data.ordNumOpt);

                }
                return obj == null;
            }
            /// <summary>
            /// Equivalence-relation equality on OrdNumOpt; a null argument gives false.
            /// </summary>
            public bool Equals(RepDR5Data obj)
            {
                if (this != null)
                {
                    return obj != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(ordNumOpt, obj.ordNumOpt);
                }
                return obj == null;
            }
            public sealed override bool Equals(object obj)
            {
                RepDR5Data repDR5Data = obj as RepDR5Data;
                return repDR5Data != null && Equals(repDR5Data);
            }
        }

        /// <summary>
        /// Immutable twelve-field record: numOpt, the ChangeSJ and OmitConfirm flags, and nine
        /// optional sub-records (RepST1Data to RepST4Data, RepST5DR4Data, RepDR1Data, RepDR2Data,
        /// RepDR3Data, RepDR5Data), any of which may be None.
        /// </summary>
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public sealed class ReplacePanelSaveData : global::System.IEquatable<ReplacePanelSaveData>, global::System.IComparable<ReplacePanelSaveData>, global::System.IComparable, global::System.Collections.IStructuralEquatable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Field 0, the first key in both ordering and equality.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<decimal> numOpt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public global::Microsoft.FSharp.Core.FSharpOption<decimal> NumOpt
            {
                get
                {
                    return numOpt;
                }
            }
            /// <summary>
            /// Field 1, a plain bool compared with ==; in ordering, false sorts before true.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool changeSJ;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public bool ChangeSJ
            {
                get
                {
                    return changeSJ;
                }
            }
            /// <summary>
            /// Fields 2 to 10 are optional sub-records. Only st1Opt is compared directly in
            /// CompareTo and Equals(object, comp); after it, comparison and equality pass to
            /// RepUtil helpers.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST1Data> st1Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST1Data> ST1Opt
            {
                get
                {
                    return st1Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST2Data> st2Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST2Data> ST2Opt
            {
                get
                {
                    return st2Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST3Data> st3Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST3Data> ST3Opt
            {
                get
                {
                    return st3Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST4Data> st4Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST4Data> ST4Opt
            {
                get
                {
                    return st4Opt;
                }
            }
            /// <summary>
            /// Field 6 holds one RepST5DR4Data record.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST5DR4Data> st5Dr4Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepST5DR4Data> ST5DR4Opt
            {
                get
                {
                    return st5Dr4Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR1Data> dr1Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR1Data> DR1Opt
            {
                get
                {
                    return dr1Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR2Data> dr2Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR2Data> DR2Opt
            {
                get
                {
                    return dr2Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR3Data> dr3Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR3Data> DR3Opt
            {
                get
                {
                    return dr3Opt;
                }
            }
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR5Data> dr5Opt;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
            public global::Microsoft.FSharp.Core.FSharpOption<global::MELSALIN.Model.RepUtil.RepDR5Data> DR5Opt
            {
                get
                {
                    return dr5Opt;
                }
            }
            /// <summary>
            /// Field 11, the last record field.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool omitConfirm;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
            public bool OmitConfirm
            {
                get
                {
                    return omitConfirm;
                }
            }
            /// <summary>
            /// Stores all twelve values as given; parameters map one to one onto fields in Field
            /// index order 0 to 11, and none is checked.
            /// </summary>
            public ReplacePanelSaveData(global::Microsoft.FSharp.Core.FSharpOption<decimal> numOpt, bool changeSJ, global::Microsoft.FSharp.Core.FSharpOption<RepST1Data> sT1Opt, global::Microsoft.FSharp.Core.FSharpOption<RepST2Data> sT2Opt, global::Microsoft.FSharp.Core.FSharpOption<RepST3Data> sT3Opt, global::Microsoft.FSharp.Core.FSharpOption<RepST4Data> sT4Opt, global::Microsoft.FSharp.Core.FSharpOption<RepST5DR4Data> sT5DR4Opt, global::Microsoft.FSharp.Core.FSharpOption<RepDR1Data> dR1Opt, global::Microsoft.FSharp.Core.FSharpOption<RepDR2Data> dR2Opt, global::Microsoft.FSharp.Core.FSharpOption<RepDR3Data> dR3Opt, global::Microsoft.FSharp.Core.FSharpOption<RepDR5Data> dR5Opt, bool omitConfirm)
            {
                this.numOpt = numOpt;
                this.changeSJ = changeSJ;
                st1Opt = sT1Opt;
                st2Opt = sT2Opt;
                st3Opt = sT3Opt;
                st4Opt = sT4Opt;
                st5Dr4Opt = sT5DR4Opt;
                dr1Opt = dR1Opt;
                dr2Opt = dR2Opt;
                dr3Opt = dR3Opt;
                dr5Opt = dR5Opt;
                this.omitConfirm = omitConfirm;
            }
            public override string ToString()
            {
                // %+A printing lists every field and prints nested sub-records in their own
                // structured form.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<ReplacePanelSaveData, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.RepUtil.ReplacePanelSaveData, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.RepUtil.ReplacePanelSaveData>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders by numOpt, then ChangeSJ, then st1Opt, each deciding as soon as it differs; a
            /// null argument gives 1.
            /// </summary>
            public int CompareTo(ReplacePanelSaveData obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, numOpt, obj.numOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        bool flag;
                        bool flag2;
                        int num2;
                        // Yields -1 when this flag is false and the other is true, 1 when this is
                        // true and the other false, and 0 when they match. Tracing true against
                        // false: the inner compare gives 1, which is not below 0. The else branch
                        // recomputes 1, and 1 <= 0 fails, so num2 = 1.
                        if (!((((flag = changeSJ) == (flag2 = obj.changeSJ)) ? 0 : (flag ? 1 : (-1))) >= 0))
                        {
                            num2 = -1;
                        }
                        else
                        {
                            bool flag3;
                            // This second comparison of the same pair only separates 0 from 1,
                            // since the -1 case was taken above.
                            num2 = ((((flag3 = flag) == flag2) ? 0 : (flag3 ? 1 : (-1))) <= 0) ? 0 : 1;
                        }
                        num = num2;
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        // st1Opt compared with the default GenericComparer; None sorts before any
                        // Some.
                        num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<RepST1Data>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, st1Opt, obj.st1Opt);
                        if (num < 0)
                        {
                            return num;
                        }
                        // Only a negative st1Opt result returns directly. A zero or positive num
                        // goes to RepUtil.CompareTo with both records, and that helper produces
                        // the final result.
                        return RepUtil.CompareTo(this, obj, num, null);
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
                // Hard cast: another type throws, and null compares as smaller than this.
                return CompareTo((ReplacePanelSaveData)obj);
            }
            /// <summary>
            /// Same steps as the typed overload, but comp is passed to the option comparisons and
            /// to RepUtil.CompareTo.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                ReplacePanelSaveData replacePanelSaveData = (ReplacePanelSaveData)obj;
                if (this != null)
                {
                    if ((ReplacePanelSaveData)obj != null)
                    {
                        int num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, numOpt, replacePanelSaveData.numOpt);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        bool flag;
                        bool flag2;
                        int num2;
                        // ChangeSJ is a plain bool, so comp plays no part in this step.
                        if (!((((flag = changeSJ) == (flag2 = replacePanelSaveData.changeSJ)) ? 0 : (flag ? 1 : (-1))) >= 0))
                        {
                            num2 = -1;
                        }
                        else
                        {
                            bool flag3;
                            num2 = ((((flag3 = flag) == flag2) ? 0 : (flag3 ? 1 : (-1))) <= 0) ? 0 : 1;
                        }
                        num = num2;
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        num = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<RepST1Data>>(comp, st1Opt, replacePanelSaveData.st1Opt);
                        if (num < 0)
                        {
                            return num;
                        }
                        // Same handoff as the typed overload, with comp added as the first
                        // argument.
                        return RepUtil.CompareTo(comp, this, replacePanelSaveData, num, null);
                    }
                    return 1;
                }
                if ((ReplacePanelSaveData)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    // The whole hash comes from RepUtil.ComputeReplaceSaveHash, given comp and
                    // this record.
                    return RepUtil.ComputeReplaceSaveHash(comp, this, null);
                }
                return 0;
            }
            public sealed override int GetHashCode()
            {
                // Hash under FSharp.Core's GenericEqualityComparer.
                return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    ReplacePanelSaveData replacePanelSaveData = obj as ReplacePanelSaveData;
                    // Checks run left to right and stop at the first mismatch: numOpt under comp,
                    // ChangeSJ with ==, st1Opt under comp, then RepUtil.EqualsReplaceSaveRest with
                    // both records and comp.
                    return replacePanelSaveData != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(comp, numOpt, replacePanelSaveData.numOpt) && changeSJ == replacePanelSaveData.changeSJ && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<RepST1Data>>(comp, st1Opt, replacePanelSaveData.st1Opt) && RepUtil.EqualsReplaceSaveRest(this, replacePanelSaveData, comp, null);
                }
                return obj == null;
            }
            public bool Equals(ReplacePanelSaveData obj)
            {
                if (this != null)
                {
                    // Checks numOpt with equivalence-relation equality and ChangeSJ with ==, then
                    // calls the RepUtil.EqualsReplaceSaveRest overload that takes no comparer.
                    // Unlike Equals(object, comp), it does not compare st1Opt itself before that
                    // call.
                    return obj != null && global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<decimal>>(numOpt, obj.numOpt) && changeSJ == obj.changeSJ && RepUtil.EqualsReplaceSaveRest(this, obj, null);
                }
                return obj == null;
            }
            public sealed override bool Equals(object obj)
            {
                // as cast: null or another type gives false.
                ReplacePanelSaveData replacePanelSaveData = obj as ReplacePanelSaveData;
                return replacePanelSaveData != null && Equals(replacePanelSaveData);
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public sealed partial class ReplacePanelSer : global::System.IEquatable<ReplacePanelSer>, global::System.IComparable<ReplacePanelSer>, global::System.IComparable, global::System.Collections.IStructuralEquatable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Field 0, the panel parameter record. It is compared first and must be non-null in
            /// CompareTo, which calls its CompareTo directly.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal RepUtil.ReplacePanelPrm Parameters;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public RepUtil.ReplacePanelPrm Prm
            {
                get
                {
                    return Parameters;
                }
            }
            /// <summary>
            /// Field 1, the save record. CompareTo also calls into it directly, so it must be
            /// non-null whenever Prm ties.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal RepUtil.ReplacePanelSaveData SaveData;
            [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public RepUtil.ReplacePanelSaveData Save
            {
                get
                {
                    return SaveData;
                }
            }
            /// <summary>
            /// Pairs a parameter record with a save record, storing both references as passed.
            /// </summary>
            public ReplacePanelSer(RepUtil.ReplacePanelPrm prm, RepUtil.ReplacePanelSaveData save)
            {
                Parameters = prm;
                SaveData = save;
            }
            public override string ToString()
            {
                // %+A printing nests the printed forms of both Prm and Save.
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<ReplacePanelSer, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::MELSALIN.Model.RepUtil.ReplacePanelSer, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::MELSALIN.Model.RepUtil.ReplacePanelSer>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders by Prm first and by Save only when Prm ties; a null argument gives 1.
            /// </summary>
            public int CompareTo(ReplacePanelSer obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        RepUtil.ReplacePanelPrm replacePanelPrm = Parameters;
                        RepUtil.ReplacePanelPrm replacePanelPrm2 = obj.Parameters;
                        // The (object) cast selects the IStructuralComparable overload, so
                        // GenericComparer is passed into the parameter record's comparison.
                        int num = replacePanelPrm.CompareTo((object)replacePanelPrm2, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (num > 0)
                        {
                            return num;
                        }
                        RepUtil.ReplacePanelSaveData replacePanelSaveData = SaveData;
                        RepUtil.ReplacePanelSaveData replacePanelSaveData2 = obj.SaveData;
                        // Same overload on ReplacePanelSaveData, which compares numOpt, ChangeSJ
                        // and st1Opt, then calls RepUtil.CompareTo with this comparer.
                        return replacePanelSaveData.CompareTo((object)replacePanelSaveData2, global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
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
                // Hard cast: another type throws InvalidCastException, while null reaches the
                // typed overload and gives 1.
                return CompareTo((ReplacePanelSer)obj);
            }
        }
    }
}
