/*
 * Builds a chart's area layout and draws indicator plots. setAInfoList either hands the work to
 * BuildChartLayout or returns a styled empty area. Small helpers switch on a data node's series
 * pair to get its processed series, a projector-wrapped series or a date function.
 * toIndiRendererList makes an IndicatorRenderer for each calc node: the chart asks it for the y
 * range of the values in view, then for a draw closure (IndicatorRender) that reads the visible
 * range again when it runs. The remaining function classes sort draw functions into three priority
 * lists by folding, and build an X-Y or Y transform for each area before calling a render action.
 */
namespace Trading.Chart {
  using MisaNo;
  using MisaNo.SeriesData;
  using MisaNo.UI;
  using MisaNo.UI.Primitive;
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
      // A compiled F# None is null, so this tests for Some main data. Only then is the full layout
      // built, with null as BuildChartLayout's last argument.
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
        // With no main data, the area keeps the empty AreaInfo's min-max sets, bounds, y ref,
        // property value and id. It gets a filler and a drawer built from the style, so the area
        // is still filled and drawn. Every other part of the result tuple is empty.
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
      var dType1 = dNode1.symbolDetail.dType;
      var dType2 = dNode2.symbolDetail.dType;
      // Equal data types alone are not enough: both series pairs must also carry the same tag. Any
      // tag other than ChDatumSerPair or TickDatumSerPair gives false even when the types match.
      if (dType1.Equals(dType2, LanguagePrimitives.GenericEqualityComparer)) {
        var tSer1 = dNode1.seriesPair;
        var tSer2 = dNode2.seriesPair;
        switch (tSer1.Tag) {
          case TypedSeriesPair.Tags.ChDatumSerPair: return tSer2.Tag == TypedSeriesPair.Tags.ChDatumSerPair;
          case TypedSeriesPair.Tags.TickDatumSerPair: return tSer2.Tag == TypedSeriesPair.Tags.TickDatumSerPair;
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
      // dF is the function chosen from the node and the multi-data policy. Each case wraps the
      // pair's processed series with a projector built from dF, so the resulting MDNodeSeries has
      // double values whatever the datum kind.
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
        // Only the two datum pair kinds are handled: any other tag throws with the pair in the
        // message. srcProcSer and toProcSerDateF below keep the same rule.
        default:
          var msg = "toMdnSer:unexpected tSer=" + tSer;
          throw new Exception(msg);
      }
    }

    /// <summary>Get ISeries from TypedSeriesPair</summary>
    public static ISeries srcProcSer(TypedSeriesPair tSer) {
      // Both cases return the processed series of the pair, for either datum kind.
      switch (tSer.Tag) {
        case TypedSeriesPair.Tags.ChDatumSerPair: {
            var pair = ((TypedSeriesPair.ChDatumSerPair)tSer).Item;
            return pair.procSeries;
          }
        case TypedSeriesPair.Tags.TickDatumSerPair: {
            var pair = ((TypedSeriesPair.TickDatumSerPair)tSer).Item;
            return pair.procSeries;
          }
        default:
          var msg = "srcProcSer:unexpected tSer=" + tSer;
          throw new Exception(msg);
      }
    }

