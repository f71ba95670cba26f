/*
 * Checks whether a key-value owner's remaining quantity exceeds its held quantity, reading both
 * from text values.
 */
using System;

namespace MELSALIN.Model
{
    public static class PositionDetaliUtil
    {
        public static Boolean isCanHensai(IKVOwner kv)
        {
            decimal LeavesQty;
            var isLeavesQty_decimal = Decimal.TryParse(kv.KeyValues["LeavesQty"], out LeavesQty);
            decimal HoldQty;
            var isHoldQty_decimal = Decimal.TryParse(kv.KeyValues["HoldQty"], out HoldQty);
            if (isLeavesQty_decimal && isHoldQty_decimal)
            {
                // Must be strictly positive: LeavesQty 10 with HoldQty 10 gives 0, so false.
                return LeavesQty - HoldQty > 0;
            }
            // If either value fails to parse, this logs an error and returns false instead of
            // throwing.
            Common.Log.logF.Invoke(Common.Log.LogType.LTERR, "LeavesQty or HoldQty is not decimal.");
            return false;
        }
    }
}
