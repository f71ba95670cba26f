/*
 * Holds one static CheckBuilder and a zero-initialised mutable counter, both visible
 * assembly-wide.
 */
using MELSALIN.Model;

namespace Trading.Orders
{
    static class SharedCheckState
    {
        internal readonly static orderChkUtil.CheckBuilder Builder = new MELSALIN.Model.orderChkUtil.CheckBuilder();
        internal static int Sequence = 0;
    }
}
