/*
 * Supplies the chart's current main-area bounds as an F# function, reading core._mAInfo.Bounds on
 * every call so the result follows layout changes.
 */
namespace App.Charting
{
    using Trading.Chart;
    using MisaNo.UI.Primitive;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class AreaRectProvider : FSharpFunc<Unit, RectangleF>
        {
            public PFView @this;

            public override RectangleF Invoke(Unit unitVar0)
            {
                return this.@this.core._mAInfo.Bounds;
            }
        }
    }
}
