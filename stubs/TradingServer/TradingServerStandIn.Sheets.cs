// Stand-in for the trading server (see TradingServerStandIn.cs): the signed-in account's watch-list
// sheets (お気に入り) for the run. EditSymbolSheet keeps a sheet as the app sends it (its number, name
// and symbols in order); SymbolSheetList and SymbolSheet answer from what is kept, with the
// symbols' names from the made-up table (TradingServerStandIn.Symbols.cs). Nothing is kept for
// the open user, whose sheet the app keeps on the phone.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace ElnoRex.StandIns
{
    public sealed partial class TradingServerStandIn
    {
        /// <summary>The most symbols a sheet holds (SymbolSheetList's MaxCount).</summary>
        const int SheetMaxCount = 50;

        // Account id -> sheet number -> the sheet as EditSymbolSheet sent it (SheetNo, SheetName, SymbolList).
        readonly Dictionary<string, SortedDictionary<int, JObject>> sheets = new Dictionary<string, SortedDictionary<int, JObject>>();

        /// <summary>The reply to a watch-list request named name, or null when it is not one.</summary>
        string SheetReply(string name, HttpListenerRequest req, NameValueCollection q, string body)
        {
            var account = AccountFor(req);
            SortedDictionary<int, JObject> kept;
            lock (sheets)
            {
                if (!sheets.TryGetValue(account?.Id ?? "", out kept)) kept = new SortedDictionary<int, JObject>();
                if (account != null) sheets[account.Id] = kept;
            }
            lock (kept)
                switch (name)
                {
                    case "SymbolSheetList":
                        // The sheets (SymbolListApiService.syncParser2: MaxCount, then SheetList of
                        // {SheetNo, SheetName, RegisteredCount}); the app's default sheets stand for the others.
                        return new JObject
                        {
                            ["Result"] = 0, ["MaxCount"] = SheetMaxCount,
                            ["SheetList"] = new JArray(kept.Values.Select(s => new JObject { ["SheetNo"] = s["SheetNo"], ["SheetName"] = s["SheetName"], ["RegisteredCount"] = ((JArray)s["SymbolList"]).Count })),
                        }.ToString(Newtonsoft.Json.Formatting.None);
                    case "SymbolSheet":
                    {
                        // One sheet's symbols in order (slParser2: SymbolList of SeqNum from 1, SecurityType,
                        // Symbol, SymbolCode, SymbolNameS, Exchange, ExchangeName, Memo), each with the
                        // quote the sheet screen's row shows (SymbolListSheetVM.convF lists these rows).
                        kept.TryGetValue(int.TryParse(q["SheetNo"], out int no) ? no : -1, out var sheet);
                        var rows = ((JArray)sheet?["SymbolList"] ?? new JArray()).Select((item, i) =>
                        {
                            var s = FindSymbol((string)item["Symbol"], (int?)item["SecurityType"], (int?)item["Exchange"]);
                            var row = s == null ? new JObject { ["Symbol"] = item["Symbol"], ["SymbolCode"] = item["Symbol"], ["SymbolNameS"] = item["Symbol"], ["ExchangeName"] = "" }
                                : ListRow(s, SheetRowKeys.Concat(PriceKeys));
                            row["SeqNum"] = i + 1;
                            row["SecurityType"] = item["SecurityType"];
                            row["Exchange"] = item["Exchange"];
                            row["Memo"] = item["Memo"] ?? "";
                            return row;
                        });
                        return new JObject { ["Result"] = 0, ["IsDelay"] = false, ["SymbolList"] = new JArray(rows) }.ToString(Newtonsoft.Json.Formatting.None);
                    }
                    case "EditSymbolSheet":
                    {
                        // A sheet saved (SymbolListApiService.sheetToJson: SheetNo, SheetName, SymbolList of
                        // {SecurityType, Symbol, Exchange, Memo}): kept whole, in the order sent.
                        // The app reads Result and Message (ModelCommonUtil.resultParser).
                        if (account == null)
                            return new JObject { ["Result"] = 1, ["Message"] = "ログインしてください。" }.ToString(Newtonsoft.Json.Formatting.None);
                        var sheet = JObject.Parse(body);
                        if (((JArray)sheet["SymbolList"]).Count > SheetMaxCount)
                            return new JObject { ["Result"] = 1, ["Message"] = "登録できる銘柄は" + SheetMaxCount + "件までです。" }.ToString(Newtonsoft.Json.Formatting.None);
                        kept[(int)sheet["SheetNo"]] = sheet;
                        return new JObject { ["Result"] = 0, ["Message"] = "" }.ToString(Newtonsoft.Json.Formatting.None);
                    }
                    default:
                        return null;
                }
        }
    }
}
