/*
 * Holds seventeen values as an immutable F# record: the constructor stores them once and read-only
 * properties expose them. Both CompareTo overloads walk the fields in declaration order and return
 * the first nonzero result, so earlier fields dominate any sort. Equals and GetHashCode read the
 * same seventeen fields. SymbolInfo, TriggerOrdCond and PatternValue handle their own comparison,
 * equality and hashing, and the overloads that take an IComparer or IEqualityComparer pass it on
 * to them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
  /// <summary>
  /// Sealed and structurally compared, so two instances holding equal field values are equal and
  /// sort together no matter which object was created first.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class RepPanelInfo : IEquatable<RepPanelInfo>, IStructuralEquatable, IComparable<RepPanelInfo>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// The backing fields are assigned only by the constructor in this class, so after construction
    /// an instance keeps the values it was given.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal OrderUtil.OrderSymbolInfo2 SymbolInfo;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string ExDayText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal decimal StandardPrice;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal decimal CcRate;

    /// <summary>
    /// Every comparison, equality and hash method reads Item1 and Item2 of this tuple directly, so
    /// it must hold a tuple and not null.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Tuple<decimal, decimal> PriceRange;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.Side SideValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.SecT SecurityKind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string OrdCondText;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal RepTrgOrdCond TriggerOrdCond;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.CashMrgn CashMargin;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.OrderType OrderKind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.PriceT PriceKind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal decimal PriceValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal decimal Quantity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal DiagnosticCode PatternValue;

    /// <summary>
    /// Held as a plain int and compared numerically, with no range enforced here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int SellShort;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal BaseDef.AccountType AccountKind;

    /// <summary>
    /// The Field index on each property (0 to 16) gives the record's field order, which is the same
    /// order CompareTo and Equals use.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public OrderUtil.OrderSymbolInfo2 Info => this.SymbolInfo;

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string ExDayS => this.ExDayText;

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public decimal StdPrice => this.StandardPrice;

    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public decimal CCRate => this.CcRate;

    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public Tuple<decimal, decimal> PriceLimit => this.PriceRange;

    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public BaseDef.Side Side => this.SideValue;

    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public BaseDef.SecT SecT => this.SecurityKind;

    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public string OrdCondS => this.OrdCondText;

    [CompilationMapping(SourceConstructFlags.Field, 8)]
    public RepTrgOrdCond TrgOrdCond => this.TriggerOrdCond;

    [CompilationMapping(SourceConstructFlags.Field, 9)]
    public BaseDef.CashMrgn CashMrgn => this.CashMargin;

    [CompilationMapping(SourceConstructFlags.Field, 10)]
    public BaseDef.OrderType OrdT => this.OrderKind;

    [CompilationMapping(SourceConstructFlags.Field, 11)]
    public BaseDef.PriceT PriceT => this.PriceKind;

    [CompilationMapping(SourceConstructFlags.Field, 12)]
    public decimal Price => this.PriceValue;

    [CompilationMapping(SourceConstructFlags.Field, 13)]
    public decimal Qty => this.Quantity;

    [CompilationMapping(SourceConstructFlags.Field, 14)]
    public DiagnosticCode Pattern => this.PatternValue;

    [CompilationMapping(SourceConstructFlags.Field, 15)]
    public int SellingShort => this.SellShort;

    [CompilationMapping(SourceConstructFlags.Field, 16)]
    public BaseDef.AccountType AccT => this.AccountKind;

    /// <summary>
    /// Stores each argument as given, with no validation, so null strings or a null tuple are
    /// accepted at this point.
    /// </summary>
    public RepPanelInfo(OrderUtil.OrderSymbolInfo2 info, string exDayS, decimal stdPrice, decimal cCRate, Tuple<decimal, decimal> priceLimit, BaseDef.Side side, BaseDef.SecT secT, string ordCondS, RepTrgOrdCond trgOrdCond, BaseDef.CashMrgn cashMrgn, BaseDef.OrderType ordT, BaseDef.PriceT priceT, decimal price, decimal qty, DiagnosticCode pattern, int sellingShort, BaseDef.AccountType accT)
    {
      this.SymbolInfo = info;
      this.ExDayText = exDayS;
      this.StandardPrice = stdPrice;
      this.CcRate = cCRate;
      this.PriceRange = priceLimit;
      this.SideValue = side;
      this.SecurityKind = secT;
      this.OrdCondText = ordCondS;
      this.TriggerOrdCond = trgOrdCond;
      this.CashMargin = cashMrgn;
      this.OrderKind = ordT;
      this.PriceKind = priceT;
      this.PriceValue = price;
      this.Quantity = qty;
      this.PatternValue = pattern;
      this.SellShort = sellingShort;
      this.AccountKind = accT;
    }

    /// <summary>
    /// Formats the whole record with F#'s %+A structured printing, which lists the field values.
    /// </summary>
    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RepPanelInfo, string>>(new PrintfFormat<FSharpFunc<RepPanelInfo, string>, Unit, string, string, RepPanelInfo>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Lexicographic comparison: fields are checked in declaration order and the first nonzero
    /// result is returned. For example, two instances with equal SymbolInfo and ExDayText "A"
    /// versus "B" return a negative value without looking at any later field.
    /// </summary>
    public int CompareTo(RepPanelInfo obj)
    {
      if (((object) this) != null)
      {
        // A non-null instance always sorts after null.
        if (((object) obj) == null)
          return 1;
        // Only the three nested values receive this comparer. Decimals, strings, enums and the int
        // are compared directly.
        IComparer comparer = LanguagePrimitives.GenericComparer;
        int result = this.SymbolInfo.CompareTo((object) obj.SymbolInfo, comparer);
        if (result != 0)
          return result;
        // Ordinal, case-sensitive comparison, so "B" (code 66) sorts before "a" (code 97), and a
        // null string sorts before any non-null string.
        result = string.CompareOrdinal(this.ExDayText, obj.ExDayText);
        if (result != 0)
          return result;
        // Decimals compare by numeric value, so 1.0m and 1.00m give 0 and fall through to the next
        // field.
        result = decimal.Compare(this.StandardPrice, obj.StandardPrice);
        if (result != 0)
          return result;
        result = decimal.Compare(this.CcRate, obj.CcRate);
        if (result != 0)
          return result;
        // The range is compared low bound first, then high bound. For example, (100, 200) against
        // (100, 250) ties on the low bound and returns negative from the high bound.
        Tuple<decimal, decimal> range = this.PriceRange;
        Tuple<decimal, decimal> otherRange = obj.PriceRange;
        decimal low = range.Item1;
        decimal high = range.Item2;
        decimal otherLow = otherRange.Item1;
        decimal otherHigh = otherRange.Item2;
        result = decimal.Compare(low, otherLow);
        if (result == 0)
          result = decimal.Compare(high, otherHigh);
        if (result != 0)
          return result;
        // Enum fields are ordered by their underlying numeric values and reduced to -1, 0 or 1.
        result = this.SideValue < obj.SideValue ? -1 : (this.SideValue > obj.SideValue ? 1 : 0);
        if (result != 0)
          return result;
        result = this.SecurityKind < obj.SecurityKind ? -1 : (this.SecurityKind > obj.SecurityKind ? 1 : 0);
        if (result != 0)
          return result;
        result = string.CompareOrdinal(this.OrdCondText, obj.OrdCondText);
        if (result != 0)
          return result;
        result = this.TriggerOrdCond.CompareTo((object) obj.TriggerOrdCond, comparer);
        if (result != 0)
          return result;
        result = this.CashMargin < obj.CashMargin ? -1 : (this.CashMargin > obj.CashMargin ? 1 : 0);
        if (result != 0)
          return result;
        result = this.OrderKind < obj.OrderKind ? -1 : (this.OrderKind > obj.OrderKind ? 1 : 0);
        if (result != 0)
          return result;
        result = this.PriceKind < obj.PriceKind ? -1 : (this.PriceKind > obj.PriceKind ? 1 : 0);
        if (result != 0)
          return result;
        result = decimal.Compare(this.PriceValue, obj.PriceValue);
        if (result != 0)
          return result;
        result = decimal.Compare(this.Quantity, obj.Quantity);
        if (result != 0)
          return result;
        result = this.PatternValue.CompareTo((object) obj.PatternValue, comparer);
        if (result != 0)
          return result;
        result = this.SellShort < obj.SellShort ? -1 : (this.SellShort > obj.SellShort ? 1 : 0);
        if (result != 0)
          return result;
        // AccountKind is the last tiebreaker, so a 0 here means every field compared equal.
        return this.AccountKind < obj.AccountKind ? -1 : (this.AccountKind > obj.AccountKind ? 1 : 0);
      }
      return ((object) obj) == null ? 0 : -1;
    }

    /// <summary>
    /// The cast throws InvalidCastException for an object that is not a RepPanelInfo. A null
    /// argument casts to null and therefore returns 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((RepPanelInfo) obj);
    }

    /// <summary>
    /// Uses the same field order and rules as the typed overload. The caller's comparer affects
    /// only SymbolInfo, TriggerOrdCond and PatternValue.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      RepPanelInfo repPanelInfo = (RepPanelInfo) obj;
      if (((object) this) != null)
      {
        if (((object) repPanelInfo) == null)
          return 1;
        int result = this.SymbolInfo.CompareTo((object) repPanelInfo.SymbolInfo, comp);
        if (result != 0)
          return result;
        result = string.CompareOrdinal(this.ExDayText, repPanelInfo.ExDayText);
        if (result != 0)
          return result;
        result = decimal.Compare(this.StandardPrice, repPanelInfo.StandardPrice);
        if (result != 0)
          return result;
        result = decimal.Compare(this.CcRate, repPanelInfo.CcRate);
        if (result != 0)
          return result;
        Tuple<decimal, decimal> range = this.PriceRange;
        Tuple<decimal, decimal> otherRange = repPanelInfo.PriceRange;
        decimal low = range.Item1;
        decimal high = range.Item2;
        decimal otherLow = otherRange.Item1;
        decimal otherHigh = otherRange.Item2;
        result = decimal.Compare(low, otherLow);
        if (result == 0)
          result = decimal.Compare(high, otherHigh);
        if (result != 0)
          return result;
        result = this.SideValue < repPanelInfo.SideValue ? -1 : (this.SideValue > repPanelInfo.SideValue ? 1 : 0);
        if (result != 0)
          return result;
        result = this.SecurityKind < repPanelInfo.SecurityKind ? -1 : (this.SecurityKind > repPanelInfo.SecurityKind ? 1 : 0);
        if (result != 0)
          return result;
        result = string.CompareOrdinal(this.OrdCondText, repPanelInfo.OrdCondText);
        if (result != 0)
          return result;
        result = this.TriggerOrdCond.CompareTo((object) repPanelInfo.TriggerOrdCond, comp);
        if (result != 0)
          return result;
        result = this.CashMargin < repPanelInfo.CashMargin ? -1 : (this.CashMargin > repPanelInfo.CashMargin ? 1 : 0);
        if (result != 0)
          return result;
        result = this.OrderKind < repPanelInfo.OrderKind ? -1 : (this.OrderKind > repPanelInfo.OrderKind ? 1 : 0);
        if (result != 0)
          return result;
        result = this.PriceKind < repPanelInfo.PriceKind ? -1 : (this.PriceKind > repPanelInfo.PriceKind ? 1 : 0);
        if (result != 0)
          return result;
        result = decimal.Compare(this.PriceValue, repPanelInfo.PriceValue);
        if (result != 0)
          return result;
        result = decimal.Compare(this.Quantity, repPanelInfo.Quantity);
        if (result != 0)
          return result;
        result = this.PatternValue.CompareTo((object) repPanelInfo.PatternValue, comp);
        if (result != 0)
          return result;
        result = this.SellShort < repPanelInfo.SellShort ? -1 : (this.SellShort > repPanelInfo.SellShort ? 1 : 0);
        if (result != 0)
          return result;
        return this.AccountKind < repPanelInfo.AccountKind ? -1 : (this.AccountKind > repPanelInfo.AccountKind ? 1 : 0);
      }
      return ((object) repPanelInfo) == null ? 0 : -1;
    }

    /// <summary>
    /// Folds the fields into the hash in reverse declaration order, AccountKind first and
    /// SymbolInfo last. Each step adds the field's hash and a shifted mix of the running value to a
    /// fixed constant.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (((object) this) != null)
      {
        int hash = 0;
        // Starting from 0, the shifted terms are 0, so if (int)AccountKind were 2, hash becomes
        // -1640531527 + 2 = -1640531525. Later steps mix this value into the result.
        hash = -1640531527 + ((int) this.AccountKind + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.SellShort + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.PatternValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.Quantity) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.PriceValue) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int) this.PriceKind + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int) this.OrderKind + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int) this.CashMargin + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (this.TriggerOrdCond.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        string ordCondText = this.OrdCondText;
        // A null string adds 0 here instead of throwing. This matches string.Equals, which treats
        // two nulls as equal.
        int ordCondHash = ordCondText != null ? ordCondText.GetHashCode() : 0;
        hash = -1640531527 + (ordCondHash + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int) this.SecurityKind + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + ((int) this.SideValue + ((hash << 6) + (hash >> 2)));
        Tuple<decimal, decimal> range = this.PriceRange;
        decimal low = range.Item1;
        decimal high = range.Item2;
        int lowHash = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, low);
        // Combines the two bounds as lowHash * 33 XOR highHash. With lowHash 1 and highHash 2 this
        // gives 33 ^ 2 = 35, so swapping the bounds changes the result.
        int rangeHash = ((lowHash << 5) + lowHash) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, high);
        hash = -1640531527 + (rangeHash + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.CcRate) + ((hash << 6) + (hash >> 2)));
        hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, this.StandardPrice) + ((hash << 6) + (hash >> 2)));
        string exDayText = this.ExDayText;
        int exDayHash = exDayText != null ? exDayText.GetHashCode() : 0;
        hash = -1640531527 + (exDayHash + ((hash << 6) + (hash >> 2)));
        // SymbolInfo is folded in last, so it takes the smallest share of the shifting.
        hash = -1640531527 + (this.SymbolInfo.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
        return hash;
      }
      return 0;
    }

    /// <summary>
    /// Uses F#'s generic equality comparer, the same kind of comparer the nested values receive
    /// through GetHashCode(IEqualityComparer).
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false for null or for an object of another type. The comparer is passed only to the
    /// three nested values, and the rest use == or string.Equals.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (((object) this) != null)
      {
        RepPanelInfo repPanelInfo = obj as RepPanelInfo;
        // Evaluation stops at the first mismatching field. The range bounds are compared item by
        // item with decimal ==.
        if (repPanelInfo != null && this.SymbolInfo.Equals((object) repPanelInfo.SymbolInfo, comp) && (string.Equals(this.ExDayText, repPanelInfo.ExDayText) && this.StandardPrice == repPanelInfo.StandardPrice && (this.CcRate == repPanelInfo.CcRate && this.PriceRange.Item1 == repPanelInfo.PriceRange.Item1 && this.PriceRange.Item2 == repPanelInfo.PriceRange.Item2)) && (this.SideValue == repPanelInfo.SideValue && this.SecurityKind == repPanelInfo.SecurityKind && (string.Equals(this.OrdCondText, repPanelInfo.OrdCondText) && this.TriggerOrdCond.Equals((object) repPanelInfo.TriggerOrdCond, comp)) && (this.CashMargin == repPanelInfo.CashMargin && this.OrderKind == repPanelInfo.OrderKind && (this.PriceKind == repPanelInfo.PriceKind && this.PriceValue == repPanelInfo.PriceValue) && (this.Quantity == repPanelInfo.Quantity && this.PatternValue.Equals((object) repPanelInfo.PatternValue, comp) && this.SellShort == repPanelInfo.SellShort))) && this.AccountKind == repPanelInfo.AccountKind)
          return true;
        return false;
      }
      return obj == null;
    }

    /// <summary>
    /// Checks the fields in declaration order and returns false at the first mismatch. The nested
    /// values use their own Equals with no comparer.
    /// </summary>
    public bool Equals(RepPanelInfo obj)
    {
      if (((object) this) != null)
      {
        if (((object) obj) == null)
          return false;
        if (!this.SymbolInfo.Equals(obj.SymbolInfo))
          return false;
        if (!string.Equals(this.ExDayText, obj.ExDayText))
          return false;
        if (this.StandardPrice != obj.StandardPrice)
          return false;
        if (this.CcRate != obj.CcRate)
          return false;
        // The tuple is compared with F#'s generic equality, item by item. For decimal items this
        // gives the same answer as ==.
        if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<decimal, decimal>>(this.PriceRange, obj.PriceRange))
          return false;
        if (this.SideValue != obj.SideValue)
          return false;
        if (this.SecurityKind != obj.SecurityKind)
          return false;
        if (!string.Equals(this.OrdCondText, obj.OrdCondText))
          return false;
        if (!this.TriggerOrdCond.Equals(obj.TriggerOrdCond))
          return false;
        if (this.CashMargin != obj.CashMargin)
          return false;
        if (this.OrderKind != obj.OrderKind)
          return false;
        if (this.PriceKind != obj.PriceKind)
          return false;
        if (this.PriceValue != obj.PriceValue)
          return false;
        if (this.Quantity != obj.Quantity)
          return false;
        if (!this.PatternValue.Equals(obj.PatternValue))
          return false;
        if (this.SellShort != obj.SellShort)
          return false;
        // Reaching this line means the other sixteen fields already matched.
        return this.AccountKind == obj.AccountKind;
      }
      return ((object) obj) == null;
    }

    /// <summary>
    /// The "as" cast maps null and any other type to null, so both return false before the typed
    /// Equals runs.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      RepPanelInfo repPanelInfo = obj as RepPanelInfo;
      return repPanelInfo != null && this.Equals(repPanelInfo);
    }
  }
}
