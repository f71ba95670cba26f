/*
 * Wraps a Chart over a series-data provider and holds the state around it: the current view, the
 * colour functions, a string-to-bool map and the flags that throttle redraws. Most public members
 * forward to the lower-case helpers at the end of the class, so those helpers are the place to
 * change behaviour. The colour functions, _kvMap and _uiIntera are fed through _viewPropF by
 * applyViewProp, which has to run again whenever any of them changes so that the view gets a fresh
 * ViewProperty. A render request raises NeedRender through reqRender, and draw clears, renders
 * into Graphics2 and then starts an asynchronous loop. The mobile helpers find the visible index
 * range of the main series in the main area's rectangle, turn it into viewport bounds or date
 * integers, and return an empty list when any step finds nothing.
 */
using System;
using System.Linq;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using MisaNo;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using MisaNo.SeriesData;
using MisaNo.Util;
using Trading;
using Trading.SeriesData;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using App.Charting;

namespace Trading.Chart.Proto{
    public partial class ChartWrap : IDisposable{
        /// <summary>
        /// primitive object. used to reset chartView(TSView->TByT view etc.)
        /// used when initialized or view changed
        /// </summary>
        internal ISeriesDataProvider<SymbolInfo> prov;

        /// <summary>
        /// When true, setView applies a fixed ChartWrapStyle after every view switch. The
        /// constructor sets it to false, so that step is skipped until something sets this field.
        /// </summary>
        internal bool UseDefaultStyle;
        /// <summary>
        /// draw writes AsSimpleDraw on this object and passes it to the view's Renderer without a
        /// null check.
        /// </summary>
        internal IGraphics Graphics2;

        /// <summary>
        /// The constructor sets this and the next field to null, which is how F# represents None
        /// for an FSharpOption.
        /// </summary>
        internal FSharpOption<object> _chDHandler;
        internal FSharpOption<object> _tDHandler;
        /// <summary>
        /// Read only in draw. Simple drawing is turned on only while this is true and a TSView or
        /// TByTView reports IsChangingVPort.
        /// </summary>
        internal bool _useSimpleDraw;

        /// <summary>
        /// A shared reference cell. setStyle passes the cell itself into ChartStyle, so later
        /// writes through Setting are visible there without rebuilding the style. setView copies
        /// only its current contents into each new view.
        /// </summary>
        internal FSharpRef<ChartSetting> _settingRef;

        #region cal_parameterVs_
        /// <summary>
        /// Applied to every IndicatorInfo before addIndicator and addMDNIndicator build on it. The
        /// constructor installs an identity function.
        /// </summary>
        internal FSharpFunc<IndicatorInfo, IndicatorInfo> _hookIndInfoF;
        /// <summary>
        /// color function. used to determine color of candle while pattern initialize
        /// </summary>
        internal FSharpFunc<string, Color> _colorF;

        /// <summary>
        /// Replaced by SetColor with the second item of the pair that ColorDef.colorPatternToF
        /// returns. SetMDNColorF is the only way to change the MDN colour function declared below,
        /// and SetColor leaves that one as it is.
        /// </summary>
        internal FSharpFunc<Tuple<string, string>, Color> _indColorF;
        #region MDN
        //screenPointIndex -> sid -> key-> color
        internal FSharpFunc<int, FSharpFunc<Tuple<string, string>, Color>> _mdnIndColorF;
        #endregion
        #endregion

        /// <summary>
        /// Created once in the constructor and shared by the Chart, every view that setView builds,
        /// and the ViewProperty that _viewPropF builds.
        /// </summary>
        internal ChartUIInteraction _uiIntera;

        /// <summary>
        /// Created once and kept for the life of the wrapper. Only its View is replaced, by
        /// setView.
        /// </summary>
        internal Chart _chart;

        /// <summary>
        /// Triggered by setView right after each new view has been assigned to _chart.View.
        /// </summary>
        internal FSharpEvent<Unit> _viewChanged;

        /// <summary>
        /// Triggered at the start of every draw, before the view renders.
        /// </summary>
        internal FSharpEvent<Unit> _renderClear;


        #region backgroundDraw
        /// <summary>
        /// do not draw on chart render occurred timing
        /// </summary>
        internal bool drawOnChartRender;
        #endregion
        /// <summary>
        /// An immutable F# map that is replaced, never changed in place. Map.Add overwrites an
        /// existing key, so setting the same key twice keeps only the last value.
        /// </summary>
        internal FSharpMap<string, bool> _kvMap;
        /// <summary>
        /// setKVMap raises this after swapping the map, but it does not call applyViewProp. The
        /// ViewProperty keeps the map it was built with until ApplyViewProp runs again.
        /// </summary>
        internal FSharpEvent<Unit> _kvMapChanged;
        
        #region redraw_
        /// <summary>
        /// tick interval
        /// </summary>
        internal int drawInterval;
        /// <summary>
        /// Raised by reqRender when a request is let through, and only then.
        /// </summary>
        internal FSharpEvent<Unit> _needREvt;
        /// <summary>
        /// Set to true by reqRender when a request arrives while a draw is marked as running and
        /// less than 1000 ms have passed since it started.
        /// </summary>
        internal FSharpRef<bool> drawReq;
        /// <summary>
        /// reqRender sets this to true when it lets a request through and reads it to decide
        /// whether to hold later requests back.
        /// </summary>
        internal FSharpRef<bool> drawing;

        /// <summary>
        /// Stamped with DateTime.UtcNow each time reqRender lets a request through. The 1000 ms
        /// window is measured from this value.
        /// </summary>
        internal DateTime _drawingStartDt;

        /// <summary>
        /// A curried builder. applyViewProp invokes it with the chart, the current _kvMap,
        /// _uiIntera and _colorF, in that order, to get the ViewProperty.
        /// </summary>
        internal FSharpFunc<
            Chart,FSharpFunc<
            FSharpMap<string, bool>,FSharpFunc<
            ChartUIInteraction,FSharpFunc<
            FSharpFunc<string, Color>, ViewProperty>>>
            > _viewPropF;
        #endregion

        /// <summary>
        /// A chart over prov's data, showing a TSView. Colours come from the app's colour pattern
        /// (Util.setColorPattern) when one is set; until then the colour functions log an error
        /// and give red. Text is measured with Graphics, which must be set before the first draw.
        /// A render of the chart asks for a draw while DrawOnChartRender is on.
        /// </summary>
        public ChartWrap(ISeriesDataProvider<SymbolInfo> prov) {
            // Each field is set before the render subscription and setView below, because both
            // read from these fields.
            this.prov = prov;
            UseDefaultStyle = false;
            // null stands for None for these FSharpOption fields.
            _chDHandler = null;
            _tDHandler = null;
            _useSimpleDraw = false;
            // The initial settings live in the shared cell. setView reads from this cell, so the
            // cell has to exist before the call at the end of the constructor.
            _settingRef = new FSharpRef<ChartSetting>(new ChartSetting(true, true, true, true));
            _hookIndInfoF = new ChartFunctions.IdentityIndicatorFunc();
            _colorF = new ChartFunctions.MissingColorFallback();
            _indColorF = new ChartFunctions.MissingIndColorFallback();
            _mdnIndColorF = new ChartFunctions.MissingMdnColorFallback();
            // _uiIntera has to be built before the Chart on the next line, which takes it.
            // MeasureStringFunc holds a reference to this wrapper, not to a graphics object.
            _uiIntera = new ChartUIInteraction(new ChartFunctions.MeasureStringFunc { @this = this }, new ChartFunctions.NullCalcNodeHandler(),
                new ChartFunctions.NoOpUnitFuncA(), new ChartFunctions.NoOpUnitFuncB(), new ChartFunctions.NoOpCursorHandler());
            // setView later reads _chart.Processor from this chart, so every view shares this one
            // ProcessHub over prov.
            _chart = new Chart(new Processor.ProcessHub(prov), _uiIntera);
            _viewChanged = new FSharpEvent<Unit>();
            _renderClear = new FSharpEvent<Unit>();
            drawOnChartRender = true;
            _kvMap = MapModule.Empty<string, bool>();
            _kvMapChanged = new FSharpEvent<Unit>();
            drawInterval = 100;
            _needREvt = new FSharpEvent<Unit>();
            drawReq = new FSharpRef<bool>(false);
            drawing = new FSharpRef<bool>(false);
            // With DateTime.MinValue the elapsed time in reqRender is huge, so the 1000 ms check
            // cannot hold back anything before the first request is let through.
            _drawingStartDt = DateTime.MinValue;
            _viewPropF = new ChartFunctions.DefaultViewPropFactory();
            CommonExtensions.AddToObservable<bool>((IObservable<bool>)Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(
                new ChartFunctions.AddRenderHandler(_chart), new ChartFunctions.RemoveRenderHandler(_chart), new ChartFunctions.HandlerFactory()),
                new ChartFunctions.RenderOnChangeHandler { @this = this });
            // Builds the initial TSView. No handler can be attached yet, so the ViewChanged event
            // that setView triggers here reaches no one.
            setView(ViewType.TSView);
            if (Util.colorPattern != null) SetColor(Util.colorPattern);
        }

