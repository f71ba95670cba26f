using System;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

namespace MELSALIN.Model
{
    /// <summary>
    /// Opens the order type selection (buy/sell/board/chart/2-way) over the screen a symbol row was
    /// tapped on; the lists, rankings and search results call it with the row's symbol.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class OrderTypeSeleUtil
    {
        /// <summary>
        /// Same arguments as ModelCommonUtil.navToDetail (symbol, symbol code, exchange, name); the
        /// ticket is built from the type, symbol and exchange, as the detail screen builds it, and
        /// the 2-way order stays enabled as on the detail screen.
        /// </summary>
        public static void overwrapOrdTypeSele<a>(a vm, SecT secT, string symbol, string symbolCode, ExchangeCode ex, string name)
        {
            OrderTypeSelectViewModel ordTypeSeleVM = new OrderTypeSelectViewModel(new Ticket(secT, symbol, ex), true, OrderUtil.OrdPrice.OPNone);
            GlobalDef.postVMsg<a, ViewMessage>(vm, ViewMessage.NewVMOverwrap(ordTypeSeleVM, new BottomOverwrapVM()));
        }
    }
}
