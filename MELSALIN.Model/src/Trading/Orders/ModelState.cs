using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using MELSALIN.Model;
using MELSALIN.Model.Core;
using BaseDef = MELSALIN.Model.BaseDef;
using CommonType = MELSALIN.Model.CommonType;
using MCU = MELSALIN.Model.ModelCommonUtil;

namespace Trading.Orders
{
    /// <summary>
    /// Static holder of the parsers and settings that ModelCommonUtil hands out (its module
    /// values); every field is filled once by the static constructor before first use. Each
    /// parser reads its first field and hands on to the first step of its chain.
    /// </summary>
    internal static class ModelState
    {
        internal static readonly JsonParseUtil.JsonParser<CommonType.Ordering> OrderingParser;
        internal static readonly JsonParseUtil.JsonParser<CommonType.PosSum> PosSumParser;
        internal static readonly JsonParseUtil.JsonParser<CommonType.PosStock> PosStockParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, BaseDef.ExchangeCode>> SymbolExParser;
        internal static readonly JsonParseUtil.JsonParser<BaseDef.MarginTerm> MrgnTTParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<BaseDef.MarginTerm[], BaseDef.MarginTerm[]>> MrgnTTPairParser;
        internal static readonly JsonParseUtil.JsonParser<CommonType.SymbolInfo> SymbolInfoParser;
        internal static readonly JsonParseUtil.JsonParser<CommonType.SymbolInfoSA> SymbolInfoSAParser;
        internal static readonly JsonParseUtil.JsonParser<CommonType.SymbolInfoPrice> SymbolInfoPriceParser;
        internal static readonly JsonParseUtil.JsonParser<CommonType.SymbolInfoPriceOHLC> SymbolInfoPriceOhlcParser;
        internal static readonly JsonParseUtil.JsonParser<decimal> DecimalParser;
        internal static readonly JsonParseUtil.JsonParser<bool> BoolParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice>> SaPriceTupleParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<CommonType.SymbolInfo, CommonType.SymbolInfoPrice, Tuple<string, BaseDef.ExchangeCode>[]>> SymbolInfoBundleParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<string, string>> StringPairParser;
        internal static readonly JsonParseUtil.JsonParser<bool> FlagParser;
        internal static readonly JsonParseUtil.JsonParser<MCU.SymbolHistory> SymbolHistoryParser;
        internal static readonly JsonParseUtil.JsonParser<MCU.SymbolHistory[]> SymbolHistoryArrayParser;
        internal static readonly JsonParseUtil.JsonParser<Tuple<int, bool, int, int>> HistoryTupleParser;
        internal static string[] Names;
        internal static readonly Tuple<string, int, int> RangeSpec;
        internal static string DefaultText;
        internal static MCU.ShowNotReadDocMode NotReadDocMode;
        internal static FSharpOption<Func<TaskCompletionSource<int>, ViewModelBase>> OptionalViewFactory;
        internal static FSharpOption<Func<TaskCompletionSource<int>, ViewModelBase>> OptionalAltViewFactory;
        internal static Func<BaseDef.Commodity, string, string> CommodityNameFormatter;
        internal static Func<BaseDef.SecT, string, string> SecTNameFormatter;

        /// <summary>p &lt;|&gt; v: the value v when p fails (a missing key, a token that does not convert).</summary>
        static JsonParseUtil.JsonParser<T> Or<T>(JsonParseUtil.JsonParser<T> p, T v)
            => FSharpFunc<JsonParseUtil.JsonParser<T>, T>.InvokeFast<JsonParseUtil.JsonParser<T>>(JsonParseUtil.op_LessBarGreater<T>(), p, v);

