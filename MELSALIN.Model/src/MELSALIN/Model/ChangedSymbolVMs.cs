using System;
using System.Collections.ObjectModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using MELSALIN.Model.BaseDef;
using Trading.Orders;
using static MELSALIN.Common.CommonUtil;
using static MELSALIN.Model.JsonParseUtil;

// The changed-symbol screens (VMInfos' ChangedSymbolViewJp/Us, both shown by ChangedSymbolPageView)
// and the CFD rate list (CfdRateSymbolList).
namespace MELSALIN.Model
{
    /// <summary>
    /// Sets up a changed-symbol view model: the category picker over apiLst (opening on its first
    /// entry), the display list and the exchange-division parser; a pick stores the category, clears
    /// the list and requests it again (SymbolChangeHelpers.ApiTypeChangeHandler).
    /// </summary>
    internal static class ChangedSymbolVMInit
    {
        internal static void init(ChangedSymbolVMBase vm, SecT secT, string ctStr, string queryPrefix, FSharpList<Tuple<string, ChgSymApiT>> apiLst)
        {
            vm.secT = secT;
            vm.ctStr = ctStr;
            vm.queryPrefix = queryPrefix;
            vm.@this = new FSharpRef<ChangedSymbolVMBase>(vm);
            vm._apiLst = apiLst;
            vm._secTSub = new Subject<SecT>(secT);
            vm._chgSymApiTSub = new Subject<ChgSymApiT>(apiLst.Head.Item2);
            vm._dispList = new ObservableCollection<KVOwner>();
            vm._nothingVisSub = new Subject<bool>(false);
            // Each division reads as ("Exchange" + "DivisionName", "Exchange").
            vm.exNameParser = jparser.Bind<string, Tuple<string, string>>(atAs<string>("Exchange", new SymbolChangeHelpers.JTokenToInvariantText()), new SymbolChangeHelpers.DivisionNameParser());
            var pick = ModelCommonUtil.updatablePickSub<ChgSymApiT>(new SymbolChangeHelpers.ApiListGetter { @this = vm }, new SymbolChangeHelpers.ZeroIntFunc(), new SymbolChangeHelpers.PickSetSelectionForwarder(new SymbolChangeHelpers.ViewMessageForwarder(vm)));
            vm._apiPickSub = pick.Item1;
            vm._apiPickBtn = new ModelCommonUtil.OPTBtnVM(pick.Item2, pick.Item3);
            CommonExtensions.AddToObservable<Tuple<string, ChgSymApiT>>(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<Tuple<string, ChgSymApiT>>, Tuple<string, ChgSymApiT>>(new SymbolChangeHelpers.ChangedEventSubscriber(vm._apiPickSub), new SymbolChangeHelpers.ChangedEventUnsubscriber(vm._apiPickSub), new SymbolChangeHelpers.ChangedHandlerFactory()),
                new SymbolChangeHelpers.ApiTypeChangeHandler { @this = vm });
        }

        internal static FSharpList<Tuple<string, ChgSymApiT>> apis(params Tuple<string, ChgSymApiT>[] xs) => ListModule.OfArray(xs);
        internal static Tuple<string, ChgSymApiT> api(string name, ChgSymApiT t) => new Tuple<string, ChgSymApiT>(name, t);
    }

    /// <summary>Changed symbols of the Japanese market; rows title their code "銘柄コード".</summary>
    [Serializable]
    public class ChangedSymbolVMJp : ChangedSymbolVMBase
    {
        public ChangedSymbolVMJp()
        {
            ChangedSymbolVMInit.init(this, SecT.Kabushiki, "銘柄コード", "", ChangedSymbolVMInit.apis(
                ChangedSymbolVMInit.api("新規上場", ChgSymApiT.IPO),
                ChangedSymbolVMInit.api("市場変更", ChgSymApiT.ExTran),
                ChangedSymbolVMInit.api("ファイナンス", ChgSymApiT.Finance),
                ChangedSymbolVMInit.api("安定操作", ChgSymApiT.Stable),
                ChangedSymbolVMInit.api("合併", ChgSymApiT.Mergered),
                ChangedSymbolVMInit.api("株式分割・併合", ChgSymApiT.Capital),
                ChangedSymbolVMInit.api("単元株変更", ChgSymApiT.ChangedUnit),
                ChangedSymbolVMInit.api("上場市場変更", ChgSymApiT.Listing),
                ChangedSymbolVMInit.api("上場廃止", ChgSymApiT.ListSuspension),
                ChangedSymbolVMInit.api("売買停止", ChgSymApiT.ListDelay),
                ChangedSymbolVMInit.api("商号変更", ChgSymApiT.BizName),
                ChangedSymbolVMInit.api("監理・整理", ChgSymApiT.Supervis)));
        }
    }

    /// <summary>Changed symbols of the US market; rows title their code "ティッカー".</summary>
    [Serializable]
    public class ChangedSymbolVMUs : ChangedSymbolVMBase
    {
        public ChangedSymbolVMUs()
        {
            ChangedSymbolVMInit.init(this, SecT.US_Kabushiki, "ティッカー", "", ChangedSymbolVMInit.apis(
                ChangedSymbolVMInit.api("新規上場", ChgSymApiT.IPO),
                ChangedSymbolVMInit.api("上場廃止", ChgSymApiT.Delist),
                ChangedSymbolVMInit.api("社名変更", ChgSymApiT.BizName),
                ChangedSymbolVMInit.api("ティッカー変更", ChgSymApiT.CodeChange),
                ChangedSymbolVMInit.api("株式分割・併合", ChgSymApiT.Capital),
                ChangedSymbolVMInit.api("スピンオフ", ChgSymApiT.SpinOff),
                ChangedSymbolVMInit.api("配当", ChgSymApiT.DivStocks),
                ChangedSymbolVMInit.api("合併", ChgSymApiT.NewMergered)));
        }
    }

    /// <summary>The CFD rate list screen (CfdRateSymbolList tab), a general symbol list like CFDSymbolListVM.</summary>
    [Serializable]
    public class CfdRateSymbolListVM : GeneralSymbolListVMBase
    {
        /// <summary>The CFD rates of the market tab (CfdRateSymbolList, every field); a tapped row opens its chart.</summary>
        public CfdRateSymbolListVM()
            : base("CfdRateSymbolList", new Trading.Orders.SymbolListHelpers.NavToChartHandlerD(), false, "", "", false) { }
    }
}
