/*
 * View model that shows regulation details for one symbol on one exchange. Activation sends a
 * request keyed by symbol and exchange. convF turns a JSON response into the key-value list, then
 * decides whether each of three sections (same-day payment, margin rate, published daily) is
 * visible. A section follows a boolean flag when the key-value map has its flag key. Otherwise it
 * follows a list parsed from the same JSON and is shown only when that list is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolRegulationVM : ListKVVM
    {
        internal string symbol;
        internal BaseDef.ExchangeCode Exchange;

        /// <summary>
        /// Each section has a visibility subject and an item list. Both start hidden and empty
        /// (KVOwner.Default) until convF sets them.
        /// </summary>
        internal CommonUtil.Subject<bool> _sameDayPaymentVisible = new CommonUtil.Subject<bool>(false);
        internal CommonUtil.Subject<bool> _marginRateForSymbolVisible = new CommonUtil.Subject<bool>(false);
        internal CommonUtil.Subject<bool> _publishedDailyVisible = new CommonUtil.Subject<bool>(false);
        internal Items.ObservableItems<KVOwner> _sameDayPaymentList = new Items.ObservableItems<KVOwner>(KVOwner.Default);
        internal Items.ObservableItems<KVOwner> _marginRateForSymbolList = new Items.ObservableItems<KVOwner>(KVOwner.Default);
        internal Items.ObservableItems<KVOwner> _publishedDailyList = new Items.ObservableItems<KVOwner>(KVOwner.Default);

        /// <summary>
        /// Used only in convF's fallback branch, for a section whose flag key is absent.
        /// </summary>
        internal JsonParseUtil.JsonParser<KVOwner[]> SymbolSameDayPaymentListParser;
        internal JsonParseUtil.JsonParser<KVOwner[]> SymbolMarginRateForSymbolListParser;
        internal JsonParseUtil.JsonParser<KVOwner[]> SymbolPublishedDailyListParser;

        public CommonUtil.Subject<bool> SameDayPaymentVisible => _sameDayPaymentVisible;
        public CommonUtil.Subject<bool> MarginRateVisible => _marginRateForSymbolVisible;
        public CommonUtil.Subject<bool> PublishedDailyVisible => _publishedDailyVisible;

        public Items.ObservableItems<KVOwner> SameDayPaymentList => _sameDayPaymentList;
        public Items.ObservableItems<KVOwner> MarginRateForSymbolList => _marginRateForSymbolList;
        public Items.ObservableItems<KVOwner> PublishedDailyList => _publishedDailyList;

        /// <summary>
        /// Every activation issues a fresh request, so reopening the view reloads the data.
        /// </summary>
        public override void OnActivate()
        {
            RequestRegulation();
        }

        /// <summary>
        /// An absent key gives false. A present value must parse with bool.Parse ("true" or
        /// "false", case-insensitive), or a FormatException is thrown.
        /// </summary>
        internal bool getBoolItem(string key)
        {
            if (ResultObj.KeyValues.map.ContainsKey(key))
                return bool.Parse(ResultObj.KeyValues[key]);
            else
                return false;
        }

        internal void convF(JToken jt)
        {
            var v = this;
            // Runs first, because the three flag checks below read ResultObj.KeyValues.
            SetKVList(jt,
                SeqModule.Empty<Tuple<string, string>>(),
                FSharpOption<FSharpFunc<Tuple<string, JObject>, IEnumerable<Tuple<string, string>>>>.Some(new ComplianceParsers.SymbolRegulationRows()),
                MapModule.Empty<string, ICommand>(),
                true);

            // For example, if the map holds SymbolSameDayPayment_Regulation = "false", the section
            // is hidden and its list is left as it was. Without that key, a parsed list of two
            // rows makes the section visible.
            if (ResultObj.KeyValues.map.ContainsKey("SymbolSameDayPayment_Regulation"))
            {
                _sameDayPaymentVisible.Value = v.getBoolItem("SymbolSameDayPayment_Regulation");
            }
            else
            {
                _sameDayPaymentList.Items = JsonParseUtil.parse<KVOwner[]>(SymbolSameDayPaymentListParser, jt);
                _sameDayPaymentVisible.Value = _sameDayPaymentList.Items.Length > 0;
            }
            if (ResultObj.KeyValues.map.ContainsKey("SymbolMarginRateForSymbol_IsMarginRate"))
            {
                _marginRateForSymbolVisible.Value = v.getBoolItem("SymbolMarginRateForSymbol_IsMarginRate");
            }
            else
            {
                _marginRateForSymbolList.Items = JsonParseUtil.parse<KVOwner[]>(SymbolMarginRateForSymbolListParser, jt);
                _marginRateForSymbolVisible.Value = _marginRateForSymbolList.Items.Length > 0;
            }
            if (ResultObj.KeyValues.map.ContainsKey("SymbolPublishedDaily_IsPublishedDaily"))
            {
                _publishedDailyVisible.Value = v.getBoolItem("SymbolPublishedDaily_IsPublishedDaily");
            }
            else
            {
                _publishedDailyList.Items = JsonParseUtil.parse<KVOwner[]>(SymbolPublishedDailyListParser, jt);
                _publishedDailyVisible.Value = _publishedDailyList.Items.Length > 0;
            }
        }

        internal void RequestRegulation()
        {
            // InvariantCulture keeps number formatting fixed. The exchange is sent as its integer
            // value, so symbol "ABC" with an exchange of value 2 gives "Symbol=ABC&Exchange=2".
            string qs = string.Format(CultureInfo.InvariantCulture, "Symbol={0}&Exchange={1}", symbol, (int)Exchange);

            // Sent once, with no polling, so later changes are picked up only by the next
            // activation.
            Request(RestUtil.QueryParam.NewQ(qs), new ComplianceParsers.ApplySymbolRegulationFields(this), PollingMode.NoPolling, null);
        }
    }
}
