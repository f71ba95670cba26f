// Stand-in for the trading server (see TradingServerStandIn.cs): the symbol detail's stock price
// analysis (GetStockPriceAnalysis). Its figures are made up from the table's stock
// (TradingServerStandIn.Symbols.cs): per-share sales, earnings, book and dividend from the base
// price, the price now from its quote, and targets and counts from the code's last digit.
using System;
using System.Collections.Specialized;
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
            // The comparison: the stock first, then the table's other stocks (four at most).
            valuation["ComparisonStocks"] = new JObject { ["Industry"] = new JArray(stocks.OrderBy(x => x != s).Take(4).Select(x => x.Code)) };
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
    }
}
