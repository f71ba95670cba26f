using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

// SymbolInfoExVM's closures, which need the panel's own types: they build with the group that
// holds SymbolInfoExVM.
namespace Trading.Orders
{
    internal static partial class ServiceRegistry
    {
        internal static partial class ClosureAdapters
        {
            /// <summary>
            /// A picked exchange: the ticket moves to it, the panel raises OnChangedEvt, then the
            /// subscriber's callback runs (it reads the ticket anew). The panel shows its exchange
            /// again with each reply (SetEx); the ticket's own exchange is no pick and moves nothing,
            /// else each reply would ask for the symbol again, without end.
            /// </summary>
            [Serializable]
            internal sealed class ExChangedSubscription : FSharpFunc<Tuple<string, ExchangeCode>, Unit>
            {
                public MELSALIN.Model.SymbolInfoExVM vm;
                public FSharpFunc<Tuple<string, ExchangeCode>, Unit> onExChangedF;
                public FSharpRef<Ticket> ticketRef;
                internal ExChangedSubscription(MELSALIN.Model.SymbolInfoExVM vm, FSharpFunc<Tuple<string, ExchangeCode>, Unit> onExChangedF, FSharpRef<Ticket> ticketRef)
                {
                    this.vm = vm;
                    this.onExChangedF = onExChangedF;
                    this.ticketRef = ticketRef;
                }
                public override Unit Invoke(Tuple<string, ExchangeCode> ex)
                {
                    Ticket t = this.ticketRef.contents;
                    if (t.exchangeKind == ex.Item2)
                        return null;
                    this.ticketRef.contents = new Ticket(t.securityType, t.ticketCode, ex.Item2);
                    this.vm._onChangedEvt.Trigger(null);
                    return this.onExChangedF.Invoke(ex);
                }
            }

            /// <summary>A tap on the compliance mark opens the ticket's compliance screen.</summary>
            [Serializable]
            internal sealed class ComplTapHandler : FSharpFunc<Unit, Unit>
            {
                public FSharpRef<Ticket> ticketRef;
                public FSharpFunc<MELSALIN.Model.ViewMessage, Unit> postVMsg;
                internal ComplTapHandler(FSharpRef<Ticket> ticketRef, FSharpFunc<MELSALIN.Model.ViewMessage, Unit> postVMsg)
                {
                    this.ticketRef = ticketRef;
                    this.postVMsg = postVMsg;
                }
                public override Unit Invoke(Unit unitVar)
                {
                    Ticket t = this.ticketRef.contents;
                    return this.postVMsg.Invoke(MELSALIN.Model.ViewMessage.NewVMShowAsNavPush(MELSALIN.Model.ComplianceUtil.GetComplVM(t.ticketCode, t.exchangeKind)));
                }
            }
        }
    }
}
