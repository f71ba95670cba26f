/*
 * Builds the y-axis mappings and per-area draw callbacks of a chart as F# function objects, so F#
 * code can call them like ordinary curried functions. The closures hold shared mutable references
 * (the min/max reference and the offset reference) and read them only when invoked, so a callback
 * built once follows later updates to the visible range. Area geometry is not captured up front by
 * most of them: it arrives as AreaInfo at each call, and the callback builds a transform or draws
 * with it. Drawing work goes to IChartStyle or RenderUtil, and transform math goes to the
 * ViewCoreUtil helpers cfo, cfq, cfu, cfw, cfx and cfy. TransferSetFactory2 ties these together:
 * per area it bundles four deferred transform factories that share one from/to source and one
 * min/max reference.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
using MisaNo.UI;

using tu = System.Tuple<double,double>;

using mx = Trading.Chart.BaseTypes.MinMax;
namespace  Trading.Chart
{
    public static partial class ViewCoreUtil
    {
        /// <summary>
        /// Maps an area to a y-axis value-to-screen function. It holds no geometry of its own: each
        /// call passes the captured sources together with the given area to cfo and returns the ctp
        /// member of the result.
        /// </summary>
        internal class YScaleClosure : FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,Trading.Chart.BaseTypes.LoupeType> _loupeF;
            /// <summary>
            /// This is the same reference object the other closures built from one source hold, so
            /// a min/max written through it is seen by every one of them on their next call.
            /// </summary>
            public FSharpRef<mx> minMaxRef;
            public Trading.Chart.BaseTypes.TransformPair<double,double> mainYTransP;
            public override FSharpFunc<double,double> Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                // Nothing is cached, so each call rebuilds the mapping from the current contents
                // of the captured functions and of minMaxRef.
                return Trading.Chart.ViewCoreUtil.cfo(fromToF, _loupeF, mainYTransP, minMaxRef, aInfo).ctp;
            }
            internal YScaleClosure(FSharpFunc<Unit,tu> fromToF, FSharpFunc<Unit,Trading.Chart.BaseTypes.LoupeType> _loupeF, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.TransformPair<double,double> mainYTransP) : base()
            {
                this.fromToF = fromToF;
                this._loupeF = _loupeF;
                this.minMaxRef = minMaxRef;
                this.mainYTransP = mainYTransP;
            }
        }
        /// <summary>
        /// Produces the axis set for one area: a list holding a single entry with three parts,
        /// built from the captured parameters and the shared transform state.
        /// </summary>
        internal class LogAxisSetFactory<a> : FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpList<Tuple<FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>,FSharpOption<int>>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.ViewCoreBaseParam<a> param;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,Trading.Chart.BaseTypes.LoupeType> _loupeF;
            public FSharpRef<mx> minMaxRef;
            public Trading.Chart.BaseTypes.TransformPair<double,double> mainYTransP;
            public override FSharpList<Tuple<FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>,FSharpOption<int>>> Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                // This part is deferred. The closure keeps the captured sources and computes its
                // mapping only when it is later given an area.
                FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>> b = new Trading.Chart.ViewCoreUtil.YScaleClosure(fromToF, _loupeF, minMaxRef, mainYTransP);
                // This part is eager. cfq runs now, once per Invoke, with the area passed in, and
                // only its yUIToInterFunc is kept.
                Trading.Chart.BaseTypes.XYRevTransform c = Trading.Chart.ViewCoreUtil.cfq<a>(param, fromToF, _loupeF, mainYTransP, minMaxRef, aInfo);
                // Result shape: a one-element list of (screen-to-inter function for this area,
                // area-to-mapping closure, Some 3). The option value is passed on as it stands.
                return FSharpList<Tuple<FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>,FSharpOption<int>>>.Cons(new Tuple<FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>,FSharpOption<int>>(c.yUIToInterFunc, b, FSharpOption<int>.Some(3)), FSharpList<Tuple<FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>,FSharpOption<int>>>.Empty);
            }
            internal LogAxisSetFactory(Trading.Chart.ViewCoreBaseParam<a> param, FSharpFunc<Unit,tu> fromToF, FSharpFunc<Unit,Trading.Chart.BaseTypes.LoupeType> _loupeF, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.TransformPair<double,double> mainYTransP) : base()
            {
                this.param = param;
                this.fromToF = fromToF;
                this._loupeF = _loupeF;
                this.minMaxRef = minMaxRef;
                this.mainYTransP = mainYTransP;
            }
        }
        /// <summary>
        /// A three-argument closure that fixes only fromToF. The y transform pair, the min/max
        /// reference and the area are given at each call. Deriving from OptimizedClosures lets
        /// callers that have all three arguments invoke it in one step instead of through nested
        /// single-argument calls.
        /// </summary>
        internal class FromToTransformFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.TransformPair<double,double>,FSharpRef<mx>,Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.XYTransform>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public override Trading.Chart.BaseTypes.XYTransform Invoke(Trading.Chart.BaseTypes.TransformPair<double,double> yTransP, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                // Like the other factories here, it stores nothing between calls and delegates
                // fully to cfu.
                return Trading.Chart.ViewCoreUtil.cfu(fromToF, yTransP, minMaxRef, aInfo);
            }
            internal FromToTransformFactory(FSharpFunc<Unit,tu> fromToF) : base()
            {
                this.fromToF = fromToF;
            }
        }
        /// <summary>
        /// Builds a YTransform for an area from a transform pair and the shared min/max reference.
        /// The reference is read only when Invoke runs, not when the closure is built.
        /// </summary>
        internal class YTransformClosure : FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.YTransform>
        {
            public Trading.Chart.BaseTypes.TransformPair<double,double> yTransP;
            public FSharpRef<mx> minMaxRef;
            internal YTransformClosure(Trading.Chart.BaseTypes.TransformPair<double,double> yTransP, FSharpRef<mx> minMaxRef) : base()
            {
                this.yTransP = yTransP;
                this.minMaxRef = minMaxRef;
            }
            /// <summary>
            /// Values go to inter values through the pair; the current min/max of inter values
            /// spans the area from its bottom (min) to its top (max).
            /// </summary>
            public override Trading.Chart.BaseTypes.YTransform Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                // The current MinMax is read once here. Its InterMin and InterMax are then passed
                // as plain doubles, so the mapper built below keeps this call's range even if the
                // reference is replaced later. A newer range needs a new Invoke.
                mx minMax = minMaxRef.contents;
                // The forward side of the pair turns values into inter values; the mapper turns
                // inter values into screen y inside the area rectangle given by toTransRect; the
                // MinMax used is kept alongside.
                return new Trading.Chart.BaseTypes.YTransform(yTransP.Forward, new YInterToUIMapper(minMax.InterMin, minMax.InterMax, toTransRect(aInfo)), minMax);
            }
        }

        /// <summary>
        /// Linear map from an inter value to a screen y inside a rectangle whose y grows downward.
        /// Values between min and max land between Bottom and Top, and values outside that range
        /// fall outside the rectangle.
        /// </summary>
        internal class YInterToUIMapper : FSharpFunc<double, double>
        {
            /// <summary>
            /// The inter range the rectangle spans. The result is finite only when max differs from
            /// min, because the code divides by their difference.
            /// </summary>
            internal double min, max;
            internal MisaNo.UI.Primitive.RectangleF rect;
            internal YInterToUIMapper(double min, double max, MisaNo.UI.Primitive.RectangleF rect)
            {
                this.min = min; this.max = max; this.rect = rect;
            }
            public override double Invoke(double y)
            {
                // Example with Top 10, Height 100, min 0 and max 50: y 25 gives 10 + 100 - 0.5 *
                // 100 = 60, the middle. y 0 gives 110, the bottom edge, and y 50 gives 10, the top
                // edge.
                return rect.Top + rect.Height - (y - min) / (max - min) * rect.Height;
            }
        }
        /// <summary>
        /// Same three-argument shape as FromToTransformFactory, but it returns a YTransform and
        /// uses no from/to source.
        /// </summary>
        internal class IdentityTransformFactory : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.TransformPair<double,double>,FSharpRef<mx>,Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.YTransform>
        {
            public override Trading.Chart.BaseTypes.YTransform Invoke(Trading.Chart.BaseTypes.TransformPair<double,double> yTransP, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                // CreateYTransform is given the pair and the reference on every call and is then
                // applied to the area at once, so no partly applied function is kept between
                // calls.
                return Trading.Chart.ViewCoreUtil.CreateYTransform(yTransP, minMaxRef).Invoke(aInfo);
            }
            internal IdentityTransformFactory() : base()
            {
            }
        }
        /// <summary>
        /// Predicate used to pick scale lines: a line passes only when its enable flag is set.
        /// </summary>
        internal class ScaleLineExists : FSharpFunc<BaseTypes.ScaleLine,bool>
        {
            public override bool Invoke(Trading.Chart.BaseTypes.ScaleLine sl)
            {
                return sl.enable;
            }
            internal ScaleLineExists() : base()
            {
            }
        }
        /// <summary>
        /// Draw callback that passes the captured scale lines, the offset reference and the
        /// area-to-transform function, together with the area and the graphics target of each call,
        /// to the style's DrawScaleLines.
        /// </summary>
        internal class ScaleLineRenderer : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,MisaNo.UI.IGraphics,Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.BaseTypes.IChartStyle style;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.YTransform> aInfoToYTrans;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpList<Trading.Chart.BaseTypes.ScaleLine> scaleLines;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpRef<double> offsetRef;
            public override Unit Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                style.DrawScaleLines(scaleLines, offsetRef, aInfoToYTrans, aInfo, g);
                // F# unit is represented as null in compiled code, so returning null is the normal
                // result of a callback that returns nothing.
                return null;
            }
            internal ScaleLineRenderer(Trading.Chart.BaseTypes.IChartStyle style, FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.YTransform> aInfoToYTrans, FSharpList<Trading.Chart.BaseTypes.ScaleLine> scaleLines, FSharpRef<double> offsetRef) : base()
            {
                this.style = style;
                this.aInfoToYTrans = aInfoToYTrans;
                this.scaleLines = scaleLines;
                this.offsetRef = offsetRef;
            }
        }
        /// <summary>
        /// Offset provider that returns 0 on every call. It fits any parameter that expects a
        /// unit-to-double function.
        /// </summary>
        internal class ZeroOffset : FSharpFunc<Unit,double>
        {
            public override double Invoke(Unit unitVar0)
            {
                return 0d;
            }
            internal ZeroOffset() : base()
            {
            }
        }
        /// <summary>
        /// Narrows an area-to-YTransform function to its inter-to-screen part. The full YTransform
        /// is recomputed on each call and only yInterToUIFunc is returned.
        /// </summary>
        internal class AreaYTransform : FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.YTransform> aInfoToYTrans;
            public override FSharpFunc<double,double> Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                return aInfoToYTrans.Invoke(aInfo).yInterToUIFunc;
            }
            internal AreaYTransform(FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.YTransform> aInfoToYTrans) : base()
            {
                this.aInfoToYTrans = aInfoToYTrans;
            }
        }
        /// <summary>
        /// Draw callback for y-axis labels that forwards its captured settings, with the area and
        /// graphics of the call, to the style's DrawY.
        /// </summary>
        internal class SubLabelRenderer : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,MisaNo.UI.IGraphics,Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.BaseTypes.IChartStyle style;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpRef<mx> minMaxRef;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public bool isFlipped;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpRef<double> offsetRef;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpOption<int> tickCount;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public double tickStep;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,double> valueProvider;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Tuple<FSharpFunc<double,double>,FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>> transforms;
            public override Unit Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                // The second argument is fixed to true for this renderer; every other setting
                // comes from the fields, which are set once in the constructor and then only read.
                style.DrawY(isFlipped, true, minMaxRef, offsetRef, tickCount, tickStep, valueProvider, transforms, aInfo, g);
                return null;
            }
            internal SubLabelRenderer(Trading.Chart.BaseTypes.IChartStyle style, FSharpRef<mx> minMaxRef, bool isFlipped, FSharpRef<double> offsetRef, FSharpOption<int> tickCount, double tickStep, FSharpFunc<Unit,double> valueProvider, Tuple<FSharpFunc<double,double>,FSharpFunc<double,double>,FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,FSharpFunc<double,double>>> transforms) : base()
            {
                this.style = style;
                this.minMaxRef = minMaxRef;
                this.isFlipped = isFlipped;
                this.offsetRef = offsetRef;
                this.tickCount = tickCount;
                this.tickStep = tickStep;
                this.valueProvider = valueProvider;
                this.transforms = transforms;
            }
        }
        /// <summary>
        /// Validity check that passes every time. It fits any parameter that expects a unit-to-bool
        /// function.
        /// </summary>
        internal class AlwaysTrue : FSharpFunc<Unit,bool>
        {
            public override bool Invoke(Unit unitVar0)
            {
                return true;
            }
            internal AlwaysTrue() : base()
            {
            }
        }
        /// <summary>
        /// Plot predicate that accepts only plots whose Tag equals 2.
        /// </summary>
        internal class NodeRendererFactoryA : FSharpFunc<BaseTypes.SeriesPlot,bool>
        {
            public override bool Invoke(Trading.Chart.BaseTypes.SeriesPlot plot)
            {
                return (plot.Tag == 2);
            }
            internal NodeRendererFactoryA() : base()
            {
            }
        }
        /// <summary>
        /// Exact complement of NodeRendererFactoryA: it accepts every plot whose Tag is not 2. Used
        /// together, the two predicates split any plot list into two groups with no overlap and no
        /// gaps.
        /// </summary>
        internal class NodeRendererFactoryB : FSharpFunc<Trading.Chart.BaseTypes.SeriesPlot,bool>
        {
            public override bool Invoke(Trading.Chart.BaseTypes.SeriesPlot x)
            {
                return !(x.Tag == 2);
            }
            internal NodeRendererFactoryB() : base()
            {
            }
        }
        /// <summary>
        /// Draw callback that passes each call to the style's FillArea. It holds only the style.
        /// </summary>
        internal class AreaFiller : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,MisaNo.UI.IGraphics,Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.BaseTypes.IChartStyle style;
            public override Unit Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                style.FillArea(aInfo, g);
                return null;
            }
            internal AreaFiller(Trading.Chart.BaseTypes.IChartStyle style) : base()
            {
                this.style = style;
            }
        }
        /// <summary>
        /// Draw callback that hands the loupe source, area and graphics to
        /// RenderUtil.yMinMaxRender. The loupe function is passed along as a function, not as a
        /// value read in advance.
        /// </summary>
        internal class LoupeMarkRenderer2 : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,MisaNo.UI.IGraphics,Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,Trading.Chart.BaseTypes.LoupeType> _loupeF;
            public override Unit Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                Trading.Chart.RenderUtil.yMinMaxRender(_loupeF, aInfo, g);
                return null;
            }
            internal LoupeMarkRenderer2(FSharpFunc<Unit,Trading.Chart.BaseTypes.LoupeType> _loupeF) : base()
            {
                this._loupeF = _loupeF;
            }
        }
        /// <summary>
        /// Draw callback that passes each call to the style's DrawArea. It holds only the style.
        /// </summary>
        internal class AreaDrawer : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,MisaNo.UI.IGraphics,Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.BaseTypes.IChartStyle style;
            public override Unit Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                style.DrawArea(aInfo, g);
                return null;
            }
            internal AreaDrawer(Trading.Chart.BaseTypes.IChartStyle style) : base()
            {
                this.style = style;
            }
        }
        /// <summary>
        /// Draw callback for the node renderers. It passes the area-to-transform function, the
        /// from/to source, the validity check and the renderer list unchanged to
        /// RenderUtil.toNodeRender.
        /// </summary>
        internal class NodeRenderer : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,MisaNo.UI.IGraphics,Unit>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.XYTransform> aInfoToXYTrans;
            public FSharpFunc<Unit,bool> isValid;
            public FSharpList<Trading.Chart.BaseTypes.INodeRenderer> nodeRList;
            public override Unit Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                // The arguments are passed in their RenderUtil order, which differs from the order
                // of the constructor parameters.
                Trading.Chart.RenderUtil.toNodeRender(aInfoToXYTrans, fromToF, isValid, nodeRList, aInfo, g);
                return null;
            }
            internal NodeRenderer(FSharpFunc<Unit,tu> fromToF, FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.XYTransform> aInfoToXYTrans, FSharpFunc<Unit,bool> isValid, FSharpList<Trading.Chart.BaseTypes.INodeRenderer> nodeRList) : base()
            {
                this.fromToF = fromToF;
                this.aInfoToXYTrans = aInfoToXYTrans;
                this.isValid = isValid;
                this.nodeRList = nodeRList;
            }
        }
        /// <summary>
        /// Deferred transform bound to one area captured when the closure is built. Each call runs
        /// cfu again with Utils.normalYTrans in place of any main y transform pair, and reads the
        /// shared min/max reference at that time.
        /// </summary>
        internal class NormalXYTransformFactory : FSharpFunc<Unit,Trading.Chart.BaseTypes.XYTransform>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public FSharpRef<mx> minMaxRef;
            public Trading.Chart.BaseTypes.AreaInfo aInfo;
            public override Trading.Chart.BaseTypes.XYTransform Invoke(Unit unitVar0)
            {
                return Trading.Chart.ViewCoreUtil.cfu(fromToF, Trading.Chart.Utils.normalYTrans, minMaxRef, aInfo);
            }
            internal NormalXYTransformFactory(FSharpFunc<Unit,tu> fromToF, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.AreaInfo aInfo) : base()
            {
                this.fromToF = fromToF;
                this.minMaxRef = minMaxRef;
                this.aInfo = aInfo;
            }
        }
        /// <summary>
        /// Deferred counterpart of NormalXYTransformFactory that goes through cfw and also needs
        /// the view parameters. It keeps the same fixed area and normalYTrans.
        /// </summary>
        internal class RevXYTransformFactory<a> : FSharpFunc<Unit,Trading.Chart.BaseTypes.XYRevTransform>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.ViewCoreBaseParam<a> param;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public FSharpRef<mx> minMaxRef;
            public Trading.Chart.BaseTypes.AreaInfo aInfo;
            public override Trading.Chart.BaseTypes.XYRevTransform Invoke(Unit unitVar0)
            {
                return Trading.Chart.ViewCoreUtil.cfw<a>(param, fromToF, Trading.Chart.Utils.normalYTrans, minMaxRef, aInfo);
            }
            internal RevXYTransformFactory(Trading.Chart.ViewCoreBaseParam<a> param, FSharpFunc<Unit,tu> fromToF, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.AreaInfo aInfo) : base()
            {
                this.param = param;
                this.fromToF = fromToF;
                this.minMaxRef = minMaxRef;
                this.aInfo = aInfo;
            }
        }
        /// <summary>
        /// Deferred transform through cfx, with the same captures and the same normalYTrans as
        /// RevXYTransformFactory.
        /// </summary>
        internal class AbXYTransformFactory2<a> : FSharpFunc<Unit,Trading.Chart.BaseTypes.AbXYTransform>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.ViewCoreBaseParam<a> param;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public FSharpRef<mx> minMaxRef;
            public Trading.Chart.BaseTypes.AreaInfo aInfo;
            public override Trading.Chart.BaseTypes.AbXYTransform Invoke(Unit unitVar0)
            {
                return Trading.Chart.ViewCoreUtil.cfx<a>(param, fromToF, Trading.Chart.Utils.normalYTrans, minMaxRef, aInfo);
            }
            internal AbXYTransformFactory2(Trading.Chart.ViewCoreBaseParam<a> param, FSharpFunc<Unit,tu> fromToF, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.AreaInfo aInfo) : base()
            {
                this.param = param;
                this.fromToF = fromToF;
                this.minMaxRef = minMaxRef;
                this.aInfo = aInfo;
            }
        }
        /// <summary>
        /// Deferred transform through cfy, with the same captures and the same normalYTrans as
        /// RevXYTransformFactory.
        /// </summary>
        internal class AbXYRevTransformFactory2<a> : FSharpFunc<Unit,Trading.Chart.BaseTypes.AbXYRevTransform>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.ViewCoreBaseParam<a> param;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public FSharpRef<mx> minMaxRef;
            public Trading.Chart.BaseTypes.AreaInfo aInfo;
            public override Trading.Chart.BaseTypes.AbXYRevTransform Invoke(Unit unitVar0)
            {
                return Trading.Chart.ViewCoreUtil.cfy<a>(param, fromToF, Trading.Chart.Utils.normalYTrans, minMaxRef, aInfo);
            }
            internal AbXYRevTransformFactory2(Trading.Chart.ViewCoreBaseParam<a> param, FSharpFunc<Unit,tu> fromToF, FSharpRef<mx> minMaxRef, Trading.Chart.BaseTypes.AreaInfo aInfo) : base()
            {
                this.param = param;
                this.fromToF = fromToF;
                this.minMaxRef = minMaxRef;
                this.aInfo = aInfo;
            }
        }
        /// <summary>
        /// For each area this builds a TransferSet whose four deferred factories all share this
        /// closure's parameters, from/to source and min/max reference.
        /// </summary>
        internal class TransferSetFactory2<a> : FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,Trading.Chart.BaseTypes.TransferSet>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public Trading.Chart.ViewCoreBaseParam<a> param;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)] public FSharpFunc<Unit,tu> fromToF;
            public FSharpRef<mx> minMaxRef;
            public override Trading.Chart.BaseTypes.TransferSet Invoke(Trading.Chart.BaseTypes.AreaInfo aInfo)
            {
                // Only the four factory objects are built here and no transform is computed. Each
                // factory works out its result when it is called, so the TransferSet follows
                // changes to the min/max reference made after it was built.
                return new Trading.Chart.BaseTypes.TransferSet(new Trading.Chart.ViewCoreUtil.NormalXYTransformFactory(fromToF, minMaxRef, aInfo), new Trading.Chart.ViewCoreUtil.RevXYTransformFactory<a>(param, fromToF, minMaxRef, aInfo), new Trading.Chart.ViewCoreUtil.AbXYTransformFactory2<a>(param, fromToF, minMaxRef, aInfo), new Trading.Chart.ViewCoreUtil.AbXYRevTransformFactory2<a>(param, fromToF, minMaxRef, aInfo));
            }
            internal TransferSetFactory2(Trading.Chart.ViewCoreBaseParam<a> param, FSharpFunc<Unit,tu> fromToF, FSharpRef<mx> minMaxRef) : base()
            {
                this.param = param;
                this.fromToF = fromToF;
                this.minMaxRef = minMaxRef;
            }
        }
    }
}
