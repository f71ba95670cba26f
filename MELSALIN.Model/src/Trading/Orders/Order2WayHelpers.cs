/*
 * Supports the two-way order screen's view model. It provides ordering, hashing and equality for
 * its info and position-display records, the rules that decide whether each side's order button is
 * enabled, and the function objects that wire subjects, requests and the order flow. Each reply of
 * the request started by RequestStart goes to jObjF. ProcessInitialOrderInfo runs a one-time setup
 * while no info is stored and then ProcessJsonResponse, which stores positions and capacities and
 * re-evaluates the buttons through FetchSymbolInfo. A tap on an order button runs OrderingFlow: it
 * checks info, quantity and price, resolves the account type, builds the order and confirms or
 * sends it. Finally blocks clear the side's busy flag and the overwrap. Several small Bind and
 * TryFinally classes are the hand-written form of F# async let! and try/finally chaining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace Trading.Orders
{
    internal static partial class Order2WayHelpers
    {
        /// <summary>
        /// Static, so there is one value for the whole process, not one per screen.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static MELSALIN.Model.O2WayCashMrgnMode CashMrgnMode;

        /// <summary>
        /// Readonly after the static constructor, so every screen shares one parser instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly MELSALIN.Model.JsonParseUtil.JsonParser<MELSALIN.Model.O2WayInfo> InfoParser;

        /// <summary>
        /// Static counter shared by all screens. It starts at 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Sequence;

        /// <summary>
        /// Orders by the four margin flags in turn, then sell margin terms, buy margin terms and
        /// capacities. The first difference decides. Uses F#'s default generic comparer.
        /// </summary>
        internal static int CompareInfo(MELSALIN.Model.O2WayInfo @this, MELSALIN.Model.O2WayInfo obj, Unit unitVar)
        {
            // The four flags are compared as a tuple, in order, with no comparer involved.
            Tuple<bool, bool, bool, bool> thisMrgn = @this.mrgn;
            Tuple<bool, bool, bool, bool> objMrgn = obj.mrgn;
            // bool.CompareTo puts false before true, so an info whose first flag is false sorts
            // first.
            int mrgnCompare = thisMrgn.Item1.CompareTo(objMrgn.Item1);
            // Each later flag is consulted only while every earlier flag ties.
            if (mrgnCompare == 0)
            {
                mrgnCompare = thisMrgn.Item2.CompareTo(objMrgn.Item2);
            }
            if (mrgnCompare == 0)
            {
                mrgnCompare = thisMrgn.Item3.CompareTo(objMrgn.Item3);
            }
            if (mrgnCompare == 0)
            {
                mrgnCompare = thisMrgn.Item4.CompareTo(objMrgn.Item4);
            }
            // For example, flags (true, false, …) against (true, true, …) tie on the first flag
            // and return -1 from the second.
            if (mrgnCompare != 0)
            {
                return mrgnCompare;
            }
            // F#'s generic comparer compares the arrays structurally.
            int sellCompare = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(LanguagePrimitives.GenericComparer, @this.sellMrgnTTs, obj.sellMrgnTTs);
            if (sellCompare != 0)
            {
                return sellCompare;
            }
            // Reached only when the flags and the sell terms all tie.
            int buyCompare = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(LanguagePrimitives.GenericComparer, @this.buyMrgnTTs, obj.buyMrgnTTs);
            if (buyCompare != 0)
            {
                return buyCompare;
            }
            // Capacities break the last tie. expDay, exInfos and symbolInfo take no part in this
            // ordering.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, string, string>[]>(LanguagePrimitives.GenericComparer, @this.avCaps, obj.avCaps);
        }

        /// <summary>
        /// The same order as CompareInfo, but the array comparisons use the supplied comparer.
        /// </summary>
        internal static int CompareInfoWithComparer(IComparer comp, MELSALIN.Model.O2WayInfo @this, MELSALIN.Model.O2WayInfo objTemp, Unit unitVar)
        {
            // The flag tuple is compared directly, so only the arrays use comp.
            Tuple<bool, bool, bool, bool> thisMrgn = @this.mrgn;
            Tuple<bool, bool, bool, bool> objMrgn = objTemp.mrgn;
            // Same false-before-true rule as in CompareInfo.
            int mrgnCompare = thisMrgn.Item1.CompareTo(objMrgn.Item1);
            if (mrgnCompare == 0)
            {
                mrgnCompare = thisMrgn.Item2.CompareTo(objMrgn.Item2);
            }
            if (mrgnCompare == 0)
            {
                mrgnCompare = thisMrgn.Item3.CompareTo(objMrgn.Item3);
            }
            if (mrgnCompare == 0)
            {
                mrgnCompare = thisMrgn.Item4.CompareTo(objMrgn.Item4);
            }
            if (mrgnCompare != 0)
            {
                return mrgnCompare;
            }
            // comp replaces GenericComparer here, so the caller's comparer reaches the MarginTerm
            // elements.
            int sellCompare = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(comp, @this.sellMrgnTTs, objTemp.sellMrgnTTs);
            if (sellCompare != 0)
            {
                return sellCompare;
            }
            // Buy terms are consulted only after the sell terms tie, as in CompareInfo.
            int buyCompare = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(comp, @this.buyMrgnTTs, objTemp.buyMrgnTTs);
            if (buyCompare != 0)
            {
                return buyCompare;
            }
            // Capacity arrays use comp as well, and their result is returned as is.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<Tuple<string, string, string>[]>(comp, @this.avCaps, objTemp.avCaps);
        }

        /// <summary>
        /// Combines seven fields in a fixed order. Each step computes hash = -1640531527 + part +
        /// (hash &lt;&lt; 6) + (hash &gt;&gt; 2). Changing the order changes every hash value.
        /// Overflow wraps in the default unchecked context.
        /// </summary>
        internal static int HashInfo(IEqualityComparer comp, MELSALIN.Model.O2WayInfo @this, Unit unitVar)
        {
            // Seed 0. Each line below folds one more field into hash.
            int hash = 0;
            // Capacities are folded first. The generic helper hashes the array contents through
            // comp, so arrays with equal contents give equal parts.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, string, string>[]>(comp, @this.avCaps) + ((hash << 6) + (hash >> 2)));
            // Buy terms come before sell terms here, the reverse of the comparison order. Only the
            // hash value depends on this order.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(comp, @this.buyMrgnTTs) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(comp, @this.sellMrgnTTs) + ((hash << 6) + (hash >> 2)));
            // The flags are packed into one int below instead of being hashed as a tuple.
            Tuple<bool, bool, bool, bool> mrgn = @this.mrgn;
            // The four margin flags are packed as ((f1*33)^f2)*33 ^ ((f3*33)^f4). For example, all
            // true gives (33^1)=32, 32*33=1056, and 1056^32=1024.
            int flag = mrgn.Item1 ? 1 : 0;
            // C# applies + before ^, so this is (flag * 33) ^ second flag. For example, flags true
            // and false give 33 ^ 0 = 33.
            int combined = (flag << 5) + flag ^ (mrgn.Item2 ? 1 : 0);
            // A shift by 5 plus the value itself multiplies by 33, so 33 becomes 1089.
            int shifted = (combined << 5) + combined;
            flag = mrgn.Item3 ? 1 : 0;
            // The third and fourth flags are packed the same way and XORed in. False and false
            // give 0, which leaves shifted unchanged.
            hash = -1640531527 + ((shifted ^ ((flag << 5) + flag ^ (mrgn.Item4 ? 1 : 0))) + ((hash << 6) + (hash >> 2)));
            // expDay is an int and serves as its own part.
            hash = -1640531527 + (@this.expDay + ((hash << 6) + (hash >> 2)));
            // Exchange infos are hashed through comp like the other arrays.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]>(comp, @this.exInfos) + ((hash << 6) + (hash >> 2)));
            // symbolInfo supplies its own comparer-aware hash and is folded in last.
            hash = -1640531527 + (@this.symbolInfo.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Compares expDay first, because it is the cheapest test, then the four flags, the two
        /// margin term arrays and the capacities, using the supplied comparer.
        /// </summary>
        internal static bool EqualsInfo(MELSALIN.Model.O2WayInfo @this, MELSALIN.Model.O2WayInfo that, IEqualityComparer comp, Unit unitVar)
        {
            // An unequal expDay ends the test before any tuple or array is touched.
            if (@this.expDay != that.expDay)
            {
                return false;
            }
            Tuple<bool, bool, bool, bool> thisMrgn = @this.mrgn;
            Tuple<bool, bool, bool, bool> thatMrgn = that.mrgn;
            bool mrgnEqual;
            // && stops at the first differing flag, so the later flags are not read.
            if (thisMrgn.Item1 == thatMrgn.Item1 && thisMrgn.Item2 == thatMrgn.Item2 && thisMrgn.Item3 == thatMrgn.Item3)
            {
                mrgnEqual = thisMrgn.Item4 == thatMrgn.Item4;
            }
            else
            {
                mrgnEqual = false;
            }
            if (!mrgnEqual)
            {
                return false;
            }
            // Arrays are compared element by element through comp. Each failing test returns false
            // at once.
            if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(comp, @this.sellMrgnTTs, that.sellMrgnTTs))
            {
                return false;
            }
            if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MELSALIN.Model.BaseDef.MarginTerm[]>(comp, @this.buyMrgnTTs, that.buyMrgnTTs))
            {
                return false;
            }
            // Capacities are the last test, and their result is the answer.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Tuple<string, string, string>[]>(comp, @this.avCaps, that.avCaps);
        }

        /// <summary>
        /// Ordinal, culture-independent string comparison of quantity, average price and P/L text,
        /// then the P/L value, then the unitless P/L text. The first difference decides.
        /// </summary>
        internal static int ComparePosSums(MELSALIN.Model.PosSumDisp @this, MELSALIN.Model.PosSumDisp obj, Unit unitVar)
        {
            // CompareOrdinal compares character codes, so "100" sorts before "20". A null string
            // sorts before any non-null string.
            int leavesHoldCompare = string.CompareOrdinal(@this.leavesHoldQty, obj.leavesHoldQty);
            if (leavesHoldCompare != 0)
            {
                return leavesHoldCompare;
            }
            // The price is compared as text, so "9.5" sorts after "10.0".
            int avgPriceCompare = string.CompareOrdinal(@this.avgPrice, obj.avgPrice);
            if (avgPriceCompare != 0)
            {
                return avgPriceCompare;
            }
            // P/L text decides only when quantity and price text tie.
            int urPLCompare = string.CompareOrdinal(@this.urPL, obj.urPL);
            if (urPLCompare != 0)
            {
                return urPLCompare;
            }
            // decimal.Compare compares numeric value, so 1.0 and 1.00 tie here even though their
            // texts differ.
            int urPLVCompare = decimal.Compare(@this.urPLV, obj.urPLV);
            if (urPLVCompare != 0)
            {
                return urPLVCompare;
            }
            // The unitless text is the final key, and its result is returned as is.
            return string.CompareOrdinal(@this.urPLnounit, obj.urPLnounit);
        }

        /// <summary>
        /// Same field order and rules as ComparePosSums.
        /// </summary>
        internal static int ComparePosSumsDirect(MELSALIN.Model.PosSumDisp @this, MELSALIN.Model.PosSumDisp objTemp, Unit unitVar)
        {
            // Quantity text is the first key here too, with the same ordinal rule.
            int leavesHoldCompare = string.CompareOrdinal(@this.leavesHoldQty, objTemp.leavesHoldQty);
            if (leavesHoldCompare != 0)
            {
                return leavesHoldCompare;
            }
            // Average price text is compared second, as in ComparePosSums.
            int avgPriceCompare = string.CompareOrdinal(@this.avgPrice, objTemp.avgPrice);
            if (avgPriceCompare != 0)
            {
                return avgPriceCompare;
            }
            // P/L text is compared third.
            int urPLCompare = string.CompareOrdinal(@this.urPL, objTemp.urPL);
            if (urPLCompare != 0)
            {
                return urPLCompare;
            }
            // The numeric P/L value breaks ties between equal texts.
            int urPLVCompare = decimal.Compare(@this.urPLV, objTemp.urPLV);
            if (urPLVCompare != 0)
            {
                return urPLVCompare;
            }
            // The unitless text is the final key.
            return string.CompareOrdinal(@this.urPLnounit, objTemp.urPLnounit);
        }

        /// <summary>
        /// Null strings hash as 0. The fields are folded in the order unitless P/L, P/L value, P/L
        /// text, average price, leaves-hold, hold, leaves, using the same step as HashInfo.
        /// </summary>
        internal static int HashPosSums(IEqualityComparer comp, MELSALIN.Model.PosSumDisp @this, Unit unitVar)
        {
            // Seed 0. The order of the fold differs from the order of the comparison, which
            // matters only for the hash value.
            int hash = 0;
            string text = @this.urPLnounit;
            // A null text gives part 0, so a missing field still takes one step in the fold.
            int part = text != null ? text.GetHashCode() : 0;
            hash = -1640531527 + (part + ((hash << 6) + (hash >> 2)));
            // The decimal is hashed through the comparer-aware generic helper, not with its own
            // GetHashCode.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, @this.urPLV) + ((hash << 6) + (hash >> 2)));
            text = @this.urPL;
            part = text != null ? text.GetHashCode() : 0;
            // P/L text is folded third.
            hash = -1640531527 + (part + ((hash << 6) + (hash >> 2)));
            text = @this.avgPrice;
            part = text != null ? text.GetHashCode() : 0;
            hash = -1640531527 + (part + ((hash << 6) + (hash >> 2)));
            // Quantity text is folded after the average price.
            text = @this.leavesHoldQty;
            part = text != null ? text.GetHashCode() : 0;
            hash = -1640531527 + (part + ((hash << 6) + (hash >> 2)));
            // holdQty and leavesQty come last in the fold.
            text = @this.holdQty;
            part = text != null ? text.GetHashCode() : 0;
            hash = -1640531527 + (part + ((hash << 6) + (hash >> 2)));
            text = @this.leavesQty;
            part = text != null ? text.GetHashCode() : 0;
            hash = -1640531527 + (part + ((hash << 6) + (hash >> 2)));
            // The result wraps on overflow, so any int value may come out.
            return hash;
        }

        /// <summary>
        /// True only for a Sinyou screen when Sinyou is not enabled. Every other commodity is never
        /// blocked here.
        /// </summary>
        internal static bool IsSinyouOrderBlocked(MELSALIN.Model.Order2WayVM @this, bool sinyouEnable, Unit unitVar0)
        {
            // The unit parameter only mirrors the F# calling form, and callers pass null.
            switch (@this.commodityType)
            {
                case MELSALIN.Model.BaseDef.Commodity.Sinyou:
                    // For example, a Sinyou screen with sinyouEnable false returns true, which
                    // means blocked.
                    return !sinyouEnable;
                default:
                    // Genbutsu, Sakimono, Option and every other commodity return false.
                    return false;
            }
        }

        /// <summary>
        /// True only when the opposite position fully covers n (Choice1Of3). A partial cover counts
        /// the same as no position.
        /// </summary>
        internal static bool IsQtyCoveredByPosSum(decimal n, FSharpOption<MELSALIN.Model.CommonType.PosSum> oppositePSOpt, Unit unitVar0)
        {
            // For example, with 300 free, n = 300 gives true and n = 301 gives false.
            FSharpChoice<Unit, Unit, Unit> coverage = ClassifyPosSum(n, oppositePSOpt);
            // Choice2Of3 and Choice3Of3 both give false here.
            return coverage.IsChoice1Of3;
        }

        /// <summary>
        /// Decides whether one side's order button may be enabled. The commodity and side rules run
        /// first, and their result only counts when a price exists. Without a price the answer is
        /// always false, whatever the position or mode says.
        /// </summary>
        internal static bool CanEnableOrderButton<TPrice>(MELSALIN.Model.Order2WayVM @this, decimal n, MELSALIN.Model.BaseDef.Side side, bool sinyouEnable, FSharpOption<MELSALIN.Model.CommonType.PosSum> oppositePSOpt, FSharpOption<TPrice> priceOpt)
        {
            // Local copy so the local function below can capture the view model.
            MELSALIN.Model.Order2WayVM vm = @this;
            // F# None is null, so any Some price counts here, even a zero price.
            bool hasPrice = priceOpt != null;
            MELSALIN.Model.BaseDef.Commodity commodity = vm.commodityType;

            // Cash/margin rule used by every branch except Genbutsu Buy and Genbutsu Sell. When
            // the mode tag is 1, the cash/margin value chosen on screen decides. Otherwise the
            // opposite position decides automatically.
            bool checkByCashMrgn()
            {
                // Tag 1 means the user picked Sinki or Hensai explicitly. Other tags fall through
                // to the automatic rule below.
                if (MELSALIN.Model.Order2WayUtil._cashMrgnMode.Tag == 1)
                {
                    // Read on every call, so the choice currently on screen decides.
                    MELSALIN.Model.BaseDef.CashMrgn cashMrgn = vm._cMrgnSub.Value;
                    switch (cashMrgn)
                    {
                        case MELSALIN.Model.BaseDef.CashMrgn.Sinki:
                            // Sinki is blocked only by the Sinyou rule. Position coverage plays no
                            // part.
                            return !IsSinyouOrderBlocked(vm, sinyouEnable, null);
                        // Hensai needs the opposite position to cover the whole quantity. A
                        // partial cover leaves the button disabled.
                        case MELSALIN.Model.BaseDef.CashMrgn.Hensai:
                            return IsQtyCoveredByPosSum(n, oppositePSOpt, null);
                        // Any other cash/margin value is logged as an error and disables the
                        // button rather than guessing.
                        default:
                            // %A prints the unexpected value in F# structured form.
                            string message = PrintfModule.PrintFormatToStringThen<FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string>>((PrintfFormat<FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, string>, Unit, string, string, MELSALIN.Model.BaseDef.CashMrgn>("O2wayVM.setBtnEnable.check:unexpected v=%A")).Invoke(cashMrgn);
                            // The error is logged and the button stays disabled; no exception is
                            // thrown.
                            MELSALIN.Common.Log.logF.Invoke(MELSALIN.Common.Log.LogType.LTERR, message);
                            return false;
                    }
                }
                // Automatic rule: a fully covering opposite position enables at once. A partially
                // covering one disables, so that no order is split between closing and opening.
                // With no usable position the Sinyou check decides.
                FSharpChoice<Unit, Unit, Unit> coverage = ClassifyPosSum(n, oppositePSOpt);
                // For example, 300 free and n = 400 gives Choice2Of3, so the result is false.
                if (coverage.IsChoice2Of3)
                {
                    return false;
                }
                if (coverage.IsChoice1Of3)
                {
                    // For example, 300 free and n = 200 gives Choice1Of3, so the result is true.
                    return true;
                }
                // With no position, or nothing free, a non-Sinyou screen returns true and a Sinyou
                // screen returns sinyouEnable.
                return !IsSinyouOrderBlocked(vm, sinyouEnable, null);
            }

            bool enabled;
            // Rules are chosen by commodity first and then, for Genbutsu, by side.
            switch (commodity)
            {
                case MELSALIN.Model.BaseDef.Commodity.Genbutsu:
                    switch (side)
                    {
                        // Genbutsu selling needs an opposite position that covers the whole
                        // quantity. Buying is always allowed before the price check.
                        case MELSALIN.Model.BaseDef.Side.Sell:
                            // For example, with leaves 500 and hold 200, selling 300 passes and
                            // selling 301 does not.
                            enabled = IsQtyCoveredByPosSum(n, oppositePSOpt, null);
                            break;
                        case MELSALIN.Model.BaseDef.Side.Buy:
                            // Buying cash stock needs no position, so only the price check below
                            // can disable it.
                            enabled = true;
                            break;
                        default:
                            // A side other than Buy or Sell falls back to the commodity-group test
                            // plus the cash/margin rule.
                            enabled = MELSALIN.Model.OrderUtil.CheckAnyCommodityGroup(commodity) != null && checkByCashMrgn();
                            break;
                    }
                    break;
                case MELSALIN.Model.BaseDef.Commodity.Sinyou:
                    // For Sinyou the commodity-group result is not used; only the cash/margin rule
                    // decides.
                    MELSALIN.Model.OrderUtil.CheckAnyCommodityGroup(commodity);
                    // The cash/margin rule alone sets enabled for Sinyou.
                    enabled = checkByCashMrgn();
                    break;
                default:
                    // Other commodities need a non-null commodity group before the cash/margin
                    // rule is consulted.
                    enabled = MELSALIN.Model.OrderUtil.CheckAnyCommodityGroup(commodity) != null && checkByCashMrgn();
                    break;
            }
            // Price presence is checked last, so a missing price disables the button even when
            // every other rule passes.
            if (enabled)
            {
                // For example, Genbutsu Buy gives false with no price and true with Some price.
                return hasPrice;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sorts a quantity against a position into one of three cases. Choice1Of3 means the free
        /// quantity (leavesQty minus holdQty) is positive and covers qty. Choice2Of3 means some is
        /// free but not enough. Choice3Of3 means there is no position or nothing is free. For
        /// example, leavesQty 500 and holdQty 200 leave 300 free. A qty of 300 gives Choice1Of3, a
        /// qty of 400 gives Choice2Of3, and holdQty 500 gives Choice3Of3.
        /// </summary>
        internal static FSharpChoice<Unit, Unit, Unit> ClassifyPosSum(decimal qty, FSharpOption<MELSALIN.Model.CommonType.PosSum> posSumOpt)
        {
            if (posSumOpt != null)
            {
                // Value is safe to read because None was ruled out above.
                MELSALIN.Model.CommonType.PosSum posSum = posSumOpt.Value;
                // Quantity already held is not available, so it is taken off before comparing with
                // qty.
                decimal available = posSum.leavesQty - posSum.holdQty;
                // A zero or negative free quantity counts like no position at all, so it never
                // reaches the coverage test.
                if (available > 0M)
                {
                    // The test is inclusive: ordering exactly the free quantity still counts as
                    // covered.
                    if (available >= qty)
                    {
                        // Choice1Of3 is the full-cover case read by IsQtyCoveredByPosSum and
                        // CanEnableOrderButton.
                        return FSharpChoice<Unit, Unit, Unit>.NewChoice1Of3(null);
                    }
                    // Choice2Of3 is the partial-cover case, which disables the button in the
                    // automatic rule.
                    return FSharpChoice<Unit, Unit, Unit>.NewChoice2Of3(null);
                }
                // Zero or negative free quantity gives the same result as no position.
                return FSharpChoice<Unit, Unit, Unit>.NewChoice3Of3(null);
            }
            // None, meaning no position, also gives Choice3Of3.
            return FSharpChoice<Unit, Unit, Unit>.NewChoice3Of3(null);
        }

        /// <summary>
        /// Shows "-" when there is no price. Otherwise the price is formatted with the symbol's
        /// current decimal count.
        /// </summary>
        internal static string PriceOrDash(MELSALIN.Model.Order2WayVM @this, FSharpOption<decimal> priceOpt)
        {
            if (priceOpt != null)
            {
                decimal price = priceOpt.Value;
                // _decSub is read at call time, so the current decimal count is used. For example,
                // 2 decimals give a two-place price text.
                return MELSALIN.Model.ModelCommonUtil.priceStr(@this._decSub.Value, price);
            }
            // "-" is shown for None whatever the decimal count is.
            return "-";
        }

        /// <summary>
        /// Mode starts as O2CMAuto. The info parser reads the Symbol node first and then continues
        /// with O2WayInfoStartStep.
        /// </summary>
        static Order2WayHelpers()
        {
            // The mode is set before the parser, though neither step depends on the other.
            CashMrgnMode = MELSALIN.Model.O2WayCashMrgnMode.O2CMAuto;
            // Bind runs the Symbol step first. Its (symbol info, exchanges) result feeds
            // O2WayInfoStartStep, which builds the O2WayInfo.
            InfoParser = MELSALIN.Model.JsonParseUtil.jparser.Bind<Tuple<MELSALIN.Model.OrderUtil.OrderSymbolInfo2, Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]>, MELSALIN.Model.O2WayInfo>(
                MELSALIN.Model.JsonParseUtil.parseAt<Tuple<MELSALIN.Model.OrderUtil.OrderSymbolInfo2, Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[]>>("Symbol", MELSALIN.Model.OrderUtil.info_ExsParser),
                new MELSALIN.Model.Order2WayUtil.O2WayInfoStartStep());
        }

        /// <summary>
        /// Posts view messages with the captured screen as sender.
        /// </summary>
        [Serializable]
        internal sealed class SendViewMessage : FSharpFunc<MELSALIN.Model.ViewMessage, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM sender;

            [DebuggerNonUserCode]
            internal SendViewMessage(MELSALIN.Model.Order2WayVM sender)
            {
                this.sender = sender;
            }

            public override Unit Invoke(MELSALIN.Model.ViewMessage vMsg)
            {
                // GlobalDef.postVMsg takes the sender first and then the message.
                MELSALIN.Model.GlobalDef.postVMsg<MELSALIN.Model.Order2WayVM, MELSALIN.Model.ViewMessage>(this.sender, vMsg);
                return null;
            }
        }

        /// <summary>
        /// Reacts to a request failure by ending the request and showing a retry alert. Its field
        /// is set by the creator, since no constructor is declared.
        /// </summary>
        [Serializable]
        internal sealed class ShowOkAlertThenClose : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Disposes the running request first, so no further responses arrive while the error
            /// alert is showing.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                MELSALIN.Common.CommonUtil.disposeOpt(this.@this._reqDOpt);
                // The alert uses errRetryOrOther and this screen's postVMsg, so the close message
                // reaches this screen.
                FSharpAsync<Unit> alert = MELSALIN.Model.ViewInteraction.showOKAlertThenClose(MELSALIN.Model.ErrorDef.errRetryOrOther, this.@this.postVMsg);
                // StartImmediate begins the alert on the current thread without waiting, so Invoke
                // returns before the user taps OK.
                FSharpAsync.StartImmediate(alert, null);
                return null;
            }
        }

        /// <summary>
        /// Unpacks a (first, second) flag pair for toBtnState. Its field is set by the creator.
        /// </summary>
        [Serializable]
        internal sealed class BtnStateFromTupleA : FSharpFunc<Tuple<bool, bool>, MELSALIN.Model.Order2WayBtnState>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override MELSALIN.Model.Order2WayBtnState Invoke(Tuple<bool, bool> flags)
            {
                bool first = flags.Item1;
                bool second = flags.Item2;
                // toBtnState alone decides how the two flags map to a button state.
                return this.@this.toBtnState(first, second);
            }
        }

        /// <summary>
        /// Same behaviour as BtnStateFromTupleA, kept as a separate function object.
        /// </summary>
        [Serializable]
        internal sealed class BtnStateFromTupleB : FSharpFunc<Tuple<bool, bool>, MELSALIN.Model.Order2WayBtnState>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override MELSALIN.Model.Order2WayBtnState Invoke(Tuple<bool, bool> flags)
            {
                bool first = flags.Item1;
                bool second = flags.Item2;
                // toBtnState alone decides how the two flags map to a button state.
                return this.@this.toBtnState(first, second);
            }
        }

        /// <summary>
        /// Subscriber for price changes. It ignores the value because setBtnEnable reads the
        /// current state itself.
        /// </summary>
        [Serializable]
        internal sealed class SetBtnEnableOnPrice : FSharpFunc<FSharpOption<decimal>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(FSharpOption<decimal> priceOpt)
            {
                // Every price change, including a change to None, re-evaluates both buttons.
                this.@this.setBtnEnable();
                return null;
            }
        }

        /// <summary>
        /// Adds a price handler to a subject, one half of the add/remove pair used for event
        /// wiring.
        /// </summary>
        [Serializable]
        internal sealed class SubscribePriceChanged : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
        {
            /// <summary>
            /// Subject whose Changed event the handler joins.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<FSharpOption<decimal>> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribePriceChanged(MELSALIN.Common.CommonUtil.Subject<FSharpOption<decimal>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            /// <summary>
            /// Adds the handler to the subject's Changed event. UnsubscribePriceChanged must
            /// receive the same delegate to remove it.
            /// </summary>
            public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
            {
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a price handler from the same subject that SubscribePriceChanged used.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribePriceChanged : FSharpFunc<FSharpHandler<FSharpOption<decimal>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<FSharpOption<decimal>> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribePriceChanged(MELSALIN.Common.CommonUtil.Subject<FSharpOption<decimal>> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<FSharpOption<decimal>> eventDelegate)
            {
                // The removal matches by delegate, so the handler built by PriceHandlerFactory
                // must be kept to detach it.
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback of (sender, value) to the two-argument delegate shape that
        /// FSharpHandler expects.
        /// </summary>
        [Serializable]
        internal sealed class PriceChangedHandler
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback;

            public PriceChangedHandler(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, FSharpOption<decimal> delegateArg1)
            {
                // InvokeFast passes both arguments in one call when the callback supports it,
                // without building a partial closure.
                FSharpFunc<object, FSharpOption<decimal>>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds a price event handler from a curried callback. It holds no state.
        /// </summary>
        [Serializable]
        internal sealed class PriceHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>>, FSharpHandler<FSharpOption<decimal>>>
        {
            [DebuggerNonUserCode]
            internal PriceHandlerFactory()
            {
            }

            public override FSharpHandler<FSharpOption<decimal>> Invoke(FSharpFunc<object, FSharpFunc<FSharpOption<decimal>, Unit>> callback)
            {
                // Wraps the curried callback as an event handler, passing the sender and the new
                // value.
                return new FSharpHandler<FSharpOption<decimal>>(new Order2WayHelpers.PriceChangedHandler(callback).Invoke);
            }
        }

        /// <summary>
        /// Subscriber for a bool subject. It ignores the flag because setBtnEnable reads the
        /// current state itself.
        /// </summary>
        [Serializable]
        internal sealed class SetBtnEnableOnFlag : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(bool flag)
            {
                // Every change of the flag re-evaluates both buttons.
                this.@this.setBtnEnable();
                return null;
            }
        }

        /// <summary>
        /// Adds a bool handler to a subject's Changed event.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeFlagChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribeFlagChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                // The same delegate must later go to UnsubscribeFlagChanged to detach it.
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a bool handler from the subject that SubscribeFlagChanged used.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeFlagChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribeFlagChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                // The removal matches by delegate.
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried (sender, flag) callback to the two-argument delegate shape.
        /// </summary>
        [Serializable]
        internal sealed class FlagChangedHandler
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public FlagChangedHandler(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                // Both arguments are applied in one InvokeFast call.
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds a bool event handler from a curried callback. It holds no state.
        /// </summary>
        [Serializable]
        internal sealed class FlagHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal FlagHandlerFactory()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                return new FSharpHandler<bool>(new Order2WayHelpers.FlagChangedHandler(callback).Invoke);
            }
        }

        /// <summary>
        /// Account-flag subscriber. It ignores the value because setBtnEnable reads the current
        /// state itself.
        /// </summary>
        [Serializable]
        internal sealed class SetBtnEnableOnAccFlag : FSharpFunc<bool, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(bool flag)
            {
                // Every change of the account flag re-evaluates both buttons.
                this.@this.setBtnEnable();
                return null;
            }
        }

        /// <summary>
        /// Adds an account-flag handler to a bool subject's Changed event.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeAccFlagChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribeAccFlagChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                // The same delegate must later go to UnsubscribeAccFlagChanged to detach it.
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes an account-flag handler from the same subject.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeAccFlagChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<bool> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribeAccFlagChanged(MELSALIN.Common.CommonUtil.Subject<bool> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                // The removal matches by delegate.
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried (sender, flag) callback for the account flag.
        /// </summary>
        [Serializable]
        internal sealed class AccFlagChangedHandler
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public AccFlagChangedHandler(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                // Both arguments are applied in one InvokeFast call.
                FSharpFunc<object, bool>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds an account-flag handler from a curried callback. It holds no state.
        /// </summary>
        [Serializable]
        internal sealed class AccFlagHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            [DebuggerNonUserCode]
            internal AccFlagHandlerFactory()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                return new FSharpHandler<bool>(new Order2WayHelpers.AccFlagChangedHandler(callback).Invoke);
            }
        }

        /// <summary>
        /// Cash/margin subscriber. A new Sinki or Hensai choice changes which rule checkByCashMrgn
        /// applies.
        /// </summary>
        [Serializable]
        internal sealed class SetBtnEnableOnCashMrgn : FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(MELSALIN.Model.BaseDef.CashMrgn cashMrgn)
            {
                // The chosen value is not used here, because setBtnEnable reads _cMrgnSub itself.
                this.@this.setBtnEnable();
                return null;
            }
        }

        /// <summary>
        /// Adds a cash/margin handler to the subject's Changed event.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeCashMrgnChanged : FSharpFunc<FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.CashMrgn> eventTarget;

            [DebuggerNonUserCode]
            internal SubscribeCashMrgnChanged(MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.CashMrgn> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn> eventDelegate)
            {
                // The same delegate must later go to UnsubscribeCashMrgnChanged to detach it.
                this.eventTarget.Changed += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a cash/margin handler from the same subject.
        /// </summary>
        [Serializable]
        internal sealed class UnsubscribeCashMrgnChanged : FSharpFunc<FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.CashMrgn> eventTarget;

            [DebuggerNonUserCode]
            internal UnsubscribeCashMrgnChanged(MELSALIN.Common.CommonUtil.Subject<MELSALIN.Model.BaseDef.CashMrgn> eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn> eventDelegate)
            {
                // The removal matches by delegate.
                this.eventTarget.Changed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried (sender, cash/margin) callback to the two-argument delegate shape.
        /// </summary>
        [Serializable]
        internal sealed class CashMrgnChangedHandler
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, Unit>> callback;

            public CashMrgnChangedHandler(FSharpFunc<object, FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, MELSALIN.Model.BaseDef.CashMrgn delegateArg1)
            {
                // Both arguments are applied in one InvokeFast call.
                FSharpFunc<object, MELSALIN.Model.BaseDef.CashMrgn>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Builds a cash/margin event handler from a curried callback. It holds no state.
        /// </summary>
        [Serializable]
        internal sealed class CashMrgnHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, Unit>>, FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn>>
        {
            [DebuggerNonUserCode]
            internal CashMrgnHandlerFactory()
            {
            }

            public override FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn> Invoke(FSharpFunc<object, FSharpFunc<MELSALIN.Model.BaseDef.CashMrgn, Unit>> callback)
            {
                return new FSharpHandler<MELSALIN.Model.BaseDef.CashMrgn>(new Order2WayHelpers.CashMrgnChangedHandler(callback).Invoke);
            }
        }

        /// <summary>
        /// Holds the unit names, decimals, control unit and rate that both position rows share. The
        /// evaluation price, sign and position are supplied per call.
        /// </summary>
        [Serializable]
        internal sealed class PosSumDispFactory : OptimizedClosures.FSharpFunc<FSharpOption<decimal>, decimal, FSharpOption<MELSALIN.Model.CommonType.PosSum>, MELSALIN.Model.PosSumDisp>
        {
            /// <summary>
            /// Price unit text, taken from _priceUnitSSub.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string pUnitS;

            /// <summary>
            /// Quantity unit text, taken from _qtyUnitSSub.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string qUnitS;

            /// <summary>
            /// Decimal count for prices, taken from _decSub.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int decNum;

            /// <summary>
            /// Control unit of the symbol, taken from info.symbolInfo.controlUnit.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public decimal cUnit;

            /// <summary>
            /// Rate from the evaluation price. None is passed through as is.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<decimal> rateOpt;

            [DebuggerNonUserCode]
            internal PosSumDispFactory(string pUnitS, string qUnitS, int decNum, decimal cUnit, FSharpOption<decimal> rateOpt)
            {
                this.pUnitS = pUnitS;
                this.qUnitS = qUnitS;
                this.decNum = decNum;
                this.cUnit = cUnit;
                this.rateOpt = rateOpt;
            }

            /// <summary>
            /// The sign argument is -1 for the sell row and +1 for the buy row.
            /// </summary>
            public override MELSALIN.Model.PosSumDisp Invoke(FSharpOption<decimal> curPOpt, decimal sign, FSharpOption<MELSALIN.Model.CommonType.PosSum> pSumOpt)
            {
                // All formatting is done by pSumOptToD, with the shared values first and the
                // per-row values last.
                return MELSALIN.Model.Order2WayUtil.pSumOptToD(this.pUnitS, this.qUnitS, this.decNum, this.cUnit, this.rateOpt, curPOpt, sign, pSumOpt);
            }
        }

        [Serializable]
        internal sealed class ApplyPosEvalPrices : FSharpFunc<Tuple<Tuple<FSharpOption<MELSALIN.Model.CommonType.PosSum>, FSharpOption<MELSALIN.Model.CommonType.PosSum>>, FSharpOption<MELSALIN.Model.Order2WayUtil.PosEvalPrice>>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Refreshes both position display rows from the latest positions and evaluation
            /// prices. The sell row uses sign -1 and the buy row uses +1. Both rows share one
            /// factory, so they use the same units, decimals, control unit and rate.
            /// </summary>
            public override Unit Invoke(Tuple<Tuple<FSharpOption<MELSALIN.Model.CommonType.PosSum>, FSharpOption<MELSALIN.Model.CommonType.PosSum>>, FSharpOption<MELSALIN.Model.Order2WayUtil.PosEvalPrice>> posSumsAndEval)
            {
                // Item1 holds the two position options, and Item2 holds the optional evaluation
                // prices.
                Tuple<FSharpOption<MELSALIN.Model.CommonType.PosSum>, FSharpOption<MELSALIN.Model.CommonType.PosSum>> posSums = posSumsAndEval.Item1;
                FSharpOption<MELSALIN.Model.Order2WayUtil.PosEvalPrice> evalPriceOpt = posSumsAndEval.Item2;
                // The sell-side position comes first and the buy-side position second.
                FSharpOption<MELSALIN.Model.CommonType.PosSum> sellPSumOpt = posSums.Item1;
                FSharpOption<MELSALIN.Model.CommonType.PosSum> buyPSumOpt = posSums.Item2;
                // Read once here, so the check and the use below see the same info.
                FSharpOption<MELSALIN.Model.O2WayInfo> infoOpt = this.@this._oInfoOpt;
                // The displays are rewritten only when both order info and an evaluation price
                // exist. Otherwise the old rows stay, but the buttons are still re-evaluated
                // below.
                if (infoOpt != null && evalPriceOpt != null)
                {
                    MELSALIN.Model.Order2WayUtil.PosEvalPrice evalPrice = evalPriceOpt.Value;
                    MELSALIN.Model.O2WayInfo info = infoOpt.Value;
                    FSharpFunc<FSharpOption<decimal>, FSharpFunc<decimal, FSharpFunc<FSharpOption<MELSALIN.Model.CommonType.PosSum>, MELSALIN.Model.PosSumDisp>>> toDisp;
                    // Units and decimals are read from their subjects now, so they reflect the
                    // last loaded symbol.
                    string priceUnit = this.@this._priceUnitSSub.Value;
                    string qtyUnit = this.@this._qtyUnitSSub.Value;
                    int decimals = this.@this._decSub.Value;
                    decimal controlUnit = info.symbolInfo.controlUnit;
                    FSharpOption<decimal> rateOpt = evalPrice.rateOpt2;
                    // One factory serves both rows, so the two rows cannot disagree on units or
                    // rate.
                    toDisp = new Order2WayHelpers.PosSumDispFactory(priceUnit, qtyUnit, decimals, controlUnit, rateOpt);
                    // The sell row gets the sell evaluation price, sign -1 and the sell-side
                    // position.
                    this.@this._sellPSumDSub.Value = FSharpFunc<FSharpOption<decimal>, decimal>.InvokeFast<FSharpOption<MELSALIN.Model.CommonType.PosSum>, MELSALIN.Model.PosSumDisp>(toDisp, evalPrice.sellEvalPriceOpt, -1M, sellPSumOpt);
                    // The buy row gets the buy evaluation price, sign +1 and the buy-side
                    // position.
                    this.@this._buyPSumDSub.Value = FSharpFunc<FSharpOption<decimal>, decimal>.InvokeFast<FSharpOption<MELSALIN.Model.CommonType.PosSum>, MELSALIN.Model.PosSumDisp>(toDisp, evalPrice.buyEvalPriceOpt, 1M, buyPSumOpt);
                }
                // Position changes can change button coverage, so enablement is recomputed on
                // every call, not only when the displays change.
                this.@this.setBtnEnable();
                return null;
            }
        }

        [Serializable]
        internal sealed class NavToOrderList : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(object commandParameter)
            {
                // Opens the order list for this screen's commodity and ticket code. The command
                // parameter is ignored.
                return MELSALIN.Model.OrderUtil.navToOrderList<Unit>(this.@this.commodityType, this.@this.ticket.ticketCode, this.@this.postVMsg);
            }
        }

        [Serializable]
        internal sealed class RestartRequest : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(object commandParameter)
            {
                // Restarts the request without touching the stored info, so the one-time setup
                // does not run again.
                this.@this.restartReq();
                return null;
            }
        }

        [Serializable]
        internal sealed class RefreshAndRestart : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(object commandParameter)
            {
                // Set before restarting so the refresh indicator shows until
                // ProcessInitialOrderInfo clears it.
                this.@this._pullRefreshingSub.Value = true;
                // The restart comes after the flag is set, so a fast reply cannot clear the flag
                // before it is raised.
                this.@this.restartReq();
                return null;
            }
        }

        [Serializable]
        internal sealed class OpenSettings : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(object commandParameter)
            {
                // A new settings view model is made for each tap.
                MELSALIN.Model.SettingUtil.SettingVM settingVM = new MELSALIN.Model.SettingUtil.SettingVM();
                MELSALIN.Model.ViewMessage vMsg = MELSALIN.Model.ViewMessage.NewVMShowAsNavPush(settingVM);
                // The push is sent through this screen's postVMsg.
                return this.@this.postVMsg.Invoke(vMsg);
            }
        }

        [Serializable]
        internal sealed class ResetOrderInfo : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Dropping the stored info makes the next response run the one-time setup again. The
            /// overwrap stays up until that setup lowers it.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                // ProcessInitialOrderInfo tests this field for null to decide whether to run the
                // setup.
                this.@this._oInfoOpt = null;
                this.@this._overWrapSub.Value = true;
                // Restarts only after the info is cleared, so the first new reply sees no info.
                this.@this.restartReq();
                return null;
            }
        }

        [Serializable]
        internal sealed class OrderBuy : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Ignored while an order is already in progress, so repeated taps do not start a
            /// second order.
            /// </summary>
            public override Unit Invoke(object commandParameter)
            {
                // notOrdering is checked before anything is started, so a tap while ordering is
                // dropped.
                if (this.@this.notOrdering())
                {
                    // _isBuyingSub is passed so the flow sets and clears the buy side's busy flag.
                    this.@this.order(MELSALIN.Model.BaseDef.Side.Buy, this.@this._isBuyingSub);
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        [Serializable]
        internal sealed class OrderSell : FSharpFunc<object, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public override Unit Invoke(object commandParameter)
            {
                if (this.@this.notOrdering())
                {
                    // _isSellingSub is passed so the flow sets and clears the sell side's busy
                    // flag.
                    this.@this.order(MELSALIN.Model.BaseDef.Side.Sell, this.@this._isSellingSub);
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs convSAF with each token together with the reply captured when this object was made.
        /// </summary>
        [Serializable]
        internal sealed class ConvertSafJson
            : FSharpFunc<JToken, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// The reply captured at construction, passed to convSAF as its second argument.
            /// </summary>
            public JToken jObj;

            internal ConvertSafJson(MELSALIN.Model.Order2WayVM @this, JToken jObj)
            {
                this.@this = @this;
                this.jObj = jObj;
            }

            public override Unit Invoke(JToken jt)
            {
                // The token comes first and the captured reply second.
                this.@this.convSAF(jt, jObj);
                return null;
            }
        }

        /// <summary>
        /// Does nothing and returns unit, for places that need a callback with no effect.
        /// </summary>
        [Serializable]
        internal sealed class UnitFunction :
            FSharpFunc<Unit, Unit>
        {
            [DebuggerNonUserCode]
            internal UnitFunction()
            {
            }

            public override Unit Invoke(Unit unit)
            {
                return null;
            }
        }

        /// <summary>
        /// A function that always returns the captured decimal. setNBoxF receives the trading unit
        /// this way.
        /// </summary>
        [Serializable]
        internal sealed class DecimalConstant :
            FSharpFunc<Unit, decimal>
        {
            /// <summary>
            /// Value returned on every call.
            /// </summary>
            public decimal Value;

            [DebuggerNonUserCode]
            internal DecimalConstant(decimal value)
            {
                this.Value = value;
            }

            public override decimal Invoke(Unit unit)
            {
                // The unit argument is ignored.
                return this.Value;
            }
        }

        [Serializable]
        internal sealed partial class LoadAvCaps : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Capacities parsed from the last direct reply.
            /// </summary>
            public Tuple<string, string, string>[] avCaps;

            internal LoadAvCaps(MELSALIN.Model.Order2WayVM @this, Tuple<string, string, string>[] avCaps)
            {
                this.@this = @this;
                this.avCaps = avCaps;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The second capacity exists only when the array has at least two entries.
                // Otherwise nothing is written.
                if (this.avCaps.Length >= 2)
                {
                    // Second capacity holder. Its values are replaced through SetKV.
                    MELSALIN.Model.KVOwner capInfo = this.@this._avCInfo1;
                    FSharpList<Tuple<string, string>> value;
                    // Index 1 is the second capacity. Its three items go to avCapToKV in order.
                    Tuple<string, string, string> cap = this.avCaps[1];

                    value = MELSALIN.Model.OrderUtil.avCapToKV(cap.Item1, cap.Item2, cap.Item3);
                    // SetKV replaces the holder's rows with the new key/value list.
                    capInfo.SetKV(value);
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Ignores unit and returns the stored computation, serving as the second half of a bind.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithNext : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal ContinueWithNext(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs computation1 under the caller's activation and then continues with the async that
        /// part2 returns, like an F# async let!.
        /// </summary>
        [Serializable]
        internal sealed class BindFirstThen : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal BindFirstThen(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // AsyncPrimitives.Bind passes success, errors and cancellation through the same
                // activation.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class FetchSymbolInfo : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Reply node whose Symbol member is read.
            /// </summary>
            public JToken jObj;

            internal FetchSymbolInfo(MELSALIN.Model.Order2WayVM @this, JToken jObj)
            {
                this.@this = @this;
                this.jObj = jObj;
            }

            /// <summary>
            /// Flattens the Symbol object into key/value rows. Buttons are re-evaluated before the
            /// layout event fires, so the relayout sees the current enablement.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The cast assumes that Symbol is a JSON object. FlattenJson gets true and an
                // empty prefix.
                IEnumerable<Tuple<string, string>> symbolKVs = MELSALIN.Model.RestUtil.FlattenJson(true, "", (JObject)this.jObj["Symbol"]);
                // The symbol rows replace the screen's previous key/value rows.
                this.@this._kvOwner.SetKV(symbolKVs);
                this.@this.setBtnEnable();
                // The layout event fires with null, and listeners reread the screen state.
                this.@this._layoutEvt.Trigger(null);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Returns the stored computation, serving as the continuation of BindComputation.
        /// </summary>
        [Serializable]
        internal sealed class NextComputationWrapper : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal NextComputationWrapper(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs the positions part and then the symbol part under one activation.
        /// </summary>
        [Serializable]
        internal sealed class BindComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal BindComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Errors in the first computation skip the second and reach the caller's
                // activation.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class ProcessJsonResponse : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// True for a polling reply, which wraps its data in ResultList.
            /// </summary>
            public bool asPolling;

            /// <summary>
            /// The whole reply as it arrived.
            /// </summary>
            public JToken jObj;

            internal ProcessJsonResponse(MELSALIN.Model.Order2WayVM @this, bool asPolling, JToken jObj)
            {
                this.@this = @this;
                this.asPolling = asPolling;
                this.jObj = jObj;
            }

            /// <summary>
            /// Handles one response. A polling response wraps the data in ResultList and only its
            /// first entry is used. A direct response is used as it is.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                JToken root;
                if (this.asPolling)
                {
                    // A ResultList that is not an array makes the cast throw. An empty array makes
                    // First null.
                    JToken resultList = this.jObj["ResultList"];
                    root = ((JArray)resultList).First;
                }
                else
                    root = this.jObj;
                // reqSA gets the chosen root before positions and capacities are read.
                this.@this.reqSA(root);
                FSharpAsync<Unit> positionsPart;
                // Positions and available capacities are read only from a direct response. Polling
                // updates skip them and leave the last values in place.
                if (!this.asPolling)
                {
                    // posSumsParser reads PositionSummary from root, and the array becomes an F#
                    // list for the subject.
                    FSharpList<MELSALIN.Model.CommonType.PosSum> posSums = ListModule.OfArray<MELSALIN.Model.CommonType.PosSum>(MELSALIN.Model.JsonParseUtil.parse<MELSALIN.Model.CommonType.PosSum[]>(MELSALIN.Model.ModelCommonUtil.posSumsParser("PositionSummary"), root));
                    MELSALIN.Model.OrderUtil.PosSumSet posSumSet = this.@this._posSumSet;
                    // Storing the positions updates the position set's subject, which other parts
                    // of the screen read.
                    posSumSet._posSumsSub.Value = posSums;
                    // avCapsParser gives (text, text, text) triples, which are passed on to
                    // avCapToKV in that order.
                    Tuple<string, string, string>[] avCaps = MELSALIN.Model.JsonParseUtil.parse<Tuple<string, string, string>[]>(MELSALIN.Model.OrderUtil.avCapsParser, root);
                    MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner> avCapInfos = this.@this._avCapInfos;
                    // One key/value holder is made for each capacity.
                    MELSALIN.Model.KVOwner[] kvItems = MELSALIN.Model.OrderUtil.avCapsToKVItems(avCaps);
                    // The item array is replaced first and then the change event is raised, so
                    // listeners always read the new array.
                    avCapInfos._items = kvItems;
                    avCapInfos._itemsChgdEvt.Trigger(null);
                    FSharpAsync<Unit> firstCapPart;
                    // The first capacity fills _avCInfo0 and the second, in LoadAvCaps, fills
                    // _avCInfo1. With fewer entries the matching holders keep their old values.
                    if (avCaps.Length >= 1)
                    {
                        MELSALIN.Model.KVOwner capInfo = this.@this._avCInfo0;
                        Tuple<string, string, string> firstCap = avCaps[0];
                        FSharpList<Tuple<string, string>> capKVs = MELSALIN.Model.OrderUtil.avCapToKV(firstCap.Item1, firstCap.Item2, firstCap.Item3);
                        capInfo.SetKV(capKVs);
                        firstCapPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                    }
                    else
                        firstCapPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                    // Delay defers LoadAvCaps until the bind runs it, so the second capacity is
                    // written after the first.
                    FSharpAsync<Unit> secondCapPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.LoadAvCaps(this.@this, avCaps));
                    FSharpFunc<Unit, FSharpAsync<Unit>> next = new Order2WayHelpers.ContinueWithNext(secondCapPart);
                    // The first-capacity step and the second-capacity step are chained into one
                    // async.
                    positionsPart = AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindFirstThen(firstCapPart, next));
                }
                else
                    positionsPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                // The symbol part always runs after the positions part. Buttons are re-enabled
                // there against the positions just stored.
                FSharpAsync<Unit> symbolPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.FetchSymbolInfo(this.@this, root));
                // The symbol part is the continuation of the positions part.
                FSharpFunc<Unit, FSharpAsync<Unit>> afterPositions = new Order2WayHelpers.NextComputationWrapper(symbolPart);
                // The whole reply step runs as one async: positions, then capacities, then the
                // symbol rows.
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindComputation(positionsPart, afterPositions));
            }
        }

        /// <summary>
        /// Returns the stored response step, serving as the continuation after the setup.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal ReturnComputation(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs the setup part and then the response part under one activation.
        /// </summary>
        [Serializable]
        internal sealed class BindComputationAfter : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal BindComputationAfter(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // A failing setup step skips the response part.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed class ProcessInitialOrderInfo : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Passed on unchanged to ProcessJsonResponse.
            /// </summary>
            public bool asPolling;

            /// <summary>
            /// The whole reply. The setup parses info from it even when polling.
            /// </summary>
            public JToken jObj;

            internal ProcessInitialOrderInfo(MELSALIN.Model.Order2WayVM @this, bool asPolling, JToken jObj)
            {
                this.@this = @this;
                this.asPolling = asPolling;
                this.jObj = jObj;
            }

            /// <summary>
            /// Clears the pull-to-refresh flag as soon as any response arrives. The one-time setup
            /// runs only while no order info is stored, that is on the first response or after
            /// ResetOrderInfo.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                this.@this._pullRefreshingSub.Value = false;
                // The info field is null on the first reply and after ResetOrderInfo.
                bool isFirst = this.@this._oInfoOpt == null;
                FSharpAsync<Unit> initPart;
                if (isFirst)
                {
                    // initParser reads the full reply, not the ResultList entry that
                    // ProcessJsonResponse uses.
                    MELSALIN.Model.O2WayInfo info = MELSALIN.Model.JsonParseUtil.parse<MELSALIN.Model.O2WayInfo>(MELSALIN.Model.Order2WayUtil.initParser, this.jObj);
                    MELSALIN.Model.CommonType.SymbolInfo symbol = info.symbolInfo.symbolInfo;
                    FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticketRef = this.@this._ticketRef;
                    // The old ticket is read before it is replaced, so its security type and code
                    // carry over.
                    MELSALIN.Model.BaseDef.Ticket oldTicket = this.@this._ticketRef.contents;
                    // The ticket keeps its security type and code but takes the exchange kind from
                    // the loaded symbol.
                    ticketRef.contents = new MELSALIN.Model.BaseDef.Ticket(oldTicket.securityType, oldTicket.ticketCode, info.symbolInfo.symbolInfo.exchangeKind);
                    MELSALIN.Model.SymbolInfoExVM symbolInfoVM = this.@this._sInfoVM;
                    string exchangeLabel = symbol.exchangeLabel;
                    MELSALIN.Model.BaseDef.ExchangeCode exchangeKind = symbol.exchangeKind;
                    Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode> currentEx = new Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>(exchangeLabel, exchangeKind);
                    Tuple<string, MELSALIN.Model.BaseDef.ExchangeCode>[] exInfos = info.exInfos;
                    // SetEx gets the current exchange pair and the full list of exchange choices.
                    symbolInfoVM.SetEx(currentEx, exInfos);
                    // Info is stored before the overwrap is lowered and the number box is set up,
                    // so later steps in this block can rely on it.
                    this.@this._oInfoOpt = FSharpOption<MELSALIN.Model.O2WayInfo>.Some(info);
                    // The overwrap drops here, before the number box and price settings are
                    // applied below.
                    this.@this._overWrapSub.Value = false;
                    decimal tradingUnit = info.symbolInfo.tradingUnit;
                    // The trading unit is both the step and the minimum for the quantity box. For
                    // example, with a unit of 100 the box moves in 100s and starts at 100.
                    MELSALIN.Model.OrderUtil.setNBoxF(new Order2WayHelpers.DecimalConstant(tradingUnit), tradingUnit, MELSALIN.Model.ModelCommonUtil.normalMaxNum, tradingUnit, MELSALIN.Model.ModelCommonUtil.numNPadInfo.Item1, MELSALIN.Model.ModelCommonUtil.numNPadInfo.Item2, MELSALIN.Model.ModelCommonUtil.numNPadInfo.Item3, info.symbolInfo.qtyUnitName, 0, this.@this._oNumBox);
                    // numPHolder gets the same trading unit and unit name as the box itself.
                    MELSALIN.Model.OrderUtil.numPHolder(info.symbolInfo.tradingUnit, info.symbolInfo.qtyUnitName, this.@this._oNumBox);
                    // Stored for order building, which reads _expDay.
                    this.@this._expDay = info.expDay;
                    // The exchange choices are kept on the screen.
                    this.@this._exInfos = info.exInfos;
                    // Both true flags are passed to UpdSInfo as they stand, together with the
                    // loaded symbol.
                    this.@this._sInfoVM.UpdSInfo(true, true, symbol);
                    // Both price editors and _decSub take the symbol's decimal count, so
                    // PriceOrDash formats prices with the same scale.
                    this.@this._priceS._decScale = symbol.decimals;
                    this.@this._diffS._decScale = symbol.decimals;
                    this.@this._decSub.Value = symbol.decimals;
                    // Unit names feed PosSumDispFactory when the position rows are redrawn.
                    this.@this._priceUnitSSub.Value = info.symbolInfo.priceUnitName;
                    this.@this._qtyUnitSSub.Value = info.symbolInfo.qtyUnitName;
                    // Margin term choices exist only for Sinyou, so other commodities skip this
                    // step.
                    if (this.@this.commodityType == MELSALIN.Model.BaseDef.Commodity.Sinyou)
                    {
                        MELSALIN.Model.OrderUtil.MrgnTTSetV mrgnTTSetV = this.@this._mrgnTTSetV;
                        Tuple<bool, bool, bool, bool> mrgn = info.mrgn;
                        // The four margin flags and both term arrays set up the margin term
                        // choices. _reqDOpt and postVMsg are passed in as well.
                        MELSALIN.Model.OrderUtil.setMrgnTTFromInfo<MELSALIN.Model.BaseDef.AccountType>(mrgnTTSetV, mrgn.Item1, mrgn.Item2, mrgn.Item3, mrgn.Item4, info.sellMrgnTTs, info.buyMrgnTTs, this.@this.accountMarginOpt, this.@this._reqDOpt, this.@this.postVMsg);
                    }
                    // Clears the entry values before the optional prefill below.
                    this.@this.initialClearVal();
                    // Prefills one trading unit only when the environment asks for it and there is
                    // no account margin option. This runs after initialClearVal so the clear does
                    // not wipe it.
                    if (MELSALIN.Model.Environment.setUnitNumForOrd && this.@this.accountMarginOpt == null)
                    {
                        // For example, with a trading unit of 100 the quantity box starts at 100.
                        this.@this._oNumBox.NumOpt = FSharpOption<decimal>.Some(tradingUnit);
                    }
                    // The setup is synchronous, so its async part is just Zero.
                    initPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    // Later replies skip the setup entirely.
                    initPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Response handling runs after the one-time setup, so the first response is parsed
                // with the freshly stored info.
                FSharpAsync<Unit> responsePart = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.ProcessJsonResponse(this.@this, asPolling, jObj));
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new Order2WayHelpers.ReturnComputation(responsePart);
                // Setup, when it runs, completes before the reply is processed.
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindComputationAfter(initPart, next));
            }
        }

        [Serializable]
        internal sealed partial class TicketText : FSharpFunc<Unit, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            internal TicketText(MELSALIN.Model.Order2WayVM @this)
            {
                this.@this = @this;
            }

            public override string Invoke(Unit unit)
            {
                MELSALIN.Model.BaseDef.Ticket ticket = this.@this._ticketRef.contents;
                // For ticket text T, this gives "Ticket=T". It is computed anew on each call.
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>((PrintfFormat<FSharpFunc<string, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Ticket=%s")).Invoke(ticket.ToString());
            }
        }

        [Serializable]
        internal sealed partial class IsPollingFlag : FSharpFunc<Unit, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            internal IsPollingFlag(MELSALIN.Model.Order2WayVM @this)
            {
                this.@this = @this;
            }

            public override bool Invoke(Unit unit)
            {
                // Read each time the request asks, so a change of polling state takes effect on
                // the next call.
                return this.@this.asPolling();
            }
        }

        [Serializable]
        internal sealed partial class JObjFuncHandler :
            OptimizedClosures.FSharpFunc<bool, JToken, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            internal JObjFuncHandler(MELSALIN.Model.Order2WayVM @this)
            {
                this.@this = @this;
            }

            public override FSharpAsync<Unit> Invoke(bool asPolling, JToken jObj)
            {
                // Forwards the polling flag and the reply to the screen's jObjF.
                return this.@this.jObjF(asPolling, jObj);
            }
        }

        [Serializable]
        internal sealed class RequestStart : FSharpFunc<string, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Symbol sent as a fixed query parameter.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string Symbol;

            /// <summary>
            /// Retry count handed to startReq. None is passed through as is.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpOption<int> RetryCount;

            /// <summary>
            /// Request path, sent with GET.
            /// </summary>
            public string Url;

            internal RequestStart(MELSALIN.Model.Order2WayVM @this, string Symbol, FSharpOption<int> RetryCount, string Url)
            {
                this.@this = @this;
                this.Symbol = Symbol;
                this.RetryCount = RetryCount;
                this.Url = Url;
            }

            /// <summary>
            /// Starts the request and keeps its handle in _reqDOpt, so it can be disposed later.
            /// The ticket text and the polling flag are read through closures, so each call uses
            /// their current values.
            /// </summary>
            public override Unit Invoke(string uId)
            {
                // The ticket query is computed by TicketText for each call, while Symbol stays
                // fixed. The remaining flags are passed through as they stand.
                this.@this._reqDOpt = FSharpOption<IDisposable>.Some(MELSALIN.Model.RestUtil.startReq
                (
                    HttpMethod.Get,
                    this.Url,
                    MELSALIN.Model.RestUtil.QueryParam.NewQ(this.Symbol),
                    null,
                    FSharpOption<MELSALIN.Model.RestUtil.QueryParam>.Some(MELSALIN.Model.RestUtil.QueryParam.NewQF(new Order2WayHelpers.TicketText(this.@this))),
                    new Order2WayHelpers.IsPollingFlag(this.@this),
                    this.RetryCount,
                    new Order2WayHelpers.JObjFuncHandler(this.@this),
                    true,
                    new MELSALIN.Model.RestUtil.ModeFlags(false, true)
                ));
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ResetOrderingFlag : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side whose busy flag is cleared.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            internal ResetOrderingFlag(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side)
            {
                this.@this = @this;
                this.side = side;
            }

            /// <summary>
            /// Any side other than Buy clears the selling flag.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                if (this.side == MELSALIN.Model.BaseDef.Side.Buy)
                {
                    // Clears the buy side's busy flag, which lets the next buy tap through
                    // notOrdering.
                    this.@this._isBuyingSub.Value = false;
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    // Clears the selling flag for every non-Buy side.
                    this.@this._isSellingSub.Value = false;
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Runs the sleep and then the flag reset under one activation.
        /// </summary>
        [Serializable]
        internal sealed class BindWithDelay : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindWithDelay(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // A cancelled sleep skips the reset.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed class DelayedOrder : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side whose busy flag is held for the delay.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            internal DelayedOrder(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side)
            {
                this.@this = @this;
                this.side = side;
            }

            /// <summary>
            /// Keeps the side's busy flag set for 1000 ms after an order before clearing it.
            /// Together with notOrdering, this blocks a second quick tap from sending a duplicate
            /// order.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Async.Sleep waits without blocking a thread, for 1000 milliseconds.
                FSharpAsync<Unit> sleep = FSharpAsync.Sleep(1000);
                FSharpFunc<Unit, FSharpAsync<Unit>> reset = new Order2WayHelpers.ResetOrderingFlag(this.@this, side);
                // The reset runs only after the sleep finishes.
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindWithDelay(sleep, reset));
            }
        }

        [Serializable]
        internal sealed partial class AccAttrCheck : FSharpFunc<MELSALIN.Model.BaseDef.AccAttr, MELSALIN.Common.CommonUtil.Check<MELSALIN.Model.BaseDef.AccountType>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side of the order being checked.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            /// <summary>
            /// Cash/margin value taken from the checked tuple.
            /// </summary>
            public MELSALIN.Model.BaseDef.CashMrgn cashMrgn;

            /// <summary>
            /// True when the screen has no account margin option, as OrderPreconditions computes
            /// it.
            /// </summary>
            public bool useSetAccTOnGenSellOrSinHensai;

            internal AccAttrCheck(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Model.BaseDef.CashMrgn cashMrgn, bool useSetAccTOnGenSellOrSinHensai)
            {
                this.@this = @this;
                this.side = side;
                this.cashMrgn = cashMrgn;
                this.useSetAccTOnGenSellOrSinHensai = useSetAccTOnGenSellOrSinHensai;
            }

            public override MELSALIN.Common.CommonUtil.Check<MELSALIN.Model.BaseDef.AccountType> Invoke(MELSALIN.Model.BaseDef.AccAttr accAttr)
            {
                // Checks the account attribute against commodity, cash/margin, side, the
                // confirm-skip flag and the user settings. The last argument is fixed at false for
                // this screen.
                return MELSALIN.Model.OrderUtil.settingValChk<MELSALIN.Model.BaseDef.AccAttr>(this.@this.commodityType, this.cashMrgn, this.side, accAttr, this.@this._omitConfirmSub.Value, this.useSetAccTOnGenSellOrSinHensai, this.@this._setMgr.UserSetting, false);
            }
        }

        [Serializable]
        internal sealed partial class AfterOrder : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            internal AfterOrder(MELSALIN.Model.Order2WayVM @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(Unit unit)
            {
                // Runs the screen's afterOrd, the step that confirmOrOrder calls once the order
                // completes.
                this.@this.afterOrd();
                return null;
            }
        }

        /// <summary>
        /// Completes at once with unit and ends the bind chain.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccessActivation :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSuccessActivation()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Unit is null, so success carries null.
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Returns an async that finishes at once, used as the last step after confirmOrOrder.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactory :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncUnitFactory()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.AsyncSuccessActivation());
            }
        }

        /// <summary>
        /// Runs confirmOrOrder and then the immediate-success step.
        /// </summary>
        [Serializable]
        internal sealed class BindOrderAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindOrderAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Errors from the order step pass to the caller's activation unchanged.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class ExecuteOrder : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Order built and checked earlier, passed to confirmOrOrder unchanged.
            /// </summary>
            public MELSALIN.Model.OrderUtil.Order order;

            internal ExecuteOrder(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.OrderUtil.Order order)
            {
                this.@this = @this;
                this.order = order;
            }

            /// <summary>
            /// Puts up the overwrap for the whole confirm-and-send step. CancelOnOverwrap takes it
            /// down in the finally block.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // The overwrap is raised before info is read, so even the throw below leaves it up
                // until the finally step clears it.
                this.@this._overWrapSub.Value = true;
                Tuple<MELSALIN.Model.BaseDef.Commodity, string, string, string> symbolArgs;
                FSharpOption<MELSALIN.Model.O2WayInfo> infoOpt = this.@this._oInfoOpt;
                // The order needs symbol text, code and display name from the loaded info. Without
                // info this throws rather than sending an order with empty symbol data.
                if (infoOpt != null)
                {
                    MELSALIN.Model.O2WayInfo info = infoOpt.Value;
                    // The commodity type, symbol text, code text and display name are taken in
                    // that order.
                    symbolArgs = new Tuple<MELSALIN.Model.BaseDef.Commodity, string, string, string>(this.@this.commodityType, info.symbolInfo.symbolInfo.symbolText, info.symbolInfo.symbolInfo.symbolCodeText, info.symbolInfo.symbolInfo.displayName);
                }
                else
                    throw new Exception("Order2Way.order:_oInfoOpt must be some");

                // Confirmation is skipped when _omitConfirmSub is true. AfterOrder runs the
                // screen's post-order step once the order completes.
                FSharpAsync<Unit> confirm = MELSALIN.Model.OrderUtil.confirmOrOrder<MELSALIN.Model.Order2WayVM>(this.@this._omitConfirmSub.Value, this.order, symbolArgs.Item1, symbolArgs.Item2, symbolArgs.Item3, symbolArgs.Item4, MELSALIN.Model.OrderUtil.OrderSrc.NewOS2Way(this.order.side2), new Order2WayHelpers.AfterOrder(this.@this), LanguagePrimitives.IntrinsicFunctions.CheckThis<MELSALIN.Model.Order2WayVM>(this.@this.@this.contents), this.@this.postVMsg);
                // The flow ends when confirmOrOrder ends, because this step only completes.
                FSharpFunc<Unit, FSharpAsync<Unit>> done = new Order2WayHelpers.AsyncUnitFactory();
                // Confirm-or-order followed by an immediate unit.
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindOrderAsync(confirm, done));
            }
        }

        /// <summary>
        /// Returns the stored order step, serving as the continuation after the timer step.
        /// </summary>
        [Serializable]
        internal sealed class ContinueWithOrder : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation2;

            [DebuggerNonUserCode]
            internal ContinueWithOrder(FSharpAsync<Unit> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs the timer step and then the order step under one activation.
        /// </summary>
        [Serializable]
        internal sealed class BindOrderAfter : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;

            [DebuggerNonUserCode]
            internal BindOrderAfter(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        [Serializable]
        internal sealed partial class ConfirmWithRestoreTimer : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side passed to the restore timer.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            public MELSALIN.Model.OrderUtil.Order order;

            /// <summary>
            /// Token source shared with CancelOnOverwrap for this one attempt.
            /// </summary>
            public CancellationTokenSource cts;

            internal ConfirmWithRestoreTimer(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Model.OrderUtil.Order order, CancellationTokenSource cts)
            {
                this.@this = @this;
                this.side = side;
                this.order = order;
                this.cts = cts;
            }

            /// <summary>
            /// When confirmation is skipped, the restore timer starts before the order is sent, so
            /// the screen can recover even if the order never reports back. With a confirm dialog
            /// no timer is started.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                FSharpAsync<Unit> timerPart;
                if (this.@this._omitConfirmSub.Value)
                {
                    // The timer gets this attempt's token, so cancelling the token stops only this
                    // timer.
                    this.@this.startRestoreTimer(this.side, cts.Token);
                    timerPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                    timerPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                // Delay defers ExecuteOrder until the timer step has run.
                FSharpAsync<Unit> orderPart = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.ExecuteOrder(this.@this, order));
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new Order2WayHelpers.ContinueWithOrder(orderPart);
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindOrderAfter(timerPart, next));
            }
        }

        [Serializable]
        internal sealed partial class CancelOnOverwrap : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// The same source that ConfirmWithRestoreTimer gave to the timer.
            /// </summary>
            public CancellationTokenSource cts;

            internal CancelOnOverwrap(MELSALIN.Model.Order2WayVM @this, CancellationTokenSource cts)
            {
                this.@this = @this;
                this.cts = cts;
            }

            /// <summary>
            /// Runs in the finally block after the order flow. The timer token is cancelled only in
            /// the mode that started a timer, and the overwrap flag is always cleared so the screen
            /// is usable again.
            /// </summary>
            public override Unit Invoke(Unit unit)
            {
                // _omitConfirmSub is read again here, at the end of the flow.
                if (this.@this._omitConfirmSub.Value)
                {
                    // Cancel fires once. A timer that has already finished is not affected.
                    cts.Cancel();
                }
                // Cleared on every path, including exceptions in the order step.
                this.@this._overWrapSub.Value = false;
                return null;
            }
        }

        /// <summary>
        /// Runs the order body and always runs the compensation afterwards, like F# try/finally in
        /// async.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyOrder :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> compensation;

            [DebuggerNonUserCode]
            internal TryFinallyOrder(FSharpAsync<Unit> computation,
                FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;

                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // The compensation runs after success, failure or cancellation of the computation.
                return AsyncPrimitives.TryFinally<Unit>(ctxt, this.computation, this.compensation);
            }
        }

        [Serializable]
        internal sealed partial class OrderWithCancel : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public MELSALIN.Model.BaseDef.Side side;

            /// <summary>
            /// Order handed on to ConfirmWithRestoreTimer.
            /// </summary>
            public MELSALIN.Model.OrderUtil.Order order;

            internal OrderWithCancel(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Model.OrderUtil.Order order)
            {
                this.@this = @this;
                this.side = side;
                this.order = order;
            }

            /// <summary>
            /// Each order attempt gets its own CancellationTokenSource, shared between the restore
            /// timer and the cleanup. A later attempt therefore cannot cancel an earlier one's
            /// timer.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // A new source is made for each run of this async.
                CancellationTokenSource cts = new CancellationTokenSource();
                FSharpAsync<Unit> body = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.ConfirmWithRestoreTimer(this.@this, side, order, cts));
                FSharpFunc<Unit, Unit> cleanup = new Order2WayHelpers.CancelOnOverwrap(this.@this, cts);
                // The body and the cleanup share cts, so cleanup cancels the timer of this
                // attempt.
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.TryFinallyOrder(body, cleanup));
            }
        }

        [Serializable]
        internal sealed partial class DelayedOrderCall : FSharpFunc<MELSALIN.Model.OrderUtil.Order, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side passed to every attempt this object starts.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            internal DelayedOrderCall(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side)
            {
                this.@this = @this;
                this.side = side;
            }

            public override FSharpAsync<Unit> Invoke(MELSALIN.Model.OrderUtil.Order order)
            {
                // Delay builds nothing until the async runs, so every run gets a fresh token
                // source.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.OrderWithCancel(this.@this, side, order));
            }
        }

        [Serializable]
        internal sealed class PosSumBySide :
            FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpOption<MELSALIN.Model.CommonType.PosSum>>
        {
            /// <summary>
            /// Position set read at call time.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.OrderUtil.PosSumSet objectArg;

            [DebuggerNonUserCode]
            internal PosSumBySide(MELSALIN.Model.OrderUtil.PosSumSet objectArg)
            {
                this.objectArg = objectArg;
            }

            /// <summary>
            /// Looks up the position for a side on each call, so the order build sees the set's
            /// current positions.
            /// </summary>
            public override FSharpOption<MELSALIN.Model.CommonType.PosSum> Invoke(MELSALIN.Model.BaseDef.Side side)
            {
                return this.objectArg.psOptBySide(side);
            }
        }

        [Serializable]
        internal sealed class OrderTifFilter : FSharpFunc<MELSALIN.Model.OrderUtil.Order, MELSALIN.Common.CommonUtil.Check<MELSALIN.Model.OrderUtil.Order>>
        {
            /// <summary>
            /// Price put on the order. NavToOrderSetter passes the checked price here.
            /// </summary>
            public decimal Price;

            /// <summary>
            /// Time in force chosen by commodity.
            /// </summary>
            public MELSALIN.Model.BaseDef.TIForce tif;

            /// <summary>
            /// Order type chosen by commodity.
            /// </summary>
            public MELSALIN.Model.BaseDef.OrderType ordT;

            [DebuggerNonUserCode]
            internal OrderTifFilter(decimal price, MELSALIN.Model.BaseDef.TIForce tif, MELSALIN.Model.BaseDef.OrderType ordT)
            {
                this.Price = price;
                this.tif = tif;
                this.ordT = ordT;
            }

            /// <summary>
            /// Copies every field of the base order except order type, price type, price and time
            /// in force. The price type is always Sasine, so the order always carries the supplied
            /// price.
            /// </summary>
            public override MELSALIN.Common.CommonUtil.Check<MELSALIN.Model.OrderUtil.Order> Invoke(MELSALIN.Model.OrderUtil.Order baseOrder)
            {
                // check.Return always succeeds, so this step never fails the chain.
                return MELSALIN.Common.CommonUtil.check.Return<MELSALIN.Model.OrderUtil.Order>
                (
                    new MELSALIN.Model.OrderUtil.Order
                    (
                        baseOrder.execM,
                        baseOrder.ordId4,
                        baseOrder.chkInsider,
                        baseOrder.symbol2,
                        baseOrder.exchange,
                        baseOrder.securityType,
                        baseOrder.side2,
                        baseOrder.cashMargin,
                        baseOrder.marginTradeType,
                        this.ordT,
                        MELSALIN.Model.BaseDef.PriceT.Sasine,
                        this.Price,
                        baseOrder.quantity,
                        baseOrder.closePositionOpt,
                        baseOrder.triggerOpt,
                        baseOrder.timeTriggerOpt,
                        baseOrder.uTurnOpt,
                        this.tif,
                        baseOrder.expireDay,
                        baseOrder.closePositionIdsOpt,
                        baseOrder.accountType,
                        baseOrder.orderRoute
                    )
                );
            }
        }

        [Serializable]
        internal sealed partial class NavToOrderSetter : FSharpFunc<MELSALIN.Model.BaseDef.AccountType, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side of the order.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            /// <summary>
            /// Info that supplies the symbol text and exchange.
            /// </summary>
            public MELSALIN.Model.O2WayInfo oInfo;

            /// <summary>
            /// Quantity from the checked tuple.
            /// </summary>
            public decimal qty;

            /// <summary>
            /// Receives the checked price from OrderPreconditions and becomes OrderTifFilter's
            /// price.
            /// </summary>
            public decimal Qty;

            /// <summary>
            /// Cash/margin value taken from the checked tuple.
            /// </summary>
            public MELSALIN.Model.BaseDef.CashMrgn cashMrgn;

            internal NavToOrderSetter(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Model.O2WayInfo oInfo, decimal qty, decimal Qty, MELSALIN.Model.BaseDef.CashMrgn cashMrgn)
            {
                this.@this = @this;
                this.side = side;
                this.oInfo = oInfo;
                this.qty = qty;
                this.Qty = Qty;
                this.cashMrgn = cashMrgn;
            }

            /// <summary>
            /// Builds the order once the account type is known. Genbutsu and any unlisted commodity
            /// use IOC with Tuujou. Sakimono and Option use Zaraba with FAK. The base order is then
            /// rewritten by OrderTifFilter with these values.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(MELSALIN.Model.BaseDef.AccountType setV)
            {
                // Made before the order is built and used only if both checks pass.
                Order2WayHelpers.DelayedOrderCall orderCall = new Order2WayHelpers.DelayedOrderCall(this.@this, this.side);
                Tuple<MELSALIN.Model.BaseDef.OrderType, MELSALIN.Model.BaseDef.TIForce> ordTypeAndTif;
                // For example, Sakimono gives (Zaraba, FAK) and Genbutsu gives (IOC, Tuujou).
                switch (this.@this.commodityType)
                {
                    case MELSALIN.Model.BaseDef.Commodity.Genbutsu:
                        ordTypeAndTif = new Tuple<MELSALIN.Model.BaseDef.OrderType, MELSALIN.Model.BaseDef.TIForce>(MELSALIN.Model.BaseDef.OrderType.IOC, MELSALIN.Model.BaseDef.TIForce.Tuujou);
                        break;
                    case MELSALIN.Model.BaseDef.Commodity.Sakimono:
                    case MELSALIN.Model.BaseDef.Commodity.Option:
                        ordTypeAndTif = new Tuple<MELSALIN.Model.BaseDef.OrderType, MELSALIN.Model.BaseDef.TIForce>(MELSALIN.Model.BaseDef.OrderType.Zaraba, MELSALIN.Model.BaseDef.TIForce.FAK);
                        break;
                    default:
                        // Sinyou and other commodities share the Genbutsu pair.
                        ordTypeAndTif = new Tuple<MELSALIN.Model.BaseDef.OrderType, MELSALIN.Model.BaseDef.TIForce>(MELSALIN.Model.BaseDef.OrderType.IOC, MELSALIN.Model.BaseDef.TIForce.Tuujou);
                        break;
                }
                MELSALIN.Model.BaseDef.TIForce tif = ordTypeAndTif.Item2;
                MELSALIN.Model.BaseDef.OrderType ordType = ordTypeAndTif.Item1;
                MELSALIN.Common.CommonUtil.CheckBuilder check = MELSALIN.Common.CommonUtil.check;
                MELSALIN.Model.BaseDef.Commodity commodity = this.@this.commodityType;
                MELSALIN.Model.BaseDef.CashMrgn orderCashMrgn = this.cashMrgn;
                string symbol = this.oInfo.symbolInfo.symbolInfo.symbolText;
                MELSALIN.Model.BaseDef.ExchangeCode exchange = this.oInfo.symbolInfo.symbolInfo.exchangeKind;
                // The base order takes qty, while the price goes through OrderTifFilter below.
                decimal orderQty = this.qty;
                MELSALIN.Model.BaseDef.Side orderSide = this.side;
                MELSALIN.Model.BaseDef.SecT secType = this.@this.ticket.securityType;
                // expDay as stored by the one-time setup.
                int expDay = this.@this._expDay;
                // The account type chosen after the attribute check.
                MELSALIN.Model.BaseDef.AccountType accountType = setV;
                // How a position is closed comes from the commodity and the current user setting,
                // read at order time rather than when the screen loaded.
                MELSALIN.Model.BaseDef.ClosePosT closePosT = MELSALIN.Model.OrderUtil.uToClosePos(this.@this.commodityType, this.@this._setMgr.UserSetting);
                // Positions are looked up later, through PosSumBySide.
                MELSALIN.Model.OrderUtil.PosSumSet posSumSet = this.@this._posSumSet;
                // The order is sent only if both the base order build and the TIF rewrite pass
                // their checks. A failed check never reaches DelayedOrderCall.
                return MELSALIN.Model.OrderUtil.ifChkOK<MELSALIN.Model.OrderUtil.Order>(orderCall, check.Bind<MELSALIN.Model.OrderUtil.Order, MELSALIN.Model.OrderUtil.Order>(MELSALIN.Model.OrderUtil.orderBase(commodity, orderCashMrgn, symbol, exchange, orderQty, orderSide, secType, expDay, accountType, closePosT, new Order2WayHelpers.PosSumBySide(posSumSet), MELSALIN.Model.OrderUtil.mrgnTTBySide(this.@this._mrgnTTSetV, this.side), null, MELSALIN.Model.BaseDef.OrdRoute.Ord2Way), new Order2WayHelpers.OrderTifFilter(this.Qty, tif, ordType)));
            }
        }

        [Serializable]
        internal sealed partial class OrderPreconditions : FSharpFunc<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public MELSALIN.Model.BaseDef.Side side;

            internal OrderPreconditions(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side)
            {
                this.@this = @this;
                this.side = side;
            }

            /// <summary>
            /// The account type is used as set only when there is no account margin option.
            /// AccAttrCheck may send the user to the setting screen before the order is built.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn> checkedValues)
            {
                // Item1 is info, Item2 is quantity, Item3 is price and Item4 is cash/margin, as
                // TickedQtyCheck builds them.
                MELSALIN.Model.O2WayInfo info = checkedValues.Item1;
                decimal qty = checkedValues.Item2;
                decimal price = checkedValues.Item3;
                MELSALIN.Model.BaseDef.CashMrgn cashMrgn = checkedValues.Item4;
                // For example, a screen without an account margin option passes true.
                bool useSetAccT = this.@this.accountMarginOpt == null;
                // NavToOrderSetter receives both qty and price. The check decides whether the
                // order continues or the setting screen opens.
                return MELSALIN.Model.OrderUtil.navToSetIfNeedBe<MELSALIN.Model.BaseDef.AccountType>(new Order2WayHelpers.AccAttrCheck(this.@this, this.side, cashMrgn, useSetAccT), this.@this.postVMsg, new Order2WayHelpers.NavToOrderSetter(this.@this, this.side, info, qty, price, cashMrgn));
            }
        }

        /// <summary>
        /// Applies the last price argument to a curried mapper.
        /// </summary>
        [Serializable]
        internal sealed class PriceTickMapper : FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>> InnerMapper;

            [DebuggerNonUserCode]
            internal PriceTickMapper(FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>> innerMapper)
            {
                this.InnerMapper = innerMapper;
            }

            public override Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn> Invoke(FSharpOption<decimal> sellPriceOpt)
            {
                // For the failure path this call throws instead of returning a tuple.
                return this.InnerMapper.Invoke(sellPriceOpt);
            }
        }

        /// <summary>
        /// Applies the buy price and returns a stage that waits for the sell price.
        /// </summary>
        [Serializable]
        internal sealed class PriceTickMapperCurried : FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>> CurriedMapper;

            [DebuggerNonUserCode]
            internal PriceTickMapperCurried(FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>> curriedMapper)
            {
                this.CurriedMapper = curriedMapper;
            }

            public override FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>> Invoke(FSharpOption<decimal> buyPriceOpt)
            {
                // Applies the buy price first and then the sell price, matching the argument order
                // passed in by TickedQtyCheck.
                FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>> inner = this.CurriedMapper.Invoke(buyPriceOpt);
                return new Order2WayHelpers.PriceTickMapper(inner);
            }
        }

        /// <summary>
        /// Applies the side and returns a stage that waits for the two prices.
        /// </summary>
        [Serializable]
        internal sealed class PriceTickMapperBySide : FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>> SideMapper;

            [DebuggerNonUserCode]
            internal PriceTickMapperBySide(FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>> sideMapper)
            {
                this.SideMapper = sideMapper;
            }

            public override FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>> Invoke(MELSALIN.Model.BaseDef.Side side)
            {
                FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>> curried = this.SideMapper.Invoke(side);
                // The next stage takes the buy price and then the sell price.
                return new Order2WayHelpers.PriceTickMapperCurried(curried);
            }
        }

        [Serializable]
        internal sealed partial class TickedQtyCheck : FSharpFunc<decimal, MELSALIN.Common.CommonUtil.Check<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side being ordered.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.O2WayInfo orderInfo;

            internal TickedQtyCheck(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Model.O2WayInfo orderInfo)
            {
                this.@this = @this;
                this.side = side;
                this.orderInfo = orderInfo;
            }

            /// <summary>
            /// Builds the checked tuple (info, qty, price, cashMrgn) for one side. The price is the
            /// quoted price moved by the tick box count: down for Sell and up for Buy.
            /// </summary>
            public override MELSALIN.Common.CommonUtil.Check<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>> Invoke(decimal qty)
            {
                Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn> priceAndCashMrgn;
                // The tick count is cast to int, so any fractional part in the box is dropped. For
                // example, 2.7 becomes 2 ticks.
                int tickCount = (int)MELSALIN.Common.CommonUtil.someValue<decimal>(this.@this._tickNumBox.NumOpt);
                // Item1 and Item2 are the two position options of the set.
                Tuple<FSharpOption<MELSALIN.Model.CommonType.PosSum>, FSharpOption<MELSALIN.Model.CommonType.PosSum>> posSumOpts = this.@this._posSumSet._posSumOptSub.Value;
                FSharpOption<MELSALIN.Model.CommonType.PosSum> posSumOpt1 = posSumOpts.Item1;
                FSharpOption<MELSALIN.Model.CommonType.PosSum> posSumOpt2 = posSumOpts.Item2;
                // Prices are read when the check runs, not when the tap happened.
                FSharpOption<decimal> buyPriceOpt = this.@this._buyPriceOpt;
                FSharpOption<decimal> sellPriceOpt = this.@this._sellPriceOpt;

                // A Sell order starts from the sell price and moves it by minus tickCount. Its
                // cash/margin comes from the second position option, the opposite side.
                if (this.side == MELSALIN.Model.BaseDef.Side.Sell && sellPriceOpt != null)
                {
                    decimal sellPrice = sellPriceOpt.Value;
                    // For example, a tick count of 2 gives applyTick(-2, sellPrice).
                    priceAndCashMrgn = new Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>
                        (
                            this.@this.applyTick(-tickCount, sellPrice),
                            this.@this.pSumOptToCMrgn(posSumOpt2)
                        );
                }
                else if (this.side == MELSALIN.Model.BaseDef.Side.Buy && buyPriceOpt != null)
                {
                    decimal buyPrice = buyPriceOpt.Value;
                    // For example, a tick count of 2 gives applyTick(2, buyPrice).
                    priceAndCashMrgn = new Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>
                        (
                            this.@this.applyTick(tickCount, buyPrice),
                            this.@this.pSumOptToCMrgn(posSumOpt1)
                        );
                }
                else
                {
                    // Reached only when the price for the requested side is missing. It fails with
                    // a message that shows the side and both prices, instead of building an order
                    // without a price.
                    FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>> fail = PrintfModule.PrintFormatToStringThenFail
                        <FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>
                        (
                            (PrintfFormat<FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>>, Unit, string, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>)
                            new PrintfFormat<FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpFunc<FSharpOption<decimal>, FSharpFunc<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>>>, Unit, string, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>, Tuple<MELSALIN.Model.BaseDef.Side, FSharpOption<decimal>, FSharpOption<decimal>>>
                                ("price isn't set.side=%A buyPrice=%A sellPrice=%A")
                        );
                    // PrintFormatToStringThenFail throws once the side and both prices are
                    // applied, so no tuple is ever produced here.
                    priceAndCashMrgn = FSharpFunc<MELSALIN.Model.BaseDef.Side, FSharpOption<decimal>>.InvokeFast<FSharpOption<decimal>, Tuple<decimal, MELSALIN.Model.BaseDef.CashMrgn>>(new Order2WayHelpers.PriceTickMapperBySide(fail), this.side, this.@this._buyPriceOpt, this.@this._sellPriceOpt);
                }
                decimal price = priceAndCashMrgn.Item1;
                MELSALIN.Model.BaseDef.CashMrgn cashMrgn = priceAndCashMrgn.Item2;
                // check.Return wraps the tuple as a passing check.
                return MELSALIN.Common.CommonUtil.check.Return<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>>(new Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>(this.orderInfo, qty, price, cashMrgn));
            }
        }

        [Serializable]
        internal sealed partial class OrderQtyCheck : FSharpFunc<MELSALIN.Model.O2WayInfo, MELSALIN.Common.CommonUtil.Check<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            /// <summary>
            /// Side passed on to TickedQtyCheck.
            /// </summary>
            public MELSALIN.Model.BaseDef.Side side;

            internal OrderQtyCheck(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side)
            {
                this.@this = @this;
                this.side = side;
            }

            /// <summary>
            /// The info argument has already passed optChkFatal in OrderingAsync.
            /// </summary>
            public override MELSALIN.Common.CommonUtil.Check<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>> Invoke(MELSALIN.Model.O2WayInfo info)
            {
                // The quantity must be present before the tick and price step runs. The string is
                // the message shown when it is not.
                return MELSALIN.Common.CommonUtil.check.Bind<decimal, Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>>(MELSALIN.Model.OrderUtil.optChk<decimal>(this.@this._oNumBox.NumOpt, 0M, "数量を入力してください。"), new Order2WayHelpers.TickedQtyCheck(this.@this, this.side, info));
            }
        }

        /// <summary>
        /// Completes at once with unit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncSuccessActivationUnit :
            FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerNonUserCode]
            internal AsyncSuccessActivationUnit()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Unit is null, so success carries null.
                return ctxt.OnSuccess(null);
            }
        }

        /// <summary>
        /// Returns an async that finishes at once after the ordering step.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitFactoryAlt :
            FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerNonUserCode]
            internal AsyncUnitFactoryAlt()
            {
            }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.AsyncSuccessActivationUnit());
            }
        }

        /// <summary>
        /// Runs the ordering step and then the immediate-success step.
        /// </summary>
        [Serializable]
        internal sealed class BindOrderSuccess : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            [DebuggerNonUserCode]
            internal BindOrderSuccess(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Errors from the ordering step pass to the caller's activation.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class OrderingAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public MELSALIN.Model.BaseDef.Side side;

            /// <summary>
            /// Busy flag of the tapped side, either _isBuyingSub or _isSellingSub.
            /// </summary>
            public MELSALIN.Common.CommonUtil.Subject<bool> orderingSub;

            internal OrderingAsync(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Common.CommonUtil.Subject<bool> orderingSub)
            {
                this.@this = @this;
                this.side = side;
                this.orderingSub = orderingSub;
            }

            /// <summary>
            /// Sets this side's busy flag first, then checks the order info, quantity and price in
            /// that order. Only after those checks pass does it move on to the account setting and
            /// order steps.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Set before any check, so a second tap during the checks finds the side busy.
                this.orderingSub.Value = true;
                // optChkFatal fails with the name "_oInfoOpt" when there is no info.
                // OrderQtyCheck, and then OrderPreconditions, run only after all checks pass.
                FSharpAsync<Unit> ordering = MELSALIN.Model.OrderUtil.ifChkOK<Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>>(new Order2WayHelpers.OrderPreconditions(this.@this, this.side), MELSALIN.Common.CommonUtil.check.Bind<MELSALIN.Model.O2WayInfo, Tuple<MELSALIN.Model.O2WayInfo, decimal, decimal, MELSALIN.Model.BaseDef.CashMrgn>>
                (
                    MELSALIN.Model.OrderUtil.optChkFatal
                        <MELSALIN.Model.O2WayInfo
                        > (
                            this.@this._oInfoOpt,
                            "_oInfoOpt"
                        ),
                        new Order2WayHelpers.OrderQtyCheck(this.@this, this.side)
                    ));
                // Completes as soon as the ordering async does.
                FSharpFunc<Unit, FSharpAsync<Unit>> done = new Order2WayHelpers.AsyncUnitFactoryAlt();
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.BindOrderSuccess(ordering, done));
            }
        }

        /// <summary>
        /// Clears the side's busy flag. TryFinallyOrdering runs it as the compensation.
        /// </summary>
        [Serializable]
        internal sealed class ClearOrderingFlag
            : FSharpFunc<Unit, Unit>
        {
            public MELSALIN.Common.CommonUtil.Subject<bool> orderingSub;

            [DebuggerNonUserCode]
            internal ClearOrderingFlag(MELSALIN.Common.CommonUtil.Subject<bool> orderingSub)
            {
                this.orderingSub = orderingSub;
            }

            public override Unit Invoke(Unit unit)
            {
                // Runs on success, on failure and on cancellation alike.
                this.orderingSub.Value = false;
                return null;
            }
        }

        /// <summary>
        /// Runs the ordering steps and always runs the compensation afterwards.
        /// </summary>
        [Serializable]
        internal sealed class TryFinallyOrdering : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Unit> compensation;

            [DebuggerNonUserCode]
            internal TryFinallyOrdering(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
            {
                this.computation = computation;
                this.compensation = compensation;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Same try/finally form as TryFinallyOrder, but with the busy-flag cleanup.
                return AsyncPrimitives.TryFinally<Unit>(ctxt, this.computation, this.compensation);
            }
        }

        [Serializable]
        internal sealed class OrderingFlow : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MELSALIN.Model.Order2WayVM @this;

            public MELSALIN.Model.BaseDef.Side side;

            /// <summary>
            /// Flag that OrderingAsync sets and ClearOrderingFlag clears.
            /// </summary>
            public MELSALIN.Common.CommonUtil.Subject<bool> orderingSub;

            internal OrderingFlow(MELSALIN.Model.Order2WayVM @this, MELSALIN.Model.BaseDef.Side side, MELSALIN.Common.CommonUtil.Subject<bool> orderingSub)
            {
                this.@this = @this;
                this.side = side;
                this.orderingSub = orderingSub;
            }

            /// <summary>
            /// Wraps the ordering steps in try/finally so the busy flag is cleared even when a
            /// check fails or the order throws. Without this the button would stay busy.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Delay defers the flag set and the checks until the flow is run.
                FSharpAsync<Unit> ordering = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new Order2WayHelpers.OrderingAsync(this.@this, this.side, this.orderingSub));
                FSharpFunc<Unit, Unit> cleanup = new Order2WayHelpers.ClearOrderingFlag(this.orderingSub);
                // The try/finally wrapper makes the flag clear the last action of every order
                // attempt.
                return AsyncPrimitives.MakeAsync<Unit>(new Order2WayHelpers.TryFinallyOrdering(ordering, cleanup));
            }
        }
    }
}
