/*
 * Models a two-case mode value, Full or Part, as an F# union with no case data. Each case is a
 * single shared instance identified by an integer tag, so every check, comparison, hash and
 * equality test reduces to that tag. Callers get instances through the static Full and Part
 * properties and test them with IsFull, IsPart or Tag.
 */
using Microsoft.FSharp.Core;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace MELSALIN.Model {
  [Serializable]
  [CompilationMapping(SourceConstructFlags.SumType)]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public sealed class BoardMode : IEquatable<BoardMode>, IComparable<BoardMode>, IComparable, IStructuralEquatable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BoardMode _unique_Full = new BoardMode(0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BoardMode _unique_Part = new BoardMode(1);

    [DebuggerNonUserCode]
    internal BoardMode(int _tag) {
      this._tag = _tag;
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BoardMode Full {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      get {
        return _unique_Full;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsFull {
      [DebuggerNonUserCode]
      get {
        return Tag == 0;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static BoardMode Part {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      get {
        return _unique_Part;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsPart {
      [DebuggerNonUserCode]
      get {
        return Tag == 1;
      }
    }

    [DebuggerNonUserCode]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag {
      [DebuggerNonUserCode]
      get {
        return _tag;
      }
    }

    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() {
      // Formats the value with the "%+0.8A" pattern to produce the debugger display string.
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BoardMode, string>>(
        new PrintfFormat<FSharpFunc<BoardMode, string>, Unit, string, string, string>("%+0.8A")
      ).Invoke(this);
    }

    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BoardMode, string>>(
        new PrintfFormat<FSharpFunc<BoardMode, string>, Unit, string, string, BoardMode>("%+A")
      ).Invoke(this);
    }

    public int CompareTo(BoardMode obj) {
      // Null sorts first. Otherwise tags are compared, so Full (0) orders before Part (1), and
      // Full.CompareTo(Part) is negative.
      return this == null ? obj == null ? 0 : -1 : obj == null ? 1 : Operators.Compare(_tag, obj._tag);
    }

    public int CompareTo(object obj) {
      // A non-null argument of another type throws InvalidCastException from the cast.
      return CompareTo((BoardMode)obj);
    }

    public int CompareTo(object obj, IComparer comp) {
      BoardMode boardMode = (BoardMode)obj;
      // The supplied comparer is not used, so the result matches CompareTo(BoardMode).
      return this == null ? boardMode == null ? 0 : -1 : boardMode == null ? 1 : Operators.Compare(_tag, boardMode._tag);
    }

    public int GetHashCode(IEqualityComparer comp) {
      // The hash is the tag itself, so Full hashes to 0 and Part to 1, which keeps it consistent
      // with tag-based Equals.
      return this == null ? 0 : _tag;
    }

    public sealed override int GetHashCode() {
      return ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      if (this == null) {
        return obj == null;
      } else {
        BoardMode boardMode = obj as BoardMode;
        return boardMode != null && _tag == boardMode._tag;
      }
    }

    public bool Equals(BoardMode obj) {
      return this == null ? obj == null : obj != null && _tag == obj._tag;
    }

    public sealed override bool Equals(object obj) {
      BoardMode boardMode = obj as BoardMode;
      // Returns false for null or any object that is not a BoardMode, before handing off to the
      // typed overload.
      return boardMode != null && Equals(boardMode);
    }
  }
}
