/*
 * Builds the execution condition part of an order panel on top of a GenPriceRepVM: a four-way
 * OrderType choice with its buttons, plus a handler that updates which buttons are enabled
 * whenever the price part's Sasi/Nari selection changes. Construction order matters: vm must
 * already hold its ptSub, and ptOrdTSub and ptOrdTBVMs are assigned before the handler is
 * attached, so they are already set on the instance the handler receives. The security type,
 * account type and side are given only to the handler and are not kept as fields of this class.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using MELSALIN.Common;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.ObjectType)]
    public class OrderTypeVM
    {
        internal GenPriceRepVM vm;

        internal CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> ptOrdTSub;

        internal FSharpList<ModelCommonUtil.OPTBtnVM> ptOrdTBVMs;

        /// <summary>
        /// The price part vm and the execution condition buttons (ザラ場, 寄り, 引け, 不成) starting
        /// at ザラ場. Which conditions stay enabled follows vm's price type, the security type,
        /// and for a NISA buy the account type (ReplaceOrderHelpers.OrdTypeEnabler).
        /// </summary>
        public OrderTypeVM(GenPriceRepVM vm, BaseDef.SecT secT, BaseDef.AccountType accountType, BaseDef.Side side)
        {
            this.vm = vm;
            // zaraba is both the first list entry and the initial choice given to toChoiceBtnVM2,
            // so the first button starts selected.
            FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType> zaraba = FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice1Of4(BaseDef.OrderType.Zaraba);
            // Each choice case maps to one OrderType in button order: Choice1Of4 is Zaraba,
            // Choice2Of4 Yori, Choice3Of4 Hike and Choice4Of4 Hunari; code that matches on the
            // case relies on this mapping.
            Tuple<CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>>, FSharpList<ModelCommonUtil.OPTBtnVM>> ordT = OPanelUtil.toChoiceBtnVM2(OPanelUtil.asNVE(ListModule.OfArray(new[] {
                Tuple.Create(ChoiceSType.NewS("ザラ場"), zaraba),
                Tuple.Create(ChoiceSType.NewS("寄り"), FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice2Of4(BaseDef.OrderType.Yori)),
                Tuple.Create(ChoiceSType.NewS("引け"), FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice3Of4(BaseDef.OrderType.Hike)),
                Tuple.Create(ChoiceSType.NewS("不成"), FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>.NewChoice4Of4(BaseDef.OrderType.Hunari)) })), zaraba);
            ptOrdTSub = ordT.Item1;
            ptOrdTBVMs = ordT.Item2;
            // Wraps vm.ptSub as an event through add and remove handler delegates and attaches an
            // OrdTypeEnabler that holds this instance with secT, accountType and side, so every
            // later change of the price selection goes through that handler.
            Microsoft.FSharp.Control.CommonExtensions.AddToObservable(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<Microsoft.FSharp.Control.FSharpHandler<FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>, FSharpChoice<ModelCommonUtil.Sasi, ModelCommonUtil.Nari>>(
                    new global::Trading.Orders.ReplaceOrderHelpers.SjChangedAddHandler(vm.ptSub), new global::Trading.Orders.ReplaceOrderHelpers.SjChangedRemoveHandler(vm.ptSub), new global::Trading.Orders.ReplaceOrderHelpers.SjChangedHandlerFactory()),
                new global::Trading.Orders.ReplaceOrderHelpers.OrdTypeEnabler { @this = this, secT = secT, AccountType = accountType, side = side });
        }

        public GenPriceRepVM VM => vm;

        public CommonUtil.Subject<FSharpChoice<BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType, BaseDef.OrderType>> OrdTSub => ptOrdTSub;

        public FSharpList<ModelCommonUtil.OPTBtnVM> OrdTBtnVMs => ptOrdTBVMs;
    }
}
