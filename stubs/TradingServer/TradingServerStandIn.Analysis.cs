// Stand-in for the trading server (see TradingServerStandIn.cs): the symbol detail's stock price
// analysis (GetStockPriceAnalysis) and the stockholder benefits (StockholderBenefit). The
// analysis is made up from the table's stock (TradingServerStandIn.Symbols.cs): per-share sales,
// earnings, book and dividend from the base price, the price now from its quote, and targets and
// counts from the code's last digit. The benefits are a small made-up table of the stocks' perks.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>The last digit of a stock's code (1 to 3 for the table's stocks): what sets its figures apart.</summary>
        static int Digit(Sym s) => s.Code[s.Code.Length - 1] - '0';

        /// <summary>A target block (SPAnalysisUtil.TargetPriceParser: TargetPrice, Rating, Change, ChangeRate) of a target against the price.</summary>
        static JObject Target(Sym s, decimal target, decimal price, string rating)
            => new JObject
            {
                ["TargetPrice"] = Num(target, s.Decimals),
                ["Rating"] = rating,
                ["Change"] = Num(target - price, s.Decimals),
                ["ChangeRate"] = Num((target - price) * 100m / price, 2),
            };

        /// <summary>The four valuation figures now (PSR, PER, PBR in 倍, dividend yield in %), from per-share
        /// figures of the base: sales base/0.8, earnings base/15, book base/1.2, dividend 2% of the base.</summary>
        static decimal[] Valuation(Sym s)
        {
            decimal price = QuoteOf(s, DateTime.Now).Price;
            return new[] { price / (s.Base / 0.8m), price / (s.Base / 15m), price / (s.Base / 1.2m), s.Base * 0.02m / price * 100m };
        }

        /// <summary>
        /// A stock's price analysis (StockPriceAnalysisVM.convF and SPAnalysisUtil's parsers, all
        /// under ResultList: StockHeader.CompanyName; Contents.Total, .ValuationAnalysis,
        /// .AnalystConsensus, .RetailConsensus, each a target block; ValuationAnalysis.ComparisonStocks.Industry,
        /// the table's stocks the comparison asks for next; ValuationAnalysis.ValuationRatingTable,
        /// four figures a column; AnalystConsensus.AnalystRatingTable, the analysts' counts;
        /// RetailConsensus.BuyPercentage; Stars). A symbol that is not one of the table's stocks has
        /// no analysis: an empty ResultList.
        /// </summary>
        static string StockPriceAnalysis(NameValueCollection q)
        {
            var s = FindSymbol(q["Symbol"]);
            if (s == null || !s.IsStock) return new JObject { ["ResultList"] = new JObject() }.ToString(Newtonsoft.Json.Formatting.None);
            int d = Digit(s);
            decimal price = QuoteOf(s, DateTime.Now).Price;
            // The valuation's theoretical price: the base, 8% lower or higher by the digit.
            decimal theory = Math.Round(s.Base * (1m + (d - 2) * 0.08m), s.Decimals);
            // The analysts: d+1 buy, 2 outperform, 4-d hold, d%2 underperform, no sell; their target above the base.
            int[] counts = { d + 1, 2, 4 - d, d % 2, 0 };
            string[] words = { "Buy", "Outperform", "Hold", "Underperform", "Sell" };
            string analystRating = words[Array.IndexOf(counts, counts.Max())];
            decimal analyst = Math.Round(s.Base * (1.05m + d * 0.03m), s.Decimals);
            // The users: 40% + 10% a digit buying.
            int buyPer = 40 + 10 * d;
            decimal retail = Math.Round(s.Base * (1m + (d - 1) * 0.04m), s.Decimals);
            decimal total = Math.Round((theory + analyst + retail) / 3, s.Decimals);
            string Value(decimal target) => target >= price ? "Undervalue" : "Overvalue";

            // The valuation table: each column holds the four figures (PSR, PER, PBR, yield).
            var stocks = Symbols.Where(x => x.IsStock).ToArray();
            decimal[] close = Valuation(s);
            decimal[] history = { 0.8m, 15m, 1.2m, 2m };
            decimal[] peers = Enumerable.Range(0, 4).Select(i => stocks.Average(x => Valuation(x)[i])).ToArray();
            JArray Column(Func<int, JToken> f) => new JArray(Enumerable.Range(0, 4).Select(f));
            // Cheap: a lower ratio, or a higher yield, than the other.
            bool Cheap(int i, decimal than) => i == 3 ? close[i] > than : close[i] < than;
            var average = history.Select(h => h * (1m + (d - 2) * 0.1m)).ToArray();
            var adjusted = peers.Select(p => p * (1m + (d - 2) * 0.05m)).ToArray();
            var table = new JObject
            {
                ["CloseValue"] = Column(i => Num(close[i], 2)),
                ["HistoricalRating"] = Column(i => Cheap(i, average[i]) ? "Undervalue" : "Overvalue"),
                ["HistoricalAverage"] = Column(i => Num(average[i], 2)),
                ["HistoricalImportance"] = Column(i => (i + d) % 2 == 0 ? "High" : "Low"),
                ["PeerRating"] = Column(i => Cheap(i, adjusted[i]) ? "Undervalue" : "Overvalue"),
                ["PeerAverage"] = Column(i => Num(peers[i], 2)),
                ["PeerAdjusted"] = Column(i => Num(adjusted[i], 2)),
                ["PeerCorrelation"] = Column(i => Num(0.5m + (i + d) % 5 * 0.1m, 2)),
                ["PeerComparison"] = Column(i => Cheap(i, peers[i]) ? "Low" : "High"),
                ["PeerImportance"] = Column(i => (i + d) % 2 == 1 ? "High" : "Low"),
            };

            var valuation = Target(s, theory, price, Value(theory));
            // The comparison: the table's other stocks (four at most), not the stock asked.
            valuation["ComparisonStocks"] = new JObject { ["Industry"] = new JArray(stocks.Where(x => x != s).Take(4).Select(x => x.Code)) };
            valuation["ValuationRatingTable"] = table;
            var consensus = Target(s, analyst, price, analystRating);
            consensus["AnalystRatingTable"] = new JObject(words.Select((w, i) => new JProperty(w, new JArray(counts[i]))));
            var users = Target(s, retail, price, buyPer >= 50 ? "Buy" : "Hold");
            users["BuyPercentage"] = buyPer;
            var contents = new JObject
            {
                ["Total"] = Target(s, total, price, Value(total)),
                ["ValuationAnalysis"] = valuation,
                ["AnalystConsensus"] = consensus,
                ["RetailConsensus"] = users,
            };
            var result = new JObject { ["StockHeader"] = new JObject { ["CompanyName"] = s.Name }, ["Contents"] = contents };
            return new JObject { ["ResultList"] = result, ["Stars"] = (d + 2).ToString() }.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>A stock's made-up benefit: its vesting months, the kind and what a holder of 100 shares gets.</summary>
        public sealed class Benefit
        {
            public readonly string Code, SubCategoryName, Content;
            public readonly int[] Months;
            public Benefit(string code, int[] months, string subCategoryName, string content)
            {
                Code = code; Months = months; SubCategoryName = subCategoryName; Content = content;
            }
        }

        /// <summary>The table's stocks' benefits (no real company's).</summary>
        public static readonly Benefit[] Benefits =
        {
            new Benefit("9901", new[] { 3, 9 }, "自社製品", "見本電機の小型家電（100株以上）"),
            new Benefit("9902", new[] { 3 }, "食品", "試作食品の詰め合わせ（100株以上）"),
            new Benefit("9903", new[] { 12 }, "商品券", "見本商品券1,000円分（100株以上）"),
        };

        /// <summary>The last day to buy with the right for a month: two weekdays before the month's last weekday, this year or next.</summary>
        static DateTime AllotDay(int month, DateTime today)
        {
            DateTime Day(int year)
            {
                var d = new DateTime(year, month, DateTime.DaysInMonth(year, month)).AddDays(1);
                for (int n = 0; n < 3; n++)
                    do d = d.AddDays(-1); while (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday);
                return d;
            }
            var day = Day(today.Year);
            return day >= today.Date ? day : Day(today.Year + 1);
        }

        /// <summary>
        /// The stockholder benefits (SpecialBenefitResultViewModel.convF: Result and ResultList; the
        /// rows' keys its page, the symbol's benefit page and the tap to the symbol bind): those of
        /// the table's stocks whose code starts with, or whose name holds, Symbol; with a vesting
        /// month among Month ("03,12"); with a category among SubCategory ("食品,商品券"); whose minimum
        /// investment (the price now times 100 shares) is up to Amount (AmountType 1) or from it (2);
        /// by name, at most _take.
        /// </summary>
        static string StockholderBenefit(NameValueCollection q)
        {
            var months = (q["Month"] ?? "").Split(',').Where(m => m.Length > 0).Select(m => int.Parse(m, Inv)).ToArray();
            var categories = (q["SubCategory"] ?? "").Split(',').Where(c => c.Length > 0).ToArray();
            decimal amount = decimal.TryParse(q["Amount"], NumberStyles.Number, Inv, out decimal a) ? a : 0;
            var today = DateTime.Now;
            var rows = Benefits.Select(b => new { b, s = FindSymbol(b.Code, 1) }).Where(x =>
            {
                decimal needed = QuoteOf(x.s, today).Price * 100;
                return (string.IsNullOrEmpty(q["Symbol"]) || x.s.Code.StartsWith(q["Symbol"], StringComparison.OrdinalIgnoreCase) || x.s.Name.Contains(q["Symbol"]))
                    && (months.Length == 0 || x.b.Months.Any(months.Contains))
                    && (categories.Length == 0 || categories.Contains(x.b.SubCategoryName))
                    && (q["AmountType"] == "1" ? needed <= amount : q["AmountType"] == "2" ? needed >= amount : true);
            }).OrderBy(x => x.s.Name, StringComparer.Ordinal).Take(int.TryParse(q["_take"], out int take) ? take : int.MaxValue).Select(x => new JObject
            {
                ["Symbol"] = x.s.Code,
                ["Exchange"] = x.s.Exchange,
                ["SymbolName"] = x.s.Name,
                ["SymbolNameS"] = x.s.Name,
                ["ExchangeName"] = ExchangeName(x.s.Exchange),
                ["SubCategoryName"] = x.b.SubCategoryName,
                ["Content"] = x.b.Content,
                ["Months"] = string.Join("・", x.b.Months.Select(m => m + "月")),
                ["AllotDays"] = string.Join("・", x.b.Months.Select(m => AllotDay(m, today).ToString("yyyy/MM/dd", Inv))),
                ["NeededAmount"] = Math.Round(QuoteOf(x.s, today).Price * 100).ToString(Inv),
            });
            return new JObject { ["Result"] = 0, ["ResultList"] = new JArray(rows) }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
