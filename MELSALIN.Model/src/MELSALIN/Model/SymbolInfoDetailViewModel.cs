/*
 * Drives the detail tab for the symbol in ticket. OnActivate subscribes to symbolInfoVM with
 * RequestSymbol as the callback, then calls RequestSymbol itself. The first reply goes to convF,
 * which stores the symbol fields, starts reqSA for the extended fields and publishes the 2-way and
 * delay flags. Polled replies go to convpF and the reqSA reply goes to convSAF, and both merge
 * into the same key-value set.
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
    public class SymbolInfoDetailViewModel : KVVM
    {
        internal FSharpRef<Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;
        internal FSharpFunc<bool, Unit> setAsDelayF;
        internal CommonUtil.Subject<bool> enable2WaySub;
        internal FSharpRef<SymbolInfoDetailViewModel> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// The detail tab of ticket; setAsDelayF is told whether the prices come delayed, and
        /// enable2WaySub whether the 2-way order is open for the symbol.
        /// </summary>
        public SymbolInfoDetailViewModel(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, FSharpFunc<bool, Unit> setAsDelayF, CommonUtil.Subject<bool> enable2WaySub) : base("SymbolDetail")
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.setAsDelayF = setAsDelayF;
            this.enable2WaySub = enable2WaySub;
            @this = new FSharpRef<SymbolInfoDetailViewModel>(this);
            postVMsg = new Trading.Orders.SymbolDetailBindings.PostViewMessageHandler(this);
        }

        public override void OnActivate()
        {
            base.OnActivate();
            symbolInfoVM.Subscribe(FuncConvert.FromAction(() => RequestSymbol()), ticket, postVMsg);
            RequestSymbol();
        }

        internal void convSAF(JToken jt)
        {
            var _this = this;
            // Takes the first entry of ResultList and merges its fields over those already stored.
            var jo = (JObject)((JArray)jt["ResultList"]).First;
            _this.@this.contents.SetKV(jo, SeqModule.Empty<Tuple<string, string>>());
        }

        internal void reqSA()
        {
            // Symbols takes the ticket's text; _select names the extended fields that come back to
            // convSAF.
            var _query =
                "Symbols=" + ticket.contents + "&" +
                "_select=Symbol,Exchange,SecurityType," +
                "OpenPrice,OpenPriceTime,HighPrice,HighPriceTime,LowPrice,LowPriceTime,CalcLastClose,LastCloseTime,TradVolume,TradValue,Ask,AskVolume,Bid,BidVolume," +
                "VWAP,P_PER,P_PBR,IssuedStocks,TotalMarketValue,YearlyHighPrice,YearlyHighDay,YearlyLowPrice,YearlyLowDay,ListedHighPrice,ListedHighDay,ListedLowPrice,ListedLowDay,SoukaiBi,TradingUnit,MinimumTradeValue,HaitouRimawari,P_Ekimawari";
            // This request always uses the stock security type, whatever the ticket's type; the
            // last argument to reqSA is a no-op action.
            var prm = ModelCommonUtil.modReqBySecT.Invoke(SecT.Kabushiki, "SymbolDetailListAll");
            RestUtil.reqSA(prm, _query, FuncConvert.FromAction<JToken>(jt => convSAF(jt)), FuncConvert.FromAction(() => { }));
        }

        internal void convF(JToken jt)
        {
            var _this = this;
            _this.@this.contents.SetKV((JObject)jt, SeqModule.Empty<Tuple<string, string>>());
            // reqSA is issued for each reply handled here, not for polled replies.
            _this.reqSA();
            var enable2WayPrsr = JsonParseUtil.parseAt<bool>("Symbol", ModelCommonUtil.enable2WayParser);
            // The 2-way flag is parsed from the reply's Symbol member.
            enable2WaySub.Value = JsonParseUtil.parse(enable2WayPrsr, jt);
            setAsDelayF.Invoke(JsonParseUtil.parse(ModelCommonUtil.asDelayParser, jt));
        }

        internal void convpF(JToken jt)
        {
            var _this = @this.contents;
            // Polled replies carry the symbol in the Symbol member of ResultList's first entry.
            var jo = (JObject)((JArray)jt["ResultList"]).First["Symbol"];
            _this.SetKV(jo, SeqModule.Empty<Tuple<string, string>>());
        }

        internal void RequestSymbol()
        {
            var _this = this;
            var q = SymbolDetailUtil.queryParam(ticket.contents);
            var polld = $"Ticket={ticket.contents}";
            var prm = RestUtil.QueryParam.NewQ(q);
            // Polls at an interval of 1000 with the query Ticket={ticket}; polled replies go to
            // convpF, and the first reply goes to convF.
            _this.@this.contents.Request(prm, FuncConvert.FromAction<JToken>(jt => convF(jt)), PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(polld), FuncConvert.FromAction<JToken>(jt => convpF(jt))), FSharpOption<bool>.None);
        }
    }
}
