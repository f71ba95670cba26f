/*
 * Adapts ViewCore members and small computations into F# function values, so that the chart view's
 * F# code can take closures built in C#. Many nested classes subclass FSharpFunc and do one of
 * three things: read a ViewCore field at call time, forward to a ViewCore method, or pick and
 * rebuild tuple parts. Area layout runs through AreaLayoutFolder, which captures the shared
 * geometry and yields one AreaLayoutStep per element; each step places one area and advances the
 * left edge. Rendering runs from RenderArea through TimedRenderLogger and GuardedRender, which
 * wrap each renderer of an area in Utils.try_log_exceptOF and time it. CalcNodeBuilder pairs a
 * main series with another series and draws a node id from the shared MisaNo.Util.Util.CurrentId
 * counter.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MisaNo.SeriesData;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using static Trading.Chart.ProcessorBase;
using static Trading.Chart.Processor;

using CtorList = Microsoft.FSharp.Collections.FSharpList
    <System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>;
using AreaTransfer = System.Tuple<Trading.Chart.BaseTypes.AreaInfo,
    Microsoft.FSharp.Core.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo, Trading.Chart.BaseTypes.TransferSet>>;
using AreaWeight = System.Tuple<Trading.Chart.BaseTypes.AreaInfo, double>;
using GraphicsAction = Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>;
using AreaRenderFunc = Microsoft.FSharp.Core.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo,
    Microsoft.FSharp.Core.FSharpFunc<MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>>;
using TransSetTuple = System.Tuple<Microsoft.FSharp.Core.FSharpFunc<double, double>,
    Microsoft.FSharp.Core.FSharpFunc<Trading.Chart.BaseTypes.AreaInfo, Microsoft.FSharp.Core.FSharpFunc<double, double>>,
    Microsoft.FSharp.Core.FSharpOption<int>>;
using CalcSetPair = System.Tuple<Trading.Chart.ProcessorBase.CalcSetInner,
    Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<System.Tuple<string, System.Tuple<object, Trading.Chart.TypeOfValue>>>,
        Trading.Chart.ProcessorBase.CalcSetInner>>;

namespace App.Charting
{
    internal static partial class ViewCoreHelpers
    {
        internal static readonly MisaNo.Util.Util.IdGen IdGenerator;
        internal static int Counter;

        /// <summary>
        /// A static constructor runs once, before any static member of the class is first used, so
        /// IdGenerator is set before any caller can read it.
        /// </summary>
        static ViewCoreHelpers()
        {
            IdGenerator = new MisaNo.Util.Util.IdGen();
        }

        /// <summary> true when any data node of the view holds series data </summary>
        internal static bool HasSeriesData<datum>(ViewCore<datum> view, Unit unit)
        {
            // Exists stops at the first node whose series count is above zero. It returns false
            // for an empty node list.
            return ListModule.Exists<SymbolDataNode>(new HasSeriesPredicate(), view.allDataNodeList());
        }

        internal static double ScaleByReduction<datum>(ViewCore<datum> view, double ratio)
        {
            // The divisor is reduction raised to (count − 1). For example, a reduction of 0.5 with
            // three sub transfer functions gives an exponent of 2 and a divisor of 0.25, so a
            // ratio of 1 becomes 4.
            double reduction = view._mainHReduceR;
            int exponent = view._subA_TSetFList.Length - 1;
            double divisor;
            // When the list is empty the exponent is -1. This branch then yields 1 / 0.8^1 = 1.25,
            // so the divisor equals the inverse of the reduction.
            if (exponent >= 0)
            {
                divisor = Microsoft.FSharp.Core.Operators.OperatorIntrinsics.PowDouble(reduction, exponent);
            }
            else
            {
                divisor = 1d / Microsoft.FSharp.Core.Operators.OperatorIntrinsics.PowDouble(reduction, -exponent);
            }
            // Dividing by reduction^exponent is the same as multiplying by reduction^(−exponent).
            // With one sub function the exponent is 0, the divisor is 1 and ratio comes back
            // unchanged.
            return ratio / divisor;
        }

        /// <summary> splits the height h starting at top into num rectangles of equal height </summary>
        internal static FSharpList<RectangleF> SplitIntoRectangles(double msW, double msL, double top, double h, int num)
        {
            // With h 300 and num 3, each rectangle is 100 high, and the tops fall at top, top+100
            // and top+200. The floor of 1 means that h 2 with num 4 gives four rectangles 1 high,
            // which together span 4 rather than 2.
            double eachH = Math.Max(1d, h / num);
            // Clamping the range count to zero makes num 0 or a negative num return an empty list.
            // In the zero case eachH would be infinite, but no rectangle is ever built with it.
            return SeqModule.ToList<RectangleF>(
                Enumerable.Range(0, Math.Max(0, num))
                          .Select(i => new RectangleF(msL, top + eachH * i, msW, eachH)));
        }

        internal static void RenderArea(IGraphics g, AreaInfo aInfo)
        {
            // IterateIndexed hands each renderer its 0-based position in RendererFuncs. The
            // renderers run one after another in list order.
            ListModule.IterateIndexed<AreaRenderFunc>(new TimedRenderLogger(g, aInfo), aInfo.RendererFuncs);
        }

        internal class EmptyTransferFunc : FSharpFunc<AreaInfo, TransferSet>
        {
            internal EmptyTransferFunc() { }
            public override TransferSet Invoke(AreaInfo areaInfo)
            {
                // Used where an area needs a transfer function but has nothing to map; every area
                // gets TransferSet.Empty.
                return TransferSet.Empty;
            }
        }

        internal class EmptyTransferListFunc : FSharpFunc<AreaInfo, FSharpList<TransSetTuple>>
        {
            internal EmptyTransferListFunc() { }
            public override FSharpList<TransSetTuple> Invoke(AreaInfo areaInfo)
            {
                return FSharpList<TransSetTuple>.Empty;
            }
        }

        internal class MainAreaInfoGetter<datum> : FSharpFunc<Unit, AreaInfo>
        {
            public ViewCore<datum> @this;
            public override AreaInfo Invoke(Unit unit)
            {
                return this.@this._mAInfo;
            }
        }

        internal class MainTransformGetter<datum> : FSharpFunc<Unit, AbXYTransform>
        {
            public ViewCore<datum> @this;
            public override AbXYTransform Invoke(Unit unit)
            {
                // Builds a transform from the current main area on every call. _mATransSetF is
                // applied to _mAInfo, and the factory is then called with null, which is F# unit.
                return this.@this._mATransSetF.Invoke(this.@this._mAInfo).abXyTransformFactory.Invoke(null);
            }
        }

        internal class MainReverseTransformGetter<datum> : FSharpFunc<Unit, AbXYRevTransform>
        {
            public ViewCore<datum> @this;
            public override AbXYRevTransform Invoke(Unit unit)
            {
                // The reverse transform is rebuilt the same way on every call, from the transfer
                // set of whatever _mAInfo holds at that moment.
                return this.@this._mATransSetF.Invoke(this.@this._mAInfo).abXyRevTransformFactory.Invoke(null);
            }
        }

        internal class RenderRaiser<datum> : FSharpFunc<bool, Unit>
        {
            public ViewCore<datum> @this;
            public override Unit Invoke(bool force)
            {
                // Returns null, the runtime form of F# unit. The force flag is passed through
                // unchanged to raiseRender.
                this.@this.raiseRender(force);
                return null;
            }
        }

        internal class HasSeriesPredicate : FSharpFunc<SymbolDataNode, bool>
        {
            internal HasSeriesPredicate() { }
            public override bool Invoke(SymbolDataNode dn)
            {
                // A node counts as holding series data only when its series pair reports a count
                // of at least one.
                return dn.seriesPair.SerCount > 0;
            }
        }

        internal class FirstItemSelector : FSharpFunc<AreaWeight, AreaInfo>
        {
            internal FirstItemSelector() { }
            public override AreaInfo Invoke(AreaWeight tuple)
            {
                return tuple.Item1;
            }
        }

        internal class AreaMatcher : FSharpFunc<AreaTransfer, bool>
        {
            public AreaInfo aInfo;
            internal AreaMatcher(AreaInfo aInfo)
            {
                this.aInfo = aInfo;
            }
            public override bool Invoke(AreaTransfer x)
            {
                // F# generic equality defers to AreaInfo's own equality, so the match follows that
                // definition rather than reference identity.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<AreaInfo>(aInfo, x.Item1);
            }
        }

        internal class MdnIndicatorAdder<datum> : FSharpFunc<MDNCalcReadValueStyle, MDNHandlerSrc>
        {
            public ViewCore<datum> @this;
            public FSharpFunc<CtorList, FSharpFunc<ISeries[], CalcSetPair>> calcSetInnerF;
            public IndicatorInfo indInfo;
            public FSharpFunc<MisaNo.Util.Util.Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>> updSerPInfoF;
            internal MdnIndicatorAdder(ViewCore<datum> @this, FSharpFunc<CtorList, FSharpFunc<ISeries[], CalcSetPair>> calcSetInnerF, IndicatorInfo indInfo, FSharpFunc<MisaNo.Util.Util.Id, FSharpFunc<string, FSharpFunc<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>>> updSerPInfoF)
            {
                this.@this = @this;
                this.calcSetInnerF = calcSetInnerF;
                this.indInfo = indInfo;
                this.updSerPInfoF = updSerPInfoF;
            }
            /// <summary>
            /// Defers adding the indicator until the read-value style is known. The three captured
            /// values are passed along with the style in a fixed order.
            /// </summary>
            public override MDNHandlerSrc Invoke(MDNCalcReadValueStyle rvStyle)
            {
                return this.@this.addMDNIndicator(calcSetInnerF, indInfo, updSerPInfoF, rvStyle);
            }
        }

        /// <summary>
        /// Deriving from the three-argument OptimizedClosures base lets InvokeFast pass all of the
        /// arguments in one call. This avoids building an intermediate closure for each partial
        /// application.
        /// </summary>
        internal class RenderDelegate<datum> : OptimizedClosures.FSharpFunc<FSharpList<GraphicsAction>, FSharpList<GraphicsAction>, IGraphics, Unit>
        {
            public ViewCore<datum> @this;
            internal RenderDelegate(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(FSharpList<GraphicsAction> preAInfo, FSharpList<GraphicsAction> postAInfo, IGraphics g)
            {
                // The pre list and the post list are both passed to render unchanged, together
                // with the graphics target.
                this.@this.render(preAInfo, postAInfo, g);
                return null;
            }
        }

        internal class AreaInfoSelector : FSharpFunc<AreaTransfer, AreaInfo>
        {
            internal AreaInfoSelector() { }
            public override AreaInfo Invoke(AreaTransfer tuple)
            {
                return tuple.Item1;
            }
        }

        internal class FromToGetter<datum> : FSharpFunc<Unit, Tuple<double, double>>
        {
            public ViewCore<datum> @this;
            internal FromToGetter(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override Tuple<double, double> Invoke(Unit unit)
            {
                // fromTo is called on every Invoke, so the pair reflects the view's range at call
                // time, not at construction.
                return this.@this.fromTo();
            }
        }

        internal class LoupeGetter<datum> : FSharpFunc<Unit, LoupeType>
        {
            public ViewCore<datum> @this;
            internal LoupeGetter(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override LoupeType Invoke(Unit unit)
            {
                // Reads _loupe when invoked rather than capturing its value, so changes to the
                // view's loupe are seen.
                return this.@this._loupe;
            }
        }

        internal class DataStateGetter<datum> : FSharpFunc<Unit, ViewDataState>
        {
            public ViewCore<datum> @this;
            internal DataStateGetter(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override ViewDataState Invoke(Unit unit)
            {
                // Likewise returns the view's current _dataState at each call.
                return this.@this._dataState;
            }
        }

        internal class MainSubXAxisGetter<datum> : FSharpFunc<int, Tuple<bool, bool>>
        {
            public ViewCore<datum> @this;
            internal MainSubXAxisGetter(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override Tuple<bool, bool> Invoke(int subNum)
            {
                // subNum is forwarded to mainSubXAx, and its pair of flags is returned unchanged.
                return this.@this.mainSubXAx(subNum);
            }
        }

        internal class TupleFirstSelector : FSharpFunc<AreaWeight, AreaInfo>
        {
            internal TupleFirstSelector() { }
            public override AreaInfo Invoke(AreaWeight tuple)
            {
                return tuple.Item1;
            }
        }

        internal class RefValueGetter : FSharpFunc<FSharpRef<double>, double>
        {
            internal RefValueGetter() { }
            public override double Invoke(FSharpRef<double> cell)
            {
                // Dereferences the cell at call time, so it returns whatever the cell holds then.
                return cell.contents;
            }
        }

        internal class MinMaxUpdater : FSharpFunc<AreaInfo, Unit>
        {
            public double minValue;
            public double maxValue;
            internal MinMaxUpdater(double minValue, double maxValue)
            {
                this.minValue = minValue;
                this.maxValue = maxValue;
            }
            public override Unit Invoke(AreaInfo areaInfo)
            {
                // The same captured minimum and maximum are applied to every area this function is
                // mapped over.
                Utils.updateMinMax(minValue, maxValue, areaInfo);
                return null;
            }
        }

        internal class AreaRectReplacer : FSharpFunc<Tuple<AreaTransfer, RectangleF>, AreaTransfer>
        {
            internal AreaRectReplacer() { }
            /// <summary>
            /// Keeps the transfer function and every AreaInfo field except the bounds, which are
            /// replaced by the paired rectangle. A new AreaInfo is built rather than the old one
            /// being modified.
            /// </summary>
            public override AreaTransfer Invoke(Tuple<AreaTransfer, RectangleF> pair)
            {
                AreaTransfer transfer = pair.Item1;
                RectangleF rect = pair.Item2;
                FSharpFunc<AreaInfo, TransferSet> transferF = transfer.Item2;
                AreaInfo info = transfer.Item1;
                return new AreaTransfer(
                    new AreaInfo(info.RendererFuncs, info.CalcMinMaxSets, rect, info.YMaxMinRef, info.PropertyValue, info.AreaId),
                    transferF);
            }
        }

        internal partial class AreaLayoutStep<datum> : FSharpFunc<AreaWeight, Tuple<FSharpList<AreaWeight>, double>>
        {
            public ViewCore<datum> @this;
            public double sideAd;
            public double Top;
            public double mainH;
            public FSharpList<AreaWeight> list;
            public double left;
            internal AreaLayoutStep(ViewCore<datum> @this, double sideAd, double Top, double mainH, FSharpList<AreaWeight> list, double left)
            {
                this.@this = @this;
                this.sideAd = sideAd;
                this.Top = Top;
                this.mainH = mainH;
                this.list = list;
                this.left = left;
            }
            /// <summary>
            /// A single fold step places one area. The area is prepended to the accumulated list,
            /// and the new left edge is returned for the next element.
            /// </summary>
            public override Tuple<FSharpList<AreaWeight>, double> Invoke(AreaWeight pair)
            {
                AreaInfo info = pair.Item1;
                double weight = pair.Item2;
                // The width is areaWidth * weight * sideAd. For example, areaWidth 1000, weight 0.25 and
                // sideAd 0.9 give 225, and the next area starts at left + 225. Top and height are
                // shared by every area in the row.
                AreaInfo placed = new AreaInfo(info.RendererFuncs, info.CalcMinMaxSets,
                    new RectangleF(left, Top, this.@this._layoutB.areaWidth * weight * sideAd, mainH),
                    info.YMaxMinRef, info.PropertyValue, info.AreaId);
                // Because Cons prepends, folding areas A, B, C yields the list C, B, A. Callers
                // that need the input order must reverse it.
                return new Tuple<FSharpList<AreaWeight>, double>(
                    FSharpList<AreaWeight>.Cons(new AreaWeight(placed, weight), list),
                    left + placed.Bounds.Width);
            }
        }

        /// <summary>
        /// Has the curried shape a fold expects: the state (the list so far and the current left
        /// edge) comes first, then the element. sideAd, Top and mainH have no constructor and must
        /// be set before use.
        /// </summary>
        internal class AreaLayoutFolder<datum> : FSharpFunc<Tuple<FSharpList<AreaWeight>, double>, FSharpFunc<AreaWeight, Tuple<FSharpList<AreaWeight>, double>>>
        {
            public ViewCore<datum> @this;
            public double sideAd;
            public double Top;
            public double mainH;
            public override FSharpFunc<AreaWeight, Tuple<FSharpList<AreaWeight>, double>> Invoke(Tuple<FSharpList<AreaWeight>, double> state)
            {
                FSharpList<AreaWeight> list = state.Item1;
                double left = state.Item2;
                // A fresh step closure is built for each element, capturing the accumulated list
                // and left edge from that state.
                return new AreaLayoutStep<datum>(this.@this, sideAd, Top, mainH, list, left);
            }
        }

        internal class RelativeValidityCheck : FSharpFunc<Unit, bool>
        {
            public SymbolDataNode dNode;
            public MultiDataPolicy mdPolicy;
            internal RelativeValidityCheck(SymbolDataNode dNode, MultiDataPolicy mdPolicy)
            {
                this.dNode = dNode;
                this.mdPolicy = mdPolicy;
            }
            public override bool Invoke(Unit unit)
            {
                // The relative-validity check runs only for the MultiDataPolicy case with union
                // tag 1. Every other case is treated as valid without inspecting the node.
                if (mdPolicy.Tag == 1)
                {
                    return ViewCoreUtil.relativeIsValid(dNode);
                }
                return true;
            }
        }

        internal class SeriesCountGetter : FSharpFunc<Unit, int>
        {
            public ISeries ser;
            internal SeriesCountGetter(ISeries ser)
            {
                this.ser = ser;
            }
            public override int Invoke(Unit unit)
            {
                // Reads Count on each call, so a series that grows after this getter is created
                // reports its new length.
                return ser.Count;
            }
        }

        internal class ShiftCountSetter : FSharpFunc<int, Unit>
        {
            public ISeries ser;
            internal ShiftCountSetter(ISeries ser)
            {
                this.ser = ser;
            }
            public override Unit Invoke(int i)
            {
                // Writes straight through to the series. A later ShiftCountGetter on the same
                // series reads this value back.
                ser.IndexerShiftCount = i;
                return null;
            }
        }

        internal class ShiftCountGetter : FSharpFunc<Unit, int>
        {
            public ISeries ser;
            internal ShiftCountGetter(ISeries ser)
            {
                this.ser = ser;
            }
            public override int Invoke(Unit unit)
            {
                return ser.IndexerShiftCount;
            }
        }

        internal class NodeGroupPairer<datum> : FSharpFunc<SymbolDataNode, Tuple<MDNodeGroup, Tuple<SymbolDataNode, ISeries>>>
        {
            public ViewCore<datum> @this;
            internal NodeGroupPairer(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override Tuple<MDNodeGroup, Tuple<SymbolDataNode, ISeries>> Invoke(SymbolDataNode d)
            {
                // dNodeToMDNGrp yields a group and a series. The data node is then re-paired with
                // that series, so later steps can group by MDNodeGroup while keeping both.
                Tuple<MDNodeGroup, ISeries> group = this.@this.dNodeToMDNGrp(d);
                ISeries ser = group.Item2;
                return new Tuple<MDNodeGroup, Tuple<SymbolDataNode, ISeries>>(group.Item1, new Tuple<SymbolDataNode, ISeries>(d, ser));
            }
        }

        internal class CalcNodeBuilder : FSharpFunc<Tuple<SymbolDataNode, ISeries>, Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>>>
        {
            public MDNHandlerSrc src;
            public SymbolDataNode DataNode;
            public IndicatorInfo indInfo;
            public ISeries mainSer;
            internal CalcNodeBuilder(MDNHandlerSrc src, SymbolDataNode d, IndicatorInfo indInfo, ISeries mainSer)
            {
                this.src = src;
                this.DataNode = d;
                this.indInfo = indInfo;
                this.mainSer = mainSer;
            }
            public override Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>> Invoke(Tuple<SymbolDataNode, ISeries> pair)
            {
                SymbolDataNode node = pair.Item1;
                ISeries ser = pair.Item2;
                // The parameter list and a two-element series array go to the source's calc-set
                // function, with the main series first and the paired series second. The result is
                // an inner calc set and a follow-up function, which are wrapped into a
                // CalculateSet.
                CalcSetPair calcSetPair = FSharpFunc<CtorList, ISeries[]>.InvokeFast<CalcSetPair>(
                    src.calcSetInnerFunc, indInfo.paramList, new ISeries[] { mainSer, ser });
                CalculateSet calcSet = new CalculateSet(calcSetPair.Item1, calcSetPair.Item2);
                // Plot info is recomputed for the paired node's identifier and the indicator's
                // key. Only seriesPlotList is replaced in the copied IndicatorInfo; every other
                // field is carried over.
                FSharpList<SeriesPlotInfo> plots = FSharpFunc<MisaNo.Util.Util.Id, string>.InvokeFast<FSharpList<SeriesPlotInfo>, FSharpList<SeriesPlotInfo>>(
                    src.updatePlotInfoFunc, node.identifier, indInfo.keyValue, indInfo.seriesPlotList);
                IndicatorInfo info = new IndicatorInfo(indInfo.keyValue, indInfo.calcKeyValue, indInfo.displayText, indInfo.sourceValueType,
                    indInfo.paramList, indInfo.paramInfoList, plots, indInfo.scaleLineList, indInfo.areaValue, indInfo.axisPolicyValue, indInfo.decimalNumValue);
                // The node list holds the captured DataNode first and the paired node second.
                FSharpList<SymbolDataNode> nodes = FSharpList<SymbolDataNode>.Cons(DataNode,
                    FSharpList<SymbolDataNode>.Cons(node, FSharpList<SymbolDataNode>.Empty));
                // Takes an id from the shared global counter and advances it. For example, with
                // CurrentId at 7 the new CalcNode gets id 7 and the counter becomes 8, so each
                // invocation uses up one id.
                int id = MisaNo.Util.Util.CurrentId;
                MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
                // Returns a one-element CalcNode list. The node has TSAxisInfo(false) and no child
                // nodes.
                return new Tuple<FSharpList<SymbolDataNode>, FSharpList<CalcNode>>(nodes,
                    FSharpList<CalcNode>.Cons(
                        new CalcNode(new MisaNo.Util.Util.Id(id), info, new TSAxisInfo(false), calcSet, FSharpList<CalcNode>.Empty),
                        FSharpList<CalcNode>.Empty));
            }
        }

        internal class HandlerSourceAdder<datum> : FSharpFunc<MDNHandlerSrc, Unit>
        {
            public ViewCore<datum> @this;
            internal HandlerSourceAdder(ViewCore<datum> @this)
            {
                this.@this = @this;
            }
            public override Unit Invoke(MDNHandlerSrc src)
            {
                this.@this.addMDNHandlerFromSrc(src);
                return null;
            }
        }

        internal class HandlerSourceFilter : FSharpFunc<MDNHandlerSrc, bool>
        {
            public MDNHandlerSrc mdnHSrc;
            internal HandlerSourceFilter(MDNHandlerSrc mdnHSrc)
            {
                this.mdnHSrc = mdnHSrc;
            }
            public override bool Invoke(MDNHandlerSrc v)
            {
                // Keeps every source whose id differs from the captured one. As a filter predicate
                // it drops each source sharing that id, duplicates included.
                return !(v.idValue.id == mdnHSrc.idValue.id);
            }
        }

        internal class NodeRemover : FSharpFunc<SymbolDataNode, Unit>
        {
            public ProcessHub objectArg;
            internal NodeRemover(ProcessHub objectArg)
            {
                this.objectArg = objectArg;
            }
            public override Unit Invoke(SymbolDataNode node)
            {
                // Each node passed in is handed to ProcessHub.removeDNode, one at a time.
                objectArg.removeDNode(node);
                return null;
            }
        }

        internal class NodeIdFilter : FSharpFunc<SymbolDataNode, bool>
        {
            public SymbolDataNode dNode;
            internal NodeIdFilter(SymbolDataNode dNode)
            {
                this.dNode = dNode;
            }
            public override bool Invoke(SymbolDataNode v)
            {
                // Keeps only nodes whose identifier id differs from the captured node's id, so
                // every node with that id is filtered out.
                return !(v.identifier.id == dNode.identifier.id);
            }
        }

        internal class CalcNodeReplacer : FSharpFunc<CalcNode, CalcNode>
        {
            public CalcNode cNode;
            internal CalcNodeReplacer(CalcNode cNode)
            {
                this.cNode = cNode;
            }
            public override CalcNode Invoke(CalcNode c)
            {
                // Works as a map step. Any node whose nodeId equals the replacement's is swapped
                // for the captured node, and all other nodes pass through unchanged.
                if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<MisaNo.Util.Util.Id>(c.nodeId, cNode.nodeId))
                {
                    return cNode;
                }
                return c;
            }
        }

        internal class SymbolNodeSetter : FSharpFunc<IDataEventProc, Unit>
        {
            public SymbolDataNode d;
            internal SymbolNodeSetter(SymbolDataNode d)
            {
                this.d = d;
            }
            public override Unit Invoke(IDataEventProc p)
            {
                // The same data node is attached to each event processor this function is applied
                // to.
                p.SetSymbolDataNode(d);
                return null;
            }
        }

        internal class RenderInvoker : FSharpFunc<GraphicsAction, Unit>
        {
            public IGraphics g;
            internal RenderInvoker(IGraphics g)
            {
                this.g = g;
            }
            public override Unit Invoke(GraphicsAction f)
            {
                // Runs the action directly on the captured graphics target, with no wrapper, so an
                // exception propagates to the caller.
                return f.Invoke(g);
            }
        }

        internal class GuardedRender : FSharpFunc<Unit, Unit>
        {
            public IGraphics g;
            public AreaInfo aInfo;
            public AreaRenderFunc render;
            internal GuardedRender(IGraphics g, AreaInfo aInfo, AreaRenderFunc render)
            {
                this.g = g;
                this.aInfo = aInfo;
                this.render = render;
            }
            public override Unit Invoke(Unit unit)
            {
                // InvokeFast passes the area and the graphics target together to the curried
                // renderer.
                return FSharpFunc<AreaInfo, IGraphics>.InvokeFast<Unit>(render, aInfo, g);
            }
        }

        /// <summary> runs one renderer of an area, logging its duration when enabled </summary>
        internal class TimedRenderLogger : OptimizedClosures.FSharpFunc<int, AreaRenderFunc, Unit>
        {
            public IGraphics g;
            public AreaInfo aInfo;
            internal TimedRenderLogger(IGraphics g, AreaInfo aInfo)
            {
                this.g = g;
                this.aInfo = aInfo;
            }
            public override Unit Invoke(int i, AreaRenderFunc render)
            {
                // The stopwatch covers the renderer together with its try_log_exceptOF wrapper.
                // The elapsed time is read once the wrapped call returns.
                Stopwatch watch = Stopwatch.StartNew();
                Utils.try_log_exceptOF(new GuardedRender(g, aInfo, render));
                // With index 2 and 15 ms elapsed, the message reads "render-2 took[15]". The text
                // is built on every call but is logged only when dumpViewCoreRenderer is set.
                string message = "render-" + i.ToString() + " took[" + watch.ElapsedMilliseconds.ToString() + "]";
                if (Trading.Chart.Environment.dumpViewCoreRenderer)
                {
                    return MisaNo.Log.logF.Invoke(message);
                }
                return null;
            }
        }

        internal class AreaRenderer : FSharpFunc<AreaInfo, Unit>
        {
            public IGraphics g;
            internal AreaRenderer(IGraphics g)
            {
                this.g = g;
            }
            public override Unit Invoke(AreaInfo aInfo)
            {
                // Renders every renderer of one area, so mapping this over several areas renders
                // them in turn.
                RenderArea(g, aInfo);
                return null;
            }
        }

        internal class AreaFromTuple : FSharpFunc<AreaWeight, AreaInfo>
        {
            internal AreaFromTuple() { }
            public override AreaInfo Invoke(AreaWeight tuple)
            {
                return tuple.Item1;
            }
        }

        internal class RenderApplier : FSharpFunc<GraphicsAction, Unit>
        {
            public IGraphics g;
            internal RenderApplier(IGraphics g)
            {
                this.g = g;
            }
            public override Unit Invoke(GraphicsAction f)
            {
                // Like RenderInvoker, the action is applied directly, so its failures reach the
                // caller.
                return f.Invoke(g);
            }
        }

        internal class DeferredRender : FSharpFunc<Unit, Unit>
        {
            public IGraphics g;
            public GraphicsAction f;
            internal DeferredRender(IGraphics g, GraphicsAction f)
            {
                this.g = g;
                this.f = f;
            }
            public override Unit Invoke(Unit unit)
            {
                // Delays applying the action until Invoke, so that try_log_exceptOF can call it
                // inside its own wrapper.
                return f.Invoke(g);
            }
        }

        internal class SafeRenderRunner : FSharpFunc<GraphicsAction, Unit>
        {
            public IGraphics g;
            internal SafeRenderRunner(IGraphics g)
            {
                this.g = g;
            }
            public override Unit Invoke(GraphicsAction f)
            {
                // Unlike RenderApplier, the action runs through DeferredRender under
                // Utils.try_log_exceptOF rather than being called directly.
                Utils.try_log_exceptOF(new DeferredRender(g, f));
                return null;
            }
        }
    }
}
