/*
 * Closure objects that wire per-area chart data into F# list pipelines. Mappers turn each area's
 * symbol/renderer/transform tuple into a node render action, an axis-policy triple, or a
 * transform/range/decimals triple. FoldStateAccumulator and AreaListBuilder together form a
 * curried fold step that prepends one y-axis renderer and its width cell per element. Small
 * adapters turn style, loupe and drawing-item calls into AreaInfo -> IGraphics -> Unit drawers,
 * and the transform factories defer building coordinate transforms until they are invoked. State
 * is shared through FSharpRef cells (MinMax ranges, width values) that are read when the closures
 * run rather than when they are built.
 */
using System;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Picker = Trading.Chart.DrawingItemLib.DItemFacade;

using static Trading.Chart.BaseTypes;
using MisaNo;
using MisaNo.UI;
using IGraphics = MisaNo.UI.IGraphics;
using LoupeF = System.Func<Trading.Chart.BaseTypes.LoupeType>;


namespace Trading.Chart {
public static partial class ViewCoreUtil{
    /// <summary>
    /// Builds the drawer for one area; Invoke ignores the SymbolDataNode (Item1) and the trailing
    /// bool (Item6) and uses only the renderers, transform pair, isLinf flag and range cell.
    /// </summary>
    internal class AreaInfoMapper : FSharpFunc<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>, FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>
    {
        public FSharpFunc<Unit, Tuple<double, double>> fromToF;
        public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTransWithLoupe;

        internal AreaInfoMapper(FSharpFunc<Unit, Tuple<double, double>> fromToF,
            FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTransWithLoupe)
        {
            this.fromToF = fromToF;
            this.toXYTransWithLoupe = toXYTransWithLoupe;
        }

        public override FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> Invoke(Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool> tupledArg)
        {
            FSharpList<INodeRenderer> ld = tupledArg.Item2;
            TransformPair<double, double> tr = tupledArg.Item3;
            FSharpFunc<Unit, bool> isLinf = tupledArg.Item4;
            FSharpRef<MinMax> minMaxRef = tupledArg.Item5;
            // InvokeFast applies the curried function to the transform pair and the range cell
            // together; the AreaInfo argument is left open, so NodeRenderAction receives a
            // function it can complete per area at draw time. The MinMax cell is passed as a
            // reference, not as a snapshot of its contents.
            FSharpFunc<AreaInfo, XYTransform> xyTransF = FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>>.InvokeFast<FSharpFunc<AreaInfo, XYTransform>>(toXYTransWithLoupe, tr, minMaxRef);
            return new NodeRenderAction(fromToF, ld, isLinf, xyTransF);
        }
    }

    /// <summary>
    /// Pass-through mapper that leaves the renderer list and range cell untouched and appends
    /// param.axisPolicy as a third item; every tuple mapped by one instance gets the same policy.
    /// </summary>
    internal class AxisPolicyMapper<T> : FSharpFunc<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>, Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>>
    {
        public ViewCoreBaseParam<T> param;

        internal AxisPolicyMapper(ViewCoreBaseParam<T> param)
        {
            this.param = param;
        }

        public override Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy> Invoke(Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>> tupledArg)
        {
            var renderers = tupledArg.Item1;
            var minMaxRef = tupledArg.Item2;
            return new Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>(renderers, minMaxRef, param.axisPolicy);
        }
    }

    internal partial class WeightReader : FSharpFunc<Unit, double>
    {
        /// <summary>
        /// Width cells of the axes processed before the current one; the list is held as given, so
        /// the sum reflects whatever those cells contain when Invoke runs.
        /// </summary>
        public FSharpList<FSharpRef<double>> wRefs;

        internal WeightReader(FSharpList<FSharpRef<double>> wRefs)
        {
            this.wRefs = wRefs;
        }

        /// <summary>The summed label widths of the axes already laid out.</summary>
        public override double Invoke(Unit unitVar0)
        {
            // The sum is recomputed on every call, so cells written after this reader was built
            // are included; an empty list yields 0.0.
            double sum = 0.0;
            foreach (FSharpRef<double> w in wRefs) sum += w.contents;
            return sum;
        }
    }

