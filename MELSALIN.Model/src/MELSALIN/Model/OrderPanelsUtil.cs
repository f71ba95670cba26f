using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    /// <summary>
    /// Builds the order panel for the screens that open it. OrderPanelVM takes its account/term
    /// preset, its position IDs and its order price as optional arguments (an outer option each):
    /// a preset or IDs given here are always passed as present, even when they hold None.
    /// </summary>
    public static class OrderPanelsUtil
    {
        public static OrderPanelVM toOrderPanelVM(Commodity cmdy, Ticket ticket, FSharpOption<Side> side, CashMrgn cMrgn, FSharpOption<Tuple<AccountType, MarginTerm>> hensaiOpt, OrderUtil.OrdPrice ordPrice)
        {
            return new OrderPanelVM(cmdy, ticket, side, cMrgn, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(hensaiOpt), null, FSharpOption<OrderUtil.OrdPrice>.Some(ordPrice));
        }

        /// <summary>Repayment of chosen positions: the panel orders against these position IDs.</summary>
        public static OrderPanelVM toOrderPanelVMWithPosIds(Commodity cmdy, Ticket ticket, FSharpOption<Side> side, CashMrgn cMrgn, FSharpOption<Tuple<AccountType, MarginTerm>> hensaiOpt, FSharpOption<Tuple<string, int>[]> posIds)
        {
            return new OrderPanelVM(cmdy, ticket, side, cMrgn, FSharpOption<FSharpOption<Tuple<AccountType, MarginTerm>>>.Some(hensaiOpt), FSharpOption<FSharpOption<Tuple<string, int>[]>>.Some(posIds), null);
        }
    }
}
