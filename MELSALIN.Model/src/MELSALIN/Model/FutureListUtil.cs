using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

// FutureListUtil.pop2Way is called by the future list's row closure (FutureListHelpers.Pop2WayInvoker).
namespace MELSALIN.Model
{
    public static class FutureListUtil
    {
        /// <summary>The 2-way order panel of a future list row's contract as a popup.</summary>
        public static void pop2Way<a, b>(a vm, SecT secT, string symbol, b symbolCode, ExchangeCode ex)
        {
            GlobalDef.postVMsg<a, ViewMessage>(vm, ViewMessage.NewVMShowAsPopup(new Order2WayVM(Commodity.Sakimono, new Ticket(secT, symbol, ex), FSharpOption<FSharpOption<System.Tuple<AccountType, MarginTerm>>>.Some(null))));
        }
    }
}
