using System;
using System.Collections;
using Microsoft.FSharp.Core;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace MELSALIN.Model
{
    // Members of the RepUtil module that its pieces call but that stand in none of them: the
    // later half of ReplacePanelSaveData's structural comparison, equality and hash (fields in
    // declaration order) and the price step of a replace.
    public static partial class RepUtil
    {
        /// <summary>The new limit price goes into the replace only when it differs from the order's price.</summary>
        public static OrderUtil.Replace repPriceNeedBe(decimal orgPrice, decimal price, BaseDef.OrderType ordT, OrderUtil.Replace rep)
        {
            if (orgPrice == price)
                return rep;
            return OrderUtil.repPrice(price, ordT, rep);
        }

        private static int CmpRest(IComparer comp, ReplacePanelSaveData a, ReplacePanelSaveData b)
        {
            int n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st2Opt, b.st2Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st3Opt, b.st3Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st4Opt, b.st4Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.st5Dr4Opt, b.st5Dr4Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr1Opt, b.dr1Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr2Opt, b.dr2Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr3Opt, b.dr3Opt)) != 0) return n;
            if ((n = HashCompare.GenericComparisonWithComparerIntrinsic(comp, a.dr5Opt, b.dr5Opt)) != 0) return n;
            return a.omitConfirm == b.omitConfirm ? 0 : (a.omitConfirm ? 1 : -1);
        }

        /// <summary>st2Opt through omitConfirm, after an st1Opt result that tied or was positive.</summary>
        internal static int CompareTo(ReplacePanelSaveData _this, ReplacePanelSaveData obj, int st1Result, Unit unitVar)
        {
            return st1Result > 0 ? st1Result : CmpRest(LanguagePrimitives.GenericComparer, _this, obj);
        }

        internal static int CompareTo(IComparer comp, ReplacePanelSaveData _this, ReplacePanelSaveData obj, int st1Result, Unit unitVar)
        {
            return st1Result > 0 ? st1Result : CmpRest(comp, _this, obj);
        }

        /// <summary>The hash of all the fields, folded from the last to the first.</summary>
        internal static int ComputeReplaceSaveHash(IEqualityComparer comp, ReplacePanelSaveData _this, Unit unitVar)
        {
            int num = 0;
            num = -1640531527 + ((_this.omitConfirm ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr5Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr3Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr2Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.dr1Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st5Dr4Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st4Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st3Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st2Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.st1Opt) + ((num << 6) + (num >> 2)));
            num = -1640531527 + ((_this.changeSJ ? 1 : 0) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (HashCompare.GenericHashWithComparerIntrinsic(comp, _this.numOpt) + ((num << 6) + (num >> 2)));
            return num;
        }

        /// <summary>st2Opt through omitConfirm under the given comparer.</summary>
        internal static bool EqualsReplaceSaveRest(ReplacePanelSaveData _this, ReplacePanelSaveData obj, IEqualityComparer comp, Unit unitVar)
        {
            return HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st2Opt, obj.st2Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st3Opt, obj.st3Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st4Opt, obj.st4Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.st5Dr4Opt, obj.st5Dr4Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr1Opt, obj.dr1Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr2Opt, obj.dr2Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr3Opt, obj.dr3Opt)
                && HashCompare.GenericEqualityWithComparerIntrinsic(comp, _this.dr5Opt, obj.dr5Opt)
                && _this.omitConfirm == obj.omitConfirm;
        }

        /// <summary>st1Opt through omitConfirm (the typed Equals checks st1Opt here).</summary>
        internal static bool EqualsReplaceSaveRest(ReplacePanelSaveData _this, ReplacePanelSaveData obj, Unit unitVar)
        {
            return HashCompare.GenericEqualityERIntrinsic(_this.st1Opt, obj.st1Opt)
                && EqualsReplaceSaveRest(_this, obj, LanguagePrimitives.GenericEqualityERComparer, null);
        }
    }
}