        static ModelState()
        {
            var jp = JsonParseUtil.jparser;
            OrderingParser = jp.Bind(JsonParseUtil.atAs<string>("ID", new MCU.JTokenToInvariantText()), new MCU.OrderCashMarginStep());
            PosSumParser = jp.Bind(JsonParseUtil.atAs<BaseDef.AccountType>("AccountType", new MCU.AccountTypeConverter()), new MCU.SideSumParser());
            PosStockParser = jp.Bind(JsonParseUtil.atAs<string>("ID", new MCU.JTokenToInvariantText()), new MCU.FundTypeStep());
            SymbolExParser = jp.Bind(JsonParseUtil.atAs<BaseDef.ExchangeCode>("Exchange", new MCU.JTokenToEx()), new MCU.DivisionExParser());
            // One item of a margin-term array is the bare integer code.
            MrgnTTParser = JsonParseUtil.asParser<BaseDef.MarginTerm>(new MCU.JTokenToMrgnTT());
            // Item1 holds the sell terms, Item2 the buy terms; an absent list is read as None.
            MrgnTTPairParser = jp.Bind(JsonParseUtil.parseAtOpt<BaseDef.MarginTerm[]>("MarginSellTradeTypes", JsonParseUtil.arrayAs<BaseDef.MarginTerm>(MrgnTTParser)), new MCU.MarginBuyTradeTypesParser());
            SymbolInfoParser = jp.Bind(JsonParseUtil.atAs<BaseDef.SecT>("SecurityType", new MCU.JTokenToSecT()), new MCU.SymbolNameBinder());
            SymbolInfoSAParser = jp.Bind(Or(JsonParseUtil.atAs<string>("ShortSellingFlag", new MCU.JTokenToStringConverter2()), ""), new MCU.ExdvTextBinder2());
            // A missing or null "Price" is None, like the fields read after it.
            SymbolInfoPriceParser = jp.Bind(Or(JsonParseUtil.atAs<FSharpOption<decimal>>("Price", new MCU.NullableDecimalConverter(new MCU.DecimalConverter2())), null), new MCU.PriceTimeBinder());
            SymbolInfoPriceOhlcParser = jp.Bind(SymbolInfoPriceParser, new MCU.OhlcPriceStep());
            DecimalParser = JsonParseUtil.atAs<decimal>("CalculatedPrice", new MCU.DecimalConverter2());
            BoolParser = JsonParseUtil.atAs<bool>("Enable2Way", new MCU.JTokenToBool());
            SaPriceTupleParser = jp.Bind(SymbolInfoSAParser, new MCU.PairWithNext<CommonType.SymbolInfoSA, CommonType.SymbolInfoPrice>(SymbolInfoPriceParser));
            // The symbol, its price, then the exchanges it trades on (as OrderUtil.exListParser reads them).
            SymbolInfoBundleParser = jp.Bind(jp.Bind(SymbolInfoParser, new MCU.PairWithNext<CommonType.SymbolInfo, CommonType.SymbolInfoPrice>(SymbolInfoPriceParser)),
                new MCU.TripleWithNext<CommonType.SymbolInfo, CommonType.SymbolInfoPrice, Tuple<string, BaseDef.ExchangeCode>[]>(JsonParseUtil.parseAt<Tuple<string, BaseDef.ExchangeCode>[]>("ExchangeDivisions", JsonParseUtil.arrayAs<Tuple<string, BaseDef.ExchangeCode>>(SymbolExParser))));
            // ("Result" code, "Message"); a reply without a message gives "".
            StringPairParser = jp.Bind(JsonParseUtil.atAs<string>("Result", new MCU.JTokenToInvariantText()), new MCU.PairWithNext<string, string>(Or(JsonParseUtil.atAs<string>("Message", new MCU.JTokenToInvariantText()), "")));
            FlagParser = JsonParseUtil.atAs<bool>("IsDelay", new MCU.JTokenToBool());
            SymbolHistoryParser = jp.Bind(JsonParseUtil.atAs<string>("Symbol", new MCU.JTokenToText()), new MCU.EmptyParserStep());
            SymbolHistoryArrayParser = jp.Bind(JsonParseUtil.arrayAs<MCU.SymbolHistory>(SymbolHistoryParser), new MCU.SymbolHistoryArrayReturner());
            HistoryTupleParser = jp.Bind(Or(JsonParseUtil.atAs<int>("Cnt", new MCU.IntTokenReader()), 0), new MCU.IsShownStatsParser());
            Names = new string[0];
            // (pad name, max length, decimals) of the quantity number pad.
            RangeSpec = new Tuple<string, int, int>("数量", 8, 0);
            DefaultText = "裁量";
            NotReadDocMode = MCU.ShowNotReadDocMode.SNRDAlert;
            OptionalViewFactory = null;
            OptionalAltViewFactory = null;
            // Until the app sets its own, request names pass through unchanged.
            CommodityNameFormatter = (com, req) => req;
            SecTNameFormatter = (secT, req) => req;
        }
    }
}
