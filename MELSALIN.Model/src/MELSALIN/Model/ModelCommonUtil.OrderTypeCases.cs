/*
 * Defines marker types nested in ModelCommonUtil that carry no data and stand for fixed values:
 * Nari, Hunari, Sasi, DouneTeisei, Sairyo and PmSaisyuCase. Hunari, Sasi, DouneTeisei, Sairyo and
 * PmSaisyuCase are attributed as single-case unions and each keeps one shared instance in a static
 * field, exposed through Instance. In Nari, Hunari, Sasi, DouneTeisei and Sairyo, equality,
 * hashing and ordering look only at nullness and type. Any two non-null instances of the same type
 * are equal, hash to 0 and compare as 0, while null orders below any instance. Text output for
 * ToString and the debugger goes through FSharp.Core's format-to-string functions.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace MELSALIN.Model {
  public static partial class ModelCommonUtil {
    public sealed partial class Nari : IEquatable<Nari>, IStructuralEquatable, IComparable<Nari>, IComparable, IStructuralComparable {
      /// <summary>
      /// Tag returns 0 for every Nari, so code that branches on the case tag only ever sees one
      /// case.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode] get {
          return 0;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        // Supplies the debugger text: the format object becomes a function from Nari to string,
        // which is then applied to this instance.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Nari, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Nari, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString() {
        // Uses "%+A" without the extra 0.8 flags of the debugger format, so ToString text and the
        // debugger view can differ.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Nari, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Nari, string>, Unit, string, string, ModelCommonUtil.Nari>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Nari has no fields, so the result depends only on nullness: a non-null argument gives 0
      /// and null gives 1. Example: sorting [a, null, b] puts null first and leaves a and b tied.
      /// </summary>
      public int CompareTo(ModelCommonUtil.Nari obj) {
        if (this != null) {
          if (obj == null)
            return 1;
          else
            return 0;
        }
        else if (obj != null)
          return -1;
        else
          return 0;
      }

      public int CompareTo(object obj) {
        // The cast lets null through, which then yields 1, but an object of any other type throws
        // InvalidCastException here.
        return this.CompareTo((Nari)obj);
      }

      /// <summary>
      /// comp is never consulted because there is nothing to compare beyond nullness.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        // The result of this cast is discarded, but the cast still throws InvalidCastException for
        // a non-Nari argument before any comparison runs.
        ModelCommonUtil.Nari _ = (ModelCommonUtil.Nari)obj;
        if (this != null) {
          if ((object)(ModelCommonUtil.Nari)obj == null)
            return 1;
          else
            return 0;
        }
        else if ((object)(ModelCommonUtil.Nari)obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// The hash is a constant 0 and ignores comp, which agrees with Equals treating every Nari as
      /// equal; a hash-based set therefore keeps at most one Nari.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null)
          return 0;
        else
          return 0;
      }

      public sealed override int GetHashCode() {
        // Routes through the structural overload with FSharp.Core's generic comparer, so both hash
        // paths give the same value.
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        // This is only a type test: any Nari equals any other Nari, while null or a different type
        // gives false.
        if (this != null)
          return obj is ModelCommonUtil.Nari;
        else
          return obj == null;
      }

      public bool Equals(ModelCommonUtil.Nari obj) {
        // Any non-null Nari counts as equal, even when it is a different reference from this one.
        if (this != null)
          return obj != null;
        else
          return obj == null;
      }

      public sealed override bool Equals(object obj) {
        // The `as` cast turns an object of another type into null, and the typed overload then
        // returns false for it.
        return this.Equals(obj as Nari);
      }
    }

    /// <summary>
    /// A single-case union with no fields; the debugger shows the __DebugDisplay result unquoted
    /// because of the nq specifier.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Hunari : IEquatable<Hunari>, IStructuralEquatable, IComparable<Hunari>, IComparable, IStructuralComparable {
      /// <summary>
      /// The one shared instance, built during type initialization and returned by Instance.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Hunari _unique_Hunari = new Hunari();

      /// <summary>
      /// Because the constructor is internal, code outside the assembly can only get Hunari through
      /// Instance. Inside the assembly, new Hunari() creates another reference that still equals
      /// this one under Equals.
      /// </summary>
      [DebuggerNonUserCode]
      internal Hunari() {
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Hunari Instance {
        // The CompilationMapping marks this getter as union case 0, which matches the constant
        // Tag.
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return Hunari._unique_Hunari;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        // Always 0, so it agrees with the case index declared on Instance.
        [DebuggerNonUserCode] get {
          return 0;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        // Debugger text built the same way as Nari's, by applying the formatted function to this
        // instance.
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Hunari, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Hunari, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Hunari, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Hunari, string>, Unit, string, string, ModelCommonUtil.Hunari>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Ordering depends only on nullness: a null argument gives 1, any Hunari gives 0.
      /// </summary>
      public int CompareTo(ModelCommonUtil.Hunari obj) {
        if (this != null) {
          if (obj == null)
            return 1;
          else
            return 0;
        }
        else if (obj != null)
          return -1;
        else
          return 0;
      }

      public int CompareTo(object obj) {
        // Null passes through this cast and yields 1, while an argument of a different type throws
        // InvalidCastException.
        return this.CompareTo((Hunari)obj);
      }

      public int CompareTo(object obj, IComparer comp) {
        // The unused cast still rejects a non-Hunari argument with InvalidCastException, and comp
        // is ignored.
        ModelCommonUtil.Hunari _ = (ModelCommonUtil.Hunari)obj;
        if (this != null) {
          if ((object)(ModelCommonUtil.Hunari)obj == null)
            return 1;
          else
            return 0;
        }
        else if ((object)(ModelCommonUtil.Hunari)obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// A constant 0 hash keeps hashing consistent with Equals, which treats all Hunari instances
      /// as one value.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null)
          return 0;
        else
          return 0;
      }

      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        // Equality is a plain type test, so every Hunari, shared or not, equals every other.
        if (this != null)
          return obj is ModelCommonUtil.Hunari;
        else
          return obj == null;
      }

      public bool Equals(ModelCommonUtil.Hunari obj) {
        if (this != null)
          return obj != null;
        else
          return obj == null;
      }

      public sealed override bool Equals(object obj) {
        // An argument of another type becomes null through `as`, so the result is false.
        return this.Equals(obj as Hunari);
      }
    }

    /// <summary>
    /// Sasi follows the same single-instance pattern as Hunari: the state it holds is a shared
    /// instance, and equality, hashing and ordering ignore everything except nullness and type.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Sasi : IEquatable<Sasi>, IStructuralEquatable, IComparable<Sasi>, IComparable, IStructuralComparable {
      /// <summary>
      /// The shared Sasi returned by Instance, created once when the type initializes.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Sasi _unique_Sasi = new Sasi();

      /// <summary>
      /// The internal constructor keeps outside code on Instance.
      /// </summary>
      [DebuggerNonUserCode]
      internal Sasi() {
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Sasi Instance {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return Sasi._unique_Sasi;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode] get {
          // A constant 0, matching union case 0 on Instance.
          return 0;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Sasi, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Sasi, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Sasi, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Sasi, string>, Unit, string, string, ModelCommonUtil.Sasi>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Non-null arguments compare as 0; a null argument gives 1, so null sorts first.
      /// </summary>
      public int CompareTo(ModelCommonUtil.Sasi obj) {
        if (this != null) {
          if (obj == null)
            return 1;
          else
            return 0;
        }
        else if (obj != null)
          return -1;
        else
          return 0;
      }

      public int CompareTo(object obj) {
        // Throws InvalidCastException for a non-Sasi argument; null goes on to return 1.
        return this.CompareTo((Sasi)obj);
      }

      public int CompareTo(object obj, IComparer comp) {
        ModelCommonUtil.Sasi _ = (ModelCommonUtil.Sasi)obj;
        if (this != null) {
          if ((object)(ModelCommonUtil.Sasi)obj == null)
            return 1;
          else
            return 0;
        }
        else if ((object)(ModelCommonUtil.Sasi)obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// Returns 0 whatever comp is, so every Sasi lands in the same hash bucket.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null)
          return 0;
        else
          return 0;
      }

      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        // Returns true for any Sasi and false for null or any other type.
        if (this != null)
          return obj is ModelCommonUtil.Sasi;
        else
          return obj == null;
      }

      public bool Equals(ModelCommonUtil.Sasi obj) {
        if (this != null)
          return obj != null;
        else
          return obj == null;
      }

      public sealed override bool Equals(object obj) {
        return this.Equals(obj as Sasi);
      }
    }

    /// <summary>
    /// DouneTeisei repeats the Hunari and Sasi pattern: one shared instance, Tag 0, and equality
    /// and ordering that depend only on nullness and type.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class DouneTeisei : IEquatable<DouneTeisei>, IStructuralEquatable, IComparable<DouneTeisei>, IComparable, IStructuralComparable {
      /// <summary>
      /// Sole shared instance, exposed through Instance.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly DouneTeisei _unique_DouneTeisei = new DouneTeisei();

      [DebuggerNonUserCode]
      internal DouneTeisei() {
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static DouneTeisei Instance {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return DouneTeisei._unique_DouneTeisei;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode] get {
          return 0;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.DouneTeisei, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.DouneTeisei, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.DouneTeisei, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.DouneTeisei, string>, Unit, string, string, ModelCommonUtil.DouneTeisei>("%+A")).Invoke(this);
      }

      /// <summary>
      /// With no fields, a DouneTeisei argument yields 0 and null yields 1.
      /// </summary>
      public int CompareTo(ModelCommonUtil.DouneTeisei obj) {
        if (this != null) {
          if (obj == null)
            return 1;
          else
            return 0;
        }
        else if (obj != null)
          return -1;
        else
          return 0;
      }

      public int CompareTo(object obj) {
        return this.CompareTo((DouneTeisei)obj);
      }

      public int CompareTo(object obj, IComparer comp) {
        // The discarded cast makes a wrong-typed argument throw before the nullness checks run.
        ModelCommonUtil.DouneTeisei _ = (ModelCommonUtil.DouneTeisei)obj;
        if (this != null) {
          if ((object)(ModelCommonUtil.DouneTeisei)obj == null)
            return 1;
          else
            return 0;
        }
        else if ((object)(ModelCommonUtil.DouneTeisei)obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// A fixed 0 hash, consistent with every DouneTeisei being equal to every other.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null)
          return 0;
        else
          return 0;
      }

      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null)
          return obj is ModelCommonUtil.DouneTeisei;
        else
          return obj == null;
      }

      public bool Equals(ModelCommonUtil.DouneTeisei obj) {
        // Reference identity is not checked, so any non-null DouneTeisei returns true.
        if (this != null)
          return obj != null;
        else
          return obj == null;
      }

      public sealed override bool Equals(object obj) {
        return this.Equals(obj as DouneTeisei);
      }
    }

    /// <summary>
    /// Sairyo uses the same shape: a shared instance, an internal constructor and data-free
    /// equality, hashing and ordering.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Sairyo : IEquatable<Sairyo>, IStructuralEquatable, IComparable<Sairyo>, IComparable, IStructuralComparable {
      /// <summary>
      /// Created once at type initialization; Instance hands out this reference.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Sairyo _unique_Sairyo = new Sairyo();

      [DebuggerNonUserCode]
      internal Sairyo() {
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Sairyo Instance {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return Sairyo._unique_Sairyo;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode] get {
          return 0;
        }
      }

      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Sairyo, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Sairyo, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ModelCommonUtil.Sairyo, string>>(new PrintfFormat<FSharpFunc<ModelCommonUtil.Sairyo, string>, Unit, string, string, ModelCommonUtil.Sairyo>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Ordering ignores everything but nullness: null gives 1, any Sairyo gives 0.
      /// </summary>
      public int CompareTo(ModelCommonUtil.Sairyo obj) {
        if (this != null) {
          if (obj == null)
            return 1;
          else
            return 0;
        }
        else if (obj != null)
          return -1;
        else
          return 0;
      }

      public int CompareTo(object obj) {
        // A non-Sairyo argument throws InvalidCastException at this cast.
        return this.CompareTo((Sairyo)obj);
      }

      public int CompareTo(object obj, IComparer comp) {
        ModelCommonUtil.Sairyo _ = (ModelCommonUtil.Sairyo)obj;
        if (this != null) {
          if ((object)(ModelCommonUtil.Sairyo)obj == null)
            return 1;
          else
            return 0;
        }
        else if ((object)(ModelCommonUtil.Sairyo)obj != null)
          return -1;
        else
          return 0;
      }

      /// <summary>
      /// The constant 0 hash matches Equals, which treats all Sairyo instances as one value.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null)
          return 0;
        else
          return 0;
      }

      public sealed override int GetHashCode() {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      public bool Equals(object obj, IEqualityComparer comp) {
        // A type test alone decides equality here.
        if (this != null)
          return obj is ModelCommonUtil.Sairyo;
        else
          return obj == null;
      }

      public bool Equals(ModelCommonUtil.Sairyo obj) {
        if (this != null)
          return obj != null;
        else
          return obj == null;
      }

      public sealed override bool Equals(object obj) {
        return this.Equals(obj as Sairyo);
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class PmSaisyuCase : IEquatable<PmSaisyuCase>, IStructuralEquatable, IComparable<PmSaisyuCase>, IComparable, IStructuralComparable {
      /// <summary>
      /// Shared PmSaisyuCase instance, created when the type initializes and returned by Instance.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly PmSaisyuCase _unique_PmSaisyuCase = new PmSaisyuCase();

      /// <summary>
      /// Internal, so code outside the assembly reaches PmSaisyuCase only through Instance.
      /// </summary>
      [DebuggerNonUserCode]
      internal PmSaisyuCase() {
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static PmSaisyuCase Instance {
        // Marks Instance as union case 0, consistent with Tag.
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return PmSaisyuCase._unique_PmSaisyuCase;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode] get {
          // Tag is fixed at 0 for every PmSaisyuCase.
          return 0;
        }
      }
    }
  }
}
