/*
 * Defines small F# function objects that ViewCoreUtil uses to turn symbol data nodes into per-node
 * render tuples, chart parameter tuples and drawing actions. Node-level wrappers bind one
 * SymbolDataNode to value conversion, validity and transform helpers. NodeBaseMapper assembles
 * these into NodeBase tuples, and MinMaxListBuilder, NodeRangeCalculator and LoupeAreaRenderer
 * turn lists of those tuples into grouped render tuples or ChartParam lists. Several closures hold
 * the same FSharpRef of MinMax, so a range written through one holder is seen by all the others.
 * YAxisDrawer and NodeRenderAction take an area and a graphics object at draw time and pass their
 * stored state to style.DrawY or RenderUtil.toNodeRender.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
    using NodeBase = Tuple<BaseTypes.SymbolDataNode, FSharpList<BaseTypes.INodeRenderer>, BaseTypes.TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<BaseTypes.MinMax>, bool>;
    using ChartParam = Tuple<FSharpRef<BaseTypes.MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<double, double>>, bool>;
    using NodeRenderTuple = Tuple<FSharpList<BaseTypes.INodeRenderer>, BaseTypes.TransformPair<double, double>, FSharpFunc<Unit, bool>>;

    public static partial class ViewCoreUtil
    {
        internal partial class LoupeAreaRenderer : FSharpFunc<FSharpList<NodeBase>, FSharpList<ChartParam>>
        {
            internal LoupeAreaRenderer(FSharpFunc<Unit, BaseTypes.LoupeType> _loupeF, BaseTypes.IChartStyle style)
            {
                this._loupeF = _loupeF;
                this.style = style;
            }

            /// <summary>
            /// Maps each NodeBase through a new RenderParamsBuilder that holds the stored loupe
            /// function and style, so the output keeps the input's order and length; an empty list
            /// gives an empty list.
            /// </summary>
            public override FSharpList<ChartParam> Invoke(FSharpList<NodeBase> nrBases)
            {
                return ListModule.Map<NodeBase, ChartParam>(new RenderParamsBuilder(_loupeF, style), nrBases);
            }
        }

        /// <summary>
        /// Binds one node to vToRelativeV so the conversion can be passed where a plain
        /// double-to-double function is expected; DataNode is public and mutable, and reassigning
        /// it changes what later calls convert against.
        /// </summary>
        internal class NodeValueGetter : FSharpFunc<double, double>
        {
            public BaseTypes.SymbolDataNode DataNode;

            internal NodeValueGetter(BaseTypes.SymbolDataNode dataNode)
            {
                this.DataNode = dataNode;
            }

            public override double Invoke(double v)
            {
                return vToRelativeV(DataNode, v);
            }
        }

        /// <summary>
        /// Counterpart of NodeValueGetter that goes through relativeVToV for the bound node.
        /// </summary>
        internal class FromRelativeConverter : FSharpFunc<double, double>
        {
            public BaseTypes.SymbolDataNode DataNode;

            internal FromRelativeConverter(BaseTypes.SymbolDataNode dataNode)
            {
                this.DataNode = dataNode;
            }

            public override double Invoke(double rV)
            {
                return relativeVToV(DataNode, rV);
            }
        }

        /// <summary>
        /// The check runs on every Invoke, not at construction, so the answer tracks the node's
        /// state at the moment it is asked.
        /// </summary>
        internal class NodeVisibilityProvider : FSharpFunc<Unit, bool>
        {
            public BaseTypes.SymbolDataNode DataNode;

            internal NodeVisibilityProvider(BaseTypes.SymbolDataNode dataNode)
            {
                this.DataNode = dataNode;
            }

            public override bool Invoke(Unit unitVar0)
            {
                return relativeIsValid(DataNode);
            }
        }

        /// <summary>
        /// Returns the same ref instance on every call, so every receiver shares one mutable MinMax
        /// cell rather than a snapshot.
        /// </summary>
        internal class MinMaxRefProvider : FSharpFunc<Unit, FSharpRef<BaseTypes.MinMax>>
        {
            public FSharpRef<BaseTypes.MinMax> minMaxRef;

            internal MinMaxRefProvider(FSharpRef<BaseTypes.MinMax> minMaxRef)
            {
                this.minMaxRef = minMaxRef;
            }

            public override FSharpRef<BaseTypes.MinMax> Invoke(Unit unitVar0)
            {
                return minMaxRef;
            }
        }

        /// <summary>
        /// Holds no state, so one instance can serve any number of nodes.
        /// </summary>
        internal class NodeTransformProvider : FSharpFunc<BaseTypes.SymbolDataNode, BaseTypes.TransformPair<double, double>>
        {
            internal NodeTransformProvider()
            {
            }

            public override BaseTypes.TransformPair<double, double> Invoke(BaseTypes.SymbolDataNode dNode)
            {
                return relativeYTransP(dNode);
            }
        }

        /// <summary>
        /// Two-argument form of the NodeVisibilityProvider check; applying it to a node alone
        /// leaves a Unit-to-bool function.
        /// </summary>
        internal class NodeFlagProvider : OptimizedClosures.FSharpFunc<BaseTypes.SymbolDataNode, Unit, bool>
        {
            internal NodeFlagProvider()
            {
            }

            public override bool Invoke(BaseTypes.SymbolDataNode dNode, Unit unitVar1)
            {
                return relativeIsValid(dNode);
            }
        }

        internal class NodeRenderTupleSelector : FSharpFunc<NodeBase, NodeRenderTuple>
        {
            internal NodeRenderTupleSelector()
            {
            }

            public override NodeRenderTuple Invoke(NodeBase tupledArg)
            {
                return new NodeRenderTuple(tupledArg.Item2, tupledArg.Item3, tupledArg.Item4);
            }
        }

        internal class MinMaxListBuilder : FSharpFunc<FSharpList<NodeBase>, FSharpList<Tuple<FSharpList<NodeRenderTuple>, FSharpRef<BaseTypes.MinMax>>>>
        {
            public FSharpRef<BaseTypes.MinMax> minMaxRef;

            internal MinMaxListBuilder(FSharpRef<BaseTypes.MinMax> minMaxRef)
            {
                this.minMaxRef = minMaxRef;
            }

            /// <summary>
            /// Projects every NodeBase to its render tuple and returns a list with exactly one
            /// element, which pairs all of them with the single stored min-max cell so the group
            /// shares one range; empty input still yields one element with an empty render list.
            /// </summary>
            public override FSharpList<Tuple<FSharpList<NodeRenderTuple>, FSharpRef<BaseTypes.MinMax>>> Invoke(FSharpList<NodeBase> nrBases)
            {
                var renderTuples = ListModule.Map<NodeBase, NodeRenderTuple>(new NodeRenderTupleSelector(), nrBases);
                return FSharpList<Tuple<FSharpList<NodeRenderTuple>, FSharpRef<BaseTypes.MinMax>>>.Cons(
                    new Tuple<FSharpList<NodeRenderTuple>, FSharpRef<BaseTypes.MinMax>>(renderTuples, minMaxRef),
                    FSharpList<Tuple<FSharpList<NodeRenderTuple>, FSharpRef<BaseTypes.MinMax>>>.Empty);
            }
        }

        /// <summary>
        /// Returns its input unchanged; used as one of the two plain mappings in the ChartParam
        /// built by NodeRangeCalculator.
        /// </summary>
        internal class IdentityMapper : FSharpFunc<double, double>
        {
            internal IdentityMapper()
            {
            }

            public override double Invoke(double x)
            {
                return x;
            }
        }

        /// <summary>
        /// Also returns its input unchanged; fills the other plain mapping slot of that ChartParam.
        /// </summary>
        internal class PassThroughMapper : FSharpFunc<double, double>
        {
            internal PassThroughMapper()
            {
            }

            public override double Invoke(double x)
            {
                return x;
            }
        }

        internal class AreaTransformSelector : FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<double, double>>
        {
            public FSharpFunc<Unit, BaseTypes.LoupeType> _loupeF;
            public FSharpRef<BaseTypes.MinMax> minMaxRef;
            public BaseTypes.TransformPair<double, double> mainYTransP;

            internal AreaTransformSelector(FSharpFunc<Unit, BaseTypes.LoupeType> _loupeF, FSharpRef<BaseTypes.MinMax> minMaxRef, BaseTypes.TransformPair<double, double> mainYTransP)
            {
                this._loupeF = _loupeF;
                this.minMaxRef = minMaxRef;
                this.mainYTransP = mainYTransP;
            }

            /// <summary>
            /// Nothing is cached: each call runs cfp with the stored loupe function, main transform
            /// and min-max cell for the given area and returns its yInterToUIFunc, so later changes
            /// to the cell or to the loupe result affect the next mapping obtained.
            /// </summary>
            public override FSharpFunc<double, double> Invoke(BaseTypes.AreaInfo aInfo)
            {
                return cfp(_loupeF, mainYTransP, minMaxRef, aInfo).yInterToUIFunc;
            }
        }

        internal class NodeRangeCalculator : FSharpFunc<FSharpList<NodeBase>, FSharpList<ChartParam>>
        {
            public FSharpFunc<Unit, BaseTypes.LoupeType> _loupeF;
            public BaseTypes.IChartStyle style;
            public FSharpRef<BaseTypes.MinMax> minMaxRef;
            public BaseTypes.TransformPair<double, double> mainYTransP;

            internal NodeRangeCalculator(FSharpFunc<Unit, BaseTypes.LoupeType> _loupeF, BaseTypes.IChartStyle style, FSharpRef<BaseTypes.MinMax> minMaxRef, BaseTypes.TransformPair<double, double> mainYTransP)
            {
                this._loupeF = _loupeF;
                this.style = style;
                this.minMaxRef = minMaxRef;
                this.mainYTransP = mainYTransP;
            }

            /// <summary>
            /// nrBases is not read; every call returns a one-element list whose ChartParam has no
            /// int option, a new label-width cell starting at style.YLabelWidthMin, two unchanged
            /// mappings, an area-dependent mapping and the flag set to true.
            /// </summary>
            public override FSharpList<ChartParam> Invoke(FSharpList<NodeBase> nrBases)
            {
                // The label-width cell is new per call, while minMaxRef is the same instance that
                // the AreaTransformSelector also holds.
                var chartParam = new ChartParam(
                    minMaxRef,
                    FSharpOption<int>.None,
                    new FSharpRef<double>(style.YLabelWidthMin),
                    new IdentityMapper(),
                    new PassThroughMapper(),
                    new AreaTransformSelector(_loupeF, minMaxRef, mainYTransP),
                    true);
                return FSharpList<ChartParam>.Cons(chartParam, FSharpList<ChartParam>.Empty);
            }
        }

        internal class YAxisDrawer : OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, MisaNo.UI.IGraphics, Unit>
        {
            public BaseTypes.IChartStyle style;
            public FSharpRef<BaseTypes.MinMax> minMaxRef;
            public FSharpOption<int> decsOpt;
            public FSharpRef<double> yLblWRef;
            public bool isMain;
            public FSharpFunc<Unit, double> addXF;
            public bool DrawFlag;
            public double LabelOffset;
            public Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<double, double>>> YTransforms;

            internal YAxisDrawer(BaseTypes.IChartStyle style, FSharpRef<BaseTypes.MinMax> minMaxRef, FSharpOption<int> decsOpt, FSharpRef<double> yLblWRef, bool isMain, FSharpFunc<Unit, double> addXF, bool drawFlag, double labelOffset, Tuple<FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<BaseTypes.AreaInfo, FSharpFunc<double, double>>> yTransforms)
            {
                this.style = style;
                this.minMaxRef = minMaxRef;
                this.decsOpt = decsOpt;
                this.yLblWRef = yLblWRef;
                this.isMain = isMain;
                this.addXF = addXF;
                this.DrawFlag = drawFlag;
                this.LabelOffset = labelOffset;
                this.YTransforms = yTransforms;
            }

            /// <summary>
            /// Every stored field plus the area and graphics goes straight to style.DrawY; the
            /// returned null is how F# represents unit.
            /// </summary>
            public override Unit Invoke(BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                style.DrawY(DrawFlag, isMain, minMaxRef, yLblWRef, decsOpt, LabelOffset, addXF, YTransforms, aInfo, g);
                return null;
            }
        }

        internal class LeftRendererFactory : FSharpFunc<BaseTypes.SeriesPlot, bool>
        {
            internal LeftRendererFactory()
            {
            }

            /// <summary>
            /// True only when the plot's tag is 2.
            /// </summary>
            public override bool Invoke(BaseTypes.SeriesPlot plot)
            {
                return plot.Tag == 2;
            }
        }

        internal class RightRendererFactory : FSharpFunc<BaseTypes.SeriesPlot, bool>
        {
            internal RightRendererFactory()
            {
            }

            /// <summary>
            /// Exact complement of LeftRendererFactory, so the two split any plot list into
            /// disjoint parts covering every plot.
            /// </summary>
            public override bool Invoke(BaseTypes.SeriesPlot x)
            {
                return !(x.Tag == 2);
            }
        }

        internal class NodeBaseMapper<TParam> : FSharpFunc<BaseTypes.SymbolDataNode, NodeBase>
        {
            public ViewCoreBaseParam<TParam> param;
            public FSharpFunc<BaseTypes.SymbolDataNode, BaseTypes.TransformPair<double, double>> subYTransPF;
            public FSharpFunc<Unit, FSharpRef<BaseTypes.MinMax>> subMinMaxRefF;
            public FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<Unit, bool>> subIsValidF;

            internal NodeBaseMapper(ViewCoreBaseParam<TParam> param, FSharpFunc<BaseTypes.SymbolDataNode, BaseTypes.TransformPair<double, double>> subYTransPF, FSharpFunc<Unit, FSharpRef<BaseTypes.MinMax>> subMinMaxRefF, FSharpFunc<BaseTypes.SymbolDataNode, FSharpFunc<Unit, bool>> subIsValidF)
            {
                this.param = param;
                this.subYTransPF = subYTransPF;
                this.subMinMaxRefF = subMinMaxRefF;
                this.subIsValidF = subIsValidF;
            }

            /// <summary>
            /// Builds one NodeBase: nodeRendererFactory gets the node and false, and its one
            /// renderer becomes a one-element list; the transform and validity come from the sub
            /// functions for this node, and the min-max cell comes from subMinMaxRefF called with
            /// null as unit. With MinMaxRefProvider as subMinMaxRefF, for example, every mapped
            /// node gets the same cell.
            /// </summary>
            public override NodeBase Invoke(BaseTypes.SymbolDataNode dNode)
            {
                // InvokeFast applies the curried factory to both arguments in one step.
                var renderer = FSharpFunc<BaseTypes.SymbolDataNode, bool>.InvokeFast<BaseTypes.INodeRenderer>(param.nodeRendererFactory, dNode, false);
                var renderers = FSharpList<BaseTypes.INodeRenderer>.Cons(renderer, FSharpList<BaseTypes.INodeRenderer>.Empty);
                return new NodeBase(dNode, renderers, subYTransPF.Invoke(dNode), subIsValidF.Invoke(dNode), subMinMaxRefF.Invoke(null), false);
            }
        }

        internal class NodeRenderAction : OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, MisaNo.UI.IGraphics, Unit>
        {
            public FSharpFunc<Unit, Tuple<double, double>> fromToF;
            public FSharpList<BaseTypes.INodeRenderer> NodeRenderers;
            public FSharpFunc<Unit, bool> isValid;
            public FSharpFunc<BaseTypes.AreaInfo, BaseTypes.XYTransform> toTrans;

            internal NodeRenderAction(FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpList<BaseTypes.INodeRenderer> nodeRenderers, FSharpFunc<Unit, bool> isValid, FSharpFunc<BaseTypes.AreaInfo, BaseTypes.XYTransform> toTrans)
            {
                this.fromToF = fromToF;
                this.NodeRenderers = nodeRenderers;
                this.isValid = isValid;
                this.toTrans = toTrans;
            }

            /// <summary>
            /// Hands the transform factory, range function, validity check and renderers to
            /// RenderUtil.toNodeRender with the current area and graphics, so they are resolved at
            /// draw time rather than when the action is built.
            /// </summary>
            public override Unit Invoke(BaseTypes.AreaInfo aInfo, MisaNo.UI.IGraphics g)
            {
                RenderUtil.toNodeRender(toTrans, fromToF, isValid, NodeRenderers, aInfo, g);
                return null;
            }
        }
    }
}
