/*
 * Builds two JSON parsers as chains of F# closures, one yielding a CommonType.Ordering and one a
 * CommonType.PosSum, with each closure written out as an explicit FSharpFunc subclass. Each step
 * class holds the values read so far. Its Invoke receives the next value, binds a reader for one
 * more JSON field through jparser.Bind, and hands everything to a fresh instance of the following
 * step. For an order the fields are read as CashMargin, Side, AccountType, MarginTradeType,
 * OrderPrice, LeavesQty, IsActive, and the last step returns the finished record. For a position
 * they run LeavesQty, HoldQty, PositionPrice, TotalPositionValue. The small JToken converters
 * below the steps cast one token to an enum or a decimal; the four Pos ones are the readers in the
 * position chain.
 */
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        /// <summary>
        /// Last step of the order chain: it receives IsActive and builds the Ordering from the
        /// seven values carried in its fields, reading no more JSON.
        /// </summary>
        [Serializable]
        internal sealed class OrderingFinalizer : FSharpFunc<bool, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            /// <summary>
            /// Values parsed by earlier steps; each step class repeats the set gathered so far, one
            /// more per step, so adding a field to Ordering means threading it through every step
            /// class between where it is read and here.
            /// </summary>
            public string id;
            public BaseDef.CashMrgn cashMargin;
            public BaseDef.Side side;
            public BaseDef.AccountType accountType;
            public BaseDef.MarginTerm marginTerm;
            public decimal price;
            public decimal leavesQty;

            internal OrderingFinalizer(string id, BaseDef.CashMrgn cashMargin, BaseDef.Side side, BaseDef.AccountType accountType, BaseDef.MarginTerm marginTerm, decimal price, decimal leavesQty)
            {
                this.id = id;
                this.cashMargin = cashMargin;
                this.side = side;
                this.accountType = accountType;
                this.marginTerm = marginTerm;
                this.price = price;
                this.leavesQty = leavesQty;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(bool isActive)
            {
                // A price of exactly 0 marks the order as Nariyuki and any other value as Sasine;
                // e.g. OrderPrice 0 gives Nariyuki with price 0, while 1520.5 gives Sasine with
                // price 1520.5, and the price is stored either way.
                var priceType = price == 0m ? BaseDef.PriceT.Nariyuki : BaseDef.PriceT.Sasine;
                // Ordering takes its arguments in a different order from the parse order
                // (accountType before cashMargin, marginTerm before side), so keep positions
                // aligned when editing; Return wraps the record in a parser that reads nothing.
                return JsonParseUtil.jparser.Return(new CommonType.Ordering(id, accountType, cashMargin, marginTerm, side, priceType, price, leavesQty, isActive));
            }
        }

        /// <summary>
        /// Receives LeavesQty and reads IsActive through BoolConverter before handing the boolean
        /// to OrderingFinalizer.
        /// </summary>
        [Serializable]
        internal sealed class OrderIsActiveStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            public string id;
            public BaseDef.CashMrgn cashMargin;
            public BaseDef.Side side;
            public BaseDef.AccountType accountType;
            public BaseDef.MarginTerm marginTerm;
            public decimal price;

            internal OrderIsActiveStep(string id, BaseDef.CashMrgn cashMargin, BaseDef.Side side, BaseDef.AccountType accountType, BaseDef.MarginTerm marginTerm, decimal price)
            {
                this.id = id;
                this.cashMargin = cashMargin;
                this.side = side;
                this.accountType = accountType;
                this.marginTerm = marginTerm;
                this.price = price;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(decimal leavesQty)
            {
                // Bind runs the IsActive read first and only then calls the finalizer with its
                // result; each Invoke builds a fresh finalizer, so one parse's values never land
                // in another parse's closure.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("IsActive", new BoolConverter()),
                    new OrderingFinalizer(id, cashMargin, side, accountType, marginTerm, price, leavesQty));
            }
        }

        /// <summary>
        /// Receives the order price and reads LeavesQty with DecimalTokenConverter, a different
        /// converter from the DecimalConverter used for OrderPrice.
        /// </summary>
        [Serializable]
        internal sealed class OrderLeavesQtyStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            public string id;
            public BaseDef.CashMrgn cashMargin;
            public BaseDef.Side side;
            public BaseDef.AccountType accountType;
            public BaseDef.MarginTerm marginTerm;

            internal OrderLeavesQtyStep(string id, BaseDef.CashMrgn cashMargin, BaseDef.Side side, BaseDef.AccountType accountType, BaseDef.MarginTerm marginTerm)
            {
                this.id = id;
                this.cashMargin = cashMargin;
                this.side = side;
                this.accountType = accountType;
                this.marginTerm = marginTerm;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(decimal price)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("LeavesQty", new DecimalTokenConverter()),
                    new OrderIsActiveStep(id, cashMargin, side, accountType, marginTerm, price));
            }
        }

        /// <summary>
        /// Receives the margin term and reads OrderPrice; like the other steps it is named for the
        /// value it reads next, not for the one passed to Invoke.
        /// </summary>
        [Serializable]
        internal sealed class OrderPriceStep : FSharpFunc<BaseDef.MarginTerm, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            public string id;
            public BaseDef.CashMrgn cashMargin;
            public BaseDef.Side side;
            public BaseDef.AccountType accountType;

            internal OrderPriceStep(string id, BaseDef.CashMrgn cashMargin, BaseDef.Side side, BaseDef.AccountType accountType)
            {
                this.id = id;
                this.cashMargin = cashMargin;
                this.side = side;
                this.accountType = accountType;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(BaseDef.MarginTerm marginTerm)
            {
                // The value read here later decides the price type in OrderingFinalizer, so any
                // change in what DecimalConverter yields for a zero or empty price changes that
                // choice.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("OrderPrice", new DecimalConverter()),
                    new OrderLeavesQtyStep(id, cashMargin, side, accountType, marginTerm));
            }
        }

        /// <summary>
        /// Receives the account type and reads MarginTradeType through MarginTradeTypeReader,
        /// yielding the margin term that OrderPriceStep takes.
        /// </summary>
        [Serializable]
        internal sealed class OrderMarginTradeStep : FSharpFunc<BaseDef.AccountType, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            public string id;
            public BaseDef.CashMrgn cashMargin;
            public BaseDef.Side side;

            internal OrderMarginTradeStep(string id, BaseDef.CashMrgn cashMargin, BaseDef.Side side)
            {
                this.id = id;
                this.cashMargin = cashMargin;
                this.side = side;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(BaseDef.AccountType accountType)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("MarginTradeType", new MarginTradeTypeReader()),
                    new OrderPriceStep(id, cashMargin, side, accountType));
            }
        }

        /// <summary>
        /// Receives the side and reads AccountType through AccTConverter.
        /// </summary>
        [Serializable]
        internal sealed class OrderAccountTypeStep : FSharpFunc<BaseDef.Side, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            public string id;
            public BaseDef.CashMrgn cashMargin;

            internal OrderAccountTypeStep(string id, BaseDef.CashMrgn cashMargin)
            {
                this.id = id;
                this.cashMargin = cashMargin;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(BaseDef.Side side)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("AccountType", new AccTConverter()),
                    new OrderMarginTradeStep(id, cashMargin, side));
            }
        }

        /// <summary>
        /// Holds only the id; receives the cash-margin value and reads Side through SideConverter.
        /// </summary>
        [Serializable]
        internal sealed class OrderSideStep : FSharpFunc<BaseDef.CashMrgn, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            public string id;

            internal OrderSideStep(string id)
            {
                this.id = id;
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(BaseDef.CashMrgn cashMargin)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("Side", new SideConverter()),
                    new OrderAccountTypeStep(id, cashMargin));
            }
        }

        /// <summary>
        /// Entry to the order chain: invoked with an id obtained before it, it starts the JSON
        /// reads with CashMargin, and since it carries no state one instance can serve every parse.
        /// </summary>
        [Serializable]
        internal sealed class OrderCashMarginStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.Ordering>>
        {
            internal OrderCashMarginStep()
            {
            }

            public override JsonParseUtil.JsonParser<CommonType.Ordering> Invoke(string id)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("CashMargin", new CashMarginReader()),
                    new OrderSideStep(id));
            }
        }

        /// <summary>
        /// Casts the token to int and then to the enum without a range check, so an integer with no
        /// matching member still yields an AccountType value; a token Newtonsoft cannot convert to
        /// int makes the cast throw.
        /// </summary>
        [Serializable]
        internal sealed class AccountTypeConverter : FSharpFunc<JToken, BaseDef.AccountType>
        {
            internal AccountTypeConverter()
            {
            }

            public override BaseDef.AccountType Invoke(JToken token)
            {
                return (BaseDef.AccountType)(int)token;
            }
        }

        /// <summary>
        /// Reads the token as an int and maps it through toSideNoneAsBuy rather than with a plain
        /// enum cast as the neighbouring converters do.
        /// </summary>
        [Serializable]
        internal sealed class SideConverter2 : FSharpFunc<JToken, BaseDef.Side>
        {
            internal SideConverter2()
            {
            }

            public override BaseDef.Side Invoke(JToken token)
            {
                return toSideNoneAsBuy((int)token);
            }
        }

        /// <summary>
        /// Same int-to-enum cast as AccountTypeConverter, for the margin term, with the same lack
        /// of a range check.
        /// </summary>
        [Serializable]
        internal sealed class MarginTradeTypeConverter : FSharpFunc<JToken, BaseDef.MarginTerm>
        {
            internal MarginTradeTypeConverter()
            {
            }

            public override BaseDef.MarginTerm Invoke(JToken token)
            {
                return (BaseDef.MarginTerm)(int)token;
            }
        }

        /// <summary>
        /// The four Pos converters are identical decimal casts, one class per position field; a
        /// token Newtonsoft cannot convert to decimal, such as a non-numeric string, makes the cast
        /// throw.
        /// </summary>
        [Serializable]
        internal sealed class PosLeavesQtyConverter : FSharpFunc<JToken, decimal>
        {
            internal PosLeavesQtyConverter()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        [Serializable]
        internal sealed class PosHoldQtyConverter : FSharpFunc<JToken, decimal>
        {
            internal PosHoldQtyConverter()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        [Serializable]
        internal sealed class PosPriceConverter : FSharpFunc<JToken, decimal>
        {
            internal PosPriceConverter()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        [Serializable]
        internal sealed class PosTotalValueConverter : FSharpFunc<JToken, decimal>
        {
            internal PosTotalValueConverter()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Last step of the position chain: it receives the total value and returns the PosSum
        /// without reading further.
        /// </summary>
        [Serializable]
        internal sealed class PosSumFinalizer : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            public BaseDef.AccountType accountType;
            public BaseDef.Side side;
            public BaseDef.MarginTerm marginTerm;
            public decimal leavesQty;
            public decimal holdQty;
            public decimal price;

            internal PosSumFinalizer(BaseDef.AccountType accountType, BaseDef.Side side, BaseDef.MarginTerm marginTerm, decimal leavesQty, decimal holdQty, decimal price)
            {
                this.accountType = accountType;
                this.side = side;
                this.marginTerm = marginTerm;
                this.leavesQty = leavesQty;
                this.holdQty = holdQty;
                this.price = price;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(decimal totalValue)
            {
                // PosSum takes totalValue before price, the reverse of the order in which they are
                // read; both are decimals, so swapping them would still compile.
                return JsonParseUtil.jparser.Return(new CommonType.PosSum(accountType, side, marginTerm, leavesQty, holdQty, totalValue, price));
            }
        }

        /// <summary>
        /// Receives the position price and reads TotalPositionValue.
        /// </summary>
        [Serializable]
        internal sealed class PosTotalValueStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            public BaseDef.AccountType accountType;
            public BaseDef.Side side;
            public BaseDef.MarginTerm marginTerm;
            public decimal leavesQty;
            public decimal holdQty;

            internal PosTotalValueStep(BaseDef.AccountType accountType, BaseDef.Side side, BaseDef.MarginTerm marginTerm, decimal leavesQty, decimal holdQty)
            {
                this.accountType = accountType;
                this.side = side;
                this.marginTerm = marginTerm;
                this.leavesQty = leavesQty;
                this.holdQty = holdQty;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(decimal price)
            {
                var totalValueParser = JsonParseUtil.atAs("TotalPositionValue", new PosTotalValueConverter());
                // Rather than binding the field reader directly as the LeavesQty and HoldQty steps
                // do, combines it with 0 through JsonParseUtil's <|> operator, which takes 0 as
                // the alternative value; InvokeFast applies the curried operator to both arguments
                // in one call.
                var totalValueOrZero = FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<decimal>(), totalValueParser, 0m);
                return JsonParseUtil.jparser.Bind(
                    totalValueOrZero,
                    new PosSumFinalizer(accountType, side, marginTerm, leavesQty, holdQty, price));
            }
        }

        /// <summary>
        /// Receives HoldQty and reads PositionPrice the same way as the total value, paired with 0
        /// as the alternative.
        /// </summary>
        [Serializable]
        internal sealed class PosPriceStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            public BaseDef.AccountType accountType;
            public BaseDef.Side side;
            public BaseDef.MarginTerm marginTerm;
            public decimal leavesQty;

            internal PosPriceStep(BaseDef.AccountType accountType, BaseDef.Side side, BaseDef.MarginTerm marginTerm, decimal leavesQty)
            {
                this.accountType = accountType;
                this.side = side;
                this.marginTerm = marginTerm;
                this.leavesQty = leavesQty;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(decimal holdQty)
            {
                var priceParser = JsonParseUtil.atAs("PositionPrice", new PosPriceConverter());
                var priceOrZero = FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast(
                    JsonParseUtil.op_LessBarGreater<decimal>(), priceParser, 0m);
                return JsonParseUtil.jparser.Bind(
                    priceOrZero,
                    new PosTotalValueStep(accountType, side, marginTerm, leavesQty, holdQty));
            }
        }

        /// <summary>
        /// Receives LeavesQty and reads HoldQty with a plain bind, with no alternative value.
        /// </summary>
        [Serializable]
        internal sealed class PosHoldQtyStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            public BaseDef.AccountType accountType;
            public BaseDef.Side side;
            public BaseDef.MarginTerm marginTerm;

            internal PosHoldQtyStep(BaseDef.AccountType accountType, BaseDef.Side side, BaseDef.MarginTerm marginTerm)
            {
                this.accountType = accountType;
                this.side = side;
                this.marginTerm = marginTerm;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(decimal leavesQty)
            {
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("HoldQty", new PosHoldQtyConverter()),
                    new PosPriceStep(accountType, side, marginTerm, leavesQty));
            }
        }

        /// <summary>
        /// Start of the position chain: account type and side come in at construction, the margin
        /// term arrives through Invoke, and LeavesQty is the first field read.
        /// </summary>
        [Serializable]
        internal sealed class PosLeavesQtyStep : FSharpFunc<BaseDef.MarginTerm, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            public BaseDef.AccountType accountType;
            public BaseDef.Side side;

            internal PosLeavesQtyStep(BaseDef.AccountType accountType, BaseDef.Side side)
            {
                this.accountType = accountType;
                this.side = side;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(BaseDef.MarginTerm marginTerm)
            {
                // LeavesQty here uses PosLeavesQtyConverter, a direct decimal cast, unlike the
                // DecimalTokenConverter that reads the order's LeavesQty.
                return JsonParseUtil.jparser.Bind(
                    JsonParseUtil.atAs("LeavesQty", new PosLeavesQtyConverter()),
                    new PosHoldQtyStep(accountType, side, marginTerm));
            }
        }

        [Serializable]
        internal sealed partial class MarginTradeTypeSumParser : FSharpFunc<BaseDef.Side, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            /// <summary>
            /// Account type fixed when this function is built; the function itself takes a Side,
            /// the same pair that PosLeavesQtyStep is constructed with.
            /// </summary>
            public BaseDef.AccountType accountType;

            internal MarginTradeTypeSumParser(BaseDef.AccountType accountType)
            {
                this.accountType = accountType;
            }
        }
    }
}
