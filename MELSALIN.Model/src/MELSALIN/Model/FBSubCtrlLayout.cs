/*
 * Represents a three-case layout choice, FBSCGen, FBSCSinyou or FBSCHasei, as an F# union with no
 * case data. Each case is one shared instance, created once in a static field and carrying a tag
 * of 0, 1 or 2. The static properties hand out those instances, and the Is properties test the
 * tag. Ordering, hashing and equality all compare only the tag, so two values are equal exactly
 * when they name the same case, and sorting follows declaration order.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using PrintfModule = Microsoft.FSharp.Core.PrintfModule;

namespace MELSALIN.Model {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public sealed class FBSubCtrlLayout : IEquatable<FBSubCtrlLayout>, IComparable<FBSubCtrlLayout>, IComparable, IStructuralEquatable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FBSubCtrlLayout _unique_FBSCGen = new FBSubCtrlLayout(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FBSubCtrlLayout _unique_FBSCSinyou = new FBSubCtrlLayout(1);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FBSubCtrlLayout _unique_FBSCHasei = new FBSubCtrlLayout(2);

    [DebuggerNonUserCode]
    internal FBSubCtrlLayout(int _tag) {
      this._tag = _tag;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FBSubCtrlLayout FBSCGen {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      get {
        return _unique_FBSCGen;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFBSCGen {
      [DebuggerNonUserCode]
      get {
        return Tag == 0;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FBSubCtrlLayout FBSCSinyou {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      get {
        return _unique_FBSCSinyou;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFBSCSinyou {
      [DebuggerNonUserCode]
      get {
        return Tag == 1;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static FBSubCtrlLayout FBSCHasei {
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      get {
        return _unique_FBSCHasei;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFBSCHasei {
      [DebuggerNonUserCode]
      get {
        return Tag == 2;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag {
      [DebuggerNonUserCode]
      get {
        // Exposes the case number for switch-style dispatch, for example 2 for FBSCHasei.
        return _tag;
      }
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() {
      // Formats the value with the "%+0.8A" pattern for the debugger view.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<FBSubCtrlLayout, string>>(
        new PrintfFormat<FSharpFunc<FBSubCtrlLayout, string>, Unit, string, string, string>("%+0.8A")
      ).Invoke(this);
    }

    public override string ToString() {
      // Formats with "%A", which prints the case name, for example FBSCGen.
      return PrintfModule.PrintFormatToStringThen<FSharpFunc<FBSubCtrlLayout, string>>(
        new PrintfFormat<FSharpFunc<FBSubCtrlLayout, string>, Unit, string, string, FBSubCtrlLayout>("%A")
      ).Invoke(this);
    }

    public int CompareTo(FBSubCtrlLayout obj) {
      // Null orders below any instance. Two instances compare by tag, so FBSCSinyou against
      // FBSCHasei compares 1 with 2 and returns a negative result.
      return this == null ? obj == null ? 0 : -1 : obj == null ? 1 : Operators.Compare(_tag, obj._tag);
    }

    public int CompareTo(object obj) {
      // Throws InvalidCastException when given a non-null object of another type.
      return CompareTo((FBSubCtrlLayout)obj);
    }

    public int CompareTo(object obj, IComparer comp) {
      FBSubCtrlLayout fBSubCtrlLayout = (FBSubCtrlLayout)obj;
      // Ignores the passed comparer and orders by tag, matching the typed overload.
      return this == null ? fBSubCtrlLayout == null ? 0 : -1 : fBSubCtrlLayout == null ? 1 : Operators.Compare(_tag, fBSubCtrlLayout._tag);
    }

    public int GetHashCode(IEqualityComparer comp) {
      // The hash equals the tag, giving 0, 1 or 2 for the three cases.
      return this == null ? 0 : _tag;
    }

    public sealed override int GetHashCode() {
      // Goes through the structural overload with the generic equality comparer, which returns the
      // same tag value.
      return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      if (this == null) {
        return obj == null;
      } else {
        FBSubCtrlLayout fBSubCtrlLayout = obj as FBSubCtrlLayout;
        // Any object that is not an FBSubCtrlLayout, including null, makes the result false.
        return fBSubCtrlLayout != null && _tag == fBSubCtrlLayout._tag;
      }
    }

    public bool Equals(FBSubCtrlLayout obj) {
      return this == null ? obj == null : obj != null && _tag == obj._tag;
    }

    public sealed override bool Equals(object obj) {
      FBSubCtrlLayout fBSubCtrlLayout = obj as FBSubCtrlLayout;
      // Null or another type gives false. Otherwise the tags decide the result.
      return fBSubCtrlLayout != null && Equals(fBSubCtrlLayout);
    }
  }
}
