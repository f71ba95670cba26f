/*
 * Drives a symbol detail tab. On activation it subscribes the shared symbol info header to
 * requests for the ticket and starts a request to url with a 1000 ms quote poll on that ticket.
 * Replies to the request go to convF, which sets the key values and fills the header's upper info,
 * price, exchanges and OHLC. convF also writes the two-way flag. Polled replies go to convpF,
 * which reads only the first ResultList entry to refresh the key values, OHLC and price. Show
 * overlays an order type selection built from the current ticket and two-way flag.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Common;

namespace MELSALIN.Model
{

    [Serializable()]
    public class SymbolDetailVMBase: KVVM ,ISymbolInfoAcceptable,IDisplayRegisterAndOrderAction
    {
        #region private
        internal string url;
        /// <summary>
        /// A shared reference. Show and Request2 read its contents at call time, so they follow any
        /// change made through the reference.
        /// </summary>
        internal FSharpRef<BaseDef.Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;
        internal SymbolInfoLayout lType;
        /// <summary>
        /// Written by convF from the reply's Symbol, and read by Show when it builds the order type
        /// selection.
        /// </summary>
        internal CommonUtil.Subject<bool> enable2WaySub;
        internal BaseDef.Commodity commodity;
        internal FSharpRef<SymbolDetailVMBase> @this;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        #endregion

        /// <summary>
        /// A detail tab whose request is url for commodity; ticket, symbolInfoVM and enable2WaySub
        /// are shared with the other tabs of the symbol, lType is the header layout it asks for.
        /// </summary>
        public SymbolDetailVMBase(string url, FSharpRef<BaseDef.Ticket> ticket, SymbolInfoExVM symbolInfoVM, SymbolInfoLayout lType, CommonUtil.Subject<bool> enable2WaySub, BaseDef.Commodity commodity)
        {
            this.url = url;
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.lType = lType;
            this.enable2WaySub = enable2WaySub;
            this.commodity = commodity;
            this.@this = new FSharpRef<SymbolDetailVMBase>(this);
            // All view messages from this tab go through postVMsg.
            this.postVMsg = new Trading.Orders.SymbolDetailHelpers.SymbolDetailPoster(this);
        }
        #region 初期処理
        public override void OnActivate()
        {
            base.OnActivate();
            // Subscribes the header before Request2, so the header is ready when the first reply
            // reaches it.
            symbolInfoVM.Subscribe(new Trading.Orders.SymbolDetailHelpers.SymbolDetailRequester(this), ticket, postVMsg);
            Request2();
        }
        #endregion

        void IDisplayRegisterAndOrderAction.Show()
        {
            this.postVMsg.Invoke(ViewMessage.NewVMOverwrap(new OrderTypeSelectViewModel(this.ticket.contents, this.enable2WaySub.Value, null), new BottomOverwrapVM()));
        }

        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType{
            get{
                return lType;
            }
        }

        internal void convF(JToken jt)
        {
            var symbolDetailObj = (JObject)jt;
            this.@this.contents.SetKV(symbolDetailObj, SeqModule.Empty<Tuple<string, string>>());
            // Parses the Symbol section once into three parts: upper info, price and exchanges.
            var sInfUpper_sInfPrice_sInfExs = JsonParseUtil.parse(JsonParseUtil.parseAt("Symbol", SymbolDetailUtil.sInfoDetailParser), symbolDetailObj);
            var sInfUpper = sInfUpper_sInfPrice_sInfExs.Item1;
            var sInfPrice = sInfUpper_sInfPrice_sInfExs.Item2;
            var sInfExs = sInfUpper_sInfPrice_sInfExs.Item3;
            symbolInfoVM.UpdSInfoExs(true, true, sInfUpper, sInfExs);
            symbolInfoVM.UpdPrice(sInfPrice);
            symbolInfoVM.UpdOHLCPrice(JsonParseUtil.parse(JsonParseUtil.parseAt("Symbol", ModelCommonUtil.sInfoOHLCPriceParser), symbolDetailObj));
            enable2WaySub.Value = JsonParseUtil.parse(JsonParseUtil.parseAt("Symbol", ModelCommonUtil.enable2WayParser), symbolDetailObj);
        }

        internal void convpF(JToken jt)
        {
            // Takes only the first entry of the polled ResultList.
            var symbolDetailObj = (JObject)jt["ResultList"].First;
            this.@this.contents.SetKV(symbolDetailObj, SeqModule.Empty<Tuple<string, string>>());
            symbolInfoVM.UpdOHLCPrice(JsonParseUtil.parse(JsonParseUtil.parseAt("Symbol", ModelCommonUtil.sInfoOHLCPriceParser),symbolDetailObj));
            symbolInfoVM.UpdPrice(JsonParseUtil.parse(ModelCommonUtil.sInfoPriceParser, symbolDetailObj["Symbol"]));

        }

        #region passive method
        internal void Request2()
        {
            string queryParam = SymbolDetailUtil.queryParam(ticket.contents);
            // The poll's own query, of the form Ticket=<ticket>, is sent every 1000 ms, and its
            // replies are handled by convpF.
            string tickerCondition = String.Format("Ticket={0}", ticket.contents);
            this.@this.contents.RequestWithUrl(RestUtil.QueryParam.NewQ(queryParam), FSharpFunc<JToken, Unit>.FromConverter((JToken jt) => { convF(jt); return null; }), PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(tickerCondition), FSharpFunc<JToken, Unit>.FromConverter((JToken jt) => { convpF(jt); return null; })), ModelCommonUtil.modReqByCom.Invoke(this.commodity, this.url), null);
        }
        #endregion
    }
}
