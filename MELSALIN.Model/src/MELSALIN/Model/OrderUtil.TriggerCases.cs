/*
 * Defines the four cases of the Trigger union nested in OrderUtil (stop price, stop-loss limit,
 * stop-loss market and trail amount, each holding one decimal), their debugger views, and
 * Trigger's ordering, equality and hashing. Each case passes its case number 0 to 3 to the base
 * constructor. Every comparison first compares those numbers and looks at the decimal only when
 * both sides are the same case. UTurn, a second four-case union, is given its constructors, case
 * tests, text formatting and hashing here, while its ordering is passed to the
 * OrderUtil.CompareUTurn helpers.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace MELSALIN.Model
{
  /// <summary>Order support utilities.</summary>
  public static partial class OrderUtil
  {
    /// <summary>Trigger for Trailing Stop.</summary>
    public abstract partial class Trigger : IEquatable<Trigger>, IStructuralEquatable, IComparable<Trigger>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case 0 of Trigger: a stop price. It is the case the default branch of every switch below
      /// casts to.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(TrgStopPxDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TrgStopPx : Trigger
      {
        /// <summary>
        /// Read directly by CompareTo, Equals, GetHashCode and the debug view rather than through
        /// the price property, and hidden so the debugger shows only price.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        /// <summary>
        /// Passing 0 is what routes this case to the default switch branches; changing it without
        /// changing those casts would make them throw InvalidCastException.
        /// </summary>
        [DebuggerNonUserCode]
        internal TrgStopPx(decimal _price) : base(0)
        {
          this._price = _price;
        }

        /// <summary>
        /// Marks price as field 0 of union case 0 for FSharp.Core reflection; the second number
        /// must match the case number passed to the base constructor.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public decimal price
        {
          [DebuggerNonUserCode]
          get => this._price;
        }
      }

      /// <summary>
      /// Case 1 of Trigger: a stop-loss limit price, matched by case 1 in each switch below.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(TrgStopLossLimitDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TrgStopLossLimit : Trigger
      {
        /// <summary>
        /// Readonly after construction, so hashes computed from it stay stable while the value sits
        /// in a set or dictionary.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        /// <summary>
        /// The number 1 must stay in step with case 1 of CompareTo, Equals and GetHashCode.
        /// </summary>
        [DebuggerNonUserCode]
        internal TrgStopLossLimit(decimal _price) : base(1)
        {
          this._price = _price;
        }

        /// <summary>
        /// Field 0 of union case 1 for FSharp.Core reflection.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public decimal price
        {
          [DebuggerNonUserCode]
          get => this._price;
        }
      }

      /// <summary>
      /// Case 2 of Trigger: a stop-loss market price, matched by case 2 in each switch below.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(TrgStopLossMarketDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TrgStopLossMarket : Trigger
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly decimal _price;

        /// <summary>
        /// The number 2 must stay in step with case 2 of CompareTo, Equals and GetHashCode.
        /// </summary>
        [DebuggerNonUserCode]
        internal TrgStopLossMarket(decimal _price) : base(2)
        {
          this._price = _price;
        }

        /// <summary>
        /// Field 0 of union case 2 for FSharp.Core reflection.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public decimal price
        {
          [DebuggerNonUserCode]
          get => this._price;
        }
      }

      /// <summary>
      /// Case 3 of Trigger: holds a trail amount rather than a price, compared and hashed through
      /// _trail.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(TrgTrailDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TrgTrail : Trigger
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly decimal _trail;

        /// <summary>
        /// The number 3 must stay in step with case 3 of CompareTo, Equals and GetHashCode.
        /// </summary>
        [DebuggerNonUserCode]
        internal TrgTrail(decimal _trail) : base(3)
        {
          this._trail = _trail;
        }

        /// <summary>
        /// Field 0 of union case 3 for FSharp.Core reflection.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public decimal trail
        {
          [DebuggerNonUserCode]
          get => this._trail;
        }
      }

      /// <summary>
      /// Shown by the debugger in place of a TrgStopPx, so the inspected object lists one price
      /// entry and not the internal field.
      /// </summary>
      internal class TrgStopPxDebugView
      {
        /// <summary>
        /// Hidden so the wrapped object does not appear beside price in the debugger.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TrgStopPx _obj;

        [DebuggerNonUserCode]
        public TrgStopPxDebugView(TrgStopPx obj)
        {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public decimal price
        {
          [DebuggerNonUserCode]
          get => _obj._price;
        }
      }

      /// <summary>
      /// Debugger view for TrgStopLossLimit, showing only its price.
      /// </summary>
      internal class TrgStopLossLimitDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TrgStopLossLimit _obj;

        [DebuggerNonUserCode]
        public TrgStopLossLimitDebugView(TrgStopLossLimit obj)
        {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public decimal price
        {
          [DebuggerNonUserCode]
          get => _obj._price;
        }
      }

      /// <summary>
      /// Debugger view for TrgStopLossMarket, showing only its price.
      /// </summary>
      internal class TrgStopLossMarketDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TrgStopLossMarket _obj;

        [DebuggerNonUserCode]
        public TrgStopLossMarketDebugView(TrgStopLossMarket obj)
        {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
        [DebuggerNonUserCode]
        public decimal price
        {
          [DebuggerNonUserCode]
          get => _obj._price;
        }
      }

      /// <summary>
      /// Debugger view for TrgTrail, showing only its trail amount.
      /// </summary>
      internal class TrgTrailDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal TrgTrail _obj;

        [DebuggerNonUserCode]
        public TrgTrailDebugView(TrgTrail obj)
        {
          _obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
        [DebuggerNonUserCode]
        public decimal trail
        {
          [DebuggerNonUserCode]
          get => _obj._trail;
        }
      }

      /// <summary>
      /// Orders first by case number and then by the case's decimal. For example,
      /// TrgStopLossLimit(500) against TrgTrail(1) returns 1 - 3 = -2, so every limit sorts before
      /// every trail whatever its value. TrgStopPx(10.5) against TrgStopPx(10.50) returns 0.
      /// </summary>
      public int CompareTo(Trigger obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            var num1 = _tag;
            var num2 = obj._tag;
            // The casts in the switch rely on both sides having the same case number, which is
            // checked here first.
            if (num1 == num2)
            {
              switch (Tag)
              {
                case 1:
                  var trgStopLossLimit1 = (TrgStopLossLimit) this;
                  var trgStopLossLimit2 = (TrgStopLossLimit) obj;
                  return Decimal.Compare(trgStopLossLimit1._price, trgStopLossLimit2._price);
                case 2:
                  var trgStopLossMarket1 = (TrgStopLossMarket) this;
                  var trgStopLossMarket2 = (TrgStopLossMarket) obj;
                  return Decimal.Compare(trgStopLossMarket1._price, trgStopLossMarket2._price);
                case 3:
                  var trgTrail1 = (TrgTrail) this;
                  var trgTrail2 = (TrgTrail) obj;
                  return Decimal.Compare(trgTrail1._trail, trgTrail2._trail);
                default:
                  var trgStopPx1 = (TrgStopPx) this;
                  var trgStopPx2 = (TrgStopPx) obj;
                  return Decimal.Compare(trgStopPx1._price, trgStopPx2._price);
              }
            }

            // Case numbers run 0 to 3, so the difference lies between -3 and 3. Callers should
            // test its sign, not compare it with 1 or -1.
            return num1 - num2;
          }

          // A non-null value sorts after null, so nulls come first in ascending order.
          return 1;
        }

        return obj != null ? -1 : 0;
      }
      /// <summary>
      /// A non-Trigger argument throws InvalidCastException from the cast, and a null argument
      /// returns 1.
      /// </summary>
      public int CompareTo(object obj) => this.CompareTo((Trigger) obj);
      /// <summary>
      /// Follows the same order as CompareTo(Trigger): null first, then by case number, then by
      /// decimal through Decimal.Compare.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        var other = (Trigger) obj;
        if (this == null)
          return (Trigger) obj != null ? -1 : 0;
        if ((Trigger) obj != null)
        {
          var num1 = _tag;
          var num2 = other._tag;
          if (num1 == num2)
          {
            switch (Tag)
            {
              case 1:
                var trgStopLossLimit1 = (TrgStopLossLimit) this;
                var trgStopLossLimit2 = (TrgStopLossLimit) other;
                return Decimal.Compare(trgStopLossLimit1._price, trgStopLossLimit2._price);
              case 2:
                var trgStopLossMarket1 = (TrgStopLossMarket) this;
                var trgStopLossMarket2 = (TrgStopLossMarket) other;
                return Decimal.Compare(trgStopLossMarket1._price, trgStopLossMarket2._price);
              case 3:
                var trgTrail1 = (TrgTrail) this;
                var trgTrail2 = (TrgTrail) other;
                return Decimal.Compare(trgTrail1._trail, trgTrail2._trail);
              default:
                var trgStopPx1 = (TrgStopPx) this;
                var trgStopPx2 = (TrgStopPx) other;
                return Decimal.Compare(trgStopPx1._price, trgStopPx2._price);
            }
          }

          return num1 - num2;
        }

        return 1;
      }
      /// <summary>
      /// Mixes the case number into the hash of the case's decimal as constant + (hash(value) +
      /// ((num &lt;&lt; 6) + (num &gt;&gt; 2))). The number term is 0, 64, 128 and 192 for cases 0
      /// to 3, so equal decimals in different cases usually hash apart.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        var num = 0;
        switch (Tag)
        {
          case 1:
            var trgStopLossLimit = (TrgStopLossLimit) this;
            num = 1;
            // With num = 1 the added term is (1 << 6) + (1 >> 2) = 64 + 0 = 64.
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, trgStopLossLimit._price) + ((num << 6) + (num >> 2)));
          case 2:
            var trgStopLossMarket = (TrgStopLossMarket) this;
            num = 2;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, trgStopLossMarket._price) + ((num << 6) + (num >> 2)));
          case 3:
            var trgTrail = (TrgTrail) this;
            num = 3;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, trgTrail._trail) + ((num << 6) + (num >> 2)));
          default:
            var trgStopPx = (TrgStopPx) this;
            num = 0;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, trgStopPx._price) + ((num << 6) + (num >> 2)));
        }
      }
      /// <summary>
      /// Sealed so no case can override it, which keeps hashing consistent with the sealed
      /// Equals(object) override for every case.
      /// </summary>
      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      /// <summary>
      /// Values of different cases are never equal, even with the same decimal. Decimal == ignores
      /// scale, so 1.0 and 1.00 in the same case are equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this == null)
          return obj == null;
        if (obj is Trigger trigger)
        {
          var num1 = _tag;
          var num2 = trigger._tag;
          if (num1 == num2)
          {
            switch (Tag)
            {
              case 1:
                var trgStopLossLimit1 = (TrgStopLossLimit) this;
                var trgStopLossLimit2 = (TrgStopLossLimit) trigger;
                return trgStopLossLimit1._price == trgStopLossLimit2._price;
              case 2:
                var trgStopLossMarket1 = (TrgStopLossMarket) this;
                var trgStopLossMarket2 = (TrgStopLossMarket) trigger;
                return trgStopLossMarket1._price == trgStopLossMarket2._price;
              case 3:
                var trgTrail1 = (TrgTrail) this;
                var trgTrail2 = (TrgTrail) trigger;
                return trgTrail1._trail == trgTrail2._trail;
              default:
                var trgStopPx1 = (TrgStopPx) this;
                var trgStopPx2 = (TrgStopPx) trigger;
                return trgStopPx1._price == trgStopPx2._price;
            }
          }

          return false;
        }

        return false;
      }
      /// <summary>
      /// Typed equality with the same rules as Equals(object, IEqualityComparer): a null argument
      /// returns false, and a matching case compares the decimals.
      /// </summary>
      public bool Equals(Trigger obj)
      {
        if (this == null)
          return obj == null;
        if (obj != null)
        {
          var num1 = _tag;
          var num2 = obj._tag;
          if (num1 == num2)
          {
            switch (Tag)
            {
              case 1:
                var trgStopLossLimit1 = (TrgStopLossLimit) this;
                var trgStopLossLimit2 = (TrgStopLossLimit) obj;
                return trgStopLossLimit1._price == trgStopLossLimit2._price;
              case 2:
                var trgStopLossMarket1 = (TrgStopLossMarket) this;
                var trgStopLossMarket2 = (TrgStopLossMarket) obj;
                return trgStopLossMarket1._price == trgStopLossMarket2._price;
              case 3:
                var trgTrail1 = (TrgTrail) this;
                var trgTrail2 = (TrgTrail) obj;
                return trgTrail1._trail == trgTrail2._trail;
              default:
                var trgStopPx1 = (TrgStopPx) this;
                var trgStopPx2 = (TrgStopPx) obj;
                return trgStopPx1._price == trgStopPx2._price;
            }
          }

          return false;
        }

        return false;
      }
      /// <summary>
      /// Any argument that is not a Trigger, including null, gives false. All other checks go
      /// through Equals(Trigger).
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        if (obj is Trigger trigger)
          return this.Equals(trigger);
        return false;
      }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class UTurn : IEquatable<UTurn>, IStructuralEquatable, IComparable<UTurn>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case number 0 to 3, stored once by the constructor and read through Tag for the case
      /// tests, hashing and comparisons.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Set only by the case types, so the case number is fixed for the value's lifetime.
      /// </summary>
      [DebuggerNonUserCode]
      internal UTurn(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Case 0: builds a UTProfit, the case the default branch of GetHashCode below casts to.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static UTurn NewUTProfit(decimal _price) => new UTProfit(_price);

      /// <summary>
      /// Case tests compare Tag with the numbers 0 to 3 that the hashing switch also uses.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsUTProfit => Tag == 0;
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static UTurn NewUTLosscutLimit(decimal _price) => new UTLosscutLimit(_price);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsUTLosscutLimit => Tag == 1;
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static UTurn NewUTLosscutMarket(decimal _price) => new UTLosscutMarket(_price);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsUTLosscutMarket => Tag == 2;
      /// <summary>
      /// Case 3, the only UTurn case with two decimals. Both feed the hash.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
      public static UTurn NewUTOCO(decimal _price, decimal _trgPrice) => new UTOCO(_price, _trgPrice);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsUTOCO => Tag == 3;

      /// <summary>
      /// Exposes the case number for callers that switch on it directly.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag => _tag;

      /// <summary>
      /// Formats the value with the FSharp.Core printf pattern "%+0.8A" for the DebuggerDisplay
      /// attribute on the class.
      /// </summary>
      [DebuggerNonUserCode]
      internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UTurn, string>>(new PrintfFormat<FSharpFunc<UTurn, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

      /// <summary>
      /// Uses the "%+A" structured format, so the text shows the case name and its fields.
      /// </summary>
      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<UTurn, string>>(new PrintfFormat<FSharpFunc<UTurn, string>, Unit, string, string, UTurn>("%+A")).Invoke(this);

      /// <summary>
      /// A non-null value sorts after null. Two non-null values are ordered by
      /// OrderUtil.CompareUTurn.
      /// </summary>
      public int CompareTo(UTurn obj)
      {
        if (this != null)
          return obj != null ? OrderUtil.CompareUTurn(this, obj, null) : 1;
        return obj != null ? -1 : 0;
      }

      /// <summary>
      /// A non-UTurn argument throws InvalidCastException from the cast.
      /// </summary>
      public int CompareTo(object obj) => this.CompareTo((UTurn)obj);
      /// <summary>
      /// Passes both the raw object and the cast value to OrderUtil.CompareUTurnWithObject. Null
      /// ordering matches CompareTo(UTurn).
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        UTurn uturn = (UTurn) obj;
        return this != null ? OrderUtil.CompareUTurnWithObject(this, obj, uturn, null) : ((UTurn) obj != null ? -1 : 0);
      }

      /// <summary>
      /// Uses the same mixing as Trigger.GetHashCode with the case number as the seed. Cases 0 to 2
      /// hash one price.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this == null)
          return 0;
        int num = 0;
        switch (Tag)
        {
          case 1:
            UTLosscutLimit utLosscutLimit = (UTLosscutLimit) this;
            num = 1;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, utLosscutLimit._price) + ((num << 6) + (num >> 2)));
          case 2:
            UTLosscutMarket utLosscutMarket = (UTLosscutMarket) this;
            num = 2;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, utLosscutMarket._price) + ((num << 6) + (num >> 2)));
          case 3:
            UTOCO utoco = (UTOCO) this;
            num = 3;
            // For UTOCO the trigger price is mixed first with seed 3. That result becomes the seed
            // for mixing in _price, so swapping the two decimals usually changes the hash.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, utoco._trgPrice) + ((num << 6) + (num >> 2)));
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, utoco._price) + ((num << 6) + (num >> 2)));
          default:
            UTProfit utProfit = (UTProfit) this;
            num = 0;
            return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, utProfit._price) + ((num << 6) + (num >> 2)));
        }
      }
      /// <summary>
      /// Sealed and routed through GenericEqualityComparer so every UTurn case hashes the same way.
      /// </summary>
      public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
  }

}
