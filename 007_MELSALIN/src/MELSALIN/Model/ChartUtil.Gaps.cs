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
        /// <summary>
        /// One indicator parameter as the settings screen edits it: its bounds and step (from
        /// ChPrmProp), the value in use (saved, else default) and the default it resets to.
        /// </summary>
        [Serializable]
        public sealed class ChPrmInfo
        {
            internal readonly double minValue;
            internal readonly double maxValue;
            internal readonly double stepValue;
            internal readonly double currentValue;
            internal readonly double initialValue;

            public ChPrmInfo(double minValue, double maxValue, double stepValue, double currentValue, double initialValue)
            {
                this.minValue = minValue;
                this.maxValue = maxValue;
                this.stepValue = stepValue;
                this.currentValue = currentValue;
                this.initialValue = initialValue;
            }

            public double Min => this.minValue;

            public double Max => this.maxValue;
        }

        /// <summary>
        /// (parameter key, info) from one entry of toMixedIndPrms: (property, value in use, default).
        /// </summary>
        internal static Tuple<string, ChPrmInfo> ToPrmInfo(ChPrmProp p, double value, double defValue)
        {
            return new Tuple<string, ChPrmInfo>(p.Key, new ChPrmInfo(p.Min, p.Max, p.Step, value, defValue));
        }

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
