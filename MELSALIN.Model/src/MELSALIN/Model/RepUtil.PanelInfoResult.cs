/*
 * Reads a replace-order panel response from JSON as a chain of parser steps built on
 * JsonParseUtil.jparser. ResultSelector branches on an integer result code: zero parses the
 * ReplaceContents object into a Success, and any other value reads Message into an Error. Each
 * *Step class is one link of a chain that starts at ExpireDayCaptionStep. Its Invoke receives the
 * value parsed by the previous link, passes it and every earlier value to the next link's
 * constructor, and binds that link to the parser for the next JSON property. Converter classes
 * turn JTokens into ints and strings, and two check classes carry an order type and replace
 * request toward price-based replace updates.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;

namespace MELSALIN.Model
{
  public static partial class RepUtil
  {
    /// <summary>
    /// Final link of the chain: receives the parsed PriceType, reads CashMargin with
    /// JTokenToCashMargin, and hands all ten captured values plus priceType to
    /// RepUtil.OrderPriceStep, which continues the parse from the cash-margin value.
    /// </summary>
    [Serializable]
    internal sealed class CashMarginStep : FSharpFunc<BaseDef.PriceT, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      /// <summary>
      /// Public fields set only by the constructor. Constructor arguments must stay in the same
      /// order as the next link's parameters, because standardPrice and conversionRate are both
      /// decimal and expireDayCaption and orderConditionText are both string, so a swapped pair
      /// would still compile.
      /// </summary>
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;
      public Tuple<decimal, decimal> limitPrices;
      public BaseDef.Side side;
      public BaseDef.SecT secType;
      public string orderConditionText;
      public RepTrgOrdCond trgOrdCond;
      public BaseDef.OrderType ordType;

      internal CashMarginStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrices, BaseDef.Side side, BaseDef.SecT secType, string orderConditionText, RepTrgOrdCond trgOrdCond, BaseDef.OrderType ordType)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
        this.limitPrices = limitPrices;
        this.side = side;
        this.secType = secType;
        this.orderConditionText = orderConditionText;
        this.trgOrdCond = trgOrdCond;
        this.ordType = ordType;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(BaseDef.PriceT priceType)
      {
        return JsonParseUtil.jparser.Bind<BaseDef.CashMrgn, RepPanelInfo>(JsonParseUtil.atAs<BaseDef.CashMrgn>("CashMargin", new RepUtil.JTokenToCashMargin()), new RepUtil.OrderPriceStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices, side, secType, orderConditionText, trgOrdCond, ordType, priceType));
      }
    }

    /// <summary>
    /// Receives the parsed OrdType, reads PriceType with JTokenToPriceType2, and passes ordType on
    /// as the last constructor argument of CashMarginStep.
    /// </summary>
    [Serializable]
    internal sealed class PriceTypeStep : FSharpFunc<BaseDef.OrderType, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;
      public Tuple<decimal, decimal> limitPrices;
      public BaseDef.Side side;
      public BaseDef.SecT secType;
      public string orderConditionText;
      public RepTrgOrdCond trgOrdCond;

      internal PriceTypeStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrices, BaseDef.Side side, BaseDef.SecT secType, string orderConditionText, RepTrgOrdCond trgOrdCond)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
        this.limitPrices = limitPrices;
        this.side = side;
        this.secType = secType;
        this.orderConditionText = orderConditionText;
        this.trgOrdCond = trgOrdCond;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(BaseDef.OrderType ordType)
      {
        // The step's argument is stored in the next link's fields rather than here, which is how
        // each value stays available until the whole panel is assembled.
        return JsonParseUtil.jparser.Bind<BaseDef.PriceT, RepPanelInfo>(JsonParseUtil.atAs<BaseDef.PriceT>("PriceType", new RepUtil.JTokenToPriceType2()), new RepUtil.CashMarginStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices, side, secType, orderConditionText, trgOrdCond, ordType));
      }
    }

    /// <summary>
    /// Receives the parsed trigger condition, reads OrdType with JTokenToOrdType, and continues
    /// with PriceTypeStep.
    /// </summary>
    [Serializable]
    internal sealed class OrdTypeStep : FSharpFunc<RepTrgOrdCond, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;
      public Tuple<decimal, decimal> limitPrices;
      public BaseDef.Side side;
      public BaseDef.SecT secType;
      public string orderConditionText;

      internal OrdTypeStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrices, BaseDef.Side side, BaseDef.SecT secType, string orderConditionText)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
        this.limitPrices = limitPrices;
        this.side = side;
        this.secType = secType;
        this.orderConditionText = orderConditionText;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(RepTrgOrdCond trgOrdCond)
      {
        return JsonParseUtil.jparser.Bind<BaseDef.OrderType, RepPanelInfo>(JsonParseUtil.atAs<BaseDef.OrderType>("OrdType", new RepUtil.JTokenToOrdType()), new RepUtil.PriceTypeStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices, side, secType, orderConditionText, trgOrdCond));
      }
    }

    /// <summary>
    /// Receives the OrderConditionText string and continues with OrdTypeStep.
    /// </summary>
    [Serializable]
    internal sealed class TrgOrdCondStep : FSharpFunc<string, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;
      public Tuple<decimal, decimal> limitPrices;
      public BaseDef.Side side;
      public BaseDef.SecT secType;

      internal TrgOrdCondStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrices, BaseDef.Side side, BaseDef.SecT secType)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
        this.limitPrices = limitPrices;
        this.side = side;
        this.secType = secType;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(string orderConditionText)
      {
        // OrderConditionWithTrigger is read with parseAt and RepUtil.trgOrdCondParser, a full
        // sub-parser, instead of atAs with a single token converter like the neighbouring steps.
        return JsonParseUtil.jparser.Bind<RepTrgOrdCond, RepPanelInfo>(JsonParseUtil.parseAt<RepTrgOrdCond>("OrderConditionWithTrigger", RepUtil.trgOrdCondParser), new RepUtil.OrdTypeStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices, side, secType, orderConditionText));
      }
    }

    /// <summary>
    /// Receives the parsed security type and reads OrderConditionText as a string through
    /// JTokenToStringConverter, which turns a null token into an empty string, before moving on to
    /// TrgOrdCondStep.
    /// </summary>
    [Serializable]
    internal sealed class OrderConditionTextStep : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;
      public Tuple<decimal, decimal> limitPrices;
      public BaseDef.Side side;

      internal OrderConditionTextStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrices, BaseDef.Side side)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
        this.limitPrices = limitPrices;
        this.side = side;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(BaseDef.SecT secType)
      {
        return JsonParseUtil.jparser.Bind<string, RepPanelInfo>(JsonParseUtil.atAs<string>("OrderConditionText", new RepUtil.JTokenToStringConverter()), new RepUtil.TrgOrdCondStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices, side, secType));
      }
    }

    /// <summary>
    /// Receives the parsed Side, reads SecurityType with JTokenToSecurityType, and continues with
    /// OrderConditionTextStep.
    /// </summary>
    [Serializable]
    internal sealed class SecurityTypeStep : FSharpFunc<BaseDef.Side, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;
      public Tuple<decimal, decimal> limitPrices;

      internal SecurityTypeStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate, Tuple<decimal, decimal> limitPrices)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
        this.limitPrices = limitPrices;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(BaseDef.Side side)
      {
        return JsonParseUtil.jparser.Bind<BaseDef.SecT, RepPanelInfo>(JsonParseUtil.atAs<BaseDef.SecT>("SecurityType", new RepUtil.JTokenToSecurityType()), new RepUtil.OrderConditionTextStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices, side));
      }
    }

    /// <summary>
    /// Receives the limit-price pair produced by OrderUtil.pLimitParser, reads Side with
    /// JTokenToSide, and continues with SecurityTypeStep.
    /// </summary>
    [Serializable]
    internal sealed class SideStep : FSharpFunc<Tuple<decimal, decimal>, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;
      public decimal conversionRate;

      internal SideStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice, decimal conversionRate)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
        this.conversionRate = conversionRate;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(Tuple<decimal, decimal> limitPrices)
      {
        return JsonParseUtil.jparser.Bind<BaseDef.Side, RepPanelInfo>(JsonParseUtil.atAs<BaseDef.Side>("Side", new RepUtil.JTokenToSide()), new RepUtil.SecurityTypeStep(symbolInfo, expireDayCaption, standardPrice, conversionRate, limitPrices));
      }
    }

    /// <summary>
    /// Receives the currency conversion rate and runs OrderUtil.pLimitParser, which yields a pair
    /// of decimals instead of one named property, then continues with SideStep.
    /// </summary>
    [Serializable]
    internal sealed class LimitPriceStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;
      public decimal standardPrice;

      internal LimitPriceStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption, decimal standardPrice)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
        this.standardPrice = standardPrice;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(decimal conversionRate)
      {
        return JsonParseUtil.jparser.Bind<Tuple<decimal, decimal>, RepPanelInfo>(OrderUtil.pLimitParser, new RepUtil.SideStep(symbolInfo, expireDayCaption, standardPrice, conversionRate));
      }
    }

    /// <summary>
    /// Receives the standard price, reads CurrencyConversionRate, and continues with
    /// LimitPriceStep.
    /// </summary>
    [Serializable]
    internal sealed class ConversionRateStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;
      public string expireDayCaption;

      internal ConversionRateStep(OrderUtil.OrderSymbolInfo2 symbolInfo, string expireDayCaption)
      {
        this.symbolInfo = symbolInfo;
        this.expireDayCaption = expireDayCaption;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(decimal standardPrice)
      {
        JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
        // JTokenToDecimalSecond is used here, while StandardPriceStep uses JTokenToDecimalFirst
        // for StandardPrice.
        JsonParseUtil.JsonParser<decimal> rateParser = JsonParseUtil.atAs<decimal>("CurrencyConversionRate", new RepUtil.JTokenToDecimalSecond());
        // Passed with the rate parser to JsonParseUtil's <|> operator; StandardPrice is read with
        // atAs alone and gets no such default value.
        decimal defaultRate = 0m;
        // InvokeFast applies the two-argument operator in one call, producing the combined decimal
        // parser that Bind then feeds into LimitPriceStep.
        return builder.Bind<decimal, RepPanelInfo>(FSharpFunc<JsonParseUtil.JsonParser<decimal>, decimal>.InvokeFast<JsonParseUtil.JsonParser<decimal>>(JsonParseUtil.op_LessBarGreater<decimal>(), rateParser, defaultRate), new RepUtil.LimitPriceStep(symbolInfo, expireDayCaption, standardPrice));
      }
    }

    /// <summary>
    /// Receives the expire-day caption, reads StandardPrice with JTokenToDecimalFirst, and
    /// continues with ConversionRateStep.
    /// </summary>
    [Serializable]
    internal sealed class StandardPriceStep : FSharpFunc<string, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      public OrderUtil.OrderSymbolInfo2 symbolInfo;

      internal StandardPriceStep(OrderUtil.OrderSymbolInfo2 symbolInfo)
      {
        this.symbolInfo = symbolInfo;
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(string expireDayCaption)
      {
        return JsonParseUtil.jparser.Bind<decimal, RepPanelInfo>(JsonParseUtil.atAs<decimal>("StandardPrice", new RepUtil.JTokenToDecimalFirst()), new RepUtil.ConversionRateStep(symbolInfo, expireDayCaption));
      }
    }

    /// <summary>
    /// Entry link with no state. The caller supplies symbol info, and properties are then read in
    /// this order: ExpireDayCaption, StandardPrice, CurrencyConversionRate, the limit-price pair,
    /// Side, SecurityType, OrderConditionText, OrderConditionWithTrigger, OrdType, PriceType,
    /// CashMargin.
    /// </summary>
    [Serializable]
    internal sealed class ExpireDayCaptionStep : FSharpFunc<OrderUtil.OrderSymbolInfo2, JsonParseUtil.JsonParser<RepPanelInfo>>
    {
      internal ExpireDayCaptionStep()
      {
      }

      public override JsonParseUtil.JsonParser<RepPanelInfo> Invoke(OrderUtil.OrderSymbolInfo2 symbolInfo)
      {
        return JsonParseUtil.jparser.Bind<string, RepPanelInfo>(JsonParseUtil.atAs<string>("ExpireDayCaption", new RepUtil.JTokenToStringConverter()), new RepUtil.StandardPriceStep(symbolInfo));
      }
    }

    /// <summary>
    /// Token-to-int converter for atAs-style reads; it relies on Newtonsoft's explicit int
    /// conversion, so a token that cannot be converted throws instead of yielding a default.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToIntConverter : FSharpFunc<JToken, int>
    {
      internal JTokenToIntConverter()
      {
      }

      public override int Invoke(JToken value)
      {
        return (int)value;
      }
    }

    /// <summary>
    /// Token-to-string converter used for ExpireDayCaption, OrderConditionText and Message.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToStringConverter : FSharpFunc<JToken, string>
    {
      internal JTokenToStringConverter()
      {
      }

      public override string Invoke(JToken value)
      {
        object token = value;
        if (token != null)
        {
          // Newtonsoft JValue implements IFormattable, so primitive values are formatted with the
          // invariant culture; a decimal 1.5 becomes "1.5" even on a system whose culture writes
          // "1,5".
          IFormattable formattable = token as IFormattable;
          if (formattable != null)
          {
            return formattable.ToString(null, CultureInfo.InvariantCulture);
          }
          // Tokens that are not IFormattable, such as objects or arrays, fall back to their own
          // ToString text.
          return token.ToString();
        }
        // A null token maps to an empty string, so callers always receive a non-null string from
        // this converter.
        return "";
      }
    }

    /// <summary>
    /// Wraps a parsed Message into an Error result; Return reads nothing from the JSON.
    /// </summary>
    [Serializable]
    internal sealed class ErrorResultStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<RepPanelInfo, string>>>
    {
      internal ErrorResultStep()
      {
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<RepPanelInfo, string>> Invoke(string message)
      {
        return JsonParseUtil.jparser.Return<CommonUtil.ResultCommon<RepPanelInfo, string>>(CommonUtil.ResultCommon<RepPanelInfo, string>.NewError(message));
      }
    }

    /// <summary>
    /// Wraps a fully parsed panel into a Success result; like ErrorResultStep, it only lifts the
    /// value into the parser.
    /// </summary>
    [Serializable]
    internal sealed class SuccessResultStep : FSharpFunc<RepPanelInfo, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<RepPanelInfo, string>>>
    {
      internal SuccessResultStep()
      {
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<RepPanelInfo, string>> Invoke(RepPanelInfo info)
      {
        return JsonParseUtil.jparser.Return<CommonUtil.ResultCommon<RepPanelInfo, string>>(CommonUtil.ResultCommon<RepPanelInfo, string>.NewSuccess(info));
      }
    }

    /// <summary>
    /// Chooses the result branch from a result code that has already been parsed as an int.
    /// </summary>
    [Serializable]
    internal sealed class ResultSelector : FSharpFunc<int, JsonParseUtil.JsonParser<CommonUtil.ResultCommon<RepPanelInfo, string>>>
    {
      internal ResultSelector()
      {
      }

      public override JsonParseUtil.JsonParser<CommonUtil.ResultCommon<RepPanelInfo, string>> Invoke(int result)
      {
        // Any non-zero code, negative ones included, is treated as failure: for example 5 reads
        // Message and yields Error(message), and ReplaceContents is not read at all.
        if (result != 0)
        {
          return JsonParseUtil.jparser.Bind<string, CommonUtil.ResultCommon<RepPanelInfo, string>>(JsonParseUtil.atAs<string>("Message", new RepUtil.JTokenToStringConverter()), new RepUtil.ErrorResultStep());
        }
        // Only a code of 0 parses ReplaceContents with RepUtil.PlainRepPanelInfoParser and wraps
        // the panel as Success.
        return JsonParseUtil.jparser.Bind<RepPanelInfo, CommonUtil.ResultCommon<RepPanelInfo, string>>(JsonParseUtil.parseAt<RepPanelInfo>("ReplaceContents", RepUtil.PlainRepPanelInfoParser), new RepUtil.SuccessResultStep());
      }
    }

    /// <summary>
    /// Given a price, returns a check that succeeds with the replace request rebuilt by
    /// OrderUtil.repSasi from that price, the stored order type and the original request; Return
    /// means this step adds no failure case of its own.
    /// </summary>
    [Serializable]
    internal sealed class LimitPriceReplaceCheck : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
    {
      public BaseDef.OrderType ordT;
      public OrderUtil.Replace rep;

      internal LimitPriceReplaceCheck(BaseDef.OrderType ordT, OrderUtil.Replace rep)
      {
        this.ordT = ordT;
        this.rep = rep;
      }

      public override CommonUtil.Check<OrderUtil.Replace> Invoke(decimal price)
      {
        return CommonUtil.check.Return<OrderUtil.Replace>(OrderUtil.repSasi(price, ordT, rep));
      }
    }

    [Serializable]
    internal sealed partial class LimitPriceChangeCheck : FSharpFunc<decimal, CommonUtil.Check<OrderUtil.Replace>>
    {
      public BaseDef.OrderType ordT;
      public OrderUtil.Replace rep;

      /// <summary>
      /// Captures the order type and replace request that are used later with a price; both are
      /// stored exactly as passed in.
      /// </summary>
      internal LimitPriceChangeCheck(BaseDef.OrderType ordT, OrderUtil.Replace rep)
      {
        this.ordT = ordT;
        this.rep = rep;
      }
    }
  }
}
