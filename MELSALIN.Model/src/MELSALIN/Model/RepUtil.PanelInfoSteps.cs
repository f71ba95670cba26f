/*
 * Parses the last keys of a report panel record from JSON as a chain of parsers, one per key,
 * where each step keeps every value read so far and passes it on to the next. The chain starts
 * when OrderPriceStep is invoked with the cash/margin value. It then reads "OrderPrice", "Qty",
 * "ReplacePattern", "SellingShort" and "AccountType" in that order, each through
 * JsonParseUtil.atAs, with each step joined to the next by the jparser builder's Bind.
 * "SellingShort" and "AccountType" are paired with the fallbacks 0 and AccountType.None through
 * the <|> combinator; the other keys have no fallback. BuildPanelInfo, the last step, puts all the
 * kept values into a RepPanelInfo and lifts it into the parser with Return.
 */
using System;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using BaseD = MELSALIN.Model.BaseDef;
using OrderU = MELSALIN.Model.OrderUtil;

namespace MELSALIN.Model
{
    public static partial class RepUtil
    {
        internal sealed partial class JTokenToAccType : FSharpFunc<JToken, BaseD.AccountType>
        {
            /// <summary>
            /// Converts the "AccountType" token in two steps: Newtonsoft's explicit int conversion
            /// reads the number, and a cast turns that number into the enum.
            /// </summary>
            public override BaseD.AccountType Invoke(JToken x)
            {
                // The enum cast does not check that the number is a defined member, so a value
                // such as 99 comes through as (AccountType)99 instead of failing here. A token
                // that cannot be read as an int makes the explicit conversion throw.
                return (BaseD.AccountType)(int)x;
            }
        }

        /// <summary>
        /// Last link of the chain: it holds every value parsed before AccountType plus the context
        /// values given to OrderPriceStep, and turns the account type into the finished record.
        /// </summary>
        [Serializable]
        internal sealed class BuildPanelInfo : FSharpFunc<BaseD.AccountType, JsonParseUtil.JsonParser<RepPanelInfo>>
        {
            /// <summary>
            /// The fields from symbolInfo down to priceType are context carried unchanged through
            /// every step; the fields after them hold values received or read by earlier steps.
            /// </summary>
            public OrderU.OrderSymbolInfo2 symbolInfo;
            public string expireDayCaption;
            public decimal standardPrice;
            public decimal conversionRate;
            public Tuple<decimal, decimal> limitPrice;
            public BaseD.Side side;
            public BaseD.SecT securityType;
            public string orderConditionText;
            public RepTrgOrdCond trgOrdCond;
            public BaseD.OrderType orderType;
            public BaseD.PriceT priceType;
            /// <summary>
            /// The value OrderPriceStep was invoked with, passed along unchanged.
            /// </summary>
            public BaseD.CashMrgn cashMargin;
            public decimal orderPrice;
            public decimal qty;
            /// <summary>
            /// The value read from the "ReplacePattern" key as a DiagnosticCode.
            /// </summary>
            public DiagnosticCode replacePattern;
            /// <summary>
            /// The value read from the "SellingShort" key, or the fallback 0 paired with it.
            /// </summary>
            public int sellingShort;

            /// <summary>
            /// AccountTypeStep builds this with its own fields plus the sellingShort it received.
            /// </summary>
            internal BuildPanelInfo(OrderU.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrice, BaseD.Side side, BaseD.SecT securityType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseD.OrderType orderType, BaseD.PriceT priceType, BaseD.CashMrgn cashMargin, decimal orderPrice, decimal qty, DiagnosticCode replacePattern, int sellingShort)
            {
                this.symbolInfo = symbolInfo;
                this.expireDayCaption = expireDayCaption;
                this.standardPrice = standardPrice;
                this.conversionRate = conversionRate;
                this.limitPrice = limitPrice;
                this.side = side;
                this.securityType = securityType;
                this.orderConditionText = orderConditionText;
                this.trgOrdCond = trgOrdCond;
                this.orderType = orderType;
                this.priceType = priceType;
                this.cashMargin = cashMargin;
                this.orderPrice = orderPrice;
                this.qty = qty;
                this.replacePattern = replacePattern;
                this.sellingShort = sellingShort;
            }

