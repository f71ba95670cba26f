/*
 * Rewrites a ranking reply, whose Columns is an array of header texts and whose Items is an array
 * of row arrays, into a JObject keyed by fixed field names. Columns becomes a name-to-header
 * object, and each row becomes a name-to-text object. The field name list is chosen from the
 * column count, then the result is written as JSON text and parsed back.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable]
    public class RankingItemBuilder
    {
        internal JObject ConvertTable(JObject jdoc)
        {
            var s83prms = ListModule.OfArray(new string[] { "Rank", "Symbol", "SymbolName", "Exchange", "ExchangeName", "CurrentPrice", "Change", "v1" });
            var s82prms = ListModule.OfArray(new string[] { "Rank", "Symbol", "SymbolName", "Exchange", "ExchangeName", "v1", "v2" });
            var s5prms = ListModule.OfArray(new string[] { "Rank", "Symbol", "SymbolName", "Exchange", "ExchangeName", "v1" });
            var s87prms = ListModule.OfArray(new string[] { "Rank", "Symbol", "SymbolName", "CurrentPrice", "Change", "v1" });
            var cols = jdoc.SelectToken("Columns").Value<JArray>();
            // Eight columns pick s83prms and seven pick s82prms. Six columns pick s87prms only
            // when the last header is exactly that literal; otherwise, and for any other count,
            // s5prms is used. Example: six headers ending in the literal map position 3 to
            // CurrentPrice instead of Exchange.
            var prms = cols.Count == s83prms.Length ? s83prms :
                       cols.Count == s82prms.Length ? s82prms :
                       cols.Count == s87prms.Length ? (string.Equals(cols.Last.Value<string>(), "騰落率(%)") ? s87prms : s5prms) : s5prms;
            var str = "{ \n";
            str += "\"Columns\": { \n";
            for (int i0 = 0, to_4352 = cols.Count - 1; i0 <= to_4352; ++i0)
            {
                var prm = prms[i0];
                var col = ((JValue)cols[i0]).Value.ToString();
                str += string.Format("\"{0}\": \"{1}\", \n", prm, col);
            }
            str += "}, \n";
            str += "\"Items\": [ \n";
            var items = jdoc.SelectToken("Items").Value<JArray>();
            for (var i = 0; i <= items.Count - 1; ++i)
            {
                str += "  { \n";
                var item = items[i].Value<JArray>();
                for (int j = 0, to_4353 = item.Count - 1; j <= to_4353; ++j)
                {
                    // A cell whose conversion throws is left out of its row, and the loop goes on
                    // to the next cell.
                    try
                    {
                        var prm = prms[j];
                        // A null cell is written as an empty string rather than skipped.
                        var itm = !System.Collections.Generic.EqualityComparer<object>.Default.Equals(((JValue)item[j]).Value, null) ? ((JValue)item[j]).Value.ToString() : "";
                        str += string.Format("\"{0}\": \"{1}\", \n", prm, itm);
                    }
                    catch (Exception)
                    {
                    }
                }
                str += "  }, \n";
            }
            str += "] \n";
            str += "} \n";
            return JToken.Parse(str).Value<JObject>();
        }
    }
}
