/*
 * Builds F# closure objects that assemble side chart areas and the Y-value converters those areas
 * use. SideAreaBuilder turns one SideAreaDef into an AreaInfo plus its ratio: renderersToF splits
 * the renderer entries into three lists, and those lists are merged in a fixed order with the
 * style's fill and frame renderers and an optional Y-axis renderer. TransferSetFactory and
 * CrossCVBaseListFunc run for each AreaInfo. They pair forward and reverse transforms built from
 * the same captured loupe function, from/to function, min/max ref cells and transform pairs.
 * Because those ref cells are shared objects, every closure built from one set of fields refers to
 * the same cells.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using LanguagePrimitives = Microsoft.FSharp.Core.LanguagePrimitives;
using Unit = Microsoft.FSharp.Core.Unit;
using Operators = Microsoft.FSharp.Core.Operators;
using MisaNo.UI;
using Trading.Chart;
using static Trading.Chart.BaseTypes;

namespace Trading.Chart
{
  public static partial class ViewCoreUtil 
  {
    /// <summary>
    /// Captures everything the four transform factories need, so that one AreaInfo produces a
    /// complete TransferSet. The same minMaxRef and mainYTransP instances are handed to all four
    /// factories.
    /// </summary>
    internal class TransferSetFactory<T> : FSharpFunc<AreaInfo, TransferSet> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewCoreBaseParam<T> param;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<double,double>> fromToF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      /// <summary>
      /// Ref cell, not a plain MinMax: every factory built here receives this same cell object.
      /// </summary>
      public FSharpRef<MinMax> minMaxRef;
      public TransformPair<double,double> mainYTransP;
      internal TransferSetFactory(ViewCoreBaseParam<T> param, FSharpFunc<Unit, Tuple<double,double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, FSharpRef<MinMax> minMaxRef, TransformPair<double,double> mainYTransP) {
        this.param = param;
        this.fromToF = fromToF;
        this._loupeF = _loupeF;
        this.minMaxRef = minMaxRef;
        this.mainYTransP = mainYTransP;
      }
      /// <summary>
      /// XYTransformFactory2 is the only factory of the four that is not given param and is not
      /// generic in T. Every factory gets the same aInfo.
      /// </summary>
      public override TransferSet Invoke(AreaInfo aInfo) {
        return new TransferSet(new XYTransformFactory2(fromToF, _loupeF, minMaxRef, mainYTransP, aInfo), new XYRevTransformFactory<T>(param, fromToF, _loupeF, minMaxRef, mainYTransP, aInfo), new AbXYTransformFactory<T>(param, fromToF, _loupeF, minMaxRef, mainYTransP, aInfo), new AbXYRevTransformFactory<T>(param, fromToF, _loupeF, minMaxRef, mainYTransP, aInfo));
      }
    }
    
    /// <summary>
    /// Constant closure that ignores its unit argument and returns 0. SideAreaBuilder passes it as
    /// the final argument of BuildYAxisRenderer.
    /// </summary>
    internal class ZeroValueFunc : FSharpFunc<Unit, double> {
      internal ZeroValueFunc() {
      }
      public override double Invoke(Unit unit) {
        return 0d;
      }
    }
    
    /// <summary>
    /// Adapts style.FillArea to the two-argument renderer shape used in renderer lists. Returning
    /// null yields F# unit, which is represented as null on the C# side.
    /// </summary>
    internal class FillAreaFunc : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IChartStyle style;
      internal FillAreaFunc(IChartStyle style) {
        this.style = style;
      }
      public override Unit Invoke(AreaInfo aInfo, IGraphics graphics) {
        style.FillArea(aInfo, graphics);
        return null;
      }
    }
    
    /// <summary>
    /// Same adapter as FillAreaFunc, but for style.DrawArea. SideAreaBuilder places it after the
    /// secondary renderers and before the top renderers.
    /// </summary>
    internal class DrawAreaFunc : OptimizedClosures.FSharpFunc<AreaInfo, IGraphics, Unit> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IChartStyle style;
      internal DrawAreaFunc(IChartStyle style) {
        this.style = style;
      }
      public override Unit Invoke(AreaInfo aInfo, IGraphics graphics) {
        style.DrawArea(aInfo, graphics);
        return null;
      }
    }
    
    internal class SideAreaBuilder : FSharpFunc<SideAreaDef, Tuple<AreaInfo,double>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, ViewDataState> _dataStateF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IChartStyle style;
      /// <summary>
      /// Curried as transform pair, then min/max ref, then area. renderersToF receives it together
      /// with toYTransWithLoupe.
      /// </summary>
      public FSharpFunc<TransformPair<double,double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTransWithLoupe;
      public FSharpFunc<TransformPair<double,double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTransWithLoupe;
      /// <summary>
      /// Not read by this class. It is handed unchanged to toAInfo as the area's min/max pair
      /// reference.
      /// </summary>
      public FSharpRef<Tuple<double,double>> minMaxPRef;
      public FSharpRef<MinMax> minMaxRef;
      public TransformPair<double,double> mainYTransP;
      /// <summary>
      /// Seven-part Y-base descriptors. Invoke uses only the head of this list. SideRangeMapper
      /// extracts the third part, the FSharpRef&lt;double&gt;.
      /// </summary>
      public FSharpList<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>> drawYBases;
      internal SideAreaBuilder(FSharpFunc<Unit, ViewDataState> _dataStateF, IChartStyle style, FSharpFunc<TransformPair<double,double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTransWithLoupe, FSharpFunc<TransformPair<double,double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTransWithLoupe, FSharpRef<Tuple<double,double>> minMaxPRef, FSharpRef<MinMax> minMaxRef, TransformPair<double,double> mainYTransP, FSharpList<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>> drawYBases) {
        this._dataStateF = _dataStateF;
        this.style = style;
        this.toXYTransWithLoupe = toXYTransWithLoupe;
        this.toYTransWithLoupe = toYTransWithLoupe;
        this.minMaxPRef = minMaxPRef;
        this.minMaxRef = minMaxRef;
        this.mainYTransP = mainYTransP;
        this.drawYBases = drawYBases;
      }
      /// <summary>
      /// Produces the side area and returns it together with sDef.ratioValue. The first renderer
      /// list given to toAInfo is fill, then the optional Y axis, then the area renderers. The
      /// second list is the secondary renderers, then the frame drawn by DrawAreaFunc, then the top
      /// renderers. The remaining list arguments are passed empty.
      /// </summary>
      public override Tuple<AreaInfo,double> Invoke(SideAreaDef sDef) {
        Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>, FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>> rendererLists = ViewCoreUtil.renderersToF(toXYTransWithLoupe, toYTransWithLoupe, mainYTransP, minMaxRef, sDef.rendererEntries);
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> areaRenderers = rendererLists.Item1;
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> secondaryRenderers = rendererLists.Item2;
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> topRenderers = rendererLists.Item3;
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> yAxisRenderers;
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> yAxisRendererList;
        // On an F# list, TailOrNull is null only for the empty list, so this test means drawYBases
        // has at least one element.
        if (drawYBases.TailOrNull != null) {
          FSharpList<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>> bases = drawYBases;
          // Only the first base becomes a Y-axis renderer, so a side area gets at most one Y axis
          // however long drawYBases is.
          Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool> firstBase = bases.HeadOrDefault;
          // The head tuple's seven items are passed in their tuple order, and ZeroValueFunc
          // supplies the last argument as a constant 0.
          yAxisRendererList = FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons(BuildYAxisRenderer(_dataStateF, style, firstBase.Item1, firstBase.Item2, firstBase.Item3, firstBase.Item4, firstBase.Item5, firstBase.Item6, firstBase.Item7, new ZeroValueFunc()), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Empty);
        }
        else {
          // With no bases, the first list becomes just the fill renderer followed by the area
          // renderers.
          yAxisRendererList = FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Empty;
        }
        yAxisRenderers = yAxisRendererList;
        // Example: if renderersToF yields area [a1], secondary [s1] and top [t1], and drawYBases
        // is non-empty, the lists are [Fill; YAxis; a1] and [s1; Draw; t1]. With drawYBases empty,
        // the first list is [Fill; a1].
        return new Tuple<AreaInfo,double>(ViewCoreUtil.toAInfo(Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons((FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>) new FillAreaFunc(style), yAxisRenderers), areaRenderers), Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>(secondaryRenderers, Operators.op_Append<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>(FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons((FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>) new DrawAreaFunc(style), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Empty), topRenderers)), FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Empty, FSharpList<Tuple<FSharpList<Tuple<FSharpList<INodeRenderer>, TransformPair<double,double>, FSharpFunc<Unit, bool>>>, FSharpRef<MinMax>, AxisPolicy>>.Empty, minMaxPRef, AreaProperty.SideAProp), sDef.ratioValue);
      }
    }
    
    /// <summary>
    /// Projects a Y-base descriptor onto its third part and returns that same
    /// FSharpRef&lt;double&gt; object rather than its current value.
    /// </summary>
    internal class SideRangeMapper : FSharpFunc<Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool>, FSharpRef<double>> {
      internal SideRangeMapper() {
      }
      public override FSharpRef<double> Invoke(Tuple<FSharpRef<MinMax>, FSharpOption<int>, FSharpRef<double>, FSharpFunc<double, double>, FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, bool> tupledArg) {
        FSharpRef<double> offsetRef = tupledArg.Item3;
        return offsetRef;
      }
    }
    
    /// <summary>
    /// Function composition: applies f, then g to f's result. Example: with f(x)=2x and g(x)=x+1,
    /// Invoke(3) gives g(6)=7.
    /// </summary>
    internal class ComposedDoubleFunc : FSharpFunc<double, double> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<double, double> f;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<double, double> g;
      internal ComposedDoubleFunc(FSharpFunc<double, double> f, FSharpFunc<double, double> g) {
        this.f = f;
        this.g = g;
      }
      public override double Invoke(double x) {
        return g.Invoke(f.Invoke(x));
      }
    }
    
    /// <summary>
    /// Builds the forward converter for one Y base on demand. ToXYTransform is called anew on each
    /// Invoke, using the AreaInfo supplied at that moment.
    /// </summary>
    internal class YTransformFactory2 : FSharpFunc<AreaInfo, FSharpFunc<double, double>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<double,double>> fromToF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      public TransformPair<double,double> yTransP;
      public FSharpRef<MinMax> minMaxR;
      internal YTransformFactory2(FSharpFunc<Unit, Tuple<double,double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, TransformPair<double,double> yTransP, FSharpRef<MinMax> minMaxR) {
        this.fromToF = fromToF;
        this._loupeF = _loupeF;
        this.yTransP = yTransP;
        this.minMaxR = minMaxR;
      }
      public override FSharpFunc<double, double> Invoke(AreaInfo aInfo) {
        XYTransform transform = ViewCoreUtil.ToXYTransform(fromToF, _loupeF, yTransP, minMaxR, aInfo);
        FSharpFunc<double, double> valToInter = transform.cto;
        FSharpFunc<double, double> interToUI = transform.ctp;
        // cto is applied first and ctp second, so the result maps a raw value straight to the
        // position given by ctp.
        return new ComposedDoubleFunc(valToInter, interToUI);
      }
    }
    
    /// <summary>
    /// Same f-then-g composition as ComposedDoubleFunc. CrossCVBaseMapper uses it to chain the
    /// reverse steps.
    /// </summary>
    internal class ChainedDoubleFunc : FSharpFunc<double, double> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<double, double> f;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<double, double> g;
      internal ChainedDoubleFunc(FSharpFunc<double, double> f, FSharpFunc<double, double> g) {
        this.f = f;
        this.g = g;
      }
      public override double Invoke(double x) {
        return g.Invoke(f.Invoke(x));
      }
    }
    
    /// <summary>
    /// Converts one cross-value base (transform pair, min/max ref, decimal option) into a reverse
    /// converter, a forward converter factory, and the unchanged decimal option.
    /// </summary>
    internal class CrossCVBaseMapper<T> : FSharpFunc<Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>, Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewCoreBaseParam<T> param;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<double,double>> fromToF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      public AreaInfo aInfo;
      internal CrossCVBaseMapper(ViewCoreBaseParam<T> param, FSharpFunc<Unit, Tuple<double,double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, AreaInfo aInfo) {
        this.param = param;
        this.fromToF = fromToF;
        this._loupeF = _loupeF;
        this.aInfo = aInfo;
      }
      /// <summary>
      /// The reverse converter is fixed to the captured aInfo. The forward part stays a factory
      /// that still takes an AreaInfo when it is called.
      /// </summary>
      public override Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>> Invoke(Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>> tupledArg) {
        TransformPair<double,double> yTransP = tupledArg.Item1;
        FSharpRef<MinMax> minMaxR = tupledArg.Item2;
        FSharpOption<int> decimalOpt = tupledArg.Item3;
        FSharpFunc<AreaInfo, FSharpFunc<double, double>> yTransFunc = new YTransformFactory2(fromToF, _loupeF, yTransP, minMaxR);
        // Built immediately for the captured aInfo, not lazily per call. It uses the same yTransP
        // and minMaxR as the forward factory, so both directions work from one base.
        XYRevTransform revTransform = ViewCoreUtil.ToXYRevTransform<T>(param, fromToF, _loupeF, yTransP, minMaxR, aInfo);
        FSharpFunc<double, double> uiToInter = revTransform.yUIToInterFunc;
        FSharpFunc<double, double> interToVal = revTransform.interToValFunc;
        // The reverse chain runs yUIToInterFunc first and interToValFunc second, the opposite
        // direction of YTransformFactory2's cto-then-ctp.
        return new Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>((FSharpFunc<double, double>) new ChainedDoubleFunc(uiToInter, interToVal), yTransFunc, decimalOpt);
      }
    }
    
    /// <summary>
    /// For an AreaInfo, returns one converter triple per Y base, with the main chart base first.
    /// </summary>
    internal class CrossCVBaseListFunc<T> : FSharpFunc<AreaInfo, FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ViewCoreBaseParam<T> param;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, Tuple<double,double>> fromToF;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<Unit, LoupeType> _loupeF;
      public SymbolDataNode SymbolData;
      public FSharpRef<MinMax> minMaxRef;
      public TransformPair<double,double> mainYTransP;
      /// <summary>
      /// Extra bases only. The main base is not stored here; Invoke builds it from mainYTransP and
      /// minMaxRef.
      /// </summary>
      public FSharpList<Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>> crossCVBases;
      internal CrossCVBaseListFunc(ViewCoreBaseParam<T> param, FSharpFunc<Unit, Tuple<double,double>> fromToF, FSharpFunc<Unit, LoupeType> _loupeF, SymbolDataNode symbolData, FSharpRef<MinMax> minMaxRef, TransformPair<double,double> mainYTransP, FSharpList<Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>> crossCVBases) {
        this.param = param;
        this.fromToF = fromToF;
        this._loupeF = _loupeF;
        this.SymbolData = symbolData;
        this.minMaxRef = minMaxRef;
        this.mainYTransP = mainYTransP;
        this.crossCVBases = crossCVBases;
      }
      public override FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>> Invoke(AreaInfo aInfo) {
        // The main base is prepended, so the result has crossCVBases.Length + 1 entries and its
        // head always describes the main Y axis. If crossCVBases is empty, the result is that
        // single entry. SymbolData.symbolDetail.decimalOpt is read on every call, not at
        // construction.
        return ListModule.Map<Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>, Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>((FSharpFunc<Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>, Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>) new CrossCVBaseMapper<T>(param, fromToF, _loupeF, aInfo), FSharpList<Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>>.Cons(new Tuple<TransformPair<double,double>, FSharpRef<MinMax>, FSharpOption<int>>(mainYTransP, minMaxRef, SymbolData.symbolDetail.decimalOpt), crossCVBases));
      }
    }
  }
}
