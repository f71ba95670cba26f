/*
 * Represents a notification kind as a closed set of three cases: two cases with no data, each
 * shared as a single static instance, and an NTSide case that carries a BaseDef.Side value. Tag
 * numbers the cases 0, 1 and 2. Equality, ordering and hashing all branch on Tag first and look at
 * the side value only when both operands are NTSide. Callers get instances through NTNone,
 * NTNormal or NewNTSide, because the constructor is internal. Text for ToString and the debugger
 * comes from F# structured printf formatting.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using IStructuralEquatable = System.Collections.IStructuralEquatable;
using IEqualityComparer = System.Collections.IEqualityComparer;
using IStructuralComparable = System.Collections.IStructuralComparable;
using IComparer = System.Collections.IComparer;

namespace MELSALIN.Model {
  [Serializable]
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  public abstract class NotifyType : IEquatable<NotifyType>, IStructuralEquatable, IComparable<NotifyType>, IComparable, IStructuralComparable {
    /// <summary>
    /// The single shared none instance; the NTNone property returns it on every call, so code in
    /// this file never makes a second none object.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly NotifyType _unique_NTNone = new _NTNone();
    
    /// <summary>
    /// Internal, so only types in this assembly can derive, which keeps the set of cases closed to
    /// outside callers.
    /// </summary>
    [DebuggerNonUserCode]
    internal NotifyType() {
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static NotifyType NTNone {
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      get {
        return _unique_NTNone;
      }
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsNTNone {
      [DebuggerNonUserCode]
      get {
        return this is _NTNone;
      }
    }

    /// <summary>
    /// The single shared normal instance, returned by every read of NTNormal.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly NotifyType _unique_NTNormal = new _NTNormal();
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public static NotifyType NTNormal {
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      get {
        return _unique_NTNormal;
      }
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsNTNormal {
      [DebuggerNonUserCode]
      get {
        return this is _NTNormal;
      }
    }

    /// <summary>
    /// Unlike the other two cases, each call allocates a new NTSide, so two sides with the same
    /// value are equal through Equals but are not the same reference.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static NotifyType NewNTSide(BaseDef.Side _side) {
      return new NTSide(_side);
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public bool IsNTSide {
      [DebuggerNonUserCode]
      get {
        return this is NTSide;
      }
    }
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [DebuggerNonUserCode]
    public int Tag {
      [DebuggerNonUserCode]
      get {
        var self = this;
        if (self is NTSide) {
          return 2;
        }
        // Any instance that is neither NTSide nor _NTNormal falls through to 0, the none case.
        return self is _NTNormal ? 1 : 0;
      }
    }
    
    [SpecialName]
    [DebuggerNonUserCode]
    internal object __DebugDisplay() {
      // The debugger text uses the same F# structured printing as ToString, but with its own
      // format string.
      return ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<
          FSharpFunc<NotifyType, string>, Unit, string, string, string
        >("%+0.8A")
      ).Invoke(this);
    }
    
    public override string ToString() {
      return ExtraTopLevelOperators.PrintFormatToString(
        new PrintfFormat<
          FSharpFunc<NotifyType, string>, Unit, string, string, NotifyType
        >("%+A")
      ).Invoke(this);
    }
    
    /// <summary>
    /// Orders first by Tag, so none comes before normal and normal before side; two NTSide values
    /// are then ordered by the integer value of their sides. Example: NTNormal compared with any
    /// NewNTSide value gives 1 - 2 = -1. A null argument sorts before any instance.
    /// </summary>
    public int CompareTo(NotifyType obj) {
      var _this = this;
      if (_this == null) {
        return obj == null ? 0 : -1;
      }
      if (obj != null) {
        var index = _this.Tag;
        var index2 = obj.Tag;
        return index == index2 ?
          _this is NTSide ?
            ((int)((NTSide)_this)._side).CompareTo((int)((NTSide)obj)._side) : 
            0 : index - index2;
      }
      // A non-null instance is always greater than null.
      return 1;
    }
    
    public int CompareTo(object obj) {
      // The cast throws InvalidCastException if obj is a non-null value of another type.
      return CompareTo((NotifyType)obj);
    }

    /// <summary>
    /// Same ordering as CompareTo(NotifyType); the comp argument is never consulted.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      var other_notifytype = (NotifyType)obj;
      if (this == null) {
        return other_notifytype == null ? 0 : -1;
      }
      if (other_notifytype != null) {
        var index = this.Tag;
        var index2 = other_notifytype.Tag;
        return index == index2 ?
          this is NTSide ?
            ((int)((NTSide)this)._side).CompareTo((int)((NTSide)other_notifytype)._side) : 
            0 : index - index2;
      }
      return 1;
    }

    /// <summary>
    /// An NTSide hash mixes its side value with its tag of 2, while the other cases hash to their
    /// Tag, so the hash agrees with Equals. Example: a side whose integer value is 3 gives 3 + (2
    /// &lt;&lt; 6) + (2 &gt;&gt; 2) = 131, and -1640531527 + 131 = -1640531396. NTNormal hashes to
    /// 1 and NTNone to 0.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        var num = 0;
        if (this is NTSide) {
          var _this = (NTSide)this;
          num = 2;
          return -1640531527 + (((int)_this._side) + ((num << 6) + (num >> 2)));
        }
        var self = this;
        if (self is NTSide) {
          return 2;
        }
        return self is _NTNormal ? 1 : 0;
      }
      return 0;
    }

    public sealed override int GetHashCode() {
      // GetHashCode(IEqualityComparer) ignores its comparer, so the result is the same for any
      // comparer passed.
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false for any obj that is not a NotifyType, including null. Otherwise the two values
    /// are equal when their tags match and, for NTSide, their sides match too.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      var _this = this;
      if (_this != null) {
        var notifytype_ = obj as NotifyType;
        if (notifytype_ != null) {
          var other_notifytype_ = notifytype_;
          var index = _this.Tag;
          var index2 = other_notifytype_.Tag;
          return index == index2 ?
            _this is NTSide ?
              ((NTSide)_this)._side == ((NTSide)other_notifytype_)._side : 
              true : false;
        }
        return false;
      }
      return obj == null;
    }

    /// <summary>
    /// Two none values or two normal values are equal by tag alone; two NTSide values must also
    /// have equal sides.
    /// </summary>
    public bool Equals(NotifyType obj) {
      var _this = this;
      if (_this != null) {
        if (obj != null) {
          var other_notifytype = obj;
          var index = _this.Tag;
          var index2 = other_notifytype.Tag;
          return index == index2 ?
            _this is NTSide ?
              ((NTSide)_this)._side == ((NTSide)other_notifytype)._side : 
              true : false;
        }
        return false;
      }
      return obj == null;
    }

    /// <summary>
    /// Sealed, so subclasses cannot redefine equality; an argument that is not a NotifyType, null
    /// included, yields false.
    /// </summary>
    public sealed override bool Equals(object obj) {
      var notifytype_ = obj as NotifyType;
      return notifytype_ != null ? Equals(notifytype_) : false;
    }

    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(NoneDebugView))]
    internal class _NTNone : NotifyType {
      [DebuggerNonUserCode]
      internal _NTNone() {
      }
    }
    
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(NormalDebugView))]
    internal class _NTNormal : NotifyType {
      [DebuggerNonUserCode]
      internal _NTNormal() {
      }
    }
    
    [SpecialName]
    internal class NoneDebugView {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal _NTNone _obj;
      
      [DebuggerNonUserCode]
      public NoneDebugView(_NTNone obj) {
        _obj = obj;
      }
    }
    
    [SpecialName]
    internal class NormalDebugView {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal _NTNormal _obj;
      
      [DebuggerNonUserCode]
      public NormalDebugView(_NTNormal obj) {
        _obj = obj;
      }
    }
    
    [Serializable]
    [SpecialName]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [DebuggerTypeProxy(typeof(SideDebugView))]
    public class NTSide : NotifyType {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly BaseDef.Side _side;
      
      [DebuggerNonUserCode]
      internal NTSide(BaseDef.Side _side) {
        this._side = _side;
      }
      
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      [DebuggerNonUserCode]
      public BaseDef.Side side {
        [DebuggerNonUserCode]
        get {
          return _side;
        }
      }
    }
    
    [SpecialName]
    internal class SideDebugView {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal NTSide _obj;
      
      [DebuggerNonUserCode]
      public SideDebugView(NTSide obj) {
        _obj = obj;
      }
      
      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      [DebuggerNonUserCode]
      public BaseDef.Side side {
        [DebuggerNonUserCode]
        get {
          return _obj._side;
        }
      }
    }
  }
}
