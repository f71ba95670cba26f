/*
 * Converts order records into JSON field lists (JRVal) and parses order-response JSON back into
 * result values. orderToJson builds the request object: it takes its fixed fields from the order
 * and appends the field lists from trgToJson, timeTrgToJson and uTurnToJson, so each trigger kind
 * adds its own group of keys. On the response side, oResParser reads "Result" and hands over to a
 * mapper that can run a message parser from resMsgParser, which first reads
 * "OrderConditionWithTrigger". It also has text helpers for dates, decimals and JTokens, and
 * builds navigation messages that open the order or position list for one symbol.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using MELSALIN.Common;
using static MELSALIN.Model.JsonParseUtil;
using static MELSALIN.Model.JsonRenderUtil;
using static Microsoft.FSharp.Core.PrintfModule;
using static Microsoft.FSharp.Collections.SeqModule;

namespace MELSALIN.Model
{
    public static partial class OrderUtil
    {

        /// <summary>
        /// Maps the optional entry trigger to key/value pairs. None gives StopPriceKey, sLossL and
        /// sLossM, all JRNull. Any stop kind gives the same three keys, with only the matching one
        /// holding the price. A trailing trigger gives the single sTrailO key and leaves the other
        /// three out. For example, TrgStopLossLimit 1500 gives [StopPriceKey: null, sLossL: 1500,
        /// sLossM: null].
        /// </summary>
        public static FSharpList<Tuple<string, JRVal>> trgToJson(FSharpOption<Trigger> _arg1)
        {
            if (_arg1 == null)
            {
                return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.StopPriceKey, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossL, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossM, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty)));
            }
            else
            {
                FSharpOption<Trigger> fSharpOption = _arg1;
                decimal price;
                switch (fSharpOption.Value.Tag)
                {
                    case 0:
                    // Any tag outside 1 to 3 is read as TrgStopPx, so a new case that isn't added
                    // here is cast to TrgStopPx at run time.
                    default:
                        price = ((Trigger.TrgStopPx)fSharpOption.Value)._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.StopPriceKey, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossL, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossM, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty)));
                    case 1:
                        price = ((Trigger.TrgStopLossLimit)fSharpOption.Value)._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.StopPriceKey, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossL, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossM, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty)));
                    case 2:
                        price = ((Trigger.TrgStopLossMarket)fSharpOption.Value)._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.StopPriceKey, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossL, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sLossM, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Empty)));
                    case 3:
                        // The trail amount goes to sTrailO. The stop keys are left out, not sent
                        // as nulls.
                        price = ((Trigger.TrgTrail)fSharpOption.Value)._trail;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.sTrailO, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Empty);
                }
            }
        }

        /// <summary>
        /// Maps the optional U-turn (follow-up) order to ProfitOrderKey, lLimit and lMarket. All
        /// three keys are always present, and None makes them all JRNull. Each of the other cases
        /// sets the key for its price and sets the rest to null.
        /// </summary>
        public static FSharpList<Tuple<string, JRVal>> uTurnToJson(FSharpOption<UTurn> _arg1)
        {
            if (_arg1 == null)
            {
                return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.ProfitOrderKey, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lLimit, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lMarket, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty)));
            }
            else
            {
                FSharpOption<UTurn> fSharpOption = _arg1;
                decimal price;
                switch (fSharpOption.Value.Tag)
                {
                    case 0:
                    // Any unknown tag is read as UTProfit.
                    default:
                        price = ((UTurn.UTProfit)fSharpOption.Value)._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.ProfitOrderKey, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lLimit, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lMarket, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty)));
                    case 1:
                        price = ((UTurn.UTLosscutLimit)fSharpOption.Value)._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.ProfitOrderKey, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lLimit, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lMarket, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty)));
                    case 2:
                        price = ((UTurn.UTLosscutMarket)fSharpOption.Value)._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.ProfitOrderKey, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lLimit, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lMarket, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Empty)));
                    case 3:
                        // OCO fills two keys. ProfitOrderKey gets _price and lMarket gets
                        // _trgPrice, so the local `price` holds the trigger price here. For
                        // example, _price 1200 and _trgPrice 900 give [ProfitOrderKey: 1200,
                        // lLimit: null, lMarket: 900].
                        UTurn.UTOCO uTOCO = (UTurn.UTOCO)fSharpOption.Value;
                        price = uTOCO._trgPrice;
                        decimal value = uTOCO._price;
                        return FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.ProfitOrderKey, JRVal.NewJRDec(value)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lLimit, JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>(OrderUtil.lMarket, JRVal.NewJRDec(price)), FSharpList<Tuple<string, JRVal>>.Empty)));
                }
            }
        }

        /// <summary>
        /// Renders the enum's underlying integer as text, so an underlying value of 2 gives "2".
        /// orderToJson builds "Side" the same way, as a string, while the other enums there go out
        /// as JSON integers.
        /// </summary>
        public static string sideToJRV(BaseDef.Side side)
        {
            return ((int)side).ToString();
        }

        /// <summary>
        /// Builds the full order request object. The keys come in this order: the fixed order
        /// fields, then the trigger fields, then the time-trigger fields, then the U-turn fields,
        /// and last ProfitPMOrder, LosscutPMOrder and CancelTime, which are always null.
        /// CheckAgreeRisk and RequiredOrderConditionWithTrigger are hard-coded to true. The two
        /// ClosePosition fields become a JROpt. If the option on the order is None, no mapper runs;
        /// if it is Some, ClosePosToJson or ClosePositionsMapper converts the value.
        /// </summary>
        public static JRVal orderToJson(OrderUtil.Order o)
        {

            #region orderToJson
            return JRVal.NewJRObj(Operators.op_Append<Tuple<string, JRVal>>(FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("CheckMode", JRVal.NewJRInt((int)o.execM)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("CheckInsider", JRVal.NewJRBool(o.chkInsider)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("CheckAgreeRisk", JRVal.NewJRBool(true)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("TradePassword", JRVal.NewJRStr(o.ordId4)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("Symbol", JRVal.NewJRStr(o.symbol2)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("Exchange", JRVal.NewJRInt((int)o.exchange)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("SecurityType", JRVal.NewJRInt((int)o.securityType)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("Side", JRVal.NewJRStr(((int)o.side2).ToString())), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("CashMargin", JRVal.NewJRInt((int)o.cashMargin)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("MarginTradeType", JRVal.NewJRInt((int)o.marginTradeType)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("OrdType", JRVal.NewJRInt((int)o.orderType)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("PriceType", JRVal.NewJRInt((int)o.priceType)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("Price", JRVal.NewJRDec(o.price2)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("Qty", JRVal.NewJRDec(o.quantity)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("TimeInForce", JRVal.NewJRInt((int)o.timeInForce)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("ExpireDay", JRVal.NewJRInt(o.expireDay)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("OrderRoute", JRVal.NewJRInt((int)o.orderRoute)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("ClosePositionType", JRVal.NewJROpt(OptionModule.Map<BaseDef.ClosePosT, JRVal>(new ClosePosToJson(), o.closePositionOpt))), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("ClosePositions", JRVal.NewJROpt(OptionModule.Map<Tuple<string, int>[], JRVal>(new ClosePositionsMapper(), o.closePositionIdsOpt))), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("AccountType", JRVal.NewJRInt((int)o.accountType)), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("RequiredOrderConditionWithTrigger", JRVal.NewJRBool(true)), FSharpList<Tuple<string, JRVal>>.Empty))))))))))))))))))))), Operators.op_Append<Tuple<string, JRVal>>(trgToJson(o.triggerOpt), Operators.op_Append<Tuple<string, JRVal>>(timeTrgToJson(o.timeTriggerOpt), Operators.op_Append<Tuple<string, JRVal>>(uTurnToJson(o.uTurnOpt), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("ProfitPMOrder", JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("LosscutPMOrder", JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Cons(Tuple.Create<string, JRVal>("CancelTime", JRVal.JRNull), FSharpList<Tuple<string, JRVal>>.Empty))))))));
            #endregion
        }

        /// <summary>
        /// Applies KeyValueMapper to each pair through Seq.map. The result is lazy, so the mapping
        /// runs only when it is enumerated, and again on each enumeration.
        /// </summary>
        public static IEnumerable<Tuple<a, string>> MapKeyValues<a>(IEnumerable<Tuple<a, string>> kvs)
        {
            return Map<Tuple<a, string>, Tuple<a, string>>(new KeyValueMapper<a>(), kvs);
        }


        /// <summary>
        /// Reads the cached column labels on each access. Nothing is copied into this class.
        /// </summary>
        public static FSharpList<Tuple<string, string>> confirmRowKeys => Trading.Orders.OrderParserCache.ColumnLabels;

        /// <summary>
        /// Reads the cached delivery-day key list on each access.
        /// </summary>
        public static FSharpList<string> kaigaiRowKeys => Trading.Orders.OrderParserCache.DeliveryDayKeys;

        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static JsonParser<FSharpOption<Tuple<string, FSharpOption<a>>>> asKVPOpt<a>(FSharpFunc<JToken, a> f, string key)
        {
            // Reads `key` as an optional field, with AsOptionMapper wrapping f as the converter.
            // KeyOptionPairBinder then pairs the outcome with the same key, so a caller can tell
            // which key a value, or its absence, came from.
            return jparser.Bind<FSharpOption<FSharpOption<a>>, FSharpOption<Tuple<string, FSharpOption<a>>>>(atAsOpt<FSharpOption<a>>(key, new AsOptionMapper<a>(f)), new KeyOptionPairBinder<a>(key));
        }

        /// <summary>
        /// ３．OrderConditionWithTriggerパーサー
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParser<Tuple<string, FSharpList<FSharpOption<Tuple<string, FSharpOption<string>>>>>> oCondWithTParser
        {
            get
            {
                // Hands back the shared cached parser instance instead of building a new one.
                return Trading.Orders.OrderParserCache.SymbolOptionParser;
            }
        }

        /// <summary>
        /// Turns an 8-character string into "yyyy/MM/dd" form by slicing it at 4 and 6 without
        /// checking the characters, so "12345678" becomes "1234/56/78". Any other length is logged
        /// as an error and gives "-". A null s throws at s.Length.
        /// </summary>
        public static string asYMDStr(string s)
        {
            if (s.Length == 8)
            {
                return PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("%s/%s/%s")).Invoke(s.Substring(0, 4)).Invoke(s.Substring(4, 2)).Invoke(s.Substring(6, 2));
            }
            else
            {
                string arg = PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("asYMDStr:invalid s=%s")).Invoke(s);
                Log.logF.Invoke(Log.LogType.LTERR, arg);
                return "-";
            }
        }

        /// <summary>
        /// Returns the string itself when it parses as a decimal, unchanged and not reformatted, so
        /// "12.50" stays "12.50". None, a null value or a non-numeric value gives " - ", with
        /// spaces, not the bare "-" that asYMDStr returns. The parse uses the current culture.
        /// </summary>
        public static string ifDecOr(FSharpOption<string> _arg1)
        {
            if (_arg1 != null)
            {
                FSharpOption<string> fSharpOption1 = _arg1;
                string s;
                decimal d;
                return decimal.TryParse(s = fSharpOption1.Value, out d) ? s : " - ";
            }
            return " - ";
        }

        /// <summary>
        /// Null gives the empty string. A JValue implements IFormattable and so is formatted with
        /// the invariant culture, which gives 1.5 as "1.5" under any locale. Containers such as
        /// JObject or JArray fall through to ToString, which yields their JSON text.
        /// </summary>
        internal static string JTokenAsText(JToken value)
        {
            var value2_ = (object)value;

            if ((object)value2_ != null)
            {
                var asFormattable_ = value2_ as IFormattable;

                if ((object)asFormattable_ != null)
                {
                    var formattable_ = asFormattable_;
                    return formattable_.ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture);
                }
                else
                {
                    object obj_ = value2_;
                    return obj_.ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// Follows the same steps as JTokenAsText and gives the same output for the same token.
        /// </summary>
        internal static string JTokenAsInvariantText(JToken value)
        {
            var value2_ = (object)value;

            if ((object)value2_ != null)
            {
                var asFormattable_ = value2_ as IFormattable;

                if ((object)asFormattable_ != null)
                {
                    var formattable_ = asFormattable_;
                    return formattable_.ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture);
                }
                else
                {
                    object obj_ = value2_;
                    return obj_.ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// Follows the same steps as JTokenAsText as well: null gives "", an IFormattable value
        /// uses the invariant culture, and anything else uses ToString.
        /// </summary>
        internal static string JTokenAsPlainText(JToken value)
        {
            var value2_ = (object)value;

            if ((object)value2_ != null)
            {
                var asFormattable_ = value2_ as IFormattable;

                if ((object)asFormattable_ != null)
                {
                    var formattable_ = asFormattable_;
                    return formattable_.ToString((string)null, (IFormatProvider)CultureInfo.InvariantCulture);
                }
                else
                {
                    object obj_ = value2_;
                    return obj_.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Parses "OrderConditionWithTrigger" with the cached parser first. Only its result is
        /// passed to MessagesParserFactory, which receives withOrdVal and builds the parser for the
        /// rest of the response. If that field fails to parse, the later step never runs.
        /// </summary>
        public static JsonParser<OResMsgsVal> resMsgParser(bool withOrdVal)
        {
            return jparser.Bind(parseAt("OrderConditionWithTrigger", oCondWithTParser), new MessagesParserFactory(withOrdVal));
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static JsonParser<ExecResult<ORSuccessValue, ORErrorValue>> oResParser(bool allowInsider, JsonParser<OResMsgsVal> msgParser)
        {
            // Reads "Result" as a string, then lets ResponseResultMapper pick the success or error
            // value from it. allowInsider and msgParser pass straight through to that mapper, so
            // msgParser runs only if the mapper calls it.
            return jparser.Bind(
                               atAs<string>(
                                   "Result",
                                   new JTokenToStringConverter()
                                   ),
                               new ResponseResultMapper(allowInsider, msgParser));
        }
        
        [CompilationArgumentCounts(new int[]
        {
            1,
            1
        })]
        public static string comSymbolCmdS(BaseDef.Commodity com, string code)
        {
            // Formats the commodity's underlying integer and the code as "%d|%s", so a commodity
            // value of 3 with code "ABC" gives "3|ABC". Both navigation helpers build their view
            // route from this.
            var arg1_ = PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<string, string>>, Unit, string, string, Tuple<int, string>>("%d|%s")).Invoke((int)com);
            return arg1_.Invoke(code);
        }

        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1
        })]
        public static a navToOrderList<a>(BaseDef.Commodity com, string code, FSharpFunc<ViewMessage, a> vMsgF)
        {
            // Builds a close-all-popups message that carries, as its follow-up, a navigation to
            // the account tab and "OrderListView:" plus the commodity|code key, for example
            // "OrderListView:3|ABC". vMsgF receives this message and its return value passes
            // straight back.
            return vMsgF.Invoke(ViewMessage.NewVMCloseAllPopup(FSharpOption<ViewMessage>.Some(ViewMessage.NewVMNavigateTo(new string[] { "AccountViewTab", "OrderListView:" + comSymbolCmdS(com, code) }))));
        }

        [CompilationArgumentCounts(new int[]
        {
            1,
            1,
            1
        })]
        public static a navToPosList<a>(BaseDef.Commodity com, string code, FSharpFunc<ViewMessage, a> vMsgF)
        {
            // Works like navToOrderList but targets "PositionListView:" with the same
            // commodity|code suffix, still inside a close-all-popups message.
            return vMsgF.Invoke(ViewMessage.NewVMCloseAllPopup(FSharpOption<ViewMessage>.Some(ViewMessage.NewVMNavigateTo(new string[] { "AccountViewTab", "PositionListView:" + comSymbolCmdS(com, code) }))));
        }
    }
}
