/*
 * Defines a closed set of ten order kinds, each held as one shared instance that carries only an
 * integer tag from 0 to 9. The static case properties hand out these instances, the Is properties
 * and Tag read the tag back, and Tags lists the same numbers as constants for switches. Equality,
 * hashing and ordering all work on the tag alone, so two values match when their case matches, and
 * sorting follows tag order from GenTuujou at 0 up to FXTrail at 9. ToString and the debugger
 * display render a value through F# structured printf formatting, which shows the case name.
 */
namespace MELSALIN.Model {
  using Microsoft.FSharp.Core;
  using System;
  using System.Collections;

  [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  public sealed class OrderKind : global::System.IEquatable<OrderKind>, global::System.Collections.IStructuralEquatable, global::System.IComparable<OrderKind>, global::System.IComparable, global::System.Collections.IStructuralComparable {
    /// <summary>
    /// Returns the instance created for tag 0 when the type is initialized, so every read yields
    /// the same reference; it is the lowest value in CompareTo order.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static OrderKind GenTuujou {
      get { return _unique_GenTuujou; }
    }
    
    /// <summary>
    /// True only when the tag is 0, the same test as Tag == Tags.TuujouGen.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGenTuujou {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 0; }
    }

    /// <summary>
    /// Shared instance for tag 1, so code may compare it by reference as well as with Equals.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static OrderKind GenGyakusasi {
      get { return _unique_GenGyakusasi; }
    }
    
    /// <summary>
    /// Reads the tag directly, so the check is a single integer comparison and allocates nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGenGyakusasi {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 1; }
    }
    
    /// <summary>
    /// Tag 2, the last of the Gen block at tags 0 to 2; the Deriv cases follow at 3 to 5 and the FX
    /// cases at 6 to 9.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static OrderKind GenWSasi {
      get { return _unique_GenWSasi; }
    }
    
    /// <summary>
    /// Matches Tags.WSasiGen, whose name puts the same two parts in the other order but carries the
    /// same number, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsGenWSasi {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 2; }
    }
  
    /// <summary>
    /// Tag 3, the first Deriv case, so it sorts after all three Gen cases.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    public static OrderKind DerivTuujou {
      get { return _unique_DerivTuujou; }
    }
    
    /// <summary>
    /// True for tag 3 alone; DerivTuujou is the only value that passes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDerivTuujou {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 3; }
    }
    
    /// <summary>
    /// Shared instance for tag 4, the middle of the Deriv block.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
    public static OrderKind DerivGyakusasi {
      get { return _unique_DerivGyakusasi; }
    }
    
    /// <summary>
    /// Compares against 4, the value of Tags.GyakusasiDeriv.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDerivGyakusasi {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 4; }
    }
    
    /// <summary>
    /// Tag 5 closes the Deriv block; CompareTo against FXTuujou at 6 gives 5 - 6 = -1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
    public static OrderKind DerivWSasi {
      get { return _unique_DerivWSasi; }
    }
    
    /// <summary>
    /// True only for tag 5.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsDerivWSasi {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 5; }
    }
  
    /// <summary>
    /// Tag 6, the first FX case, the same number as Tags.TuujouFX.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
    public static OrderKind FXTuujou {
      get { return _unique_FXTuujou; }
    }
    
    /// <summary>
    /// Single integer test against 6.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFXTuujou {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 6; }
    }

    /// <summary>
    /// Shared instance for tag 7, Tags.GyakusasiFX.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 7)]
    public static OrderKind FXGyakusasi {
      get { return _unique_FXGyakusasi; }
    }
    
    /// <summary>
    /// True only when the tag is 7.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFXGyakusasi {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 7; }
    }
    
    /// <summary>
    /// Tag 8, matched by Tags.WSasiFX.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 8)]
    public static OrderKind FXWSasi {
      get { return _unique_FXWSasi; }
    }
    
    /// <summary>
    /// Compares against 8.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFXWSasi {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 8; }
    }
  
    /// <summary>
    /// Tag 9, the highest tag and the only case with no Gen or Deriv counterpart, so it sorts after
    /// every other value.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 9)]
    public static OrderKind FXTrail {
      get { return _unique_FXTrail; }
    }
    
    /// <summary>
    /// True only for tag 9, the value of Tags.TrailFX.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsFXTrail {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag == 9; }
    }
    
    /// <summary>
    /// Exposes the raw case number from 0 to 9; a switch over it with the ten Tags constants covers
    /// every case the type provides.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get { return _tag; }
    }
    
    /// <summary>
    /// Called by the DebuggerDisplay attribute on the class; the %+0.8A format prints the case
    /// name, so a watch window shows, for example, FXTrail.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.Runtime.CompilerServices.SpecialName]
    internal object __DebugDisplay() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderKind, string>>(new PrintfFormat<FSharpFunc<OrderKind, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    
    /// <summary>
    /// Uses the %+A structured format, so FXTrail.ToString() yields the case name FXTrail.
    /// </summary>
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderKind, string>>(new PrintfFormat<FSharpFunc<OrderKind, string>, Unit, string, string, OrderKind>("%+A")).Invoke(this);
    }
    
    /// <summary>
    /// The only state an instance has; it is readonly and set once in the constructor, and it
    /// drives every Is test, comparison, equality check and hash.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>The case indexes, as switches over Tag name them (kind, then product).</summary>
    public static class Tags {
      /// <summary>
      /// Each constant equals the tag of the case whose property name has the same parts swapped,
      /// for example TuujouGen 0 for GenTuujou and TrailFX 9 for FXTrail.
      /// </summary>
      public const int TuujouGen = 0;
      public const int GyakusasiGen = 1;
      public const int WSasiGen = 2;
      public const int TuujouDeriv = 3;
      public const int GyakusasiDeriv = 4;
      public const int WSasiDeriv = 5;
      public const int TuujouFX = 6;
      public const int GyakusasiFX = 7;
      public const int WSasiFX = 8;
      public const int TrailFX = 9;
    }
    
    /// <summary>
    /// The ten instances below are built once when the type is initialized, one per tag, and the
    /// case properties return them.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_GenTuujou = new OrderKind(0);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_GenGyakusasi = new OrderKind(1);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_GenWSasi = new OrderKind(2);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_DerivTuujou = new OrderKind(3);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_DerivGyakusasi = new OrderKind(4);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_DerivWSasi = new OrderKind(5);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_FXTuujou = new OrderKind(6);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_FXGyakusasi = new OrderKind(7);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_FXWSasi = new OrderKind(8);
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly OrderKind _unique_FXTrail = new OrderKind(9);
    
    /// <summary>
    /// Internal, so outside the assembly the only values available are the ten shared instances;
    /// the tag is stored as given.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal OrderKind(int _tag) {
      this._tag = _tag;
    }

    /// <summary>
    /// Orders by tag difference: GenWSasi (2) against FXTrail (9) gives 2 - 9 = -7, so GenWSasi
    /// sorts first, and equal tags give 0. A null argument makes this value the greater and returns
    /// 1. For the shared tags 0 to 9 the difference stays between -9 and 9.
    /// </summary>
    public int CompareTo(OrderKind obj) {
      if (this != null) {
        if (obj != null) {
          int thisTag = this._tag;
          int objTag = obj._tag;
          if (thisTag == objTag) {
            return 0;
          }
          return thisTag - objTag;
        }
        return 1;
      }
      if (obj != null) {
        return -1;
      }
      return 0;
    }
    
    /// <summary>
    /// A null argument casts to null and returns 1, while an object of another type makes the cast
    /// throw InvalidCastException instead of returning a value.
    /// </summary>
    public int CompareTo(object obj) {
      return this.CompareTo((OrderKind)obj);
    }
    
    /// <summary>
    /// Casts first, so an object of another type throws, then orders by tag exactly as
    /// CompareTo(OrderKind) does; FXTuujou (6) against DerivTuujou (3) returns 3.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      OrderKind other = (OrderKind)obj;
      if (this != null) {
        if (other != null) {
          int thisTag = this._tag;
          int otherTag = other._tag;
          if (thisTag == otherTag) {
            return 0;
          }
          return thisTag - otherTag;
        }
        return 1;
      }
      if (other != null) {
        return -1;
      }
      return 0;
    }
    
    /// <summary>
    /// The hash is the tag itself, so the ten cases hash to the distinct values 0 to 9, and any two
    /// values that Equals treats as equal share a hash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      bool flag;
      flag = this == null;
      int num;
      if (flag) {
        num = 0;
      }
      else {
        num = this._tag;
      }
      return num;
    }
    
    /// <summary>
    /// Delegates to the comparer overload with the F# generic equality comparer, which gives the
    /// same tag-valued hash.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    
    /// <summary>
    /// Uses as instead of a cast, so null or an object of another type gives false rather than
    /// throwing; otherwise the result is tag equality.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      OrderKind orderKind = obj as OrderKind;
      bool flag;
      bool flag1;
      if (this == null) {
        flag = !(obj != null);
      }
      else {
        if (orderKind == null) {
          flag1 = false;
        }
        else {
          int num = this._tag;
          int num1 = orderKind._tag;
          flag1 = num == num1;
        }
        flag = flag1;
      }
      return flag;
    }
    
    /// <summary>
    /// Compares tags, not references, so an instance built through the internal constructor still
    /// equals the shared instance with the same tag; a null argument gives false.
    /// </summary>
    public bool Equals(OrderKind obj) {
      bool flag;
      bool flag1;
      if (this == null) {
        flag = !(obj != null);
      }
      else {
        if (obj == null) {
          flag1 = false;
        }
        else {
          int num = this._tag;
          int num1 = obj._tag;
          flag1 = num == num1;
        }
        flag = flag1;
      }
      return flag;
    }
    
    /// <summary>
    /// Sends OrderKind arguments to the typed Equals; anything else, including null, is unequal.
    /// </summary>
    public sealed override bool Equals(object obj) {
      OrderKind orderKind = obj as OrderKind;
      if (orderKind != null) {
        return this.Equals(orderKind);
      }
      return false;
    }
  }
}
