/*
 * Defines a set of single-value marker types nested in ModelCommonUtil, each shaped as a one-case
 * F# union with no fields. Each type has an internal constructor, a static field that caches one
 * value, an Instance property that returns that value, and a Tag that is always 0. Because there
 * is no data to compare, equality, ordering and hashing come down to a null check. Any two
 * non-null values of the same type are equal, compare as 0 and hash to 0. Text output is built
 * with FSharp.Core's printf functions and the %A structured format.
 */
namespace MELSALIN.Model
{
  using Microsoft.FSharp.Core;
  using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
  using static Microsoft.FSharp.Core.LanguagePrimitives;
  #nullable disable
  public static partial class ModelCommonUtil
  {
    public sealed partial class PmSaisyuCase : global::System.IEquatable<PmSaisyuCase>, global::System.Collections.IStructuralEquatable, global::System.IComparable<PmSaisyuCase>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Builds an FSharp.Core printf format, turns it into a function from the value to a string,
      /// and applies it to this. The "%+0.8A" flags differ from the "%+A" that ToString uses.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay() => PrintFormatToString<FSharpFunc<PmSaisyuCase, string>>(new PrintfFormat<FSharpFunc<PmSaisyuCase, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      /// <summary>
      /// A new PrintfFormat is built on every call, so each ToString call allocates before it
      /// formats.
      /// </summary>
      public override string ToString() => PrintFormatToString<FSharpFunc<PmSaisyuCase, string>>(new PrintfFormat<FSharpFunc<PmSaisyuCase, string>, Unit, string, string, PmSaisyuCase>("%+A")).Invoke(this);

      /// <summary>
      /// The type has no fields to order, so any non-null value counts as equal. For example,
      /// a.CompareTo(b) is 0 for any two values, while a.CompareTo(null) is 1, which places null
      /// before this.
      /// </summary>
      public int CompareTo(PmSaisyuCase obj)
      {
        if (obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// The object is cast to PmSaisyuCase, so a null argument passes through and gives 1. An
      /// argument of another type throws InvalidCastException before any comparison runs.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((PmSaisyuCase)obj);
      /// <summary>
      /// The comparer argument is never read, and the same null rule applies after the cast.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        if ((PmSaisyuCase)obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// The hash is the constant 0 and the comparer is ignored. This agrees with Equals, which
      /// treats every instance as equal to every other.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        var tier1hash = 0;
        return tier1hash;
      }
      /// <summary>
      /// Passes F#'s GenericEqualityComparer to the structural overload, so both hashing paths
      /// return 0.
      /// </summary>
      public sealed override int GetHashCode() => GetHashCode(GenericEqualityComparer);
      /// <summary>
      /// Only the runtime type is tested. A null argument or an object of another type gives false,
      /// and any PmSaisyuCase gives true whatever comparer is passed.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj is PmSaisyuCase)
          return true;
        else
          return false;
      }

      /// <summary>
      /// Returns true for any non-null argument, even one that is a different object from this.
      /// </summary>
      public bool Equals(PmSaisyuCase obj)
      {
        return obj != null;
      }

      /// <summary>
      /// The `as` cast turns an object of another type into null, so that case ends in the false
      /// result of the typed overload.
      /// </summary>
      public sealed override bool Equals(object obj) => Equals(obj as PmSaisyuCase);
    }

