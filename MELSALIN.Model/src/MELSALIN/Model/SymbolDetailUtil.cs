/*
 * Builds the query string for a symbol detail request and applies parsed detail replies to a
 * symbol panel view model. Replies are read through JsonParseUtil parsers. The full reply's
 * "Symbol" section yields symbol info, price and exchange list as one triple. The nested binder
 * classes assemble that triple by parsing info, then price, then exchange list, in that order.
 * setFromJO first feeds the whole reply to a key/value view model, then chooses between a full
 * update and a price-only update. The adapter classes let the curried formatter in queryParam be
 * applied one argument at a time.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using MELSALIN.Common;
using static MELSALIN.Model.JsonParseUtil;
using ExchangeCode = MELSALIN.Model.BaseDef.ExchangeCode;
using SymbolInfo = MELSALIN.Model.CommonType.SymbolInfo;
using SymbolInfoPrice = MELSALIN.Model.CommonType.SymbolInfoPrice;
using Ticket = MELSALIN.Model.BaseDef.Ticket;

namespace MELSALIN.Model
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SymbolDetailUtil
    {
        /// <summary>
        /// Each read forwards to SymbolDetailBindings.SymbolDetailParser. The triple's order (info,
        /// price, exchanges) is what updSInfo_Price relies on through Item1, Item2 and Item3.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>> sInfoDetailParser => global::Trading.Orders.SymbolDetailBindings.SymbolDetailParser;

        public static string queryParam(Ticket ticket)
        {
            // The format has three holes, %d, %s and %d, so the formatter's type is int to string
            // to int to string. Changing the holes means changing this type and the three adapter
            // classes together.
            FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>>(new PrintfFormat<FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>, Unit, string, string, Tuple<int, string, int>>("SecurityType=%d&Symbol=%s&Exchange=%d"));
            // IntStringIntAdapter is a plain one-argument function, so InvokeFast applies the
            // three arguments one after another through the adapters. For securityType 1,
            // ticketCode "ABC" and exchangeKind 2, the result is
            // "SecurityType=1&Symbol=ABC&Exchange=2". The enums go in as their int values and the
            // code is inserted as is.
            return FSharpFunc<int, string>.InvokeFast<int, string>(new IntStringIntAdapter(format), (int)ticket.securityType, ticket.ticketCode, (int)ticket.exchangeKind);
        }

        /// <summary>
        /// A full detail reply: the "Symbol" section gives the panel its symbol info, exchange list
        /// and price.
        /// </summary>
        public static void updSInfo_Price(SymbolInfoExVM symbolInfoVM, Newtonsoft.Json.Linq.JObject jo)
        {
            // parseAt selects the "Symbol" section of jo and parse runs the detail parser on it.
            // What happens when that section is missing or malformed is decided by JsonParseUtil.
            Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]> parsed = parse(parseAt("Symbol", sInfoDetailParser), jo);
            // Symbol info and the exchange list are applied in one call with both flags true,
            // before the price is applied.
            symbolInfoVM.UpdSInfoExs(true, true, parsed.Item1, parsed.Item3);
            symbolInfoVM.UpdPrice(parsed.Item2);
        }

        /// <summary>
        /// One entry of a symbol list reply: its short-selling flag and ex-dividend text, then its
        /// price.
        /// </summary>
        public static void updSA(SymbolInfoExVM symbolInfoVM, Newtonsoft.Json.Linq.JObject jo)
        {
            // Unlike the detail reply, both parsers read jo itself rather than a "Symbol" section,
            // and the short-selling part is applied before the price.
            symbolInfoVM.UpdSInfoSA(true, parse(ModelCommonUtil.sInfoSAParser, jo));
            symbolInfoVM.UpdPrice(parse(ModelCommonUtil.sInfoPriceParser, jo));
        }

        /// <summary>
        /// The reply's values go into kvvm; with asFullSInfo the "Symbol" section also sets the
        /// panel's symbol info and exchanges (a first reply), else only its price (a poll).
        /// </summary>
        public static void setFromJO(KVVM kvvm, SymbolInfoExVM symbolInfoVM, bool asFullSInfo, Newtonsoft.Json.Linq.JObject jo)
        {
            // The whole reply, not just its "Symbol" section, goes to kvvm, with an empty sequence
            // as the second argument. This runs before either panel update.
            kvvm.SetKV(jo, Microsoft.FSharp.Collections.SeqModule.Empty<Tuple<string, string>>());
            if (asFullSInfo)
                updSInfo_Price(symbolInfoVM, jo);
            else
                symbolInfoVM.UpdPrice(parse(ModelCommonUtil.sInfoPriceParser, jo["Symbol"]));
        }

        /// <summary>
        /// Last step of the detail chain: it holds the info and price already parsed. Given the
        /// parsed exchange list, it returns a parser that yields the finished triple through
        /// Return, reading nothing more.
        /// </summary>
        [Serializable]
        internal sealed class SymbolDetailTupleBuilder : FSharpFunc<Tuple<string, ExchangeCode>[], JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SymbolInfo symbolInfo;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SymbolInfoPrice symbolInfoPrice;

            [DebuggerNonUserCode]
            internal SymbolDetailTupleBuilder(SymbolInfo symbolInfo, SymbolInfoPrice symbolInfoPrice)
            {
                this.symbolInfo = symbolInfo;
                this.symbolInfoPrice = symbolInfoPrice;
            }

            public override JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>> Invoke(Tuple<string, ExchangeCode>[] exchanges)
            {
                return JsonParseUtil.jparser.Return(new Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>(symbolInfo, symbolInfoPrice, exchanges));
            }
        }

        /// <summary>
        /// Middle step: once the price is parsed, it binds OrderUtil.exListParser and passes the
        /// stored info and the price on to SymbolDetailTupleBuilder.
        /// </summary>
        [Serializable]
        internal sealed class SymbolDetailPriceBinder : FSharpFunc<SymbolInfoPrice, JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SymbolInfo symbolInfo;

            [DebuggerNonUserCode]
            internal SymbolDetailPriceBinder(SymbolInfo symbolInfo)
            {
                this.symbolInfo = symbolInfo;
            }

            public override JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>> Invoke(SymbolInfoPrice symbolInfoPrice)
            {
                return JsonParseUtil.jparser.Bind(OrderUtil.exListParser, new SymbolDetailTupleBuilder(symbolInfo, symbolInfoPrice));
            }
        }

        /// <summary>
        /// First step: given parsed symbol info, it binds the price parser and continues with
        /// SymbolDetailPriceBinder. The parse order is therefore info, price, exchanges.
        /// </summary>
        [Serializable]
        internal sealed class SymbolDetailInfoBinder : FSharpFunc<SymbolInfo, JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>>>
        {
            [DebuggerNonUserCode]
            internal SymbolDetailInfoBinder()
            {
            }

            public override JsonParser<Tuple<SymbolInfo, SymbolInfoPrice, Tuple<string, ExchangeCode>[]>> Invoke(SymbolInfo symbolInfo)
            {
                return JsonParseUtil.jparser.Bind(ModelCommonUtil.sInfoPriceParser, new SymbolDetailPriceBinder(symbolInfo));
            }
        }

        /// <summary>
        /// Innermost adapter: it forwards the last int, the exchange value, to the wrapped
        /// formatter and returns the finished string.
        /// </summary>
        [Serializable]
        internal sealed class IntToStringAdapter : FSharpFunc<int, string>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, string> Inner;

            [DebuggerNonUserCode]
            internal IntToStringAdapter(FSharpFunc<int, string> inner)
            {
                this.Inner = inner;
            }

            public override string Invoke(int value)
            {
                return Inner.Invoke(value);
            }
        }

        /// <summary>
        /// Applies the symbol code to the wrapped formatter and wraps the resulting int function in
        /// IntToStringAdapter, which produces the string at the next step.
        /// </summary>
        [Serializable]
        internal sealed class StringIntToStringAdapter : FSharpFunc<string, FSharpFunc<int, string>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<int, string>> Inner;

            [DebuggerNonUserCode]
            internal StringIntToStringAdapter(FSharpFunc<string, FSharpFunc<int, string>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<int, string> Invoke(string value)
            {
                FSharpFunc<int, string> clo = Inner.Invoke(value);
                return new IntToStringAdapter(clo);
            }
        }

        /// <summary>
        /// Outer adapter used by queryParam: it applies the security type and wraps the rest in
        /// StringIntToStringAdapter. Each step returns another adapter until the third argument
        /// produces the string.
        /// </summary>
        [Serializable]
        internal sealed class IntStringIntAdapter : FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>
        {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> Inner;

            [DebuggerNonUserCode]
            internal IntStringIntAdapter(FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>> inner)
            {
                this.Inner = inner;
            }

            public override FSharpFunc<string, FSharpFunc<int, string>> Invoke(int value)
            {
                FSharpFunc<string, FSharpFunc<int, string>> clo = Inner.Invoke(value);
                return new StringIntToStringAdapter(clo);
            }
        }
    }
}
