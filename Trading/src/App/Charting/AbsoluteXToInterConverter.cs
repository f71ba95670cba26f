/*
 * Wraps Utils.indAbToInter as an F# function object from AbsoluteX to a double inter position, so
 * it can be passed wherever FSharpFunc<AbsoluteX, double> is expected.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class AbsoluteXToInterConverter : FSharpFunc<AbsoluteX, double>
        {
            /// <summary>
            /// Holds no state, so any instance gives the same results.
            /// </summary>
            internal AbsoluteXToInterConverter()
            {
            }

            /// <summary>
            /// Delegates to Utils.indAbToInter; the inverse is InterToAbsoluteXConverter.
            /// </summary>
            public override double Invoke(AbsoluteX abX)
            {
                return Utils.indAbToInter(abX);
            }
        }
    }
}
