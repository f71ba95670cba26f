/*
 * Produces a reverse XY transform by applying the core's transform-set function to the current
 * main-area info and calling its factory, so each call reflects the bounds at that moment.
 */
namespace App.Charting
{
    using Trading.Chart;
    using static Trading.Chart.BaseTypes;
    using Trading.SeriesData;
    using Microsoft.FSharp.Core;

    internal static partial class PFViewHelpers
    {
        internal class TransformProvider : FSharpFunc<Unit, XYRevTransform>
        {
            public PFView @this;

            public override XYRevTransform Invoke(Unit unitVar0)
            {
                ViewCore<ChDatum> core = this.@this.core;
                return core._mATransSetF.Invoke(core._mAInfo).xyRevTransformFactory.Invoke(null);
            }
        }
    }
}
