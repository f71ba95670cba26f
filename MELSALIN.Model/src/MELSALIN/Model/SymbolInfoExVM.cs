/*
 * Extends the symbol-info view model with exchange selection and management of its own event
 * subscriptions. Each UpdSInfoExs overload updates the base symbol info and then calls SetEx with
 * the exchange named in that info plus the list of (name, code) choices. The initEx overload first
 * rewrites the info's exchange to initEx before doing this. Subscribe and SubscribeWithParam both
 * go through subscribe, which releases any earlier pair of subscriptions before attaching new
 * handlers to ExChanged and ComplTapEvt, so at most one pair is live at a time. Dispose releases
 * that pair and clears both fields.
 */
using System;
using System.Collections.Generic;
namespace MELSALIN.Model
{
    using Microsoft.FSharp.Core;
    using Trading.Orders;
    
    
    [Serializable()]
    public class SymbolInfoExVM : SymbolInfoVM, System.IDisposable
    {
        /// <summary>
        /// Backing event for OnChangedEvt, created in the constructor so Publish always has an
        /// event to return.
        /// </summary>
        internal Microsoft.FSharp.Control.FSharpEvent<Microsoft.FSharp.Core.Unit> _onChangedEvt;
        /// <summary>
        /// Handle of the ExChanged subscription, kept so a later subscribe or Dispose can release
        /// it; F# None is represented as null.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpOption<System.IDisposable> subscriberEx;
        /// <summary>
        /// Handle of the ComplTapEvt subscription, released under the same rules as subscriberEx.
        /// </summary>
        internal Microsoft.FSharp.Core.FSharpOption<System.IDisposable> subscriberCompl;

        public SymbolInfoExVM(bool omitCode, SymbolInfoLayout layout) : base(omitCode, layout)
        {
            this._onChangedEvt = new Microsoft.FSharp.Control.FSharpEvent<Microsoft.FSharp.Core.Unit>();
        }

        public Microsoft.FSharp.Control.IEvent<Microsoft.FSharp.Control.FSharpHandler<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit> OnChangedEvt
        {
            get
            {
                return this._onChangedEvt.Publish;
            }
        }
        
        /// <summary>
        /// 銘柄切替時のUI側更新用に使用.
        /// </summary>
        public void Subscribe(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> onExChangedF, Microsoft.FSharp.Core.FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticket, Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> vEvt)
        {
            // The unit-taking callback is wrapped into a handler for (name, code) tuples, so both
            // public entry points can share subscribe.
            Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Core.Unit> f = new ServiceRegistry.ClosureAdapters.ExChangedHandler(onExChangedF);
            this.subscribe(f, ticket, vEvt);
        }
        
        public void SubscribeWithParam(Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Core.Unit> onExChangedF, Microsoft.FSharp.Core.FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticket, Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> vEvt)
        {
            // The callback already takes the (name, code) tuple, so it is passed through
            // unwrapped.
            this.subscribe(onExChangedF, ticket, vEvt);
        }

        /// <summary>
        /// Explicit interface implementation: it runs only when called through an IDisposable
        /// reference.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            MELSALIN.Common.CommonUtil.disposeOpt(this.subscriberEx);
            MELSALIN.Common.CommonUtil.disposeOpt(this.subscriberCompl);
            // Resetting to None means a repeated Dispose, or a later subscribe, passes None to
            // disposeOpt instead of an already-released handle.
            this.subscriberEx = null;
            this.subscriberCompl  = null;
        }

        /// <summary>
        /// 全情報を更新します.
        /// </summary>
        public void UpdSInfoExs(bool asFullSInfo, bool updmrgnTT, MELSALIN.Model.CommonType.SymbolInfo sInfo, System.Collections.Generic.IEnumerable<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>> exList)
        {
            // The base symbol info is updated first, and only then the exchange selection.
            this.UpdSInfo(asFullSInfo, updmrgnTT, sInfo);
            string exName = sInfo.exchangeLabel;
            MELSALIN.Model.BaseDef.ExchangeCode exCode = sInfo.exchangeKind;
            // The selected exchange is built from the info's label and kind, giving it the same
            // tuple shape as the entries in exList.
            System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode> exNative = new System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>(exName, exCode);
            this.SetEx(exNative, exList);
        }
        
        public void UpdSInfoExs(bool asFullSInfo, MELSALIN.Model.CommonType.SymbolInfo sInfo, System.Collections.Generic.IEnumerable<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>> exList, MELSALIN.Model.BaseDef.ExchangeCode initEx)
        {
            // TryFind returns the first entry in exList order whose code matches initEx, or None
            // (null) when no entry matches.
            Microsoft.FSharp.Core.FSharpOption<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>> nameO = Microsoft.FSharp.Collections.SeqModule.TryFind<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>>(new ServiceRegistry.ClosureAdapters.ExMatchPredicate(initEx), exList);
            string title;
            if (nameO != null)
            {
                Microsoft.FSharp.Core.FSharpOption<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>> found = nameO;
                string foundName = found.Value.Item1;
                title = foundName;
            }
            else
            {
                // If initEx is not listed, for example exList holds only other codes, the rebuilt
                // info carries an empty exchange label.
                title = "";
            }
            
            // Copies sInfo with only the exchange kind and label replaced; the argument order must
            // match the SymbolInfo constructor's parameter order.
            MELSALIN.Model.CommonType.SymbolInfo asInitEx = new MELSALIN.Model.CommonType.SymbolInfo(sInfo.securityKind, sInfo.symbolText, sInfo.displayName, initEx, title, sInfo.decimals, sInfo.orderDecimals, sInfo.isCompliant, sInfo.shortSellFlag, sInfo.temporaryPostValue, sInfo.exdvText, sInfo.symbolCodeText, sInfo.loansMarker, sInfo.marginTermPair);
            // This path always passes true for updmrgnTT.
            this.UpdSInfoExs(asFullSInfo, true, asInitEx, exList);
        }

        internal void subscribe(Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>, Microsoft.FSharp.Core.Unit> onExChangedF, Microsoft.FSharp.Core.FSharpRef<MELSALIN.Model.BaseDef.Ticket> ticketRef, Microsoft.FSharp.Core.FSharpFunc<ViewMessage, Microsoft.FSharp.Core.Unit> postVMsg)
        {
            // Earlier subscriptions are released before new ones are made, so calling Subscribe
            // again replaces the handlers instead of stacking them.
            MELSALIN.Common.CommonUtil.disposeOpt(this.subscriberEx);
            MELSALIN.Common.CommonUtil.disposeOpt(this.subscriberCompl);
            // ticketRef is a ref cell, so the adapter holds the cell itself rather than the ticket
            // value as it stood at subscribe time.
            this.subscriberEx = Microsoft.FSharp.Core.FSharpOption<System.IDisposable>.Some(Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<System.Tuple<string,MELSALIN.Model.BaseDef.ExchangeCode>>(this.ExChanged, new ServiceRegistry.ClosureAdapters.ExChangedSubscription(this, onExChangedF, ticketRef)));
            this.subscriberCompl = Microsoft.FSharp.Core.FSharpOption<System.IDisposable>.Some(Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable<Microsoft.FSharp.Core.Unit>(this.ComplTapEvt, new ServiceRegistry.ClosureAdapters.ComplTapHandler(ticketRef, postVMsg)));
        }
    }
}
