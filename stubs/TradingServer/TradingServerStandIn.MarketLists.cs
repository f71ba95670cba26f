// Stand-in for the trading server (see TradingServerStandIn.cs): the market's ranked and grouped
// lists (rankings, themes, news, the futures and options boards), built from the made-up symbol
// table (TradingServerStandIn.Symbols.cs), a few made-up themes and news made from the table,
// with the keys their parsers and screens read.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>A made-up theme: key, name, its symbols' codes and the keys of its related themes.</summary>
        sealed class Theme
        {
            public readonly string Key, Name;
            public readonly string[] Codes, Related;
            public Theme(string key, string name, string[] codes, string[] related) { Key = key; Name = name; Codes = codes; Related = related; }
            public IEnumerable<Sym> Members => Codes.Select(c => FindSymbol(c));
            public decimal Ratio => Math.Round(Members.Average(s => QuoteOf(s, DateTime.Now).Ratio), 2);
        }

        static readonly Theme[] Themes =
        {
            new Theme("T01", "見本テーマ 電機", new[] { "9901", "9903" }, new[] { "T02" }),
            new Theme("T02", "見本テーマ 食品", new[] { "9902" }, new[] { "T01", "T03" }),
            new Theme("T03", "見本テーマ 商社", new[] { "9903", "9902" }, new[] { "T02" }),
        };

        static Theme FindTheme(string key) => Themes.FirstOrDefault(t => t.Key == key);

        /// <summary>Made-up sector indices (業種別指数) of the table's stocks' sectors (JSecCodeName).</summary>
        public static readonly Sym[] SectorIndices =
        {
            new Sym("1911", "見本業種1", 0, 1, 1520.40m, 2),
            new Sym("1912", "見本業種2", 0, 1, 980.15m, 2),
            new Sym("1913", "見本業種3", 0, 1, 2105.70m, 2),
        };

        /// <summary>
        /// A ranking (RankingViewModelBase.convF, RankingUtil.key2ctmKV): Type is the category and
        /// the market (Initer_gen's RankingCodeList: three digits, the category's first and the
        /// market's last two; a margin ranking's five, the market's the last one); the table's
        /// stocks of that market (the sector indices for 業種別指数, 801 and 802) ordered by the
        /// category's value (the falls', 値下がり率 and 802, and the 減 and 低倍率 ones' ascending), as many as _take; _where keeps
        /// rises or falls, and a margin balance's 増 and 減 the stocks whose balance rose or fell. 出来高 is sent in
        /// thousands of shares and 売買代金 in millions of yen, the units the rows show.
        /// </summary>
        static string Ranking(NameValueCollection q)
        {
            string type = q["Type"] ?? "101";
            int digits = type.Length == 5 ? 1 : 2;
            int market = int.Parse(type.Substring(type.Length - digits), CultureInfo.InvariantCulture);
            int kind = int.Parse(type.Substring(0, type.Length - digits), CultureInfo.InvariantCulture);
            // market 1 all, 2-5 and 7-9 Tokyo, 6 and 11 Nagoya (the codes of the app's ranking list)
            int? exchange = market == 1 ? (int?)null : market == 6 || market == 11 ? 3 : market <= 9 ? 1 : -1;
            var now = DateTime.Now;
            var rows = (kind == 8 ? SectorIndices : Symbols.Where(s => s.IsStock && (exchange == null || s.Exchange == exchange)))
                .Select(s => new { s, q = QuoteOf(s, now) })
                .Where(r => !(q["_where"] ?? "").Contains("ChangedRatio>0") || r.q.Ratio > 0)
                .Where(r => !(q["_where"] ?? "").Contains("ChangedRatio<0") || r.q.Ratio < 0)
                .Select(r => new { r.s, r.q, v = RankValue(kind, r.s, r.q) })
                .Where(r => kind == 1000 || kind == 1010 ? r.v > 0 : kind == 1001 || kind == 1020 ? r.v < 0 : true)
                .OrderBy(r => kind == 2 || type == "802" || kind == 1001 || kind == 1020 || kind == 1040 ? r.v : -r.v)
                .Take(int.TryParse(q["_take"], out int take) ? take : 30)
                .Select((r, i) =>
                {
                    var o = Row(r.s, new[] { "Symbol", "SymbolCode", "Exchange", "SecurityType", "NumberOfDecimals", "Price", "ChangedPrice", "ChangedRatio", "TradVolume", "TradValue" });
                    o["Rank"] = i + 1;
                    o["TradVolume"] = Num(Volume(r.s, r.q) / 1000m, 0);
                    o["TradValue"] = Num(Volume(r.s, r.q) * r.q.Price / 1000000m, 0);
                    o["Name"] = r.s.Name;
                    o["ExchangeDivision"] = ExchangeName(r.s.Exchange);
                    o["TickCount"] = Volume(r.s, r.q) / 100 / 7;
                    o["EstrangeFromTradVolume"] = o["EstrangeFromTradValue"] = Num(r.q.Ratio * 10, 2);
                    // The margin balances, their change and the ratio, as the 信用残 tab's 合計 has them.
                    o["MarginSellQty"] = Num(Margin(r.s, r.q, "GoukeiUriZan"), 3);
                    o["MarginBuyQty"] = Num(Margin(r.s, r.q, "GoukeiKaiZan"), 3);
                    o["MarginDiffFromLastSellQty"] = Num(Margin(r.s, r.q, "GoukeiUriZanZenhi"), 3);
                    o["MarginDiffFromLastBuyQty"] = Num(Margin(r.s, r.q, "GoukeiKaiZanZenhi"), 3);
                    o["MarginRatio"] = Figure(r.s, r.q, "GoukeiShinyouBairitsu");
                    return o;
                }).ToArray();
            return new JObject { ["TotalCount"] = rows.Length, ["ResultList"] = new JArray(rows) }.ToString(Formatting.None);
        }

        static decimal RankValue(int kind, Sym s, Quote q)
            => kind == 1 || kind == 2 || kind == 8 ? q.Ratio : kind == 3 || kind == 5 || kind == 6 ? Volume(s, q) : kind == 4 || kind == 7 ? Volume(s, q) * q.Price
               : kind == 1000 || kind == 1001 ? Margin(s, q, "GoukeiUriZanZenhi") : kind == 1010 || kind == 1020 ? Margin(s, q, "GoukeiKaiZanZenhi")
               : kind == 1030 || kind == 1040 ? (decimal)Figure(s, q, "GoukeiShinyouBairitsu") : q.Change;

        /// <summary>A stock's margin figure of the 信用残 tab (a balance or its change from the week before) in thousands of shares.</summary>
        static decimal Margin(Sym s, Quote q, string key) => (decimal)Figure(s, q, key) / 1000m;

        /// <summary>
        /// Themes (ThemeParseUtil.themeParser): ThemeID one theme; Keywords the themes whose name
        /// holds it; RankedOnly 1 by popularity (members), 2 by rise; else all (all are parents).
        /// </summary>
        static string GetTheme(NameValueCollection q)
        {
            IEnumerable<Theme> list = Themes;
            if (q["ThemeID"] != null) list = list.Where(t => t.Key == q["ThemeID"]);
            if (q["Keywords"] != null) list = list.Where(t => t.Name.Contains(q["Keywords"]));
            var byPopularity = Themes.OrderByDescending(t => t.Codes.Length).ThenBy(t => t.Key).ToList();
            var byRise = Themes.OrderByDescending(t => t.Ratio).ToList();
            if (q["RankedOnly"] == "1") list = byPopularity;
            if (q["RankedOnly"] == "2") list = byRise;
            var rows = list.Take(int.TryParse(q["_take"], out int take) ? take : 30).Select(t => new JObject
            {
                ["Key"] = t.Key,
                ["Name"] = t.Name,
                ["Description"] = t.Name + "に関わる銘柄（見本）",
                ["ThemeSymbols"] = new JArray(t.Members.Select((s, i) => new JObject { ["Security"] = s.Code, ["RelateDegree"] = (3 - i).ToString(CultureInfo.InvariantCulture), ["SecurityType"] = s.SecT })),
                ["ThemeRelations"] = new JArray(t.Related.Select(k => new JObject { ["DescribBegin"] = k, ["Name"] = FindTheme(k).Name })),
                ["ThemeImages"] = new JArray(),
                ["ChangedRatio"] = Num(t.Ratio, 2),
                ["ThemeRanking"] = byPopularity.IndexOf(t) + 1,
                ["ThemeIncreseRanking"] = byRise.IndexOf(t) + 1,
                ["ThemeSymbolsCount"] = t.Codes.Length,
            });
            return new JObject { ["ResultList"] = new JArray(rows) }.ToString(Formatting.None);
        }

        /// <summary>
        /// A theme's symbols (SymbolSearchThemeResultVM.convF and its page's row; the simple mode's
        /// KantanSearchResultVM names its fields in _select): ThemeID's members, by relation
        /// (RelateDegree, a percent) or by code for _orderby SymbolCode; a refine's _where keeps
        /// those whose MinimumTradeValue (the price times the trading unit) is within its bounds.
        /// </summary>
        static string ThemeSymbols(NameValueCollection q)
        {
            var t = FindTheme(q["ThemeID"]);
            var bounds = System.Text.RegularExpressions.Regex.Matches(q["_where"] ?? "", @"MinimumTradeValue (>=|<) (\d+)");
            var rows = (t == null ? Enumerable.Empty<Sym>() : t.Members).Where(s => bounds.Cast<System.Text.RegularExpressions.Match>().All(m =>
            {
                decimal least = (decimal)Field(s, QuoteOf(s, DateTime.Now), "MinimumTradeValue"), bound = decimal.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
                return m.Groups[1].Value == ">=" ? least >= bound : least < bound;
            })).Select((s, i) =>
            {
                var o = Row(s, Selected(q, new[] { "Symbol", "SymbolCode", "Exchange", "ExchangeName", "SecurityType", "SymbolName", "SymbolNameS", "NumberOfDecimals", "CalculatedPrice", "MinimumTradeValue" }));
                if (o["RelateDegree"] != null) o["RelateDegree"] = (100 - 20 * i).ToString(CultureInfo.InvariantCulture);
                o["CalculatedPriceTime"] = Now();
                o["CompanyDescription"] = s.Name + "は" + t.Name + "の見本銘柄です。";
                o["RelateDegreeStar"] = (3 - i).ToString(CultureInfo.InvariantCulture);   // the stars' count (RelateDegreeConverter)
                o["IsDelay"] = false;
                return o;
            });
            if ((q["_orderby"] ?? "").StartsWith("SymbolCode")) rows = rows.OrderBy(o => (string)o["SymbolCode"], StringComparer.Ordinal);
            return new JObject { ["ResultList"] = new JArray(rows) }.ToString(Formatting.None);
        }

        // The news categories (NewsCategoryParser) and their sources (the refine's Source values).
        static readonly (string Category, string Name, string Source)[] NewsCategories =
        {
            ("N1", "見本ニュース 企業", "MSaaf"),
            ("N2", "見本ニュース 市況", "MS"),
        };

        /// <summary>
        /// News (NewsFunctions.NewsItemParser, the list's Title and UpdTime): an item a day a stock
        /// (of the company, category N1, in the morning) and an item a day on the market (N2, at
        /// 15:30), newest first, for DayCount days up to now; Symbol keeps one stock's, _where's Source values keep theirs,
        /// Title those whose title holds it, Categories (N1,N2) those of the categories listed; _skip/_take page.
        /// </summary>
        static string News(NameValueCollection q)
        {
            int days = int.TryParse(q["DayCount"], out int d) ? d : 1;
            string where = q["_where"] ?? "";
            var today = DateTime.Now.Date.AddHours(8);
            var items = new List<JObject>();
            for (int day = 0; day < days; day++)
            {
                var at = today.AddDays(-day);
                foreach (var s in Symbols.Where(s => s.IsStock && (q["Symbol"] == null || q["Symbol"] == s.Code)))
                    items.Add(NewsItem(at.AddMinutes(s.Code.Length * 10 + int.Parse(s.Code.Substring(3), CultureInfo.InvariantCulture)), 0, s.Name + "、見本の新製品を発表", s));
                if (q["Symbol"] == null)
                    items.Add(NewsItem(at.AddHours(7.5), 1, "見本市況：" + FindSymbol("1901").Name + "は" + Num(PriceAt(FindSymbol("1901"), day), 2), null));
            }
            var kept = items.OrderByDescending(i => (string)i["UpdTime"], StringComparer.Ordinal).Where(i => string.CompareOrdinal((string)i["UpdTime"], DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)) <= 0)
                .Where(i => where.Length == 0 || where.Contains("'" + (string)i["Source"] + "'"))
                .Where(i => string.IsNullOrEmpty(q["Title"]) || ((string)i["Title"]).Contains(q["Title"]))
                .Where(i => string.IsNullOrEmpty(q["Categories"]) || q["Categories"].Split(',').Contains((string)i["Category"]))
                .Skip(int.TryParse(q["_skip"], out int skip) ? skip : 0).Take(int.TryParse(q["_take"], out int take) ? take : 50).ToArray();
            return new JObject { ["Result"] = 0, ["ResultList"] = new JArray(kept) }.ToString(Formatting.None);
        }

        static JObject NewsItem(DateTime at, int category, string title, Sym s) => new JObject
        {
            ["ID"] = at.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture) + (s == null ? "M" : s.Code),
            ["Title"] = title,
            ["UpdTime"] = at.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture),
            ["Content"] = title + "。これは見本のニュースです（" + at.ToString("M/d", CultureInfo.InvariantCulture) + "）。",
            ["Category"] = NewsCategories[category].Category,
            ["CategoryName"] = NewsCategories[category].Name,
            ["Source"] = NewsCategories[category].Source,
            ["OpenMethod"] = "detail",   // NewsDetailContainerVM opens "detail" items in the app
            ["SymbolList"] = new JArray(s == null ? new JObject[0] : new[] { Row(s, new[] { "Symbol", "SymbolCode", "SymbolNameS", "SecurityType", "Exchange", "ExchangeName" }) }),
        };

        /// <summary>
        /// The results calendar (SettlementSymbolListVM: its symbol parser and rows): a stock's
        /// announcement in the month after this quarter's end, its stars (1 to 5) from its code;
        /// Star keeps the listed star counts; _skip/_take page.
        /// </summary>
        static string ProfitAnnouncements(NameValueCollection q)
        {
            var stars = (q["Star"] ?? "").Split(',').Where(x => x.Length > 0).ToArray();
            var now = DateTime.Now;
            var quarterEnd = new DateTime(now.Year, (now.Month - 1) / 3 * 3 + 1, 1).AddMonths(3);
            var rows = Symbols.Where(s => s.IsStock).Select(s =>
            {
                var o = Row(s, new[] { "Symbol", "SymbolCode", "SymbolName", "SymbolNameS", "Exchange", "ExchangeName", "JSecCodeName", "SecurityType" });
                o["Name"] = s.Name;
                o["AnnounceDate"] = quarterEnd.AddDays(10 + int.Parse(s.Code.Substring(2), CultureInfo.InvariantCulture) % 20).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                o["Star"] = (1 + int.Parse(s.Code, CultureInfo.InvariantCulture) % 5).ToString(CultureInfo.InvariantCulture);
                return o;
            }).Where(o => stars.Length == 0 || stars.Contains((string)o["Star"]))
              .Skip(int.TryParse(q["_skip"], out int skip) ? skip : 0).Take(int.TryParse(q["_take"], out int take) ? take : 50);
            return new JObject { ["ResultList"] = new JArray(rows) }.ToString(Formatting.None);
        }

        /// <summary>The underlying index of the futures and options boards: its symbol, price and exchanges (indexSymbolInfoParser).</summary>
        static JObject Underlying() => Row(FindSymbol("1901"), InfoKeys.Concat(PriceKeys).Concat(new[] { "ExchangeDivisions" }));

        /// <summary>
        /// The futures board (FutureListViewModel.convF/convpF): the index at the top (and its price
        /// under "Index" for the poll) and the table's futures under "FutureList".
        /// </summary>
        static string FutureList(NameValueCollection q)
        {
            var o = Underlying();
            o["Index"] = Row(FindSymbol("1901"), PriceKeys);
            o["FutureList"] = new JArray(Symbols.Where(s => s.SecT == 101).Select(s => ListRow(s, ListRowKeys.Concat(new[] { "Bid", "Ask", "BidVolume", "AskVolume" }))));
            return o.ToString(Formatting.None);
        }

        /// <summary>An option's year and month (yyyyMM) and strike from its code ("O" yyMM C|P strike).</summary>
        static (string YearMonth, string PutOrCall, string Strike) OptionOf(Sym s)
            => ("20" + s.Code.Substring(1, 4), s.Code[5] == 'P' ? "1" : "2", s.Code.Substring(6));

        /// <summary>
        /// The options board (OPViewViewModel.convF): the index at the top and a row an option of
        /// YearMonth (PutOrCall 1 put, 2 call), the strike nearest the index flagged ATM.
        /// </summary>
        static string OptionBoard(NameValueCollection q)
        {
            var o = Underlying();
            decimal index = QuoteOf(FindSymbol("1901"), DateTime.Now).Price;
            o["ResultList"] = new JArray(Symbols.Where(s => s.SecT == 103 && (q["YearMonth"] == null || OptionOf(s).YearMonth == q["YearMonth"])).Select(s =>
            {
                var r = Row(s, new[] { "Symbol", "Exchange", "SecurityType", "NumberOfDecimals", "Price", "ChangedPrice", "Bid", "Ask", "BidVolume", "AskVolume" });
                r["PutOrCall"] = OptionOf(s).PutOrCall;
                r["StrikePrice"] = OptionOf(s).Strike;
                r["ATMFlag"] = Math.Abs(decimal.Parse(OptionOf(s).Strike, CultureInfo.InvariantCulture) - index) < 250 ? "True" : "False";
                return r;
            }));
            return o.ToString(Formatting.None);
        }

        /// <summary>The options' months (OPSymbolSelectorVM's item parser): a row a type and month of the table's options.</summary>
        static string OptionMonths()
            => new JObject
            {
                ["ResultList"] = new JArray(Symbols.Where(s => s.SecT == 103).GroupBy(s => OptionOf(s).YearMonth).Select(g => new JObject
                {
                    ["SecurityType"] = 103,
                    ["Name"] = "見本オプション",
                    ["YearMonthStr"] = g.Key.Substring(0, 4) + "年" + g.Key.Substring(4) + "月限",
                    ["YearMonth"] = g.Key,
                })),
            }.ToString(Formatting.None);
    }
}
