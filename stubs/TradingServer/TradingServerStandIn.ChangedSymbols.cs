// Stand-in for the trading server (see TradingServerStandIn.cs): the changed-symbol lists of the
// マーケット tab's 銘柄異動 (ChangedSymbolVMBase.apiTtoApi's requests), from a small made-up table of
// changes: the table's own stocks (TradingServerStandIn.Symbols.cs), one made-up new listing and one
// made-up US stock, dated from today, with the keys the list's parser (SymbolChangeHelpers) and rows
// read. The 日本株 and 米国株 screens send the same request for a kind both have (新規上場, 株式分割・併合,
// 商号変更), so such a kind's row answers both screens alike.
using System;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>Every kind's request name (日本株 and 米国株).</summary>
        static readonly string[] ChangeKinds =
        {
            "IPOSymbol", "StockExchangeTransfer", "ChangedFinanceSymbol", "StableSymbol", "MergeredSymbol", "ChangedCapitalSymbol",
            "ChangedUnitSymbol", "ChangedListingSymbol", "ListingSuspensionSymbol", "ListingDelaySymbol", "ChangedBusinessNameSymbol",
            "DelistedSymbol", "SupervisionSymbol", "SymbolCodeChange", "SpinOffSymbol", "DividendStocks", "NewMergeredSymbol",
        };

        /// <summary>A change's row: the symbol's code and name, its market (ExchangeDivisions) and the day (ApplyDayFrom, yyyyMMdd) with the kind's own fields.</summary>
        static JObject ChangeRow(string code, string name, string market, DateTime day, JObject fields)
        {
            var row = new JObject
            {
                ["Symbol"] = code, ["SymbolCode"] = code, ["Name"] = name, ["MasterName"] = name,
                ["ExchangeDivisions"] = new JArray(new JObject { ["Exchange"] = market, ["DivisionName"] = "" }),
                ["ApplyDayFrom"] = day.ToString("yyyyMMdd", Inv),
            };
            row.Merge(fields);
            return row;
        }

        /// <summary>The made-up changes, each with the kind (request) it is listed under.</summary>
        static (string Kind, JObject Row)[] Changes(DateTime today)
        {
            Sym elec = FindSymbol("9901"), food = FindSymbol("9902"), trade = FindSymbol("9903");
            return new[]
            {
                // 新規上場: a made-up company lists on 東証 in three weeks (仮条件 shown, its price decided in ten days).
                ("IPOSymbol", ChangeRow("9904", "見本新興", ExchangeName(1), today.AddDays(21), new JObject
                {
                    ["RecruitPrice"] = "1500", ["LowerTemporaryPrice"] = "1400", ["UpperTemporaryPrice"] = "1600",
                    ["PriceDicisionDate"] = today.AddDays(10).ToString("yyyyMMdd", Inv), ["TemporaryDicisionDate"] = today.AddDays(3).ToString("yyyyMMdd", Inv),
                    ["TradingUnit"] = "100",
                })),
                // 株式分割・併合: 見本電機 splits each share in two (権利落ち日 in two weeks).
                ("ChangedCapitalSymbol", ChangeRow(elec.Code, elec.Name, ExchangeName(elec.Exchange), today.AddDays(14), new JObject { ["ChangedContents"] = "株式分割", ["WariateRitsu"] = "1:2" })),
                // 商号変更: 架空商事 takes a new name next month.
                ("ChangedBusinessNameSymbol", ChangeRow(trade.Code, trade.Name, ExchangeName(trade.Exchange), today.AddDays(30), new JObject { ["NewName"] = "架空ホールディングス" })),
                // 単元株変更: 試作食品's trading unit went from 1,000 to the 100 shares it trades in now.
                ("ChangedUnitSymbol", ChangeRow(food.Code, food.Name, ExchangeName(food.Exchange), today.AddDays(-20), new JObject { ["TradingUnit"] = "1000", ["NewTradingUnit"] = "100" })),
                // 上場市場変更: 架空商事 moves its listing from 名証 to 東証 next month.
                ("ChangedListingSymbol", ChangeRow(trade.Code, trade.Name, ExchangeName(trade.Exchange), today.AddDays(30), new JObject { ["NewJoujouBuName"] = ExchangeName(1) })),
                // 配当 (米国株): a made-up US stock's dividend per share (ex-day, record day, payment day).
                ("DividendStocks", ChangeRow("MOCKUS", "見本インターナショナル", "米国", today.AddDays(7), new JObject
                {
                    ["RecruitEndDate"] = today.AddDays(8).ToString("yyyyMMdd", Inv), ["ApplyDayTo"] = today.AddDays(30).ToString("yyyyMMdd", Inv), ["IssuePrice"] = "0.25",
                })),
            };
        }

        /// <summary>A kind's list (ResultList): the table's changes of that kind, by ApplyDayFrom as `_orderby` asks (asc or desc).</summary>
        static string ChangedSymbols(string kind, NameValueCollection q)
        {
            var rows = Changes(DateTime.Today).Where(c => c.Kind == kind).Select(c => c.Row).OrderBy(r => (string)r["ApplyDayFrom"], StringComparer.Ordinal);
            var list = (q["_orderby"] ?? "").EndsWith("desc", StringComparison.OrdinalIgnoreCase) ? rows.Reverse() : rows;
            return new JObject { ["ResultList"] = new JArray(list) }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
