/*
 * Wraps one symbol-detail panel in a tab container and keeps its quote data current for one
 * ticket. On activation RequestSymbolInfo asks for a quote. The first response goes to convF,
 * which updates the panel and then chains reqSA, whose detail fields convSAF applies. Responses
 * from polling with the plain ticket parameter go to convpF instead. The full constructor also
 * wires the order button to the current tab and sends a new request whenever the detail VM reports
 * a change. Dispose releases the container, the detail VM when it is disposable, and that change
 * subscription.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;
using MELSALIN.Model.Core;

namespace MELSALIN.Model
{
    [Serializable]
    public class SymbolInfoContainerVM : ViewContainerWithHeaderKVVM, IDisposable
    {
        /// <summary>
        /// Shared cell holding the ticket; every request reads ticketRef.contents at send time, so
        /// a changed ticket applies to the next request.
        /// </summary>
        internal FSharpRef<BaseDef.Ticket> ticketRef;

        // ***  CONTENT *** //
        internal SymbolInfoExVM symbolInfoVM;
        /// <summary>
        /// Tab container; in the short constructor its only tab returns this same symbolInfoVM
        /// rather than building a new one.
        /// </summary>
        internal ViewContainerVM contVM;

        // ***  self参照 *** //
        internal FSharpRef<SymbolInfoContainerVM> selfRef;

        internal ICommand _showOrdTypeSeleCmd;
        internal IDisposable _changedEvtD;

        /// <summary>
        /// Short constructor: creates its own blank panel and a one-tab container, but not the
        /// order command or the change subscription, which only the full constructor sets.
        /// </summary>
        internal SymbolInfoContainerVM(FSharpRef<BaseDef.Ticket> ticketRef)
        {
            this.ticketRef = ticketRef;
            // Starts with a blank panel; the real data arrives through the update callbacks once
            // the requests return.
            symbolInfoVM = new SymbolInfoExVM(false, SymbolInfoLayout.SILA);
            contVM = new ViewContainerVM("SymbolInfoDetailTab",
                                         Microsoft.FSharp.Collections.ListModule.OfArray(new[] { new VMInfo("SymbolInfo", "", FuncConvert.FromFunc<FSharpOption<JToken>, ViewModelBase>(_ => symbolInfoVM)) }),
                                         "",
                                         false,
                                         Enumerable.Empty<Tuple<string, JToken>>(),
                                         null,
                                         null);
            selfRef = new FSharpRef<SymbolInfoContainerVM>(this);
        }

        /// <summary>
        /// Set by the full constructor and only stored in this class.
        /// </summary>
        internal MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub;

        /// <summary>
        /// Built by RegistVM with the tab container and the detail VM its tabs share, so no
        /// placeholder ticket is needed here.
        /// </summary>
        internal SymbolInfoContainerVM(FSharpRef<BaseDef.Ticket> ticketRef, MELSALIN.Common.CommonUtil.Subject<bool> enable2WaySub, ViewContainerVM contVM, SymbolInfoExVM symbolInfoVM)
            : base("SymbolDetail", contVM, symbolInfoVM)
        {
            this.ticketRef = ticketRef;
            this.enable2WaySub = enable2WaySub;
            this.contVM = contVM;
            this.symbolInfoVM = symbolInfoVM;
            selfRef = new FSharpRef<SymbolInfoContainerVM>(this);
            // The order button acts as the current tab's own order action, where it has one.
            _showOrdTypeSeleCmd = VmUtil.toEverCmd(FSharpFunc<object, Unit>.FromConverter(_ => {
                // A tab that does not implement the interface makes the command do nothing.
                if (contVM.CurrentVM() is IDisplayRegisterAndOrderAction action) action.Show();
                return null;
            }));
            // A picked exchange moves the ticket, so the header's quote is asked for again.
            _changedEvtD = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(symbolInfoVM.OnChangedEvt, FuncConvert.FromAction<Unit>(_ => RequestSymbolInfo()));
        }

        public ICommand ShowOrdTypeSeleCmd
        {
            get
            {
                return _showOrdTypeSeleCmd;
            }
        }

        // ***  ライフサイクル : activate *** //
        public override void OnActivate()
        {
            // Base activation runs before the quote request.
            base.OnActivate();
            RequestSymbolInfo();
        }

        // ***  ライフサイクル : Dispose *** //
        void IDisposable.Dispose()
        {
            ((IDisposable)contVM).Dispose();
            // The detail VM is disposed only when it implements IDisposable, whereas the container
            // is cast directly.
            IDisposable d = ((object)symbolInfoVM) as IDisposable;
            if (d != null)
            {
                d.Dispose();
            }
            // The change subscription is released last.
            _changedEvtD.Dispose();
        }

        // 株式詳細REQ
        internal void convSAF(JToken jt)
        {
            // Uses only the first ResultList entry; an empty list passes null to updSA.
            SymbolDetailUtil.updSA(symbolInfoVM, (JObject)((JArray)jt["ResultList"]).First);
        }

        // 株式情報REQ
        internal void reqSA()
        {
            // Built on each call, so it names the current ticket, followed by the list of fields
            // to select.
            string shortAddition =
                "Symbols=" + ticketRef.contents.ToString() + "&_select=Symbol,Exchange,SecurityType,Price,PriceTime,ChangedPrice,ChangedRatio,PriceStatus,PriceCompare,ShortSellingFlag,EXDVText,";
            // Detail request for the equity security type; convSAF handles the result and the
            // final callback does nothing.
            RestUtil.reqSA(ModelCommonUtil.modReqBySecT.Invoke(BaseDef.SecT.Kabushiki, "SymbolDetailListAll"),
                           shortAddition,
                           FuncConvert.FromAction<JToken>(convSAF),
                           FuncConvert.FromAction(() => { }));
        }

        // 株価REQ
        internal void convF(JToken jt)
        {
            // Price fields are updated first, then the detail request follows, so each first-quote
            // response also triggers one reqSA.
            SymbolDetailUtil.updSInfo_Price(symbolInfoVM, (JObject)jt);
            reqSA();
        }

        internal void convpF(JToken jt)
        {
            // Reads the Symbol object of the first ResultList entry; at least one entry is needed,
            // because with an empty list there is nothing to index.
            JToken price = (JObject)((JArray)jt["ResultList"]).First["Symbol"];
            symbolInfoVM.UpdPrice(JsonParseUtil.parse<CommonType.SymbolInfoPrice>(ModelCommonUtil.sInfoPriceParser, price));
        }

        internal void RequestSymbolInfo()
        {
            // Two query forms: the full quote parameter for the first request, and a plain Ticket=
            // parameter for polling.
            string quotePrm = SymbolDetailUtil.queryParam(ticketRef.contents);
            // Polling gets 1000 as its interval argument and sends each polled response to convpF
            // rather than convF, so polls never chain reqSA.
            string quoteTickPrm = string.Format("Ticket={0}", ticketRef.contents);
            //株価
            selfRef.contents.Request(
                RestUtil.QueryParam.NewQ(quotePrm),
                FuncConvert.FromAction<JToken>(convF),
                PollingMode.NewQutPolling(1000, RestUtil.QueryParam.NewQ(quoteTickPrm), FuncConvert.FromAction<JToken>(convpF)),
                null);
        }
    }
}
