/*
 * Defines three immutable value types shaped like F# types: the two-case union O2WaySubCtrlLayout
 * and the records O2WayInfo and PosSumDisp. Their data is exposed only through get-only properties
 * filled by the constructor, or, for the union, through two shared static instances. Each type
 * implements equality, hashing and ordering both directly and through overloads that take a
 * comparer. The union compares and hashes by its integer tag alone. The records compare fields in
 * declaration order and stop at the first difference, handing the rest of some comparisons, hashes
 * and equality checks to methods of Trading.Orders.Order2WayHelpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using mz = Microsoft.FSharp.Core;
using gx = Microsoft.FSharp.Collections;

namespace MELSALIN.Model
{
  /// <summary>
  /// 信用取引phase1調整
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  [mz.CompilationMapping(mz.SourceConstructFlags.SumType)]
  [System.Serializable]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public sealed class O2WaySubCtrlLayout : IEquatable<O2WaySubCtrlLayout>, IStructuralEquatable, IComparable<O2WaySubCtrlLayout>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Case number: 0 for O2SCSinyou and 1 for O2SCHasei. Every comparison, hash and Is* test reads
    /// only this value, never object identity.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    /// <summary>
    /// Shared instance for case 0. The constructor is internal, so outside code gets a case only
    /// through the static properties, and repeated reads return this same object.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly O2WaySubCtrlLayout _unique_O2SCSinyou = new O2WaySubCtrlLayout(0);
    /// <summary>
    /// Returns the shared case-0 instance rather than allocating one, so every read yields the same
    /// reference.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static O2WaySubCtrlLayout O2SCSinyou
    {
      [mz.CompilationMapping(mz.SourceConstructFlags.UnionCase, 0)]
      get
      {
        return _unique_O2SCSinyou;
      }
    }
    /// <summary>
    /// True exactly when the tag is 0. For instances taken from the two static properties, exactly
    /// one of IsO2SCSinyou and IsO2SCHasei is true.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsO2SCSinyou
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return _tag == 0;
      }
    }
    /// <summary>
    /// Shared instance for case 1, handed out by O2SCHasei in the same way O2SCSinyou hands out
    /// case 0.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly O2WaySubCtrlLayout _unique_O2SCHasei = new O2WaySubCtrlLayout(1);
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static O2WaySubCtrlLayout O2SCHasei
    {
      [mz.CompilationMapping(mz.SourceConstructFlags.UnionCase, 1)]
      get
      {
        return _unique_O2SCHasei;
      }
    }
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsO2SCHasei
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return _tag == 1;
      }
    }
    /// <summary>
    /// Raw case number, usable in a switch. It is also the value GetHashCode returns.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag
    {
      [System.Diagnostics.DebuggerNonUserCode]
      get
      {
        return _tag;
      }
    }
    /// <summary>
    /// Backs the class's DebuggerDisplay attribute. The ",nq" there keeps the debugger from quoting
    /// the string, and %+0.8A limits how deeply the value is printed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    [System.Diagnostics.DebuggerNonUserCode]
    internal object __DebugDisplay()
    {
      return mz.ExtraTopLevelOperators.PrintFormatToString(new mz.PrintfFormat<mz.FSharpFunc<O2WaySubCtrlLayout, string>, mz.Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Internal so that the set of cases stays fixed to the two shared instances for callers
    /// outside the assembly.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    internal O2WaySubCtrlLayout(int _tag)
    {
      this._tag = _tag;
    }
    /// <summary>
    /// Orders by tag, so O2SCSinyou sorts before O2SCHasei. Comparing tag 0 with tag 1 reaches the
    /// unequal branch, where the other tag (1) is &gt;= this tag (0), giving -1. The reverse gives
    /// 1, and equal tags give 0. A null argument makes this instance greater (1).
    /// </summary>
    public int CompareTo(O2WaySubCtrlLayout obj)
    {
      if (this == null)
      {
        if (obj == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
      else
      {
        if (obj == null)
        {
          return 1;
        }
        int _tagcomp;
        int obj2 = this._tag;
        int num = obj._tag;
        if (obj2 == num)
        {
          _tagcomp = 0;
        }
        else
        {
          // Given that the tags differ, the result is only -1 or 1, never the tag difference.
          _tagcomp = num >= obj2 ? -1 : 1;
        }
        return _tagcomp;
      }
    }
    /// <summary>
    /// Casts directly, so a non-null argument of another type throws InvalidCastException, while
    /// null reaches the null branch and yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((O2WaySubCtrlLayout)obj);
    }
    /// <summary>
    /// Same tag ordering as the typed overload. The comparer is never consulted, since a tag is a
    /// plain int.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      O2WaySubCtrlLayout val = (O2WaySubCtrlLayout)obj;
      if (this == null)
      {
        if ((O2WaySubCtrlLayout)obj == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
      else
      {
        if ((O2WaySubCtrlLayout)obj == null)
        {
          return 1;
        }
        int _tagcomp;
        int obj2 = this._tag;
        int num = val._tag;
        if (obj2 == num)
        {
          _tagcomp = 0;
        }
        else
        {
          _tagcomp = num >= obj2 ? -1 : 1;
        }
        return _tagcomp;
      }
    }
    /// <summary>
    /// The hash is the tag itself, 0 or 1 for the two cases. This matches Equals, which also
    /// compares tags only, and comp is unused.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this == null)
      {
        return 0;
      }
      else
      {
        return this._tag;
      }
    }
    /// <summary>
    /// Routes through the comparer overload with F#'s default equality comparer, so both hash paths
    /// give the same number.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return GetHashCode(mz.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Returns false for null or for an object that is not this type. Otherwise the result is true
    /// when the tags match.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        O2WaySubCtrlLayout val = obj as O2WaySubCtrlLayout;
        if (val != null)
        {
          int obj2 = this._tag;
          int num = val._tag;
          return obj2 == num;
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// Formats with F#'s %A structured printing, which shows the case name.
    /// </summary>
    public override string ToString()
    {
      return mz.PrintfModule.PrintFormatToStringThen(new mz.PrintfFormat<mz.FSharpFunc<O2WaySubCtrlLayout, string>, mz.Unit, string, string, O2WaySubCtrlLayout>("%A")).Invoke(this);
    }
    /// <summary>
    /// Two instances are equal when their tags match, even if they are different objects.
    /// </summary>
    public bool Equals(O2WaySubCtrlLayout obj)
    {
      if (this == null)
      {
        return obj == null;
      }
      else
      {
        if (obj != null)
        {
          int obj2 = this._tag;
          int num = obj._tag;
          return obj2 == num;
        }
        else
        {
          return false;
        }
      }
    }
    /// <summary>
    /// A null argument or one of another type gives false, so x.Equals(null) is false for any
    /// instance.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      O2WaySubCtrlLayout val = obj as O2WaySubCtrlLayout;
      if (val != null)
      {
        return Equals(val);
      }
      else
      {
        return false;
      }
    }
  }

  /// <summary>
  /// 信用取引phase1調整
  /// </summary>
  [System.Serializable]
  [mz.CompilationMapping(mz.SourceConstructFlags.RecordType)]
  public sealed class O2WayInfo : IEquatable<O2WayInfo>, IStructuralEquatable, IComparable<O2WayInfo>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Backing store for Info. It is the first ordering key and the first field checked by both
    /// equality overloads.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal OrderUtil.OrderSymbolInfo2 symbolInfo;
    /// <summary>
    /// Pairs of a string and an exchange code. Both equality and ordering treat this array
    /// structurally, element by element, rather than by reference.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Tuple<string, BaseDef.ExchangeCode>[] exInfos;
    /// <summary>
    /// Third ordering key, compared as a plain int once Info and ExInfos tie.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int expDay;
    /// <summary>
    /// Four flags read inline only by the typed Equals. CompareTo, GetHashCode and the
    /// comparer-based Equals pass the instance to Order2WayHelpers methods instead of reading this
    /// field.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Tuple<bool, bool, bool, bool> mrgn;
    /// <summary>
    /// Sell-side margin terms. The typed Equals compares this array element by element.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal BaseDef.MarginTerm[] sellMrgnTTs;
    /// <summary>
    /// Buy-side margin terms, handled like SellMrgnTTs.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal BaseDef.MarginTerm[] buyMrgnTTs;
    /// <summary>
    /// Triples of strings. The typed Equals compares them last, after every other field has
    /// matched.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Tuple<string, string, string>[] avCaps;
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 0)]
    public OrderUtil.OrderSymbolInfo2 Info
    {
      get
      {
        return symbolInfo;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 1)]
    public Tuple<string, BaseDef.ExchangeCode>[] ExInfos
    {
      get
      {
        return exInfos;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 2)]
    public int ExpDay
    {
      get
      {
        return expDay;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 3)]
    public Tuple<bool, bool, bool, bool> Mrgn
    {
      get
      {
        return mrgn;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 4)]
    public BaseDef.MarginTerm[] SellMrgnTTs
    {
      get
      {
        return sellMrgnTTs;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 5)]
    public BaseDef.MarginTerm[] BuyMrgnTTs
    {
      get
      {
        return buyMrgnTTs;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 6)]
    public Tuple<string, string, string>[] AvCaps
    {
      get
      {
        return avCaps;
      }
    }
    /// <summary>
    /// Stores each argument as given, without null checks. The arrays are not copied, so later
    /// changes to a passed array show through ExInfos, SellMrgnTTs, BuyMrgnTTs and AvCaps and
    /// change equality and ordering.
    /// </summary>
    public O2WayInfo(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, int expDay, Tuple<bool, bool, bool, bool> mrgn, BaseDef.MarginTerm[] sellMrgnTTs, BaseDef.MarginTerm[] buyMrgnTTs, Tuple<string, string, string>[] avCaps)
    {
      this.symbolInfo = info;
      this.exInfos = exInfos;
      this.expDay = expDay;
      this.mrgn = mrgn;
      this.sellMrgnTTs = sellMrgnTTs;
      this.buyMrgnTTs = buyMrgnTTs;
      this.avCaps = avCaps;
    }
    /// <summary>
    /// %+A prints the record with its field names.
    /// </summary>
    public override string ToString()
    {
      return mz.ExtraTopLevelOperators.PrintFormatToString(new mz.PrintfFormat<mz.FSharpFunc<O2WayInfo, string>, mz.Unit, string, string, O2WayInfo>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Compares lexicographically: Info first, then ExInfos, then ExpDay, each deciding as soon as
    /// its result is non-zero. Only when all three tie does Order2WayHelpers.CompareInfo decide.
    /// For example, equal Info and ExInfos with ExpDay 5 against 7 give a negative result without
    /// calling the helper. A null argument makes this instance greater (1).
    /// </summary>
    public int CompareTo(O2WayInfo obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          // With no comparer supplied, F#'s GenericComparer is used for Info and ExInfos.
          int _Info = symbolInfo.CompareTo((object)obj.symbolInfo, mz.LanguagePrimitives.GenericComparer);
          if (_Info == 0)
          {
            int _ExInfos = mz.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(mz.LanguagePrimitives.GenericComparer, exInfos, obj.exInfos);
            if (_ExInfos == 0)
            {
              int _ExpDay = mz.LanguagePrimitives.HashCompare.GenericComparisonIntrinsic(expDay, obj.expDay);
              if (_ExpDay != 0)
              {
                return _ExpDay;
              }
              return Trading.Orders.Order2WayHelpers.CompareInfo(this, obj, null);
            }
            else
            {
              return _ExInfos;
            }
          }
          else
          {
            return _Info;
          }
        }
        else
        {
          return 1;
        }
      }
      else
      {
        if (obj == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
    }
    /// <summary>
    /// Casts directly, so an argument of another type throws InvalidCastException, while null
    /// yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((O2WayInfo)obj);
    }
    /// <summary>
    /// Uses the same key order as the typed overload, but passes the caller's comparer to Info,
    /// ExInfos and the final helper. ExpDay is compared without it.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      O2WayInfo val = (O2WayInfo)obj;
      if (this != null)
      {
        if ((O2WayInfo)obj != null)
        {
          int _Info = symbolInfo.CompareTo((object)val.symbolInfo, comp);
          if (_Info == 0)
          {
            int _ExInfos = mz.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, exInfos, val.exInfos);
            if (_ExInfos == 0)
            {
              int _ExpDay = mz.LanguagePrimitives.HashCompare.GenericComparisonIntrinsic(expDay, val.expDay);
              if (_ExpDay != 0)
              {
                return _ExpDay;
              }
              return Trading.Orders.Order2WayHelpers.CompareInfoWithComparer(comp, this, val, null);
            }
            else
            {
              return _ExInfos;
            }
          }
          else
          {
            return _Info;
          }
        }
        else
        {
          return 1;
        }
      }
      else
      {
        if ((O2WayInfo)obj == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
    }
    /// <summary>
    /// The whole hash comes from Order2WayHelpers.HashInfo. It must agree with both Equals
    /// overloads for hashed collections to find matching records, so a change to which fields count
    /// for equality has to be made in both places.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        return Trading.Orders.Order2WayHelpers.HashInfo(comp, this, null);
      }
      else
      {
        return 0;
      }
    }
    /// <summary>
    /// Uses F#'s default equality comparer, matching the comparer the parameterless paths use
    /// elsewhere.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return GetHashCode(mz.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Checks Info and ExInfos with the supplied comparer, then leaves the rest to
    /// Order2WayHelpers.EqualsInfo. Null or an object of another type gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        O2WayInfo val = obj as O2WayInfo;
        if (val != null)
        {
          if (symbolInfo.Equals((object)val.symbolInfo, comp))
          {
            if (mz.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, exInfos, val.exInfos))
            {
              return Trading.Orders.Order2WayHelpers.EqualsInfo(this, val, comp, null);
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// Compares all seven fields inline with F# structural equality, so arrays and tuples match by
    /// contents. The first difference returns false.
    /// </summary>
    public bool Equals(O2WayInfo obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (symbolInfo.Equals(obj.symbolInfo))
          {
            if (mz.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(exInfos, obj.exInfos))
            {
              if (mz.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(expDay, obj.expDay))
              {
                if (mz.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(mrgn, obj.mrgn))
                {
                  if (mz.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(sellMrgnTTs, obj.sellMrgnTTs))
                  {
                    if (mz.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(buyMrgnTTs, obj.buyMrgnTTs))
                    {
                      return mz.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(avCaps, obj.avCaps);
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// Delegates to the typed overload. Null or an object of another type gives false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      O2WayInfo val = obj as O2WayInfo;
      if (val != null)
      {
        return Equals(val);
      }
      else
      {
        return false;
      }
    }
  }

  /// <summary>
  /// LeavesQty,HoldQty,LeavesHoldQty,AvgPrice,UrPL,UrPLnounit
  /// </summary>
  [mz.CompilationMapping(mz.SourceConstructFlags.RecordType)]
  [System.Serializable]
  public sealed class PosSumDisp : System.IEquatable<PosSumDisp>, System.Collections.IStructuralEquatable, System.IComparable<PosSumDisp>, System.IComparable, System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Display text for LeavesQty. Ordering uses it first, with ordinal string comparison.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string leavesQty;
    /// <summary>
    /// Display text for HoldQty. It is the second ordering key, compared only when LeavesQty ties.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string holdQty;
    /// <summary>
    /// Display text for LeavesHoldQty. Equality compares it, but ordering reaches it only through
    /// the helper methods.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string leavesHoldQty;
    /// <summary>
    /// Display text for AvgPrice, compared by value in both Equals overloads.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string avgPrice;
    /// <summary>
    /// Display text for UrPL, kept alongside the numeric UrPLV.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string urPL;
    /// <summary>
    /// The only numeric field. Equals compares it through boxed decimal equality, so 1.0m and 1.00m
    /// count as equal even though they print differently.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal decimal urPLV;
    /// <summary>
    /// Display text for UrPLnounit. It is the last field Equals compares.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal string urPLnounit;
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 0)]
    public string LeavesQty
    {
      get
      {
        return leavesQty;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 1)]
    public string HoldQty
    {
      get
      {
        return holdQty;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 2)]
    public string LeavesHoldQty
    {
      get
      {
        return leavesHoldQty;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 3)]
    public string AvgPrice
    {
      get
      {
        return avgPrice;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 4)]
    public string UrPL
    {
      get
      {
        return urPL;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 5)]
    public decimal UrPLV
    {
      get
      {
        return urPLV;
      }
    }
    [mz.CompilationMapping(mz.SourceConstructFlags.Field, 6)]
    public string UrPLnounit
    {
      get
      {
        return urPLnounit;
      }
    }
    /// <summary>
    /// Stores the arguments as given. Nothing checks that the text fields agree with UrPLV.
    /// </summary>
    public PosSumDisp(string leavesQty, string holdQty, string leavesHoldQty, string avgPrice, string urPL, decimal urPLV, string urPLnounit)
    {
      this.leavesQty = leavesQty;
      this.holdQty = holdQty;
      this.leavesHoldQty = leavesHoldQty;
      this.avgPrice = avgPrice;
      this.urPL = urPL;
      this.urPLV = urPLV;
      this.urPLnounit = urPLnounit;
    }
    public override string ToString()
    {
      // %+A prints every field with its name.
      return mz.ExtraTopLevelOperators.PrintFormatToString(new mz.PrintfFormat<mz.FSharpFunc<PosSumDisp, string>, mz.Unit, string, string, PosSumDisp>("%+A")).Invoke(this);
    }
    /// <summary>
    /// Orders by LeavesQty, then HoldQty, using ordinal string comparison, so numeric text sorts by
    /// character code rather than value: "10" sorts before "9" because '1' is below '9'. A null
    /// string sorts before any non-null one. Ties on both keys go to
    /// Order2WayHelpers.ComparePosSums.
    /// </summary>
    public int CompareTo(PosSumDisp obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int _LeavesQty = string.CompareOrdinal(leavesQty, obj.leavesQty);
          if (_LeavesQty == 0)
          {
            int _HoldQty = string.CompareOrdinal(holdQty, obj.holdQty);
            if (_HoldQty != 0)
            {
              return _HoldQty;
            }
            return Trading.Orders.Order2WayHelpers.ComparePosSums(this, obj, null);
          }
          else
          {
            return _LeavesQty;
          }
        }
        else
        {
          return 1;
        }
      }
      else
      {
        if (obj == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
    }
    /// <summary>
    /// Casts directly, so an argument of another type throws InvalidCastException, while null
    /// yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((PosSumDisp)obj);
    }
    /// <summary>
    /// Same first two keys as the typed overload. The comparer is not used for them or passed to
    /// the final step, which here is Order2WayHelpers.ComparePosSumsDirect rather than
    /// ComparePosSums.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      PosSumDisp val = (PosSumDisp)obj;
      if (this != null)
      {
        if ((PosSumDisp)obj != null)
        {
          int _LeavesQty = string.CompareOrdinal(leavesQty, val.leavesQty);
          if (_LeavesQty == 0)
          {
            int _HoldQty = string.CompareOrdinal(holdQty, val.holdQty);
            if (_HoldQty != 0)
            {
              return _HoldQty;
            }
            return Trading.Orders.Order2WayHelpers.ComparePosSumsDirect(this, val, null);
          }
          else
          {
            return _LeavesQty;
          }
        }
        else
        {
          return 1;
        }
      }
      else
      {
        if ((PosSumDisp)obj == null)
        {
          return 0;
        }
        else
        {
          return -1;
        }
      }
    }
    /// <summary>
    /// The hash comes entirely from Order2WayHelpers.HashPosSums with the supplied comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        return Trading.Orders.Order2WayHelpers.HashPosSums(comp, this, null);
      }
      else
      {
        return 0;
      }
    }
    /// <summary>
    /// Uses F#'s default equality comparer, so hashing without a comparer goes through the same
    /// helper.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return GetHashCode(mz.LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Ignores comp and checks all seven fields with object.Equals, which gives the same answer as
    /// the typed Equals. Strings compare by value, ordinal and case-sensitive.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        PosSumDisp val = obj as PosSumDisp;
        if (val != null)
        {
          if (object.Equals(leavesQty, val.leavesQty))
          {
            if (object.Equals(holdQty, val.holdQty))
            {
              if (object.Equals(leavesHoldQty, val.leavesHoldQty))
              {
                if (object.Equals(avgPrice, val.avgPrice))
                {
                  if (object.Equals(urPL, val.urPL))
                  {
                    if (object.Equals(urPLV, val.urPLV))
                    {
                      return object.Equals(urPLnounit, val.urPLnounit);
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// Builds a new instance on every read, with all strings empty and UrPLV zero. Two reads are
    /// Equal but not the same reference, so compare them with Equals rather than ==.
    /// </summary>
    public static PosSumDisp Empty
    {
      get
      {
        return new PosSumDisp("", "", "", "", "", default(decimal), "");
      }
    }
    /// <summary>
    /// Field-by-field value equality in declaration order. The first mismatch returns false.
    /// </summary>
    public bool Equals(PosSumDisp obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (object.Equals(leavesQty, obj.leavesQty))
          {
            if (object.Equals(holdQty, obj.holdQty))
            {
              if (object.Equals(leavesHoldQty, obj.leavesHoldQty))
              {
                if (object.Equals(avgPrice, obj.avgPrice))
                {
                  if (object.Equals(urPL, obj.urPL))
                  {
                    if (object.Equals(urPLV, obj.urPLV))
                    {
                      return object.Equals(urPLnounit, obj.urPLnounit);
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return obj == null;
      }
    }
    /// <summary>
    /// Delegates to the typed overload. Null or an object of another type gives false.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      PosSumDisp val = obj as PosSumDisp;
      if (val != null)
      {
        return Equals(val);
      }
      else
      {
        return false;
      }
    }
  }
}