    /// <summary>
    /// One fold step with the accumulated state (AreaDrawers, wRefs) captured in fields; Invoke
    /// takes the next 7-tuple and returns the new state with one more y-axis renderer and one more
    /// width cell.
    /// </summary>
    internal class AreaListBuilder : FSharpFunc<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>, Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>>>
    {
        public FSharpFunc<Unit, ViewDataState> _dataStateF;
        public IChartStyle style;
        public FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> AreaDrawers;
        public FSharpList<FSharpRef<double>> wRefs;

        internal AreaListBuilder(FSharpFunc<Unit, ViewDataState> _dataStateF, IChartStyle style,
            FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> areaDrawers,
            FSharpList<FSharpRef<double>> wRefs)
        {
            this._dataStateF = _dataStateF;
            this.style = style;
            this.AreaDrawers = areaDrawers;
            this.wRefs = wRefs;
        }

        public override Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>> Invoke(Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool> dyBase)
        {
            var wRef = dyBase.Item3;
            // The reader is built over wRefs before the current cell is added, so this axis sees
            // only earlier axes' widths. For example, with earlier cells holding 12 and 8, weightF
            // returns 20, and the first axis of a fold always gets 0.0.
            FSharpFunc<Unit, double> weightF = new WeightReader(wRefs);
            // Both lists grow by Cons at the head, so after the fold the last element's renderer
            // and cell come first, and the two lists stay aligned position for position.
            return new Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>>(
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons(BuildYAxisRenderer(_dataStateF, style, dyBase.Item1, dyBase.Item2, dyBase.Item3, dyBase.Item4, dyBase.Item5, dyBase.Item6, dyBase.Item7, weightF), AreaDrawers),
                FSharpList<FSharpRef<double>>.Cons(wRef, wRefs));
        }
    }

    /// <summary>
    /// Curried folder of shape state -&gt; element -&gt; state, the form F# folds expect: Invoke
    /// takes the (drawers, widths) accumulator and returns an AreaListBuilder waiting for the next
    /// element.
    /// </summary>
    internal class FoldStateAccumulator : FSharpFunc<Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>>, FSharpFunc<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>, Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>>>>
    {
        public FSharpFunc<Unit, ViewDataState> _dataStateF;
        public IChartStyle style;

        internal FoldStateAccumulator(FSharpFunc<Unit, ViewDataState> _dataStateF, IChartStyle style)
        {
            this._dataStateF = _dataStateF;
            this.style = style;
        }

        public override FSharpFunc<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>, Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>>> Invoke(Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpRef<double>>> tupledArg)
        {
            var vs = tupledArg.Item1;
            var wRefs = tupledArg.Item2;
            // Each step creates a new builder over the current lists; earlier lists are not
            // mutated, only extended by Cons.
            return new AreaListBuilder(_dataStateF, style, vs, wRefs);
        }
    }

    /// <summary>
    /// Adapts IChartStyle.FillArea to a two-argument closure; deriving from OptimizedClosures lets
    /// F# callers pass AreaInfo and IGraphics in one call without building an intermediate closure.
    /// </summary>
    internal class FillAreaRenderer : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit>
    {
        public IChartStyle style;

        internal FillAreaRenderer(IChartStyle style)
        {
            this.style = style;
        }

        public override Unit Invoke(AreaInfo aInfo, IGraphics g)
        {
            style.FillArea(aInfo, g);
            // Compiled F# represents the unit value as null, so null here is the normal Unit
            // result.
            return null;
        }
    }

    /// <summary>
    /// Draws the loupe marks through RenderUtil.yMinMaxRender, passing the loupe getter itself
    /// rather than a LoupeType value fetched at construction.
    /// </summary>
    internal class LoupeMarkRenderer : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit>
    {
        public FSharpFunc<Unit, LoupeType> _loupeF;

        internal LoupeMarkRenderer(FSharpFunc<Unit, LoupeType> _loupeF)
        {
            this._loupeF = _loupeF;
        }