    /// <summary>Unit => DateTime の関数を返す</summary>
    public static FSharpFunc<Unit, DateTime> toProcSerDateF(
      TypedSeriesPair tSer)
    {
      // Each datum kind gets its own Unit-to-DateTime function object wrapping the whole pair.
      switch (tSer.Tag) {
        case TypedSeriesPair.Tags.ChDatumSerPair: {
            var pair = ((TypedSeriesPair.ChDatumSerPair)tSer).Item;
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
      /// Delegates to vToRelativeV with the captured node, so one mapper instance serves every
      /// value of that node.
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
      /// <summary>Maps a relative value back to a price (the reverse of RelativeValueMapper).</summary>
      public override double Invoke(double rV) {
        return ViewCoreUtil.relativeVToV(dNode, rV);
      }
    }

    /// <summary>One renderer per calc node, drawing the plots the filter lets through.</summary>
    internal static FSharpList<INodeRenderer> toIndiRendererList<a>(ViewCoreBaseParam<a> param, FSharpFunc<int, double> indToInter, FSharpFunc<SeriesPlot, bool> filter, FSharpList<CalcNode> calcNodes) {
      // partitionRangesFn is invoked once per call, with Unit passed as null. The result has one
      // renderer per calc node, in the order of calcNodes.
      return ListModule.Map<CalcNode, INodeRenderer>(new RendererFactory(indToInter, filter, param.partitionRangesFn.Invoke(null)), calcNodes);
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
      /// <summary>The renderer of one calc node's plots that the filter lets through.</summary>
      public override INodeRenderer Invoke(CalcNode cNode) {
        // Each node gets a fresh renderer that shares the factory's indToInter and filter.
        return new IndicatorRenderer(cNode, indToInter, filter);
      }
    }

    /// <summary>
    /// Draws the enabled series plots of one calc node over the visible range: lines, bars from
    /// zero, circles, or a cloud filled between two series. Its y range is that of the values in
    /// view.
    /// </summary>
    internal class IndicatorRenderer : INodeRenderer {
      /// <summary>
      /// The node whose value series are drawn. indToInter maps a bar index to the inter x
      /// coordinate, and filter picks which plots are drawn.
      /// </summary>
      internal CalcNode cNode;
      internal FSharpFunc<int, double> indToInter;
      internal FSharpFunc<SeriesPlot, bool> filter;
      internal IndicatorRenderer(CalcNode cNode, FSharpFunc<int, double> indToInter, FSharpFunc<SeriesPlot, bool> filter) {
        this.cNode = cNode;
        this.indToInter = indToInter;
        this.filter = filter;
      }

      internal System.Collections.Generic.IEnumerable<Tuple<SeriesPlotInfo, Series<double>>> plots() {
        foreach (Tuple<CalcNode, SeriesPlotInfo, ValueSeries> t in Utils.enumForValForX(FSharpList<CalcNode>.Cons(cNode, FSharpList<CalcNode>.Empty))) {
          if (t.Item1 != cNode || !filter.Invoke(t.Item2.Plot) || t.Item3.SeriesPair.Tag != 0) continue;
          yield return new Tuple<SeriesPlotInfo, Series<double>>(t.Item2, toDoubleSerPair(t.Item3.SeriesPair).series);
        }
      }

      internal Series<double> boundSeries(string key) {
        // Linear search for the first value series with this key and a tag-0 pair. Null means none
        // was found, and the callers then leave out the second cloud series.
        foreach (ValueSeries vs in cNode.nodeCalculateSet.ValSeriesList)
          if (vs.Key == key && vs.SeriesPair.Tag == 0) return toDoubleSerPair(vs.SeriesPair).series;
        return null;
      }

      Tuple<double, double> INodeRenderer.CalcMinMax(Tuple<double, double> fromTo) {
        // Starts from Utils.defaultMinMax and merges in each plot's min and max over the fromTo
        // index range. ValuePair makes each value both its own low and its own high.
        Tuple<double, double> acc = Utils.defaultMinMax;
        foreach (Tuple<SeriesPlotInfo, Series<double>> p in plots()) {
          Tuple<double, double> mm = Utils.calcMinMax<double, double>(p.Item2, fromTo.Item1, fromTo.Item2, new ValuePair(), indToInter);
          acc = Utils.mergeMinMax(acc.Item1, acc.Item2, mm.Item1, mm.Item2);
          // A cloud is filled out to its second bound series, so that series' range is merged too.
          // Otherwise the fill could reach past the y range. A missing second series is silently
          // skipped.
          if (p.Item1.Plot is SeriesPlot.CloudPlot && p.Item1.BindSeriesKeys.Length > 1) {
            Series<double> s2 = boundSeries(p.Item1.BindSeriesKeys[1]);
            if (s2 != null) {
              mm = Utils.calcMinMax<double, double>(s2, fromTo.Item1, fromTo.Item2, new ValuePair(), indToInter);
              acc = Utils.mergeMinMax(acc.Item1, acc.Item2, mm.Item1, mm.Item2);
            }
          }
        }
        return acc;
      }

      FSharpFunc<IGraphics, Unit> INodeRenderer.ToRender(XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF) {
        // The transform and the fromTo function are captured, not the range itself, so the drawing
        // uses the visible range at the moment it runs.
        return new IndicatorRender(this, trans, fromToF);
      }
    }

    internal class ValuePair : FSharpFunc<double, Tuple<double, double>> {
      /// <summary>
      /// For single-valued series: one value serves as both ends of the low-high pair that
      /// calcMinMax expects.
      /// </summary>
      public override Tuple<double, double> Invoke(double v) { return new Tuple<double, double>(v, v); }
    }

    internal class IndicatorRender : FSharpFunc<IGraphics, Unit> {
      internal IndicatorRenderer r;
      internal XYTransform trans;
      internal FSharpFunc<Unit, Tuple<double, double>> fromToF;
      internal IndicatorRender(IndicatorRenderer r, XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF) {
        this.r = r;
        this.trans = trans;
        this.fromToF = fromToF;
      }

      internal PointF point(Series<double> s, int i) {
        // X goes from index to inter through indToInter, then to UI. Y goes from value to inter
        // through ValToInter, then to UI. Both use the transform captured at ToRender.
        return new PointF(trans.XInterToUI.Invoke(r.indToInter.Invoke(i)), trans.YInterToUI.Invoke(trans.ValToInter.Invoke(s[i])));
      }

      public override Unit Invoke(IGraphics g) {
        Tuple<double, double> fromTo = fromToF.Invoke(null);
        // The UI context is read from a shared ref cell on each draw. Pens and brushes are created
        // from it for each plot.
        IUIContext ui = Environment._uiContext.contents;
        foreach (Tuple<SeriesPlotInfo, Series<double>> p in r.plots()) {
          Series<double> s = p.Item2;
          if (s.Count == 0) continue;
          // valid is the series' index range from serIRange. rng is the part of it inside fromTo,
          // or None (null) when nothing is in view, and then the plot is skipped. Example: valid
          // 0..99 and rng 10..20 give st 9 and en 21, while rng 0..5 gives st 0, since widening
          // never leaves valid.
          Tuple<int, int> valid = Utils.serIRange(s);
          FSharpOption<Tuple<int, int>> rng = Utils.findSerIRange(fromTo.Item1, fromTo.Item2, r.indToInter, valid.Item1, valid.Item2);
          if (rng == null) continue;
          // one bar either side, so lines run to the edges
          int st = Math.Max(valid.Item1, rng.Value.Item1 - 1), en = Math.Min(valid.Item2, rng.Value.Item2 + 1);
          SeriesPlot plot = p.Item1.Plot;
          if (plot is SeriesPlot.LinePlot) {
            SeriesPlot.LinePlot lp = (SeriesPlot.LinePlot)plot;
            // The pen width is the line plot's third item.
            Pen pen = ui.CreatePen(lp._colorF.Invoke(null), lp.item3);
            System.Collections.Generic.List<PointF> pts = new System.Collections.Generic.List<PointF>();
            for (int i = st; i <= en; i++) {
              // A NaN ends the current run. The run is drawn only if it has at least two points,
              // then a new run starts. Gaps therefore show as breaks, and a lone point between
              // NaNs is not drawn.
              if (double.IsNaN(s[i])) { if (pts.Count > 1) g.DrawLines(pen, pts.ToArray()); pts.Clear(); continue; }
              pts.Add(point(s, i));
            }
            // Draws the final run, which no NaN closed.
            if (pts.Count > 1) g.DrawLines(pen, pts.ToArray());
          }
          else if (plot is SeriesPlot.BarPlot) {
            SeriesPlot.BarPlot bp = (SeriesPlot.BarPlot)plot;
            SolidBrush brush = ui.CreateSolidBrush(bp._colorF.Invoke(null));
            // The UI y of the value 0, the base that every bar grows from.
            double zero = trans.YInterToUI.Invoke(trans.ValToInter.Invoke(0.0));
            // A bar takes 60% of one x unit in UI, but at least 1. With 10 units per bar the width
            // is 6; with 1 unit it is 0.6, raised to 1.
            double w = Math.Max(1.0, trans.XInterRangeToUIRange.Invoke(1.0) * 0.6);
            for (int i = st; i <= en; i++) {
              if (double.IsNaN(s[i])) continue;
              PointF pt = point(s, i);
              // The top is the smaller of the value's y and zero's y, and the height is their
              // distance. Bars on either side of zero therefore get a positive height, centred on
              // the bar's x.
              g.FillRectangle(brush, pt.X - w / 2.0, Math.Min(pt.Y, zero), w, Math.Abs(zero - pt.Y));
            }
          }
          else if (plot is SeriesPlot.CirclePlot) {
            SeriesPlot.CirclePlot cp = (SeriesPlot.CirclePlot)plot;
            SolidBrush brush = ui.CreateSolidBrush(cp._colorF.Invoke(null));
            // The third item is the circle's diameter. Each circle is centred on its data point,
            // and NaN values are skipped.
            double d = cp.item3;
            for (int i = st; i <= en; i++) {
              if (double.IsNaN(s[i])) continue;
              PointF pt = point(s, i);
              g.FillEllipse(brush, pt.X - d / 2.0, pt.Y - d / 2.0, d, d);
            }
          }
          else if (plot is SeriesPlot.CloudPlot && p.Item1.BindSeriesKeys.Length > 1) {
            SeriesPlot.CloudPlot kp = (SeriesPlot.CloudPlot)plot;
            // The cloud is filled between the plot's own series and the series named by its second
            // bind key. Without that series nothing is drawn for this plot.
            Series<double> s2 = r.boundSeries(p.Item1.BindSeriesKeys[1]);
            if (s2 == null) continue;
            SolidBrush above = ui.CreateSolidBrush(kp._aboveCF.Invoke(null));
            SolidBrush below = ui.CreateSolidBrush(kp._belowCF.Invoke(null));
            Tuple<int, int> valid2 = Utils.serIRange(s2);
            // i stays below en and stops where i+1 would pass the second series' valid end, so
            // both indexes of each segment lie inside both ranges. Example: st 9, en 21 and valid2
            // 0..15 give segments 9–10 up to 14–15.
            for (int i = Math.Max(st, valid2.Item1); i < en && i + 1 <= valid2.Item2; i++) {
              // A segment is skipped if any of its four corner values is NaN.
              if (double.IsNaN(s[i]) || double.IsNaN(s[i + 1]) || double.IsNaN(s2[i]) || double.IsNaN(s2[i + 1])) continue;
              PointF a0 = point(s, i), a1 = point(s, i + 1), b0 = point(s2, i), b1 = point(s2, i + 1);
              // The colour is chosen from the left index only: above when the first series is at
              // or over the second, else below. A segment in which the two series cross is filled
              // in one colour.
              g.FillPolygon(s[i] >= s2[i] ? above : below, new PointF[] { a0, a1, b1, b0 });
            }
          }
        }
        // Unit is returned as null.
        return null;
      }
    }

    /// <summary>RendererPriority に従って描画関数をリストに振り分ける</summary>
    internal class RendererPriorityPartitioner : FSharpFunc<
        Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>,
        Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>> {
      /// <summary>
      /// The three accumulated lists of draw functions. Each partitioner is one step of a fold over
      /// (draw function, priority) pairs.
      /// </summary>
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
        var nPattern = tup2.Item1;
        var renPri = tup2.Item2;
        // Prepends the draw function to one list by priority: PreNode, PostNode, and any other tag
        // to postAList. The input lists are immutable F# lists and are left as they were. Because
        // of prepending, each list ends up in the reverse of the order in which items were folded
        // in.
        switch (renPri.Tag) {
          case RendererPriority.Tags.PreNode: return Tuple.Create(
            FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons(nPattern, preNList),
            postNList, postAList);
          case RendererPriority.Tags.PostNode: return Tuple.Create(
            preNList,
            FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons(nPattern, postNList), postAList);
          default: return Tuple.Create(
            preNList, postNList,
            FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>.Cons(nPattern, postAList));
        }
      }
    }

    internal class ReducePriorityLists : FSharpFunc<
        Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
              FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>,
        FSharpFunc<
          Tuple<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>, RendererPriority>,
          Tuple<FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>,
                FSharpList<FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>>>>>> {
      /// <summary>
      /// Curried folder. Given the accumulator triple, it returns a partitioner bound to that
      /// triple, which then takes one item and returns the next triple. This is the
      /// accumulator-then-item function shape that an F# list fold invokes.
      /// </summary>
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
        return new RendererPriorityPartitioner(preNList, postNList, postAList);
      }
    }

    /// <summary>トランス関数作成用関数を適用して、XYトランス関数を作る</summary>
    internal class XYTransformRenderer : FSharpFunc<AreaInfo, FSharpFunc<IGraphics, Unit>> {
      /// <summary>
      /// A curried builder taking the y transform pair, then the min-max ref, then the area.
      /// </summary>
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
        // InvokeFast applies the curried toXYTrans to yTransP, minMaxRef and aInfo in one call.
        // The transform is rebuilt on every Invoke for the given area. The ref cell itself is
        // passed, so its contents at the time they are read are what count.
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
        // Works like the XY version, but builds a YTransform, and renderAction also receives the
        // min-max ref cell itself along with the area and the transform.
        return renderAction.Invoke(Tuple.Create(aInfo,
          FSharpFunc<TransformPair<double, double>, FSharpRef<MinMax>>.InvokeFast(toYTrans, yTransP, minMaxRef, aInfo),
          minMaxRef));
      }
    }
  }
}
