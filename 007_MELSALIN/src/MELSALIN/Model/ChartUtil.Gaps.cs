using System;
using Microsoft.FSharp.Core;
using MisaNo.UI.Primitive;
using Trading.Chart;

// The bodies of ChartUtil closures whose pieces hold only their fields, written from their names
// and the sibling code (chartutilF.cs ind_color).
namespace MELSALIN.Model
{
    public static partial class ChartUtil
    {
        internal sealed partial class PlotColorSelector
        {
            /// <summary>
            /// Only line and bar plots carry a colour function; any other plot kind yields None.
            /// </summary>
            public override FSharpOption<FSharpFunc<Unit, Color>> Invoke(BaseTypes.SeriesPlotInfo serP)
            {
                if (serP.Plot.IsLinePlot)
                    return FSharpOption<FSharpFunc<Unit, Color>>.Some(((BaseTypes.SeriesPlot.LinePlot)serP.Plot).colorF);
                if (serP.Plot.IsBarPlot)
                    return FSharpOption<FSharpFunc<Unit, Color>>.Some(((BaseTypes.SeriesPlot.BarPlot)serP.Plot).colorF);
                return null;
            }
        }
    }
}
