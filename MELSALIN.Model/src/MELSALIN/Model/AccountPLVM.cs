/*
 * Fetches an account report once per activation and splits it into observable pieces for a view to
 * bind to. The response goes to convF. There PLReportParser reads SpecificAccountPLReport and
 * fills two summary rows and three date subjects. Then yearlyParser runs once on TMinus1 and once
 * on TMinus0, and each run fills a capital-gain list, a dividend list and a total list. Each
 * list's array is replaced whole, and its change event fires right after, so bound views read the
 * new array.
 */
using System;
using System.Collections.Generic;

using MELSALIN.Model.Core;

using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    [Serializable]
    public class AccountPLVM : KVVM
    {
        /// <summary>
        /// Reference cell around this instance; RequestPLReport sends the request through it.
        /// </summary>
        internal FSharpRef<AccountPLVM> selfRef;

        /// <summary>
        /// Filled by convF: the creation day gets a suffix appended, while the T1 and T0 subjects
        /// take the report's day strings unchanged.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<string> _creationDay;
        internal MELSALIN.Common.CommonUtil.Subject<string> _t1Sub;
        internal MELSALIN.Common.CommonUtil.Subject<string> _t0Sub;

        /// <summary>
        /// After convF this holds exactly two rows: the withholding row and a row showing the
        /// report's seventh item.
        /// </summary>
        internal Items.ObservableItems<KVOwner> _plInfo;
        /// <summary>
        /// Filled from the TMinus1 block; the T0 lists below mirror these three from TMinus0.
        /// </summary>
        internal Items.ObservableItems<KVOwner> _t1CapGain;
        internal Items.ObservableItems<KVOwner> _t1Div;
        internal Items.ObservableItems<KVOwner> _t1Total;

        internal Items.ObservableItems<KVOwner> _t0CapGain;
        internal Items.ObservableItems<KVOwner> _t0Div;
        internal Items.ObservableItems<KVOwner> _t0Total;

        /// <summary>
        /// Yields one year block's capital-gain rows, dividend rows and total rows, in that order;
        /// convF maps Item1, Item2 and Item3 onto the matching lists.
        /// </summary>
        internal JsonParseUtil.JsonParser<Tuple<KVOwner[], KVOwner[], KVOwner[]>> yearlyParser;
        /// <summary>
        /// Yields a seven-item tuple; convF reads only items 1 and 4 to 7: the flag, the creation
        /// day, the T1 day, the T0 day and the value for the second summary row.
        /// </summary>
        internal JsonParseUtil.JsonParser<Tuple<bool, bool, string, string, string, string, string>> PLReportParser;

        public AccountPLVM() : base("AccountPL")
        {
            selfRef = new FSharpRef<AccountPLVM>(this);
            // Report labels: the withholding flag, then the DividendFlagParser chain; each year: its
            // capital gain rows, then DividendInfo and TotalInfo, every row read as Name/Unit/Value.
            PLReportParser = JsonParseUtil.jparser.Bind(JsonParseUtil.atAs<bool>("WithholdingFlg", new global::Trading.Orders.AccountPLParsers.BoolTokenConverter()), new global::Trading.Orders.AccountPLParsers.DividendFlagParser());
            // One row parser serves both the CapitalGainInfo array and the dividend/total parsing,
            // so every year row is built the same way.
            var rowParser = new global::Trading.Orders.AccountPLParsers.NameKVParser { viewModel = this }.Invoke(null);
            yearlyParser = JsonParseUtil.jparser.Bind(JsonParseUtil.parseAt("CapitalGainInfo", JsonParseUtil.arrayAs(rowParser)), new global::Trading.Orders.AccountPLParsers.DividendInfoParser(rowParser));

            _creationDay = new MELSALIN.Common.CommonUtil.Subject<string>();
            _t1Sub = new MELSALIN.Common.CommonUtil.Subject<string>();
            _t0Sub = new MELSALIN.Common.CommonUtil.Subject<string>();

            _plInfo = new Items.ObservableItems<KVOwner>();
            _t1CapGain = new Items.ObservableItems<KVOwner>();
            _t1Div = new Items.ObservableItems<KVOwner>();
            _t1Total = new Items.ObservableItems<KVOwner>();

            _t0CapGain = new Items.ObservableItems<KVOwner>();
            _t0Div = new Items.ObservableItems<KVOwner>();
            _t0Total = new Items.ObservableItems<KVOwner>();
        }

        /// <summary>
        /// Each activation sends a fresh one-shot request; the lists change only when its response
        /// reaches convF.
        /// </summary>
        public override void OnActivate()
        {
            this.RequestPLReport();
        }

        public MELSALIN.Common.CommonUtil.Subject<string> CreationDay
        {
            get
            {
                return this._creationDay;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<string> T1Sub
        {
            get
            {
                return this._t1Sub;
            }
        }
        public MELSALIN.Common.CommonUtil.Subject<string> T0Sub
        {
            get
            {
                return this._t0Sub;
            }
        }

        public Items.ObservableItems<KVOwner> PLInfo
        {
            get
            {
                return this._plInfo;
            }
        }
        public Items.ObservableItems<KVOwner> T1CapGain
        {
            get
            {
                return this._t1CapGain;
            }
        }
        public Items.ObservableItems<KVOwner> T1Div
        {
            get
            {
                return this._t1Div;
            }
        }
        public Items.ObservableItems<KVOwner> T1Total
        {
            get
            {
                return this._t1Total;
            }
        }

        public Items.ObservableItems<KVOwner> T0CapGain
        {
            get
            {
                return this._t0CapGain;
            }
        }
        public Items.ObservableItems<KVOwner> T0Div
        {
            get
            {
                return this._t0Div;
            }
        }
        public Items.ObservableItems<KVOwner> T0Total
        {
            get
            {
                return this._t0Total;
            }
        }

        // KVOwner生成ヘルパ
        internal KVOwner toKVOwner(String title, String value, String unit)
        {
            // Builds one display row keyed Title, Value and Unit; convF uses it only for the two
            // summary rows, since year rows come from the row parser.
            KVOwner v = new KVOwner();

            v.SetKV(new List<Tuple<String, String>>() { new Tuple<String, String>("Title", title),
                                        new Tuple<String, String>("Value", value),
                                        new Tuple<String, String>("Unit", unit) });
            return v;
        }

        /// <summary>
        /// Response handler for RequestPLReport. It works in a fixed order: summary rows, then the
        /// three date subjects, then TMinus1, then TMinus0.
        /// </summary>
        internal void convF(JToken jt)
        {
            var _this = this;
            // The response must be a JSON object; any other token makes this cast throw.
            var obj = (JObject)jt;
            var report = JsonParseUtil.parse(PLReportParser, obj["SpecificAccountPLReport"]);
            var hens = report.Item1;
            var creationDay = report.Item4;
            var t1Day = report.Item5;
            var t0Day = report.Item6;
            var capGain = report.Item7;

            // Example: a true flag puts the first word into the format, a false flag the second;
            // the second row shows the Item7 string unchanged.
            _plInfo._items = new KVOwner[] {_this.toKVOwner("源泉徴収区分", String.Format("源泉徴収{0}", hens?"あり":"なし"), ""),
                _this.toKVOwner("損益通算", capGain, "円")};
            // Fired only after _items has been replaced, so listeners read the new array.
            _plInfo._itemsChgdEvt.Trigger(null);

            // The creation day is shown with a suffix, while T0 and T1 keep the raw strings.
            this._creationDay.Value = String.Format("{0} 時点", creationDay);
            this._t0Sub.Value = t0Day;
            this._t1Sub.Value = t1Day;

            // The same parser reads both year blocks; only the key differs, TMinus1 here and
            // TMinus0 below.
            var yearlyT1 = JsonParseUtil.parse(yearlyParser, obj["SpecificAccountPLReport"]["TMinus1"]);
            var wholeShunyuT1 = yearlyT1.Item1;
            var divShunyuT1 = yearlyT1.Item2;
            var jitugenT1 = yearlyT1.Item3;
            _t1CapGain._items = wholeShunyuT1;
            _t1CapGain._itemsChgdEvt.Trigger(null);
            _t1Div._items = divShunyuT1;
            _t1Div._itemsChgdEvt.Trigger(null);
            _t1Total._items = jitugenT1;
            _t1Total._itemsChgdEvt.Trigger(null);

            var yearlyT0 = JsonParseUtil.parse(yearlyParser, obj["SpecificAccountPLReport"]["TMinus0"]);
            var wholeShunyuT0 = yearlyT0.Item1;
            var divShunyuT0 = yearlyT0.Item2;
            var jitugenT0 = yearlyT0.Item3;
            _t0CapGain._items = wholeShunyuT0;
            _t0CapGain._itemsChgdEvt.Trigger(null);
            _t0Div._items = divShunyuT0;
            _t0Div._itemsChgdEvt.Trigger(null);
            _t0Total._items = jitugenT0;
            _t0Total._itemsChgdEvt.Trigger(null);
        }

        internal void RequestPLReport()
        {
            // Sends an empty query with convF as the response handler and no polling; the last
            // argument is passed as null.
            selfRef.contents.Request(
                RestUtil.QueryParam.NewQ(""),
                FuncConvert.FromAction<JToken>(convF),
                PollingMode.NoPolling,
                null
                );
        }
    }
}
