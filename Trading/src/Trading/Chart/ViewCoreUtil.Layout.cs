using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
    using NodeBase = Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>;
    using ChartParam = Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>;
    using AreaRenderer = FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>;
    using CrossCVFs = FSharpFunc<AreaInfo, FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>>;

    public static partial class ViewCoreUtil
    {
        /// <summary>
        /// Builds the areas of a view that has main data, out of the closures the parts hold:
        /// - main area: the main node (through the view's node renderer) and its SameArea
        ///   indicators (cloud-type plots under the node, the others over it) and the sub data
        ///   nodes. Under AbsoluteDiffAxis each sub node has its own y range and y axis; under
        ///   RelativeSameAxis every node is drawn as a percentage of its last value on one shared
        ///   range. Under the data: fill, y axes, x grid, the view's pre-node renderers; over it:
        ///   post-node renderers, drawing items, the loupe marks, the frame, the post-area renderers.
        /// - one sub area per other indicator of the main node and per multi-node handler that has
        ///   nodes (built by AreaTransferBuilder; the last one carries the sub x axis).
        /// - side areas from the view property.
        /// Returns (main area, its transfer sets, sub areas with theirs, side areas with their
        /// ratio, the y label width cells, the cross cursor value functions).
        /// </summary>
        internal static Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>, FSharpList<Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>>, FSharpList<Tuple<AreaInfo, double>>, FSharpList<FSharpRef<double>>, CrossCVFs>
            BuildChartLayout<a>(FSharpOption<SymbolDataNode> _mainData, FSharpList<SymbolDataNode> _subDataList, FSharpList<MDNHandler> _mdnHandlerList, ViewCoreBaseParam<a> param, FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, FSharpFunc<Unit, ViewDataState> _dataStateF, ViewProperty _prop, FSharpFunc<int, Tuple<bool, bool>> mainSubXAx, IChartStyle style, DrawingItemLib.DItemFacade _dItemFacade, MultiDataPolicy multiDataPolicy, Unit unitVar)
        {
            SymbolDataNode mainNode = _mainData.Value;
            bool relative = multiDataPolicy.IsRelativeSameAxis;
            TransformPair<double, double> mainYTransP = relative ? relativeYTransP(mainNode) : Utils.normalYTrans;
            FSharpRef<MinMax> minMaxRef = new InitialMinMaxProvider().Invoke(null);
            FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTransWithLoupe = new XYTransformFactory(fromToF, _loupeF);
            FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTransWithLoupe = new YTransformFactory(_loupeF);

            // The main node with its SameArea indicators; the other indicators get sub areas.
            FSharpFunc<int, double> mainDIndToInter = param.nodeIndexToInterFn.Invoke(mainNode);
            FSharpList<CalcNode> sameCNodes = ListModule.Filter(new CalcNodeSplitPredicate(), mainNode.calcNodes);
            FSharpList<CalcNode> diffCNodes = ListModule.Filter(FSharpFunc<CalcNode, bool>.FromConverter(c => !new CalcNodeSplitPredicate().Invoke(c)), mainNode.calcNodes);
            INodeRenderer mainR = FSharpFunc<SymbolDataNode, bool>.InvokeFast(param.nodeRendererFactory, mainNode, true);
            FSharpList<INodeRenderer> mainRenderers = ListModule.Append(toIndiRendererList(param, mainDIndToInter, new LeftRendererFactory(), sameCNodes),
                FSharpList<INodeRenderer>.Cons(mainR, toIndiRendererList(param, mainDIndToInter, new RightRendererFactory(), sameCNodes)));
            FSharpFunc<Unit, bool> mainValid = relative ? (FSharpFunc<Unit, bool>)new NodeVisibilityProvider(mainNode) : new AlwaysTrueFunc();
            NodeBase mainBase = new NodeBase(mainNode, mainRenderers, mainYTransP, mainValid, minMaxRef, true);
            FSharpList<NodeBase> subBases = relative
                ? ListModule.Map(new NodeBaseMapper<a>(param, new NodeTransformProvider(), new MinMaxRefProvider(minMaxRef), new NodeFlagProvider()), _subDataList)
                : ListModule.Map(new NodeBaseMapper<a>(param, new NodeTransformSelector(Utils.normalYTrans), new InitialMinMaxProvider(), new AlwaysTrueNodeFunc()), _subDataList);
            FSharpList<NodeBase> nodeBases = FSharpList<NodeBase>.Cons(mainBase, subBases);

            // y ranges (one per node, or one shared) and the y axes drawn for them.
            FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>> minMaxSets = relative
                ? new MinMaxListBuilder(minMaxRef).Invoke(nodeBases)
                : new MapRenderBasesFunc().Invoke(nodeBases);
            FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>> calcMinMaxSets = ListModule.Map(new AxisPolicyMapper<a>(param), minMaxSets);
            FSharpList<ChartParam> drawYBases = relative
                ? new NodeRangeCalculator(_loupeF, style, minMaxRef, mainYTransP).Invoke(nodeBases)
                : new LoupeAreaRenderer(_loupeF, style).Invoke(nodeBases);
            Tuple<FSharpList<AreaRenderer>, FSharpList<FSharpRef<double>>> yAxes = ListModule.Fold<ChartParam, Tuple<FSharpList<AreaRenderer>, FSharpList<FSharpRef<double>>>>(
                new FoldStateAccumulator(_dataStateF, style), new Tuple<FSharpList<AreaRenderer>, FSharpList<FSharpRef<double>>>(FSharpList<AreaRenderer>.Empty, FSharpList<FSharpRef<double>>.Empty), drawYBases);
            FSharpList<AreaRenderer> yAxisRenderers = ListModule.Reverse(yAxes.Item1);
            FSharpList<FSharpRef<double>> yLblWRefs = ListModule.Reverse(yAxes.Item2);

            // The view's own renderers, by priority.
            Tuple<FSharpList<AreaRenderer>, FSharpList<AreaRenderer>, FSharpList<AreaRenderer>> viewRs = renderersToF(toXYTransWithLoupe, toYTransWithLoupe, mainYTransP, minMaxRef, _prop.mainRenderers);

            // Panels below the main area.
            FSharpList<Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>>> panels = ListModule.Append(
                ListModule.Map(new CalcNodeRendererMapper(mainDIndToInter), diffCNodes),
                ListModule.Map(new MdnHandlerRenderMapper<a>(param), ListModule.Filter(new HasNodesPredicate(), _mdnHandlerList)));
            int subCount = panels.Length;
            Tuple<bool, bool> xAx = mainSubXAx.Invoke(subCount);

            FSharpFunc<AreaInfo, XYTransform> mainXYTransF = FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>>.InvokeFast(toXYTransWithLoupe, mainYTransP, minMaxRef);
            AreaRenderer xGrid = WithDataState(_dataStateF, param.drawXFn.Invoke(new XAxisUtil.DrawXPrm(mainXYTransF, xAx.Item1, style.DrawXGrid)));
            FSharpList<AreaRenderer> backFs = ListModule.Append(FSharpList<AreaRenderer>.Cons(new FillAreaRenderer(style), yAxisRenderers),
                FSharpList<AreaRenderer>.Cons(xGrid, viewRs.Item1));
            FSharpList<AreaRenderer> loupeMark = style.DrawAxisOpeMark ? FSharpList<AreaRenderer>.Cons(new LoupeMarkRenderer(_loupeF), FSharpList<AreaRenderer>.Empty) : FSharpList<AreaRenderer>.Empty;
            FSharpList<AreaRenderer> frontFs = ListModule.Append(viewRs.Item2, FSharpList<AreaRenderer>.Cons(new ItemFacadeRenderer(_dItemFacade),
                ListModule.Append(loupeMark, FSharpList<AreaRenderer>.Cons(new AxisStyleRenderer(style), viewRs.Item3))));
            FSharpList<AreaRenderer> dataFs = ListModule.Map(new AreaInfoMapper(fromToF, toXYTransWithLoupe), nodeBases);
            FSharpRef<Tuple<double, double>> mainYMaxMinRef = new FSharpRef<Tuple<double, double>>(new Tuple<double, double>(Environment._yMinMaxPtMargin.contents, 1.0 - Environment._yMinMaxPtMargin.contents));
            AreaInfo mainArea = toAInfo(backFs, frontFs, dataFs, calcMinMaxSets, mainYMaxMinRef, AreaProperty.NewMainAProp(mainNode, sameCNodes));
            FSharpFunc<AreaInfo, TransferSet> mainTransF = new TransferSetFactory<a>(param, fromToF, _loupeF, minMaxRef, mainYTransP);

            FSharpList<Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>> subAreas = ListModule.MapIndexed(
                new AreaTransferBuilder<a>(param, fromToF, _loupeF, _dataStateF, _prop, style, xAx.Item2, yLblWRefs, subCount - 1, new FromToTransformFactory(fromToF), new IdentityTransformFactory()), panels);
            FSharpList<Tuple<AreaInfo, double>> sideAreas = ListModule.Map(
                new SideAreaBuilder(_dataStateF, style, toXYTransWithLoupe, toYTransWithLoupe, mainYMaxMinRef, minMaxRef, mainYTransP, drawYBases), _prop.sideAreaDefs);
            CrossCVFs crossCVFs = new CrossCVBaseListFunc<a>(param, fromToF, _loupeF, mainNode, minMaxRef, mainYTransP, ListModule.Map(new AreaPropertyMapper(), subBases));
            return new Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>, FSharpList<Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>>, FSharpList<Tuple<AreaInfo, double>>, FSharpList<FSharpRef<double>>, CrossCVFs>(
                mainArea, mainTransF, subAreas, sideAreas, yLblWRefs, crossCVFs);
        }
    }
}
