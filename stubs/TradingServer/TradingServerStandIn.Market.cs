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

        static string Num(decimal v, int decimals) => v.ToString("F" + decimals, Inv);
        static string Now() => DateTime.Now.ToString("yyyyMMddHHmmss", Inv);

        /// <summary>The value of one key for a symbol and its quote, or null for a key the table has no value for.</summary>
        static JToken Field(Sym s, Quote q, string key)
        {
            decimal tick = s.Decimals == 0 ? 1m : 1m / (decimal)Math.Pow(10, s.Decimals);
            switch (key)
            {
                case "Symbol": case "SymbolCode": return s.Code;
                case "SymbolName": case "SymbolNameS": return s.Name;
                case "SecurityType": case "SecType": return s.SecT;
                case "Exchange": return s.Exchange;
                case "Division": return "";
                case "NumberOfDecimals": case "NumberOfDecimalsForOrder": return s.Decimals;
                case "Price": case "CalculatedPrice": return Num(q.Price, s.Decimals);
                case "PriceTime": return q.Time.ToString("HH:mm", Inv);
                case "ChangedPrice": return (q.Change > 0 ? "+" : "") + Num(q.Change, s.Decimals);
                case "ChangedRatio": return (q.Ratio > 0 ? "+" : "") + Num(q.Ratio, 2);
                case "PriceStatus": return 0;
                case "PriceCompare": return q.Change > 0 ? 1 : q.Change < 0 ? 2 : 0;
                case "OpenPrice": return Num(q.Open, s.Decimals);
                case "HighPrice": return Num(q.High, s.Decimals);
                case "LowPrice": return Num(q.Low, s.Decimals);
                case "CalcLastClose": case "PreviousClose": return Num(s.Base, s.Decimals);
                case "Bid": return Num(q.Price - tick, s.Decimals);
                case "Ask": return Num(q.Price + tick, s.Decimals);
                case "SpreadPrice": return Num(2 * tick, s.Decimals);
                case "BidVolume": case "AskVolume": return 100 * (1 + s.Code.Length);
                case "ShortSellingFlag": return s.IsStock ? "1" : "";
                case "EXDVText": return "";
                default: return null;
            }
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

        /// <summary>The keys the request names in _select, else the given ones.</summary>
        static IEnumerable<string> Selected(NameValueCollection q, IEnumerable<string> otherwise)
            => string.IsNullOrEmpty(q["_select"]) ? otherwise : q["_select"].Split(',').Where(k => k.Length > 0);

        /// <summary>A symbol list's reply (GeneralSymbolListVMBase.convF/convpF): ServerTime, the delay flag and the rows.</summary>
        static string SymbolList(NameValueCollection q, IEnumerable<Sym> rows, string[] keys)
        {
            var asked = (q["Symbol"] ?? "").Split(',').Where(c => c.Length > 0).ToArray();
            var list = rows.Where(s => asked.Length == 0 || asked.Contains(s.Code)).Select(s => Row(s, Selected(q, keys)));
            return new JObject { ["Result"] = 0, ["ServerTime"] = Now(), ["IsDelay"] = false, ["ResultList"] = new JArray(list) }.ToString();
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
                    return SymbolList(q, Symbols.Where(s => s.SecT >= 12000 && s.SecT <= 13000), RateRowKeys);
                default:
                    return null;
            }
        }
    }
}
