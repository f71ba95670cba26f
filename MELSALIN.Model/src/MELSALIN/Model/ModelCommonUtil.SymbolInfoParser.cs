/*
 * Builds JSON parsers for symbol records out of chained continuation objects. Each class is a
 * function that receives the value just read, reads the next named property with
 * JsonParseUtil.atAs and a token converter, and binds the result to a new instance of the next
 * class, passing along every value gathered so far. The SymbolInfo chain runs from
 * SymbolNameBinder through the name, symbol, decimal counts and exchange pair to
 * ComplianceFlagBinder and then ShortSellingFlagBinder. The SymbolInfoSA and SymbolInfoPrice
 * chains end in factories that call jparser.Return, and several properties are paired with a
 * fallback value through the <|> operator. The remaining classes are token converters, some
 * wrapped by JsonParseUtil.nullOr so they yield options.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
  #region JSON parser
  public static partial class ModelCommonUtil
  {
    /// <summary>
    /// First step of the SymbolInfo chain. It holds no state, so one instance can start any number
    /// of parses, each for the security type it is given.
    /// </summary>
    [Serializable]
    internal sealed class SymbolNameBinder : FSharpFunc<BaseDef.SecT, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      /// <summary>
      /// DebuggerNonUserCode makes the debugger step over this constructor, as with every
      /// constructor in this section.
      /// </summary>
      [DebuggerNonUserCode]
      internal SymbolNameBinder()
      {
      }
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(BaseDef.SecT secType)
      {
        // Reads SymbolName through JTokenToInvariantText with no fallback attached here. The text
        // goes to SymbolNameSBinder as its argument, and only secType is kept as state.
        return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("SymbolName", new JTokenToInvariantText()), new SymbolNameSBinder(secType));
      }
    }
    /// <summary>
    /// Second step: it gets the SymbolName text but uses it only as the fallback for SymbolNameS.
    /// The name itself is not stored for any later step.
    /// </summary>
    [Serializable]
    internal sealed class SymbolNameSBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      [DebuggerNonUserCode]
      internal SymbolNameSBinder(BaseDef.SecT secType)
      {
        // secType is handed unchanged from each step's fields to the next step's constructor.
        this.secType = secType;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BaseDef.SecT secType;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(string symbolName)
      {
        var builder = JsonParseUtil.jparser;
        var symbolNameSParser = JsonParseUtil.atAs<string>("SymbolNameS", new JTokenInvariantText());
        // The <|> operator pairs the SymbolNameS parser with symbolName as its fallback. A record
        // with SymbolName "X" and no SymbolNameS therefore carries "X" forward as symbolNameS.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), symbolNameSParser, symbolName), new SymbolBinder(secType));
      }
    }
    /// <summary>
    /// Third step: it receives the resolved symbolNameS and hands it, with secType, to the decimals
    /// step.
    /// </summary>
    [Serializable]
    internal sealed class SymbolBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      [DebuggerNonUserCode]
      internal SymbolBinder(BaseDef.SecT secType)
      {
        this.secType = secType;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BaseDef.SecT secType;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(string symbolNameS)
      {
        // Symbol is read through JTokenDisplayText, a different converter from the invariant-text
        // ones used for the name fields, and no fallback is attached.
        return JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<string>("Symbol", new JTokenDisplayText()), new NumberOfDecimalsBinder(secType, symbolNameS));
      }
    }
    /// <summary>
    /// Fourth step: it holds secType and symbolNameS while the Symbol text arrives as the argument.
    /// </summary>
    [Serializable]
    internal sealed class NumberOfDecimalsBinder : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      [DebuggerNonUserCode]
      internal NumberOfDecimalsBinder(BaseDef.SecT secType, string symbolNameS)
      {
        this.secType = secType;
        this.symbolNameS = symbolNameS;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BaseDef.SecT secType;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolNameS;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(string symbol)
      {
        var builder = JsonParseUtil.jparser;
        var numberOfDecimalsParser = JsonParseUtil.atAs<int>("NumberOfDecimals", new JTokenAsInt());
        // NumberOfDecimals falls back to 0. The value that comes out is passed as the argument to
        // NumberOfDecimalsForOrderBinder, where it also becomes the fallback for the order
        // decimals.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast(JsonParseUtil.op_LessBarGreater<int>(), numberOfDecimalsParser, 0), new NumberOfDecimalsForOrderBinder(secType, symbolNameS, symbol));
      }
    }
    /// <summary>
    /// Fifth step: it decides the order decimal count from the display decimal count it receives.
    /// </summary>
    [Serializable]
    internal sealed class NumberOfDecimalsForOrderBinder : FSharpFunc<int, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      [DebuggerNonUserCode]
      internal NumberOfDecimalsForOrderBinder(BaseDef.SecT secType, string symbolNameS, string symbol)
      {
        this.secType = secType;
        this.symbolNameS = symbolNameS;
        this.symbol = symbol;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BaseDef.SecT secType;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolNameS;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbol;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(int numberOfDecimals)
      {
        var builder = JsonParseUtil.jparser;
        var numberOfDecimalsForOrderParser = JsonParseUtil.atAs<int>("NumberOfDecimalsForOrder", new JTokenAsIntCopy());
        // Order decimals default to the display decimals. NumberOfDecimals 2 with no
        // NumberOfDecimalsForOrder gives 2 for both, and if both are absent both are 0.
        // numberOfDecimals is then moved into the next step's fields so it is not lost.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast(JsonParseUtil.op_LessBarGreater<int>(), numberOfDecimalsForOrderParser, numberOfDecimals), new SymbolInfoWithExBinder(secType, symbolNameS, symbol, numberOfDecimals));
      }
    }
    /// <summary>
    /// Sixth step: it holds the four values read so far and receives numberOfDecimalsForOrder as
    /// its argument.
    /// </summary>
    [Serializable]
    internal sealed class SymbolInfoWithExBinder : FSharpFunc<int, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      [DebuggerNonUserCode]
      internal SymbolInfoWithExBinder(BaseDef.SecT secType, string symbolNameS, string symbol, int numberOfDecimals)
      {
        this.secType = secType;
        this.symbolNameS = symbolNameS;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BaseDef.SecT secType;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolNameS;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbol;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int numberOfDecimals;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(int numberOfDecimalsForOrder)
      {
        // Reads the exchange with exParser, whose result is a name paired with an ExchangeCode. No
        // <|> fallback is attached to it in this step.
        return JsonParseUtil.jparser.Bind(exParser, new ComplianceFlagBinder(secType, symbolNameS, symbol, numberOfDecimals, numberOfDecimalsForOrder));
      }
    }
    /// <summary>
    /// Seventh step: it unpacks the exchange pair and reads the compliance flag.
    /// </summary>
    [Serializable]
    internal sealed class ComplianceFlagBinder : FSharpFunc<Tuple<string, BaseDef.ExchangeCode>, JsonParseUtil.JsonParser<CommonType.SymbolInfo>>
    {
      [DebuggerNonUserCode]
      internal ComplianceFlagBinder(BaseDef.SecT secType, string symbolNameS, string symbol, int numberOfDecimals, int numberOfDecimalsForOrder)
      {
        this.secType = secType;
        this.symbolNameS = symbolNameS;
        this.symbol = symbol;
        this.numberOfDecimals = numberOfDecimals;
        this.numberOfDecimalsForOrder = numberOfDecimalsForOrder;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public BaseDef.SecT secType;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbolNameS;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string symbol;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int numberOfDecimals;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int numberOfDecimalsForOrder;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfo> Invoke(Tuple<string, BaseDef.ExchangeCode> exPair)
      {
        // The tuple is split so the exchange name and code travel to the next step as separate
        // values.
        var exName = exPair.Item1;
        var exchange = exPair.Item2;
        var builder = JsonParseUtil.jparser;
        var complianceFlagParser = JsonParseUtil.atAs<bool>("ComplianceFlag", new JTokenAsBool());
        // ComplianceFlag falls back to false. Every value gathered so far, including both halves
        // of the exchange pair, is then given to ShortSellingFlagBinder.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<bool>, bool>.InvokeFast(JsonParseUtil.op_LessBarGreater<bool>(), complianceFlagParser, false), new ShortSellingFlagBinder(secType, symbolNameS, symbol, numberOfDecimals, numberOfDecimalsForOrder, exName, exchange));
      }
    }
    /// <summary>
    /// Turns a token into text. A null token gives an empty string, a formattable token is
    /// formatted with the invariant culture, and anything else uses its own string form.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToStringConverter2 : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenToStringConverter2()
      {
      }
      public override string Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        // A missing token maps to the empty string rather than null, so this converter never
        // returns a null string.
        if (value == null)
        {
          return "";
        }
        // JValue implements IFormattable, so scalar tokens take this path. The invariant culture
        // keeps a decimal such as 1.5 as "1.5" whatever the current culture, where some cultures
        // would give "1,5".
        var formattable = value as IFormattable;
        if (formattable != null)
        {
          return formattable.ToString(null, CultureInfo.InvariantCulture);
        }
        // Tokens that are not formattable, such as objects and arrays, fall back to their ToString
        // result through interpolation.
        return $"{value}";
      }
    }
    /// <summary>
    /// Performs the same conversion as JTokenToStringConverter2. This is the one the EXDVText step
    /// uses.
    /// </summary>
    [Serializable]
    internal sealed class JTokenToInvariantStringConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, string>
    {
      [DebuggerNonUserCode]
      internal JTokenToInvariantStringConverter()
      {
      }
      public override string Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        if (value == null)
        {
          return "";
        }
        var formattable = value as IFormattable;
        if (formattable != null)
        {
          return formattable.ToString(null, CultureInfo.InvariantCulture);
        }
        return $"{value}";
      }
    }
    /// <summary>
    /// Last step of the SymbolInfoSA chain. firstText arrives through the constructor from
    /// ExdvTextBinder2, and the EXDVText value arrives as the argument.
    /// </summary>
    [Serializable]
    internal sealed class SymbolInfoSAFactory : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.SymbolInfoSA>>
    {
      [DebuggerNonUserCode]
      internal SymbolInfoSAFactory(string firstText)
      {
        this.firstText = firstText;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public string firstText;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfoSA> Invoke(string exdvText)
      {
        // Return lifts the finished record into a parser so it can close the Bind chain.
        return JsonParseUtil.jparser.Return(new CommonType.SymbolInfoSA(firstText, exdvText));
      }
    }
    /// <summary>
    /// Takes the first text value as its argument and reads EXDVText after it.
    /// </summary>
    [Serializable]
    internal sealed class ExdvTextBinder2 : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.SymbolInfoSA>>
    {
      [DebuggerNonUserCode]
      internal ExdvTextBinder2()
      {
      }
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfoSA> Invoke(string firstText)
      {
        var builder = JsonParseUtil.jparser;
        var exdvTextParser = JsonParseUtil.atAs<string>("EXDVText", new JTokenToInvariantStringConverter());
        // EXDVText falls back to the empty string, the same value the invariant converter gives
        // for a null token.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast(JsonParseUtil.op_LessBarGreater<string>(), exdvTextParser, ""), new SymbolInfoSAFactory(firstText));
      }
    }
    /// <summary>
    /// Reads a plain decimal through the explicit JToken-to-decimal conversion of Newtonsoft.Json.
    /// For values that may be absent, it is meant to be paired with a nullable wrapper.
    /// </summary>
    [Serializable]
    internal sealed class DecimalConverter2 : FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal>
    {
      [DebuggerNonUserCode]
      internal DecimalConverter2()
      {
      }
      public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        return (decimal)value;
      }
    }
    /// <summary>
    /// Lifts a decimal converter to an option. The stored ValueConverter is handed with the token
    /// to JsonParseUtil.nullOr, so this class does no null handling of its own.
    /// </summary>
    [Serializable]
    internal sealed class NullableDecimalConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, FSharpOption<decimal>>
    {
      /// <summary>
      /// The converter applied by nullOr. It is supplied through the constructor and is not checked
      /// for null here.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal> ValueConverter;
      [DebuggerNonUserCode]
      internal NullableDecimalConverter(FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal> valueConverter)
      {
        this.ValueConverter = valueConverter;
      }
      public override FSharpOption<decimal> Invoke(Newtonsoft.Json.Linq.JToken jt)
      {
        return JsonParseUtil.nullOr(ValueConverter, jt);
      }
    }
    /// <summary>
    /// Gets the token's text with JTokenText, then turns that text into an int pair with sToHM.
    /// Nothing here catches a text that sToHM rejects.
    /// </summary>
    [Serializable]
    internal sealed class TimeOfDayConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, Tuple<int, int>>
    {
      [DebuggerNonUserCode]
      internal TimeOfDayConverter()
      {
      }
      public override Tuple<int, int> Invoke(Newtonsoft.Json.Linq.JToken x)
      {
        return sToHM(JTokenText(x));
      }
    }
    /// <summary>
    /// Option-producing form of an int-pair converter. It delegates to nullOr in the same way as
    /// the decimal wrappers.
    /// </summary>
    [Serializable]
    internal sealed class NullableTimeOfDayConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, FSharpOption<Tuple<int, int>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Newtonsoft.Json.Linq.JToken, Tuple<int, int>> ValueConverter;
      [DebuggerNonUserCode]
      internal NullableTimeOfDayConverter(FSharpFunc<Newtonsoft.Json.Linq.JToken, Tuple<int, int>> valueConverter)
      {
        this.ValueConverter = valueConverter;
      }
      public override FSharpOption<Tuple<int, int>> Invoke(Newtonsoft.Json.Linq.JToken jt)
      {
        return JsonParseUtil.nullOr(ValueConverter, jt);
      }
    }
    /// <summary>
    /// Uses the same explicit decimal conversion as DecimalConverter2, kept as a separate class.
    /// </summary>
    [Serializable]
    internal sealed class DecimalValueConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal>
    {
      [DebuggerNonUserCode]
      internal DecimalValueConverter()
      {
      }
      public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        return (decimal)value;
      }
    }
    /// <summary>
    /// Wraps its converter with nullOr exactly as NullableDecimalConverter does.
    /// </summary>
    [Serializable]
    internal sealed class NullableDecimalValueConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, FSharpOption<decimal>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal> ValueConverter;
      [DebuggerNonUserCode]
      internal NullableDecimalValueConverter(FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal> valueConverter)
      {
        this.ValueConverter = valueConverter;
      }
      public override FSharpOption<decimal> Invoke(Newtonsoft.Json.Linq.JToken jt)
      {
        return JsonParseUtil.nullOr(ValueConverter, jt);
      }
    }
    /// <summary>
    /// Another decimal reader with the same body as DecimalConverter2.
    /// </summary>
    [Serializable]
    internal sealed class DecimalValueReader : FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal>
    {
      [DebuggerNonUserCode]
      internal DecimalValueReader()
      {
      }
      public override decimal Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        return (decimal)value;
      }
    }
    /// <summary>
    /// Option wrapper for a decimal reader. It behaves the same as the other nullable decimal
    /// wrappers.
    /// </summary>
    [Serializable]
    internal sealed class NullableDecimalValueReader : FSharpFunc<Newtonsoft.Json.Linq.JToken, FSharpOption<decimal>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal> ValueConverter;
      [DebuggerNonUserCode]
      internal NullableDecimalValueReader(FSharpFunc<Newtonsoft.Json.Linq.JToken, decimal> valueConverter)
      {
        this.ValueConverter = valueConverter;
      }
      public override FSharpOption<decimal> Invoke(Newtonsoft.Json.Linq.JToken jt)
      {
        return JsonParseUtil.nullOr(ValueConverter, jt);
      }
    }
    /// <summary>
    /// Reads an int with Newtonsoft.Json's explicit JToken conversion. The PriceStatus step uses
    /// this one.
    /// </summary>
    [Serializable]
    internal sealed class IntConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
    {
      [DebuggerNonUserCode]
      internal IntConverter()
      {
      }
      public override int Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        return (int)value;
      }
    }
    /// <summary>
    /// Uses the same int conversion as IntConverter. The PriceCompare step uses this one.
    /// </summary>
    [Serializable]
    internal sealed class IntValueConverter : FSharpFunc<Newtonsoft.Json.Linq.JToken, int>
    {
      [DebuggerNonUserCode]
      internal IntValueConverter()
      {
      }
      public override int Invoke(Newtonsoft.Json.Linq.JToken value)
      {
        return (int)value;
      }
    }
    /// <summary>
    /// Final step of the SymbolInfoPrice chain. It holds the five values read earlier and receives
    /// PriceCompare as its argument.
    /// </summary>
    [Serializable]
    internal sealed class SymbolInfoPriceFactory : FSharpFunc<int, JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice>>
    {
      [DebuggerNonUserCode]
      internal SymbolInfoPriceFactory(FSharpOption<decimal> price, FSharpOption<Tuple<int, int>> priceTime, FSharpOption<decimal> changedPrice, FSharpOption<decimal> changedRatio, int priceStatus)
      {
        this.price = price;
        this.priceTime = priceTime;
        this.changedPrice = changedPrice;
        this.changedRatio = changedRatio;
        this.priceStatus = priceStatus;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> price;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> priceTime;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> changedPrice;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> changedRatio;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int priceStatus;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice> Invoke(int priceCompare)
      {
        // Argument order must match the SymbolInfoPrice constructor. priceCompare, read last,
        // fills the last slot.
        return JsonParseUtil.jparser.Return(new CommonType.SymbolInfoPrice(price, priceTime, changedPrice, changedRatio, priceStatus, priceCompare));
      }
    }
    /// <summary>
    /// Receives PriceStatus as its argument and reads PriceCompare, carrying the four earlier
    /// values unchanged.
    /// </summary>
    [Serializable]
    internal sealed class PriceCompareBinder : FSharpFunc<int, JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice>>
    {
      [DebuggerNonUserCode]
      internal PriceCompareBinder(FSharpOption<decimal> price, FSharpOption<Tuple<int, int>> priceTime, FSharpOption<decimal> changedPrice, FSharpOption<decimal> changedRatio)
      {
        this.price = price;
        this.priceTime = priceTime;
        this.changedPrice = changedPrice;
        this.changedRatio = changedRatio;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> price;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> priceTime;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> changedPrice;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> changedRatio;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice> Invoke(int priceStatus)
      {
        var builder = JsonParseUtil.jparser;
        var priceCompareParser = JsonParseUtil.atAs<int>("PriceCompare", new IntValueConverter());
        // PriceCompare falls back to 0. For example, a record with PriceStatus 1 and no
        // PriceCompare ends as a SymbolInfoPrice with priceStatus 1 and priceCompare 0.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast(JsonParseUtil.op_LessBarGreater<int>(), priceCompareParser, 0), new SymbolInfoPriceFactory(price, priceTime, changedPrice, changedRatio, priceStatus));
      }
    }
    /// <summary>
    /// Receives changedRatio as its argument and reads PriceStatus. price, priceTime and
    /// changedPrice are held from earlier steps.
    /// </summary>
    [Serializable]
    internal sealed class PriceStatusBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice>>
    {
      [DebuggerNonUserCode]
      internal PriceStatusBinder(FSharpOption<decimal> price, FSharpOption<Tuple<int, int>> priceTime, FSharpOption<decimal> changedPrice)
      {
        this.price = price;
        this.priceTime = priceTime;
        this.changedPrice = changedPrice;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> price;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> priceTime;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> changedPrice;
      public override JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice> Invoke(FSharpOption<decimal> changedRatio)
      {
        var builder = JsonParseUtil.jparser;
        var priceStatusParser = JsonParseUtil.atAs<int>("PriceStatus", new IntConverter());
        // PriceStatus falls back to 0, and changedRatio joins the state passed to
        // PriceCompareBinder.
        return builder.Bind(FSharpFunc<JsonParseUtil.JsonParser<int>, int>.InvokeFast(JsonParseUtil.op_LessBarGreater<int>(), priceStatusParser, 0), new PriceCompareBinder(price, priceTime, changedPrice, changedRatio));
      }
    }
    [Serializable]
    internal sealed partial class ChangedRatioBinder : FSharpFunc<FSharpOption<decimal>, JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice>>
    {
      /// <summary>
      /// Holds price and priceTime, the first two values of the SymbolInfoPrice state, for the step
      /// that receives an optional decimal.
      /// </summary>
      [DebuggerNonUserCode]
      internal ChangedRatioBinder(FSharpOption<decimal> price, FSharpOption<Tuple<int, int>> priceTime)
      {
        this.price = price;
        this.priceTime = priceTime;
      }
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<decimal> price;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpOption<Tuple<int, int>> priceTime;
    }
  }
  #endregion
}
