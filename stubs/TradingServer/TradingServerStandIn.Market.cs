// Stand-in for the trading server (see TradingServerStandIn.cs): the market requests. Each reply
// is built from the made-up table (TradingServerStandIn.Symbols.cs) and the request's query, with
// the keys the request's parser (or the screen's bindings, for the rows it lists) reads; where the
// request names its fields (_select) the rows have those.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>The keys of a list screen's rows (GeneralSymbolListUtil: Symbol, Exchange,
        /// SecurityType, SymbolName; the quote columns its view binds).</summary>
        static readonly string[] ListRowKeys = { "Symbol", "Exchange", "SecurityType", "SymbolName", "NumberOfDecimals", "Price", "PriceTime", "ChangedPrice", "ChangedRatio" };
        static readonly string[] RateRowKeys = { "Symbol", "Exchange", "SecurityType", "SymbolName", "NumberOfDecimals", "Bid", "Ask", "ChangedPrice", "HighPrice", "LowPrice" };

        /// <summary>Made-up middle rates to the yen of the currencies the app asks about.</summary>
        static readonly Dictionary<string, decimal> CurrencyRates = new Dictionary<string, decimal> { ["USD"] = 120.00m };

        static string Num(decimal v, int decimals) => v.ToString("F" + decimals, Inv);
        static string Now() => DateTime.Now.ToString("yyyyMMddHHmmss", Inv);

        /// <summary>The value of one key for a symbol and its quote, or null for a key the table has no value for.</summary>
        static JToken Field(Sym s, Quote q, string key)
        {
            decimal tick = Tick(s);
            switch (key)
            {
                case "Symbol": case "SymbolCode": return s.Code;
                case "SymbolName": case "SymbolNameS": return s.Name;
                case "SecurityType": case "SecType": return s.SecT;
                case "Exchange": case "ExchangeCode": return s.Exchange;
                case "Division": return "";
                case "NumberOfDecimals": case "NumberOfDecimalsForOrder": return s.Decimals;
                case "Price": case "CalculatedPrice": return Num(q.Price, s.Decimals);
                case "PriceTime": return q.Time.ToString("HH:mm", Inv);
                case "ChangedPrice": return (q.Change > 0 ? "+" : "") + Num(q.Change, s.Decimals);
                case "ChangedRatio": return (q.Ratio > 0 ? "+" : "") + Num(q.Ratio, 2);
                case "PriceStatus": return 0;
                case "PriceCompare": return q.Change > 0 ? 57 : q.Change < 0 ? 58 : 0;   // SymbolInfoUtil.pCmpToS: ↑, ↓, none
                case "OpenPrice": return Num(q.Open, s.Decimals);
                case "HighPrice": return Num(q.High, s.Decimals);
                case "LowPrice": return Num(q.Low, s.Decimals);
                case "CalcLastClose": case "PreviousClose": return Num(s.Base, s.Decimals);
                case "Bid": return Num(q.Price - tick, s.Decimals);
                case "Ask": return Num(q.Price + tick, s.Decimals);
                case "SpreadPrice": return Num(2 * tick, s.Decimals);
                case "BidVolume": case "AskVolume": return 100 * (1 + s.Code.Length);
                case "ShortSellingFlag": return s.IsStock ? "1" : "";
                case "EXDVText": case "LoansMarginsText": return "";
                case "ComplianceFlag": return false;
                case "TemporaryPost": return 0;
                case "Enable2Way": return s.IsStock;
                case "IsDelay": return false;
                case "RelateDegree": return "3";
                case "ExchangeName": return ExchangeName(s.Exchange);
                case "ExchangeDivisions": return new JArray(new JObject { ["Exchange"] = s.Exchange, ["ExchangeName"] = ExchangeName(s.Exchange), ["Division"] = "" });
                case "MainExchange": return s.Exchange.ToString(Inv);
                case "JsecCode": return s.IsStock ? "90" + s.Code.Substring(2) : "";
                case "JSecCodeName": return s.IsStock ? "見本業種" + s.Code.Substring(3) : "";
                // the detail's figures: a day's trading, a year's and the listing's range, all from the base (days yyyyMMdd)
                case "OpenPriceTime": return q.OpenTime.ToString("HH:mm", Inv);
                case "HighPriceTime": return q.HighTime.ToString("HH:mm", Inv);
                case "LowPriceTime": return q.LowTime.ToString("HH:mm", Inv);
                case "LastCloseTime": return q.Time.AddDays(-1).ToString("yyyyMMdd", Inv);
                case "TradVolume": return Volume(s, q);
                case "TradValue": return Math.Round(Volume(s, q) * q.Price);
                case "VWAP": return Num((q.High + q.Low + q.Price) / 3, s.Decimals);
                case "TradingUnit": return s.IsStock ? 100 : 1;
                case "MinimumTradeValue": return Math.Round(q.Price * (s.IsStock ? 100 : 1));
                case "IssuedStocks": return 1000000 * s.Code.Length;
                case "TotalMarketValue": return Math.Round(q.Price * 1000000 * s.Code.Length);
                case "YearlyHighPrice": return Num(s.Base * 1.3m, s.Decimals);
                case "YearlyLowPrice": return Num(s.Base * 0.7m, s.Decimals);
                case "ListedHighPrice": return Num(s.Base * 2m, s.Decimals);
                case "ListedLowPrice": return Num(s.Base * 0.3m, s.Decimals);
                case "YearlyHighDay": return q.Time.AddDays(-40).ToString("yyyyMMdd", Inv);
                case "YearlyLowDay": return q.Time.AddDays(-200).ToString("yyyyMMdd", Inv);
                case "ListedHighDay": return q.Time.AddYears(-3).ToString("yyyyMMdd", Inv);
                case "ListedLowDay": return q.Time.AddYears(-9).ToString("yyyyMMdd", Inv);
                case "SoukaiBi": return new DateTime(q.Time.Year, 6, 20).ToString("yyyyMMdd", Inv);
                case "P_PER": return Num(q.Price / (s.Base / 15m), 2);
                case "P_PBR": return Num(q.Price / (s.Base / 1.2m), 2);
                case "HaitouRimawari": return Num(s.Base / 100m / q.Price * 100m * 2, 2);
                case "P_Ekimawari": return Num(100m / (q.Price / (s.Base / 15m)), 2);
                case "HasYuutai": return Benefits.Any(b => b.Code == s.Code) ? "true" : "false";
                case "EzTradableValue": return Math.Round(q.Price * (s.IsStock ? 100 : 1)).ToString(Inv);
                // the board: ten prices a side around the price, quantities from the price's place
                case "DepthOfAskPrice": return Depth(s, q, +1);
                case "DepthOfBidPrice": return Depth(s, q, -1);
                case "MarketAskQty": case "MarketBidQty": return 0;
                case "OverQty": return 100 * Volume(s, q) / 1000;
                case "UnderQty": return 80 * Volume(s, q) / 1000;
                case "AskQuoteFlag": case "BidQuoteFlag": return "0101";
                // a stock's results and margin balances (TradingServerStandIn.Figures.cs)
                default: return s.IsStock ? Figure(s, q, key) : null;
            }
        }

        static string ExchangeName(int exchange)
            => exchange == 1 ? "東証" : exchange == 3 ? "名証" : exchange == 23 ? "大証" : "";

        /// <summary>The day's volume so far: a unit a minute since 9:00, more for a cheaper symbol.</summary>
        static long Volume(Sym s, Quote q)
            => (long)(Math.Max(1, q.Time.Hour * 60 + q.Time.Minute - 539) * Math.Max(1m, 10000m / s.Base)) * (s.IsStock ? 100 : 1);

        /// <summary>One side of the book: ten rows {Index, Price, Qty} from the price a tick away outwards (side +1 asks, -1 bids).</summary>
        static JArray Depth(Sym s, Quote q, int side)
        {
            decimal tick = Tick(s);
            return new JArray(Enumerable.Range(1, 10).Select(i => new JObject
            {
                ["Index"] = i,
                ["Price"] = Num(q.Price + side * i * tick, s.Decimals),
                ["Qty"] = (s.IsStock ? 100 : 1) * (i * 3 + (s.Code.Length + i) % 5),
            }));
        }

        /// <summary>A row of the symbol's quote now with the given keys (those the table has values for).</summary>
        static JObject Row(Sym s, IEnumerable<string> keys)
        {
            var q = QuoteOf(s, DateTime.Now);
            var o = new JObject();
            foreach (var k in keys.Distinct())
            {
                var v = Field(s, q, k);
                if (v != null) o[k] = v;
            }
            return o;
        }

        /// <summary>A list screen's row: its PriceTime a full stamp (yyyyMMddHHmmss, as the lists' rows show it; the quote parsers read HH:mm).</summary>
        static JObject ListRow(Sym s, IEnumerable<string> keys)
        {
            var o = Row(s, keys);
            if (o["PriceTime"] != null) o["PriceTime"] = Now();
            return o;
        }

        /// <summary>The keys the request names in _select, else the given ones.</summary>
        static IEnumerable<string> Selected(NameValueCollection q, IEnumerable<string> otherwise)
            => string.IsNullOrEmpty(q["_select"]) ? otherwise : q["_select"].Split(',').Where(k => k.Length > 0);

        /// <summary>A symbol list's reply (GeneralSymbolListVMBase.convF/convpF): ServerTime, the delay flag and the rows.</summary>
        static string SymbolList(NameValueCollection q, IEnumerable<Sym> rows, string[] keys)
        {
            var asked = (q["Symbol"] ?? "").Split(',').Where(c => c.Length > 0).ToArray();
            var list = rows.Where(s => asked.Length == 0 || asked.Contains(s.Code)).Select(s => ListRow(s, Selected(q, keys)));
            return new JObject { ["Result"] = 0, ["ServerTime"] = Now(), ["IsDelay"] = false, ["ResultList"] = new JArray(list) }.ToString(Newtonsoft.Json.Formatting.None);
        }

        // What the symbol parsers read (ModelCommonUtil.symbolInfoParser, sInfoPriceParser,
        // sInfoOHLCPriceParser, OrderUtil.exListParser, enable2WayParser).
        static readonly string[] InfoKeys = { "SecurityType", "SymbolName", "SymbolNameS", "Symbol", "NumberOfDecimals", "NumberOfDecimalsForOrder", "Exchange", "Division", "ComplianceFlag", "ShortSellingFlag", "TemporaryPost", "EXDVText", "SymbolCode", "LoansMarginsText" };
        static readonly string[] PriceKeys = { "Symbol", "Exchange", "SecurityType", "Price", "PriceTime", "ChangedPrice", "ChangedRatio", "PriceStatus", "PriceCompare", "SpreadPrice", "OpenPrice", "HighPrice", "LowPrice", "CalcLastClose", "Bid", "Ask", "BidVolume", "AskVolume" };
        static readonly string[] BookKeys = { "DepthOfAskPrice", "DepthOfBidPrice", "MarketAskQty", "MarketBidQty", "OverQty", "UnderQty", "AskQuoteFlag", "BidQuoteFlag" };
        // A row of the phone's own sheet (SymbolListSheetVM.convpF2 and the sheet screen's row).
        static readonly string[] SheetRowKeys = { "SecType", "SymbolCode", "SymbolName", "SymbolNameS", "ExchangeName", "NumberOfDecimals" };
        // A search's row (SymbolSearchVMBase's row parser, KantanSearchResultVM's).
        static readonly string[] SearchKeys = { "Symbol", "SymbolCode", "SecurityType", "Exchange", "ExchangeName", "ExchangeDivisions", "Division", "SymbolName", "SymbolNameS", "MainExchange", "JsecCode", "NumberOfDecimals", "Price", "JSecCodeName", "HaitouRimawari", "EzTradableValue", "RelateDegree", "IsDelay" };

        /// <summary>The symbol the query names (SecurityType, Symbol, Exchange), or null.</summary>
        static Sym Asked(NameValueCollection q)
            => FindSymbol(q["Symbol"], int.TryParse(q["SecurityType"], out int t) ? t : (int?)null, int.TryParse(q["Exchange"], out int e) ? e : (int?)null);

        /// <summary>The symbols of a comma-separated list of tickets ("SecT@Code@Exchange"), those the table has.</summary>
        static IEnumerable<Sym> Tickets(string list)
            => (list ?? "").Split(',').Select(FindTicket).Where(s => s != null);

        /// <summary>The symbols whose code starts with, or whose name holds, each word of the keywords; none for no word.</summary>
        static IEnumerable<Sym> Matching(string keywords, Func<Sym, bool> kind)
        {
            var words = (keywords ?? "").Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);
            return Symbols.Where(s => kind(s) && words.Length > 0 && words.All(w => s.Code.StartsWith(w, StringComparison.OrdinalIgnoreCase) || s.Name.Contains(w)));
        }

        /// <summary>Bars of a chart (IsDelay; the symbol, its name and exchanges (ChartUtil.initParser, the page's title), quote and
        /// Enable2Way under Symbol, ChartClosures.ApplyEnable2WayFunc;
        /// ChartUtil.chartDataParser under Chart): Columns and LegList, Count bars of LegType up to now (or from From on), each made of
        /// its minutes' prices up to now as the quote (QuoteOf; today's 日 bar is the quote's day); 日 bars on weekdays, a 週 bar on its Monday.</summary>
        static string Chart(Sym s, NameValueCollection q)
        {
            string leg = q["LegType"] ?? "1D";
            int count = int.TryParse(q["Count"], out int c) ? Math.Min(c, 500) : 500;
            DateTime clock = DateTime.Now, now = clock;
            Func<DateTime, DateTime> back, end;
            Func<DateTime, DateTime> weekday = d => d.AddDays(d.DayOfWeek == DayOfWeek.Sunday ? -2 : d.DayOfWeek == DayOfWeek.Saturday ? -1 : 0);
            if (leg.EndsWith("m") && int.TryParse(leg.TrimEnd('m'), out int mins))
            {
                now = now.AddSeconds(-now.Second).AddMinutes(-(now.Minute % mins));
                back = t => t.AddMinutes(-mins); end = t => t.AddMinutes(mins);
            }
            else if (leg == "1W") { now = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)); back = t => t.AddDays(-7); end = t => t.AddDays(5); }
            else if (leg == "1M") { now = new DateTime(now.Year, now.Month, 1); back = t => t.AddMonths(-1); end = t => t.AddMonths(1); }
            else { now = weekday(now.Date); back = t => weekday(t.AddDays(-1)); end = t => t.AddDays(1); }
            var times = new List<DateTime>();
            decimal from = decimal.TryParse(q["From"], NumberStyles.Number, Inv, out decimal f) ? f : 0;
            for (var t = now; times.Count < count && decimal.Parse(t.ToString("yyyyMMddHHmmss", Inv), Inv) >= from; t = back(t)) times.Add(t);
            times.Reverse();
            var legs = times.Select(t =>
            {
                int n = MinuteOf(t);
                var (open, high, low, close) = BarOf(s, n, Math.Min(MinuteOf(end(t)) - 1, MinuteOf(clock)));
                decimal time = decimal.Parse(t.ToString("yyyyMMddHHmmss", Inv), Inv);
                return new JArray(time, time, open, high, low, close, 1000 + (n % 7) * 300, (open + close) / 2, 0, 0, 0);
            });
            var cols = new JArray("RealTime", "BusinessTime", "OpenPrice", "HighPrice", "LowPrice", "ClosePrice", "Volume", "VWAP", "VirtualLeg", "MarginBuying", "MarginSelling");
            return new JObject { ["IsDelay"] = false, ["Symbol"] = Row(s, InfoKeys.Concat(PriceKeys).Concat(new[] { "ExchangeDivisions", "Enable2Way" })), ["Chart"] = new JObject { ["Columns"] = cols, ["LegList"] = new JArray(legs) } }.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>The reply to a market request named name, or null when it is not one.</summary>
        string MarketReply(string name, HttpListenerRequest req, NameValueCollection q, string body)
        {
            switch (name)
            {
                case "IndexSymbolList":
                    // The main indices: the table's index (its code starts with "1", the rows the
                    // list shows without a saved selection).
                    return SymbolList(q, Symbols.Where(s => s.SecT == 0), ListRowKeys);
                case "ForexSymbolList":
                    return SymbolList(q, Symbols.Where(s => s.SecT == 12000), RateRowKeys);
                case "CFDSymbolList":
                case "CfdRateSymbolList":
                    return SymbolList(q, Symbols.Where(s => s.SecT > 12000 && s.SecT <= 13000), RateRowKeys);
                case "ExchangeSymbolList":
                    // The FX rates: the table's currency pair.
                    return SymbolList(q, Symbols.Where(s => s.SecT == 12000), RateRowKeys);
                case "GetCompanyInfo":
                {
                    // The company's outline (SimpleSymbolDetailUtil.ciParser: ResultList's first row,
                    // Description, EzTradableValue, HaitouRimawari; the 企業情報 tab's rows,
                    // EnterpriseInfoVM._rowType, also its founding and listing days, yyyyMMdd, made
                    // from the code's last digit, and a home page under the reserved example.com) of
                    // a table stock.
                    var s = Asked(q);
                    if (s == null) return null;
                    var row = Row(s, new[] { "EzTradableValue", "HaitouRimawari" });
                    row["Description"] = s.Name + "（" + Field(s, QuoteOf(s, DateTime.Now), "JSecCodeName") + "）の見本の会社";
                    row["EstablishedDate"] = (1950 + 7 * Digit(s)) + "0" + Digit(s) + "01";
                    row["ListedDate"] = (1970 + 5 * Digit(s)) + "1001";
                    row["HomePage"] = "https://example.com/" + s.Code;
                    return new JObject { ["ResultList"] = new JArray(row) }.ToString(Newtonsoft.Json.Formatting.None);
                }
                case "GetCurrencyConversionRate":
                {
                    // A currency's rates to the yen (ExRateVM's parser and the position list's: TTS,
                    // then TTB): a made-up middle rate, the bank's selling rate one yen above it and
                    // its buying rate one yen below.
                    if (!CurrencyRates.TryGetValue(q["Currency"] ?? "", out var mid)) return null;
                    return new JObject { ["TTS"] = mid + 1, ["TTB"] = mid - 1 }.ToString(Newtonsoft.Json.Formatting.None);
                }
                case "SecurityTransferStatus":
                    // The FX transfer status (SecurityTransferStatusVM.convF: Status; 5 shows no
                    // transfer button, 0 shows it): 0 for a signed-in account, 5 without one.
                    return new JObject { ["Status"] = AccountOf(req) == null ? 5 : 0 }.ToString(Newtonsoft.Json.Formatting.None);
                case "SearchSymbolKeywords":
                {
                    // The keyword search (stocks): the rows whose code or name matches Keywords,
                    // with the name (or code) the first word matched as Keyword and, as
                    // SearchResultKeyword, its three parts the row's highlight reads (before the
                    // word, the word, after it) and Type, what it hit; or the symbols a refine names (_where: Symbol='code'
                    // or ..., the simple mode's お気に入り). The refine search (絞り込み検索) posts its
                    // body: without Keywords all stocks; LowerMinimumTradeValue (from) and
                    // UpperMinimumTradeValue (below) bound the minimum investment (the price times
                    // the trading unit); HasYuutai 1 keeps the stocks with a benefit, 2 those
                    // without (the benefit table); _orderby sorts.
                    var b = body == null ? new JObject() : JObject.Parse(body);
                    string Arg(string key) => q[key] ?? (b[key] == null || b[key].Type == JTokenType.Null ? null : (string)b[key]);
                    string words = Arg("Keywords");
                    var named = System.Text.RegularExpressions.Regex.Matches(q["_where"] ?? "", "Symbol='([^']*)'").Select(m => m.Groups[1].Value).ToArray();
                    decimal Least(Sym s) => (decimal)Field(s, QuoteOf(s, DateTime.Now), "MinimumTradeValue");
                    var found = (named.Length > 0 ? Symbols.Where(s => s.IsStock && named.Contains(s.Code)) : words == null ? Symbols.Where(s => s.IsStock) : Matching(words, s => s.IsStock))
                        .Where(s => Arg("LowerMinimumTradeValue") == null || Least(s) >= decimal.Parse(Arg("LowerMinimumTradeValue"), Inv))
                        .Where(s => Arg("UpperMinimumTradeValue") == null || Least(s) < decimal.Parse(Arg("UpperMinimumTradeValue"), Inv))
                        .Where(s => Arg("HasYuutai") != "1" && Arg("HasYuutai") != "2" || Benefits.Any(x => x.Code == s.Code) == (Arg("HasYuutai") == "1"));
                    string order = Arg("_orderby") ?? "";
                    if (order.StartsWith("MinimumTradeValue")) found = order.EndsWith("desc") ? found.OrderByDescending(Least) : found.OrderBy(Least);
                    if (order.StartsWith("HaitouRimawari")) found = found.OrderByDescending(s => decimal.Parse((string)Field(s, QuoteOf(s, DateTime.Now), "HaitouRimawari"), Inv));
                    var rows = found.Select(s =>
                    {
                        var o = Row(s, string.IsNullOrEmpty(Arg("_select")) ? SearchKeys : Arg("_select").Split(','));
                        if (named.Length > 0 || words == null) return o;
                        string w = words.Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries)[0];
                        string text = s.Name.Contains(w) ? s.Name : s.Code;
                        int at = text.IndexOf(w, StringComparison.OrdinalIgnoreCase);
                        o["Keyword"] = text;
                        o["Type"] = text == s.Name ? 2 : 1;   // the hit's kind (the かんたん filters: 1-3 銘柄, 4 キーワード, 5 テーマ): a code 1, a name 2
                        o["SearchResultKeyword"] = new JArray(text.Substring(0, at), text.Substring(at, w.Length), text.Substring(at + w.Length));
                        return o;
                    }).ToArray();
                    return new JObject { ["TotalCount"] = rows.Length, ["ResultList"] = new JArray(rows) }.ToString(Newtonsoft.Json.Formatting.None);
                }
                case "SymbolDetail":
                {
                    // The symbol detail (SymbolDetailUtil.updSInfo_Price under "Symbol"; IsDelay).
                    var s = Asked(q);
                    if (s == null) return null;
                    return new JObject { ["IsDelay"] = false, ["Symbol"] = Row(s, InfoKeys.Concat(PriceKeys).Concat(new[] { "ExchangeDivisions", "Enable2Way" })) }.ToString(Newtonsoft.Json.Formatting.None);
                }
                case "OrderBook":
                {
                    // The board's first reply (BoardClosures.RefreshAsync: boardInfoParser and Enable2Way under "Symbol").
                    var s = Asked(q);
                    if (s == null) return null;
                    return new JObject { ["Symbol"] = Row(s, InfoKeys.Concat(new[] { "ExchangeDivisions", "Enable2Way" })) }.ToString(Newtonsoft.Json.Formatting.None);
                }
                case "SymbolDetailListAll":
                    // The listed symbols' fields (Symbols: tickets; _select: the fields).
                    return new JObject { ["ResultList"] = new JArray(Tickets(q["Symbols"]).Select(s => Row(s, Selected(q, InfoKeys.Concat(PriceKeys))))) }.ToString(Newtonsoft.Json.Formatting.None);
                case "QutPolling":
                {
                    // The quote poll (Ticket: tickets): a row a symbol with its quote under
                    // "Symbol", and the book beside it when WithOrderBook=true. Only an account
                    // polls (Requester.request); without one the app's one request here is the
                    // phone's own sheet's (SymbolListSheetVM.convpF2, ModelCommonUtil.toSymbolListItem),
                    // which reads each row flat: SecType, Symbol, Exchange, the names and the quote.
                    if (AccountFor(req) == null)
                        return new JObject { ["ServerTime"] = Now(), ["IsDelay"] = false, ["ResultList"] = new JArray(Tickets(q["Ticket"]).Select(s => ListRow(s, SheetRowKeys.Concat(PriceKeys)))) }.ToString(Newtonsoft.Json.Formatting.None);
                    bool book = q["WithOrderBook"] == "true";
                    var rows = Tickets(q["Ticket"]).Select(s =>
                    {
                        var o = book ? Row(s, BookKeys) : new JObject();
                        o["Symbol"] = Row(s, PriceKeys.Concat(new[] { "EzTradableValue" }));
                        // An open order panel polls here too (OrderPanelHelpers.PollingResponseAsync
                        // reads the row's PositionSummary and Asset): those of its last OrderPanel.
                        JObject panel;
                        lock (orders) panel = OrderPanel(new JObject { ["Symbol"] = s.Code, ["SecurityType"] = s.SecT, ["Exchange"] = s.Exchange, ["CashMargin"] = panelCashMargin, ["Side"] = panelSide });
                        o["PositionSummary"] = panel["PositionSummary"];
                        o["Asset"] = panel["Asset"];
                        return o;
                    });
                    return new JObject { ["ServerTime"] = Now(), ["IsDelay"] = false, ["ResultList"] = new JArray(rows) }.ToString(Newtonsoft.Json.Formatting.None);
                }
                case "Ranking": return Ranking(q);
                case "GetTheme": return GetTheme(q);
                case "GetThemeSymbolList": return ThemeSymbols(q);
                case "News": return News(q);
                case "NewsCategory":
                    // The news categories (NewsCategoryParser): one level, each checkable.
                    return new JObject { ["ResultList"] = new JArray(NewsCategories.Select(c => new JObject { ["ParentCategory"] = "", ["Category"] = c.Category, ["Name"] = c.Name, ["CanCheck"] = true })) }.ToString(Newtonsoft.Json.Formatting.None);
                case "GetProfitAnnouncementList": return ProfitAnnouncements(q);
                case "GetStockPriceAnalysis": return StockPriceAnalysis(q);
                case "StockholderBenefit": return StockholderBenefit(q);
                case "GetCacheTime":
                    // The quotes' stamp a poll compares with the last one (RestUtil's cache check
                    // reads the reply as text): the quotes change each minute, so the minute.
                    return new JObject { ["CacheTime"] = DateTime.Now.ToString("yyyyMMddHHmm", Inv) }.ToString(Newtonsoft.Json.Formatting.None);
                case var kind when ChangeKinds.Contains(kind):
                    // The changed-symbol lists (TradingServerStandIn.ChangedSymbols.cs).
                    return ChangedSymbols(kind, q);
                case "FutureList": return FutureList(q);
                case "OPView": return OptionBoard(q);
                case "OptionSymbolYearMonthList": return OptionMonths();
                case "Chart":
                {
                    var s = Asked(q);
                    return s == null ? null : Chart(s, q);
                }
                default:
                    return null;
            }
        }
    }
}
