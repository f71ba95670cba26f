/*
 * Defines the order data used by OrderUtil. UTurn is a union of four cases, each a nested subclass
 * that carries decimal prices and passes a fixed case number to its base. UTurn's equality methods
 * switch on Tag, cast both sides to the matching case and compare prices. Order is a record of 22
 * fields exposed through read-only properties, one of which can hold a UTurn. Its ordering,
 * hashing and comparer-based equality check a few leading fields inline and pass the rest to
 * OrderUtil helpers. Order.Empty builds a default instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model {
  public static partial class OrderUtil {
    public abstract partial class UTurn : IEquatable<UTurn>, IStructuralEquatable, IComparable<UTurn>, IComparable, IStructuralComparable {
      /// <summary>
      /// Case 0 of UTurn, holding one price. In the debugger it is shown through UTProfitDebugView
      /// instead of its raw fields.
      /// </summary>
      [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(UTProfitDebugView)), CompilationMapping(SourceConstructFlags.UnionCase, 0), CompilerGenerated]
      public class UTProfit : UTurn {
        /// <summary>
        /// Hidden from the raw debugger view so the value appears only once, through the price
        /// property or the debug view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        /// <summary>
        /// Passes case number 0 to the base. Case 0 of the Equals switches below casts to UTProfit,
        /// so the two numbers must stay in step. The constructor is internal, so code outside the
        /// assembly cannot create this case directly.
        /// </summary>
        [DebuggerNonUserCode]
        internal UTProfit(decimal _price) : base(0) => this._price = _price;

        /// <summary>
        /// Field mapping (3, 0) would read as case 3, field 0, but this property sits in UTProfit,
        /// which passes 0 to its base, so the pair is kept exactly as written.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
        public decimal price => _price;
      }

      /// <summary>
      /// Case 1 of UTurn, holding one price and shown through UTLosscutLimitDebugView.
      /// </summary>
      [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(UTLosscutLimitDebugView)), CompilationMapping(SourceConstructFlags.UnionCase, 1), CompilerGenerated]
      public class UTLosscutLimit : UTurn {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        /// <summary>
        /// Passes case number 1, which matches the case 1 branch that casts to UTLosscutLimit in
        /// Equals.
        /// </summary>
        [DebuggerNonUserCode]
        internal UTLosscutLimit(decimal _price) : base(1) => this._price = _price;

        [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
        public decimal price => _price;
      }

      /// <summary>
      /// Case 2 of UTurn, holding one price and shown through UTLosscutMarketDebugView.
      /// </summary>
      [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(UTLosscutMarketDebugView)), CompilationMapping(SourceConstructFlags.UnionCase, 2), CompilerGenerated]
      public class UTLosscutMarket : UTurn {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        /// <summary>
        /// Passes case number 2, which matches the case 2 branch that casts to UTLosscutMarket in
        /// Equals.
        /// </summary>
        [DebuggerNonUserCode]
        internal UTLosscutMarket(decimal _price) : base(2) => this._price = _price;

        [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
        public decimal price => _price;
      }

      /// <summary>
      /// Case 3 of UTurn, the only case with two prices. Equals treats two UTOCO values as equal
      /// only when both price and trgPrice match.
      /// </summary>
      [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(UTOCODebugView)), CompilationMapping(SourceConstructFlags.UnionCase, 3), CompilerGenerated]
      public class UTOCO : UTurn {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal readonly decimal _trgPrice;

        /// <summary>
        /// The parameter order (price, then trgPrice) matches the field indices 0 and 1 on the
        /// properties below.
        /// </summary>
        [DebuggerNonUserCode]
        internal UTOCO(decimal _price, decimal _trgPrice) : base(3) {
          this._price = _price;
          this._trgPrice = _trgPrice;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
        public decimal price => _price;

        [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
        public decimal trgPrice => _trgPrice;
      }

      /// <summary>
      /// Shown by the debugger in place of a UTProfit. It keeps a reference to the object and reads
      /// the price each time the property is evaluated.
      /// </summary>
      [CompilerGenerated]
      internal class UTProfitDebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal UTProfit _obj;

        [DebuggerNonUserCode]
        public UTProfitDebugView(UTProfit obj) => _obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
        public decimal price => _obj._price;
      }

      [CompilerGenerated]
      internal class UTLosscutLimitDebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal UTLosscutLimit _obj;

        [DebuggerNonUserCode]
        public UTLosscutLimitDebugView(UTLosscutLimit obj) => _obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
        public decimal price => _obj._price;
      }

      [CompilerGenerated]
      internal class UTLosscutMarketDebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal UTLosscutMarket _obj;

        [DebuggerNonUserCode]
        public UTLosscutMarketDebugView(UTLosscutMarket obj) => _obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
        public decimal price => _obj._price;
      }

      [CompilerGenerated]
      internal class UTOCODebugView {
        [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
        internal UTOCO _obj;

        [DebuggerNonUserCode]
        public UTOCODebugView(UTOCO obj) => _obj = obj;

        [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
        public decimal price => _obj._price;

        [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
        public decimal trgPrice => _obj._trgPrice;
      }

      /// <summary>
      /// Structural equality for comparer-based callers. Each case compares its decimals with ==,
      /// so the comp argument does not affect the result. Values of different cases are never
      /// equal: UTProfit(100) against UTLosscutLimit(100) returns false even though the prices
      /// match.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          // An argument that is null or not a UTurn gives null here and leads to false.
          UTurn uTurn = obj as UTurn;
          if (uTurn != null) {
            int tag = this.Tag;
            int tag2 = uTurn.Tag;
            // The tags are checked before any cast, so the casts inside the switch cannot meet a
            // mismatched case.
            if (tag == tag2) {
              switch (tag) {
                case 0: {
                    UTProfit uTProfit = (UTProfit)this;
                    UTProfit uTProfit2 = (UTProfit)uTurn;
                    // Decimal == compares numeric value and ignores scale, so prices of 100.0m and
                    // 100m count as equal.
                    return uTProfit._price == uTProfit2._price;
                  }
                case 1: {
                    UTLosscutLimit uTLosscutLimit = (UTLosscutLimit)this;
                    UTLosscutLimit uTLosscutLimit2 = (UTLosscutLimit)uTurn;
                    return uTLosscutLimit._price == uTLosscutLimit2._price;
                  }
                case 2: {
                    UTLosscutMarket uTLosscutMarket = (UTLosscutMarket)this;
                    UTLosscutMarket uTLosscutMarket2 = (UTLosscutMarket)uTurn;
                    return uTLosscutMarket._price == uTLosscutMarket2._price;
                  }
                case 3: {
                    UTOCO uTOCO = (UTOCO)this;
                    UTOCO uTOCO2 = (UTOCO)uTurn;
                    // Both prices must match. For example, (100, 95) against (100, 96) passes the
                    // first test and then fails on trgPrice.
                    if (uTOCO._price == uTOCO2._price) {
                      return uTOCO._trgPrice == uTOCO2._trgPrice;
                    } else {
                      return false;
                    }
                  }
              }
              // Reached only by a tag outside 0 to 3; such a value is treated as unequal.
              return false;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      /// <summary>
      /// Typed equality with the same per-case rules as the comparer overload. A null argument
      /// returns false.
      /// </summary>
      public bool Equals(UTurn obj) {
        if (this != null) {
          if (obj != null) {
            int tag = this.Tag;
            int tag2 = obj.Tag;
            if (tag == tag2) {
              switch (tag) {
                case 0: {
                    UTProfit uTProfit = (UTProfit)this;
                    UTProfit uTProfit2 = (UTProfit)obj;
                    return uTProfit._price == uTProfit2._price;
                  }
                case 1: {
                    UTLosscutLimit uTLosscutLimit = (UTLosscutLimit)this;
                    UTLosscutLimit uTLosscutLimit2 = (UTLosscutLimit)obj;
                    return uTLosscutLimit._price == uTLosscutLimit2._price;
                  }
                case 2: {
                    UTLosscutMarket uTLosscutMarket = (UTLosscutMarket)this;
                    UTLosscutMarket uTLosscutMarket2 = (UTLosscutMarket)obj;
                    return uTLosscutMarket._price == uTLosscutMarket2._price;
                  }
                case 3: {
                    UTOCO uTOCO = (UTOCO)this;
                    UTOCO uTOCO2 = (UTOCO)obj;
                    if (uTOCO._price == uTOCO2._price) {
                      return uTOCO._trgPrice == uTOCO2._trgPrice;
                    } else {
                      return false;
                    }
                  }
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }

      /// <summary>
      /// Only another UTurn can be equal. Null or any other type returns false; otherwise the typed
      /// Equals decides. Sealing the method keeps one definition for every case.
      /// </summary>
      public sealed override bool Equals(object obj) {
        UTurn uTurn = obj as UTurn;
        if (uTurn != null) {
          return Equals(uTurn);
        }
        return false;
      }
    }

    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed partial class Order : IEquatable<Order>, IStructuralEquatable, IComparable<Order>, IComparable, IStructuralComparable {
      /// <summary>
      /// First key in both CompareTo(object, IComparer) and Equals(object, IEqualityComparer).
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.ExecM execM;

      /// <summary>
      /// Exposed as Pass. It is compared ordinally in CompareTo and with static string.Equals in
      /// Equals.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal string ordId4;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal bool chkInsider;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal string symbol2;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.ExchangeCode exchange;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.SecT securityType;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.Side side2;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.CashMrgn cashMargin;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.MarginTerm marginTradeType;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.OrderType orderType;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.PriceT priceType;

      /// <summary>
      /// Exposed as Price. Order.Empty sets it to 0.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal decimal price2;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal decimal quantity;

      /// <summary>
      /// The FSharpOption fields use null for None, as Order.Empty shows by passing null for each
      /// of them.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal FSharpOption<BaseDef.ClosePosT> closePositionOpt;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal FSharpOption<Trigger> triggerOpt;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal FSharpOption<int> timeTriggerOpt;

      /// <summary>
      /// Holds at most one UTurn case; its equality follows UTurn's per-case rules.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal FSharpOption<UTurn> uTurnOpt;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.TIForce timeInForce;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal int expireDay;

      /// <summary>
      /// An optional array of (string, int) pairs, exposed as ClosePosIdsOpt.
      /// </summary>
      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal FSharpOption<Tuple<string, int>[]> closePositionIdsOpt;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.AccountType accountType;

      [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
      internal BaseDef.OrdRoute orderRoute;

      /// <summary>
      /// Property indices 0 to 21 follow the constructor's parameter order. They are also the field
      /// order that the inline comparisons below begin with.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public BaseDef.ExecM ExecM => execM;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string Pass => ordId4;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public bool ChkInsider => chkInsider;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public string Symbol => symbol2;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public BaseDef.ExchangeCode Exchange => exchange;

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public BaseDef.SecT SecT => securityType;

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public BaseDef.Side Side => side2;

      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public BaseDef.CashMrgn CashMrgn => cashMargin;

      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public BaseDef.MarginTerm MarginTradeType => marginTradeType;

      [CompilationMapping(SourceConstructFlags.Field, 9)]
      public BaseDef.OrderType OrderType => orderType;

      [CompilationMapping(SourceConstructFlags.Field, 10)]
      public BaseDef.PriceT PriceT => priceType;

      [CompilationMapping(SourceConstructFlags.Field, 11)]
      public decimal Price => price2;

      [CompilationMapping(SourceConstructFlags.Field, 12)]
      public decimal Qty => quantity;

      [CompilationMapping(SourceConstructFlags.Field, 13)]
      public FSharpOption<BaseDef.ClosePosT> ClosePosTOpt => closePositionOpt;

      [CompilationMapping(SourceConstructFlags.Field, 14)]
      public FSharpOption<Trigger> TriggerOpt => triggerOpt;

      [CompilationMapping(SourceConstructFlags.Field, 15)]
      public FSharpOption<int> TimeTriggerOpt => timeTriggerOpt;

      [CompilationMapping(SourceConstructFlags.Field, 16)]
      public FSharpOption<UTurn> UTurnOpt => uTurnOpt;

      [CompilationMapping(SourceConstructFlags.Field, 17)]
      public BaseDef.TIForce TIForce => timeInForce;

      [CompilationMapping(SourceConstructFlags.Field, 18)]
      public int ExpireDay => expireDay;

      [CompilationMapping(SourceConstructFlags.Field, 19)]
      public FSharpOption<Tuple<string, int>[]> ClosePosIdsOpt => closePositionIdsOpt;

      [CompilationMapping(SourceConstructFlags.Field, 20)]
      public BaseDef.AccountType AccountType => accountType;

      [CompilationMapping(SourceConstructFlags.Field, 21)]
      public BaseDef.OrdRoute OrdRoute => orderRoute;

      /// <summary>
      /// Stores every argument exactly as given, with no validation. Null strings, null (None)
      /// options and zero price or quantity are all kept.
      /// </summary>
      public Order(BaseDef.ExecM execM, string pass, bool chkInsider, string symbol, BaseDef.ExchangeCode exchange, BaseDef.SecT secT, BaseDef.Side side, BaseDef.CashMrgn cashMrgn, BaseDef.MarginTerm mrgnTT, BaseDef.OrderType ordT, BaseDef.PriceT priceT, decimal price, decimal qty, FSharpOption<BaseDef.ClosePosT> closePosTOpt, FSharpOption<Trigger> triggerOpt, FSharpOption<int> timeTriggerOpt, FSharpOption<UTurn> uTurnOpt, BaseDef.TIForce tIForce, int expireDay, FSharpOption<Tuple<string, int>[]> closePosIdsOpt, BaseDef.AccountType accT, BaseDef.OrdRoute ordRoute) {
        this.execM = execM;
        this.ordId4 = pass;
        this.chkInsider = chkInsider;
        this.symbol2 = symbol;
        this.exchange = exchange;
        this.securityType = secT;
        this.side2 = side;
        this.cashMargin = cashMrgn;
        this.marginTradeType = mrgnTT;
        this.orderType = ordT;
        this.priceType = priceT;
        this.price2 = price;
        this.quantity = qty;
        this.closePositionOpt = closePosTOpt;
        this.triggerOpt = triggerOpt;
        this.timeTriggerOpt = timeTriggerOpt;
        this.uTurnOpt = uTurnOpt;
        this.timeInForce = tIForce;
        this.expireDay = expireDay;
        this.closePositionIdsOpt = closePosIdsOpt;
        this.accountType = accT;
        this.orderRoute = ordRoute;
      }

      /// <summary>
      /// Renders the whole record through F# structured printf formatting with the %+A specifier.
      /// </summary>
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Order, string>, Unit, string, string, Order>("%+A")).Invoke(this);

      /// <summary>
      /// Nulls sort first: a non-null order is greater than null, and two nulls compare as 0.
      /// </summary>
      public int CompareTo(Order obj) {
        if (this != null) {
          if (obj != null) {
            // The full field-by-field ordering is done by OrderUtil.CompareOrder.
            return OrderUtil.CompareOrder(this, obj, null);
          }
          return 1;
        }
        if (obj != null) {
          return -1;
        }
        return 0;
      }

      /// <summary>
      /// Orders records by ExecM, then Pass, then ChkInsider, and hands the remaining fields to
      /// OrderUtil.CompareOrderWithComparer with the supplied comparer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        // A direct cast, so an argument that is not an Order throws InvalidCastException, while
        // null gives null.
        Order order = (Order)obj;
        Order order2 = this;
        if (order2 != null) {
          if (order != null) {
            int num = order2.execM.CompareTo(order.execM);
            if (num != 0) {
              return num;
            }
            // Ordinal comparison uses character codes regardless of culture, so "A" (65) sorts
            // before "a" (97).
            int num2 = string.CompareOrdinal(order2.ordId4, order.ordId4);
            if (num2 != 0) {
              return num2;
            }
            // Bool ordering puts false before true.
            int num3 = order2.chkInsider.CompareTo(order.chkInsider);
            if (num3 != 0) {
              return num3;
            }
            return OrderUtil.CompareOrderWithComparer(comp, order2, order, null);
          }

          return 1;
        }

        if (order != null) {
          return -1;
        }

        return 0;
      }

      /// <summary>
      /// Casts and reuses the typed overload. A null argument therefore returns 1, and a non-Order
      /// argument throws.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((Order)obj);

      /// <summary>
      /// Hash used by comparer-based collections. The computation itself is done by
      /// OrderUtil.HashOrder with the given comparer.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        if (this != null) {
          return OrderUtil.HashOrder(comp, this, null);
        }
        return 0;
      }

      /// <summary>
      /// Uses F#'s GenericEqualityComparer, so plain hashing goes through the same path as
      /// comparer-based hashing.
      /// </summary>
      public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// The cheap fields are tested inline before the full comparison. Any mismatch in ExecM,
      /// Pass, ChkInsider or Symbol returns false without calling the helper.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        if (this != null) {
          Order order = obj as Order;
          // Static string.Equals is ordinal and accepts nulls, so two null Pass or Symbol values
          // count as equal.
          if (order != null && execM == order.execM && string.Equals(ordId4, order.ordId4) && chkInsider == order.chkInsider && string.Equals(symbol2, order.symbol2)) {
            return OrderUtil.EqualsOrderWithComparer(this, order, comp, null);
          }
          return false;
        } else
          return obj == null;
      }

      /// <summary>
      /// Each read builds a new Order with zero price and quantity, empty strings and no options,
      /// so two reads never return the same reference.
      /// </summary>
      public static Order Empty => new Order(BaseDef.ExecM.Check, "", false, "", BaseDef.ExchangeCode.None, BaseDef.SecT.Kabushiki, BaseDef.Side.Buy, BaseDef.CashMrgn.Genbutsu, BaseDef.MarginTerm.None, BaseDef.OrderType.Zaraba, BaseDef.PriceT.Sasine, 0, 0, null, null, null, null, BaseDef.TIForce.Tuujou, 0, null, BaseDef.AccountType.Ippan, BaseDef.OrdRoute.General);
    }
  }
}