            /// <summary>
            /// Receives the AccountType value, the last one in the chain, so no more keys are read
            /// from here.
            /// </summary>
            public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(BaseD.AccountType accountType)
            {
                // cashMargin goes before orderType and priceType here, which follows the
                // constructor's parameter order rather than this class's field order. The three
                // have distinct enum types, so putting them in the wrong order fails to compile.
                RepPanelInfo info = new RepPanelInfo(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrice, side, securityType, orderConditionText, trgOrdCond, cashMargin, orderType, priceType, orderPrice, qty, replacePattern, sellingShort, accountType);
                // Return wraps the finished record in a parser, making it the result of the whole
                // chain.
                return JsonParseUtil.jparser.Return<RepPanelInfo>(info);
            }
        }

        /// <summary>
        /// Step that receives the SellingShort value and reads "AccountType" next.
        /// </summary>
        [Serializable]
        internal sealed class AccountTypeStep : FSharpFunc<int, JsonParseUtil.JsonParser<RepPanelInfo>>
        {
            public OrderU.OrderSymbolInfo2 symbolInfo;
            public string expireDayCaption;
            public decimal standardPrice;
            public decimal conversionRate;
            public Tuple<decimal, decimal> limitPrice;
            public BaseD.Side side;
            public BaseD.SecT securityType;
            public string orderConditionText;
            public RepTrgOrdCond trgOrdCond;
            public BaseD.OrderType orderType;
            public BaseD.PriceT priceType;
            public BaseD.CashMrgn cashMargin;
            public decimal orderPrice;
            public decimal qty;
            public DiagnosticCode replacePattern;

            /// <summary>
            /// Takes every value parsed up to ReplacePattern; sellingShort arrives later as the
            /// Invoke argument, not through the constructor.
            /// </summary>
            internal AccountTypeStep(OrderU.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrice, BaseD.Side side, BaseD.SecT securityType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseD.OrderType orderType, BaseD.PriceT priceType, BaseD.CashMrgn cashMargin, decimal orderPrice, decimal qty, DiagnosticCode replacePattern)
            {
                this.symbolInfo = symbolInfo;
                this.expireDayCaption = expireDayCaption;
                this.standardPrice = standardPrice;
                this.conversionRate = conversionRate;
                this.limitPrice = limitPrice;
                this.side = side;
                this.securityType = securityType;
                this.orderConditionText = orderConditionText;
                this.trgOrdCond = trgOrdCond;
                this.orderType = orderType;
                this.priceType = priceType;
                this.cashMargin = cashMargin;
                this.orderPrice = orderPrice;
                this.qty = qty;
                this.replacePattern = replacePattern;
            }

            /// <summary>
            /// Builds the AccountType parser with its fallback, then binds it to a BuildPanelInfo
            /// that keeps sellingShort along with the fields here.
            /// </summary>
            public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(int sellingShort)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                // atAs reads the "AccountType" key and converts its token with JTokenToAccType.
                JsonParseUtil.JsonParser<BaseD.AccountType> accountTypeParser = JsonParseUtil.atAs<BaseD.AccountType>("AccountType", new JTokenToAccType());
                // InvokeFast applies the curried <|> combinator to the parser and AccountType.None
                // in one call, so the resulting parser has None as its fallback.
                JsonParseUtil.JsonParser<BaseD.AccountType> withDefault = FSharpFunc<JsonParseUtil.JsonParser<BaseD.AccountType>, BaseD.AccountType>.InvokeFast<JsonParseUtil.JsonParser<BaseD.AccountType>>(JsonParseUtil.op_LessBarGreater<BaseD.AccountType>(), accountTypeParser, BaseD.AccountType.None);
                // Bind runs withDefault first and passes its AccountType result to
                // BuildPanelInfo.Invoke.
                return builder.Bind<BaseD.AccountType, RepPanelInfo>(withDefault, new BuildPanelInfo(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrice, side, securityType, orderConditionText, trgOrdCond, orderType, priceType, cashMargin, orderPrice, qty, replacePattern, sellingShort));
            }
        }

        /// <summary>
        /// Step that receives the ReplacePattern value and reads "SellingShort" next.
        /// </summary>
        [Serializable]
        internal sealed class SellingShortStep : FSharpFunc<DiagnosticCode, JsonParseUtil.JsonParser<RepPanelInfo>>
        {
            public OrderU.OrderSymbolInfo2 symbolInfo;
            public string expireDayCaption;
            public decimal standardPrice;
            public decimal conversionRate;
            public Tuple<decimal, decimal> limitPrice;
            public BaseD.Side side;
            public BaseD.SecT securityType;
            public string orderConditionText;
            public RepTrgOrdCond trgOrdCond;
            public BaseD.OrderType orderType;
            public BaseD.PriceT priceType;
            public BaseD.CashMrgn cashMargin;
            public decimal orderPrice;
            public decimal qty;

