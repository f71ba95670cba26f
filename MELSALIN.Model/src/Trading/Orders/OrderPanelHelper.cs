/*
 * Holds the shared pieces behind the order panel view models: JSON parsers and option lists built
 * once in the static constructor, a field-by-field ordering, equality and hash for OPanelInfo, and
 * small function objects that each hold a GenTuujouVM, DerivTuujouVM, FxRegularViewModel or
 * UTurnVM and act on it. The comparison methods form a chain: CompareFullOrder checks info,
 * exInfos, expDays and secT, then passes ties to CompareStatusAndPrices, then
 * CompareFlagsAndMargins, then CompareBasicOrder. The *With variants and the Equals methods walk
 * the same fields in the same order. Most nested classes either forward a value to a view-model
 * method, add or remove a handler on a CommonUtil.Subject, or set Enable or Visible on OPTBtnVM
 * buttons by list index when a selection changes. The view models own the mutable state; the
 * helpers only read and write fields such as _ordTSub, _pt2Sub, _pt2BVMs and _ptToPT2Map.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using CommonType = MELSALIN.Model.CommonType;
namespace Trading.Orders
{
  /// <summary>
  /// The readonly parsers, constants and option lists are assigned in the static constructor, which
  /// the runtime runs once before any static member is first used, so callers never see them unset.
  /// </summary>
  internal static class OrderPanelHelper
  {
    /// <summary>
    /// Parser for an OPanelInfo result, built by binding an integer read of the "Result" key to
    /// OPanelUtil.ParseResultStep; the outcome is a ResultCommon holding either an OPanelInfo or a
    /// string.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly JsonParseUtil.JsonParser<CommonUtil.ResultCommon<OPanelInfo, string>> OPanelInfoResultParser;
    
    /// <summary>
    /// Parser built by binding OrderUtil.info_ExsParser to OPanelUtil.ParseSecurityTypeStep.
    /// Several element types of its tuple (OrderSymbolInfo2, exchange pairs, SecT, the four-flag
    /// tuple and the two MarginTerm arrays) are the same types as the OPanelInfo fields compared
    /// below.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly JsonParseUtil.JsonParser<Tuple<OrderUtil.OrderSymbolInfo2, Tuple<string, BaseDef.ExchangeCode>[], BaseDef.SecT, bool, decimal, Tuple<decimal, decimal>, Tuple<bool, bool, bool, bool>, Tuple<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>, Tuple<decimal, decimal>, decimal, decimal>>> OrderSymbolInfoParser;
    
    /// <summary>
    /// Parser built by binding ModelCommonUtil.sInfoSAParser to OPanelUtil.ParseSymbolPriceStep;
    /// the third tuple item is an option, so a consumer must handle None.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice, FSharpOption<decimal>>> SymbolInfoParser;
    
    /// <summary>
    /// Four functions held by position: Item1 (ZeroDecimal) takes Unit, Item2 to Item4
    /// (AddLuwOffset, AddLuxOffset, DecimalIdentity) map a decimal to a decimal. Consumers pick
    /// them by ItemN, so the order built in the static constructor must stay as it is.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Tuple<FSharpFunc<Unit, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>> PriceTickFunctions;
    
    /// <summary>
    /// Decimal constant 1m, assigned in the static constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly decimal One;
    
    /// <summary>
    /// Decimal constant -1m, assigned in the static constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly decimal MinusOne;
    
    /// <summary>
    /// Single-entry list pairing a display label with TrgPriceT.Price.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, TrgPriceT>> TriggerPriceOptions;
    
    /// <summary>
    /// Two entries, Zenba first and Goba second, each wrapped in Some; the option type allows a
    /// None entry, but none is built here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly FSharpList<Tuple<string, FSharpOption<SessionKind>>> SessionOptions;
    
    /// <summary>
    /// Mutable and set to null by the static constructor, so it must be assigned before it is
    /// invoked, or the call throws NullReferenceException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static Func<BaseDef.Commodity, OPanelUtil.OrderPanelVMPrm> OrderPanelParamFactory;
    
    /// <summary>
    /// Mutable label, set in the static constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static string LimitOrderLabel;
    
    /// <summary>
    /// Mutable label, set in the static constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static string MarketOrderLabel;
    
    /// <summary>
    /// Not assigned in the static constructor, so it starts at the int default of 0; it is mutable.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int DefaultOrderIndex;
    
    /// <summary>
    /// Final stage of the non-comparer chain: timeTrgInitHHMM, then tTSB, then
    /// marketOrderMarginPer, then holdPriceMarginPer. The first non-zero result wins; for example
    /// 930 against 1000 returns -1 without reading the other fields.
    /// </summary>
    internal static int CompareBasicOrder(OPanelInfo @this, OPanelInfo obj, Unit unitVar)
    {
      int x = @this.timeTrgInitHHMM;
      int y = obj.timeTrgInitHHMM;
      int idx;
      // Explicit comparisons yield exactly -1, 0 or 1; computing x - y instead could overflow for
      // extreme int values and give the wrong sign.
      if (x < y)
      {
        idx = -1;
      }
      else
      {
        idx = x > y ? 1 : 0;
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // The pair is compared lexicographically: Item2 is read only when Item1 ties, so (1, 5)
      // against (1, 3) gives 1 and (0, 9) against (1, 0) gives -1.
      Tuple<decimal, decimal> x1 = @this.tTSB;
      Tuple<decimal, decimal> y1 = obj.tTSB;
      idx = decimal.Compare(x1.Item1, y1.Item1);
      if (idx == 0)
      {
        idx = decimal.Compare(x1.Item2, y1.Item2);
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = decimal.Compare(@this.marketOrderMarginPer, obj.marketOrderMarginPer);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // With everything else equal, this decimal comparison is the overall result, 0 meaning the
      // two OPanelInfo values tie on every compared field.
      return decimal.Compare(@this.holdPriceMarginPer, obj.holdPriceMarginPer);
    }
    
    /// <summary>
    /// Third stage: the four mrgn flags, then sellMrgnTTs, then buyMrgnTTs, all with F#'s generic
    /// comparer; ties fall through to CompareBasicOrder.
    /// </summary>
    internal static int CompareFlagsAndMargins(OPanelInfo @this, OPanelInfo obj, Unit unitVar)
    {
      Tuple<bool, bool, bool, bool> x = @this.mrgn;
      Tuple<bool, bool, bool, bool> y = obj.mrgn;
      // false sorts before true. For flags (true, false, …) against (false, true, …) Item1 decides
      // with 1, and Item2 is never looked at.
      int idx = x.Item1 == y.Item1 ? 0 : (x.Item1 ? 1 : -1);
      if (idx == 0)
      {
        idx = x.Item2 == y.Item2 ? 0 : (x.Item2 ? 1 : -1);
      }
      if (idx == 0)
      {
        idx = x.Item3 == y.Item3 ? 0 : (x.Item3 ? 1 : -1);
      }
      if (idx == 0)
      {
        idx = x.Item4 == y.Item4 ? 0 : (x.Item4 ? 1 : -1);
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // The sell-side margin terms are compared before the buy side, so a difference in
      // sellMrgnTTs decides the order even if buyMrgnTTs also differ.
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.MarginTerm[]>(LanguagePrimitives.GenericComparer, @this.sellMrgnTTs, obj.sellMrgnTTs);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.MarginTerm[]>(LanguagePrimitives.GenericComparer, @this.buyMrgnTTs, obj.buyMrgnTTs);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // Passes null for the Unit argument, which CompareBasicOrder does not read.
      return CompareBasicOrder(@this, obj, null);
    }
    
    /// <summary>
    /// Second stage: cashSym (false before true), stdPrice, then priceLimit lexicographically; ties
    /// fall through to CompareFlagsAndMargins.
    /// </summary>
    internal static int CompareStatusAndPrices(OPanelInfo @this, OPanelInfo obj, Unit unitVar)
    {
      bool x = @this.cashSym;
      bool y = obj.cashSym;
      int idx = x == y ? 0 : (x ? 1 : -1);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = decimal.Compare(@this.stdPrice, obj.stdPrice);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // Item2 of priceLimit only decides when Item1 is equal, e.g. (100, 200) against (100, 150)
      // gives 1.
      Tuple<decimal, decimal> x1 = @this.priceLimit;
      Tuple<decimal, decimal> y1 = obj.priceLimit;
      idx = decimal.Compare(x1.Item1, y1.Item1);
      if (idx == 0)
      {
        idx = decimal.Compare(x1.Item2, y1.Item2);
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      return CompareFlagsAndMargins(@this, obj, null);
    }
    
    /// <summary>
    /// Entry point of the ordering without a caller-supplied comparer. It compares info through its
    /// own CompareTo, then the exInfos and expDays arrays and the secT enum, and only on a full tie
    /// here moves on to the price, flag and time stages.
    /// </summary>
    internal static int CompareFullOrder(OPanelInfo @this, OPanelInfo obj, Unit unitVar)
    {
      // The generic comparer is passed into info.CompareTo so nested values inside
      // OrderSymbolInfo2 use the same F# comparison rules as the arrays below.
      IComparer comp = LanguagePrimitives.GenericComparer;
      OrderUtil.OrderSymbolInfo2 x = @this.info;
      OrderUtil.OrderSymbolInfo2 y = obj.info;
      int idx = x.CompareTo(y, comp);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // exInfos is checked before expDays, so the exchange list outranks the expiry entries in the
      // ordering.
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(LanguagePrimitives.GenericComparer, @this.exInfos, obj.exInfos);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, int, bool>[]>(LanguagePrimitives.GenericComparer, @this.expDays, obj.expDays);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // SecT values are ordered by their underlying numeric value, not by name.
      BaseDef.SecT secX = @this.secT;
      BaseDef.SecT secY = obj.secT;
      if (secX < secY)
      {
        idx = -1;
      }
      else
      {
        idx = secX > secY ? 1 : 0;
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      return CompareStatusAndPrices(@this, obj, null);
    }
    
    /// <summary>
    /// Last stage of the comparer-based chain, with the same fields and order as CompareBasicOrder;
    /// only ints and decimals are left here, so no comparer is needed.
    /// </summary>
    internal static int CompareBasicOrderDefault(OPanelInfo @this, OPanelInfo objTemp, Unit unitVar)
    {
      int x = @this.timeTrgInitHHMM;
      int y = objTemp.timeTrgInitHHMM;
      int idx;
      if (x < y)
      {
        idx = -1;
      }
      else
      {
        idx = x > y ? 1 : 0;
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      Tuple<decimal, decimal> x1 = @this.tTSB;
      Tuple<decimal, decimal> y1 = objTemp.tTSB;
      idx = decimal.Compare(x1.Item1, y1.Item1);
      if (idx == 0)
      {
        idx = decimal.Compare(x1.Item2, y1.Item2);
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = decimal.Compare(@this.marketOrderMarginPer, objTemp.marketOrderMarginPer);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      return decimal.Compare(@this.holdPriceMarginPer, objTemp.holdPriceMarginPer);
    }
    
    /// <summary>
    /// Same order as CompareFlagsAndMargins, except that the margin-term arrays are compared with
    /// the caller's comparer instead of the generic one.
    /// </summary>
    internal static int CompareFlagsAndMarginsWith(IComparer comp, OPanelInfo @this, OPanelInfo objTemp, Unit unitVar)
    {
      Tuple<bool, bool, bool, bool> x = @this.mrgn;
      Tuple<bool, bool, bool, bool> y = objTemp.mrgn;
      int idx = x.Item1 == y.Item1 ? 0 : (x.Item1 ? 1 : -1);
      if (idx == 0)
      {
        idx = x.Item2 == y.Item2 ? 0 : (x.Item2 ? 1 : -1);
      }
      if (idx == 0)
      {
        idx = x.Item3 == y.Item3 ? 0 : (x.Item3 ? 1 : -1);
      }
      if (idx == 0)
      {
        idx = x.Item4 == y.Item4 ? 0 : (x.Item4 ? 1 : -1);
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      // Using comp here lets the caller's comparison rules reach into the MarginTerm elements.
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, @this.sellMrgnTTs, objTemp.sellMrgnTTs);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, @this.buyMrgnTTs, objTemp.buyMrgnTTs);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      return CompareBasicOrderDefault(@this, objTemp, null);
    }
    
    /// <summary>
    /// Same stages as CompareStatusAndPrices; comp is only passed on, because the fields read here
    /// are bools and decimals.
    /// </summary>
    internal static int CompareStatusAndPricesWith(IComparer comp, OPanelInfo @this, OPanelInfo objTemp, Unit unitVar)
    {
      bool x = @this.cashSym;
      bool y = objTemp.cashSym;
      int idx = x == y ? 0 : (x ? 1 : -1);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = decimal.Compare(@this.stdPrice, objTemp.stdPrice);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      Tuple<decimal, decimal> x1 = @this.priceLimit;
      Tuple<decimal, decimal> y1 = objTemp.priceLimit;
      idx = decimal.Compare(x1.Item1, y1.Item1);
      if (idx == 0)
      {
        idx = decimal.Compare(x1.Item2, y1.Item2);
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      return CompareFlagsAndMarginsWith(comp, @this, objTemp, null);
    }
    
    /// <summary>
    /// Entry point of the ordering with a caller-supplied comparer: info, exInfos and expDays use
    /// comp, secT is compared by value, and ties continue through CompareStatusAndPricesWith,
    /// CompareFlagsAndMarginsWith and CompareBasicOrderDefault.
    /// </summary>
    internal static int CompareFullOrderWith(IComparer comp, OPanelInfo @this, OPanelInfo objTemp, Unit unitVar)
    {
      OrderUtil.OrderSymbolInfo2 x = @this.info;
      OrderUtil.OrderSymbolInfo2 y = objTemp.info;
      int idx = x.CompareTo(y, comp);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(comp, @this.exInfos, objTemp.exInfos);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      idx = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, int, bool>[]>(comp, @this.expDays, objTemp.expDays);
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      BaseDef.SecT secX = @this.secT;
      BaseDef.SecT secY = objTemp.secT;
      if (secX < secY)
      {
        idx = -1;
      }
      else
      {
        idx = secX > secY ? 1 : 0;
      }
      if (idx < 0)
      {
        return idx;
      }
      if (idx > 0)
      {
        return idx;
      }
      return CompareStatusAndPricesWith(comp, @this, objTemp, null);
    }
    
    /// <summary>
    /// Folds every field that EqualsFullOrder checks into one int, so values that are equal under
    /// comp also hash equally. Each step computes C = -1640531527 + (h + ((C &lt;&lt; 6) + (C
    /// &gt;&gt; 2))), so the result depends on field order, and swapping two steps changes every
    /// hash. Overflow wraps under C#'s default unchecked arithmetic.
    /// </summary>
    internal static int ComputeOrderHash(IEqualityComparer comp, OPanelInfo @this, Unit unitVar)
    {
      int C = 0;
      // Worked first step: C is 0, so (C << 6) + (C >> 2) is 0 and C becomes -1640531527 plus the
      // hash of holdPriceMarginPer.
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.holdPriceMarginPer) + ((C << 6) + (C >> 2)));
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.marketOrderMarginPer) + ((C << 6) + (C >> 2)));
      Tuple<decimal, decimal> pair = @this.tTSB;
      int first = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, pair.Item1);
      // A decimal pair is combined as (33 * a) ^ b before mixing, since (a << 5) + a equals 33a;
      // for a = 2 and b = 1 that is 66 ^ 1 = 67.
      C = -1640531527 + ((((first << 5) + first) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, pair.Item2)) + ((C << 6) + (C >> 2)));
      C = -1640531527 + (@this.timeTrgInitHHMM + ((C << 6) + (C >> 2)));
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, @this.buyMrgnTTs) + ((C << 6) + (C >> 2)));
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, @this.sellMrgnTTs) + ((C << 6) + (C >> 2)));
      Tuple<bool, bool, bool, bool> flags = @this.mrgn;
      // The four flags are folded the same way as a pair, with 0 or 1 per flag. All false gives 0;
      // all true gives 33 ^ 1 = 32, then 32 * 33 = 1056, then 1056 ^ 32 = 1024.
      int flag = flags.Item1 ? 1 : 0;
      int flagHash = ((flag << 5) + flag) ^ (flags.Item2 ? 1 : 0);
      int left = (flagHash << 5) + flagHash;
      flag = flags.Item3 ? 1 : 0;
      C = -1640531527 + ((left ^ (((flag << 5) + flag) ^ (flags.Item4 ? 1 : 0))) + ((C << 6) + (C >> 2)));
      pair = @this.priceLimit;
      first = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, pair.Item1);
      C = -1640531527 + ((((first << 5) + first) ^ LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, pair.Item2)) + ((C << 6) + (C >> 2)));
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.stdPrice) + ((C << 6) + (C >> 2)));
      // cashSym adds 0 or 1 before mixing.
      C = -1640531527 + ((@this.cashSym ? 1 : 0) + ((C << 6) + (C >> 2)));
      // secT enters as its underlying int value.
      C = -1640531527 + ((int)@this.secT + ((C << 6) + (C >> 2)));
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, int, bool>[]>(comp, @this.expDays) + ((C << 6) + (C >> 2)));
      C = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(comp, @this.exInfos) + ((C << 6) + (C >> 2)));
      // info is hashed last, through its own GetHashCode with the same comparer, so comp's rules
      // apply inside OrderSymbolInfo2 too.
      C = -1640531527 + (@this.info.GetHashCode(comp) + ((C << 6) + (C >> 2)));
      return C;
    }
    
    /// <summary>
    /// Second half of EqualsFullOrder: mrgn flags, sell and buy margin arrays (through comp),
    /// timeTrgInitHHMM, tTSB, marketOrderMarginPer and holdPriceMarginPer. It returns false at the
    /// first field that differs. Decimal == compares values, so 1.0m and 1.00m count as equal.
    /// </summary>
    internal static bool EqualsFlagsAndMargins(OPanelInfo @this, OPanelInfo that, IEqualityComparer comp, Unit unitVar)
    {
      Tuple<bool, bool, bool, bool> x = @this.mrgn;
      Tuple<bool, bool, bool, bool> y = that.mrgn;
      if (!(x.Item1 == y.Item1 && x.Item2 == y.Item2 && x.Item3 == y.Item3 && x.Item4 == y.Item4))
      {
        return false;
      }
      // The arrays go through comp, so element equality follows the caller's comparer rather than
      // reference identity.
      if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, @this.sellMrgnTTs, that.sellMrgnTTs))
      {
        return false;
      }
      if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<BaseDef.MarginTerm[]>(comp, @this.buyMrgnTTs, that.buyMrgnTTs))
      {
        return false;
      }
      if (@this.timeTrgInitHHMM != that.timeTrgInitHHMM)
      {
        return false;
      }
      Tuple<decimal, decimal> x1 = @this.tTSB;
      Tuple<decimal, decimal> y1 = that.tTSB;
      if (!(x1.Item1 == y1.Item1 && x1.Item2 == y1.Item2))
      {
        return false;
      }
      if (@this.marketOrderMarginPer != that.marketOrderMarginPer)
      {
        return false;
      }
      return @this.holdPriceMarginPer == that.holdPriceMarginPer;
    }
    
    /// <summary>
    /// Full equality over the same fields as CompareFullOrder, in the same order, short-circuiting
    /// on the first mismatch; the fields from mrgn onward are delegated to EqualsFlagsAndMargins.
    /// </summary>
    internal static bool EqualsFullOrder(OPanelInfo @this, OPanelInfo that, IEqualityComparer comp, Unit unitVar)
    {
      OrderUtil.OrderSymbolInfo2 x = @this.info;
      OrderUtil.OrderSymbolInfo2 y = that.info;
      // info uses its own comparer-aware Equals, so nested fields follow the same comp.
      if (!x.Equals(y, comp))
      {
        return false;
      }
      if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<string, BaseDef.ExchangeCode>[]>(comp, @this.exInfos, that.exInfos))
      {
        return false;
      }
      if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<string, int, bool>[]>(comp, @this.expDays, that.expDays))
      {
        return false;
      }
      if (@this.secT != that.secT)
      {
        return false;
      }
      if (@this.cashSym != that.cashSym)
      {
        return false;
      }
      if (@this.stdPrice != that.stdPrice)
      {
        return false;
      }
      Tuple<decimal, decimal> x1 = @this.priceLimit;
      Tuple<decimal, decimal> y1 = that.priceLimit;
      if (!(x1.Item1 == y1.Item1 && x1.Item2 == y1.Item2))
      {
        return false;
      }
      return EqualsFlagsAndMargins(@this, that, comp, null);
    }
    
    /// <summary>
    /// Checks only cashSym, stdPrice, priceLimit, mrgn, both margin arrays, timeTrgInitHHMM, tTSB
    /// and the two margin percentages; info, exInfos, expDays and secT are not read. Two values
    /// that differ only in those four fields therefore return true here while EqualsFullOrder
    /// returns false. Tuples and arrays are compared element-wise with F#'s equivalence-relation
    /// equality, and no comparer is taken.
    /// </summary>
    internal static bool IsSameOrderInfo(OPanelInfo @this, OPanelInfo obj, Unit unitVar)
    {
      return @this.cashSym == obj.cashSym
        && @this.stdPrice == obj.stdPrice
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<decimal, decimal>>(@this.priceLimit, obj.priceLimit)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<bool, bool, bool, bool>>(@this.mrgn, obj.mrgn)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<BaseDef.MarginTerm[]>(@this.sellMrgnTTs, obj.sellMrgnTTs)
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<BaseDef.MarginTerm[]>(@this.buyMrgnTTs, obj.buyMrgnTTs)
        && @this.timeTrgInitHHMM == obj.timeTrgInitHHMM
        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Tuple<decimal, decimal>>(@this.tTSB, obj.tTSB)
        && @this.marketOrderMarginPer == obj.marketOrderMarginPer
        && @this.holdPriceMarginPer == obj.holdPriceMarginPer;
    }
    
    /// <summary>
    /// Builds the three parsers with jparser.Bind, where each pairs a first parser with the step
    /// that runs on its result, then fills the constants, the PriceTickFunctions tuple, the option
    /// lists and the labels. DefaultOrderIndex is not set here.
    /// </summary>
    static OrderPanelHelper()
    {
      OrderSymbolInfoParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(OrderUtil.info_ExsParser, new OPanelUtil.ParseSecurityTypeStep());
      // The "Result" key is read as an int through OPanelUtil.JTokenToInt, and
      // OPanelUtil.ParseResultStep then decides from that value what to produce.
      OPanelInfoResultParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(MELSALIN.Model.JsonParseUtil.atAs<int>("Result", new OPanelUtil.JTokenToInt()), new OPanelUtil.ParseResultStep());
      SymbolInfoParser = MELSALIN.Model.JsonParseUtil.jparser.Bind(ModelCommonUtil.sInfoSAParser, new OPanelUtil.ParseSymbolPriceStep());
      OPanelUtil.ZeroDecimal zeroDecimal = new OPanelUtil.ZeroDecimal();
      One = 1m;
      OPanelUtil.AddLuwOffset addLuwOffset = new OPanelUtil.AddLuwOffset();
      MinusOne = -1m;
      // The tuple order fixes which function each ItemN refers to: ZeroDecimal, AddLuwOffset,
      // AddLuxOffset, then DecimalIdentity.
      PriceTickFunctions = new Tuple<FSharpFunc<Unit, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>, FSharpFunc<decimal, decimal>>(zeroDecimal, addLuwOffset, new OPanelUtil.AddLuxOffset(), new OPanelUtil.DecimalIdentity());
      // Cons onto Empty yields a one-element list.
      TriggerPriceOptions = FSharpList<Tuple<string, TrgPriceT>>.Cons(new Tuple<string, TrgPriceT>("現在値", TrgPriceT.Price), FSharpList<Tuple<string, TrgPriceT>>.Empty);
      // The nested Cons calls put Zenba at the head and Goba second, so any index-based lookup
      // sees them in that order.
      SessionOptions = FSharpList<Tuple<string, FSharpOption<SessionKind>>>.Cons(new Tuple<string, FSharpOption<SessionKind>>("前場", FSharpOption<SessionKind>.Some(SessionKind.Zenba)), FSharpList<Tuple<string, FSharpOption<SessionKind>>>.Cons(new Tuple<string, FSharpOption<SessionKind>>("後場", FSharpOption<SessionKind>.Some(SessionKind.Goba)), FSharpList<Tuple<string, FSharpOption<SessionKind>>>.Empty));
      // Left null here; code that calls it needs to assign a factory first.
      OrderPanelParamFactory = null;
      LimitOrderLabel = "指値";
      MarketOrderLabel = "成行";
    }
    
    /// <summary>
    /// Responds to a Sasi or Nari price-type selection on a GenTuujouVM. It enables or disables
    /// order-type buttons and, where the chosen price type conflicts with the current order type,
    /// moves _ordTSub back to Zaraba. It indexes _ordTBVMs up to 3, so that list needs at least
    /// four buttons. Either branch always returns null.
    /// </summary>
    [Serializable]
    internal sealed class GenTuujouSelectionHandler : FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GenTuujouVM @this;
      
      public bool isKaigaiKabu;
      
      public override Unit Invoke(FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> pt)
      {
        FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> choice;
        FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> current;
        FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> target;
        // In the isKaigaiKabu branch, buttons 1 to 3 are disabled on every call whatever the
        // selection, leaving only button 0 usable.
        if (isKaigaiKabu)
        {
          @this._ordTBVMs[1].Enable = false;
          @this._ordTBVMs[2].Enable = false;
          @this._ordTBVMs[3].Enable = false;
          choice = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice1Of2(ModelCommonUtil.Sasi.Instance);
          // With Sasi selected, an order type of Yori (Choice2Of4) or Hike (Choice3Of4) is
          // replaced by Zaraba (Choice1Of4). Any other current value, including Hunari, is left
          // alone.
          if (pt.Equals(choice, LanguagePrimitives.GenericEqualityComparer))
          {
            current = @this._ordTSub.Value;
            target = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice2Of4(BaseDef.OrderType.Yori);
            bool isSessionOrder;
            if (current.Equals(target, LanguagePrimitives.GenericEqualityComparer))
            {
              isSessionOrder = true;
            }
            else
            {
              current = @this._ordTSub.Value;
              target = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice3Of4(BaseDef.OrderType.Hike);
              isSessionOrder = current.Equals(target, LanguagePrimitives.GenericEqualityComparer);
            }
            if (isSessionOrder)
            {
              @this._ordTSub.Value = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
            }
          }
          // With Nari selected, only Hunari (Choice4Of4) is reset to Zaraba; Sasi fails this
          // check, so the two branches never both fire.
          choice = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
          if (pt.Equals(choice, LanguagePrimitives.GenericEqualityComparer))
          {
            current = @this._ordTSub.Value;
            target = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice4Of4(BaseDef.OrderType.Hunari);
            if (current.Equals(target, LanguagePrimitives.GenericEqualityComparer))
            {
              @this._ordTSub.Value = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
              return null;
            }
          }
          return null;
        }
        // Outside isKaigaiKabu, button 3 is enabled exactly when the selection is not Nari, so
        // choosing Sasi turns it back on.
        ModelCommonUtil.OPTBtnVM button = @this._ordTBVMs[3];
        choice = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
        button.Enable = !pt.Equals(choice, LanguagePrimitives.GenericEqualityComparer);
        choice = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>.NewChoice2Of2(ModelCommonUtil.Nari.Instance);
        // The only reset in this branch is Nari with Hunari, which goes to Zaraba; every other
        // current order type is kept.
        if (pt.Equals(choice, LanguagePrimitives.GenericEqualityComparer))
        {
          current = @this._ordTSub.Value;
          target = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice4Of4(BaseDef.OrderType.Hunari);
          if (current.Equals(target, LanguagePrimitives.GenericEqualityComparer))
          {
            @this._ordTSub.Value = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
            return null;
          }
        }
        return null;
      }
    }
    
    /// <summary>
    /// Subscribes a handler to the subject's Changed event; paired with SubjectUnsubscriber on the
    /// same subject.
    /// </summary>
    [Serializable]
    internal sealed class SubjectSubscriber : FSharpFunc<FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> eventTarget;
      
      [DebuggerNonUserCode]
      internal SubjectSubscriber(CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      
      /// <summary>
      /// Subscription runs each time this is invoked, so invoking twice with one delegate makes it
      /// fire twice per change.
      /// </summary>
      public override Unit Invoke(FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> eventDelegate)
      {
        eventTarget.Changed += eventDelegate;
        return null;
      }
    }
    
    /// <summary>
    /// Detaches a handler from the subject's Changed event. Delegate removal only takes effect for
    /// a delegate equal to one that was added, meaning the same target object and method.
    /// </summary>
    [Serializable]
    internal sealed class SubjectUnsubscriber : FSharpFunc<FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> eventTarget;
      
      [DebuggerNonUserCode]
      internal SubjectUnsubscriber(CommonUtil.Subject<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      
      public override Unit Invoke(FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> eventDelegate)
      {
        eventTarget.Changed -= eventDelegate;
        return null;
      }
    }
    
    /// <summary>
    /// Holds a curried callback taking sender and then the Sasi/Nari value, exposing it as a
    /// two-argument method that an FSharpHandler delegate can point to.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class EventCallbackWrapper
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, Unit>> callback;
      
      public EventCallbackWrapper(FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, Unit>> callback)
      {
        this.callback = callback;
      }
      
      internal void Invoke(object sender, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari> args)
      {
        // InvokeFast supplies both arguments in one call instead of applying the callback and then
        // the returned function.
        FSharpFunc<object, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>.InvokeFast<Unit>(callback, sender, args);
      }
    }
    
    /// <summary>
    /// Turns a curried callback into an FSharpHandler delegate bound to a fresh
    /// EventCallbackWrapper.
    /// </summary>
    [Serializable]
    internal sealed class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, Unit>>, FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>>
    {
      [DebuggerNonUserCode]
      internal EventHandlerFactory()
      {
      }
      
      public override FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>> Invoke(FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>, Unit>> callback)
      {
        // Each call creates a new wrapper, so two calls with the same callback give delegates with
        // different targets. Removing through SubjectUnsubscriber therefore needs the very
        // delegate that was added, not a rebuilt one.
        return new FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>(new OrderPanelHelper.EventCallbackWrapper(callback).Invoke);
      }
    }
    
    /// <summary>
    /// Forwards each RowPrice to GenTuujouVM.ApplyRowPrice and returns null.
    /// </summary>
    [Serializable]
    internal sealed class GenTuujouRowPriceHandler : FSharpFunc<RowPrice, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GenTuujouVM @this;
      
      public override Unit Invoke(RowPrice rowPrice)
      {
        @this.ApplyRowPrice(rowPrice);
        return null;
      }
    }
    
    /// <summary>
    /// Forwards to GenTuujouVM.setV with arguments in the order pt, numOpt, ordT. The optimized
    /// three-argument closure lets callers pass all three at once without building intermediate
    /// functions.
    /// </summary>
    [Serializable]
    internal sealed class GenTuujouSetValueHandler : OptimizedClosures.FSharpFunc<int, FSharpOption<decimal>, int, Unit>
    {
      public GenTuujouVM @this;
      
      public override Unit Invoke(int pt, FSharpOption<decimal> numOpt, int ordT)
      {
        @this.setV(pt, numOpt, ordT);
        return null;
      }
    }
    
    /// <summary>
    /// Passes an order-type choice straight to Next and returns its result.
    /// </summary>
    [Serializable]
    internal sealed class ChoiceOrdTForwarder : FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit> Next;
      
      [DebuggerNonUserCode]
      internal ChoiceOrdTForwarder(FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit> next)
      {
        this.Next = next;
      }
      
      public override Unit Invoke(FSharpChoice<BaseDef.OrderType, BaseDef.OrderType> ordT)
      {
        return Next.Invoke(ordT);
      }
    }
    
    /// <summary>
    /// Applies Source to the price-type choice and wraps the returned function in a
    /// ChoiceOrdTForwarder. It is used below with a failing formatter, where supplying the order
    /// type is what raises the error.
    /// </summary>
    [Serializable]
    internal sealed class ChoiceOrdTComposer : FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>> Source;
      
      [DebuggerNonUserCode]
      internal ChoiceOrdTComposer(FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>> source)
      {
        this.Source = source;
      }
      
      public override FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit> Invoke(FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo> pt)
      {
        FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit> next = Source.Invoke(pt);
        return new OrderPanelHelper.ChoiceOrdTForwarder(next);
      }
    }
    
    /// <summary>
    /// Enables only the button at index 1; for three buttons the Enable values become false, true,
    /// false.
    /// </summary>
    [Serializable]
    internal sealed class EnableIfIndexOneHandler : OptimizedClosures.FSharpFunc<int, ModelCommonUtil.OPTBtnVM, Unit>
    {
      [DebuggerNonUserCode]
      internal EnableIfIndexOneHandler()
      {
      }
      
      public override Unit Invoke(int i, ModelCommonUtil.OPTBtnVM bVM)
      {
        bVM.Enable = i == 1;
        return null;
      }
    }
    
    /// <summary>
    /// Enables every button it is applied to.
    /// </summary>
    [Serializable]
    internal sealed class EnableButtonHandler : FSharpFunc<ModelCommonUtil.OPTBtnVM, Unit>
    {
      [DebuggerNonUserCode]
      internal EnableButtonHandler()
      {
      }
      
      public override Unit Invoke(ModelCommonUtil.OPTBtnVM bVM)
      {
        bVM.Enable = true;
        return null;
      }
    }
    
    /// <summary>
    /// Same rule as EnableIfIndexOneHandler: index 1 enabled, all others disabled.
    /// </summary>
    [Serializable]
    internal sealed class EnableIfIndexOneAltHandler : OptimizedClosures.FSharpFunc<int, ModelCommonUtil.OPTBtnVM, Unit>
    {
      [DebuggerNonUserCode]
      internal EnableIfIndexOneAltHandler()
      {
      }
      
      public override Unit Invoke(int i, ModelCommonUtil.OPTBtnVM bVM)
      {
        bVM.Enable = i == 1;
        return null;
      }
    }
    
    /// <summary>
    /// Disables only the first button; for three buttons the Enable values become false, true,
    /// true.
    /// </summary>
    [Serializable]
    internal sealed class EnableIfIndexNotZeroHandler : OptimizedClosures.FSharpFunc<int, ModelCommonUtil.OPTBtnVM, Unit>
    {
      [DebuggerNonUserCode]
      internal EnableIfIndexNotZeroHandler()
      {
      }
      
      public override Unit Invoke(int i, ModelCommonUtil.OPTBtnVM bVM)
      {
        bVM.Enable = i != 0;
        return null;
      }
    }
    
    /// <summary>
    /// Enables every button it is applied to, the same as EnableButtonHandler.
    /// </summary>
    [Serializable]
    internal sealed class EnableButtonAllHandler : FSharpFunc<ModelCommonUtil.OPTBtnVM, Unit>
    {
      [DebuggerNonUserCode]
      internal EnableButtonAllHandler()
      {
      }
      
      public override Unit Invoke(ModelCommonUtil.OPTBtnVM bVM)
      {
        bVM.Enable = true;
        return null;
      }
    }
    
    /// <summary>
    /// Responds to a (price type, order type) pair on a DerivTuujouVM. Only two order types are
    /// handled: Hike carried as Choice2Of2 and Zaraba carried as Choice1Of2. For each price type
    /// (Choice2Of3 Nari, Choice3Of3 Sairyo, otherwise Sasi) it adjusts the _pt2BVMs buttons,
    /// _pt2Sub or _ordTSub. Any other pair raises an exception. At the end it sets order-type
    /// button 1 and reloads _pt2Sub from _ptToPT2Map.
    /// </summary>
    [Serializable]
    internal sealed class DerivStateUpdateHandler : FSharpFunc<Tuple<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DerivTuujouVM @this;
      
      public override Unit Invoke(Tuple<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>> tupledArg)
      {
        FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo> pt = tupledArg.Item1;
        FSharpChoice<BaseDef.OrderType, BaseDef.OrderType> ordT = tupledArg.Item2;
        // Both choice cases carry an OrderType, so the case flag and the carried value are read
        // separately; both matter in the two tests below.
        bool isSecond = ordT.IsChoice2Of2;
        BaseDef.OrderType orderType = default(BaseDef.OrderType);
        if (ordT is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>.Choice2Of2 second)
        {
          orderType = second.Item;
        }
        else if (ordT is FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>.Choice1Of2 first)
        {
          orderType = first.Item;
        }
        // closingCase needs Choice2Of2 holding Hike and regularCase needs Choice1Of2 holding
        // Zaraba. So Choice1Of2 holding Hike matches neither and ends in the failure path.
        bool closingCase = isSecond && orderType == BaseDef.OrderType.Hike;
        bool regularCase = !isSecond && orderType == BaseDef.OrderType.Zaraba;
        bool handled = true;
        // Nari path. A closing order leaves only button 1 enabled and selects Fak. A regular order
        // disables button 0 and, if _pt2Sub holds Fas, moves it to Fak.
        if (pt.IsChoice2Of3)
        {
          if (closingCase)
          {
            ListModule.IterateIndexed<ModelCommonUtil.OPTBtnVM>(new OrderPanelHelper.EnableIfIndexOneAltHandler(), @this._pt2BVMs);
            @this._pt2Sub.Value = FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>.NewChoice2Of3(ModelCommonUtil.FakCase.Instance);
          }
          else if (regularCase)
          {
            ListModule.IterateIndexed<ModelCommonUtil.OPTBtnVM>(new OrderPanelHelper.EnableIfIndexNotZeroHandler(), @this._pt2BVMs);
            FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase> current = @this._pt2Sub.Value;
            FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase> fas = FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>.NewChoice1Of3(ModelCommonUtil.FasCase.Instance);
            if (current.Equals(fas, LanguagePrimitives.GenericEqualityComparer))
            {
              @this._pt2Sub.Value = FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>.NewChoice2Of3(ModelCommonUtil.FakCase.Instance);
            }
          }
          else
          {
            handled = false;
          }
        }
        else if (pt.IsChoice3Of3)
        {
          // Sairyo path. A closing order switches the order type itself to Zaraba (Choice1Of2). A
          // regular order enables all _pt2BVMs buttons.
          if (closingCase)
          {
            @this._ordTSub.Value = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of2(BaseDef.OrderType.Zaraba);
          }
          else if (regularCase)
          {
            ListModule.Iterate<ModelCommonUtil.OPTBtnVM>(new OrderPanelHelper.EnableButtonAllHandler(), @this._pt2BVMs);
          }
          else
          {
            handled = false;
          }
        }
        else
        {
          // Sasi path: same as the Nari path for a closing order. A regular order enables all
          // _pt2BVMs buttons without touching _pt2Sub.
          if (closingCase)
          {
            ListModule.IterateIndexed<ModelCommonUtil.OPTBtnVM>(new OrderPanelHelper.EnableIfIndexOneHandler(), @this._pt2BVMs);
            @this._pt2Sub.Value = FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>.NewChoice2Of3(ModelCommonUtil.FakCase.Instance);
          }
          else if (regularCase)
          {
            ListModule.Iterate<ModelCommonUtil.OPTBtnVM>(new OrderPanelHelper.EnableButtonHandler(), @this._pt2BVMs);
          }
          else
          {
            handled = false;
          }
        }
        // An unhandled pair is formatted into "DerivTuujouVM:unexpected case pt=%A ordT=%A", and
        // supplying both values through the composer raises an exception. So the button and
        // _pt2Sub updates below do not run for such a pair.
        if (!handled)
        {
          FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>> fail = PrintfModule.PrintFormatToStringThenFail<FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>>, Unit>(new PrintfFormat<FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpFunc<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>, Unit>>, Unit, string, Unit, Tuple<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>>>("DerivTuujouVM:unexpected case pt=%A ordT=%A"));
          FSharpFunc<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>, FSharpChoice<BaseDef.OrderType, BaseDef.OrderType>>.InvokeFast<Unit>(new OrderPanelHelper.ChoiceOrdTComposer(fail), pt, ordT);
        }
        // Order-type button 1 is disabled only while Sairyo is selected, and re-enabled for Sasi
        // or Nari.
        ModelCommonUtil.OPTBtnVM button = @this._ordTBVMs[1];
        FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo> sairyo = FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo>.NewChoice3Of3(ModelCommonUtil.Sairyo.Instance);
        button.Enable = !pt.Equals(sairyo, LanguagePrimitives.GenericEqualityComparer);
        // This last write replaces any _pt2Sub value set earlier in this call with the one
        // _ptToPT2Map holds for pt.
        @this._pt2Sub.Value = @this._ptToPT2Map[pt];
        return null;
      }
    }
    
    /// <summary>
    /// Records the new Fas/Fak/Fok value in _ptToPT2Map under the current _ptSub selection. The map
    /// returned by Add is stored back, so the map is handled as an immutable value.
    /// </summary>
    [Serializable]
    internal sealed class DerivPtToPt2MapUpdater : FSharpFunc<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DerivTuujouVM @this;
      
      public override Unit Invoke(FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase> v)
      {
        DerivTuujouVM derivTuujouVM = @this;
        FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari, ModelCommonUtil.Sairyo> value = @this._ptSub.Value;
        derivTuujouVM._ptToPT2Map = @this._ptToPT2Map.Add(value, v);
        return null;
      }
    }
    
    /// <summary>
    /// Subscribes a handler to Changed on the Fas/Fak/Fok subject; the same pattern as
    /// SubjectSubscriber for the second choice type.
    /// </summary>
    [Serializable]
    internal sealed class Pt2SubjectSubscriber : FSharpFunc<FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> eventTarget;
      
      [DebuggerNonUserCode]
      internal Pt2SubjectSubscriber(CommonUtil.Subject<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      
      public override Unit Invoke(FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> eventDelegate)
      {
        eventTarget.Changed += eventDelegate;
        return null;
      }
    }
    
    /// <summary>
    /// Detaches a handler from the Fas/Fak/Fok subject; only a delegate equal to an added one is
    /// removed.
    /// </summary>
    [Serializable]
    internal sealed class Pt2SubjectUnsubscriber : FSharpFunc<FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public CommonUtil.Subject<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> eventTarget;
      
      [DebuggerNonUserCode]
      internal Pt2SubjectUnsubscriber(CommonUtil.Subject<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> eventTarget)
      {
        this.eventTarget = eventTarget;
      }
      
      public override Unit Invoke(FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> eventDelegate)
      {
        eventTarget.Changed -= eventDelegate;
        return null;
      }
    }
    
    /// <summary>
    /// Holds a curried callback for Fas/Fak/Fok changes and exposes it as a two-argument method for
    /// an FSharpHandler delegate.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class Pt2CallbackWrapper
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>, Unit>> callback;
      
      public Pt2CallbackWrapper(FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>, Unit>> callback)
      {
        this.callback = callback;
      }
      
      internal void Invoke(object sender, FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase> args)
      {
        FSharpFunc<object, FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>>.InvokeFast<Unit>(callback, sender, args);
      }
    }
    
    /// <summary>
    /// Creates a new Pt2CallbackWrapper and delegate per call, so unsubscribing needs the delegate
    /// instance that was subscribed.
    /// </summary>
    [Serializable]
    internal sealed class Pt2HandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>, Unit>>, FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>>>
    {
      [DebuggerNonUserCode]
      internal Pt2HandlerFactory()
      {
      }
      
      public override FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>> Invoke(FSharpFunc<object, FSharpFunc<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>, Unit>> callback)
      {
        return new FSharpHandler<FSharpChoice<ModelCommonUtil.FasCase, ModelCommonUtil.FakCase, ModelCommonUtil.FokCase>>(new OrderPanelHelper.Pt2CallbackWrapper(callback).Invoke);
      }
    }
    
    /// <summary>
    /// Forwards each RowPrice to DerivTuujouVM.ApplyRowPrice and returns null.
    /// </summary>
    [Serializable]
    internal sealed class DerivRowPriceHandler : FSharpFunc<RowPrice, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public DerivTuujouVM @this;
      
      public override Unit Invoke(RowPrice rowPrice)
      {
        @this.ApplyRowPrice(rowPrice);
        return null;
      }
    }
    
    /// <summary>
    /// Forwards to DerivTuujouVM.setV with arguments in the order pt, pt2, numOpt, unlike
    /// GenTuujouSetValueHandler, which puts numOpt second.
    /// </summary>
    [Serializable]
    internal sealed class DerivSetValueHandler : OptimizedClosures.FSharpFunc<int, int, FSharpOption<decimal>, Unit>
    {
      public DerivTuujouVM @this;

      internal DerivSetValueHandler(DerivTuujouVM @this)
      {
          this.@this = @this;
      }
      
      public override Unit Invoke(int pt, int pt2, FSharpOption<decimal> numOpt)
      {
        @this.setV(pt, pt2, numOpt);
        return null;
      }
    }
    
    /// <summary>
    /// Sets Visible per button: every button after the first is shown, and the first is hidden
    /// exactly when asHidoosi is true. With asHidoosi true and three buttons the result is hidden,
    /// visible, visible.
    /// </summary>
    [Serializable]
    internal sealed class VisibleUnlessHidoosiHandler : OptimizedClosures.FSharpFunc<int, ModelCommonUtil.OPTBtnVM, Unit>
    {
      public bool asHidoosi;
      
      [DebuggerNonUserCode]
      internal VisibleUnlessHidoosiHandler(bool asHidoosi)
      {
        this.asHidoosi = asHidoosi;
      }
      
      public override Unit Invoke(int i, ModelCommonUtil.OPTBtnVM b)
      {
        ModelCommonUtil.OPTBtnVM oPTBtnVM = b;
        bool visible;
        if (i != 0)
        {
          visible = true;
        }
        else
        {
          visible = !asHidoosi;
        }
        oPTBtnVM.Visible = visible;
        return null;
      }
    }
    
    /// <summary>
    /// Forwards each RowPrice to FxRegularViewModel.ApplyRowPrice and returns null.
    /// </summary>
    [Serializable]
    internal sealed class FxRowPriceHandler : FSharpFunc<RowPrice, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FxRegularViewModel @this;
      
      public override Unit Invoke(RowPrice rowPrice)
      {
        @this.ApplyRowPrice(rowPrice);
        return null;
      }
    }
    
    /// <summary>
    /// True for EmptyMarker and Sonkiri and false only for BlankMarker (Choice3Of3).
    /// </summary>
    [Serializable]
    internal sealed class IsNotOcoPredicate : FSharpFunc<FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>, bool>
    {
      [DebuggerNonUserCode]
      internal IsNotOcoPredicate()
      {
      }
      
      public override bool Invoke(FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker> ut)
      {
        return !ut.IsChoice3Of3;
      }
    }
    
    /// <summary>
    /// Chooses the number box placeholder from the selected case: RikakuLimitText for EmptyMarker,
    /// SonkiriLimitText for Sonkiri, and an empty text for BlankMarker.
    /// </summary>
    [Serializable]
    internal sealed class UTurnPlaceholderUpdater : FSharpFunc<FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public UTurnVM @this;
      
      public override Unit Invoke(FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker> ut)
      {
        ModelCommonUtil.NumBoxVM numBoxVM = @this._nBox;
        string text;
        if (ut.IsChoice1Of3)
        {
          text = MELSALIN.Model.Environment.RikakuLimitText;
        }
        else if (ut.IsChoice2Of3)
        {
          text = MELSALIN.Model.Environment.SonkiriLimitText;
        }
        else
        {
          text = "";
        }
        numBoxVM.SetNormalPlaceHolder(text);
        return null;
      }
    }
    
    /// <summary>
    /// True only for Sonkiri (Choice2Of3).
    /// </summary>
    [Serializable]
    internal sealed class IsSonkiriPredicate : FSharpFunc<FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>, bool>
    {
      [DebuggerNonUserCode]
      internal IsSonkiriPredicate()
      {
      }
      
      public override bool Invoke(FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker> ut)
      {
        return ut.IsChoice2Of3;
      }
    }
    
    /// <summary>
    /// Passes a true input through only when the view model's Commodity is neither Sakimono nor
    /// Option. For example, true with Sakimono gives false, and a false input always gives false
    /// without reading Commodity.
    /// </summary>
    [Serializable]
    internal sealed class UTurnConditionCheck : FSharpFunc<bool, bool>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public UTurnVM @this;
      
      public override bool Invoke(bool b)
      {
        if (b)
        {
          BaseDef.Commodity commodity = @this.Commodity;
          return commodity != BaseDef.Commodity.Sakimono && commodity != BaseDef.Commodity.Option;
        }
        return false;
      }
    }
    
    /// <summary>
    /// Calls setCondS on every change; the selected case itself is not read.
    /// </summary>
    [Serializable]
    internal sealed class UTurnConditionRefresher : FSharpFunc<FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public UTurnVM @this;
      
      public override Unit Invoke(FSharpChoice<ModelCommonUtil.EmptyMarker, ModelCommonUtil.Sonkiri, ModelCommonUtil.BlankMarker> ut)
      {
        @this.setCondS();
        return null;
      }
    }
    
    /// <summary>
    /// Passes the string to Next and returns its result unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringComposeInner : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Next;
      
      [DebuggerNonUserCode]
      internal StringComposeInner(FSharpFunc<string, string> next)
      {
        this.Next = next;
      }
      
      public override string Invoke(string value)
      {
        return Next.Invoke(value);
      }
    }
    
    /// <summary>
    /// Applies Source to the first string and wraps the returned function in a StringComposeInner,
    /// giving a two-step curried string function.
    /// </summary>
    [Serializable]
    internal sealed class StringComposeOuter : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Source;
      
      [DebuggerNonUserCode]
      internal StringComposeOuter(FSharpFunc<string, FSharpFunc<string, string>> source)
      {
        this.Source = source;
      }
      
      public override FSharpFunc<string, string> Invoke(string value)
      {
        FSharpFunc<string, string> next = Source.Invoke(value);
        return new OrderPanelHelper.StringComposeInner(next);
      }
    }
    
    /// <summary>
    /// Same forwarding as StringComposeInner: the string goes to Next and its result comes back
    /// unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringComposeInnerAlt : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Next;
      
      [DebuggerNonUserCode]
      internal StringComposeInnerAlt(FSharpFunc<string, string> next)
      {
        this.Next = next;
      }
      
      public override string Invoke(string value)
      {
        return Next.Invoke(value);
      }
    }
    
    /// <summary>
    /// Same as StringComposeOuter, but the second step is wrapped in StringComposeInnerAlt.
    /// </summary>
    [Serializable]
    internal sealed class StringComposeOuterAlt : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Source;
      
      [DebuggerNonUserCode]
      internal StringComposeOuterAlt(FSharpFunc<string, FSharpFunc<string, string>> source)
      {
        this.Source = source;
      }
      
      public override FSharpFunc<string, string> Invoke(string value)
      {
        FSharpFunc<string, string> next = Source.Invoke(value);
        return new OrderPanelHelper.StringComposeInnerAlt(next);
      }
    }
  }
}