        public override Unit Invoke(AreaInfo aInfo, IGraphics g)
        {
            RenderUtil.yMinMaxRender(_loupeF, aInfo, g);
            return null;
        }
    }

    /// <summary>
    /// Same two-argument adapter shape as FillAreaRenderer, but it forwards to IChartStyle.DrawArea
    /// instead of FillArea.
    /// </summary>
    internal class AxisStyleRenderer : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit>
    {
        public IChartStyle style;

        internal AxisStyleRenderer(IChartStyle style)
        {
            this.style = style;
        }

        public override Unit Invoke(AreaInfo aInfo, IGraphics g)
        {
            style.DrawArea(aInfo, g);
            return null;
        }
    }

    /// <summary>
    /// Forwards drawing to the drawing-item facade with the area and graphics it is given; the
    /// facade is captured once and reused on every call.
    /// </summary>
    internal class ItemFacadeRenderer : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit>
    {
        public DrawingItemLib.DItemFacade _dItemFacade;

        internal ItemFacadeRenderer(DrawingItemLib.DItemFacade _dItemFacade)
        {
            this._dItemFacade = _dItemFacade;
        }

        public override Unit Invoke(AreaInfo aInfo, IGraphics g)
        {
            _dItemFacade.Render(aInfo, g);
            return null;
        }
    }

    /// <summary>
    /// Projects an area tuple to the transform pair, the range cell and the symbol's decimal-places
    /// option; the renderer list, isLinf and the trailing bool are dropped. decimalOpt may be None.
    /// </summary>
    internal class AreaPropertyMapper : FSharpFunc<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>, Tuple<TransformPair<double, double>, FSharpRef<MinMax>, FSharpOption<int>>>
    {
        internal AreaPropertyMapper()
        {
        }

        public override Tuple<TransformPair<double, double>, FSharpRef<MinMax>, FSharpOption<int>> Invoke(Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool> tupledArg)
        {
            SymbolDataNode dat = tupledArg.Item1;
            TransformPair<double, double> tr = tupledArg.Item3;
            FSharpRef<MinMax> minMaxRef = tupledArg.Item5;
            // Reading dat.symbolDetail assumes the SymbolDataNode in Item1 is present; the range
            // cell is forwarded by reference.
            return new Tuple<TransformPair<double, double>, FSharpRef<MinMax>, FSharpOption<int>>(tr, minMaxRef, dat.symbolDetail.decimalOpt);
        }
    }

    /// <summary>
    /// Deferred XYTransform builder: the constructor only stores its arguments, and every Invoke
    /// calls getXYTrans again, so nothing is cached and each call works from the captured functions
    /// and the current MinMax cell.
    /// </summary>
    internal class XYTransformFactory2 : FSharpFunc<Unit, XYTransform>
    {
        public FSharpFunc<Unit, Tuple<double, double>> fromToF;
        public FSharpFunc<Unit, LoupeType> _loupeF;
        public FSharpRef<MinMax> minMaxRef;
        public TransformPair<double, double> mainYTransP;
        public AreaInfo aInfo;

        internal XYTransformFactory2(FSharpFunc<Unit, Tuple<double, double>> fromToF,
            FSharpFunc<Unit, LoupeType> _loupeF,
            FSharpRef<MinMax> minMaxRef,
            TransformPair<double, double> mainYTransP,
            AreaInfo aInfo)
        {
            this.fromToF = fromToF;
            this._loupeF = _loupeF;
            this.minMaxRef = minMaxRef;
            this.mainYTransP = mainYTransP;
            this.aInfo = aInfo;
        }

        public override XYTransform Invoke(Unit unitVar0)
        {
            return getXYTrans(fromToF, _loupeF, mainYTransP, minMaxRef, aInfo);
        }
    }

    /// <summary>
    /// Same deferred pattern as XYTransformFactory2, but it also carries the view parameters and
    /// produces the reverse transform through getXYRevTrans on every Invoke.
    /// </summary>
    internal class XYRevTransformFactory<T> : FSharpFunc<Unit, XYRevTransform>
    {
        public ViewCoreBaseParam<T> param;
        public FSharpFunc<Unit, Tuple<double, double>> fromToF;
        public FSharpFunc<Unit, LoupeType> _loupeF;
        public FSharpRef<MinMax> minMaxRef;
        public TransformPair<double, double> mainYTransP;
        public AreaInfo aInfo;