    /// <summary>
    /// DebuggerDisplay shows the result of __DebugDisplay without quotes. CompilationMapping marks
    /// the class as a sum type for F# reflection.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class FasCase : global::System.IEquatable<FasCase>, global::System.Collections.IStructuralEquatable, global::System.IComparable<FasCase>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Holds the one shared value that Instance returns. The field is hidden from the debugger's
      /// member list.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly FasCase _unique_FAS = new FasCase();
      /// <summary>
      /// The constructor is empty and internal, so code outside the assembly can get a value only
      /// through Instance.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FasCase() { }
      /// <summary>
      /// Returns the same cached object on every call. Results of Instance are therefore also equal
      /// by reference, not just by the Equals rules below.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static FasCase Instance
      {
        // Marks this getter as union case 0 for F# reflection.
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_FAS;
        }
      }
      /// <summary>
      /// Always 0, because the type has a single case.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Same format pipeline as PmSaisyuCase's debug view, specialized to FasCase.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay() => PrintFormatToString<FSharpFunc<FasCase, string>>(new PrintfFormat<FSharpFunc<FasCase, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      /// <summary>
      /// Formats with "%+A", allocating a new format on each call.
      /// </summary>
      public override string ToString() => PrintFormatToString<FSharpFunc<FasCase, string>>(new PrintfFormat<FSharpFunc<FasCase, string>, Unit, string, string, FasCase>("%+A")).Invoke(this);

      /// <summary>
      /// Returns 0 for any non-null FasCase and 1 for null. For example,
      /// Instance.CompareTo(Instance) is 0.
      /// </summary>
      public int CompareTo(FasCase obj)
      {
        if (obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// A non-FasCase argument makes the cast throw, while null reaches the typed overload and
      /// gives 1.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((FasCase)obj);
      /// <summary>
      /// The comparer is unused, and the result depends only on whether the cast value is null.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        if ((FasCase)obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// Always 0, which keeps hashing consistent with an equality that holds for every pair of
      /// instances.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        var tier1hash = 0;
        return tier1hash;
      }
      /// <summary>
      /// Goes through the structural overload with GenericEqualityComparer, so the result is still
      /// 0.
      /// </summary>
      public sealed override int GetHashCode() => GetHashCode(GenericEqualityComparer);
      /// <summary>
      /// A type test only: true for any FasCase, and false for null or any other type.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj is FasCase)
          return true;
        else
          return false;
      }

      /// <summary>
      /// True whenever the argument is non-null.
      /// </summary>
      public bool Equals(FasCase obj)
      {
        return obj != null;
      }

      /// <summary>
      /// Anything that is not a FasCase becomes null through `as` and so compares unequal.
      /// </summary>
      public sealed override bool Equals(object obj) => Equals(obj as FasCase);
    }

    /// <summary>
    /// Has the same attribute set as FasCase, so the debugger and F# reflection treat FakCase the
    /// same way.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class FakCase : global::System.IEquatable<FakCase>, global::System.Collections.IStructuralEquatable, global::System.IComparable<FakCase>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Holds the cached value that Instance hands out, and is not shown in the debugger.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly FakCase _unique_FAK = new FakCase();
      /// <summary>
      /// Internal and empty, so the type has no state to initialize.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FakCase() { }
      /// <summary>
      /// Every call yields _unique_FAK, so callers share one object.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static FakCase Instance
      {
        // Tagged as case 0 for F# reflection.
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_FAK;
        }
      }
      /// <summary>
      /// Fixed at 0 because there is only one case.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Debugger text comes from the "%+0.8A" format applied to this.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay() => PrintFormatToString<FSharpFunc<FakCase, string>>(new PrintfFormat<FSharpFunc<FakCase, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      public override string ToString() => PrintFormatToString<FSharpFunc<FakCase, string>>(new PrintfFormat<FSharpFunc<FakCase, string>, Unit, string, string, FakCase>("%+A")).Invoke(this);

      /// <summary>
      /// Null gives 1 and anything else gives 0, since there are no fields to break a tie.
      /// </summary>
      public int CompareTo(FakCase obj)
      {
        if (obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// Casts before delegating, so the object must be a FakCase or null.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((FakCase)obj);
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        if ((FakCase)obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// A constant hash of 0, matching the rule that all FakCase values are equal.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        var tier1hash = 0;
        return tier1hash;
      }
      public sealed override int GetHashCode() => GetHashCode(GenericEqualityComparer);
      /// <summary>
      /// Ignores the comparer and checks only that the object is a FakCase.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj is FakCase)
          return true;
        else
          return false;
      }

      /// <summary>
      /// Any non-null FakCase is equal to this.
      /// </summary>
      public bool Equals(FakCase obj)
      {
        return obj != null;
      }

      /// <summary>
      /// Converts the argument with `as`, so other types reach the null branch and give false.
      /// </summary>
      public sealed override bool Equals(object obj) => Equals(obj as FakCase);
    }

    /// <summary>
    /// Has the same attributes as the other case classes, which makes the debugger call
    /// __DebugDisplay.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class FokCase : global::System.IEquatable<FokCase>, global::System.Collections.IStructuralEquatable, global::System.IComparable<FokCase>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The one shared FokCase value.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly FokCase _unique_FOK = new FokCase();
      /// <summary>
      /// The internal constructor keeps creation within the assembly.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FokCase() { }
      /// <summary>
      /// Hands back _unique_FOK, so repeated calls return the same object.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static FokCase Instance
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_FOK;
        }
      }
      /// <summary>
      /// A constant 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Formats this with "%+0.8A" for the debugger view.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay() => PrintFormatToString<FSharpFunc<FokCase, string>>(new PrintfFormat<FSharpFunc<FokCase, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      public override string ToString() => PrintFormatToString<FSharpFunc<FokCase, string>>(new PrintfFormat<FSharpFunc<FokCase, string>, Unit, string, string, FokCase>("%+A")).Invoke(this);

      /// <summary>
      /// Equal ordering (0) for any non-null value, and 1 for null.
      /// </summary>
      public int CompareTo(FokCase obj)
      {
        if (obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// The cast means a wrong type throws rather than returning a result.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((FokCase)obj);
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        if ((FokCase)obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// Hash 0 for every instance.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        var tier1hash = 0;
        return tier1hash;
      }
      public sealed override int GetHashCode() => GetHashCode(GenericEqualityComparer);
      /// <summary>
      /// Returns true exactly when the object is a FokCase.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj is FokCase)
          return true;
        else
          return false;
      }

      /// <summary>
      /// The null check is the whole test.
      /// </summary>
      public bool Equals(FokCase obj)
      {
        return obj != null;
      }

      /// <summary>
      /// Routes through `as` so that foreign types compare unequal.
      /// </summary>
      public sealed override bool Equals(object obj) => Equals(obj as FokCase);
    }

    /// <summary>
    /// Same attribute pattern, marking GteCase as an F# sum type.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class GteCase : global::System.IEquatable<GteCase>, global::System.Collections.IStructuralEquatable, global::System.IComparable<GteCase>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The cached GteCase that Instance returns.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly GteCase _unique_GTE = new GteCase();
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal GteCase() { }
      /// <summary>
      /// Gives the shared value, so reference comparison of two Instance results is also true.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static GteCase Instance
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_GTE;
        }
      }
      /// <summary>
      /// Always 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Debugger rendering through the "%+0.8A" printf format.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay() => PrintFormatToString<FSharpFunc<GteCase, string>>(new PrintfFormat<FSharpFunc<GteCase, string>, Unit, string, string>("%+0.8A")).Invoke(this);
      public override string ToString() => PrintFormatToString<FSharpFunc<GteCase, string>>(new PrintfFormat<FSharpFunc<GteCase, string>, Unit, string, string, GteCase>("%+A")).Invoke(this);

      /// <summary>
      /// 0 for any non-null GteCase and 1 for null.
      /// </summary>
      public int CompareTo(GteCase obj)
      {
        if (obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// The direct cast requires a GteCase or null.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((GteCase)obj);
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        if ((GteCase)obj != null)
          return 0;
        else
          return 1;
      }

      /// <summary>
      /// Returns 0, consistent with universal equality among GteCase values.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        var tier1hash = 0;
        return tier1hash;
      }
      public sealed override int GetHashCode() => GetHashCode(GenericEqualityComparer);
      /// <summary>
      /// True only for GteCase objects, and the comparer is not used.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (obj is GteCase)
          return true;
        else
          return false;
      }

      /// <summary>
      /// Non-null means equal.
      /// </summary>
      public bool Equals(GteCase obj)
      {
        return obj != null;
      }

      /// <summary>
      /// Non-GteCase objects become null and give false.
      /// </summary>
      public sealed override bool Equals(object obj) => Equals(obj as GteCase);
    }

    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class LessThanOrEqual : global::System.IEquatable<LessThanOrEqual>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LessThanOrEqual>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// The single cached LessThanOrEqual value, hidden from the debugger.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal static readonly LessThanOrEqual _unique_LTE = new LessThanOrEqual();
      /// <summary>
      /// Internal and empty, like the other case types.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal LessThanOrEqual() { }
      /// <summary>
      /// Returns _unique_LTE on every call.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public static LessThanOrEqual Instance
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return _unique_LTE;
        }
      }
      /// <summary>
      /// A one-case type, so the tag is always 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public int Tag
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return 0;
        }
      }
      /// <summary>
      /// Used by the DebuggerDisplay attribute to show this value with the "%+0.8A" format.
      /// </summary>
      [global::System.Runtime.CompilerServices.SpecialName]
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal object __DebugDisplay() => PrintFormatToString<FSharpFunc<LessThanOrEqual, string>>(new PrintfFormat<FSharpFunc<LessThanOrEqual, string>, Unit, string, string>("%+0.8A")).Invoke(this);
    }
  }

}
