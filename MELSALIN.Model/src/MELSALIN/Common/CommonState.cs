using System;
using MELSALIN.Common;

// The values of MELSALIN.Common.CommonUtil that are built once (its module-level lets); CommonUtil
// reads them from here, as the other modules read theirs from the holders in Trading.Orders.
namespace Trading.Orders
{
    internal static class CommonState
    {
        internal static readonly IDisposable Subscription = new CommonUtil.NoOpDisposable();

        internal static readonly string Label = "\n";

        internal static readonly CommonUtil.OptionBuilder Options = new CommonUtil.OptionBuilder();

        internal static readonly CommonUtil.CheckBuilder Checks = new CommonUtil.CheckBuilder();
    }
}
