/*
 * Helpers for chart views. They convert between absolute values and percentages of a data node's
 * last value, where a missing or zero last value gives NaN or false. They pick the y range and
 * drawing rectangle according to the loupe mode, and sort a renderer list into three priority
 * lists. They also build the y-axis and sub-label renderers as F# closures. Several builders pass
 * the shared MinMax reference cell along, not its current value.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using static Trading.Chart.BaseTypes;
using MisaNo.UI.Primitive;
using MisaNo.UI;
using static MisaNo.Util.Util;
using Tuple = System.Tuple;
using AreaRenderer = Microsoft.FSharp.Core.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>>;

namespace Trading.Chart
{
    public static partial class ViewCoreUtil
    {
        /// <summary>
        /// Gives v as a percentage of the node's last value. With a last value of 50, v = 75 gives
        /// 150. Returns NaN when there is no last value or it is zero, so no division by zero takes
        /// place.
        /// </summary>
        public static double vToRelativeV(SymbolDataNode dNode, double v)
        {
            {
                var matchValue = dNode.lastValueRef.contents;
                if (matchValue != null)
                {
                    if (matchValue.Value != 0.0)
                    {
                        var c = matchValue.Value;
                        return (((v / c)) * 100.0);
                    }
                    else
                    {
                        return Double.NaN;
                    }
                }
                else
                {
                    return Double.NaN;
                }
            }
        }

        /// <summary>
        /// Inverse of vToRelativeV: rV = 150 with a last value of 50 gives 75. It returns NaN in
        /// the same cases, so the two conversions fail together even though multiplying by zero
        /// would not.
        /// </summary>
        public static double relativeVToV(SymbolDataNode dNode, double rV)
        {
            {
                var matchValue = dNode.lastValueRef.contents;
                if (matchValue != null)
                {
                    if (matchValue.Value != 0.0)
                    {
                        var c = matchValue.Value;
                        return ((rV / 100.0) * c);
                    }
                    else
                    {
                        return Double.NaN;
                    }
                }
                else
                {
                    return Double.NaN;
                }
            }
        }

        /// <summary>
        /// Both halves of the pair are built from the same node.
        /// </summary>
        public static TransformPair<double, double> relativeYTransP(SymbolDataNode dNode)
        {
            return new TransformPair<double, double>(new RelativeValueMapper(dNode), new DataNodeValueFunc(dNode));
        }

        /// <summary>
        /// True exactly when a nonzero last value exists, which are the only cases where the two
        /// conversions above return a number.
        /// </summary>
        public static bool relativeIsValid(SymbolDataNode dNode)
        {
            {
                var matchValue = dNode.lastValueRef.contents;
                if (matchValue != null)
                {
                    if (matchValue.Value != 0.0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Each read forwards to the generator held by App.Charting.ViewCoreHelpers.
        /// </summary>
        public static IdGen areaInfoIdGen
        {
            get
            {
                return App.Charting.ViewCoreHelpers.IdGenerator;
            }
        }

        /// <summary>
        /// loupeF is invoked on every call, so the mode is read fresh each time. In LoupeXY mode
        /// the y range is the third item of the loupe payload and the area's full bounds are used.
        /// Otherwise the range cell's current value and toTransRect's rectangle are used.
        /// </summary>
        public static Tuple<MinMax, RectangleF> toParam(FSharpFunc<Unit, LoupeType> loupeF, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo)
        {
            var matchValue = loupeF.Invoke(null);
            if (matchValue.IsLoupeXY)
            {
                var yMinMax = ((LoupeType.LoupeXY)matchValue).item.Item3;
                return new Tuple<MinMax, RectangleF>(yMinMax, aInfo.Bounds);
            }
            else
            {
                return new Tuple<MinMax, RectangleF>(minMaxRef.contents, toTransRect(aInfo));
            }
        }

        public static Tuple<FSharpList<AreaRenderer>, FSharpList<AreaRenderer>, FSharpList<AreaRenderer>> renderersToF(FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTrans, FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTrans, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, FSharpList<Tuple<Renderer, bool, RendererPriority>> rList)
        {
            var empty = FSharpList<AreaRenderer>.Empty;
            var initial = new Tuple<FSharpList<AreaRenderer>, FSharpList<AreaRenderer>, FSharpList<AreaRenderer>>(empty, empty, empty);
            // Each (renderer, flag, priority) entry becomes an area renderer paired with its
            // priority, and the fold then splits these into three lists starting from the empty
            // triple.
            var selected = ListModule.Map<Tuple<Renderer, bool, RendererPriority>, Tuple<AreaRenderer, RendererPriority>>(new RendererSelector(toXYTrans, toYTrans, yTransP, minMaxRef), rList);
            var partitioned = ListModule.Fold<Tuple<AreaRenderer, RendererPriority>, Tuple<FSharpList<AreaRenderer>, FSharpList<AreaRenderer>, FSharpList<AreaRenderer>>>(new ReducePriorityLists(), initial, selected);
            // Each of the three folded lists is reversed once before being returned.
            return new Tuple<FSharpList<AreaRenderer>, FSharpList<AreaRenderer>, FSharpList<AreaRenderer>>(
                ListModule.Reverse(partitioned.Item1),
                ListModule.Reverse(partitioned.Item2),
                ListModule.Reverse(partitioned.Item3));
        }

        /// <summary>
        /// Wraps f together with the data state function. BuildYAxisRenderer sends its result
        /// through here.
        /// </summary>
        internal static AreaRenderer WithDataState(FSharpFunc<Unit, ViewDataState> _dataStateF, AreaRenderer f)
        {
            return new DataStateRenderer(_dataStateF, f);
        }

        internal static AreaRenderer BuildYAxisRenderer(FSharpFunc<Unit, ViewDataState> _dataStateF, IChartStyle style, FSharpRef<MinMax> minMaxRef, FSharpOption<int> decsOpt, FSharpRef<double> yLblWRef, FSharpFunc<double, double> yInterToLblV, FSharpFunc<double, double> lblVToYInter, FSharpFunc<AreaInfo, FSharpFunc<double, double>> aInfoToYInterToUI, bool isMain, FSharpFunc<Unit, double> addXF)
        {
            var yAxisEnable = style.YAxisEnable;
            // The label space is copied out of its reference cell when the renderer is built, so
            // later changes to that cell do not reach this renderer.
            double _yLblH = Environment._mainLabelSpace.contents;
            // The tuple order is label conversion, its inverse, then the per-area mapping to UI
            // coordinates; BuildSubLabelRenderer fills the same slots.
            Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>> yTransFs = new Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>>(yInterToLblV, lblVToYInter, aInfoToYInterToUI);
            return WithDataState(_dataStateF, new YAxisDrawer(style, minMaxRef, decsOpt, yLblWRef, isMain, addXF, yAxisEnable, _yLblH, yTransFs));
        }

        /// <summary>
        /// The returned closure gets a YTransform for a given AreaInfo from the transform pair and
        /// the range cell.
        /// </summary>
        internal static FSharpFunc<AreaInfo, YTransform> CreateYTransform(TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef)
        {
            return new YTransformClosure(yTransP, minMaxRef);
        }

        /// <summary>
        /// If any scale line in scaleLineList passes the existence check, only those lines are drawn.
        /// Otherwise the cse terms are labelled like a normal y axis.
        /// </summary>
        internal static AreaRenderer BuildSubLabelRenderer(IChartStyle style, FSharpList<FSharpRef<double>> yLblWRefs, FSharpRef<MinMax> minMaxRef, FSharpFunc<AreaInfo, YTransform> aInfoToYTrans, CalcNode c, Unit unitVar0)
        {
            FSharpList<ScaleLine> _scaleLines;
            if (ListModule.Exists<ScaleLine>(new ScaleLineExists(), c.nodeIndicatorInfo.scaleLineList))
            {
                // The whole scale line list is handed on, not only the entries that passed the
                // check.
                _scaleLines = c.nodeIndicatorInfo.scaleLineList;
                // Head throws on an empty list, so callers must supply at least one label width
                // cell.
                var _yLblWRef = yLblWRefs.Head;
                return new ScaleLineRenderer(style, aInfoToYTrans, _scaleLines, _yLblWRef);
            }
            else
            {
                var _renderYScale = style.YAxisEnable;
                var _yLblWRef = yLblWRefs.Head;

                var _subTerms = c.nodeIndicatorInfo.decimalNumValue;
                // Copied when the renderer is built, like the main label space in
                // BuildYAxisRenderer.
                double _yLblH = Environment._subLabelSpace.contents;
                // Here the x offset function is fixed to ZeroOffset, whereas BuildYAxisRenderer
                // takes it from the caller.
                FSharpFunc<Unit, double> _addXF = new ZeroOffset();
                // The reverse function fills the value-to-label slot and the forward function the
                // label-to-value slot, in the order BuildYAxisRenderer uses.
                var _yTextRotate = Utils.normalYTrans.reverseFunction;
                var _yTextRotateWinV = Utils.normalYTrans.forwardFunction;
                // Adapts the per-area YTransform builder to the per-area function slot of the
                // tuple.
                FSharpFunc<AreaInfo, FSharpFunc<double, double>> _yInterToUI = new AreaYTransform(aInfoToYTrans);
                Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>> _yTransFs = new Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>>(_yTextRotate, _yTextRotateWinV, _yInterToUI);
                // Unlike BuildYAxisRenderer, this result is not wrapped by WithDataState.
                return new SubLabelRenderer(style, minMaxRef, _renderYScale, _yLblWRef, _subTerms, _yLblH, _addXF, _yTransFs);
            }
        }
    }
}
