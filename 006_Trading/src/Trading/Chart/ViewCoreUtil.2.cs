namespace Trading.Chart {
  using MisaNo;
  using MisaNo.SeriesData;
  using MisaNo.UI;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using static Trading.Chart.ProcessorBase;
  using Trading;
  using Trading.SeriesData;
  using System;
  using System.Linq;
  using static Trading.Chart.BaseTypes;
  using static Trading.Chart.DrawingItemLib;

  /// <summary>view core utility class</summary>
  public static partial class ViewCoreUtil {

    public static Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>, FSharpList<Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>>, FSharpList<Tuple<AreaInfo, double>>, FSharpList<FSharpRef<double>>, FSharpFunc<AreaInfo, FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>>>
      setAInfoList<a>(
        FSharpOption<SymbolDataNode> _mainData,
        FSharpList<SymbolDataNode> _subDataList,
        FSharpList<MDNHandler> _mdnHandlerList,
        ViewCoreBaseParam<a> param,
        FSharpFunc<Unit, Tuple<double, double>> fromToF,
        FSharpFunc<Unit, LoupeType> _loupeF,
        FSharpFunc<Unit, ViewDataState> _dataStateF,
        ViewProperty _prop,
        FSharpFunc<int, Tuple<bool, bool>> mainSubXAx,
        IChartStyle style,
        DItemFacade _dItemFacade,
        MultiDataPolicy multiDataPolicy)
    {
      // An F# option that is None is represented as null in C#, so this branch is taken only when
      // main data is present.
      if (_mainData != null) {
        return ViewCoreUtil.BuildChartLayout<a>(
          _mainData, _subDataList, _mdnHandlerList, param,
          fromToF, _loupeF,
          _dataStateF, _prop,
          mainSubXAx,
          style, _dItemFacade,
          multiDataPolicy, null);
      }
      else {
        // With no main data, the layout is the empty area with the style's fill and frame
        // renderers replacing its render list; every other area field is copied from
        // AreaInfo.Empty.
        var emptyAInfo = AreaInfo.Empty;
        return Tuple.Create(
          new AreaInfo(
            ListModule.OfSeq(new FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>[] { new StyleAreaFiller(style), new StyleAreaDrawer(style) }),
            emptyAInfo.CalcMinMaxSets, emptyAInfo.Bounds, emptyAInfo.YMaxMinRef, emptyAInfo.PropertyValue, emptyAInfo.AreaId),
          (FSharpFunc<AreaInfo, TransferSet>)new EmptyTransferFunction(),
          ListModule.Empty<Tuple<AreaInfo, FSharpFunc<AreaInfo, TransferSet>>>(),
          ListModule.Empty<Tuple<AreaInfo, double>>(),
          ListModule.Empty<FSharpRef<double>>(),
          (FSharpFunc<AreaInfo, FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>>>)new EmptyAreaRendererList());
      }
    }

    #region isSameDType, toMdnSer, srcProcSer, toProcSerDateF
    /// <summary>Are the 2 DataNodes of same DataType ?</summary>
    public static bool isSameDType(
      SymbolDataNode dNode1,
      SymbolDataNode dNode2)
    {
      // Two nodes match only when both the detail data type and the series kind (bar datum or tick
      // datum) agree; equality of the data type uses F# structural comparison.
      var dType1 = dNode1.symbolDetail.dType;
      var dType2 = dNode2.symbolDetail.dType;
      if (dType1.Equals(dType2, LanguagePrimitives.GenericEqualityComparer)) {
        var tSer1 = dNode1.seriesPair;
        var tSer2 = dNode2.seriesPair;
        switch (tSer1.Tag) {
          case TypedSeriesPair.Tags.ChDatumSerPair: return tSer2.Tag == TypedSeriesPair.Tags.ChDatumSerPair;
          case TypedSeriesPair.Tags.TickDatumSerPair: return tSer2.Tag == TypedSeriesPair.Tags.TickDatumSerPair;
          // Any series pair kind other than the two datum kinds never counts as the same type,
          // even when compared with itself.
          default: return false;
        }
      }
      else return false;
    }

    /// <summary>DataNode である SymbolDataNode を MDNodeSeries に。</summary>
    public static IMDNodeSeries toMdnSer(
      SymbolDataNode dNode,
      MultiDataPolicy mdPolicy)
    {
      // The value projection chosen by the multi-data policy is computed once and shared by
      // whichever projector the series kind selects.
      var dF = ViewCoreUtil.chMdPolicyToDataF(dNode, mdPolicy);
      var tSer = dNode.seriesPair;
      switch (tSer.Tag) {
        case TypedSeriesPair.Tags.ChDatumSerPair: {
            var pair = ((TypedSeriesPair.ChDatumSerPair)tSer).Item;
            return new MDNodeSeries<ChDatum, double>(
              pair.procSeries,
              new ChDatumProjector(dF)
            );
          }
        case TypedSeriesPair.Tags.TickDatumSerPair: {
            var pair = ((TypedSeriesPair.TickDatumSerPair)tSer).Item;
            return new MDNodeSeries<TickDatum, double>(
              pair.procSeries,
              new TickDatumProjector(dF)
            );
          }
        // Only bar and tick datum series can become node series; any other kind throws with the
        // offending pair in the message.
        default:
          var msg = "toMdnSer:unexpected tSer=" + tSer;
          throw new Exception(msg);
      }
    }

    /// <summary>Get ISeries from TypedSeriesPair</summary>
    public static ISeries srcProcSer(TypedSeriesPair tSer) {
      switch (tSer.Tag) {
        case TypedSeriesPair.Tags.ChDatumSerPair: {
            var pair = ((TypedSeriesPair.ChDatumSerPair)tSer).Item;
            return pair.procSeries;
          }
        case TypedSeriesPair.Tags.TickDatumSerPair: {
            var pair = ((TypedSeriesPair.TickDatumSerPair)tSer).Item;
            return pair.procSeries;
          }
        // Other series kinds throw rather than returning null, so callers never receive a missing
        // series.
        default:
          var msg = "srcProcSer:unexpected tSer=" + tSer;
          throw new Exception(msg);
      }
    }

    /// <summary>Unit => DateTime の関数を返す</summary>
    public static FSharpFunc<Unit, DateTime> toProcSerDateF(
      TypedSeriesPair tSer)
    {
      switch (tSer.Tag) {
        case TypedSeriesPair.Tags.ChDatumSerPair: {
            var pair = ((TypedSeriesPair.ChDatumSerPair)tSer).Item;
            // The returned function holds the pair and reads the date each time it is invoked, not
            // once here.
            return new ChDatumDateFunc(pair);
          }
        case TypedSeriesPair.Tags.TickDatumSerPair: {
            var pair = ((TypedSeriesPair.TickDatumSerPair)tSer).Item;
            return new TickDatumDateFunc(pair);
          }
        default:
          var msg = "toProcSerDateF:unexpected tSer=" + tSer;
          throw new Exception(msg);
      }
    }
    #endregion

    /// <summary>Stochastic などのための相対座標化</summary>
    internal class RelativeValueMapper : FSharpFunc<double, double> {
      public SymbolDataNode dNode;
      internal RelativeValueMapper(SymbolDataNode dNode) {
        this.dNode = dNode;
      }
      /// <summary>
      /// Maps a raw value into the node's relative coordinate space, used for oscillator-style
      /// indicators drawn on a fixed scale.
      /// </summary>
      public override double Invoke(double v) {
        return ViewCoreUtil.vToRelativeV(dNode, v);
      }
    }

    internal partial class DataNodeValueFunc : FSharpFunc<double, double> {
      public SymbolDataNode dNode;
      internal DataNodeValueFunc(SymbolDataNode dNode) {
        this.dNode = dNode;
      }
    }

    internal partial class RendererFactory : FSharpFunc<CalcNode, INodeRenderer> {
      public FSharpFunc<int, double> indToInter;
      public FSharpFunc<SeriesPlot, bool> filter;
      public FSharpList<Tuple<double, double>> ranges;
      internal RendererFactory(
        FSharpFunc<int, double> indToInter,
        FSharpFunc<SeriesPlot, bool> filter,
        FSharpList<Tuple<double, double>> ranges) {
        this.indToInter = indToInter;
        this.filter = filter;
        this.ranges = ranges;
      }
    }

    /// <summary>RendererPriority に従って描画関数をリストに振り分ける</summary>
    internal class RendererPriorityPartitioner : FSharpFunc<
        Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>,
        Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>> {
      public FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> preNList;
      public FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> postNList;
      public FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> postAList;
      internal RendererPriorityPartitioner(
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> preNList,
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> postNList,
        FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>> postAList) {
        this.preNList = preNList;
        this.postNList = postNList;
        this.postAList = postAList;
      }
      public override Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                            FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                            FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>
        Invoke(Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority> tup2) {
        // Each call conses the renderer onto the head of its list, so a left fold over a
        // priority-tagged sequence yields each list in reverse input order; reverse the lists
        // afterwards if draw order must match input order.
        var nPattern = tup2.Item1;
        var renPri = tup2.Item2;
        // Pre and Post are matched by tag; any other RendererPriority tag, including one added
        // later, falls into the third list rather than failing.
        switch (renPri.Tag) {
          case RendererPriority.Tags.PreNode: return Tuple.Create(
            ListModule.Cons(nPattern, preNList),
            postNList, postAList);
          case RendererPriority.Tags.PostNode: return Tuple.Create(
            preNList,
            ListModule.Cons(nPattern, postNList), postAList);
          default: return Tuple.Create(
            preNList, postNList,
            ListModule.Cons(nPattern, postAList));
        }
      }
    }

    /// <summary>
    /// Curried fold step: given the current three lists it returns a partitioner that takes one
    /// (renderer, priority) pair, so it can be passed as the folder of a two-argument fold without
    /// allocating closures per step elsewhere.
    /// </summary>
    internal class ReducePriorityLists : FSharpFunc<
        Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>,
        FSharpFunc<
          Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>,
          Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>>> {
      internal ReducePriorityLists() {
      }
      public override FSharpFunc<
          Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>,
          Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>>
        Invoke(Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                     FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                     FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>> tup) {
        var preNList = tup.Item1;
        var postNList = tup.Item2;
        var postAList = tup.Item3;
        // A new partitioner is built per step and the input lists are never mutated, so earlier
        // fold states stay valid.
        return new RendererPriorityPartitioner(preNList, postNList, postAList);
      }
    }

    /// <summary>トランス関数作成用関数を適用して、XYトランス関数を作る</summary>
    internal class XYTransformRenderer : FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> {
      public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTrans;
      public TransformPair<double, double> yTransP;
      public FSharpRef<MinMax> minMaxRef;
      public FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>> renderAction;
      internal XYTransformRenderer(
        FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, XYTransform>>> toXYTrans,
        TransformPair<double, double> yTransP,
        FSharpRef<MinMax> minMaxRef,
        FSharpFunc<Tuple<AreaInfo, XYTransform>, FSharpFunc<IGraphics, Unit>> renderAction) {
        this.toXYTrans = toXYTrans;
        this.yTransP = yTransP;
        this.minMaxRef = minMaxRef;
        this.renderAction = renderAction;
      }
      public override FSharpFunc<IGraphics, Unit> Invoke(AreaInfo aInfo) {
        // The transform is rebuilt on every Invoke from the current AreaInfo and the shared MinMax
        // reference, so a changed area or an updated min/max is picked up on the next draw instead
        // of being frozen at construction.
        return renderAction.Invoke(Tuple.Create(aInfo,
          FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>>.InvokeFast(toXYTrans, yTransP, minMaxRef, aInfo)));
      }
    }

    /// <summary>トランス関数作成用関数を適用して、Yトランス関数を作る</summary>
    internal class YTransformRenderer : FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> {
      public FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTrans;
      public TransformPair<double, double> yTransP;
      public FSharpRef<MinMax> minMaxRef;
      public FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<IGraphics, Unit>> renderAction;
      internal YTransformRenderer(
        FSharpFunc<TransformPair<double, double>, FSharpFunc<FSharpRef<MinMax>, FSharpFunc<AreaInfo, YTransform>>> toYTrans,
        TransformPair<double, double> yTransP,
        FSharpRef<MinMax> minMaxRef,
        FSharpFunc<Tuple<AreaInfo, YTransform, FSharpRef<MinMax>>, FSharpFunc<IGraphics, Unit>> renderAction) {
        this.toYTrans = toYTrans;
        this.yTransP = yTransP;
        this.minMaxRef = minMaxRef;
        this.renderAction = renderAction;
      }
      public override FSharpFunc<IGraphics, Unit> Invoke(AreaInfo aInfo) {
        // Unlike the XY variant, the MinMax reference itself is also handed to the render action,
        // letting it read the current range when drawing.
        return renderAction.Invoke(Tuple.Create(aInfo,
          FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>>.InvokeFast(toYTrans, yTransP, minMaxRef, aInfo),
          minMaxRef));
      }
    }
  }
}