        /// <summary>
        /// hook function to create special indicatorInfo.
        /// this function returned indInfo will override functions like seriesPlot.  
        /// SeriesPlot will updated by ChartWrap in addIndicator method. See updateSerColor.
        /// </summary>
        public FSharpFunc<IndicatorInfo, IndicatorInfo> HookIndInfoF { set { _hookIndInfoF = value; } }

        /// <summary>
        /// The getter reads the shared cell. The setter writes the cell and also pushes the value
        /// onto the current view, because a view created earlier got only a copy of the old
        /// contents.
        /// </summary>
        public ChartSetting Setting {
            get { return _settingRef.contents; }
            set { _settingRef.contents = value; _chart.View.Setting = value; }
        }

        /// <summary>
        /// Write-only. draw needs it, so it must be assigned before the first Draw or before a
        /// ChDataPlot assignment.
        /// </summary>
        public IGraphics Graphics { set { Graphics2 = value; } }

        /// <summary>
        /// Goes through the reqRender throttle, so it can end in a NeedRender event or only in
        /// drawReq being set. Draw, by contrast, renders at once.
        /// </summary>
        public void RequestRender() { reqRender(); }

        /// <summary>
        /// Only stores the builder. The current ViewProperty stays as it is until ApplyViewProp,
        /// SetColor, SetSymbol or AddSubData runs.
        /// </summary>
        public void SetViewPropF(FSharpFunc<Chart, FSharpFunc<FSharpMap<string, bool>, FSharpFunc<ChartUIInteraction, FSharpFunc<FSharpFunc<string, Color>, ViewProperty>>>> f) {
            _viewPropF = f;
        }

        #region redraw_
        public bool DrawOnChartRender { set { drawOnChartRender = value; } }

        /// <summary>
        /// Only stores the value in drawInterval.
        /// </summary>
        public int DrawInterval { set { drawInterval = value; } }
        #endregion

        /// <summary>
        /// The same Chart instance for the life of the wrapper. Its View changes on every SetView.
        /// </summary>
        public Chart Chart{ get { return _chart; } }

        /// <summary>
        /// Rebuilds the ViewProperty from the current chart, map, interaction and colour function.
        /// Call it after SetKV or SetViewPropF to make the change visible.
        /// </summary>
        public void ApplyViewProp() { applyViewProp(); }

        /// <summary>
        /// The F# events below are exposed as .NET events by adding and removing handlers on each
        /// event's Publish.
        /// </summary>
        public event FSharpHandler<Unit> RenderClear{
            add{ _renderClear.Publish.AddHandler(value); }
            remove{ _renderClear.Publish.RemoveHandler(value); }
        }

        /// <summary>
        /// Raised only from reqRender, when a request is not held back. The host is expected to
        /// respond by calling Draw.
        /// </summary>
        public event FSharpHandler<Unit> NeedRender{
            add{ _needREvt.Publish.AddHandler(value); }
            remove{ _needREvt.Publish.RemoveHandler(value); }
        }

        public event FSharpHandler<Unit> ViewChanged {
            add { _viewChanged.Publish.AddHandler(value); }
            remove { _viewChanged.Publish.RemoveHandler(value); }
        }

        public event FSharpHandler<Unit> KVMapChanged {
            add { _kvMapChanged.Publish.AddHandler(value); }
            remove { _kvMapChanged.Publish.RemoveHandler(value); }
        }

        /// <summary>
        /// if true, use simple drawing while view scrolling.
        /// </summary>
        public bool UseSimpleDraw { set { _useSimpleDraw = value; } }

        #region vport
        /// <summary>
        /// Returns whichever view is current. SetView replaces it, so a reference taken earlier can
        /// point to a view that is no longer shown.
        /// </summary>
        public IView View{ get { return _chart.View; } }
        #endregion

        /// <summary>
        /// Switching views builds a new view object. Data set with SetSymbol on the old view is not
        /// passed to the new one by setView.
        /// </summary>
        public void SetView(ViewType viewType) { setView(viewType); }

        #region SymbolAndData__
        /// <summary>
        /// Passes null as the maximum data count, which is None for the FSharpOption argument.
        /// </summary>
        public SymbolDataNode SetSymbol(string symbolKey, string name, DataType dType, SessionInfo sessions, FSharpOption<int> decOpt) {
            return setSymbol(new SymbolInfo(symbolKey, name, dType, sessions, decOpt, null));
        }

        public SymbolDataNode SetSymbol(string symbolKey, string name, DataType dType, SessionInfo sessions, FSharpOption<int> decOpt, FSharpOption<int> maxDataCntOpt) {
            return setSymbol(new SymbolInfo(symbolKey, name, dType, sessions, decOpt, maxDataCntOpt));
        }

        /// <summary>
        /// Adds to the current view and then rebuilds the ViewProperty, like SetSymbol does.
        /// </summary>
        public SymbolDataNode AddSubData(string symbolKey, string name, DataType dType, SessionInfo sessions, FSharpOption<int> decOpt) {
            return addSubData(new SymbolInfo(symbolKey, name, dType, sessions, decOpt, null));
        }

        /// <summary>
        /// Unlike AddSubData, this does not call applyViewProp afterwards.
        /// </summary>
        public void RemoveSubData(SymbolDataNode dNode) { removeSubData(dNode); }

        #endregion

        #region chart_Scale_
        /// <summary>
        /// Applies only to a TSView or TByTView; any other view is left alone with no error. For
        /// example, (60, 5) gives a viewport from 0 to 65 with Margin 5, keeping the current Min,
        /// Max, LeftMargin and DatumWidth.
        /// </summary>
        public Tuple<double, double> BarNumMargin {
            set {
                var barNum = value.Item1;
                var mergin = value.Item2;
                var view = _chart.View;
                if (view is TSView || view is TByTView) {
                    var ivpo = view as IHasViewport;
                    var vport = ivpo.Viewport;
                    (ivpo).Viewport = new Viewport(
                        0, barNum + mergin, 
                        vport.Min, vport.Max,
                        mergin, vport.LeftMargin, vport.DatumWidth);
                }
            }
        }
    
