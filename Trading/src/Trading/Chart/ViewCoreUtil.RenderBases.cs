/*
 * Builds the per-area render functions for the chart as F# function objects, so F# list functions
 * and curried calls can use them directly. RendererSelector turns each (Renderer, clip flag,
 * priority) triple into a curried AreaInfo-then-IGraphics function. It uses the transform
 * factories passed to it and can wrap the result in ClippedRenderFunc or put it behind
 * DataStateRenderer. Values shared by reference matter: the same FSharpRef<MinMax> cell goes to
 * renderers, transform factories and projection closures, so one write to it is seen by all of
 * them. Thunk fields such as the loupe and from/to functions are called when a render or transform
 * is requested, not when the closure is built, so the current values are used each time. Other
 * classes here are small mappers and predicates that turn handler and node-base lists into render
 * inputs.
 */
using System;
using Microsoft.FSharp.Core;
using MisaNo.UI;
using static Trading.Chart.BaseTypes;
using Microsoft.FSharp.Collections;
using MisaNo;
using MisaNo.SeriesData;
using Microsoft.FSharp.Reflection;
namespace Trading.Chart {
  public static partial class ViewCoreUtil {
    
    /// <summary>
    /// Wraps a curried render function so that it draws only inside the area's bounds. InnerFunc is
    /// applied to the AreaInfo first, and that partial function is given to RenderUtil.clip along
    /// with aInfo.Bounds.
    /// </summary>
    internal class ClippedRenderFunc : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit> {
      /// <summary>
      /// Curried render function; it gets the area first, then the graphics target.
      /// </summary>
      public FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> InnerFunc;
      internal ClippedRenderFunc(FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> f) {
        this.InnerFunc = f;
      }
      override public Unit Invoke(AreaInfo aInfo, IGraphics g) {
        RenderUtil.clip(g, InnerFunc.Invoke(aInfo), aInfo.Bounds);
        // F# represents unit as null, so null is the normal return here.
        return null;
      }
    }
    
    /// <summary>
    /// Maps a (renderer, clip flag, priority) triple to a (render function, priority) pair and
    /// returns the priority unchanged. Every renderer built by one selector gets the same yTransP
    /// and the same minMaxRef cell.
    /// </summary>
    internal class RendererSelector : FSharpFunc<Tuple<Renderer, bool, RendererPriority>, Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>> {
      public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTrans;
      public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTrans;
      public TransformPair<double, double> yTransP;
      /// <summary>
      /// Shared mutable min/max cell; it is passed by reference and not copied into each renderer.
      /// </summary>
      public FSharpRef<MinMax> minMaxRef;
      internal RendererSelector(FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTrans, FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTrans, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef) {
        this.toXYTrans = toXYTrans;
        this.toYTrans = toYTrans;
        this.yTransP = yTransP;
        this.minMaxRef = minMaxRef;
      }
      override public Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority> Invoke(Tuple<Renderer, bool, RendererPriority> tupledArg) {
        Renderer a = tupledArg.Item1;
        bool b = tupledArg.Item2;
        RendererPriority c = tupledArg.Item3;
        FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> d;
        // Dispatches on the union tag: XYTransRenderer cases go through the XY factory and
        // YTransRenderer cases through the Y factory. Any other case throws.
        if (a.Tag == Renderer.Tags.XYTransRenderer) {
          Renderer.XYTransRenderer e = (Renderer.XYTransRenderer)a;
          FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>> f = e.item;
          d = new XYTransformRenderer(toXYTrans, yTransP, minMaxRef, f);
        } else if (a.Tag == Renderer.Tags.YTransRenderer) {
          Renderer.YTransRenderer g = (Renderer.YTransRenderer)a;
          FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<IGraphics, Unit>> h = g.item;
          d = new YTransformRenderer(toYTrans, yTransP, minMaxRef, h);
        } else {
          throw new Exception("unknown render type");
        }
        FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> i;
        // Clipping is added only when the flag is true; otherwise the renderer can draw outside
        // the area bounds.
        if (b) {
          i = new ClippedRenderFunc(d);
        } else {
          i = d;
        }
        return new Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>(i, c);
      }
    }
    
