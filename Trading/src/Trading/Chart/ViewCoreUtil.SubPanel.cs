using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Quotations;
using MisaNo.UI;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    public static partial class ViewCoreUtil
    {
        /// <summary>
        /// Curried F# function for building one sub panel. Invoke takes the panel index and a pair
        /// of (calc nodes, index-to-inter mapping). It returns the panel's AreaInfo and a function
        /// that turns an AreaInfo into a TransferSet. All the constructor arguments are captured
        /// once and shared by every panel built with the same instance.
        /// </summary>
        internal class AreaTransferBuilder<a> : OptimizedClosures.FSharpFunc<int, Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>>, Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ViewCoreBaseParam<a> param;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, LoupeType> _loupeF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, ViewDataState> _dataStateF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ViewProperty _prop;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IChartStyle style;
            /// <summary>
            /// When true, the x grid flag is set only for the panel whose index equals scLast; when
            /// false, no panel built here gets it.
            /// </summary>
            public bool subXAx;
            public FSharpList<FSharpRef<double>> yLblWRefs;
            /// <summary>
            /// Index compared against Invoke's i to pick the one panel that draws the x grid when
            /// subXAx is set.
            /// </summary>
            public int scLast;
            /// <summary>
            /// Curried builder taking a transform pair, then a MinMax ref, then an area. Invoke
            /// applies the first two at once and passes the same curried form to renderersToF.
            /// </summary>
            public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toSubXYTrans;
            public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toSubYTrans;
            internal AreaTransferBuilder(ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, FSharpFunc<Unit, ViewDataState> _dataStateF, ViewProperty _prop, IChartStyle style, bool subXAx, FSharpList<FSharpRef<double>> yLblWRefs, int scLast, FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toSubXYTrans, FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toSubYTrans)
            {
                this.param = param;
                this.fromToF = fromToF;
                this._loupeF = _loupeF;
                this._dataStateF = _dataStateF;
                this._prop = _prop;
                this.style = style;
                this.subXAx = subXAx;
                this.yLblWRefs = yLblWRefs;
                this.scLast = scLast;
                this.toSubXYTrans = toSubXYTrans;
                this.toSubYTrans = toSubYTrans;
            }
            /// <summary>
            /// Wires the renderers, transforms and scale state for one panel. Then it hands them to
            /// toAInfo and TransferSetFactory2. Each call creates its own fromToYRef and nyMinMax,
            /// so panels never share y range state.
            /// </summary>
            [DebuggerHidden]
            public override Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>> Invoke(int i, Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>> tupledArg)
            {
                FSharpList<CalcNode> calcNodes = tupledArg.Item1;
                FSharpFunc<int, double> mainDIndToInter = tupledArg.Item2;
                // The vertical from/to range is inset by the environment margin at both ends. For
                // example, a margin of 0.05 gives (0.05, 0.95). The margin is read when the panel
                // is built, not on each draw.
                FSharpRef<Tuple<double, double>> fromToYRef = new FSharpRef<Tuple<double, double>>(new Tuple<double, double>(Environment._yMinMaxPtMargin.contents, 1 - Environment._yMinMaxPtMargin.contents));
                // This one ref is passed to nyTrans, subXYTransF, renderersToF, aInfos2, the label
                // renderer and TransferSetFactory2. Anything that replaces its contents is
                // therefore seen by all of them, so it must not be swapped for a copy in any one
                // place.
                FSharpRef<MinMax> nyMinMax = new FSharpRef<MinMax>(new MinMax(1, 0));
                FSharpFunc<AreaInfo, YTransform> nyTrans = ViewCoreUtil.CreateYTransform(Utils.normalYTrans, nyMinMax);
                FSharpFunc<AreaInfo, XYTransform> subXYTransF = FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>>.InvokeFast(toSubXYTrans, Utils.normalYTrans, nyMinMax);
                // Head throws on an empty list, so calcNodes must hold at least one node. Its
                // first node supplies the axis policy, the label and the area property.
                CalcNode mainCN = ListModule.Head(calcNodes);
                // Splits the view's sub renderers into three lists, each placed in a different
                // part of the draw order below.
                Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>> tupledArg2 = ViewCoreUtil.renderersToF(toSubXYTrans, toSubYTrans, Utils.normalYTrans, nyMinMax, _prop.subRenderers);
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> intraBottomFs = tupledArg2.Item1;
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> intraTopFs = tupledArg2.Item2;
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> afterBackFs = tupledArg2.Item3;
                // The y auto-scale check returns true on every call, so this panel's indicator
                // group is always auto-scaled.
                FSharpFunc<Unit, bool> normalYAuto = new ViewCoreUtil.AlwaysTrue();
                // Factory A's renderers come first, then factory B's, both built over the same
                // calcNodes and index mapping. The same combined list is used both for scaling in
                // aInfos2 and for drawing in the NodeRenderer.
                FSharpList<INodeRenderer> ffIndiRenders = Operators.op_Append<INodeRenderer>(ViewCoreUtil.toIndiRendererList<a>(param, mainDIndToInter, new ViewCoreUtil.NodeRendererFactoryA(), calcNodes), ViewCoreUtil.toIndiRendererList<a>(param, mainDIndToInter, new ViewCoreUtil.NodeRendererFactoryB(), calcNodes));
                // One scale group holds the combined renderers with the normal y transform and the
                // always-true auto flag. It is tied to nyMinMax and the first node's axis policy.
                FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>> aInfos2 = FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>>.Cons(new Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>(FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>.Cons(new Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>(ffIndiRenders, Utils.normalYTrans, normalYAuto), FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>.Empty), nyMinMax, mainCN.nodeIndicatorInfo.axisPolicyValue), FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>>.Empty);
                ViewCoreUtil.AreaFiller normalArea = new ViewCoreUtil.AreaFiller(style);
                // The sub label renderer is wrapped with the data-state function, so what it draws
                // depends on the current ViewDataState.
                FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>> statusAreaF = ViewCoreUtil.WithDataState(_dataStateF, ViewCoreUtil.BuildSubLabelRenderer(style, yLblWRefs, nyMinMax, nyTrans, mainCN, null));
                FSharpFunc<Unit, ViewDataState> dataStateF2 = _dataStateF;
                FSharpFunc<XAxisUtil.DrawXPrm, FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> drawXGridF = param.drawXFn;
                FSharpFunc<AreaInfo, XYTransform> subXYTransF2 = subXYTransF;
                // Example: with subXAx true and scLast = 2, panels 0 and 1 get false and panel 2
                // gets true.
                bool xGrid;
                if (subXAx)
                {
                    xGrid = (i == scLast);
                }
                else
                {
                    xGrid = false;
                }
                // Background order: area fill first, then the status label, then the x grid, then
                // the intra-bottom renderers. Each later entry is drawn over the earlier ones,
                // assuming the list is drawn front to back.
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> afterBackFs2 = Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Cons(normalArea, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Cons(statusAreaF, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Cons(ViewCoreUtil.WithDataState(dataStateF2, drawXGridF.Invoke(new XAxisUtil.DrawXPrm(subXYTransF2, xGrid, style.DrawXGrid))), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Empty))), intraBottomFs);
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> beforeFs2 = intraTopFs;
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> frontFs2;
                // The loupe mark renderer is added only when the style asks for axis operation
                // marks; otherwise that slot is empty.
                if (style.DrawAxisOpeMark)
                {
                    frontFs2 = FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Cons(new ViewCoreUtil.LoupeMarkRenderer2(_loupeF), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Empty);
                }
                else
                {
                    frontFs2 = FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Empty;
                }
                // Foreground order: intra-top renderers, the optional loupe mark, the area border
                // drawer, then the after-back renderers.
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>> afterFs2 = Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>(beforeFs2, Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>(frontFs2, Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Cons(new ViewCoreUtil.AreaDrawer(style), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Empty), afterBackFs)));
                // The node-drawing stage holds a single NodeRenderer built from the same
                // transform, auto flag and renderer list as the scale group. This keeps the
                // scaling and the drawing of this panel's indicators in agreement.
                AreaInfo areaInfo = ViewCoreUtil.toAInfo(afterBackFs2, afterFs2, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Cons(new ViewCoreUtil.NodeRenderer(fromToF, subXYTransF, normalYAuto, ffIndiRenders), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Microsoft.FSharp.Core.Unit>>>.Empty), aInfos2, fromToYRef, AreaProperty.NewSubAProp(mainCN));
                AreaInfo areaInfo2 = areaInfo;
                // The transfer factory shares nyMinMax with the renderers, so transfers see the
                // same y range the panel is drawn with.
                FSharpFunc<AreaInfo, TransferSet> area2Transf = new ViewCoreUtil.TransferSetFactory2<a>(param, fromToF, nyMinMax);
                return new Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>(areaInfo2, area2Transf);
            }
        }

        /// <summary>
        /// Wraps each calc node in a one-element list paired with the shared index mapping. This is
        /// the shape AreaTransferBuilder.Invoke takes, and Head there then returns that node.
        /// </summary>
        internal class CalcNodeRendererMapper : FSharpFunc<CalcNode, Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>>>
        {
            public FSharpFunc<int, double> mainDIndToInter;
            internal CalcNodeRendererMapper(FSharpFunc<int, double> mainDIndToInter)
            {
                this.mainDIndToInter = mainDIndToInter;
            }
            [DebuggerHidden]
            public override Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>> Invoke(CalcNode v)
            {
                return new Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>>(FSharpList<CalcNode>.Cons(v, FSharpList<CalcNode>.Empty), mainDIndToInter);
            }
        }

        /// <summary>
        /// Drawing step that forwards the area and graphics to the style's FillArea. It returns
        /// null as F# unit.
        /// </summary>
        internal class StyleAreaFiller : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Microsoft.FSharp.Core.Unit>
        {
            public IChartStyle style;
            internal StyleAreaFiller(IChartStyle style)
            {
                this.style = style;
            }
            [DebuggerHidden]
            public override Microsoft.FSharp.Core.Unit Invoke(AreaInfo arg00, IGraphics arg10)
            {
                this.style.FillArea(arg00, arg10);
                return null;
            }
        }

        /// <summary>
        /// Drawing step that forwards to the style's DrawArea. It returns null as F# unit.
        /// </summary>
        internal class StyleAreaDrawer : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Microsoft.FSharp.Core.Unit>
        {
            public IChartStyle style;
            internal StyleAreaDrawer(IChartStyle style)
            {
                this.style = style;
            }
            [DebuggerHidden]
            public override Microsoft.FSharp.Core.Unit Invoke(AreaInfo arg00, IGraphics arg10)
            {
                this.style.DrawArea(arg00, arg10);
                return null;
            }
        }

        /// <summary>
        /// Transfer function that ignores its area and always returns TransferSet.Empty.
        /// </summary>
        internal class EmptyTransferFunction : FSharpFunc<AreaInfo, TransferSet>
        {
            internal EmptyTransferFunction()
            {
            }
            [DebuggerHidden]
            public override TransferSet Invoke(AreaInfo _arg23)
            {
                return TransferSet.Empty;
            }
        }

        /// <summary>
        /// Ignores its area and always returns an empty list of (scale function, area-dependent
        /// scale function, optional int) entries.
        /// </summary>
        internal class EmptyAreaRendererList : FSharpFunc<AreaInfo, FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>>
        {
            internal EmptyAreaRendererList()
            {
            }
            [DebuggerHidden]
            public override FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>> Invoke(AreaInfo _arg24)
            {
                return FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>.Empty;
            }
        }

        internal class NewNodePredicate : FSharpFunc<SymbolDataNode, bool>
        {
            public SymbolDataNode newNode;
            internal NewNodePredicate(SymbolDataNode newNode)
            {
                this.newNode = newNode;
            }
            /// <summary>True for the node with the new node's id.</summary>
            public override bool Invoke(SymbolDataNode d)
            {
                // Matches on identifier equality alone, so any other fields of the two nodes play
                // no part.
                return d.identifier.Equals(newNode.identifier);
            }
        }

        internal class DataNodeScaler : FSharpFunc<double, double>
        {
            /// <summary>
            /// Node whose data vToRelativeV uses on every call. The conversion therefore follows
            /// the node's state at call time rather than at construction.
            /// </summary>
            public SymbolDataNode dNode;
            internal DataNodeScaler(SymbolDataNode dNode)
            {
                this.dNode = dNode;
            }
            /// <summary>A price as a value relative to the node's last value.</summary>
            public override double Invoke(double v)
            {
                return ViewCoreUtil.vToRelativeV(dNode, v);
            }
        }

        /// <summary>
        /// Scaling function that returns its input unchanged. It has the same type as
        /// DataNodeScaler, so either can be passed where a projection is expected.
        /// </summary>
        internal class IdentityScaler : FSharpFunc<double, double>
        {
            internal IdentityScaler()
            {
            }
            public override double Invoke(double v)
            {
                return v;
            }
        }

        /// <summary>
        /// Maps a bar datum to a double by passing its close through the given projection. For
        /// example, with IdentityScaler the result is the close itself.
        /// </summary>
        internal class ChDatumProjector : FSharpFunc<Trading.SeriesData.ChDatum, double>
        {
            public FSharpFunc<double, double> Projection;
            internal ChDatumProjector(FSharpFunc<double, double> projection)
            {
                this.Projection = projection;
            }
            [DebuggerHidden]
            public override double Invoke(Trading.SeriesData.ChDatum x)
            {
                return this.Projection.Invoke(x.close);
            }
        }

        /// <summary>
        /// Maps a tick datum to a double by passing its price through the given projection.
        /// </summary>
        internal class TickDatumProjector : FSharpFunc<Trading.SeriesData.TickDatum, double>
        {
            public FSharpFunc<double, double> Projection;
            internal TickDatumProjector(FSharpFunc<double, double> projection)
            {
                this.Projection = projection;
            }
            [DebuggerHidden]
            public override double Invoke(Trading.SeriesData.TickDatum x)
            {
                return this.Projection.Invoke(x.price);
            }
        }

        /// <summary>
        /// Deferred time lookup for bar series. Each call reads the datumTime of the element at
        /// index 0 of procSeries, so the result tracks the series as it changes.
        /// </summary>
        internal class ChDatumDateFunc : FSharpFunc<Microsoft.FSharp.Core.Unit, DateTime>
        {
            public ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> serPair;
            internal ChDatumDateFunc(ProcessorBase.SeriesPair<Trading.SeriesData.ChDatum> serPair)
            {
                this.serPair = serPair;
            }
            [DebuggerHidden]
            public override DateTime Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return this.serPair.procSeries.item(0).datumTime;
            }
        }

        /// <summary>
        /// Deferred time lookup for tick series. Each call reads the realTime of the element at
        /// index 0 of procSeries, so the result tracks the series as it changes.
        /// </summary>
        internal class TickDatumDateFunc : FSharpFunc<Microsoft.FSharp.Core.Unit, DateTime>
        {
            public ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> serPair;
            internal TickDatumDateFunc(ProcessorBase.SeriesPair<Trading.SeriesData.TickDatum> serPair)
            {
                this.serPair = serPair;
            }
            [DebuggerHidden]
            public override DateTime Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return this.serPair.procSeries.item(0).realTime;
            }
        }
    }
}