        internal XYRevTransformFactory(ViewCoreBaseParam<T> param,
            FSharpFunc<Unit, Tuple<double, double>> fromToF,
            FSharpFunc<Unit, LoupeType> _loupeF,
            FSharpRef<MinMax> minMaxRef,
            TransformPair<double, double> mainYTransP,
            AreaInfo aInfo)
        {
            this.param = param;
            this.fromToF = fromToF;
            this._loupeF = _loupeF;
            this.minMaxRef = minMaxRef;
            this.mainYTransP = mainYTransP;
            this.aInfo = aInfo;
        }

        /// <summary>
        /// The argument order given to getXYRevTrans differs from the field order: mainYTransP
        /// comes before minMaxRef.
        /// </summary>
        public override XYRevTransform Invoke(Unit unitVar0)
        {
            return getXYRevTrans<T>(param, fromToF, _loupeF, mainYTransP, minMaxRef, aInfo);
        }
    }

    /// <summary>
    /// Deferred builder for the AbXYTransform variant; it captures the same six values as the
    /// reverse factory and calls getAbXYTrans each time it is invoked.
    /// </summary>
    internal class AbXYTransformFactory<T> : FSharpFunc<Unit, AbXYTransform>
    {
        public ViewCoreBaseParam<T> param;
        public FSharpFunc<Unit, Tuple<double, double>> fromToF;
        public FSharpFunc<Unit, LoupeType> _loupeF;
        public FSharpRef<MinMax> minMaxRef;
        public TransformPair<double, double> mainYTransP;
        public AreaInfo aInfo;

        internal AbXYTransformFactory(ViewCoreBaseParam<T> param,
            FSharpFunc<Unit, Tuple<double, double>> fromToF,
            FSharpFunc<Unit, LoupeType> _loupeF,
            FSharpRef<MinMax> minMaxRef,
            TransformPair<double, double> mainYTransP,
            AreaInfo aInfo)
        {
            this.param = param;
            this.fromToF = fromToF;
            this._loupeF = _loupeF;
            this.minMaxRef = minMaxRef;
            this.mainYTransP = mainYTransP;
            this.aInfo = aInfo;
        }

        public override AbXYTransform Invoke(Unit unitVar0)
        {
            return getAbXYTrans<T>(param, fromToF, _loupeF, mainYTransP, minMaxRef, aInfo);
        }
    }

    /// <summary>
    /// Deferred builder for the AbXYRevTransform variant; like the other factories, it rebuilds its
    /// result on each Invoke instead of storing it.
    /// </summary>
    internal class AbXYRevTransformFactory<T> : FSharpFunc<Unit, AbXYRevTransform>
    {
        public ViewCoreBaseParam<T> param;
        public FSharpFunc<Unit, Tuple<double, double>> fromToF;
        public FSharpFunc<Unit, LoupeType> _loupeF;
        public FSharpRef<MinMax> minMaxRef;
        public TransformPair<double, double> mainYTransP;
        public AreaInfo aInfo;

        internal AbXYRevTransformFactory(ViewCoreBaseParam<T> param,
            FSharpFunc<Unit, Tuple<double, double>> fromToF,
            FSharpFunc<Unit, LoupeType> _loupeF,
            FSharpRef<MinMax> minMaxRef,
            TransformPair<double, double> mainYTransP,
            AreaInfo aInfo)
        {
            this.param = param;
            this.fromToF = fromToF;
            this._loupeF = _loupeF;
            this.minMaxRef = minMaxRef;
            this.mainYTransP = mainYTransP;
            this.aInfo = aInfo;
        }

        public override AbXYRevTransform Invoke(Unit unitVar0)
        {
            return getAbXYRevTrans<T>(param, fromToF, _loupeF, mainYTransP, minMaxRef, aInfo);
        }
    }
}
}
