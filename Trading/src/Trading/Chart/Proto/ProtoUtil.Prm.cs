using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart.Proto
{
    public static partial class Util
    {
        /// <summary>
        /// The indicator info with the caller's settings applied: the parameters in prms, with the
        /// info's own for keys prms leaves out; each series named in serIsOn is switched on or off,
        /// and the i-th scale line takes the i-th value of scaleLineVs. What the lists do not name
        /// stays as it was, so empty lists change nothing.
        /// </summary>
        public static IndicatorInfo applyPrmToIndiInfo(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, FSharpList<Tuple<string, bool>> serIsOn, FSharpList<double> scaleLineVs, IndicatorInfo ii)
        {
            // The caller's parameters, then the info's own for any key the caller left out (the
            // catalogue's infos carry none, so the calculation reads the caller's).
            var newPrms = ListModule.Append(prms, ListModule.Filter(FSharpFunc<Tuple<string, Tuple<object, TypeOfValue>>, bool>.FromConverter(p =>
                !ListModule.Exists(FSharpFunc<Tuple<string, Tuple<object, TypeOfValue>>, bool>.FromConverter(q => q.Item1 == p.Item1), prms)), ii.Params));
            var newPlots = ListModule.Map(FSharpFunc<SeriesPlotInfo, SeriesPlotInfo>.FromConverter(sp =>
            {
                var given = ListModule.TryFind(FSharpFunc<Tuple<string, bool>, bool>.FromConverter(s => s.Item1 == sp.Name), serIsOn);
                return given != null ? new SeriesPlotInfo(sp.BindSeriesKeys, sp.Plot, given.Value.Item2, sp.Name) : sp;
            }), ii.SeriesPlots);
            var newLines = ListModule.MapIndexed(FSharpFunc<int, FSharpFunc<ScaleLine, ScaleLine>>.FromConverter(i => FSharpFunc<ScaleLine, ScaleLine>.FromConverter(sl =>
                i < scaleLineVs.Length ? new ScaleLine(scaleLineVs[i], sl.Enable, sl.LineType, sl.Width, sl.ColorF) : sl)), ii.ScaleLines);
            return new IndicatorInfo(ii.Key, ii.CalcKey, ii.DisplayName, ii.SourceType, newPrms, ii.ParamInfos, newPlots, newLines, ii.Area, ii.AxisPolicy, ii.DecimalNum);
        }

        /// <summary>
        /// The calc node with the caller's settings applied to its indicator info; the calculation
        /// is rebuilt from the new parameters.
        /// </summary>
        public static CalcNode applyPrmToCalcNode(FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> prms, FSharpList<Tuple<string, bool>> serIsOn, FSharpList<double> scaleLineVs, CalcNode cNode)
        {
            IndicatorInfo ii = applyPrmToIndiInfo(prms, serIsOn, scaleLineVs, cNode.IndicatorInfo);
            ProcessorBase.CalculateSet cs = cNode.CalculateSet;
            var newCs = new ProcessorBase.CalculateSet(cs.ParamsToCalcI.Invoke(ii.Params), cs.ParamsToCalcI);
            return new CalcNode(cNode.Id, ii, cNode.AxisInfo, newCs, cNode.CalcNodeList);
        }

        /// <summary>
        /// The view property of a chart that sets none of its own: no extra renderers, no extra
        /// mouse handlers, linear scale.
        /// </summary>
        public static ViewProperty defaultViewProp<a, b>(Chart chart, a kvMap, b uiIntera, FSharpFunc<string, Color> colorF)
        {
            return ViewProperty.Empty;
        }
    }
}