        /// <summary>
        /// Only for a TSView or TByTView. The end of the viewport is the chart width divided by the
        /// bar width; for example, a width of 600 and (10, 5) give a viewport from 0 to 60 with
        /// Margin 5 and DatumWidth 10.
        /// </summary>
        public Tuple<double, double> BarWidthMargin {
            set {
                double barWidth = value.Item1, mergin = value.Item2;
                var view = _chart.View;
                if (view is TSView || view is TByTView) {
                    var ivpo = view as IHasViewport;
                    var vport = ivpo.Viewport;
                    ivpo.Viewport = new Viewport(
                        0, _chart.Size.Width / barWidth, 
                        vport.Min, vport.Max,
                        mergin, vport.LeftMargin, barWidth);
                    // Switched after the viewport is assigned, so the view sizes bars from
                    // DatumWidth rather than from the viewport span.
                    ivpo.ViewportMode = ViewportMode.VPMUseDatumWidth;
                }
            }
        }
        #endregion

        #region indicator_
        /// <summary>
        /// add calc if key matched with LineSeries or CandleSeries calcclass in argument list. 
        /// cannot applicate to MDNIndicator(call addMDNIndicator instead)
        /// </summary>
        /// <param name="key">as indInfo</param>
        /// <param name="paramList">as indInfo</param>
        /// <param name="ser_isOnList">as indInfo</param>
        /// <param name="scaleLines">as indInfo</param>
        public CalcNode AddIndicator(string key, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> paramList, FSharpList<Tuple<string, bool>> ser_isOnList, FSharpList<double> scaleLines) {
            // addIndicator throws an Exception when the current view has no main data, so call
            // SetSymbol first.
            return addIndicator(key, paramList, ser_isOnList, scaleLines);
        }

        /// <summary>
        /// indicatorInfo calculatioin from calcNode. use before indicator rendering
        /// </summary>
        public void UpdateIndicatorInfo(CalcNode cNode) { _chart.UpdateIndiInfo(cNode); }

        /// <summary>
        /// add MDN calc
        /// </summary>
        public MDNHandlerSrc AddMDNIndicator(string key, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> paramList, FSharpList<Tuple<string, bool>> ser_isOnList, FSharpList<double> scaleLines, MDNCalcReadValueStyle rvStyle) {
            // Throws unless the current view is a TSView that already has main data.
            return addMDNIndicator(key,paramList,ser_isOnList,scaleLines,rvStyle);
        }

        /// <summary>
        /// Throws an Exception when the current view is not a TSView.
        /// </summary>
        public void RemoveMDNIndicator(MDNHandlerSrc v) { removeMDNIndicator(v); }

        /// <summary>
        /// Goes straight to the chart, with no check on the view type.
        /// </summary>
        public void RemoveIndicator(CalcNode cNode) {_chart.RemoveIndicator(cNode);}

        #endregion

        #region over_
        /// <summary>
        /// show/ hide tenkan of Ichimoku
        /// </summary>
        public bool UseTenkan { get { return Util.asBool<string>(_kvMap, "useTenkan"); } set { this.setKVMap(_kvMap.Add("useTenkan", value)); } }

        /// <summary>
        /// Replaces any existing value for key and raises KVMapChanged. ApplyViewProp must follow
        /// for the view to see the new value.
        /// </summary>
        public void SetKV(string key, bool v) { this.setKVMap(_kvMap.Add(key, v)); }

        /// <summary>
        /// The lookup and the result for an absent key are left to Util.asBool.
        /// </summary>
        public bool GetKV(string key) { return Util.asBool<string>(_kvMap, key); }

        /// <summary>
        /// view state
        /// </summary>
        public FSharpMap<string, bool> KVMap { get { return _kvMap; } }

        #endregion

        #region some_Rendered_
        /// <summary>
        ///  call when change view properties 
        /// </summary>
        public void Draw() { draw(); }


        /// <summary>
        /// The Chart itself is handed out as the mouse handler, so mouse input goes to whichever
        /// view is current.
        /// </summary>
        public IMouseHandler MouseHandler {
            get { return _chart; }
        }
        /// <summary>
        /// Read from the current view on each access, so it follows SetView.
        /// </summary>
        public FSharpOption<IPinchHandler> PinchHandlerOpt {
            get { return _chart.View.PinchHandlerOpt; }
        }


        #endregion

        #region Canvas

        #region CreateDItem
        /// <summary>
        /// Temporal Method for Canvas
        /// </summary>
        public void SetViewOpNone() {
            // Resets the view to no interactive operation.
            _chart.View.ViewOperation = ViewOperation.VOpNone;
        }

        /// <summary>
        /// Passes a colour function rather than a colour, so the lookup it makes through this
        /// wrapper happens whenever the factory invokes it, not at this call.
        /// </summary>
        public void SetCreateTLine(bool asHorizontal) {
            FSharpFunc<Unit, Color> colorF = new ChartFunctions.TrendLineColorF1(this);
            _chart.View.ViewOperation = ViewOperation.NewVOpDItem(
                DrawingItemOperation.NewDIOpInsert(new ChartFunctions.TrendLineFactory(asHorizontal, colorF))
                );
        }

        /// <summary>
        /// Only sets the operation mode. asCopy is passed through to the move operation unchanged.
        /// </summary>
        public void SetMoveDItem(bool asCopy) {
            _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpMove(asCopy));
        }

