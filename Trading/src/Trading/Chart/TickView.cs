/*
 * TickView is a chart view over tick data. It hands most IView members to a ViewCore<TickDatum>
 * that is built from closures over this view, and it places ticks on the x axis through a
 * FixTimeMapper. Tick prices are grouped into per-minute OHLC entries keyed first by mapper slot
 * and then by inter position (setDatum, setPrice), trimmed by slot count (discardOldDic), and read
 * back by valueFromX. setData makes the symbol node, gives it to the core, then initialises the
 * mapper and derives the viewport from it. Mouse events go through _handlerSrcSet, which
 * setHandlerSrc refills whenever the operation mode, view property or optional sources change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using MisaNo.SeriesData;
using static Trading.Chart.TickViewLib;
using static Trading.Chart.BaseTypes;
using MisaNo.Util;
using static Trading.Chart.ProcessorBase;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Trading.SeriesData;
using App.Charting;

namespace Trading.Chart {
  public class TickView : IMouseHandlerSource, IView, IDisposable {
    #region Members
      /// <summary>
      /// Passed to toDrawXParam when the x-axis parameters are rebuilt in setDrawXSubParam.
      /// </summary>
      internal ChartUIInteraction uiIntera;
      /// <summary>
      /// Handed to the core in _vCore, and its ProcessedEvt is subscribed in the constructor.
      /// </summary>
      internal Processor.ProcessHub processor;
      internal TickDataPlot _plot;
      internal FixTimeMapper _mapper;
      /// <summary>
      /// The same object as _mapper, seen through its absolute-x interface; _vCore builds the
      /// absolute/inter transform pair from it.
      /// </summary>
      internal IAbXInterMapper _abMapper;
      /// <summary>
      /// Replaced as a whole by setVPort, which keeps the three margin values and swaps only the
      /// ranges.
      /// </summary>
      internal Viewport _vPort;
      /// <summary>
      /// Both the number of mapper slots the viewport spans (setVPort) and the number of slot
      /// buckets discardOldDic keeps.
      /// </summary>
      internal int _viewNum;
      /// <summary>
      /// The outer key is the slot index (Item1 of _toInter) and the inner key is the inter
      /// position (Item2). Each value pairs the minute's OHLC with the set of distinct prices seen
      /// in it. setDatum and discardOldDic return updated copies, and valueFromX searches it.
      /// </summary>
      internal FSharpMap<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> _valueDic;
      /// <summary>
      /// Set by setDrawXSubParam; when the mapper yields no parameter it holds empty lists and hour
      /// formatters.
      /// </summary>
      internal Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> _drawXSubParam;
      internal ViewCore<TickDatum> core;
      /// <summary>
      /// core holds the same instance; drawXImpl reads it through lazyCore.Value.
      /// </summary>
      internal Lazy<ViewCore<TickDatum>> lazyCore;
      internal ViewOperation _vOp;
      internal HandlerSourceSet _handlerSrcSet;
      internal FSharpList<IMouseHandlerSource> _optionalMHSrcs;
      internal MoveYMinMaxPtHandlerSrc<TickDatum> _moveYMinMaxPMH;
      internal LoupeHandlerSrc _loupeMH;
      /// <summary>
      /// The y min/max point handler only, used while no operation is active.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> _normalMHs;
      /// <summary>
      /// The y min/max handler comes before the core's drawing-item facade, so it is listed first
      /// for matching.
      /// </summary>
      internal FSharpList<IMouseHandlerSource> _dItemMHs;
      /// <summary>
      /// Both subscriptions are released in Dispose after the core.
      /// </summary>
      internal IDisposable unSubP;
      internal IDisposable unSubPW;

      /// <summary>
      /// A tick view over processor's data on a fixed time mapper, which also maps absolute x. The
      /// core is built lazily from this view's closures; processed data and a y-label width change
      /// are followed through unSubP and unSubPW.
      /// </summary>
      public TickView(Processor.ProcessHub processor, ISeriesDataProvider<SymbolInfo> prov, ChartUIInteraction uiIntera) {
        this.processor = processor;
        this.uiIntera = uiIntera;
        _mapper = new FixTimeMapper();
        // The absolute-x mapping and the time mapping share one object, so init on _mapper in
        // setData also updates the absolute mapping.
        _abMapper = _mapper;
        _viewNum = 10;
        _vPort = new Viewport(0.0, 1.0, 0.0, 1.0, 0.0, 0.0, 0.0);
        _valueDic = MapModule.Empty<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>();
        _optionalMHSrcs = FSharpList<IMouseHandlerSource>.Empty;
        lazyCore = new Lazy<ViewCore<TickDatum>>(() => new TickViewFunctions.ViewCoreGetter { @this = this }.Invoke(null));
        // The core is forced here so that core is set before the handler sources on the following
        // lines and the YLabelWidthChanged subscription read it. The mappers it may read are
        // assigned above.
        core = lazyCore.Value;
        _vOp = ViewOperation.VOpNone;
        _handlerSrcSet = new HandlerSourceSet();
        _moveYMinMaxPMH = new MoveYMinMaxPtHandlerSrc<TickDatum>(core, new TickViewFunctions.NoOpAction());
        _loupeMH = new LoupeHandlerSrc(new TickViewFunctions.LoupeSetter { @this = this }, new TickViewFunctions.MainTransformGetter { @this = this }, new TickViewFunctions.MainAreaRectGetter { @this = this });
        _normalMHs = FSharpList<IMouseHandlerSource>.Cons(_moveYMinMaxPMH, FSharpList<IMouseHandlerSource>.Empty);
        _dItemMHs = FSharpList<IMouseHandlerSource>.Cons(_moveYMinMaxPMH, FSharpList<IMouseHandlerSource>.Cons(core._dItemFacade, FSharpList<IMouseHandlerSource>.Empty));
        unSubP = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(processor.ProcessedEvt, new TickViewFunctions.ProcessDataHandler { @this = this });
        unSubPW = Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(core.YLabelWidthChanged, new TickViewFunctions.ReLayoutHandler { @this = this });
        // _vOp is VOpNone at this point, so the normal handler list is registered.
        setHandlerSrc();
      }
    #endregion

    #region Interface Implemetation
      public FSharpList<IMouseHandlerSource> OptionalMHSrcs {
        set { this.setOptionalMHSrcs(value); }
      }
      public TickDataPlot MainDataPlot {
        get { return _plot; }
        set { _plot = value; }
      }
      /// <summary>
      /// The result is the mapper's inter for the tick time at ind, minus the sub-index ti returned
      /// with that time. For example, inter 42.0 with ti 2 gives 40.0. An unmapped time gives -ti,
      /// and 0 is returned when there is no main data. nodeToIndToInter does the same for any node.
      /// </summary>
      internal double IndToInter(int ind) {
        var mainData = core._mainData;
        if (mainData != null) {
          var d = mainData.Value;
          var timeInd = Utils.tickSerIndexToTimeN(ProcessorBase.toTickSeriesPair(d.seriesPair).series,ind);
          var t = timeInd.Item1;
          int ti = timeInd.Item2;
          var interOpt = _mapper._toInter.Invoke(t);
          double inter;
          if (interOpt != null) {
            inter = interOpt.Value.Item2;
          }
          else inter = 0.0;
          var test = inter;
          return test - ti;
        }
        return 0;
      }
      void IDisposable.Dispose() {
        ((IDisposable)core).Dispose();
        unSubP.Dispose();
        unSubPW.Dispose();
      }
      SymbolDataNode IView.SetData (SymbolInfo sInfo) {
        TickView me = this;
        return me.setData(sInfo);
      }
      SymbolDataNode IView.AddSubData(SymbolInfo sInfo) {
        // Only one symbol per view is supported; the sub-data members throw instead of adding or
        // removing.
        throw new System.Exception("TickView doesn't support AddSubData");
      }
      void IView.RemoveSubData(SymbolDataNode dNode) {
        throw new System.Exception("TickView doesn't support RemoveSubData");
      }
      CalcNode IView.AddIndicator(
        FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, FSharpFunc<ISeries, Tuple<CalcSetInner, FSharpFunc<FSharpList<Tuple<string, Tuple<object, TypeOfValue>>>, CalcSetInner>>>> calc, 
        string bKey, 
        IndicatorInfo indInfo
      ) {
        return core.addIndicator(calc,bKey,indInfo);
      }
      void IView.RemoveIndicator(CalcNode cNode) {
        core.removeIndicator(cNode);
      }
      void IView.UpdateIndicatorInfo(CalcNode cNode) {
        core.updateIndicatorInfo(cNode);
      }
      void IView.UpdateProcList(FSharpList<IDataEventProc> procList) {
        core.updateProcList(procList);
      }
      FSharpOption<FSharpFunc<bool, Unit>> IView.RenderNotify {
        set { core._renderNotify = value; }
      }
      FSharpFunc<IGraphics, Unit> IView.Renderer {
        get {
          // A new composer wrapping this view is created on every get.
          return new TickViewFunctions.RendererComposer(this);
        }
      }
      FSharpOption<SymbolDataNode> IView.MainData {
        get { return core._mainData; }
      }
      Tuple<AreaInfo, FSharpList<AreaInfo>, FSharpList<AreaInfo>> IView.AllAreaInfos {
        get { return core.AllAreaInfos; }
      }
      FSharpOption<TransferSet> IView.AreaIntoToTransferSet (AreaInfo aInfo) {
        return core.AreaInfoToTransferSet(aInfo);
      }
      FSharpList<SymbolDataNode> IView.AllDataNodeList {
        get { return core.allDataNodeList(); }
      }
      FSharpList<Tuple<FSharpFunc<double, double>, FSharpFunc<AreaInfo, FSharpFunc<double, double>>, FSharpOption<int>>> IView.CrossCursorVs {
        get {
          var me = core;
          return me._crossCVFs.Invoke(me._mAInfo);
        }
      }
      FSharpList<double> IView.YLabelWidths {
        get {
          return core.yLblWs();
        }
      }
      LayoutBase IView.LayoutBase {
        get { return core._layoutB; }
      }
      SizeF IView.Size {
        // After the core takes the new size, the main and sub min/max are recalculated before the
        // render is raised, so the render uses ranges for the new size.
        set { core.Size = value; doAfterLayout(); }
        get { return core._size; }
      }
      IEnumerable<SymbolDataNode> IView.EnumSymbolTree {
        get { return core.allDataNodeList(); }
      }
      ViewProperty IView.ViewProperty {
        get { return core._prop;}
        set {
          TickView me = this;
          ViewCore<TickDatum> m = core;
          m._prop = value;
          // Reset and render run before the handler sources are re-registered for the current
          // operation.
          m.resetThenRender();
          me.setHandlerSrc();
        }
      }
      IChartStyle IView.ChartStyle {
       set { core.ChartStyle = value; }
       get { return core._style; }
      }
      ViewOperation IView.ViewOperation {
        get {
          return _vOp;
        }
        set {
          TickView me = this;
            _vOp = value;
            ViewCore<TickDatum> m = core;
            // Any loupe state is cleared on every mode change, including a change back to loupe
            // mode.
            LoupeType none = LoupeType.LoupeNone;
            m._loupe = none;
            m.resetThenRender();

          switch (_vOp.Tag) {
            case ViewOperation.Tags.VOpDItem: {
              var oItem = (ViewOperation.VOpDItem)_vOp;
              // The facade is given the chosen drawing item before setHandlerSrc registers
              // _dItemMHs, which contains that facade.
              core._dItemFacade._op = oItem.item;
              break;
            }
          }
          me.setHandlerSrc();
        }
      }
      Tuple<double, double> IView.CurrentFromTo {
        get {
          return core.fromTo();
        }
      }
      Tuple<FSharpList<DNodeValFromX>, FSharpList<MDNodeValFromX>> IView.ValueFromX(double x) {
        TickView me = this;
        // The sub-data list of the result is always empty for this view.
        return me.valueFromX<MDNodeValFromX>(x);
      }
      double IView.Main1SubRatio {
        get { return core._main1SubRatio; }
        set { core._main1SubRatio = value; }
      }
      FSharpOption<IPinchHandler> IView.PinchHandlerOpt {
        // null is F# None: this view offers no pinch handling.
        get { return null; }
      }
      ChartSetting IView.Setting {
        set { }
      }
      MouseHandleResult IMouseHandlerSource.Match(MouseEvent me, MouseHandleContext ctx) {
        return _handlerSrcSet.Match(me, ctx);
      }
      void IMouseHandlerSource.ClearMatchState(MouseHandleContext ctx) {
        _handlerSrcSet.ClearMatchState(ctx);
      }
      IMouseHandler IMouseHandlerSource.Handler(MouseEvent me) {
        return _handlerSrcSet.Handler(me);
      }
    #endregion

    #region Module Defs
      internal double nodeToIndToInter(SymbolDataNode d, int ind) {
        var timeInd = Utils.tickSerIndexToTimeN(ProcessorBase.toTickSeriesPair(d.seriesPair).series,ind);
        var t = timeInd.Item1;
        int ti = timeInd.Item2;
        var interOpt = _mapper._toInter.Invoke(t);
        double inter;
        if (interOpt != null) {
          inter = interOpt.Value.Item2;
        }
        else inter = 0.0;
        var test = inter;
        return test - ti;
      }
      internal SymbolDataNode toNode(SymbolInfo sInfo) {
        // Takes the global current id and advances it, so each node gets the next id.
        var i = MisaNo.Util.Util.CurrentId;
        MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
        // The node starts with two empty tick series, no calc nodes, no data-event procs and an
        // empty value reference.
        return new SymbolDataNode(new MisaNo.Util.Util.Id(i), sInfo, ProcessorBase.TypedSeriesPair.NewTickDatumSerPair(new SeriesPair<TickDatum>(new Series<TickDatum>{}, new Series<TickDatum>{})), ListModule.Empty<CalcNode>(), ListModule.Empty<IDataEventProc>(), new FSharpRef<FSharpOption<double>>(null));
      }
      /// <summary>
      /// Returns the inter part of the mapping, or 0 when the mapper does not place t.
      /// </summary>
      internal double toInter(DateTime t) {
        FSharpOption<Tuple<int, double>> interOpt = _mapper._toInter.Invoke(t);
        if (interOpt != null) {
          return interOpt.Value.Item2;
        }
        return 0;
      }
      /// <summary>
      /// Assembles the core's parameters from converters bound to this view and its mappers. The
      /// absolute/inter transform pair goes in both directions through _abMapper, which is _mapper.
      /// </summary>
      internal ViewCore<TickDatum> _vCore() {
        Processor.ProcessHub proc = processor;
        var renderer = new TickViewFunctions.TickDataRendererFactory(this);
        var nodeToInter = new TickViewFunctions.NodeToInterConverter(this);
        var timeToInter = new TickViewFunctions.TimeToInterNotImplemented();
        var mapper = _mapper;
        var interToTime = new TickViewFunctions.InterToTimeConverter(mapper);
        var viewport = new TickViewFunctions.ViewportGetter(this);
        IAbXInterMapper abMapper = _abMapper;
        var absToInter = new TickViewFunctions.AbsoluteToInterMapper(abMapper);
        abMapper = _abMapper;
        var param = new ViewCoreBaseParam<TickDatum>(proc,renderer,nodeToInter,timeToInter,interToTime,viewport,new TransformPair<AbsoluteX,double>(absToInter,new TickViewFunctions.InterToAbsoluteMapper(abMapper)),AxisPolicy.Default,new TickViewFunctions.DrawXRenderer(this),new TickViewFunctions.RangeListGetter(this),new TickViewFunctions.DrawingItemKeyFactory(),new TickViewFunctions.DrawingItemFilter(this));
        return new ViewCore<TickDatum>(param);
      }
      internal void drawXImpl(XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g) {
        var me = lazyCore.Value;
        // Iterate does nothing when there is no main data, so no x grid or labels are drawn before
        // setData.
        OptionModule.Iterate<SymbolDataNode>(new TickViewFunctions.XGridLabelRenderer(this, drawXPrm, aInfo, g), me._mainData);
      }
      /// <summary>
      /// The drawing items this view shows: those whose points are times, the only absolute x its time mapper places.
      /// </summary>
      internal FSharpList<IDrawingItem> dItemFilter(FSharpList<IDrawingItem> dItemList) {
        return DrawingItemLib.filterByPt(FSharpFunc<AbsolutePoint, bool>.FromConverter(pt => pt.X is AbsoluteX.TimeSeriesAbsoluteX), dItemList);
      }
      internal RectangleF mainAreaRect() {
        return core._mAInfo.Bounds;
      }
      /// <summary>
      /// Loupe mode registers only the loupe tool, drawing-item mode registers the drawing-item
      /// handlers, and VOpNone registers the normal handlers. Any other tag leaves the current
      /// registration unchanged.
      /// </summary>
      internal void setHandlerSrc() {
        switch (_vOp.Tag) {
          case ViewOperation.Tags.VOpLoupe:
            TickViewFunctions.RegisterHandlerSources(this, FSharpList<IMouseHandlerSource>.Cons((IMouseHandlerSource)_loupeMH, FSharpList<IMouseHandlerSource>.Empty));
            break;
          case ViewOperation.Tags.VOpDItem:
            TickViewFunctions.RegisterHandlerSources(this, _dItemMHs);
            break;
          case ViewOperation.Tags.VOpNone:
            TickViewFunctions.RegisterHandlerSources(this, _normalMHs);
            break;
        }
      }
      /// <summary>
      /// The list is stored and then registration is redone for the current _vOp.
      /// </summary>
      internal void setOptionalMHSrcs(FSharpList<IMouseHandlerSource> v) {
        TickView me = this;
        _optionalMHSrcs = v;
        me.setHandlerSrc();
      }
      /// <summary>
      /// Truncates to the minute and drops seconds and fractions, for example 10:15:42.5 becomes
      /// 10:15:00. The new value has Unspecified kind.
      /// </summary>
      internal DateTime omitSec(DateTime dt) {
        return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
      }
      /// <summary>
      /// Folds one tick price into the entry for key i and returns a new map; F# maps are
      /// immutable, so dic is left unchanged.
      /// </summary>
      internal FSharpMap<T, Tuple<OHLC, FSharpSet<double>>> setPrice<T>(T i, TickDatum d, FSharpMap<T, Tuple<OHLC, FSharpSet<double>>> dic) {
        TickView me = this;
        double newV = d.price;
        FSharpOption<Tuple<OHLC, FSharpSet<double>>> found = MapModule.TryFind<T, Tuple<OHLC, FSharpSet<double>>>(i, dic);
        if (found != null) {
          var cOHLC = found.Value;
          var item2 = cOHLC.Item1;
          FSharpSet<double> set = cOHLC.Item2;
          FSharpSet<double> newSet = set.Add(newV);
          // Open and both bar times are kept, high and low widen, and close becomes the new price.
          // For example, O100 H101 L99 C100 with a tick at 102 becomes O100 H102 L99 C102, and the
          // price set gains 102. A repeated price leaves the set as it was.
          OHLC newOhlc = new OHLC(item2.BarTime, item2.BarRealTime, item2.BarOpen, Math.Max(item2.BarHigh, newV), Math.Min(item2.BarLow, newV), newV);
          Tuple<OHLC, FSharpSet<double>> newDatum = new Tuple<OHLC, FSharpSet<double>>(newOhlc, newSet);
          return dic.Add(i, newDatum);
        }
        else {
          FSharpSet<double> datum = SetModule.OfArray<double>(new[] { newV });
          // The first tick of a key sets all four prices and stores both times truncated to the
          // minute.
          OHLC ohlc = new OHLC(me.omitSec(d.datumTime), me.omitSec(d.realTime), newV, newV, newV, newV);
          Tuple<OHLC, FSharpSet<double>> anonymousDatum = new Tuple<OHLC, FSharpSet<double>>(ohlc, datum);
          return dic.Add(i, anonymousDatum);
        }
      }
      internal FSharpMap<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> setDatum(FSharpMap<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> map, TickDatum d) {
        TickView me = this;
        // The tick is placed by its real time, not its datum time, truncated to the minute before
        // mapping.
        DateTime minute = me.omitSec(d.realTime);
        FSharpOption<Tuple<int, double>> interOpt = _mapper._toInter.Invoke(minute);
        if (interOpt != null) {
          var inter = interOpt.Value;
          var item1 = inter.Item1;
          var item2 = inter.Item2;
          FSharpOption<FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>> found = MapModule.TryFind<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>(item1, map);
          FSharpMap<double, Tuple<OHLC, FSharpSet<double>>> dic;
          // A slot seen for the first time starts with an empty inner map.
          if (found != null) dic = found.Value;
          else dic = MapModule.Empty<double, Tuple<OHLC, FSharpSet<double>>>();
          FSharpMap<double, Tuple<OHLC, FSharpSet<double>>> newDic;
          newDic = me.setPrice<double>(item2,d,dic);
          return map.Add(item1, newDic);
        }
        else {
          // A tick whose minute the mapper does not place is dropped and the map is returned as it
          // was.
          return map;
        }
      }
      internal FSharpMap<int, T> discardOldDic<T>(FSharpMap<int, T> map) {
        // Only a map with more than _viewNum slots is trimmed; one with exactly _viewNum is
        // returned as it is.
        if (SeqModule.Length<KeyValuePair<int, T>>(map) > _viewNum) {
          var toTuple = new TickViewFunctions.KeyValueToTuple<T>();
          IEnumerable<KeyValuePair<int, T>> sorted = SeqModule.SortBy<KeyValuePair<int, T>, int>(new TickViewFunctions.NegatedKeySelector<T>(), map);
          // Keeps the first _viewNum entries in the order given by NegatedKeySelector and rebuilds
          // a map from them. With twelve slots and _viewNum 10, two slots are dropped.
          return MapModule.OfSeq<int, T>(SeqModule.Map<KeyValuePair<int, T>, Tuple<int, T>>(toTuple, SeqModule.Take<KeyValuePair<int, T>>(_viewNum, sorted)));
        }
        else {
          return map;
        }
      }
      internal void setDrawXSubParam() {
        var me = core;
        FSharpOption<Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>> opt = FixMapperViewCommonLib.toDrawXParam<TickDatum>(me,_mapper,new TickViewFunctions.TimeToInterMapper(this),uiIntera,me._style);
        // Falls back to empty tick lists with hour formatters when toDrawXParam returns None.
        _drawXSubParam = opt != null ? opt.Value : new Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>>(ListModule.Empty<Tuple<DateTime, bool>>(),ListModule.Empty<DateTime>(),new TickViewFunctions.HourLabelFormatter(),new TickViewFunctions.HourTextFormatter(),new TickViewFunctions.HourStringFormatter());
      }
      internal void doAfterLayout() {
        // Min/max must be recomputed for the new layout before rendering, or the render would use
        // the old ranges.
        core.calcMinMax_MainSub();
        core.raiseRender(false);
      }
      internal void setVPort() {
        // The mapper gives the inter range covering _viewNum slots, and that same range fills both
        // from/to pairs of the viewport.
        Tuple<double, double> range = _mapper.toViewPortInter(_viewNum);
        double to = range.Item2;
        double from = range.Item1;
        Viewport old = _vPort;
        _vPort = new Viewport(from, to, from, to, old.viewMargin, old.viewLeftMargin, old.viewDatumWidth);
      }
      internal SymbolDataNode setData(SymbolInfo sInfo) {
        TickView me = this;
        SymbolDataNode node = me.toNode(sInfo);
        // The core receives the node before the mapper is initialised. The mapper is then set to
        // one-minute bars for the symbol's session, and the viewport range is read from the
        // initialised mapper.
        core.setData(node);
        _mapper.init((double)10, DataType.NewBarMin(1), sInfo.sessionInfo);
        me.setVPort();
        return node;
      }
      internal Tuple<FSharpList<DNodeValFromX>, FSharpList<T>> valueFromX<T>(double x) {
        var mainData = core._mainData;
        FSharpList<DNodeValFromX> nodeVals;
        if (mainData != null) {
          var d = mainData.Value;
          var me = core;
          // The UI x is turned into an inter position through the main area's reverse transform.
          double abcsc = me._mATransSetF.Invoke(me._mAInfo).xyRevTransformFactory.Invoke(null).xUIToInterFunc.Invoke(x);
          var valueSelector = new TickViewFunctions.ChDatumValueSelector(d);
          var rangeFilter = new TickViewFunctions.XInterRangeFilter(abcsc);
          var valueDic = _valueDic;
          // All slot buckets are flattened into one sequence of entries, and the first entry the
          // range filter accepts for that inter is taken. When none matches, mainVal is None.
          FSharpOption<KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>>> found = SeqModule.TryFind<KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>>>(rangeFilter,SeqModule.Collect<KeyValuePair<int, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>>, FSharpMap<double, Tuple<OHLC, FSharpSet<double>>>, KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>>>(new TickViewFunctions.MapValueSelector(),valueDic));
          FSharpOption<Tuple<TypedValue, FSharpOption<int>>> mainVal = OptionModule.Map<KeyValuePair<double, Tuple<OHLC, FSharpSet<double>>>, Tuple<TypedValue, FSharpOption<int>>>(valueSelector, found);
          var cNodeVals = ValFromXUtil.toCNodeVals(d,null,abcsc,new TickViewFunctions.NodeLevelToInterConverter(this, d));
          var indOpt = cNodeVals.Item2;
          var cNodes = cNodeVals.Item1;
          FSharpList<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double>> cVals;
          // Indicator values are collected only when toCNodeVals finds an index at that inter;
          // otherwise the list is empty.
          if (indOpt != null) {
            cVals = ValFromXUtil.toCValList(cNodes,indOpt.Value);
          }
          else {
            cVals = ListModule.Empty<Tuple<CalcNode, SeriesPlotInfo, Series<double>, double>>();
          }
          // Exactly one node value, for the main data, carrying the inter position that was
          // searched.
          nodeVals = FSharpList<DNodeValFromX>.Cons(new DNodeValFromX(d,mainVal,new TickViewFunctions.IdentityConverter(),cVals,FSharpOption<double>.Some(abcsc)), FSharpList<DNodeValFromX>.Empty);
        }
        else {
          nodeVals = ListModule.Empty<DNodeValFromX>();
        }
        // The second list is always empty; the caller's type T only fixes its element type.
        return new Tuple<FSharpList<DNodeValFromX>, FSharpList<T>>(nodeVals,ListModule.Empty<T>());
      }
    #endregion
  }
}
