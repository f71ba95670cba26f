/*
 * Drives the results tab for the symbol in ticket, with the same request flow as the detail tab.
 * Activation subscribes RequestSymbol to symbolInfoVM and calls it; convF stores the first reply,
 * starts reqSA and publishes the 2-way and delay flags, and convpF merges polled replies. The
 * reqSA reply, handled by convSAF, carries two field groups prefixed CR_ and SR_. It also decides
 * which of the two sections, or the empty note instead, the view shows.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.BaseDef;
using CommonUtil = MELSALIN.Common.CommonUtil;
using Operators = Microsoft.FSharp.Core.Operators;
using Newtonsoft.Json.Linq;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolInfoRecordViewModel : KVVM
    {
        internal FSharpRef<Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;
        internal FSharpFunc<bool, Unit> setAsDelayF;
        internal CommonUtil.Subject<bool> enable2WaySub;
        internal FSharpRef<SymbolInfoRecordViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;
        internal FSharpRef<bool> _SR_Visible;
        internal FSharpRef<bool> _CR_Visible;
        internal FSharpRef<bool> _nothingVisible;

        /// <summary>
        /// The results tab of ticket; setAsDelayF is told whether the prices come delayed, and
        /// enable2WaySub whether the 2-way order is open for the symbol.
        /// </summary>
        public SymbolInfoRecordViewModel(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, FSharpFunc<bool, Unit> setAsDelayF, CommonUtil.Subject<bool> enable2WaySub) : base("SymbolDetail")
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.setAsDelayF = setAsDelayF;
            this.enable2WaySub = enable2WaySub;
            @this = new FSharpRef<SymbolInfoRecordViewModel>(this);
            postVMsg = new Trading.Orders.SymbolInfoRecordClosures.RecordMessagePoster(this);
            // Both sections start hidden with the empty note shown, and stay that way until a
            // convSAF reply arrives.
            _SR_Visible = new FSharpRef<bool>(false);
            _CR_Visible = new FSharpRef<bool>(false);
            _nothingVisible = new FSharpRef<bool>(true);
        }

        public override void OnActivate()
        {
            base.OnActivate();
            symbolInfoVM.Subscribe(
                FuncConvert.FromAction(() => RequestSymbol()),
                ticket,
                postVMsg);
            RequestSymbol();
        }

        public bool SR_Visible {
            get { return _SR_Visible.contents; }
        }

        public bool CR_Visible {
            get { return _CR_Visible.contents; }
        }

        public bool NothingVisible {
            get { return _nothingVisible.contents; }
        }

        internal void convSAF(JToken jt)
        {
            var _this = this;
            // Takes the first entry of ResultList and merges its fields before the flags are
            // worked out.
            var jo = (JObject)((JArray)jt["ResultList"]).First;
            _this.@this.contents.SetKV(jo, SeqModule.Empty<Tuple<string, string>>());
            // Each section shows while the entry carries its fiscal period; the note shows while neither does.
            setProp(_CR_Visible, "CR_Visible", !string.IsNullOrEmpty((string)jo["CR_KessanKi"]));
            // A missing field casts to null and counts the same as an empty one.
            setProp(_SR_Visible, "SR_Visible", !string.IsNullOrEmpty((string)jo["SR_KessanKi"]));
            // Reads the two cells just handed to setProp. For example, an entry with CR_KessanKi
            // set and SR_KessanKi empty or missing gives CR_Visible true, SR_Visible false and
            // NothingVisible false.
            setProp(_nothingVisible, "NothingVisible", !(_CR_Visible.contents || _SR_Visible.contents));
        }

        internal void reqSA()
        {
            // Asks for both figure groups along with their KessanKi fields, which convSAF uses to
            // choose visibility.
            var _query =
                "Symbols=" + ticket.contents + "&" +
                "_select=Symbol,Exchange,SecurityType,IssuedStocks," +
                "CR_KessanKi,CR_Uriagedaka,CR_Uriagedaka_Nobiritsu,CR_Uriagedaka_RentanBairitsu,CR_KeijouRieki,CR_Keijou_Nobiritsu,CR_JunRieki,CR_JunRieki_Nobiritsu,CR_JunRieki_RentanBairitsu,CR_HitokabuRieki,CR_HitokabuSisanJisseki,CR_HitokabuHaitoukin," +
                "SR_KessanKi,SR_Uriagedaka,SR_Uriagedaka_Nobiritsu,SR_KeijouRieki,SR_Keijou_Nobiritsu,SR_JunRieki,SR_JunRiekiNobiritsu,SR_HitokabuRieki,SR_HitokabuSisanJisseki,SR_HitokabuHaitoukin";
            // Unlike the detail tab, this request is built from the ticket's own security type.
            var prm = ModelCommonUtil.modReqBySecT.Invoke(ticket.contents.securityType, "SymbolDetailListAll");
            RestUtil.reqSA(prm, _query, FuncConvert.FromAction<JToken>(jt => convSAF(jt)), FuncConvert.FromAction(() => { }));
        }

        internal void convF(JToken jt)
        {
            var _this = this;
            _this.@this.contents.SetKV((JObject)jt, SeqModule.Empty<Tuple<string, string>>());
            // reqSA runs for each reply handled here, so the figures and the visibility flags are
            // worked out again each time.
            _this.reqSA();
            var enable2WayPrsr = JsonParseUtil.parseAt<bool>("Symbol", ModelCommonUtil.enable2WayParser);
            enable2WaySub.Value = JsonParseUtil.parse(enable2WayPrsr, jt);
            this.setAsDelayF.Invoke(JsonParseUtil.parse(ModelCommonUtil.asDelayParser, jt));
        }

        internal void convpF(JToken jt)
        {
            var _this = @this.contents;
            // Only the symbol fields are merged here, which leaves the visibility flags untouched.
            var jo = (JObject)((JArray)jt["ResultList"]).First["Symbol"];
            _this.SetKV(jo, SeqModule.Empty<Tuple<string, string>>());
        }

        internal void RequestSymbol()
        {
            var _this = this;
            var q = SymbolDetailUtil.queryParam(ticket.contents);
            var polld = $"Ticket={ticket.contents}";
            var prm = RestUtil.QueryParam.NewQ(q);
            // Polls at an interval of 1000 with Ticket={ticket}; convF handles the first reply and
            // convpF handles the polled ones.
            _this.@this.contents.Request(prm,
                FuncConvert.FromAction<JToken>(jt => convF(jt)),
                PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(polld), FuncConvert.FromAction<JToken>(jt => convpF(jt))),
                FSharpOption<bool>.None);
        }
    }
}
