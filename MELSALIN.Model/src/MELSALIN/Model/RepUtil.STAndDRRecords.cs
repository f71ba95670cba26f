/*
 * Defines small immutable records of optional decimal and int values, each with structural
 * ordering, equality and hashing over its fields. The constructors set internal fields once, and
 * read-only properties expose them. Comparisons go field by field in declared order and stop at
 * the first difference. Under F# generic comparison, None sorts before any Some. Hashes fold the
 * fields in reverse declared order through a shift-and-add mix, and the IComparer and
 * IEqualityComparer overloads pass the given comparer down to each option field.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
  
  public static partial class RepUtil
  {
    public sealed partial class RepST3Data : IEquatable<RepST3Data>, IStructuralEquatable, IComparable<RepST3Data>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Orders RepST3Data by Number alone, so a record whose Number is None sorts ahead of one
      /// holding Some 0. A null argument gives 1, which puts a non-null instance after null.
      /// </summary>
      public int CompareTo(RepST3Data obj) { return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, Number, obj.Number)); }
      /// <summary>
      /// Plain cast with no type test: an argument of another type throws InvalidCastException,
      /// while null becomes a null record and the typed overload then returns 1.
      /// </summary>
      public int CompareTo(object obj) { return this.CompareTo((RepST3Data) obj); }
      /// <summary>
      /// Same ordering as the typed overload, but the supplied comparer decides how the two Number
      /// options compare, so a structural comparison over a collection can carry its comparer down
      /// to this field.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) { var tupledArg = (RepST3Data) obj; return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, Number, tupledArg.Number)); }
      /// <summary>
      /// Mixes the one field into a seed of zero: num becomes -1640531527 plus the field hash plus
      /// (0 &lt;&lt; 6) plus (0 &gt;&gt; 2). A field hash h therefore gives h - 1640531527,
      /// wrapping in unchecked int arithmetic.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this != null) { var num = 0; num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.Number) + ((num << 6) + (num >> 2))); return num; } else return 0; }
      /// <summary>
      /// Uses the F# generic equality comparer so that the plain hash matches the structural hash.
      /// </summary>
      public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Returns false for null or for any object that is not a RepST3Data; otherwise equality
      /// rests on Number alone, judged by the supplied comparer.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (this != null) { var tupledArg = obj as RepST3Data; return tupledArg != null ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.Number, tupledArg.Number) : false; } else return obj == null; }
      /// <summary>
      /// Typed equality on Number with F# generic equality; a null argument gives false.
      /// </summary>
      public bool Equals(RepST3Data obj) { return this == null ? obj == null : (obj == null ? false : LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(Number, obj.Number)); }
      /// <summary>
      /// Uses an as-cast, so null and objects of other types are simply unequal, whereas
      /// CompareTo(object) throws for a wrong type.
      /// </summary>
      public sealed override bool Equals(object obj) { var o = obj as RepST3Data; return o != null && this.Equals(o); }
    }

    /// <summary>
    /// Record of an optional target number, an integer type code and an optional order number. Its
    /// declared field order fixes the sort order, and all three fields take part in equality and
    /// hashing.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class RepST4Data : IEquatable<RepST4Data>, IStructuralEquatable, IComparable<RepST4Data>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Backing field for TrgNumOpt and the first ordering key; hidden from the debugger so the
      /// property shows instead.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<decimal> TargetNumberValue;
#pragma warning restore 169
      /// <summary>
      /// Backing field for TypeCode; a plain int, so it is never None and compares numerically as
      /// the second key.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal int TypeCodeValue;
#pragma warning restore 169
      /// <summary>
      /// Backing field for OrdNumOpt and the third and last ordering key.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<decimal> OrderNumberValue;
#pragma warning restore 169
      /// <summary>
      /// The field indexes 0, 1 and 2 match the order in which CompareTo and Equals test the
      /// fields.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpOption<decimal> TrgNumOpt { get { return this.TargetNumberValue; } }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int TypeCode { get { return this.TypeCodeValue; } }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public FSharpOption<decimal> OrdNumOpt { get { return this.OrderNumberValue; } }
      /// <summary>
      /// Stores the three arguments as given; either option may be None, and no value is checked.
      /// </summary>
      public RepST4Data(FSharpOption<decimal> trgNumOpt, int pT, FSharpOption<decimal> ordNumOpt) { this.TargetNumberValue = trgNumOpt; this.TypeCodeValue = pT; this.OrderNumberValue = ordNumOpt; }
      /// <summary>
      /// Formats with the F# "%+A" pattern, which prints the record structurally with its field
      /// names and values.
      /// </summary>
      public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepUtil.RepST4Data, string>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<RepUtil.RepST4Data, string>, Unit, string, string, RepUtil.RepST4Data>("%+A")).Invoke(this); }

      /// <summary>
      /// Lexicographic comparison: target option first, then TypeCode reduced to -1, 0 or 1, then
      /// order option, each stage returning as soon as it is nonzero. Example: (Some 5, 2, None)
      /// against (Some 5, 2, Some 1) ties on the first two keys and returns a negative value
      /// because None precedes Some. The nested lambdas capture this and obj, so each call
      /// allocates delegates.
      /// </summary>
      public int CompareTo(RepST4Data obj) { return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : (new Func<int>(() => { var num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, this.TargetNumberValue, obj.TargetNumberValue); return num < 0 ? num : (num > 0 ? num : (new Func<int>(() => { var num2 = this.TypeCodeValue; var num3 = obj.TypeCodeValue; var num4 = num2 < num3 ? -1 : (num2 > num3 ? 1 : 0); return num4 < 0 ? num4 : (num4 > 0 ? num4 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, this.OrderNumberValue, obj.OrderNumberValue)); }))()); }))()); }
      /// <summary>
      /// Casts without a type test, so a foreign type throws InvalidCastException and null ends in
      /// the typed overload's result of 1.
      /// </summary>
      public int CompareTo(object obj) { return this.CompareTo((RepST4Data)obj); }
      /// <summary>
      /// Mirrors the typed comparison but routes both option comparisons through comp; TypeCode is
      /// still compared as raw ints whatever comp does.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) { var tupledArg = (RepST4Data) obj; return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : (new Func<int>(() => { var num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue, tupledArg.TargetNumberValue); return num < 0 ? num : (num > 0 ? num : (new Func<int>(() => { var num2 = this.TypeCodeValue; var num3 = tupledArg.TypeCodeValue; var num4 = num2 < num3 ? -1 : (num2 > num3 ? 1 : 0); return num4 < 0 ? num4 : (num4 > 0 ? num4 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue, tupledArg.OrderNumberValue)); }))()); }))()); }
      /// <summary>
      /// Folds the fields in reverse order (order number, type code, target number). Each step
      /// computes num = -1640531527 + (h + (num &lt;&lt; 6) + (num &gt;&gt; 2)), and TypeCode adds
      /// its int value directly as h. Because each step scales the running value, equal field
      /// hashes in different positions usually yield different results.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this != null) { var num = 0; num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue) + ((num << 6) + (num >> 2))); num = -1640531527 + (this.TypeCodeValue + ((num << 6) + (num >> 2))); num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue) + ((num << 6) + (num >> 2))); return num; } else return 0; }
      /// <summary>
      /// Plain hash through the F# generic equality comparer, so it agrees with the structural
      /// overload.
      /// </summary>
      public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Short-circuit chain: target number under comp, then TypeCode by ==, then order number
      /// under comp; the first mismatch returns false.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (this != null) { var tupledArg = obj as RepST4Data; return tupledArg != null ? (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue, tupledArg.TargetNumberValue) ? (this.TypeCodeValue == tupledArg.TypeCodeValue ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue, tupledArg.OrderNumberValue) : false) : false) : false; } else return obj == null; }
      /// <summary>
      /// Same chain as the comparer overload but with F# generic equality in place of a supplied
      /// comparer; a null argument gives false.
      /// </summary>
      public bool Equals(RepST4Data obj) { if (this != null) { if (obj != null) { if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(TargetNumberValue, obj.TargetNumberValue)) return this.TypeCodeValue == obj.TypeCodeValue ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(OrderNumberValue, obj.OrderNumberValue) : false; else return false; } else return false; } else return obj == null; }
      /// <summary>
      /// As-cast first, so a non-RepST4Data argument is unequal instead of throwing.
      /// </summary>
      public sealed override bool Equals(object obj) { var o = obj as RepST4Data; return o != null && this.Equals(o); }
    }

    /// <summary>
    /// Record with an optional int type plus optional target and order numbers. Unlike RepST4Data,
    /// the type is the first key and may be None.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class RepST5DR4Data : IEquatable<RepST5DR4Data>, IStructuralEquatable, IComparable<RepST5DR4Data>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Backing field for TypeOpt, the primary sort key; None sorts before any Some value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<int> TypeValue;
#pragma warning restore 169
      /// <summary>
      /// Backing field for TrgNumOpt, the second key in both ordering and equality.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<decimal> TargetNumberValue;
#pragma warning restore 169
      /// <summary>
      /// Backing field for OrdNumOpt, the last key compared.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<decimal> OrderNumberValue;
#pragma warning restore 169
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpOption<int> TypeOpt { get { return this.TypeValue; } }
      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public FSharpOption<decimal> TrgNumOpt { get { return this.TargetNumberValue; } }
      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public FSharpOption<decimal> OrdNumOpt { get { return this.OrderNumberValue; } }
      /// <summary>
      /// Stores the arguments unchanged, in the order type, target, order.
      /// </summary>
      public RepST5DR4Data(FSharpOption<int> typeOpt, FSharpOption<decimal> trgNumOpt, FSharpOption<decimal> ordNumOpt) { this.TypeValue = typeOpt; this.TargetNumberValue = trgNumOpt; this.OrderNumberValue = ordNumOpt; }
      /// <summary>
      /// Prints the record structurally through the F# "%+A" format.
      /// </summary>
      public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepUtil.RepST5DR4Data, string>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<RepUtil.RepST5DR4Data, string>, Unit, string, string, RepUtil.RepST5DR4Data>("%+A")).Invoke(this); }

      /// <summary>
      /// Compares the type option, then the target, then the order, returning the first nonzero
      /// result. Example: (None, Some 9, Some 9) sorts before (Some 0, None, None) because the type
      /// key decides before the other fields are read.
      /// </summary>
      public int CompareTo(RepST5DR4Data obj) { return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : (new Func<int>(() => { var num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(LanguagePrimitives.GenericComparer, this.TypeValue, obj.TypeValue); return num < 0 ? num : (num > 0 ? num : (new Func<int>(() => { var num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, this.TargetNumberValue, obj.TargetNumberValue); return num2 < 0 ? num2 : (num2 > 0 ? num2 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, this.OrderNumberValue, obj.OrderNumberValue)); }))()); }))()); }
      /// <summary>
      /// Unchecked cast: a foreign type throws, and null reaches the typed overload, which returns
      /// 1.
      /// </summary>
      public int CompareTo(object obj) { return this.CompareTo((RepST5DR4Data)obj); }
      /// <summary>
      /// Same three-stage ordering, with comp applied to every field, including the int option.
      /// </summary>
      public int CompareTo(object obj, System.Collections.IComparer comp) { var tupledArg = (RepST5DR4Data) obj; return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : (new Func<int>(() => { var num = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<int>>(comp, this.TypeValue, tupledArg.TypeValue); return num < 0 ? num : (num > 0 ? num : (new Func<int>(() => { var num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue, tupledArg.TargetNumberValue); return num2 < 0 ? num2 : (num2 > 0 ? num2 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue, tupledArg.OrderNumberValue)); }))()); }))()); }
      /// <summary>
      /// Hash fold in reverse declared order: order, target, type, each hashed as an option through
      /// comp and mixed as in RepST4Data.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this != null) { var num = 0; num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue) + ((num << 6) + (num >> 2))); num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue) + ((num << 6) + (num >> 2))); num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, this.TypeValue) + ((num << 6) + (num >> 2))); return num; } else return 0; }
      public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Equal only when all three options match under comp, tested in the order type, target,
      /// order; null or a foreign type gives false.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (this != null) { var tupledArg = obj as RepST5DR4Data; return tupledArg != null ? (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, this.TypeValue, tupledArg.TypeValue) ? (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue, tupledArg.TargetNumberValue) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue, tupledArg.OrderNumberValue) : false) : false) : false; } else return obj == null; }
      /// <summary>
      /// Nested tests return false at the first field that differs, and true only when the order
      /// numbers also match.
      /// </summary>
      public bool Equals(RepST5DR4Data obj) { if (this != null) { if (obj != null) { if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<int>>(TypeValue, obj.TypeValue)) if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(TargetNumberValue, obj.TargetNumberValue)) { return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(OrderNumberValue, obj.OrderNumberValue); } else return false; else return false; } else return false; } else return obj == null; }
      public sealed override bool Equals(object obj) { var o = obj as RepST5DR4Data; return o != null && this.Equals(o); }
    }

    /// <summary>
    /// Record holding only an optional order number; ordering, equality and hash all depend on that
    /// one value.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class RepDR1Data : IEquatable<RepDR1Data>, IStructuralEquatable, IComparable<RepDR1Data>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Backing field for OrdNumOpt and the only state of RepDR1Data.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<decimal> OrderNumberValue;
#pragma warning restore 169
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpOption<decimal> OrdNumOpt { get { return this.OrderNumberValue; } }
      /// <summary>
      /// Keeps the option as given, None included.
      /// </summary>
      public RepDR1Data(FSharpOption<decimal> ordNumOpt) { this.OrderNumberValue = ordNumOpt; }
      public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepUtil.RepDR1Data, string>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<RepUtil.RepDR1Data, string>, Unit, string, string, RepUtil.RepDR1Data>("%+A")).Invoke(this); }
      /// <summary>
      /// Two records that both hold None compare as 0; None against any Some gives a negative
      /// result.
      /// </summary>
      public int CompareTo(RepDR1Data obj) { return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, OrderNumberValue, obj.OrderNumberValue)); }
      public int CompareTo(object obj) { return this.CompareTo((RepDR1Data) obj); }
      public int CompareTo(object obj, System.Collections.IComparer comp) { var tupledArg = (RepDR1Data) obj; return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, OrderNumberValue, tupledArg.OrderNumberValue)); }
      /// <summary>
      /// Single-field mix: an option hash h yields h - 1640531527, as in RepST3Data.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this != null) { var num = 0; num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.OrderNumberValue) + ((num << 6) + (num >> 2))); return num; } else return 0; }
      public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (this != null) { var tupledArg = obj as RepDR1Data; return tupledArg != null ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, OrderNumberValue, tupledArg.OrderNumberValue) : false; } else return obj == null; }
      /// <summary>
      /// Typed equality on the order option; a null argument gives false.
      /// </summary>
      public bool Equals(RepDR1Data obj) { return this == null ? obj == null : (obj == null ? false : LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(OrderNumberValue, obj.OrderNumberValue)); }
      /// <summary>
      /// As-cast, so only another RepDR1Data can be equal.
      /// </summary>
      public sealed override bool Equals(object obj) { var o = obj as RepDR1Data; return o != null && this.Equals(o); }
    }

    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed partial class RepDR2Data : IEquatable<RepDR2Data>, IStructuralEquatable, IComparable<RepDR2Data>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Backing field for TrgNumOpt, the only value RepDR2Data holds.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#pragma warning disable 169
      internal FSharpOption<decimal> TargetNumberValue;
#pragma warning restore 169
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public FSharpOption<decimal> TrgNumOpt { get { return this.TargetNumberValue; } }
      /// <summary>
      /// Stores the option unchanged, None included.
      /// </summary>
      public RepDR2Data(FSharpOption<decimal> trgNumOpt) { this.TargetNumberValue = trgNumOpt; }
      public override string ToString() { return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepUtil.RepDR2Data, string>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<RepUtil.RepDR2Data, string>, Unit, string, string, RepUtil.RepDR2Data>("%+A")).Invoke(this); }
      /// <summary>
      /// Orders by the target option alone, None before Some.
      /// </summary>
      public int CompareTo(RepDR2Data obj) { return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, TargetNumberValue, obj.TargetNumberValue)); }
      public int CompareTo(object obj) { return this.CompareTo((RepDR2Data) obj); }
      public int CompareTo(object obj, System.Collections.IComparer comp) { var tupledArg = (RepDR2Data) obj; return this == null ? (obj == null ? 0 : -1) : (obj == null ? 1 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, TargetNumberValue, tupledArg.TargetNumberValue)); }
      /// <summary>
      /// Same mix as RepDR1Data, so a RepDR1Data and a RepDR2Data holding the same option hash
      /// alike, yet they are never equal because each Equals type-tests its argument.
      /// </summary>
      public int GetHashCode(System.Collections.IEqualityComparer comp) { if (this != null) { var num = 0; num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.TargetNumberValue) + ((num << 6) + (num >> 2))); return num; } else return 0; }
      public sealed override int GetHashCode() { return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
      /// <summary>
      /// Returns false for null or any object that is not a RepDR2Data; otherwise compares the
      /// target options under comp.
      /// </summary>
      public bool Equals(object obj, System.Collections.IEqualityComparer comp) { if (this != null) { var tupledArg = obj as RepDR2Data; return tupledArg != null ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, TargetNumberValue, tupledArg.TargetNumberValue) : false; } else return obj == null; }
    }
  }
}
