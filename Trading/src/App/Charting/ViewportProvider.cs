/*
 * Wraps PFView's _vPort field as a parameterless F# function, giving callers the viewport on
 * demand instead of one value captured once.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class ViewportProvider : FSharpFunc<Unit, Viewport>
        {
            public PFView @this;
            internal ViewportProvider(PFView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Reads _vPort at call time so viewport updates are seen.
            /// </summary>
            public override Viewport Invoke(Unit unitVar0)
            {
                // The Unit argument is ignored; the result depends only on the field.
                return this.@this._vPort;
            }
        }
    }
}
