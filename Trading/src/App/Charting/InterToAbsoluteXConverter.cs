/*
 * Wraps an inter coordinate into an AbsoluteX of the IndAbX case, pairing it with the current
 * system day, which is fetched from Environment._systemDayF on every call.
 */
namespace App.Charting
{
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class InterToAbsoluteXConverter : FSharpFunc<double, AbsoluteX>
        {
            internal InterToAbsoluteXConverter()
            {
            }

            public override AbsoluteX Invoke(double i)
            {
                return AbsoluteX.NewIndAbX(i, Trading.Chart.Environment._systemDayF.contents.Invoke(null));
            }
        }
    }
}