    /// <summary>
    /// Returns true when a node's indicator area equals IndicatorArea.SameArea. The comparison uses
    /// F# generic structural equality, not reference equality.
    /// </summary>
    internal class CalcNodeSplitPredicate : FSharpFunc<CalcNode, bool> {
      internal CalcNodeSplitPredicate() {
      }
      override public bool Invoke(CalcNode c) {
        IndicatorArea a = c.nodeIndicatorInfo.areaValue;
        IndicatorArea b = IndicatorArea.SameArea;
        return a.Equals(b, LanguagePrimitives.GenericEqualityComparer);
      }
    }
    
    /// <summary>
    /// Identity over a node list. Passing it to ListModule.Collect just concatenates the inner
    /// lists in their original order.
    /// </summary>
    internal class IdentityNodeList : FSharpFunc<FSharpList<CalcNode>, FSharpList<CalcNode>> {
      internal IdentityNodeList() {
      }
      override public FSharpList<CalcNode> Invoke(FSharpList<CalcNode> x) {
        return x;
      }
    }
    
    /// <summary>
    /// Turns a bar index into a double by handing the captured date series, the time-to-value
    /// function and the index to Utils.dtSerToIndToInter.
    /// </summary>
    internal class TimeIndexInterpolator : FSharpFunc<int, double> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Series<DateTime> dtSer;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<DateTime, double> timeToInter;
      internal TimeIndexInterpolator(Series<DateTime> dtSer, FSharpFunc<DateTime, double> timeToInter) {
        this.dtSer = dtSer;
        this.timeToInter = timeToInter;
      }
      override public double Invoke(int ind) {
        return Utils.dtSerToIndToInter(dtSer, timeToInter, ind);
      }
    }
    