        /// <summary>
        /// Only switches the operation mode. It removes no item by itself, unlike
        /// SetDeleteAllDItem.
        /// </summary>
        public void SetDeleteDItem() {
            _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.DIOpDelete);
        }

        public void SetDeleteAllDItem() {
            // DrawingItemLib.store is reached through the type name, so this clears a store shared
            // by every ChartWrap in the process, not just this chart's items.
            DrawingItemLib.store.ClearAll();
            // Also leaves any pending drawing operation, so the view returns to no operation after
            // the clear.
            _chart.View.ViewOperation = ViewOperation.VOpNone;
        }


        #region Figure_
        /// <summary>
        /// Installs a drawing-item insert operation for figureType. The level, stick and weight
        /// getters run once here, so their values are fixed for this operation, while fontF is
        /// passed on as a function.
        /// </summary>
        public void DrawFigure(FigureDrawType figureType, FSharpFunc<Unit, Font>fontF, FSharpFunc<Unit, double[]> linPF, FSharpFunc<Unit, bool[]> sticksF, FSharpFunc<Unit, double> fWeightF) {
            // null is the F# unit value these getters take.
            var levels = linPF.Invoke(null);
            var sticks = sticksF.Invoke(null);
            var fWeight = fWeightF.Invoke(null);

            // Both casts throw InvalidCastException when the current view is not a TSView, even
            // for ParallelLine, which does not use the transforms.
            FSharpFunc<Unit, AbXYTransform> absXform = ((TSView)_chart.View).MainAreaTransferSet.AbXYTransform;
            FSharpFunc<Unit, AbXYRevTransform> absRevXform = ((TSView)_chart.View).MainAreaTransferSet.AbXYRevTransform;

            // Trend-line kinds get a colour function bound to this wrapper. The Gann and Fibonacci
            // kinds get a colour looked up now through _colorF, with the figure's name as the key.
            switch (figureType) {
                case FigureDrawType.Line:
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.TrendLineSticksFactory(sticks, fWeight, absXform, absRevXform, new ChartFunctions.TrendLineColorF2(this), _chart.View)));
                    break;

                case FigureDrawType.HLine:
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.TrendLineSticksEndFactory(sticks, fWeight, absXform, absRevXform, new ChartFunctions.TrendLineColorF3(this), _chart.View)));
                    break;

                case FigureDrawType.GannFan: {
                    // The colour is resolved here, so a SetColor after this call does not change
                    // the colour this operation will use.
                    var color = _colorF.Invoke("GannFan");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.GannFanFactory(levels, sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                // GannGrid takes no levels, unlike GannFan.
                case FigureDrawType.GannGrid: {
                    var color = _colorF.Invoke("GannGrid");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.GannGridFactory(sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                case FigureDrawType.FiboReTracement: {
                    var color = _colorF.Invoke("FiboReTracement");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.FiboRetracementFactory(fontF, levels, sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                case FigureDrawType.FiboExpansion: {
                    var color = _colorF.Invoke("FiboExpansion");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.FiboExpansionFactory(fontF, levels, sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                case FigureDrawType.FiboTimeZone: {
                    var color = _colorF.Invoke("FiboTimeZone");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.FiboTimeZoneFactory(fontF, levels, sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                case FigureDrawType.InfiniteLine:
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.InfiniteTrendLineFactory(sticks, fWeight, absXform, absRevXform, new ChartFunctions.TrendLineColorF4(this), _chart.View)));
                    break;

                case FigureDrawType.InfiniteHLine:
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.InfiniteHLineFactory(sticks, fWeight, absXform, absRevXform, new ChartFunctions.TrendLineColorF5(this), _chart.View)));
                    break;

                // ParallelLine takes neither levels, sticks, weight nor transforms, only the value
                // width and a colour function.
                case FigureDrawType.ParallelLine:
                    var valueWidth = this.GetValueWidth;
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.ParallelLineFactory(valueWidth, new ChartFunctions.TrendLineColorF6(this), _chart.View)));
                    break;

                // FiboFan and FiboArc below take sticks and fonts but no levels.
                case FigureDrawType.FiboFan: {
                    var color = _colorF.Invoke("FiboFan");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.FiboFanFactory(fontF, sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                case FigureDrawType.FiboArc: {
                    var color = _colorF.Invoke("FiboArc");
                    _chart.View.ViewOperation = ViewOperation.NewVOpDItem(DrawingItemOperation.NewDIOpInsert(
                        new ChartFunctions.FiboArcFactory(fontF, sticks, fWeight, absXform, absRevXform, color, _chart.View)));
                    break;
                }

                // Any other figure type clears the operation instead of leaving the previous one
                // active.
                default:
                    _chart.View.ViewOperation = ViewOperation.VOpNone;
                    break;
            }

        }
        #endregion
        #endregion
        #endregion

        #region ConfigColor_
        public void SetStyle(ChartWrapStyle style) { setStyle(style); }

        /// <summary>
        /// call when change theme.
        /// override color functions and apply view properties
        /// </summary>
        public void SetColor(ColorDef.ColorPattern pattern) {
            // Item1 is the general colour function and Item2 the indicator colour function.
            var t = ColorDef.colorPatternToF(pattern);
            var indColorF = t.Item2;
            var colorF = t.Item1;
            this._colorF = colorF;
            this._indColorF = indColorF;
            // Rebuilds the ViewProperty so the new _colorF reaches the view. _indColorF is only
            // stored; applyViewProp does not pass it.
            applyViewProp();
        }

        /// <summary>
        /// Only stores the function. Neither applyViewProp nor a redraw is triggered.
        /// </summary>
        public void SetMDNColorF(FSharpFunc<int, FSharpFunc<Tuple<string,string>, Color>> f) {
            _mdnIndColorF = f;
        }
        #endregion

        #region TestVariables_
        #region TestVar
        /// <summary>
        /// Reads and writes the chart's size directly. BarWidthMargin divides this width when it
        /// sets the viewport.
        /// </summary>
        public SizeF Size { get { return _chart.Size; } set { _chart.Size = value; } }
        /// <summary>
        /// ColorFunction = (key:string) -> unit -> Color
        /// </summary>
        public FSharpFunc<string, FSharpFunc<Unit, Color>> ColorF { get { return new ChartFunctions.ColorByKeyFunc(this); } }

        /// <summary>
        /// set main data plot (TSView only) and redraw
        /// </summary>
        public ChDataPlot ChDataPlot { set { setChPlot(value); } }

        /// <summary>
        /// switch view operation to loupe
        /// </summary>
        public void get_LoupeView() { _chart.View.ViewOperation = ViewOperation.VOpLoupe; }

        /// <summary>
        /// switch view operation to loupe (x)
        /// </summary>
        public void get_LoupeViewX() { _chart.View.ViewOperation = ViewOperation.VOpLoupeX; }

        #endregion


        /// <summary>
        /// ListModule.Collect runs SetSeriesPlotsListFunc on each (key, list) entry and joins the
        /// unit lists those calls return. The result carries nothing but units.
        /// </summary>
        public FSharpList<Unit> SetLineWidth(FSharpList<Tuple<string, FSharpList<Tuple<string, double>>>> pattern) {
            return ListModule.Collect<Tuple<string, FSharpList<Tuple<string, double>>>, Unit>(
                new ChartFunctions.SetSeriesPlotsListFunc(this),
                pattern);
        }

        public void SetSeriesPlots(string key,string skey,double ltype) {
            // The lookup returns a triple, and only its third item, the IndicatorInfo, is used
            // here.
            var t = CalcIndInfo.keyToCalcIndiInfo<ISeries>(key);
            var indInfo = t.Item3;
            var serPlots = ListModule.Map<SeriesPlotInfo, SeriesPlotInfo>(
                new ChartFunctions.ColorOverrideFunc(key, skey, ltype), indInfo.SeriesPlots);

            // IndicatorInfo is rebuilt with every field copied except SeriesPlots, which takes the
            // remapped list.
            indInfo = new IndicatorInfo(indInfo.Key, indInfo.CalcKey, indInfo.DisplayName, indInfo.SourceType, indInfo.Params, indInfo.ParamInfos, serPlots, indInfo.ScaleLines, indInfo.Area, indInfo.AxisPolicy, indInfo.DecimalNum);
            // Writes to the shared CalcIndInfo.indDic under key, overwriting the entry. Indicators
            // already added are not changed by this method.
            CalcIndInfo.indDic[key] = indInfo;
        }

        #region for_Mobile_ChartTap_Operation
        /// <summary>
        /// Does nothing unless the view is a TSView with main data. The viewport keeps its From and
        /// gets To = Max + LeftMargin; for example, Max 120 and LeftMargin 5 give To 125.
        /// </summary>
        public void AdjustToRight() {
            var view = _chart.View;
            // A null FSharpOption is None, so the null check below is the "no main data" case.
            var mDataOpt = _chart.View.MainData;
            if (view is TSView && mDataOpt != null) {
                var mData = mDataOpt.Value;
                var mTser = ProcessorBase.toChSeriesPair(mData.VSeries);
                var xform = ((IHasViewport)_chart.View).Viewport;
                var vEnd = xform.Max + xform.LeftMargin;
                var iHvPo = (IHasViewport)((TSView)_chart.View);
                var vport = ((IHasViewport)((TSView)_chart.View)).Viewport;
                iHvPo.Viewport =
                    new Viewport(vport.From,
                        vEnd, vport.Min, vport.Max, vport.Margin, vport.LeftMargin, vport.DatumWidth);
            }
        }

        public void UpdateVPortStartEnd(int skikan, int ekikan) {
            // Item1 of AllAreaInfos is taken as the main area. Every step below is skipped with no
            // error when its check fails.
            var areaInfo = _chart.View.AllAreaInfos.Item1;
            var areaPr = areaInfo.AreaProperty;
            // Only a main area property carries the data node handed to FindNodeIndexFunc.
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1;
                // When found, the result pairs an index-to-x transform with the data node. A null
                // result is None.
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var tSer = dN.VSeries;
                    
                    // Only a ChDatumSerPair series is handled. Any other kind leaves the viewport
                    // unchanged.
                    if (tSer is ProcessorBase.TypedSeriesPair.ChDatumSerPair) {
                        var chdPr = (ProcessorBase.TypedSeriesPair.ChDatumSerPair)tSer;
                        var cSerPr = chdPr.Item;
                        var chS = cSerPr.Series;
                        
                        // -1 marks "not found yet".
                        int st = -1, end = -1;
                        // The scan runs from index 0 upward. st becomes the first index whose date
                        // integer is at most skikan, and end the first index whose date integer is
                        // at most ekikan.
                        if (chS.Count > 0) {
                            for (var i = 0; i != chS.Count; ++i) {
                                var mdl = XAxisUtil.toDateInt(chS[i].DatumTime);
                                // For example, with date integers 5, 6 and 7, skikan 6 and ekikan
                                // 7, index 0 already meets both tests, so st and end are both 0.
                                if (skikan >= mdl) {
                                    if (st == -1) {
                                        st = i;
                                    }
                                }
                                if (ekikan >= mdl) {
                                    if (end == -1) {
                                        end = i;
                                    }
                                }
                                // Stops as soon as both indices are set, so later entries are
                                // never inspected.
                                if (st != -1 && end != -1) { break; }
                            }
                            // If either index is still -1, nothing changes.
                            if (st >= 0 && end >= 0) {
                                MisaNo.Log.logF.Invoke("updVPortStartEnd: there is  data. ");

                                // The cast throws when the view is not a TSView.
                                var tSet = ((TSView)_chart.View).MainAreaTransferSet;
                                var chXform = tSet.XYTransform.Invoke(null);
                                var convXSt = xform.Invoke(st);
                                // Both indices are turned into viewport x positions through the
                                // transform FindNodeIndexFunc returned.
                                var convXEn = xform.Invoke(end);

                                var oldHV = (IHasViewport)((TSView)_chart.View);
                                var oldVP = oldHV.Viewport;
                                // The end never moves left of the current To.
                                if (convXEn < oldVP.To) { convXEn = oldVP.To; }

                                // Only From and To change; Min, Max, both margins and DatumWidth
                                // are copied from the old viewport.
                                oldHV.Viewport = new Viewport(convXSt, convXEn, oldVP.Min, oldVP.Max
                                    , oldVP.Margin, oldVP.LeftMargin, oldVP.DatumWidth);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a TSView with data, returns [end date, start date, bar count] for the bars visible
        /// in the main area. Any missing area, node, view type or data gives an empty list.
        /// </summary>
        public FSharpList<int> GetChartSpan() {
            var areaInfo = _chart.View.AllAreaInfos.Item1;
            var areaPr = areaInfo.AreaProperty;
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1; 
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var dNodeOpt = _chart.View.MainData;

                    if (_chart.View is TSView && dNodeOpt != null) {
                        var dNode = dNodeOpt.Value;
                        var mTser = ProcessorBase.toChSeriesPair(dNode.VSeries);
                        var tSer = mTser.Series;
                        var areaAndArea2 = _chart.View.AllAreaInfos;
                        var cArea = areaAndArea2.Item1;
                        var tSet = ((TSView)_chart.View).MainAreaTransferSet;
                        var chXform = tSet.XYTransform.Invoke(null);
                        if (tSer.Count > 0) {
                            var rA = cArea.Rectangle;
                            double left = rA.Left;
                            double right = rA.Left + rA.Width;
                            // findSerIRange searches indices 0 to Count - 1 for those whose UI x
                            // lies between the rectangle's left and right edges, using the
                            // index-to-UI function built from xform and XInterToUI. It returns
                            // None when it finds none.
                            var rng = Utils.findSerIRange(left, right, new ChartFunctions.ComposedIndexToUiB(xform, chXform.XInterToUI), 0, tSer.Count - 1);
                            if (rng != null) {
                                var st = rng.Value.Item1;
                                var en = rng.Value.Item2;
                                // A negative end index gives [0, 0, 0] instead of an empty list.
                                if (en >= 0) {
                                    var sst = tSer[st].DatumTime;
                                    var send = tSer[en].DatumTime;
                                    var dst = XAxisUtil.toDateInt(sst);
                                    var dend = XAxisUtil.toDateInt(send);

                                    // The count includes both ends, so st 10 and en 39 give 30.
                                    var mid = en - st + 1;
                                    return ListModule.OfArray(new[] { dend, dst, mid });
                                }
                                else {
                                    return ListModule.OfArray(new[] { 0, 0, 0 });
                                }
                            }
                            else {
                                return ListModule.Empty<int>();
                            }
                        }
                        else {
                            return ListModule.Empty<int>();
                        }
                    }
                    else {
                        return ListModule.Empty<int>();
                    }
                }
                else {
                    return ListModule.Empty<int>();
                }
            }
            else {
                return ListModule.Empty<int>();
            }
        }

        /// <summary>
        /// Fits kikan bars into the viewport, starting at the first visible index, and returns
        /// [date at fromIdx, date at toIdx]. Any missing area, node, view type, data or visible
        /// range gives an empty list.
        /// </summary>
        public FSharpList<int> UpdatePortKikan(int kikan) {
            var areaInfo = _chart.View.AllAreaInfos.Item1;
            var areaPr = areaInfo.AreaProperty;
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1;
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var dNodeOpt = _chart.View.MainData;

                    if (_chart.View is TSView && dNodeOpt != null) {
                        var dNode = dNodeOpt.Value;
                        var mTser = ProcessorBase.toChSeriesPair(dNode.VSeries);
                        var tSer = mTser.Series;
                        var areaAndArea2 = _chart.View.AllAreaInfos;
                        var cArea = areaAndArea2.Item1;
                        var tSet = ((TSView)_chart.View).MainAreaTransferSet;
                        var chXform = tSet.XYTransform.Invoke(null);
                        if (tSer.Count > 0) {
                            var rA = cArea.Rectangle;
                            {
                                double left = rA.Left;
                                double right = rA.Left + rA.Width;
                                var rng = Utils.findSerIRange(left, right, new ChartFunctions.ComposedIndexToUiC(xform, chXform.XInterToUI), 0, tSer.Count - 1);
                                if (rng != null) {
                                    var st = rng.Value.Item1;
                                    var en = rng.Value.Item2;

                                    // fromIdx is the far end of the window and toIdx its start.
                                    // For example, st 20 and kikan 10 give fromIdx 29 and toIdx
                                    // 20.
                                    var fromIdx = st + kikan - 1;
                                    var toIdx = st;
                                    // min comes from fromIdx and max from toIdx, so the names
                                    // follow the transform's direction rather than the size of the
                                    // index.
                                    var min = xform.Invoke(fromIdx);
                                    var max = xform.Invoke(toIdx);
                                    // A negative min means the window starting at st does not fit.
                                    // In that case the window is re-anchored so it ends at the
                                    // last visible index en: toIdx = en - kikan + 1 (at least 0)
                                    // and fromIdx = en.
                                    if (min >= 0) {
                                        // When the window fits, max is raised to the current To if
                                        // it lies below it, so the viewport does not shrink on
                                        // that side.
                                        var vPortTo = ((IHasViewport)((TSView)_chart.View)).Viewport.To;
                                        if (max < vPortTo) {
                                            max = vPortTo;
                                        }
                                    }
                                    else {
                                        // For example, en 50 and kikan 10 give toIdx 41 and
                                        // fromIdx 50, while en 5 and kikan 10 give toIdx 0.
                                        toIdx = Math.Max(0, en - kikan + 1);
                                        fromIdx = en;
                                        min = xform.Invoke(fromIdx);
                                        max = xform.Invoke(toIdx);
                                    }
                                    
                                    // Both indices are used to read the series directly, after
                                    // either branch.
                                    var toM = XAxisUtil.toDateInt(tSer[toIdx].DatumTime);
                                    var fromM = XAxisUtil.toDateInt(tSer[fromIdx].DatumTime);

                                    //Update Scale
                                    var oldHV = (IHasViewport)((TSView)_chart.View);
                                    var oldVP = oldHV.Viewport;
                                    // Only From and To are replaced; the value range, both margins
                                    // and DatumWidth are kept.
                                    oldHV.Viewport = new Viewport(min, max, oldVP.Min, oldVP.Max
                                        , oldVP.Margin, oldVP.LeftMargin, oldVP.DatumWidth);

                                    // The far-end date comes first, then the start date.
                                    return ListModule.OfArray(new[] { fromM, toM });
                                }
                                else {
                                    return ListModule.Empty<int>();
                                }

                            }
                        }
                        else {
                            return ListModule.Empty<int>();
                        }
                    }
                    else {
                        return ListModule.Empty<int>();
                    }
                }
                else {
                    return ListModule.Empty<int>();
                }
            }
            else {
                return ListModule.Empty<int>();
            }
        }

        /// <summary>
        /// Returns the main series' length in a one-element list. Even though only the count is
        /// used, the main area and FindNodeIndexFunc must still succeed; otherwise the list is
        /// empty.
        /// </summary>
        public FSharpList<int> GetMainSeriesLen() {
            var areaInfo = _chart.View.AllAreaInfos.Item1;

            var areaPr = areaInfo.AreaProperty;
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1;
                // The transform and node found here are unused in the result. A null return still
                // yields an empty list.
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var dNodeOpt = _chart.View.MainData;
                    if (_chart.View is TSView && dNodeOpt != null) {
                        var dNode = dNodeOpt.Value;
                        var mTser = ProcessorBase.toChSeriesPair(dNode.VSeries);
                        var tSer = mTser.Series;
                        return ListModule.OfArray(new[] { tSer.Count });
                    }
                    else {
                        return ListModule.Empty<int>();
                    }
                }
                else {
                    return ListModule.Empty<int>();
                }
            }
            else {
                return ListModule.Empty<int>();
            }
        }

        /// <summary>
        /// Returns false whenever the main area, node, TSView or data is missing, or when the
        /// series is empty.
        /// </summary>
        public bool CheckChartSpan(int startDate, int endDate) {
            var areaInfo = _chart.View.AllAreaInfos.Item1;
            var areaPr = areaInfo.AreaProperty;
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1; 
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var dNodeOpt = _chart.View.MainData;
                    if (_chart.View is TSView && dNodeOpt != null) {
                        var dNode = dNodeOpt.Value;
                        var mTser = ProcessorBase.toChSeriesPair(dNode.VSeries);
                        var tSer = mTser.Series;
                        var areaAndArea2 = _chart.View.AllAreaInfos;
                        var cArea = areaAndArea2.Item1;
                        var tSet = ((TSView)_chart.View).MainAreaTransferSet;
                        var chXform = tSet.XYTransform.Invoke(null);
                        if (tSer.Count > 0) {
                            // The range test itself is done by ChartFunctions.HasEnoughBars on the
                            // same transform, series and main area as the other span helpers.
                            return ChartFunctions.HasEnoughBars(startDate, endDate, xform, tSer, cArea, chXform, null);
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Returns [end date, start date, en - st] for the visible range, or an empty list.
        /// </summary>
        public FSharpList<int> GetChartMinMaxSpan() {
            var areaInfo = _chart.View.AllAreaInfos.Item1;
            var areaPr = areaInfo.AreaProperty;
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1; 
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var dNodeOpt = _chart.View.MainData;
                    if (_chart.View is TSView && dNodeOpt != null) {
                        var dNode = dNodeOpt.Value;
                        var mTser = ProcessorBase.toChSeriesPair(dNode.VSeries);
                        var tSer = mTser.Series;
                        var areaAndArea2 = _chart.View.AllAreaInfos;
                        var cArea = areaAndArea2.Item1;
                        var tSet = ((TSView)_chart.View).MainAreaTransferSet;
                        var chXform = tSet.XYTransform.Invoke(null);
                        if (tSer.Count > 0) {
                            
                            {
                                var rA = cArea.Rectangle;
                                {
                                    double left = rA.Left;
                                    double right = rA.Left + rA.Width;

                                    // Same range search as GetChartSpan, but with no check for a
                                    // negative end index before both indices are used.
                                    var rng = Utils.findSerIRange(left, right, new ChartFunctions.ComposedIndexToUiE(xform, chXform.XInterToUI), 0, tSer.Count - 1);
                                    if (rng != null) {
                                        var st = rng.Value.Item1;
                                        var en = rng.Value.Item2;

                                        var start = tSer[st].DatumTime;
                                        var end = tSer[en].DatumTime;
                                        var startI = XAxisUtil.toDateInt(start);
                                        var endI = XAxisUtil.toDateInt(end);
                                        // Not counting both ends: st 10 and en 39 give 29 here,
                                        // where GetChartSpan and GetAshiCount give 30.
                                        var count = en - st;

                                        return ListModule.OfArray(new[] { endI, startI, count });
                                    }
                                    else {
                                        return ListModule.Empty<int>();
                                    }
                                }
                            }
                        }
                        else {
                            return ListModule.Empty<int>();
                        }
                    }
                    else {
                        return ListModule.Empty<int>();
                    }
                }
                else {
                    return ListModule.Empty<int>();
                }
            }
            else {
                return ListModule.Empty<int>();
            }
        }

        /// <summary>
        /// Returns the visible bar count in a one-element list, counting both ends, or an empty
        /// list when anything is missing or the end index is negative.
        /// </summary>
        public FSharpList<int> GetAshiCount() {
            var areaInfo = _chart.View.AllAreaInfos.Item1;
            var areaPr = areaInfo.AreaProperty;
            if (areaPr is AreaProperty.MainAProp) {
                var mprop = (AreaProperty.MainAProp)areaPr;
                var mData = mprop.Item1; 
                var xformOpt = Util.FindNodeIndexFunc(_chart.View, FSharpOption<SymbolDataNode>.Some(mData));
                if (xformOpt != null) {
                    var xform = xformOpt.Value.Item1;
                    var dN = xformOpt.Value.Item2;
                    var dNodeOpt = _chart.View.MainData;
                    if (_chart.View is TSView && dNodeOpt != null) {
                        var dNode = dNodeOpt.Value;
                        var mTser = ProcessorBase.toChSeriesPair(dNode.VSeries);
                        var tSer = mTser.Series;
                        var areaAndArea2 = _chart.View.AllAreaInfos;
                        var cArea = areaAndArea2.Item1;
                        var tSet = ((TSView)_chart.View).MainAreaTransferSet;
                        var chXform = tSet.XYTransform.Invoke(null);
                        if (tSer.Count > 0) {

                            {
                                var rA = cArea.Rectangle;
                                {
                                    double left = rA.Left;
                                    double right = rA.Left + rA.Width;

                                    var rng = Utils.findSerIRange(left, right , new ChartFunctions.ComposedIndexToUiF(xform, chXform.XInterToUI), 0, tSer.Count - 1);
                                    if (rng != null) {
                                        var x0 = rng.Value.Item1;
                                        var x1 = rng.Value.Item2;

                                        // x0 10 and x1 39 give [30].
                                        if (x1 >= 0) {
                                            return ListModule.OfArray(new[] { x1 - x0 + 1 });
                                        }
                                        else {
                                            return ListModule.Empty<int>();
                                        }
                                    }
                                    else {
                                        return ListModule.Empty<int>();
                                    }
                                }
                            }
                        }
                        else {
                            return ListModule.Empty<int>();
                        }
                    }
                    else {
                        return ListModule.Empty<int>();
                    }
                }
                else {
                    return ListModule.Empty<int>();
                }
            }
            else {
                return ListModule.Empty<int>();
            }
        }

        /// <summary>
        /// Converts a pixel y in the main area to a data value. The cast throws when the view is
        /// not a TSView.
        /// </summary>
        public double GetValueOnY(double pY) {
            var convOpt = ((TSView)_chart.View).MainAreaTransferSet.AbXYRevTransform;
            // The pixel is first mapped to the internal coordinate, then to the value. The reverse
            // transform function is invoked once for each of the two steps.
            return convOpt.Invoke(null).InterToVal.Invoke(convOpt.Invoke(null).YUIToInter.Invoke(pY));
        }
        #endregion
        #endregion

        #region hide_

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IDisposable reference. It
        /// disposes the chart and leaves the events and their handlers in place.
        /// </summary>
        void IDisposable.Dispose() {
            ((IDisposable)_chart).Dispose();
        }
        #endregion

        #region helper_
        /// <summary>
        /// Writes only when Environment.dumpViewCoreRenderer is set, so the draw tracing costs
        /// nothing otherwise.
        /// </summary>
        internal void logIfNeedBe(string s) {
            if (Environment.dumpViewCoreRenderer)
                MisaNo.Log.logF.Invoke(s);
        }

        /// <summary>
        /// Renders the current view into Graphics2 at once, with no reqRender throttle, then starts
        /// the draw loop.
        /// </summary>
        internal void draw() {
            var ch = this;
            ch.logIfNeedBe("---begin draw()");
            // Handlers for RenderClear run before the view renders, so anything they clear is gone
            // before the new frame is drawn.
            _renderClear.Trigger(null);
            ch.logIfNeedBe("---   end rClearTrig");
            { 
                // Recomputed on every draw, so simple drawing ends on the first draw after the
                // viewport stops changing. PFView and TickView always get false.
                var rt = _useSimpleDraw 
                    && ((_chart.View is TSView && ((TSView)_chart.View).IsChangingVPort)
                    || (_chart.View is TByTView && ((TByTView)_chart.View).IsChangingVPort));
                Graphics2.AsSimpleDraw = rt;
            }
            ch.logIfNeedBe("---   before chart.Renderer");
            // Graphics2 has to be set by now; the renderer gets it as passed.
            _chart.View.Renderer.Invoke(Graphics2);
            ch.logIfNeedBe("---   end chart.Renderer");

            // Delay wraps the work so it does not start when the async value is built.
            FSharpAsync<Unit> asyncRun = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ChartFunctions.DrawLoopAsync(this));
            // StartImmediate runs the loop on the calling thread until its first asynchronous
            // wait, then continues from there.
            FSharpAsync.StartImmediate(asyncRun, null);
        }

        /// <summary>
        /// request render. request will be ignored if drawing is not finished, in specified time
        /// </summary>
        internal void reqRender() {
            //ignore while drawing is not finished in specified time
            double td;
            { var dt = DateTime.UtcNow - _drawingStartDt; td = dt.TotalMilliseconds; }
            // For example, a request made 400 ms after the last accepted one while drawing is true
            // only sets drawReq. At 1200 ms it is let through even if drawing is still true.
            if (drawing.contents && td < 1000) {
                drawReq.contents = true;
                return;
            }
            else {
                // Marks a draw as running and restarts the 1000 ms window before the event fires,
                // so a request made from a NeedRender handler is held back.
                drawing.contents = true;
                _drawingStartDt = DateTime.UtcNow;
                _needREvt.Trigger(null);
            }
        }

        internal void setStyle(ChartWrapStyle style) {
            // The style gets the shared setting cell, not a copy, together with a colour lookup
            // bound to this wrapper and every field of style.
            _chart.View.ChartStyle = new ChartStyle(this._settingRef,
                new ChartFunctions.ColorLookupFunc(this)
                , style.xAxisEnables
                , style.yAxisEnabled
                , style.borderDrawn
                , style.xGridDrawn
                , style.yGridDrawn
                , style.marginSize
                , style.rightMarginExtra
                , style.yLabelMinWidth
                , style.mainXFont
                , style.subXFont
                , style.yLabelFontValue
                , style.yUnitFontValue
                , style.xAxisHeightValue);

            // setView creates a new view and assigns no ChartStyle except the fixed one when
            // UseDefaultStyle is true. A style set here stays with the view that was current at
            // the time.
            _chart.View.Main1SubRatio = style.main1SubRatioValue;
        }

        /// <summary>
        /// Builds a fresh view over the shared Processor, prov and _uiIntera and triggers
        /// ViewChanged. It does not call SetData or applyViewProp, so data and the ViewProperty
        /// must be set again afterwards.
        /// </summary>
        internal void setView(ViewType viewType) {

            // Used only for the TSView candle plot. The other plots take colour getters built for
            // fixed keys.
            FSharpFunc<string, FSharpFunc<Unit, Color>> cpOpt = new ChartFunctions.ColorLookupFast(this);
            // Tags 0 to 3 stand for TSView, PFView, TByTView and TickView. Any other tag changes
            // no view and triggers no event.
            switch (viewType.Tag) {
                // The main-to-sub ratio of 0.7 is set for TSView here and for TByTView below, but
                // not for PFView or TickView.
                case 0:{
            var n = new TSView(_chart.Processor,  prov, _uiIntera);
            n.MainDataPlot = Util.candlePlot(cpOpt);
            ((IView)n).Setting = _settingRef.contents;
            _chart.View = n;
            _chart.View.Main1SubRatio = 0.7;
            _viewChanged.Trigger(null);
            }
                    break;

                case 1: {
            var n = new PFView(_chart.Processor, prov, _uiIntera);

            n.MainDataPlot = new PFPlot(ChartFunctions.MakeColorGetter(this, "PAndF_Up"), ChartFunctions.MakeColorGetter(this, "PAndF_Down"), 1);
            ((IView)n).Setting = this._settingRef.contents;
            
            _chart.View = n;
            _viewChanged.Trigger(null);
                    break;
                }
                case 2: {
            var n = new TByTView(_chart.Processor,  prov, _uiIntera);
            n.MainDataPlot = TByTPlot.NewTByTDotLine(ChartFunctions.MakeColorGetter(this, "TByT_Dot"), ChartFunctions.MakeColorGetter(this, "TByT_Line"), 1);
            ((IView)n).Setting = _settingRef.contents;
            
            this._chart.View = n;
            _chart.View.Main1SubRatio = 0.7;
            _viewChanged.Trigger(null);
                    break;
                }
                // TickView gets neither a main data plot nor the current Setting.
                case 3: {
            var n = new TickView(_chart.Processor, prov, _uiIntera);
            _chart.View = n;
            _viewChanged.Trigger(null);
                    break;
                }
            }
            // Runs after the switch, so the fixed style lands on whichever view is now current:
            // bold 10-point Arial fonts, margin 5, right extra 0, label width 40, axis height 20
            // and ratio 0.7.
            if (UseDefaultStyle) 
            { setStyle(new ChartWrapStyle(new Tuple<bool, bool>(true, true), true, true, true, true, 5, 0, 40, new Font("Arial", 10, FontType.FTBold), new Font("Arial", 10, FontType.FTBold), new Font("Arial", 10, FontType.FTBold),new Font("Arial",10,FontType.FTBold), 20, 0.7,false)); }
        }

        /// <summary>
        /// Used by the ChDataPlot setter. On a TSView it replaces the main plot and draws at once;
        /// on any other view it only logs an error.
        /// </summary>
        internal void setChPlot(ChDataPlot plot) {
            var view = _chart.View;
            if (view is TSView) {
                ((TSView)view).MainDataPlot = plot;
                draw();
            }
            else {
                MisaNo.Log.logF.Invoke("[Error]" + "setChPlot:unexpected view type");
            }
        }

        /// <summary>
        /// set primitive function objective for ViewProperty. Used by ChartWrap. 
        /// </summary>
        internal void applyViewProp(){
            // Reads _kvMap and _colorF as they are at this call, so a later change to either needs
            // another call.
            var n = _viewPropF.Invoke(_chart).Invoke(_kvMap).Invoke(_uiIntera).Invoke(_colorF);
            _chart.View.ViewProperty = n;
        }

        internal SymbolDataNode setSymbol(SymbolInfo sInfo) {
            // The new view data comes first, so the ViewProperty built next sees the chart with
            // its new symbol.
            var rt = this._chart.View.SetData(sInfo);
            applyViewProp();
            return rt;
        }

        internal SymbolDataNode addSubData(SymbolInfo sInfo) {
            // Same order as setSymbol: add the data, then rebuild the ViewProperty.
            var rt = this._chart.View.AddSubData(sInfo);
            applyViewProp();
            return rt;
        }

        /// <summary>
        /// The ViewProperty is not rebuilt after the removal.
        /// </summary>
        internal void removeSubData(SymbolDataNode dNode) {_chart.View.RemoveSubData(dNode);}

        internal void setKVMap(FSharpMap<string, bool> v) {
            // The map is replaced before the event fires, so KVMapChanged handlers see the new
            // map.
            _kvMap = v;
            _kvMapChanged.Trigger(null);
        }

        /// <summary>
        /// Gives a line, circle or bar plot the colour for (indKey, first series key), keeping its
        /// series and width. A cloud plot gets two colours from the fixed keys "Kumo2" and "Kumo".
        /// </summary>
        internal SeriesPlot updateSerColor<TKey>(FSharpFunc<Tuple<TKey,string>, FSharpFunc<Unit, Color>> indColorF, TKey indKey, FSharpList<string> serKeyList, SeriesPlot sPlot) {
            if (sPlot is SeriesPlot.LinePlot) {
                var tSer = (SeriesPlot.LinePlot)sPlot;
                var lw = tSer.Item3;
                var s = tSer.Item1;
                // ListModule.Head throws on an empty serKeyList, so the line, circle and bar cases
                // need at least one key.
                var key = ListModule.Head(serKeyList);
                return SeriesPlot.NewLinePlot(s, indColorF.Invoke(new Tuple<TKey,String>(indKey, key)), lw);
            }
            else if (sPlot is SeriesPlot.CirclePlot) {
                var tSer = (SeriesPlot.CirclePlot)sPlot;
                var s = tSer.Item1;
                var lw = tSer.Item3;
                var s1 = s;
                var key = ListModule.Head(serKeyList);
                return SeriesPlot.NewCirclePlot(s1, indColorF.Invoke(new Tuple<TKey,String>(indKey, key)), lw);
            }
            else if (sPlot is SeriesPlot.BarPlot) {
                var tSer = (SeriesPlot.BarPlot) sPlot;
                var lw = tSer.Item3;
                var s = tSer.Item1;
                var key = ListModule.Head(serKeyList);
                return SeriesPlot.NewBarPlot(s, indColorF.Invoke(new Tuple<TKey,String>(indKey, key)), lw);
            }
            else {
                // Any case other than the three above is cast to CloudPlot, so a different plot
                // kind fails the cast here.
                var tSer = (SeriesPlot.CloudPlot)sPlot;

                // serKeyList is not read for clouds. The first colour comes from "Kumo2" and the
                // second from "Kumo".
                return SeriesPlot.NewCloudPlot(tSer.Item1, tSer.Item2, indColorF.Invoke(new Tuple<TKey,String>(indKey, "Kumo2")), indColorF.Invoke(new Tuple<TKey,String>(indKey, "Kumo")));
            }
        }

        /// <summary>
        /// Builds and attaches an indicator for key. It applies the hook first, then recolours the
        /// series plots, then applies the given parameters, and finally adds the calculation to the
        /// chart.
        /// </summary>
        internal CalcNode addIndicator(string key, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> paramList, FSharpList<Tuple<string, bool>> ser_isOnList, FSharpList<double> scaleLines) {
            FSharpFunc<Tuple<string, string>, FSharpFunc< Unit, Color>> ff2 = new ChartFunctions.IndColorPairFunc(this);
            // The main data check comes before the key lookup, so an unknown key is never reached
            // without main data.
            if (_chart.View.MainData != null) {
                // Item1 and Item2 of the lookup go to AddCalcToData, and Item3 is the
                // IndicatorInfo.
                var t = CalcIndInfo.keyToCalcIndiInfo<ISeries>(key);
                var indInfo = t.Item3;
                {
                    #region updateIndicator
                    // The hook sees the IndicatorInfo from the lookup, before any colour or
                    // parameter is applied.
                    var iInfo = _hookIndInfoF.Invoke(indInfo);
                    var k = iInfo.Key; var ck = iInfo.CalcKey; var r = iInfo.DisplayName;
                    var st = iInfo.SourceType; var pr = iInfo.Params; var prI = iInfo.ParamInfos;
                    var ln = iInfo.ScaleLines; var a = iInfo.Area;

                    // Colours are looked up with the hooked key k, so a hook that changes Key also
                    // changes which colours are used.
                    var serPlots = ChartFunctions.MapSeriesPlots(this, ff2, k, iInfo.SeriesPlots);
                    #endregion

                    // The parameters, series switches and scale lines are applied to an
                    // IndicatorInfo that already holds the hooked fields and the new series plots.
                    var ii = Util.applyPrmToIndiInfo(paramList, ser_isOnList, scaleLines, new IndicatorInfo(k, ck,r ,st, pr, prI, serPlots, ln, a, iInfo.AxisPolicy, iInfo.DecimalNum));
                    return _chart.AddCalcToData(t.Item1, t.Item2, ii);
                }
            }
            else {
                // Thrown when the current view has no main data.
                throw new Exception("main data is None");
            }
        }

        internal MDNHandlerSrc addMDNIndicator(string key, FSharpList<Tuple<string, Tuple<object, TypeOfValue>>> paramList, FSharpList<Tuple<string, bool>> ser_isOnList, 
            FSharpList<double> scaleLines, MDNCalcReadValueStyle rvStyle) {
            FSharpFunc<MisaNo.Util.Util.Id, FSharpFunc<String, FSharpFunc<FSharpList<SeriesPlotInfo>,FSharpList<SeriesPlotInfo>>>> ff = 
                new ChartFunctions.MapSerPlotsFunc(this);
            var vw = _chart.View;
            // The view type is checked before the main data, so a non-TSView throws "view must be
            // TSView" whether or not it has data.
            if (vw is TSView) {
                var tSView = (TSView)vw;
                if (_chart.View.MainData != null) {
                    // The lookup returns the calculation function first and the IndicatorInfo
                    // second.
                    var t = CalcIndInfo.keyToMDNCalcIndiInfo(key);
                    var indInfo = t.Item2;
                    var calcF = t.Item1; 
                    {
                        // Here the hook's result takes the parameters directly. Series plots are
                        // not recoloured; the MapSerPlotsFunc bound to this wrapper is passed to
                        // the factory instead.
                        var ind = _hookIndInfoF.Invoke(indInfo);
                        // The curried factory is called with the calculation, the prepared
                        // IndicatorInfo, the series-plot mapper and the read style, in that order.
                        return new ChartFunctions.AddMdnIndicatorFactory(tSView)
                            .Invoke(calcF)
                            .Invoke(Util.applyPrmToIndiInfo(paramList, ser_isOnList, scaleLines, ind))
                            .Invoke(ff)
                            .Invoke(rvStyle);
                    }
                }
                else {
                    throw new Exception("main data is None");
                }
            }
            else {
                throw new Exception("view must be TSView");
            }
        }

        /// <summary>
        /// Mirrors addMDNIndicator: only a TSView can remove an MDN indicator, and any other view
        /// throws.
        /// </summary>
        internal void removeMDNIndicator(MDNHandlerSrc v) {
            var view = _chart.View;
            if (view is TSView) {
                ((TSView)view).RemoveMDNIndicator(v);
            }
            else {
                throw new Exception("view must be TSView");
            }
        }

        #endregion
    }
}