            /// <summary>
            /// Takes every value parsed up to Qty; replacePattern arrives as the Invoke argument.
            /// </summary>
            internal SellingShortStep(OrderU.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrice, BaseD.Side side, BaseD.SecT securityType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseD.OrderType orderType, BaseD.PriceT priceType, BaseD.CashMrgn cashMargin, decimal orderPrice, decimal qty)
            {
                this.symbolInfo = symbolInfo;
                this.expireDayCaption = expireDayCaption;
                this.standardPrice = standardPrice;
                this.conversionRate = conversionRate;
                this.limitPrice = limitPrice;
                this.side = side;
                this.securityType = securityType;
                this.orderConditionText = orderConditionText;
                this.trgOrdCond = trgOrdCond;
                this.orderType = orderType;
                this.priceType = priceType;
                this.cashMargin = cashMargin;
                this.orderPrice = orderPrice;
                this.qty = qty;
            }

            /// <summary>
            /// Builds the SellingShort parser with its fallback, then binds it to an
            /// AccountTypeStep that keeps replacePattern.
            /// </summary>
            public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(DiagnosticCode replacePattern)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                // RepUtil.JTokenToIntConverter turns the "SellingShort" token into an int.
                JsonParseUtil.JsonParser<int> sellingShortParser = JsonParseUtil.atAs<int>("SellingShort", new RepUtil.JTokenToIntConverter());
                // Uses the same curried <|> form as the AccountType step, with 0 as the fallback.
                JsonParseUtil.JsonParser<int> withDefault = FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast<JsonParseUtil.JsonParser<int>>(JsonParseUtil.op_LessBarGreater<int>(), sellingShortParser, 0);
                // The int produced here becomes the sellingShort argument of
                // AccountTypeStep.Invoke.
                return builder.Bind<int, RepPanelInfo>(withDefault, new AccountTypeStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrice, side, securityType, orderConditionText, trgOrdCond, orderType, priceType, cashMargin, orderPrice, qty, replacePattern));
            }
        }

        /// <summary>
        /// Step that receives the Qty value and reads "ReplacePattern" next.
        /// </summary>
        [Serializable]
        internal sealed class ReplacePatternStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<RepPanelInfo>>
        {
            public OrderU.OrderSymbolInfo2 symbolInfo;
            public string expireDayCaption;
            public decimal standardPrice;
            public decimal conversionRate;
            public Tuple<decimal, decimal> limitPrice;
            public BaseD.Side side;
            public BaseD.SecT securityType;
            public string orderConditionText;
            public RepTrgOrdCond trgOrdCond;
            public BaseD.OrderType orderType;
            public BaseD.PriceT priceType;
            public BaseD.CashMrgn cashMargin;
            public decimal orderPrice;

            internal ReplacePatternStep(OrderU.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrice, BaseD.Side side, BaseD.SecT securityType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseD.OrderType orderType, BaseD.PriceT priceType, BaseD.CashMrgn cashMargin, decimal orderPrice)
            {
                this.symbolInfo = symbolInfo;
                this.expireDayCaption = expireDayCaption;
                this.standardPrice = standardPrice;
                this.conversionRate = conversionRate;
                this.limitPrice = limitPrice;
                this.side = side;
                this.securityType = securityType;
                this.orderConditionText = orderConditionText;
                this.trgOrdCond = trgOrdCond;
                this.orderType = orderType;
                this.priceType = priceType;
                this.cashMargin = cashMargin;
                this.orderPrice = orderPrice;
            }

            /// <summary>
            /// Unlike the next two keys, "ReplacePattern" is not paired with a fallback, so the
            /// chain depends on what atAs does with this key's token.
            /// </summary>
            public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(decimal qty)
            {
                // JTokenToRepSJ converts the token to a DiagnosticCode.
                JsonParseUtil.JsonParser<DiagnosticCode> replacePatternParser = JsonParseUtil.atAs<DiagnosticCode>("ReplacePattern", new JTokenToRepSJ());
                // Bind passes the DiagnosticCode to SellingShortStep.Invoke as replacePattern, and
                // SellingShortStep also keeps the qty received here.
                return JsonParseUtil.jparser.Bind<DiagnosticCode, RepPanelInfo>(replacePatternParser, new SellingShortStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrice, side, securityType, orderConditionText, trgOrdCond, orderType, priceType, cashMargin, orderPrice, qty));
            }
        }

        /// <summary>
        /// Step that receives the OrderPrice value and reads "Qty" next.
        /// </summary>
        [Serializable]
        internal sealed class QtyStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<RepPanelInfo>>
        {
            public OrderU.OrderSymbolInfo2 symbolInfo;
            public string expireDayCaption;
            public decimal standardPrice;
            public decimal conversionRate;
            public Tuple<decimal, decimal> limitPrice;
            public BaseD.Side side;
            public BaseD.SecT securityType;
            public string orderConditionText;
            public RepTrgOrdCond trgOrdCond;
            public BaseD.OrderType orderType;
            public BaseD.PriceT priceType;
            public BaseD.CashMrgn cashMargin;

            internal QtyStep(OrderU.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrice, BaseD.Side side, BaseD.SecT securityType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseD.OrderType orderType, BaseD.PriceT priceType, BaseD.CashMrgn cashMargin)
            {
                this.symbolInfo = symbolInfo;
                this.expireDayCaption = expireDayCaption;
                this.standardPrice = standardPrice;
                this.conversionRate = conversionRate;
                this.limitPrice = limitPrice;
                this.side = side;
                this.securityType = securityType;
                this.orderConditionText = orderConditionText;
                this.trgOrdCond = trgOrdCond;
                this.orderType = orderType;
                this.priceType = priceType;
                this.cashMargin = cashMargin;
            }

            /// <summary>
            /// orderPrice is not used here; it is only passed on to ReplacePatternStep.
            /// </summary>
            public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(decimal orderPrice)
            {
                // Qty uses JTokenToDecimalFourth while OrderPrice uses JTokenToDecimalThird, so
                // the two decimals go through different converters.
                JsonParseUtil.JsonParser<decimal> qtyParser = JsonParseUtil.atAs<decimal>("Qty", new JTokenToDecimalFourth());
                // The qty decimal read here becomes the argument of ReplacePatternStep.Invoke.
                return JsonParseUtil.jparser.Bind<decimal, RepPanelInfo>(qtyParser, new ReplacePatternStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrice, side, securityType, orderConditionText, trgOrdCond, orderType, priceType, cashMargin, orderPrice));
            }
        }

        /// <summary>
        /// First link of the chain: it is built with the context values, receives the cash/margin
        /// value and reads "OrderPrice".
        /// </summary>
        [Serializable]
        internal sealed class OrderPriceStep : FSharpFunc<BaseD.CashMrgn, JsonParseUtil.JsonParser<RepPanelInfo>>
        {
            public OrderU.OrderSymbolInfo2 symbolInfo;
            public string expireDayCaption;
            public decimal standardPrice;
            public decimal conversionRate;
            public Tuple<decimal, decimal> limitPrice;
            public BaseD.Side side;
            public BaseD.SecT securityType;
            public string orderConditionText;
            public RepTrgOrdCond trgOrdCond;
            public BaseD.OrderType orderType;
            public BaseD.PriceT priceType;

            /// <summary>
            /// Each step keeps one more field than the one before it: this class holds eleven,
            /// QtyStep twelve, ReplacePatternStep thirteen, SellingShortStep fourteen,
            /// AccountTypeStep fifteen and BuildPanelInfo sixteen. A key inserted mid-chain must
            /// therefore be carried as a field by every step after it.
            /// </summary>
            internal OrderPriceStep(OrderU.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrice, BaseD.Side side, BaseD.SecT securityType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseD.OrderType orderType, BaseD.PriceT priceType)
            {
                this.symbolInfo = symbolInfo;
                this.expireDayCaption = expireDayCaption;
                this.standardPrice = standardPrice;
                this.conversionRate = conversionRate;
                this.limitPrice = limitPrice;
                this.side = side;
                this.securityType = securityType;
                this.orderConditionText = orderConditionText;
                this.trgOrdCond = trgOrdCond;
                this.orderType = orderType;
                this.priceType = priceType;
            }

            /// <summary>
            /// cashMargin is not parsed here; it comes in as the argument and is kept for the later
            /// steps.
            /// </summary>
            public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(BaseD.CashMrgn cashMargin)
            {
                // JTokenToDecimalThird converts the "OrderPrice" token to a decimal.
                JsonParseUtil.JsonParser<decimal> orderPriceParser = JsonParseUtil.atAs<decimal>("OrderPrice", new JTokenToDecimalThird());
                // QtyStep keeps cashMargin along with the context values, and Bind hands it the
                // orderPrice read here.
                return JsonParseUtil.jparser.Bind<decimal, RepPanelInfo>(orderPriceParser, new QtyStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrice, side, securityType, orderConditionText, trgOrdCond, orderType, priceType, cashMargin));
            }
        }
    }
}
