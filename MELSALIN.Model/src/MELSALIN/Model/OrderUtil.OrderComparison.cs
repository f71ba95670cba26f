/*
 * Provides ordering, hashing and equality for the order request records Order, Replace, Cancel,
 * BatchReplace and SelectCancel, and exposes label strings read from
 * Trading.Orders.OrderParserCache. Each Compare method checks fields in a fixed sequence and
 * returns the first non-zero result, so earlier fields outrank later ones. Ties are handed on to a
 * continuation method (a Rest or WithComparer variant) that settles the remaining fields. Hash
 * methods fold fields into one int with the same shift-and-add step, starting from zero. Equality
 * methods test cheap fields first and stop at the first mismatch. The trailing Unit parameters are
 * never read, and internal callers pass null for them.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {
        /// <summary>
        /// Orders by execM, then ordId4, then chkInsider, then symbol2, and passes any remaining
        /// tie to CompareOrderWithComparer. Only the sign of the result is meaningful, because
        /// string comparisons can return magnitudes other than 1.
        /// </summary>
        internal static int CompareOrder(OrderUtil.Order _this, OrderUtil.Order obj, Unit unitVar)
        {
            int num1;
            // The comparer is reassigned before each field but is read only at the final hand-off,
            // where it is always LanguagePrimitives.GenericComparer.
            IComparer comparer = LanguagePrimitives.GenericComparer;
            BaseDef.ExecM execM1 = _this.execM;
            BaseDef.ExecM execM2 = obj.execM;
            // Enum operands compare by their underlying numeric values. For example, underlying
            // values 1 and 2 give -1, and equal values give 0, which falls through to ordId4.
            num1 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num2 = num1;
            if (num2 < 0)
                return num2;
            if (num2 > 0)
                return num2;
            comparer = LanguagePrimitives.GenericComparer;
            // CompareOrdinal compares by character code with no culture rules. It treats null as
            // less than any non-null string and two nulls as equal. The result can be any negative
            // or positive number, not just -1 or 1.
            int num3 = string.CompareOrdinal(_this.ordId4, obj.ordId4);
            if (num3 < 0)
                return num3;
            if (num3 > 0)
                return num3;
            comparer = LanguagePrimitives.GenericComparer;
            int num4;
            bool flag1 = _this.chkInsider;
            bool flag2 = obj.chkInsider;
            // False sorts before true. For example, flag1 false with flag2 true gives -1, flag1
            // true with flag2 false gives 1, and equal flags give 0.
            num4 = !flag1 ? (!flag2 ? 0 : -1) : (!flag2 ? 1 : 0);
            int num5 = num4;
            if (num5 < 0)
                return num5;
            if (num5 > 0)
                return num5;
            comparer = LanguagePrimitives.GenericComparer;
            // symbol2 is compared here and is compared again as the first step of
            // CompareOrderWithComparer. A tie here therefore also ties there, and the decision
            // moves on to exchange.
            int num6 = string.CompareOrdinal(_this.symbol2, obj.symbol2);
            if (num6 < 0)
                return num6;
            // Reached only when all four fields tie. The rest of the ordering is settled with the
            // generic comparer, and null stands in for the Unit argument.
            return num6 > 0 ? num6 : CompareOrderWithComparer(comparer, _this, obj, null);
        }

        /// <summary>
        /// Orders by symbol2, exchange, securityType and side2, in that sequence. The comp argument
        /// is not used by these fields; it is only forwarded to CompareOrderWithComparerRest with
        /// the side result.
        /// </summary>
        internal static int CompareOrderWithComparer(
          IComparer comp,
          OrderUtil.Order _this,
          OrderUtil.Order objTemp,
          Unit unitVar)
        {
            int num1 = string.CompareOrdinal(_this.symbol2, objTemp.symbol2);
            if (num1 < 0)
                return num1;
            if (num1 > 0)
                return num1;
            int num2;
            BaseDef.ExchangeCode ex1 = _this.exchange;
            BaseDef.ExchangeCode ex2 = objTemp.exchange;
            num2 = ex1 < ex2 ? -1 : (ex1 > ex2 ? 1 : 0);
            int num3 = num2;
            if (num3 < 0)
                return num3;
            if (num3 > 0)
                return num3;
            int num4;
            BaseDef.SecT secT1 = _this.securityType;
            BaseDef.SecT secT2 = objTemp.securityType;
            num4 = secT1 < secT2 ? -1 : (secT1 > secT2 ? 1 : 0);
            int num5 = num4;
            if (num5 < 0)
                return num5;
            if (num5 > 0)
                return num5;
            int num6;
            BaseDef.Side side1 = _this.side2;
            BaseDef.Side side2 = objTemp.side2;
            num6 = side1 < side2 ? -1 : (side1 > side2 ? 1 : 0);
            int num7 = num6;
            if (num7 < 0)
                return num7;
            // Only a zero or positive side result reaches this line, because negatives returned
            // above. The value passed on is whatever the Rest method receives as its starting
            // result.
            return CompareOrderWithComparerRest(comp, _this, objTemp, num7, null);
        }

        /// <summary>
        /// Folds Order fields into an int from orderRoute through execM. Because each step shifts
        /// the running value, the order of fields changes the result. Orders that OrderEquals
        /// treats as equal must hash alike, so any hashed field must also be one that equality
        /// checks.
        /// </summary>
        internal static int HashOrder(
          IEqualityComparer comp,
          OrderUtil.Order _this,
          Unit unitVar)
        {
            int num = 0;
            // Each step computes num = -1640531527 + (field + (num << 6) + (num >> 2)). For
            // example, from num = 0 with an orderRoute of underlying value 2, num becomes
            // -1640531525. In the default unchecked context, sums that overflow wrap around
            // instead of throwing, and >> keeps the sign bit.
            num = -1640531527 + ((int)_this.orderRoute + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.accountType + ((num << 6) + (num >> 2)));
            // Option, array and record fields are hashed structurally through F#'s generic hash
            // using comp. As a result, a caller-supplied equality comparer also governs the nested
            // values.
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Tuple<string, int>[]>>(comp, _this.closePositionIdsOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_this.expireDay + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.timeInForce + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OrderUtil.UTurn>>(comp, _this.uTurnOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<int>>(comp, _this.timeTriggerOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OrderUtil.Trigger>>(comp, _this.triggerOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.ClosePosT>>(comp, _this.closePositionOpt) + ((num << 6) + (num >> 2)));
            // Decimals go through the same generic hash helper. Values that are equal as decimals,
            // such as 1.0m and 1.00m, compare equal in OrderEquals.
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, _this.quantity) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, _this.price2) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.priceType + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.orderType + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.marginTradeType + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.cashMargin + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.side2 + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.securityType + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.exchange + ((num << 6) + (num >> 2)));
            // A null symbol2 contributes 0 to the hash. String hash codes can differ between
            // processes on runtimes that randomize them, so this hash should not be stored or sent
            // elsewhere.
            num = -1640531527 + ((_this.symbol2 == null ? 0 : _this.symbol2.GetHashCode()) + ((num << 6) + (num >> 2)));
            // The boolean contributes 1 for true and 0 for false.
            num = -1640531527 + ((_this.chkInsider ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((_this.ordId4 == null ? 0 : _this.ordId4.GetHashCode()) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.execM + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>
        /// Checks symbol2, the enum fields and price2, and stops at the first mismatch.
        /// OrderEqualsRest runs only when all of these match, and its result becomes the answer.
        /// </summary>
        internal static bool OrderEquals(OrderUtil.Order _this, OrderUtil.Order obj, Unit unitVar)
        {
            // Decimal == compares numeric value, so a price2 of 1.0m equals one of 1.00m.
            if (string.Equals(_this.symbol2, obj.symbol2) && _this.exchange == obj.exchange && _this.securityType == obj.securityType && _this.side2 == obj.side2 && _this.cashMargin == obj.cashMargin && _this.marginTradeType == obj.marginTradeType && _this.orderType == obj.orderType && _this.priceType == obj.priceType && _this.price2 == obj.price2)
                return OrderEqualsRest(_this, obj, null);
            return false;
        }

        /// <summary>
        /// Equality through a comparer: the fields hold no floating-point values, so it is the
        /// same test as OrderEquals.
        /// </summary>
        internal static bool EqualsOrderWithComparer(OrderUtil.Order _this, OrderUtil.Order obj, System.Collections.IEqualityComparer comp, Unit unitVar)
        {
            // The comparer argument is ignored, so this call gives exactly the OrderEquals result.
            return OrderEquals(_this, obj, null);
        }

        /// <summary>
        /// Orders Replace records by pass4, secT3, execM and ordTOpt in turn. Any remaining tie
        /// goes to CompareReplaceRest, which takes no comparer.
        /// </summary>
        internal static int CompareReplace(OrderUtil.Replace _this, OrderUtil.Replace obj, Unit unitVar)
        {
            IComparer comparer = LanguagePrimitives.GenericComparer;
            int num2 = string.CompareOrdinal(_this.pass4, obj.pass4);
            if (num2 < 0)
                return num2;
            if (num2 > 0)
                return num2;
            comparer = LanguagePrimitives.GenericComparer;
            int num3;
            BaseDef.SecT secT1 = _this.secT3;
            BaseDef.SecT secT2 = obj.secT3;
            num3 = secT1 < secT2 ? -1 : (secT1 > secT2 ? 1 : 0);
            int num4 = num3;
            if (num4 < 0)
                return num4;
            if (num4 > 0)
                return num4;
            comparer = LanguagePrimitives.GenericComparer;
            int num5;
            BaseDef.ExecM execM1 = _this.execM;
            BaseDef.ExecM execM2 = obj.execM;
            num5 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num6 = num5;
            if (num6 < 0)
                return num6;
            if (num6 > 0)
                return num6;
            // Under F# generic comparison, None sorts before any Some value, and two Some values
            // compare by their contents.
            int num7 = HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<BaseDef.OrderType>>(LanguagePrimitives.GenericComparer, _this.ordTOpt, obj.ordTOpt);
            return num7 < 0 ? num7 : (num7 > 0 ? num7 : CompareReplaceRest(_this, obj, null));
        }

        /// <summary>
        /// Follows the same field sequence as CompareReplace but uses the supplied comp for ordTOpt
        /// and passes it to CompareReplaceWithComparerRest. With comp set to the generic comparer,
        /// the two methods agree on these four fields.
        /// </summary>
        internal static int CompareReplaceWithComparer(
          IComparer comp,
          OrderUtil.Replace _this,
          OrderUtil.Replace objTemp,
          Unit unitVar)
        {
            int num1 = string.CompareOrdinal(_this.pass4, objTemp.pass4);
            if (num1 < 0)
                return num1;
            if (num1 > 0)
                return num1;
            int num2;
            BaseDef.SecT secT1 = _this.secT3;
            BaseDef.SecT secT2 = objTemp.secT3;
            num2 = secT1 < secT2 ? -1 : (secT1 > secT2 ? 1 : 0);
            int num3 = num2;
            if (num3 < 0)
                return num3;
            if (num3 > 0)
                return num3;
            int num4;
            BaseDef.ExecM execM1 = _this.execM;
            BaseDef.ExecM execM2 = objTemp.execM;
            num4 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num5 = num4;
            if (num5 < 0)
                return num5;
            if (num5 > 0)
                return num5;
            // This is the one field here whose result depends on comp. The string and enum steps
            // above ignore it.
            int num6 = HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<BaseDef.OrderType>>(comp, _this.ordTOpt, objTemp.ordTOpt);
            return num6 < 0 ? num6 : (num6 > 0 ? num6 : CompareReplaceWithComparerRest(comp, _this, objTemp, null));
        }

        /// <summary>
        /// Folds Replace fields from triggerOpt through ordId5 using the same mixing step as
        /// HashOrder, starting from 0.
        /// </summary>
        internal static int HashReplace(
          IEqualityComparer comp,
          OrderUtil.Replace _this,
          Unit unitVar)
        {
            int num = 0;
            // The optional trigger is hashed structurally with comp, so the nested trigger
            // contents affect the result.
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OrderUtil.Trigger>>(comp, _this.triggerOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.ordRoute4 + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, _this.qtyOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.PriceT>>(comp, _this.priceTOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, _this.priceOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.OrderType>>(comp, _this.ordTOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.execM + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.secT3 + ((num << 6) + (num >> 2)));
            // A null pass4 contributes 0. As in HashOrder, string hashes are valid only within the
            // running process.
            num = -1640531527 + ((_this.pass4 == null ? 0 : _this.pass4.GetHashCode()) + ((num << 6) + (num >> 2)));
            // ordId5 is mixed in last, which makes it the field with the least-shifted influence
            // on the final value.
            num = -1640531527 + ((_this.ordId5 == null ? 0 : _this.ordId5.GetHashCode()) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>
        /// Checks every field of a Replace, ordId5 included, so two amendments to different orders
        /// with identical contents compare unequal here, as they do in ReplaceEquals.
        /// </summary>
        internal static bool ReplaceEqualsWithComparer(
          OrderUtil.Replace _this,
          OrderUtil.Replace that,
          IEqualityComparer comp,
          Unit unitVar)
        {
            // Strings and enums are tested before the optional fields, so the generic comparisons
            // run only after the cheap fields match. The trigger check runs last, and only when
            // every earlier field matched.
            if (string.Equals(_this.ordId5, that.ordId5) && string.Equals(_this.pass4, that.pass4) && _this.secT3 == that.secT3 && _this.execM == that.execM && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<BaseDef.OrderType>>(comp, _this.ordTOpt, that.ordTOpt) && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, _this.priceOpt, that.priceOpt) && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<BaseDef.PriceT>>(comp, _this.priceTOpt, that.priceTOpt) && HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, _this.qtyOpt, that.qtyOpt) && _this.ordRoute4 == that.ordRoute4)
                return HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<OrderUtil.Trigger>>(comp, _this.triggerOpt, that.triggerOpt);
            return false;
        }

        internal static bool ReplaceEquals(OrderUtil.Replace _this, OrderUtil.Replace obj, Unit unitVar)
        {
            // Makes the same field checks as ReplaceEqualsWithComparer but uses F#'s generic
            // equality with equivalence-relation semantics instead of a caller-supplied comparer.
            if (string.Equals(_this.ordId5, obj.ordId5) && string.Equals(_this.pass4, obj.pass4) && _this.secT3 == obj.secT3 && _this.execM == obj.execM && HashCompare.GenericEqualityERIntrinsic<FSharpOption<BaseDef.OrderType>>(_this.ordTOpt, obj.ordTOpt) && HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(_this.priceOpt, obj.priceOpt) && HashCompare.GenericEqualityERIntrinsic<FSharpOption<BaseDef.PriceT>>(_this.priceTOpt, obj.priceTOpt) && HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(_this.qtyOpt, obj.qtyOpt) && _this.ordRoute4 == obj.ordRoute4)
                return HashCompare.GenericEqualityERIntrinsic<FSharpOption<OrderUtil.Trigger>>(_this.triggerOpt, obj.triggerOpt);
            return false;
        }

        /// <summary>
        /// Orders Cancel records by pass3, then secT2, then execM, then ordRoute3. There is no
        /// continuation, so records that tie on these four fields compare as 0.
        /// </summary>
        internal static int CompareCancel(
          OrderUtil.Cancel _this,
          OrderUtil.Cancel obj,
          Unit unitVar)
        {
            IComparer comparer = LanguagePrimitives.GenericComparer;
            int num2 = string.CompareOrdinal(_this.pass3, obj.pass3);
            if (num2 < 0)
                return num2;
            if (num2 > 0)
                return num2;
            comparer = LanguagePrimitives.GenericComparer;
            int num3;
            BaseDef.SecT secT1 = _this.secT2;
            BaseDef.SecT secT2 = obj.secT2;
            num3 = secT1 < secT2 ? -1 : (secT1 > secT2 ? 1 : 0);
            int num4 = num3;
            if (num4 < 0)
                return num4;
            if (num4 > 0)
                return num4;
            comparer = LanguagePrimitives.GenericComparer;
            int num5;
            BaseDef.ExecM execM1 = _this.execM;
            BaseDef.ExecM execM2 = obj.execM;
            num5 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num6 = num5;
            if (num6 < 0)
                return num6;
            if (num6 > 0)
                return num6;
            comparer = LanguagePrimitives.GenericComparer;
            BaseDef.OrdRoute ordRoute1 = _this.ordRoute3;
            BaseDef.OrdRoute ordRoute2 = obj.ordRoute3;
            // ordRoute3 is compared through its int value. Unlike the string step, this step
            // returns exactly -1, 0 or 1.
            if ((int)ordRoute1 < (int)ordRoute2)
                return -1;
            return (int)ordRoute1 > (int)ordRoute2 ? 1 : 0;
        }

        /// <summary>
        /// Uses the same field sequence and tie rules as CompareCancel, so the two give equal
        /// results for the same pair.
        /// </summary>
        internal static int CompareCancelWithRoute(
          OrderUtil.Cancel _this,
          OrderUtil.Cancel objTemp,
          Unit unitVar)
        {
            int num1 = string.CompareOrdinal(_this.pass3, objTemp.pass3);
            if (num1 < 0)
                return num1;
            if (num1 > 0)
                return num1;
            int num2;
            BaseDef.SecT secT1 = _this.secT2;
            BaseDef.SecT secT2 = objTemp.secT2;
            num2 = secT1 < secT2 ? -1 : (secT1 > secT2 ? 1 : 0);
            int num3 = num2;
            if (num3 < 0)
                return num3;
            if (num3 > 0)
                return num3;
            int num4;
            BaseDef.ExecM execM1 = _this.execM;
            BaseDef.ExecM execM2 = objTemp.execM;
            num4 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num5 = num4;
            if (num5 < 0)
                return num5;
            if (num5 > 0)
                return num5;
            BaseDef.OrdRoute ordRoute1 = _this.ordRoute3;
            BaseDef.OrdRoute ordRoute2 = objTemp.ordRoute3;
            if ((int)ordRoute1 < (int)ordRoute2)
                return -1;
            return (int)ordRoute1 > (int)ordRoute2 ? 1 : 0;
        }

        /// <summary>
        /// Folds BatchReplace fields from triggerOpt through pass2 with the shared mixing step,
        /// starting from 0.
        /// </summary>
        internal static int HashBatchReplace(
          IEqualityComparer comp,
          OrderUtil.BatchReplace _this,
          Unit unitVar)
        {
            int num = 0;
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<OrderUtil.Trigger>>(comp, _this.triggerOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.ordRoute2 + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, _this.qtyOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.PriceT>>(comp, _this.priceTOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, _this.priceOpt) + ((num << 6) + (num >> 2)));
            // The optional time-in-force, like the other option fields, contributes through the F#
            // generic hash with comp.
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.TIForce>>(comp, _this.tIForceOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<BaseDef.OrderType>>(comp, _this.ordTOpt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.commodity + ((num << 6) + (num >> 2)));
            // ordIds supplies its own comparer-aware hash. Its contents therefore decide its
            // contribution, not its reference identity.
            num = -1640531527 + (_this.ordIds.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((int)_this.execM + ((num << 6) + (num >> 2)));
            // A null pass2 contributes 0.
            num = -1640531527 + ((_this.pass2 == null ? 0 : _this.pass2.GetHashCode()) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>
        /// Orders SelectCancel records by ordIdList, then passName, execMode and routeKind.
        /// </summary>
        internal static int CompareSelectCancel(
          OrderUtil.SelectCancel _this,
          OrderUtil.SelectCancel obj,
          Unit unitVar)
        {
            int num1;
            IComparer comparer = LanguagePrimitives.GenericComparer;
            FSharpList<string> ordIdList1 = _this.ordIdList;
            FSharpList<string> ordIdList2 = obj.ordIdList;
            // F# lists compare element by element, and a shorter list that is a prefix of a longer
            // one sorts first. For example, ["A"] versus ["A"; "B"] is negative, and ["B"] versus
            // ["A"; "Z"] is positive.
            num1 = ordIdList1.CompareTo((object)ordIdList2, comparer);
            int num2 = num1;
            if (num2 < 0)
                return num2;
            if (num2 > 0)
                return num2;
            comparer = LanguagePrimitives.GenericComparer;
            // passName is consulted only when both ID lists are equal element by element.
            int num3 = string.CompareOrdinal(_this.passName, obj.passName);
            if (num3 < 0)
                return num3;
            if (num3 > 0)
                return num3;
            comparer = LanguagePrimitives.GenericComparer;
            int num4;
            BaseDef.ExecM execM1 = _this.execMode;
            BaseDef.ExecM execM2 = obj.execMode;
            num4 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num5 = num4;
            if (num5 < 0)
                return num5;
            if (num5 > 0)
                return num5;
            comparer = LanguagePrimitives.GenericComparer;
            BaseDef.OrdRoute ordRoute1 = _this.routeKind;
            BaseDef.OrdRoute ordRoute2 = obj.routeKind;
            if ((int)ordRoute1 < (int)ordRoute2)
                return -1;
            return (int)ordRoute1 > (int)ordRoute2 ? 1 : 0;
        }

        /// <summary>
        /// Uses the same field sequence as CompareSelectCancel but passes comp into the list
        /// comparison. Only the element comparison of ordIdList is affected by comp.
        /// </summary>
        internal static int CompareSelectCancelWithComparer(
          IComparer comp,
          OrderUtil.SelectCancel _this,
          OrderUtil.SelectCancel objTemp,
          Unit unitVar)
        {
            // comp decides how individual order IDs compare. The list still compares
            // lexicographically.
            int num1 = _this.ordIdList.CompareTo((object)objTemp.ordIdList, comp);
            if (num1 < 0)
                return num1;
            if (num1 > 0)
                return num1;
            int num2 = string.CompareOrdinal(_this.passName, objTemp.passName);
            if (num2 < 0)
                return num2;
            if (num2 > 0)
                return num2;
            int num3;
            BaseDef.ExecM execM1 = _this.execMode;
            BaseDef.ExecM execM2 = objTemp.execMode;
            num3 = execM1 < execM2 ? -1 : (execM1 > execM2 ? 1 : 0);
            int num4 = num3;
            if (num4 < 0)
                return num4;
            if (num4 > 0)
                return num4;
            // routeKind is the final tiebreak, so records equal in every compared field return 0.
            BaseDef.OrdRoute ordRoute1 = _this.routeKind;
            BaseDef.OrdRoute ordRoute2 = objTemp.routeKind;
            if ((int)ordRoute1 < (int)ordRoute2)
                return -1;
            return (int)ordRoute1 > (int)ordRoute2 ? 1 : 0;
        }

        /// <summary>
        /// Each property below reads its value from OrderParserCache on every access and holds no
        /// copy in this class. The CompilationMapping attribute marks each one as a module-level
        /// value for F# callers.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Tuple<string, string, string, string> TrailingLabels
        {
            get
            {
                // Returns the four stop order type names as one tuple.
                return Trading.Orders.OrderParserCache.StopOrderTypeNames;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string sTrailO
        {
            get
            {
                // Returns the trail order name unchanged from the cache.
                return Trading.Orders.OrderParserCache.TrailOrderName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string StopPriceKey
        {
            get
            {
                // Returns the stop price name from the cache.
                return Trading.Orders.OrderParserCache.StopPxName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string sLossM
        {
            get
            {
                // Returns the stop-loss market name.
                return Trading.Orders.OrderParserCache.StopLossMarketName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string sLossL
        {
            get
            {
                // Returns the stop-loss limit name.
                return Trading.Orders.OrderParserCache.StopLossLimitName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static Tuple<string, string, string> StopLabels
        {
            get
            {
                // Returns the three losscut order names as a tuple.
                return Trading.Orders.OrderParserCache.LosscutOrderNames;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string ProfitOrderKey
        {
            get
            {
                // Returns the profit order name from the cache.
                return Trading.Orders.OrderParserCache.ProfitOrderName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string lMarket
        {
            get
            {
                // Returns the losscut market order name from the cache.
                return Trading.Orders.OrderParserCache.LosscutMarketOrderName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        public static string lLimit
        {
            get
            {
                // Returns the losscut limit order name from the cache.
                return Trading.Orders.OrderParserCache.LosscutLimitOrderName;
            }
        }
    }
}
