using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;

// navToChart and pop2Way are called by the general symbol lists' row closures (SymbolListHelpers
// NavToChartHandler*, Pop2WayHandler*).
namespace MELSALIN.Model
{
  public static partial class GeneralSymbolListUtil
  {
    /// <summary>The detail screen of the row's symbol, opened on its chart tab.</summary>
    public static void navToChart<a>(a vm, KVOwner kv)
    {
      GlobalDef.postVMsg<a, ViewMessage>(vm, ViewMessage.NewVMShowAsNavPush(ModelCommonUtil.toSymbolDetailVM(kv, FSharpOption<string>.Some("ChartView"))));
    }

    /// <summary>The 2-way order panel of the row's symbol as a popup, as CFD or as FX by its type.</summary>
    public static void pop2Way<a>(a vm, KVOwner kv)
    {
      var prms = ModelCommonUtil.kvToPrms<a>(vm, kv);
      var cmdy = BaseDefUtil.isCFDSecT(prms.Item2) ? Commodity.CFD : Commodity.Tfx;
      GlobalDef.postVMsg<a, ViewMessage>(vm, ViewMessage.NewVMShowAsPopup(new Order2WayVM(cmdy, new Ticket(prms.Item2, prms.Item3, prms.Item5), FSharpOption<FSharpOption<System.Tuple<AccountType, MarginTerm>>>.Some(null))));
    }
  }
}
