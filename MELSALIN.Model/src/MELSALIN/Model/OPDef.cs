using MELSALIN.Common;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// AutoOpen makes nullSub reachable from F# code that opens MELSALIN.Model, with no OPDef
    /// prefix.
    /// </summary>
    [Microsoft.FSharp.Core.AutoOpen]
    public static class OPDef
    {
        /// <summary>
        /// Each get returns OrderParserCache.StatusSubject, so every caller shares that one
        /// subject.
        /// </summary>
        public static CommonUtil.Subject<string> nullSub
        {
            get { return OrderParserCache.StatusSubject; }
        }
    }
}
