/*
 * Drives the part order-book tab of a symbol screen. The constructor builds a part-mode
 * BoardRowsVM and routes its cell-tap and pull-to-refresh events to handlers. On activation it
 * subscribes to symbol-info changes with a restart handler and then calls restartReq. req replaces
 * any running polling request to the OrderBook path with a new one held in _reqDOpt, and
 * deactivation disposes that request. _asPolling stays false from restartReq until convSAF next
 * runs, and convSAF sets it true after every call.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using MELSALIN.Common;
using static MELSALIN.Common.CommonUtil;
using MELSALIN.Model.BaseDef;
using MELSALIN.Model.Core;
using Trading.Orders;


namespace MELSALIN.Model
{
    //取引成行注文　板画面
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class BoardVM : ViewModelBase, ISymbolInfoAcceptable, IDisplayRegisterAndOrderAction
    {
        internal FSharpRef<Ticket> ticket;
        internal SymbolInfoExVM symbolInfoVM;
        internal Subject<bool> enable2WaySub;
        internal FSharpFunc<ViewMessage, Unit> postVMsg;

        /// <summary>
        /// Handle of the running polling request, or null before the first req and after
        /// deactivate; req disposes it before starting a replacement.
        /// </summary>
        internal FSharpOption<IDisposable> _reqDOpt;

        /// <summary>
        /// The board tab of a symbol's detail: ticket, symbolInfoVM and enable2WaySub are shared with
        /// the other tabs. The ladder is the part board with OVER/UNDER rows and quote flags (reqSA
        /// selects both); a tapped price opens order-type selection, a pull restarts the request.
        /// </summary>
        public BoardVM(FSharpRef<Ticket> ticket, SymbolInfoExVM symbolInfoVM, Subject<bool> enable2WaySub)
        {
            this.ticket = ticket;
            this.symbolInfoVM = symbolInfoVM;
            this.enable2WaySub = enable2WaySub;
            postVMsg = new BoardClosures.BoardViewMessageHandler(this);
            _rowsVM = new BoardRowsVM(true, true, BoardMode.Part);
            CommonExtensions.AddToObservable(_rowsVM.CellEvt, new BoardClosures.CellEventHandler { @this = this });
            CommonExtensions.AddToObservable(_rowsVM.PullRefreshEvt, new BoardClosures.RestartRequestHandler { @this = this });
        }

        public override void OnActivate() => activate();

        public override void OnDeactivate() => deactivate();

        internal BoardRowsVM _rowsVM;

        public BoardRowsVM RowsVM => _rowsVM;

        public override bool HaveToLogin() => true;

        void IDisplayRegisterAndOrderAction.Show()
        {
            // Reads ticket.contents and enable2WaySub.Value at call time, so the selection overlay
            // follows the ticket the shared ref holds now, not the one at construction.
            postVMsg.Invoke(ViewMessage.NewVMOverwrap(FSharpFunc<Ticket, bool>.InvokeFast<ViewModelBase>(OrderUtil.toOrdTypeSeleVM, ticket.contents, enable2WaySub.Value),
                                               new BottomOverwrapVM()));
        }

        SymbolInfoLayout ISymbolInfoAcceptable.LayoutType => SymbolInfoLayout.SILB;

        internal bool _asPolling;

        internal void convSAF(JToken jt, bool asPoll)
        {
            // Only the first element of ResultList is used; the query built by reqSA names a
            // single symbol.
            var resL = ((JArray)jt["ResultList"]);
            var ret = (JObject)resL.First;

            _rowsVM.ProcPriceFsa(ret);
            // Only a non-polling call posts the jump-to-current handler, and it runs on the main
            // thread.
            if (!asPoll)
                GlobalDef.beginInvokeOnMainThread(new BoardClosures.JumpToCurrentHandler(this));
            // Set on every call, so asPolling() reports true until restartReq clears it.
            _asPolling = true;
        }

        internal void reqSA(bool asPoll)
        {
            // For a ticket whose ToString is T this gives Symbols=T&_select=Price,HighPrice,...,
            // limiting the response to price, quantity, quote-flag and depth fields; the path
            // comes from the security type and the SymbolDetailListAll base name.
            var sPrm2 = "Symbols=" + ticket.contents.ToString()
                            + "&_select=Price,HighPrice,LowPrice,"
                            + "MarketAskQty,MarketBidQty,AskQuoteFlag,BidQuoteFlag,OverQty,UnderQty,DepthOfAskPrice,DepthOfBidPrice";

            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(ticket.contents.securityType, "SymbolDetailListAll"),
                            sPrm2, new BoardClosures.ConvertSafHandler(this, asPoll), new BoardClosures.NoOpUnitFunc());
        }

        internal FSharpAsync<Unit> jObjF(bool asPoll, JToken jObj)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new BoardClosures.RefreshAsync(this, asPoll, jObj));
        }

        internal bool asPolling() => _asPolling;

        internal void req()
        {
            // Any previous request is disposed before the method decides whether to start a new
            // one.
            CommonUtil.disposeOpt(_reqDOpt);

            var enSQ = Environment.disableOnOpenUserScreens.Contains("BoardView");
            var ustmp = MELSALIN.Services.resolveByType(typeof(CommonServices.ILoginMgr));
            var _u = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<CommonServices.ILoginMgr>(ustmp).CurrentUser;
            // When BoardView is listed in disableOnOpenUserScreens and the current user is not an
            // AccUser, it returns here without starting a request.
            if (enSQ && !(_u is User.AccUser)) return;

            string sPath = ModelCommonUtil.modReqBySecT.Invoke(ticket.contents.securityType, "OrderBook");
            string sPrm1 = OrderUtil.ticketSSep(ticket.contents);
            var inter = ModelCommonUtil.pollingInterval();
            // Polls sPath every pollingInterval with the ticket in the query plus
            // Ticket=<ticket>&WithOrderBook=true as a second query; the handle is kept so
            // deactivate and the next req can stop it.
            _reqDOpt = FSharpOption<IDisposable>.Some(RestUtil.startReq(HttpMethod.Get, sPath, RestUtil.QueryParam.NewQ(sPrm1), null, FSharpOption<RestUtil.QueryParam>.Some(RestUtil.QueryParam.NewQ(Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<Microsoft.FSharp.Core.FSharpFunc<string, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<string, string>, Microsoft.FSharp.Core.Unit, string, string>("Ticket=%s")).Invoke(ticket.contents.ToString()) + ("&WithOrderBook=true"))), new BoardClosures.AsPollingQuery(this), inter, new BoardClosures.JObjectHandlerInvoker(this), false, new RestUtil.ModeFlags(true,true)));
        }

        internal void restartReq()
        {
            // Cleared before req so that asPolling() reports false until the next result reaches
            // convSAF.
            _asPolling = false;
            req();
        }

        internal void activate()
        {
            // Symbol changes published through symbolInfoVM restart the request through the
            // restart handler.
            symbolInfoVM.Subscribe(new BoardClosures.RestartRequestInvoker(this), ticket, postVMsg);
            restartReq();
        }

        internal void deactivate()
        {
            CommonUtil.disposeOpt(_reqDOpt);
            _reqDOpt = null;
        }
    }
}
