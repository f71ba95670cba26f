/*
 * Shows tick data from a ProcessHub in a scrolling chart where a tick's x position is its reversed
 * index in the series, not its time. The constructor builds a ViewCore through closure objects
 * that call back into this class and forces it at once. It then wraps the core in a
 * ScrollViewCommon helper that owns the viewport, size, settings and mouse handling. It also
 * subscribes to the processor and to y-label width changes. Most IView members forward to the
 * core, while viewport, size and mouse members go through the helper; the two subscriptions stay
 * open until Dispose.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MisaNo.Util;
using MisaNo.SeriesData;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Trading.SeriesData;
using App.Charting;

namespace Trading.Chart {
  using static Trading.Chart.BaseTypes;
  using static Trading.Chart.ProcessorBase;
  using static Processor;

  [ReflectedDefinition]
  public class TByTView : IHasViewport, IMouseHandlerSource, IView, IDisposable {
    internal ChartUIInteraction uiIntera;
    internal ProcessHub processor;
    internal TByTPlot _plot;
    /// <summary>
    /// Label step read by drawXImpl; values below 1 are treated as 1 there.
    /// </summary>
    internal int _gridInterval;
    internal bool _subGrid;
    internal bool _dayGrid;
    internal ViewportSet _vpSet;
    /// <summary>
    /// Set from LazyCoreView.Value in the constructor, so both fields refer to the same core;
    /// drawXImpl reads it through LazyCoreView.
    /// </summary>
    internal ViewCore<TickDatum> CoreView;
    internal Lazy<ViewCore<TickDatum>> LazyCoreView;
    internal ScrollViewCommonLib.ScrollViewCommon<TickDatum> _sVCommon;
    internal bool _onAppend;
    /// <summary>
    /// Subscriptions held so Dispose can detach this view from the processor and from the core's
    /// y-label width event.
    /// </summary>
    internal IDisposable unSubP;
    internal IDisposable unSubPW;
    /// <summary>
    /// A tick-by-tick view over processor's data: x is the tick's index. The viewport follows
    /// processed data (initial, append, shrink); each processed event then recomputes min/max and
    /// redraws, and a y-label width change relays out.
    /// </summary>
    public TByTView(ProcessHub processor, ISeriesDataProvider<SymbolInfo> prov, ChartUIInteraction uiIntera) {
      this.processor = processor;
      this.uiIntera = uiIntera;
      _gridInterval = 1;
      _vpSet = new ViewportSet(new Viewport(0.0, 1.0, 0.0, 1.0, 0.0, 0.0, 0.0), new ViewportAttr(false, true, false), new ChartSetting(true, true, true, true), 0.0);
      LazyCoreView = new Lazy<ViewCore<TickDatum>>(() => new TByTClosureFactory.ViewCoreProvider { @this = this }.Invoke(null));
      // Forces the core to be built here, before _sVCommon, which takes the core as an argument.
      CoreView = LazyCoreView.Value;
      _sVCommon = new ScrollViewCommonLib.ScrollViewCommon<TickDatum>(_vpSet, CoreView, uiIntera, new TByTClosureFactory.DoubleSink(), new TByTClosureFactory.UnitNoOp(), new TByTClosureFactory.FalseProvider(), new TByTClosureFactory.EmptyOptionalDoubleProvider(), new TByTClosureFactory.EmptyStringProvider());
      // Set after _sVCommon exists, on the same ViewportSet the helper was given.
      _vpSet.MainDataPtsF = new TByTClosureFactory.MainDataPointsProvider { @this = this };
      var onProcessed = new TByTClosureFactory.ProcessEventHandler { @this = this };
      var onRender = new TByTClosureFactory.AppendRenderHandler { @this = this };
      // For each processed event the process handler runs first and the append/render handler
      // second; the render handler's result is the observer's return value.
      unSubP = CommonExtensions.SubscribeToObservable(processor.ProcessedEvt, FSharpFunc<Tuple<int, ProcessType>, Unit>.FromConverter(t => { onProcessed.Invoke(t); return onRender.Invoke(null); }));
      unSubPW = CommonExtensions.SubscribeToObservable(CoreView.YLabelWidthChanged, FSharpFunc<Unit, Unit>.FromConverter(u => { _sVCommon.relayout(); return null; }));
      // Runs last, after the core, helper and subscriptions are in place; the ViewProperty setter
      // calls it again.
      _sVCommon.setHandlerSrc();
    }
    public FSharpList<IMouseHandlerSource> OptionalMHSrcs { set {
      _sVCommon.setOptionalMHSrcs (value);
    }
    }
    public TByTPlot MainDataPlot { get { return _plot; } set { _plot = value; } }
    public Tuple<int, bool, bool> GridProperty {
      set {
        // Item1 is the label step, Item2 the sub-grid flag and Item3 the day-grid flag; the setter
        // only stores them and triggers no redraw.
        int v0; bool v1; bool v2; v0 = value.Item1; v1 = value.Item2; v2 = value.Item3;
        _gridInterval = v0;
        _subGrid = v1;
        _dayGrid = v2;
      }
    }
    public bool IsChangingVPort { get { return _sVCommon._changingVPort; } }
    public FSharpFunc<SymbolDataNode, FSharpFunc<int, double>> NodeToIndToInter {
      get {
        // Each read creates a new mapper closure bound to this view.
        return new TByTClosureFactory.NodeIndexToInterMapper(this);
      }
    }
    /// <summary>
    /// Disposes the core first, then detaches both subscriptions.
    /// </summary>
    void IDisposable.Dispose() {
      {
        ((IDisposable)CoreView).Dispose();
      }
      unSubP.Dispose();
      unSubPW.Dispose();
    }
    SymbolDataNode IView.SetData(SymbolInfo sInfo) {
      var node = this.toNode(sInfo);
      CoreView.setData(node);
      return node;
    }
    SymbolDataNode IView.AddSubData(SymbolInfo sInfo) {
      // Only one main data node is supported; adding or removing sub data always throws.
      throw new Exception("TByTView doesn't support AddSubData");
    }
    void IView.RemoveSubData(SymbolDataNode dNode) {
      throw new Exception("TByTView doesn't support AddSubData");
    }
    CalcNode IView.AddIndicator(FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>> calc, string bKey, IndicatorInfo indInfo) {
      return CoreView.addIndicator(calc, bKey, indInfo);
    }
    void IView.RemoveIndicator(CalcNode cNode) {
      CoreView.removeIndicator(cNode);
    }
    void IView.UpdateIndicatorInfo(CalcNode cNode) {
      CoreView.updateIndicatorInfo(cNode);
    }
    void IView.UpdateProcList(FSharpList<IDataEventProc> procList) {
      CoreView.updateProcList(procList);
    }
    FSharpOption<FSharpFunc<bool, Unit>> IView.RenderNotify { set {
      CoreView._renderNotify = value;
    }
    }
    FSharpFunc<IGraphics, Unit> IView.Renderer {
      get {
        // Each read returns a new render pipeline bound to this view.
        return new TByTClosureFactory.RenderPipeline(this);
      }
    }
    FSharpOption<SymbolDataNode> IView.MainData { get { return CoreView._mainData; } }
    Tuple<AreaInfo, FSharpList<AreaInfo>, FSharpList<AreaInfo>> IView.AllAreaInfos { get { return CoreView.AllAreaInfos; } }
    FSharpOption<TransferSet> IView.AreaIntoToTransferSet(AreaInfo aInfo) {
      return CoreView.AreaInfoToTransferSet(aInfo);
    }
    FSharpList<SymbolDataNode> IView.AllDataNodeList { get { return CoreView.allDataNodeList(); } }
    FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>> IView.CrossCursorVs { get {
      {
        var matchValue = CoreView;
        // The cross-cursor functions are built for the current main area info each time the
        // property is read.
        return matchValue._crossCVFs.Invoke(matchValue._mAInfo);
      }
    }
    }
    FSharpList<double> IView.YLabelWidths { get { return CoreView.yLblWs(); } }
    /// <summary>
    /// Reading comes from the core, but writing goes through _sVCommon so the helper can apply the
    /// new size.
    /// </summary>
    SizeF IView.Size { get { return CoreView._size; } set { _sVCommon.setSize (value); } }
    LayoutBase IView.LayoutBase { get { return CoreView._layoutB; } }
    IEnumerable<SymbolDataNode> IView.EnumSymbolTree { get {
      {
        return CoreView.allDataNodeList();
      }
    }
    }
    ViewProperty IView.ViewProperty { get { return CoreView._prop; } set {
      {
        var matchValue = CoreView;
        matchValue._prop = value;
        // Storing the property alone does not redraw; resetThenRender rebuilds and renders the
        // core before the mouse handlers are rebuilt.
        matchValue.resetThenRender();
      }
      _sVCommon.setHandlerSrc();
    }
    }
    IChartStyle IView.ChartStyle { set {
      CoreView.ChartStyle = value;
    }
    get {
      return CoreView._style;
    }
    }
    ViewOperation IView.ViewOperation { get { return _sVCommon._vOp; } set { _sVCommon.setViewOperation (value); } }
    Tuple<double, double> IView.CurrentFromTo { get { return CoreView.fromTo(); } }
    Tuple<FSharpList<DNodeValFromX>, FSharpList<MDNodeValFromX>> IView.ValueFromX(double x) {
      // Converts the screen x into the main area's data coordinate with the main area's reverse
      // transform; the lookup below takes that data coordinate together with the node list.
      var x_ = ((CoreView._mATransSetF.Invoke(CoreView._mAInfo)).xyRevTransformFactory.Invoke(null)).xUIToInterFunc.Invoke(x);
      // Pairs each data node with its value accessor, series and index mapper for the lookup
      // below.
      var dataList = ListModule.Map<SymbolDataNode, Tuple<SymbolDataNode, FSharpFunc<TickDatum, TypedValue>, Series<TickDatum>, FSharpFunc<int, double>>>
      (new TByTClosureFactory.NodeToSeriesTuple(this), CoreView.allDataNodeList());
      // Multi-data results are always empty for this view.
      return new Tuple<FSharpList<DNodeValFromX>, FSharpList<MDNodeValFromX>>
        (ValFromXUtil.dNodeValFromX(x_, dataList, CoreView._multiDataPolicy), FSharpList<MDNodeValFromX>.Empty);
    }
    double IView.Main1SubRatio { get { return CoreView._main1SubRatio; }
      set { CoreView._main1SubRatio = value; }
    }
    FSharpOption<IPinchHandler> IView.PinchHandlerOpt { get { return _sVCommon.PinchHandlerOpt; } }
    ChartSetting IView.Setting { set { _sVCommon.setSetting (value); } }
    MouseHandleResult IMouseHandlerSource.Match(MouseEvent me, MouseHandleContext ctx) {
      {
        // All three mouse members forward to the same handler set held by _sVCommon.
        return _sVCommon._handlerSrcSet.Match(me, ctx);
      }
    }
    void IMouseHandlerSource.ClearMatchState(MouseHandleContext ctx) {
      {
        _sVCommon._handlerSrcSet.ClearMatchState(ctx);
      }
    }
    IMouseHandler IMouseHandlerSource.Handler(MouseEvent me) {
      {
        return _sVCommon._handlerSrcSet.Handler(me);
      }
    }
    ViewportAttr IHasViewport.Attribute { get { return _vpSet._attr; } set { _vpSet._attr = value; } }
    /// <summary>
    /// Writes go through updVPort with false rather than storing the field directly, unlike
    /// Attribute and ViewportMode.
    /// </summary>
    Viewport IHasViewport.Viewport { get { return _vpSet._vPort; } set { _vpSet.updVPort(false, value); } }
    ViewportMode IHasViewport.ViewportMode { set { _vpSet._vPMode = value; } }
    Viewport IHasViewport.CurrentViewport { get { return _vpSet.curViewport(); } }
    double IHasViewport.DatumWidth { get { return _sVCommon.DatumWidth; } set { _sVCommon.DatumWidth = value; } }
    internal FSharpList<IDrawingItem> dItemFilter(FSharpList<IDrawingItem> dItemList) {
      // Reads the system day once per call and hands it to the point filter, which
      // SameDayPointFilter applies to every drawing item.
      int sDay = Environment._systemDayF.contents.Invoke(null);
      return DrawingItemLib.filterByPt((FSharpFunc<AbsolutePoint, bool>)new TByTClosureFactory.SameDayPointFilter(sDay), dItemList);
    }
    internal double nodeToIndToInter(SymbolDataNode d, int ind) {
      // Reverses the index so the last series element maps to 0. For example, with SerCount 10,
      // index 9 gives 0 and index 0 gives 9; an empty series gives -1 for index 0.
      return ((double)(((d.seriesPair.SerCount - 1) - ind)));
    }
    internal SymbolDataNode toNode(SymbolInfo sInfo) {
      // Reads and then advances the shared MisaNo.Util.Util.CurrentId counter, so every node made here gets a
      // new id; the read and the increment are separate steps, not one atomic operation.
      int id = MisaNo.Util.Util.CurrentId;
      MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
      // A new node starts with empty main and secondary tick series, no calc nodes, no event procs
      // and a ref holding None.
      return new SymbolDataNode(new MisaNo.Util.Util.Id(id), sInfo, TypedSeriesPair.NewTickDatumSerPair(new SeriesPair<TickDatum>(new Series<TickDatum>(),
        new Series<TickDatum>())), FSharpList<CalcNode>.Empty, FSharpList<IDataEventProc>.Empty, new FSharpRef<FSharpOption<double>>(null));
    }
    internal ViewCore<TickDatum> _vCore() {
      // Builds the core with closures that call back into this view: tick renderer, interpolator,
      // viewport, x drawing and drawing-item filter. The core therefore depends on this instance's
      // fields.
      return new ViewCore<TickDatum>(new ViewCoreBaseParam<TickDatum>(
        this.processor,
        new TByTClosureFactory.TickRendererFactory(this),
        new TByTClosureFactory.NodeInterpolator(this),
        new TByTClosureFactory.TimeToInterNotImplemented(),
        new TByTClosureFactory.DateTimeMinTupleMapper(),
        new TByTClosureFactory.ViewportProvider(this),
        new TransformPair<AbsoluteX, double>(new TByTClosureFactory.AbsoluteXToInter(), new TByTClosureFactory.InterToAbsoluteX()), AxisPolicy.Default,
        new TByTClosureFactory.DrawXAdapter(this),
        new TByTClosureFactory.EmptyTupleListProvider(),
        new TByTClosureFactory.IndKeyFactory(),
        new TByTClosureFactory.DrawingItemFilter(this)));
    }
    internal RectangleF mainAreaRect() {
      return CoreView._mAInfo.Bounds;
    }
    /// <summary>
    /// Draws the x grid of the tick-by-tick view.
    /// Values are laid out by inter position (0 = newest tick). A line is drawn where the day
    /// changes when the day grid is on, and every gridInterval-th visible tick gets an hour:minute
    /// label, placed right to left so labels never overlap.
    /// </summary>
    internal void drawXImpl(XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g) {
      var core = LazyCoreView.Value;
      // Nothing is drawn in simple-draw mode or before main data is set.
      if (g.AsSimpleDraw || core._mainData == null) return;
      Series<TickDatum> ser = ProcessorBase.toTickSeriesPair(core._mainData.Value.seriesPair).series;
      int n = ser.Count;
      if (n == 0) return;
      var values = new TickDatum[n];
      // Copies the series in reverse so values[k] matches inter position k. For example, with n =
      // 5, values[0] is ser[4] and values[4] is ser[0].
      for (int k = 0; k < n; k++) values[k] = ser[n - 1 - k];
      XYTransform trans = drawXPrm.subXYTransF.Invoke(aInfo);
      Tuple<double, double> fromTo = core.fromTo();
      // fromTo may come in either order, so the smaller bound is floored and the larger ceiled,
      // then both are clamped to [0, n-1]. For example, (7.4, 2.6) with n = 6 gives first 2 and
      // last 5.
      int first = Math.Max(0, (int)Math.Floor(Math.Min(fromTo.Item1, fromTo.Item2)));
      int last = Math.Min(n - 1, (int)Math.Ceiling(Math.Max(fromTo.Item1, fromTo.Item2)));
      // Happens when the visible range lies entirely outside the data. For example, (-5, -3) gives
      // first 0 and last -3.
      if (first > last) return;
      IUIContext ui = Environment._uiContext.contents;
      IChartStyle style = core._style;
      Pen pen = ui.CreatePen(style.XGridColor, 1.0);
      var dayGrid = new TByTClosureFactory.DayGridClosure { @this = this, aInfo = aInfo, g = g, values = values, Transform = trans, from = first, t = last, dPen = pen };
      // Seeds the day comparison with the date of the first visible tick. Each dayGrid call
      // returns the date carried to the next index.
      int dInt = XAxisUtil.toDateInt(values[first].realTime);
      for (int i = first; i <= last; i++) dInt = dayGrid.Invoke(dInt, i);
      var label = new TByTClosureFactory.XLabelClosure { @this = this, drawXPrm = drawXPrm, aInfo = aInfo, g = g, values = values, Transform = trans, belowPen = pen, pen = pen, brush = ui.CreateSolidBrush(style.XLabelColor) };
      // Guards against a zero or negative interval, which would otherwise break the modulo below.
      int step = Math.Max(1, _gridInterval);
      var idx = new System.Collections.Generic.List<int>();
      // Steps are counted from inter 0, not from the first visible index. With step 5, first 3 and
      // last 14, labels go at 5 and 10.
      for (int i = first; i <= last; i++) if (i % step == 0) idx.Add(i);
      // Sorts by transformed x in descending order, so labels are placed from the rightmost tick
      // leftward.
      idx.Sort((a, b) => trans.ctm.Invoke(b).CompareTo(trans.ctm.Invoke(a)));
      // Starts at the area's right edge. Each label call receives the current limit and returns
      // the next one, which is passed to the following label.
      double l = aInfo.Bounds.Left + aInfo.Bounds.Width;
      foreach (int i in idx) l = label.Invoke(l, i);
    }
    internal double xMax() {
      // Folds all data nodes with the max reducer starting from 0.0, so an empty node list yields
      // 0.0.
      return ListModule.Fold<SymbolDataNode, double>(((FSharpFunc<double, FSharpFunc<SymbolDataNode, double>>)(new TByTClosureFactory.MaxSerCountReducer())), 0.0, CoreView.allDataNodeList());
    }
  }
}