    /// <summary>
    /// For one handler, gathers every CalcNode from its symbolCalcPairs and pairs that list with an
    /// index interpolator over the handler's date series. For example, pairs [(s1,[n1;n2]);
    /// (s2,[n3])] unzip to [[n1;n2];[n3]], and Collect flattens that to [n1;n2;n3]. A handler with
    /// no pairs gives an empty node list.
    /// </summary>
    internal class MdnHandlerRenderMapper<a> : FSharpFunc<MDNHandler, Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public ViewCoreBaseParam<a> param;
      internal MdnHandlerRenderMapper(ViewCoreBaseParam<a> param) {
        this.param = param;
      }
      override public Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>> Invoke(MDNHandler h) {
        FSharpList<CalcNode> a = ListModule.Collect<FSharpList<CalcNode>, CalcNode>(new IdentityNodeList(), ListModule.Unzip<FSharpList<SymbolDataNode>, FSharpList<CalcNode>>(h.symbolCalcPairs).Item2);
        Series<DateTime> b = h.datePair.series;
        // The time conversion comes from the shared view parameters, so every handler maps time
        // the same way.
        FSharpFunc<DateTime, double> c = param.timeToInterFn;
        return new Tuple<FSharpList<CalcNode>, FSharpFunc<int, double>>(a, new TimeIndexInterpolator(b, c));
      }
    }
    
    /// <summary>
    /// Returns true when the handler has at least one symbol/calc pair, so handlers with no pairs
    /// can be filtered out.
    /// </summary>
    internal class HasNodesPredicate : FSharpFunc<MDNHandler, bool> {
      internal HasNodesPredicate() {
      }
      override public bool Invoke(MDNHandler h) {
        return h.symbolCalcPairs.Length > 0;
      }
    }
    
    /// <summary>
    /// Wraps a render function so it runs only while the view reports that it has data.
    /// </summary>
    internal class DataStateRenderer : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, ViewDataState> _dataStateF;
      public FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> RenderFunc;
      internal DataStateRenderer(FSharpFunc<Unit, ViewDataState> _dataStateF, FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> f) {
        this._dataStateF = _dataStateF;
        this.RenderFunc = f;
      }
      override public Unit Invoke(AreaInfo aInfo, IGraphics g) {
        // The data state is read again on every render rather than captured once, so a change in
        // state takes effect on the next draw; any state other than HasData draws nothing.
        if (_dataStateF.Invoke(null).Tag == ViewDataState.Tags.HasData) {
          // InvokeFast calls the two-argument form directly when RenderFunc supports it, which
          // avoids building an intermediate closure for each draw.
          return FSharpFunc<AreaInfo, IGraphics>.InvokeFast<Unit>(RenderFunc, aInfo, g);
        } else {
          return null;
        }
      }
    }
    
    /// <summary>
    /// Three-argument transform factory that forwards its captured from/to and loupe thunks, plus
    /// the call-time arguments, to cfo. Because it is an optimized closure, a curried call with all
    /// three arguments reaches this Invoke in one step.
    /// </summary>
    internal class XYTransformFactory : OptimizedClosures.FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>, AreaInfo, XYTransform> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<double, double>> fromToF;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      internal XYTransformFactory(FSharpFunc<Unit, Tuple<double, double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF) {
        this.fromToF = fromToF;
        this._loupeF = _loupeF;
      }
      override public XYTransform Invoke(TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo) {
        return cfo(fromToF, _loupeF, yTransP, minMaxRef, aInfo);
      }
    }
    
    /// <summary>
    /// Same as XYTransformFactory, but builds a YTransform through cfp and takes no from/to thunk.
    /// </summary>
    internal class YTransformFactory : OptimizedClosures.FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>, AreaInfo, YTransform> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      internal YTransformFactory(FSharpFunc<Unit, LoupeType> _loupeF) {
        this._loupeF = _loupeF;
      }
      override public YTransform Invoke(TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef, AreaInfo aInfo) {
        return cfp(_loupeF, yTransP, minMaxRef, aInfo);
      }
    }
    
    /// <summary>
    /// Unit-to-bool function that always returns true.
    /// </summary>
    internal class AlwaysTrueFunc : FSharpFunc<Unit, bool> {
      internal AlwaysTrueFunc() {
      }
      override public bool Invoke(Unit _arg4) {
        return true;
      }
    }
    
    /// <summary>
    /// Returns a new mutable cell starting at MinMax(1.0, 0.0) on each call, so each caller gets
    /// its own cell and does not share one.
    /// </summary>
    internal class InitialMinMaxProvider : FSharpFunc<Unit, FSharpRef<MinMax>> {
      internal InitialMinMaxProvider() {
      }
      override public FSharpRef<MinMax> Invoke(Unit unitVar0) {
        return new FSharpRef<MinMax>(new MinMax(1.0, 0.0));
      }
    }
    
    /// <summary>
    /// Gives every node the same captured transform pair; the node argument is ignored.
    /// </summary>
    internal class NodeTransformSelector : FSharpFunc<SymbolDataNode, TransformPair<double, double>> {
      public TransformPair<double, double> yTransP;
      internal NodeTransformSelector(TransformPair<double, double> yTransP) {
        this.yTransP = yTransP;
      }
      override public TransformPair<double, double> Invoke(SymbolDataNode _arg5) {
        return yTransP;
      }
    }
    
    /// <summary>
    /// Two-argument predicate over a node and unit that always returns true.
    /// </summary>
    internal class AlwaysTrueNodeFunc : OptimizedClosures.FSharpFunc<SymbolDataNode, Unit, bool> {
      internal AlwaysTrueNodeFunc() {
      }
      override public bool Invoke(SymbolDataNode _arg6, Unit unitVar1) {
        return true;
      }
    }
    
    /// <summary>
    /// Takes one six-part node base and keeps only its renderers, transform pair and unit-to-bool
    /// function. It returns them as a one-element list next to the base's min/max cell. The node
    /// and the trailing bool are dropped.
    /// </summary>
    internal class SingletonRenderTupleMapper : FSharpFunc<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>, Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>> {
      internal SingletonRenderTupleMapper() {
      }
      override public Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>> Invoke(Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool> tupledArg) {
        SymbolDataNode a = tupledArg.Item1;
        FSharpList<INodeRenderer> b = tupledArg.Item2;
        TransformPair<double, double> c = tupledArg.Item3;
        FSharpFunc<Unit, bool> d = tupledArg.Item4;
        FSharpRef<MinMax> e = tupledArg.Item5;
        bool f = tupledArg.Item6;
        return new Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>(FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>.Cons(new Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>(b, c, d), FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>.Empty), e);
      }
    }
    
    /// <summary>
    /// Applies SingletonRenderTupleMapper to each node base in order. An empty input gives an empty
    /// list.
    /// </summary>
    internal class MapRenderBasesFunc : FSharpFunc<FSharpList<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>>, FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>>> {
      internal MapRenderBasesFunc() {
      }
      override public FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>> Invoke(FSharpList<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>> nrBases) {
        return ListModule.Map<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>, Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>>>(new SingletonRenderTupleMapper(), nrBases);
      }
    }
    
    /// <summary>
    /// For a given area, builds a YTransform through cfp and returns only its yInterToUIFunc. The
    /// transform is rebuilt on every call, so it reflects the loupe and the min/max cell as they
    /// are at that moment.
    /// </summary>
    internal class CttProjectionFunc : FSharpFunc<AreaInfo, FSharpFunc<double, double>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      public TransformPair<double, double> yTransP;
      public FSharpRef<MinMax> minMaxRef;
      internal CttProjectionFunc(FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double, double> yTransP, FSharpRef<MinMax> minMaxRef) {
        this._loupeF = _loupeF;
        this.yTransP = yTransP;
        this.minMaxRef = minMaxRef;
      }
      override public FSharpFunc<double, double> Invoke(AreaInfo aInfo) {
        return cfp(_loupeF, yTransP, minMaxRef, aInfo).yInterToUIFunc;
      }
    }
    
    /// <summary>
    /// Turns one node base into the seven-part parameter tuple used for rendering. The parts are
    /// the min/max cell, the symbol's optional decimal count, a width cell, the transform's reverse
    /// and forward functions, an area-to-projection closure, and the base's bool flag.
    /// </summary>
    internal class RenderParamsBuilder : FSharpFunc<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>, Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public IChartStyle style;
      internal RenderParamsBuilder(FSharpFunc<Unit, LoupeType> _loupeF, IChartStyle style) {
        this._loupeF = _loupeF;
        this.style = style;
      }
      override public Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool> Invoke(Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool> tupledArg) {
        SymbolDataNode a = tupledArg.Item1;
        FSharpList<INodeRenderer> b = tupledArg.Item2;
        TransformPair<double, double> c = tupledArg.Item3;
        FSharpFunc<Unit, bool> d = tupledArg.Item4;
        FSharpRef<MinMax> e = tupledArg.Item5;
        bool f = tupledArg.Item6;
        // The width cell is new for each base and starts at style.YLabelWidthMin, so writes to one
        // base's width do not affect another base. The projection closure shares this base's
        // transform and min/max cell.
        return new Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>(e, a.symbolDetail.decimalOpt, new FSharpRef<double>(style.YLabelWidthMin), c.reverseFunction, c.forwardFunction, new CttProjectionFunc(_loupeF, c, e), f);
      }
    }
    
    internal partial class LoupeAreaRenderer : FSharpFunc<FSharpList<Tuple<SymbolDataNode, FSharpList<INodeRenderer>, TransformPair<double, double>, FSharpFunc<Unit, bool>, FSharpRef<MinMax>, bool>>, FSharpList<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>>> {
      /// <summary>
      /// Loupe function and chart style, the same two values RenderParamsBuilder takes; the loupe
      /// is held as a thunk, not as a stored LoupeType value.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public IChartStyle style;
    }
  }
}
