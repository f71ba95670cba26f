/*
 * Returns the view core by calling the view's _vCore method on each invocation and ignores the
 * unit argument.
 */
namespace App.Charting
{
    using Trading.Chart;
    using Trading.SeriesData;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class ViewCoreProvider : FSharpFunc<Unit, ViewCore<ChDatum>>
        {
            public PFView @this;

            public override ViewCore<ChDatum> Invoke(Unit a)
            {
                return this.@this._vCore();
            }
        }
    }
}
