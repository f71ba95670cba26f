using System;
using System.Collections;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace MELSALIN.Model
{
    // The later halves of the records' structural comparison and equality, which the pieces call
    // but which stand in none of them. Fields follow the records' declaration order.
    public static partial class OrderUtil
    {
        private static int Cmp<T>(IComparer comp, T a, T b)
        {
            return HashCompare.GenericComparisonWithComparerIntrinsic<T>(comp, a, b);
        }

        private static int Chain(params Func<int>[] steps)
        {
            foreach (var step in steps)
            {
                int n = step();
                if (n != 0)
                    return n;
            }
            return 0;
        }

        /// <summary>Order: cashMargin through orderRoute, after a side result that tied or was positive.</summary>
        internal static int CompareOrderWithComparerRest(IComparer comp, Order _this, Order obj, int sideResult, Unit unitVar)
        {
            if (sideResult > 0)
                return sideResult;
            return Chain(
                () => Cmp(comp, _this.cashMargin, obj.cashMargin),
                () => Cmp(comp, _this.marginTradeType, obj.marginTradeType),
                () => Cmp(comp, _this.orderType, obj.orderType),
                () => Cmp(comp, _this.priceType, obj.priceType),
                () => Cmp(comp, _this.price2, obj.price2),
                () => Cmp(comp, _this.quantity, obj.quantity),
                () => Cmp(comp, _this.closePositionOpt, obj.closePositionOpt),
                () => Cmp(comp, _this.triggerOpt, obj.triggerOpt),
                () => Cmp(comp, _this.timeTriggerOpt, obj.timeTriggerOpt),
                () => Cmp(comp, _this.uTurnOpt, obj.uTurnOpt),
                () => Cmp(comp, _this.timeInForce, obj.timeInForce),
                () => Cmp(comp, _this.expireDay, obj.expireDay),
                () => Cmp(comp, _this.closePositionIdsOpt, obj.closePositionIdsOpt),
                () => Cmp(comp, _this.accountType, obj.accountType),
                () => Cmp(comp, _this.orderRoute, obj.orderRoute));
        }

        /// <summary>Order: quantity through orderRoute.</summary>
        internal static bool OrderEqualsRest(Order _this, Order obj, Unit unitVar)
        {
            return _this.quantity == obj.quantity
                && HashCompare.GenericEqualityERIntrinsic(_this.closePositionOpt, obj.closePositionOpt)
                && HashCompare.GenericEqualityERIntrinsic(_this.triggerOpt, obj.triggerOpt)
                && HashCompare.GenericEqualityERIntrinsic(_this.timeTriggerOpt, obj.timeTriggerOpt)
                && HashCompare.GenericEqualityERIntrinsic(_this.uTurnOpt, obj.uTurnOpt)
                && _this.timeInForce == obj.timeInForce
                && _this.expireDay == obj.expireDay
                && HashCompare.GenericEqualityERIntrinsic(_this.closePositionIdsOpt, obj.closePositionIdsOpt)
                && _this.accountType == obj.accountType
                && _this.orderRoute == obj.orderRoute;
        }

        /// <summary>Replace: priceOpt through triggerOpt.</summary>
        internal static int CompareReplaceRest(Replace _this, Replace obj, Unit unitVar)
        {
            return CompareReplaceWithComparerRest(LanguagePrimitives.GenericComparer, _this, obj, null);
        }

        internal static int CompareReplaceWithComparerRest(IComparer comp, Replace _this, Replace obj, Unit unitVar)
        {
            return Chain(
                () => Cmp(comp, _this.priceOpt, obj.priceOpt),
                () => Cmp(comp, _this.priceTOpt, obj.priceTOpt),
                () => Cmp(comp, _this.qtyOpt, obj.qtyOpt),
                () => Cmp(comp, _this.ordRoute4, obj.ordRoute4),
                () => Cmp(comp, _this.triggerOpt, obj.triggerOpt));
        }

        /// <summary>BatchReplace: ordIds through triggerOpt (pass2 and execM are compared by the caller).</summary>
        internal static int CompareBatchReplace(BatchReplace _this, BatchReplace obj, Unit unitVar)
        {
            return CompareBatchReplaceWithComparer(LanguagePrimitives.GenericComparer, _this, obj, null);
        }

        internal static int CompareBatchReplaceWithComparer(IComparer comp, BatchReplace _this, BatchReplace obj, Unit unitVar)
        {
            return Chain(
                () => Cmp(comp, _this.ordIds, obj.ordIds),
                () => Cmp(comp, _this.commodity, obj.commodity),
                () => Cmp(comp, _this.ordTOpt, obj.ordTOpt),
                () => Cmp(comp, _this.tIForceOpt, obj.tIForceOpt),
                () => Cmp(comp, _this.priceOpt, obj.priceOpt),
                () => Cmp(comp, _this.priceTOpt, obj.priceTOpt),
                () => Cmp(comp, _this.qtyOpt, obj.qtyOpt),
                () => Cmp(comp, _this.ordRoute2, obj.ordRoute2),
                () => Cmp(comp, _this.triggerOpt, obj.triggerOpt));
        }

        /// <summary>BatchReplace: ordIds through triggerOpt under the given comparer.</summary>
        internal static bool BatchReplaceEqualsWithComparer(BatchReplace _this, BatchReplace obj, IEqualityComparer comp, Unit unitVar)
        {
            return HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.ordIds, obj.ordIds)
                && _this.commodity == obj.commodity
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.ordTOpt, obj.ordTOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.tIForceOpt, obj.tIForceOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.priceOpt, obj.priceOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.priceTOpt, obj.priceTOpt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.qtyOpt, obj.qtyOpt)
                && _this.ordRoute2 == obj.ordRoute2
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.triggerOpt, obj.triggerOpt);
        }

        /// <summary>BatchReplace: execM, then ordIds through triggerOpt (pass2 is checked by the caller).</summary>
        internal static bool BatchReplaceEquals(BatchReplace _this, BatchReplace obj, Unit unitVar)
        {
            return _this.execM == obj.execM
                && BatchReplaceEqualsWithComparer(_this, obj, LanguagePrimitives.GenericEqualityERComparer, null);
        }
    }
}
