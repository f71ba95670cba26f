/*
 * Projects a _values entry to its timestamp: from the (bool, DateTime, decimal, decimal, int)
 * tuple it returns the second item and ignores the rest.
 */
namespace App.Charting
{
    using System;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class TupleDateTimeSelector : FSharpFunc<Tuple<bool, DateTime, decimal, decimal, int>, DateTime>
        {
            internal TupleDateTimeSelector()
            {
            }

            public override DateTime Invoke(Tuple<bool, DateTime, decimal, decimal, int> tupledArg)
            {
                DateTime time = tupledArg.Item2;
                return time;
            }
        }
    }
}
