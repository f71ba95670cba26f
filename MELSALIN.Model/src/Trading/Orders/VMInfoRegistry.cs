/*
 * Stores the key-to-VMInfo map that VMInfoUtil reads and replaces, starting empty.
 */
using Microsoft.FSharp.Collections;
using MELSALIN.Model;

namespace Trading.Orders
{
    internal static class VMInfoRegistry
    {
        internal static FSharpMap<string, VMInfo> VMInfoByKey = MapModule.Empty<string, VMInfo>();
        internal static int LoadedCount;
    }
}
