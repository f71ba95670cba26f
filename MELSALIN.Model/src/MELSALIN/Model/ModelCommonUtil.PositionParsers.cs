/*
 * Turns position records in JSON into PosStock and PosSum values. Each parser is a chain of
 * curried F# function objects joined by JsonParseUtil.jparser.Bind. Each step receives the value
 * the previous step parsed and keeps it in a field with everything gathered earlier. It then reads
 * one more property and hands off to a step carrying one more field. The last step wraps the
 * finished record with jparser.Return. Small converter classes turn single JTokens into strings,
 * decimals or enum values. Other chains pair an exchange-derived name with its exchange code, and
 * collect two optional margin-term arrays, defaulting each to empty.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using System.IO.Compression;
using Microsoft.FSharp.Quotations;
using Microsoft.FSharp.Linq;


namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        internal sealed partial class MarginTradeTypeSumParser : FSharpFunc<BaseDef.Side, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            /// <summary>
            /// Second link of the PosSum chain. It receives the side parsed by SideSumParser and
            /// reads "MarginTradeType" through MarginTradeTypeConverter. It then continues with a
            /// PosLeavesQtyStep built from accountType and side, so both values travel on down the
            /// chain.
            /// </summary>
            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(BaseDef.Side side)
            {
                return JsonParseUtil.jparser.Bind<BaseDef.MarginTerm, CommonType.PosSum>(
                    JsonParseUtil.atAs<BaseDef.MarginTerm>("MarginTradeType", new MarginTradeTypeConverter()),
                    new PosLeavesQtyStep(accountType, side));
            }
        }

        /// <summary>
        /// Entry step for a PosSum, given the account type. It reads "Side" through SideConverter2
        /// and hands that side to a new MarginTradeTypeSumParser carrying the account type. A
        /// PosSum's properties are therefore read Side first, then MarginTradeType.
        /// </summary>
        [Serializable]
        internal sealed class SideSumParser : FSharpFunc<BaseDef.AccountType, JsonParseUtil.JsonParser<CommonType.PosSum>>
        {
            internal SideSumParser()
            {
            }

            public override JsonParseUtil.JsonParser<CommonType.PosSum> Invoke(BaseDef.AccountType accountType)
            {
                return JsonParseUtil.jparser.Bind<BaseDef.Side, CommonType.PosSum>(
                    JsonParseUtil.atAs<BaseDef.Side>("Side", new SideConverter2()),
                    new MarginTradeTypeSumParser(accountType));
            }
        }

        [Serializable]
        internal sealed partial class PosSumArrayParser : FSharpFunc<CommonType.PosSum[], JsonParseUtil.JsonParser<CommonType.PosSum[]>>
        {
            internal PosSumArrayParser()
            {
            }
        }

        /// <summary>
        /// Converts a token to text for the string-valued properties. The other string converters
        /// in this class repeat this exact body.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToInvariantString : FSharpFunc<JToken, string>
        {
            internal JTokenToInvariantString()
            {
            }

            public override string Invoke(JToken value)
            {
                // A null token yields "" instead of a NullReferenceException from the ToString
                // calls below.
                if (value == null)
                {
                    return "";
                }
                // JValue implements IFormattable, so a scalar goes through the invariant-culture
                // overload. A number such as 1.5 stays "1.5" even where the current culture writes
                // "1,5". JObject and JArray do not implement it and fall back to their plain
                // ToString output.
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }

        /// <summary>
        /// String converter for the "FundType" property read in FundTypeStep; same null and
        /// invariant-culture handling as JTokenToInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class FundTypeTokenToString : FSharpFunc<JToken, string>
        {
            internal FundTypeTokenToString()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }

        /// <summary>
        /// String converter for the "FundTypeName" property read in FundTypeNameStep; same handling
        /// as JTokenToInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class FundTypeNameTokenToString : FSharpFunc<JToken, string>
        {
            internal FundTypeNameTokenToString()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }

        /// <summary>
        /// String converter for the "FundTypeNameShort" property read in FundTypeNameShortStep;
        /// same handling as JTokenToInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class FundTypeNameShortTokenToString : FSharpFunc<JToken, string>
        {
            internal FundTypeNameShortTokenToString()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }

        /// <summary>
        /// Converts the "Price" token with Newtonsoft's explicit decimal conversion. Unlike the
        /// string converters there is no null branch. An absent or non-numeric token is left to
        /// whatever that conversion does, and the parser gets that outcome.
        /// </summary>
        [Serializable]
        internal sealed class PriceTokenToDecimal : FSharpFunc<JToken, decimal>
        {
            internal PriceTokenToDecimal()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Decimal converter for "LeavesQty", used by LeavesQtyStep; same unguarded cast as
        /// PriceTokenToDecimal.
        /// </summary>
        [Serializable]
        internal sealed class LeavesQtyTokenToDecimal : FSharpFunc<JToken, decimal>
        {
            internal LeavesQtyTokenToDecimal()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Decimal converter for "HoldQty", used by HoldQtyStep; same unguarded cast as
        /// PriceTokenToDecimal.
        /// </summary>
        [Serializable]
        internal sealed class HoldQtyTokenToDecimal : FSharpFunc<JToken, decimal>
        {
            internal HoldQtyTokenToDecimal()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Decimal converter for "SellableQty", used by SellableQtyStep; same unguarded cast as
        /// PriceTokenToDecimal.
        /// </summary>
        [Serializable]
        internal sealed class SellableQtyTokenToDecimal : FSharpFunc<JToken, decimal>
        {
            internal SellableQtyTokenToDecimal()
            {
            }

            public override decimal Invoke(JToken value)
            {
                return (decimal)value;
            }
        }

        /// <summary>
        /// Final step of the PosStock chain. It holds the seven values parsed before it and, on
        /// receiving SellableQty, builds the PosStock and wraps it with Return, so nothing further
        /// is read. Every value is a string or a decimal. Swapping two constructor arguments of the
        /// same type, here or in PosStock's constructor, would still compile but silently misassign
        /// fields.
        /// </summary>
        [Serializable]
        internal sealed class PosStockCompleter : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;
            public string fundType;
            public string fundTypeName;
            public string fundTypeNameShort;
            public decimal price;
            public decimal leavesQty;
            public decimal holdQty;

            internal PosStockCompleter(string id, string fundType, string fundTypeName, string fundTypeNameShort, decimal price, decimal leavesQty, decimal holdQty)
            {
                this.id = id;
                this.fundType = fundType;
                this.fundTypeName = fundTypeName;
                this.fundTypeNameShort = fundTypeNameShort;
                this.price = price;
                this.leavesQty = leavesQty;
                this.holdQty = holdQty;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(decimal sellableQty)
            {
                return JsonParseUtil.jparser.Return<CommonType.PosStock>(
                    new CommonType.PosStock(id, fundType, fundTypeName, fundTypeNameShort, price, leavesQty, holdQty, sellableQty));
            }
        }

        /// <summary>
        /// Holds id, the three fund-type strings, price and leavesQty. Invoke receives HoldQty,
        /// reads "SellableQty", and passes all eight values on to PosStockCompleter.
        /// </summary>
        [Serializable]
        internal sealed class SellableQtyStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;
            public string fundType;
            public string fundTypeName;
            public string fundTypeNameShort;
            public decimal price;
            public decimal leavesQty;

            internal SellableQtyStep(string id, string fundType, string fundTypeName, string fundTypeNameShort, decimal price, decimal leavesQty)
            {
                this.id = id;
                this.fundType = fundType;
                this.fundTypeName = fundTypeName;
                this.fundTypeNameShort = fundTypeNameShort;
                this.price = price;
                this.leavesQty = leavesQty;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(decimal holdQty)
            {
                return JsonParseUtil.jparser.Bind<decimal, CommonType.PosStock>(
                    JsonParseUtil.atAs<decimal>("SellableQty", new SellableQtyTokenToDecimal()),
                    new PosStockCompleter(id, fundType, fundTypeName, fundTypeNameShort, price, leavesQty, holdQty));
            }
        }

        /// <summary>
        /// Holds id, the three fund-type strings and price. Invoke receives LeavesQty, reads
        /// "HoldQty", and continues with SellableQtyStep.
        /// </summary>
        [Serializable]
        internal sealed class HoldQtyStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;
            public string fundType;
            public string fundTypeName;
            public string fundTypeNameShort;
            public decimal price;

            internal HoldQtyStep(string id, string fundType, string fundTypeName, string fundTypeNameShort, decimal price)
            {
                this.id = id;
                this.fundType = fundType;
                this.fundTypeName = fundTypeName;
                this.fundTypeNameShort = fundTypeNameShort;
                this.price = price;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(decimal leavesQty)
            {
                return JsonParseUtil.jparser.Bind<decimal, CommonType.PosStock>(
                    JsonParseUtil.atAs<decimal>("HoldQty", new HoldQtyTokenToDecimal()),
                    new SellableQtyStep(id, fundType, fundTypeName, fundTypeNameShort, price, leavesQty));
            }
        }

        /// <summary>
        /// Holds id and the three fund-type strings. Invoke receives Price, reads "LeavesQty", and
        /// continues with HoldQtyStep.
        /// </summary>
        [Serializable]
        internal sealed class LeavesQtyStep : FSharpFunc<decimal, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;
            public string fundType;
            public string fundTypeName;
            public string fundTypeNameShort;

            internal LeavesQtyStep(string id, string fundType, string fundTypeName, string fundTypeNameShort)
            {
                this.id = id;
                this.fundType = fundType;
                this.fundTypeName = fundTypeName;
                this.fundTypeNameShort = fundTypeNameShort;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(decimal price)
            {
                return JsonParseUtil.jparser.Bind<decimal, CommonType.PosStock>(
                    JsonParseUtil.atAs<decimal>("LeavesQty", new LeavesQtyTokenToDecimal()),
                    new HoldQtyStep(id, fundType, fundTypeName, fundTypeNameShort, price));
            }
        }

        /// <summary>
        /// Holds id, fundType and fundTypeName. Invoke receives FundTypeNameShort, reads "Price",
        /// and continues with LeavesQtyStep.
        /// </summary>
        [Serializable]
        internal sealed class PriceStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;
            public string fundType;
            public string fundTypeName;

            internal PriceStep(string id, string fundType, string fundTypeName)
            {
                this.id = id;
                this.fundType = fundType;
                this.fundTypeName = fundTypeName;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(string fundTypeNameShort)
            {
                return JsonParseUtil.jparser.Bind<decimal, CommonType.PosStock>(
                    JsonParseUtil.atAs<decimal>("Price", new PriceTokenToDecimal()),
                    new LeavesQtyStep(id, fundType, fundTypeName, fundTypeNameShort));
            }
        }

        /// <summary>
        /// Holds id and fundType. Invoke receives FundTypeName, reads "FundTypeNameShort", and
        /// continues with PriceStep.
        /// </summary>
        [Serializable]
        internal sealed class FundTypeNameShortStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;
            public string fundType;

            internal FundTypeNameShortStep(string id, string fundType)
            {
                this.id = id;
                this.fundType = fundType;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(string fundTypeName)
            {
                return JsonParseUtil.jparser.Bind<string, CommonType.PosStock>(
                    JsonParseUtil.atAs<string>("FundTypeNameShort", new FundTypeNameShortTokenToString()),
                    new PriceStep(id, fundType, fundTypeName));
            }
        }

        /// <summary>
        /// Holds only id. Invoke receives FundType, reads "FundTypeName", and continues with
        /// FundTypeNameShortStep.
        /// </summary>
        [Serializable]
        internal sealed class FundTypeNameStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            public string id;

            internal FundTypeNameStep(string id)
            {
                this.id = id;
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(string fundType)
            {
                return JsonParseUtil.jparser.Bind<string, CommonType.PosStock>(
                    JsonParseUtil.atAs<string>("FundTypeName", new FundTypeNameTokenToString()),
                    new FundTypeNameShortStep(id, fundType));
            }
        }

        /// <summary>
        /// Start of the PosStock chain; its id argument comes from whatever parser binds this step.
        /// For example, Invoke("X") reads FundType, FundTypeName, FundTypeNameShort, Price,
        /// LeavesQty, HoldQty and SellableQty in that order, then yields a PosStock whose id is
        /// "X". Adding a field means inserting a step and widening every later step's fields and
        /// constructor.
        /// </summary>
        [Serializable]
        internal sealed class FundTypeStep : FSharpFunc<string, JsonParseUtil.JsonParser<CommonType.PosStock>>
        {
            internal FundTypeStep()
            {
            }

            public override JsonParseUtil.JsonParser<CommonType.PosStock> Invoke(string id)
            {
                return JsonParseUtil.jparser.Bind<string, CommonType.PosStock>(
                    JsonParseUtil.atAs<string>("FundType", new FundTypeTokenToString()),
                    new FundTypeNameStep(id));
            }
        }

        /// <summary>
        /// Wraps another string function and forwards each call to it unchanged. Each use allocates
        /// a new function object around inner.
        /// </summary>
        [Serializable]
        internal sealed class ComposedStringFunc : FSharpFunc<string, string>
        {
            public FSharpFunc<string, string> inner;

            internal ComposedStringFunc(FSharpFunc<string, string> inner)
            {
                this.inner = inner;
            }

            public override string Invoke(string value)
            {
                return inner.Invoke(value);
            }
        }

        /// <summary>
        /// Adapter over a curried two-argument formatter. Applying it to an exchange calls inner
        /// with that exchange and wraps the returned function in ComposedStringFunc. The caller
        /// still supplies the string in a second application.
        /// </summary>
        [Serializable]
        internal sealed class ExNameFormatter : FSharpFunc<BaseDef.ExchangeCode, FSharpFunc<string, string>>
        {
            public FSharpFunc<BaseDef.ExchangeCode, FSharpFunc<string, string>> inner;

            internal ExNameFormatter(FSharpFunc<BaseDef.ExchangeCode, FSharpFunc<string, string>> inner)
            {
                this.inner = inner;
            }

            public override FSharpFunc<string, string> Invoke(BaseDef.ExchangeCode exchange)
            {
                FSharpFunc<string, string> formatter = inner.Invoke(exchange);
                return new ComposedStringFunc(formatter);
            }
        }

        /// <summary>
        /// Reads the token as an int and casts it to ExchangeCode. C# enum casts do not check
        /// range, so an integer such as 99 with no matching member still becomes an ExchangeCode
        /// value instead of failing here.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToEx : FSharpFunc<JToken, BaseDef.ExchangeCode>
        {
            internal JTokenToEx()
            {
            }

            public override BaseDef.ExchangeCode Invoke(JToken token)
            {
                return (BaseDef.ExchangeCode)(int)token;
            }
        }

        /// <summary>
        /// String converter for the "Division" property read in DivisionExParser; same handling as
        /// JTokenToInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class DivisionTokenToString : FSharpFunc<JToken, string>
        {
            internal DivisionTokenToString()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }

        /// <summary>
        /// Last step of the exchange-name parser, holding the exchange. Given the division string,
        /// it computes the name with toExName(exchange, division). It then returns a parser
        /// yielding (name, exchange) without reading any further property.
        /// </summary>
        [Serializable]
        internal sealed class ExNameTupleParser : FSharpFunc<string, JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>>>
        {
            public BaseDef.ExchangeCode exchange;

            internal ExNameTupleParser(BaseDef.ExchangeCode exchange)
            {
                this.exchange = exchange;
            }

            public override JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>> Invoke(string division)
            {
                string name = ModelCommonUtil.toExName(exchange, division);
                return JsonParseUtil.jparser.Return<Tuple<string, BaseDef.ExchangeCode>>(
                    new Tuple<string, BaseDef.ExchangeCode>(name, exchange));
            }
        }

        /// <summary>
        /// Given an exchange parsed earlier, reads "Division" and binds the result into
        /// ExNameTupleParser carrying that exchange.
        /// </summary>
        [Serializable]
        internal sealed class DivisionExParser : FSharpFunc<BaseDef.ExchangeCode, JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>>>
        {
            internal DivisionExParser()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>> Invoke(BaseDef.ExchangeCode exchange)
            {
                JsonParseUtil.JsonParserBuilder builder = JsonParseUtil.jparser;
                JsonParseUtil.JsonParser<string> division = JsonParseUtil.atAs<string>("Division", new DivisionTokenToString());
                // The Division parser and the empty string are passed together through InvokeFast
                // to JsonParseUtil's <|> operator. That combined parser, not the bare Division
                // parser, is what gets bound. Whatever <|> yields is what toExName receives.
                JsonParseUtil.JsonParser<string> divisionOrEmpty =
                    FSharpFunc<JsonParseUtil.JsonParser<string>, string>.InvokeFast<JsonParseUtil.JsonParser<string>>(
                        JsonParseUtil.op_LessBarGreater<string>(), division, "");
                return builder.Bind<string, Tuple<string, BaseDef.ExchangeCode>>(divisionOrEmpty, new ExNameTupleParser(exchange));
            }
        }

        /// <summary>
        /// Reads the token as an int and casts it to MarginTerm. This is the same unchecked enum
        /// cast as JTokenToEx, so unknown integers pass through.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToMrgnTT : FSharpFunc<JToken, BaseDef.MarginTerm>
        {
            internal JTokenToMrgnTT()
            {
            }

            public override BaseDef.MarginTerm Invoke(JToken token)
            {
                return (BaseDef.MarginTerm)(int)token;
            }
        }

        /// <summary>
        /// Final step of the margin-type pair. It holds firstTypes from the previous step, receives
        /// buyTypes, and returns (firstTypes, buyTypes) with each None replaced through DefaultArg
        /// by a new zero-length array. For example, firstTypes None and buyTypes Some [t] give ([],
        /// [t]); two Some values are kept unchanged.
        /// </summary>
        [Serializable]
        internal sealed class MarginTradeTypesDefaultParser : FSharpFunc<FSharpOption<BaseDef.MarginTerm[]>, JsonParseUtil.JsonParser<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>>>
        {
            public FSharpOption<BaseDef.MarginTerm[]> firstTypes;

            internal MarginTradeTypesDefaultParser(FSharpOption<BaseDef.MarginTerm[]> firstTypes)
            {
                this.firstTypes = firstTypes;
            }

            public override JsonParseUtil.JsonParser<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>> Invoke(FSharpOption<BaseDef.MarginTerm[]> buyTypes)
            {
                return JsonParseUtil.jparser.Return<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>>(
                    new Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>(
                        Operators.DefaultArg<BaseDef.MarginTerm[]>(firstTypes, new BaseDef.MarginTerm[0]),
                        Operators.DefaultArg<BaseDef.MarginTerm[]>(buyTypes, new BaseDef.MarginTerm[0])));
            }
        }

        /// <summary>
        /// Given firstTypes, reads the optional "MarginBuyTradeTypes" array, each element through
        /// MrgnTTItemParser. The resulting option is handed to MarginTradeTypesDefaultParser, which
        /// turns None into an empty array.
        /// </summary>
        [Serializable]
        internal sealed class MarginBuyTradeTypesParser : FSharpFunc<FSharpOption<BaseDef.MarginTerm[]>, JsonParseUtil.JsonParser<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>>>
        {
            internal MarginBuyTradeTypesParser()
            {
            }

            public override JsonParseUtil.JsonParser<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>> Invoke(FSharpOption<BaseDef.MarginTerm[]> firstTypes)
            {
                return JsonParseUtil.jparser.Bind<FSharpOption<BaseDef.MarginTerm[]>, Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>>(
                    JsonParseUtil.parseAtOpt<BaseDef.MarginTerm[]>("MarginBuyTradeTypes", JsonParseUtil.arrayAs<BaseDef.MarginTerm>(ModelCommonUtil.MrgnTTItemParser)),
                    new MarginTradeTypesDefaultParser(firstTypes));
            }
        }

        /// <summary>
        /// Reads the token as an int and casts it to SecT, with the same unchecked enum cast as
        /// JTokenToEx.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToSecT : FSharpFunc<JToken, BaseDef.SecT>
        {
            internal JTokenToSecT()
            {
            }

            public override BaseDef.SecT Invoke(JToken token)
            {
                return (BaseDef.SecT)(int)token;
            }
        }

        /// <summary>
        /// String converter with the same null-to-empty and invariant-culture formatting as
        /// JTokenToInvariantString.
        /// </summary>
        [Serializable]
        internal sealed class JTokenToInvariantText : FSharpFunc<JToken, string>
        {
            internal JTokenToInvariantText()
            {
            }

            public override string Invoke(JToken value)
            {
                if (value == null)
                {
                    return "";
                }
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            }
        }
    }
}
