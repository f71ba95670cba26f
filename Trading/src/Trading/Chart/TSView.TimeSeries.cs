/*
 * Builds a time-series chart view on top of a shared ViewCore. The view owns a time mapper that
 * turns timestamps into an x "inter" coordinate, a per-node plot cache and a relative-base (rBase)
 * position used by one multi-data policy. Symbol data enters through setData or addSubData, which
 * pick or check the mapper and register the node before handing it to the core. Rendering,
 * indicators and area layout go to the core, while scrolling, sizing and mouse handling go to
 * ScrollViewCommon. PFPlot is a small record of up and down colour sources plus a width.
 */
using System;

namespace Trading.Chart
{
    /// <summary>
    /// The core, the viewport set and the scroll helper are all given closure objects bound to this
    /// view, so the fields below are read and changed from inside them as well as through the
    /// members here.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class TSView : global::MisaNo.UI.Primitive.IMouseHandlerSource, BaseTypes.IView, global::System.IDisposable, IHasViewport
    {

        /// <summary>
        /// Hub whose ProcessedEvt this view subscribes to; it is also passed to every core built by
        /// _vCore.
        /// </summary>
        internal Processor.ProcessHub processor;
        /// <summary>
        /// Handed to the scroll helper and to x-axis drawing; Dispose replaces it with the empty
        /// interaction.
        /// </summary>
        internal BaseTypes.ChartUIInteraction chartInteraction;
        /// <summary>
        /// _tsTMap and _abIMap always refer to the same mapper object, because the constructor and
        /// setMapper assign both from one new instance; keep them paired when changing either.
        /// </summary>
        internal ITSTimeMapper _tsTMap;
        internal IAbXInterMapper _abIMap;
        /// <summary>
        /// Plot for the main data node; nodeToDataPlot returns it for any node whose id matches the
        /// core's main data.
        /// </summary>
        internal BaseTypes.ChDataPlot _mainPlot;
        /// <summary>
        /// Plot cache for non-main nodes keyed by int id. nodeToSubPlot fills it lazily from
        /// _nodeToSubPlotF, and setSubDataPlot overwrites entries. It is an immutable F# map, so
        /// every update reassigns the field.
        /// </summary>
        internal global::Microsoft.FSharp.Collections.FSharpMap<int, BaseTypes.ChDataPlot> _subPlotMap;
        /// <summary>
        /// Remembered rBase position in inter units. When None, setRBaseIfNeedBe derives one from
        /// the main data; setData clears it.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpOption<double> _rBaseInterOpt;
        /// <summary>
        /// Time of the first node that maps the last rBase position back to a timestamp;
        /// dtStrByRBase formats it, and None gives an empty string.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpOption<System.DateTime> _lastRBaseDtOpt;
        internal global::Microsoft.FSharp.Control.FSharpEvent<global::System.Tuple<int, Processor.ProcessType>> _proccessed;
        internal ViewportSet _vpSet;
        /// <summary>
        /// Factory for plots by node id. The constructor also calls it with id 0 for the initial
        /// main plot. Replacing it leaves plots already cached in _subPlotMap unchanged.
        /// </summary>
        internal global::Microsoft.FSharp.Core.FSharpFunc<int, BaseTypes.ChDataPlot> _nodeToSubPlotF;
        /// <summary>
        /// core and lazyCore.Value are the same instance, because the constructor forces the Lazy
        /// straight away and a Lazy caches its value.
        /// </summary>
        internal ViewCore<global::Trading.SeriesData.ChDatum> core;
        internal global::System.Lazy<ViewCore<global::Trading.SeriesData.ChDatum>> lazyCore;
        internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<double, double>[]> _mainDataPtsOpt;
        internal ScrollViewCommonLib.ScrollViewCommon<global::Trading.SeriesData.ChDatum> _sVCommon;
        /// <summary>
        /// Subscriptions to processor.ProcessedEvt and core.YLabelWidthChanged; Dispose releases
        /// both.
        /// </summary>
        internal global::System.IDisposable unSubP;
        internal global::System.IDisposable unSubPW;

        /// <summary>
        /// A time-series view over processor's data, starting on an in-the-day time mapper (setData
        /// picks the mapper for the data type) with sub data drawn as lines. Processed data updates
        /// the maps and viewport and is passed on through ProcessedEvt; a viewport change recomputes
        /// min/max, and a y-label width change relays out.
        /// </summary>
        public TSView(Processor.ProcessHub processor, global::Trading.SeriesData.ISeriesDataProvider<BaseTypes.SymbolInfo> prov, BaseTypes.ChartUIInteraction chartInteraction)
        {
            this.processor = processor;
            this.chartInteraction = chartInteraction;
            // The view starts on an in-the-day mapper; setData or addSubData may swap it for an
            // over-a-day mapper, depending on the symbol's data type.
            InTheDayTimeMapper mapper = new InTheDayTimeMapper();
            _tsTMap = mapper;
            _abIMap = mapper;
            _nodeToSubPlotF = new global::App.Charting.TsViewClosures.LinePlotFactory();
            // The main plot is the factory's plot for id 0 and is kept outside _subPlotMap.
            _mainPlot = _nodeToSubPlotF.Invoke(0);
            _subPlotMap = global::Microsoft.FSharp.Collections.MapModule.Empty<int, BaseTypes.ChDataPlot>();
            _rBaseInterOpt = null;
            _lastRBaseDtOpt = null;
            _proccessed = new global::Microsoft.FSharp.Control.FSharpEvent<global::System.Tuple<int, Processor.ProcessType>>();
            _vpSet = new ViewportSet(new BaseTypes.Viewport(0.0, 1.0, 0.0, 1.0, 0.0, 0.0, 0.0), new ViewportAttr(false, true, false), new BaseTypes.ChartSetting(true, true, true, true), 0.0);
            // The core is built through a Lazy and forced on the next line. This way it exists
            // before ScrollViewCommon, which takes it as an argument, is created.
            lazyCore = new global::System.Lazy<ViewCore<global::Trading.SeriesData.ChDatum>>(() => new global::App.Charting.TsViewClosures.ViewCoreGetter { @this = this }.Invoke(null));
            core = lazyCore.Value;
            // The scroll helper is given the viewport set, the core and closure objects bound to
            // this view, through which it calls back into TSView state.
            _sVCommon = new ScrollViewCommonLib.ScrollViewCommon<global::Trading.SeriesData.ChDatum>(_vpSet, core, chartInteraction, new global::App.Charting.TsViewClosures.RBaseInterSetter { @this = this }, new global::App.Charting.TsViewClosures.ResetMdnHandlerAction { @this = this }, new global::App.Charting.TsViewClosures.MultiDataPolicyCheck { @this = this }, new global::App.Charting.TsViewClosures.RBaseInterGetter { @this = this }, new global::App.Charting.TsViewClosures.DtStrByRBaseGetter { @this = this });
            _vpSet.MainDataPtsF = new global::App.Charting.TsViewClosures.MainDataPointsCache { @this = this };
            var onScroll = new global::App.Charting.TsViewClosures.NeedCalcMinMaxAction { @this = this };
            _vpSet.ScrollChanged.AddHandler(new global::Microsoft.FSharp.Control.FSharpHandler<global::Microsoft.FSharp.Core.Unit>((s, u) => onScroll.Invoke(null)));
            unSubP = global::Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(processor.ProcessedEvt, new global::App.Charting.TsViewClosures.ProcessedEventHandler { @this = this });
            // A change in y-label width changes the space left for the plot, so the scroll helper
            // relays out; the lambda returns null as F# unit.
            unSubPW = global::Microsoft.FSharp.Control.CommonExtensions.SubscribeToObservable(core.YLabelWidthChanged, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Microsoft.FSharp.Core.Unit>.FromConverter(u => { _sVCommon.relayout(); return null; }));
            // Handler sources are set up last, once the core, the viewport set and the
            // subscriptions all exist.
            _sVCommon.setHandlerSrc();
        }

        public global::Microsoft.FSharp.Control.IEvent<global::Microsoft.FSharp.Control.FSharpHandler<global::System.Tuple<int, Processor.ProcessType>>, global::System.Tuple<int, Processor.ProcessType>> ProcessedEvt
        {
            get
            {
                // Publish hands subscribers the event without the ability to trigger it.
                return _proccessed.Publish;
            }
        }

        public global::Microsoft.FSharp.Collections.FSharpList<global::MisaNo.UI.Primitive.IMouseHandlerSource> OptionalMHSrcs
        {
            set
            {
                _sVCommon.setOptionalMHSrcs(value);
            }
        }

        public bool IsChangingVPort
        {
            get
            {
                return _sVCommon._changingVPort;
            }
        }

        public BaseTypes.ChDataPlot MainDataPlot
        {
            get
            {
                return _mainPlot;
            }
            set
            {
                _mainPlot = value;
            }
        }

        /// <param name="dNode">
        /// type:AreaInfo
        /// </param>
        /// <param name="v">
        /// type:BaseTypes.ChDataPlot
        /// </param>
        public void SetSubDataPlot(BaseTypes.AreaInfo dNode, BaseTypes.ChDataPlot v)
        {
            this.setSubDataPlot(dNode, v);
        }

        /// <summary>
        /// Only ids not yet in _subPlotMap use the new factory; plots already cached there are
        /// kept.
        /// </summary>
        public void SetSubDataToPlotF(global::Microsoft.FSharp.Core.FSharpFunc<int, BaseTypes.ChDataPlot> f)
        {
            _nodeToSubPlotF = f;
        }

        /// <param name="dNode">
        /// type:BaseTypes.SymbolDataNode
        /// </param>
        public BaseTypes.ChDataPlot NodeToDataPlot(BaseTypes.SymbolDataNode dNode)
        {
            return nodeToDataPlot(dNode);
        }

        public global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<int, double>> NodeToIndToInter
        {
            get
            {
                // A new closure object bound to this view is returned on every read.
                return new global::App.Charting.TsViewClosures.NodeIndexToInterFunc(this);
            }
        }

        public BaseTypes.MultiDataPolicy MultiDataPolicy
        {
            get
            {
                return core._multiDataPolicy;
            }
            set
            {
                // Routed through setMultiDataPolicy, which also resets MDN handlers, re-renders
                // and may re-anchor the rBase.
                this.setMultiDataPolicy(value);
            }
        }

        /// <param name="indInfo">
        /// type:BaseTypes.IndicatorInfo
        /// </param>
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.Util.Util.Id, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.SeriesPlotInfo>, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.SeriesPlotInfo>>>>, global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.MDNCalcReadValueStyle, BaseTypes.MDNHandlerSrc>> AddMDNIndicator(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Tuple<object, TypeOfValue>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.SeriesData.ISeries[], global::System.Tuple<ProcessorBase.CalcSetInner, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>>> calcSetInnerF, BaseTypes.IndicatorInfo indInfo)
        {
            var viewCore = core;
            // The factory captures the core as it is at call time.
            return new global::App.Charting.TsViewClosures.MdnIndicatorFactory(calcSetInnerF, indInfo, viewCore);
        }

        /// <param name="v">
        /// type:BaseTypes.MDNHandlerSrc
        /// </param>
        public void RemoveMDNIndicator(BaseTypes.MDNHandlerSrc v)
        {
            core.removeMDNIndicator(v);
        }

        public BaseTypes.TransferSet MainAreaTransferSet
        {
            get
            {
                // Computed afresh on each read from the core's current main area info, so it
                // follows layout changes.
                ViewCore<global::Trading.SeriesData.ChDatum> viewCore = core;
                return viewCore._mATransSetF.Invoke(viewCore._mAInfo);
            }
        }

        /// <param name="pos">
        /// type:float
        /// </param>
        public void ResetRBase(double pos)
        {
            this.setRBaseByInter(pos);
        }

        void global::System.IDisposable.Dispose()
        {
            ((global::System.IDisposable) core).Dispose();
            // After the core is disposed, both subscriptions are released so neither the processor
            // nor the core keeps calling into this view.
            unSubP.Dispose();
            unSubPW.Dispose();
            // Swapping in the empty interaction drops this view's reference to the interaction it
            // was given.
            chartInteraction = BaseTypes.ChartUIInteraction.Empty;
        }

        /// <param name="sInfo">
        /// type:BaseTypes.SymbolInfo
        /// </param>
        BaseTypes.SymbolDataNode BaseTypes.IView.SetData(BaseTypes.SymbolInfo sInfo)
        {
            return this.setData(sInfo);
        }

        /// <param name="sInfo">
        /// type:BaseTypes.SymbolInfo
        /// </param>
        BaseTypes.SymbolDataNode BaseTypes.IView.AddSubData(BaseTypes.SymbolInfo sInfo)
        {
            return this.addSubData(sInfo);
        }

        /// <param name="dNode">
        /// type:BaseTypes.SymbolDataNode
        /// </param>
        void BaseTypes.IView.RemoveSubData(BaseTypes.SymbolDataNode dNode)
        {
            this.removeSubData(dNode);
        }

        /// <param name="datumFieldVBindKey">
        /// type:string
        /// </param>
        /// <param name="indInfo">
        /// type:BaseTypes.IndicatorInfo
        /// </param>
        BaseTypes.CalcNode BaseTypes.IView.AddIndicator(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Tuple<object, TypeOfValue>>>, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.SeriesData.ISeries, global::System.Tuple<ProcessorBase.CalcSetInner, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<string, global::System.Tuple<object, TypeOfValue>>>, ProcessorBase.CalcSetInner>>>> calcSetInnerF, string datumFieldVBindKey, BaseTypes.IndicatorInfo indInfo)
        {
            return core.addIndicator(calcSetInnerF, datumFieldVBindKey, indInfo);
        }

        /// <param name="cNode">
        /// type:BaseTypes.CalcNode
        /// </param>
        void BaseTypes.IView.RemoveIndicator(BaseTypes.CalcNode cNode)
        {
            core.removeIndicator(cNode);
        }

        /// <param name="cNode">
        /// type:BaseTypes.CalcNode
        /// </param>
        void BaseTypes.IView.UpdateIndicatorInfo(BaseTypes.CalcNode cNode)
        {
            core.updateIndicatorInfo(cNode);
        }

        /// <param name="procList">
        /// type:BaseTypes.IDataEventProc list
        /// </param>
        void BaseTypes.IView.UpdateProcList(global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDataEventProc> procList)
        {
            core.updateProcList(procList);
        }

        global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.Unit>> BaseTypes.IView.RenderNotify
        {
            set
            {
                core._renderNotify = value;
            }
        }

        global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.IGraphics, global::Microsoft.FSharp.Core.Unit> BaseTypes.IView.Renderer
        {
            get
            {
                // A fresh invoker bound to this view is returned on every read.
                return new global::App.Charting.TsViewClosures.RendererInvoker(this);
            }
        }

        global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode> BaseTypes.IView.MainData
        {
            get
            {
                return core._mainData;
            }
        }

        /// <summary>
        /// (main, sub, second)
        /// </summary>
        global::System.Tuple<BaseTypes.AreaInfo, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.AreaInfo>, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.AreaInfo>> BaseTypes.IView.AllAreaInfos
        {
            get
            {
                return core.AllAreaInfos;
            }
        }

        /// <param name="aInfo">
        /// type:BaseTypes.AreaInfo
        /// </param>
        global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.TransferSet> BaseTypes.IView.AreaIntoToTransferSet(BaseTypes.AreaInfo aInfo)
        {
            return core.AreaInfoToTransferSet(aInfo);
        }

        global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.SymbolDataNode> BaseTypes.IView.AllDataNodeList
        {
            get
            {
                return core.allDataNodeList();
            }
        }

        /// <summary>
        /// type:(f, AreaInfo -> f, int option) list
        /// </summary>
        global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Microsoft.FSharp.Core.FSharpFunc<double, double>, global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AreaInfo, global::Microsoft.FSharp.Core.FSharpFunc<double, double>>, global::Microsoft.FSharp.Core.FSharpOption<int>>> BaseTypes.IView.CrossCursorVs
        {
            get
            {
                ViewCore<global::Trading.SeriesData.ChDatum> viewCore = core;
                return viewCore._crossCVFs.Invoke(viewCore._mAInfo);
            }
        }

        global::Microsoft.FSharp.Collections.FSharpList<double> BaseTypes.IView.YLabelWidths
        {
            get
            {
                return core.yLblWs();
            }
        }

        global::MisaNo.UI.Primitive.SizeF BaseTypes.IView.Size
        {
            get
            {
                return core._size;
            }
            set
            {
                // Setting the size goes through the scroll helper, while reading returns the
                // core's stored size.
                _sVCommon.setSize(value);
            }
        }

        BaseTypes.LayoutBase BaseTypes.IView.LayoutBase
        {
            get
            {
                return core._layoutB;
            }
        }

        global::System.Collections.Generic.IEnumerable<BaseTypes.SymbolDataNode> BaseTypes.IView.EnumSymbolTree
        {
            get
            {
                // Yields the same node list as AllDataNodeList, exposed as an IEnumerable.
                ViewCore<global::Trading.SeriesData.ChDatum> viewCore = core;
                return viewCore.allDataNodeList();
            }
        }

        BaseTypes.ViewProperty BaseTypes.IView.ViewProperty
        {
            get
            {
                return core._prop;
            }
            set
            {
                ViewCore<global::Trading.SeriesData.ChDatum> viewCore = core;
                // Order matters here. The core takes the new properties and re-renders first; the
                // scroll helper then relays out and rebuilds its mouse handler sources against
                // that state.
                viewCore._prop = value;
                viewCore.resetThenRender();
                _sVCommon.relayout();
                _sVCommon.setHandlerSrc();
            }
        }

        BaseTypes.IChartStyle BaseTypes.IView.ChartStyle
        {
            set
            {
                // Assigned through the core's ChartStyle property, while the getter reads the
                // core's _style field directly.
                core.ChartStyle = value;
            }
            get
            {
                return core._style;
            }
        }

        BaseTypes.ViewOperation BaseTypes.IView.ViewOperation
        {
            get
            {
                return _sVCommon._vOp;
            }
            set
            {
                _sVCommon.setViewOperation(value);
            }
        }

        global::System.Tuple<double, double> BaseTypes.IView.CurrentFromTo
        {
            get
            {
                return core.fromTo();
            }
        }

        global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.DNodeValFromX>, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.MDNodeValFromX>> BaseTypes.IView.ValueFromX(double x)
        {
            // Each data node is paired with its value reader, series and index-to-inter function
            // for the lookup below.
            global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.SeriesData.ChDatum, BaseTypes.TypedValue>, global::MisaNo.SeriesData.Series<global::Trading.SeriesData.ChDatum>, global::Microsoft.FSharp.Core.FSharpFunc<int, double>>> nodeTuples = global::Microsoft.FSharp.Collections.ListModule.Map<BaseTypes.SymbolDataNode, global::System.Tuple<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.SeriesData.ChDatum, BaseTypes.TypedValue>, global::MisaNo.SeriesData.Series<global::Trading.SeriesData.ChDatum>, global::Microsoft.FSharp.Core.FSharpFunc<int, double>>>(new global::App.Charting.TsViewClosures.NodeTupleMapper(this), core.allDataNodeList());
            double inter;
            {
                ViewCore<global::Trading.SeriesData.ChDatum> viewCore = core;
                // The UI x is converted to inter through the main area's reverse transform, so
                // every node is looked up at the same time position.
                inter = viewCore._mATransSetF.Invoke(viewCore._mAInfo).xyRevTransformFactory.Invoke(null).xUIToInterFunc.Invoke(x);
            }

            // The values picked per node depend on the core's multi-data policy.
            global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.DNodeValFromX> dNodeValues = ValFromXUtil.dNodeValFromX<global::Trading.SeriesData.ChDatum>(inter, nodeTuples, core._multiDataPolicy);
            // Collect lets each MDN handler contribute zero or more tuples to the multi-data
            // lookup.
            global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.SymbolDataNode>, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.CalcNode>, global::Microsoft.FSharp.Core.FSharpFunc<int, double>, BaseTypes.MDNCalcReadValueStyle>> mdnTuples = global::Microsoft.FSharp.Collections.ListModule.Collect<BaseTypes.MDNHandler, global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.SymbolDataNode>, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.CalcNode>, global::Microsoft.FSharp.Core.FSharpFunc<int, double>, BaseTypes.MDNCalcReadValueStyle>>(new global::App.Charting.TsViewClosures.MdnHandlersMapper(this), core._mdnHandlerList);
            return new global::System.Tuple<global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.DNodeValFromX>, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.MDNodeValFromX>>(dNodeValues, ValFromXUtil.BuildMultiDataNodeValues(inter, mdnTuples));
        }

        double BaseTypes.IView.Main1SubRatio
        {
            get
            {
                return core._main1SubRatio;
            }
            set
            {
                // Only stored on the core; no relayout is triggered from here.
                core._main1SubRatio = value;
            }
        }

        global::Microsoft.FSharp.Core.FSharpOption<global::MisaNo.UI.Primitive.IPinchHandler> BaseTypes.IView.PinchHandlerOpt
        {
            get
            {
                return _sVCommon.PinchHandlerOpt;
            }
        }

        BaseTypes.ChartSetting BaseTypes.IView.Setting
        {
            set
            {
                _sVCommon.setSetting(value);
            }
        }

        /// <param name="me">
        /// type:MisaNo.UI.Primitive.MouseEvent
        /// </param>
        /// <param name="ctx">
        /// type:MisaNo.UI.Primitive.MouseHandleContext
        /// </param>
        global::MisaNo.UI.Primitive.MouseHandleResult global::MisaNo.UI.Primitive.IMouseHandlerSource.Match(global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx)
        {
            ScrollViewCommonLib.ScrollViewCommon<global::Trading.SeriesData.ChDatum> svCommon = _sVCommon;
            // Matching, clearing match state and handler lookup all delegate to the scroll
            // helper's handler source set.
            return svCommon._handlerSrcSet.Match(me, ctx);
        }

        /// <param name="ctx">
        /// type:MisaNo.UI.Primitive.MouseHandleContext
        /// </param>
        void global::MisaNo.UI.Primitive.IMouseHandlerSource.ClearMatchState(global::MisaNo.UI.Primitive.MouseHandleContext ctx)
        {
            ScrollViewCommonLib.ScrollViewCommon<global::Trading.SeriesData.ChDatum> svCommon = _sVCommon;
            svCommon._handlerSrcSet.ClearMatchState(ctx);
        }

        /// <param name="me">
        /// type:MisaNo.UI.Primitive.MouseEvent
        /// </param>
        global::MisaNo.UI.Primitive.IMouseHandler global::MisaNo.UI.Primitive.IMouseHandlerSource.Handler(global::MisaNo.UI.Primitive.MouseEvent me)
        {
            ScrollViewCommonLib.ScrollViewCommon<global::Trading.SeriesData.ChDatum> svCommon = _sVCommon;
            return svCommon._handlerSrcSet.Handler(me);
        }

        ViewportAttr IHasViewport.Attribute
        {
            get
            {
                return _vpSet._attr;
            }
            set
            {
                _vpSet._attr = value;
            }
        }

        BaseTypes.Viewport IHasViewport.Viewport
        {
            get
            {
                return _vpSet._vPort;
            }
            set
            {
                _vpSet.updVPort(false, value);
            }
        }

        ViewportMode IHasViewport.ViewportMode
        {
            set
            {
                // Only the mode is stored; the viewport itself is not updated here.
                _vpSet._vPMode = value;
            }
        }

        BaseTypes.Viewport IHasViewport.CurrentViewport
        {
            get
            {
                // Viewport returns the stored value, whereas this asks the viewport set to compute
                // the current one.
                return _vpSet.curViewport();
            }
        }

        double IHasViewport.DatumWidth
        {
            get
            {
                return _sVCommon.DatumWidth;
            }
            set
            {
                _sVCommon.DatumWidth = value;
            }
        }

        /// <param name="nId">
        /// type:int
        /// </param>
        internal BaseTypes.ChDataPlot nodeToSubPlot(int nId)
        {
            // Returns the cached plot for the id, or builds one with _nodeToSubPlotF and caches
            // it. Entries are never removed, so the factory runs at most once per id.
            global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.ChDataPlot> found = global::Microsoft.FSharp.Collections.MapModule.TryFind<int, BaseTypes.ChDataPlot>(nId, _subPlotMap);
            if (found != null)
            {
                return found.Value;
            }

            BaseTypes.ChDataPlot plot = _nodeToSubPlotF.Invoke(nId);
            this._subPlotMap = this._subPlotMap.Add(nId, plot);
            return plot;
        }

        /// <param name="d">
        /// type:BaseTypes.SymbolDataNode
        /// </param>
        /// <param name="ind">
        /// type:int
        /// </param>
        internal double nodeToIndToInter(BaseTypes.SymbolDataNode d, int ind)
        {
            // chSerIndexToTimeN gives the datum's time and an offset. The offset is subtracted
            // from the mapped time; e.g. a time mapping to 120 with offset 2 yields 118.
            global::System.Tuple<global::System.DateTime, int> timeAndOffset = Utils.chSerIndexToTimeN(ProcessorBase.toChSeriesPair(d.seriesPair).series, ind);
            global::System.DateTime time = timeAndOffset.Item1;
            int offset = timeAndOffset.Item2;
            return _tsTMap.ToInter(time) - offset;
        }

        /// <param name="sInfo">
        /// type:BaseTypes.SymbolInfo
        /// </param>
        internal BaseTypes.SymbolDataNode toNode(BaseTypes.SymbolInfo sInfo)
        {
            // Reads the shared id counter and advances it, so consecutive nodes get distinct ids,
            // e.g. 7 then 8.
            int id = global::MisaNo.Util.Util.CurrentId;
            global::MisaNo.Util.Util.CurrentId = global::MisaNo.Util.Util.CurrentId + 1;
            // The new node starts with two empty ChDatum series, no calc nodes, no event procs and
            // an rBase ref holding None.
            return new BaseTypes.SymbolDataNode(new global::MisaNo.Util.Util.Id(id), sInfo, ProcessorBase.TypedSeriesPair.NewChDatumSerPair(new ProcessorBase.SeriesPair<global::Trading.SeriesData.ChDatum>(new global::MisaNo.SeriesData.Series<global::Trading.SeriesData.ChDatum>(), new global::MisaNo.SeriesData.Series<global::Trading.SeriesData.ChDatum>())), global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.CalcNode>.Empty, global::Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDataEventProc>.Empty, new global::Microsoft.FSharp.Core.FSharpRef<global::Microsoft.FSharp.Core.FSharpOption<double>>(null));
        }

        internal ViewCore<global::Trading.SeriesData.ChDatum> _vCore()
        {
            // Each call constructs a new ViewCore whose callbacks are closure objects bound to
            // this view, using the default axis policy.
            return new ViewCore<global::Trading.SeriesData.ChDatum>(new ViewCoreBaseParam<global::Trading.SeriesData.ChDatum>(processor, new global::App.Charting.TsViewClosures.NodeRendererFactory(this), new global::App.Charting.TsViewClosures.NodeIndexToInterPair(this), new global::App.Charting.TsViewClosures.TimeToInterFunc(this), new global::App.Charting.TsViewClosures.InterToTimeFunc(this), new global::App.Charting.TsViewClosures.ViewportGetter(this), new BaseTypes.TransformPair<BaseTypes.AbsoluteX, double>(new global::App.Charting.TsViewClosures.AbsoluteToInterFunc(this), new global::App.Charting.TsViewClosures.InterToAbsoluteFunc(this)), BaseTypes.AxisPolicy.Default, new global::App.Charting.TsViewClosures.DrawXAxisAction(this), new global::App.Charting.TsViewClosures.EmptyPairListProvider(), new global::App.Charting.TsViewClosures.DItemKeyFactory(), new global::App.Charting.TsViewClosures.IdentityDrawingItemsFunc()));
        }

        /// <param name="drawXPrm">
        /// type:XAxisUtil.DrawXPrm
        /// </param>
        /// <param name="aInfo">
        /// type:BaseTypes.AreaInfo
        /// </param>
        /// <param name="g">
        /// type:MisaNo.UI.IGraphics
        /// </param>
        internal void drawXImpl(XAxisUtil.DrawXPrm drawXPrm, BaseTypes.AreaInfo aInfo, global::MisaNo.UI.IGraphics g)
        {
            // Without main data there is no series to take x-axis times from, so nothing is drawn.
            global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode> mainData = lazyCore.Value._mainData;
            if (mainData != null)
            {
                BaseTypes.SymbolDataNode mainNode = mainData.Value;
                TSViewLib.drawX<global::Trading.SeriesData.ChDatum>(lazyCore.Value, _tsTMap, new global::App.Charting.TsViewClosures.NodeIndexToInterLinked(this, mainNode), chartInteraction, lazyCore.Value._style, drawXPrm, aInfo, g);
            }
        }

        /// <param name="dNode">
        /// type:BaseTypes.AreaInfo
        /// </param>
        /// <param name="v">
        /// type:BaseTypes.ChDataPlot
        /// </param>
        internal void setSubDataPlot(BaseTypes.AreaInfo dNode, BaseTypes.ChDataPlot v)
        {
            // The plot is stored under the area id in the same map nodeToSubPlot reads, so it
            // takes the place of the factory's plot for that key.
            int areaId = dNode.AreaId.id;
            this._subPlotMap = this._subPlotMap.Add(areaId, v);
        }

        /// <param name="dNode">
        /// type:BaseTypes.SymbolDataNode
        /// </param>
        internal BaseTypes.ChDataPlot nodeToDataPlot(BaseTypes.SymbolDataNode dNode)
        {
            global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode> mainData = core._mainData;
            if (mainData != null)
            {
                // Nodes are compared by id, not by reference; only the node whose id equals the
                // main data's id gets the main plot.
                if (mainData.Value.identifier.id == dNode.identifier.id)
                {
                    return _mainPlot;
                }
            }

            return nodeToSubPlot(dNode.identifier.id);
        }

        /// <param name="inter">
        /// type:float
        /// </param>
        internal void setRBaseByInter(double inter)
        {
            // Every node is paired with its own index-to-inter function, so each can locate the
            // rBase position in its own series.
            global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<int, double>>> nodesWithInter = global::Microsoft.FSharp.Collections.ListModule.Map<BaseTypes.SymbolDataNode, global::System.Tuple<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<int, double>>>(new global::App.Charting.TsViewClosures.NodeWithInterTupler(this), core.allDataNodeList());
            // Each node is given the new rBase position.
            global::Microsoft.FSharp.Collections.ListModule.Iterate<global::System.Tuple<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<int, double>>>(new global::App.Charting.TsViewClosures.SetRBaseByInterAction(inter), nodesWithInter);
            // The first node that turns the position into a time sets _lastRBaseDtOpt; if no node
            // does, it becomes None.
            this._lastRBaseDtOpt = global::Microsoft.FSharp.Collections.ListModule.TryPick<global::System.Tuple<BaseTypes.SymbolDataNode, global::Microsoft.FSharp.Core.FSharpFunc<int, double>>, global::System.DateTime>(new global::App.Charting.TsViewClosures.NodeInterToTimeFinder(inter), nodesWithInter);
        }

        internal string dtStrByRBase()
        {
            global::Microsoft.FSharp.Core.FSharpOption<global::System.DateTime> lastRBaseDtOpt = _lastRBaseDtOpt;
            if (lastRBaseDtOpt != null)
            {
                global::System.DateTime lastRBaseDt = lastRBaseDtOpt.Value;
                // Mapper data-type tags 0, 1 and 5 format the date with day, hour and minute;
                // every other tag uses year, month and day.
                switch (_tsTMap.DataType.Tag)
                {
                    case 0:
                    case 1:
                    case 5:
                        return XAxisUtil.ToDayHourMinuteText(lastRBaseDt);
                    default:
                        return XAxisUtil.ToYearMonthDayText(lastRBaseDt);
                }
            }

            return "";
        }

        internal global::MisaNo.UI.Primitive.RectangleF mainAreaRect()
        {
            return core._mAInfo.Bounds;
        }

        internal void setRBaseIfNeedBe()
        {
            global::Trading.Chart.TSView tsView = this;
            global::Microsoft.FSharp.Core.FSharpOption<double> rBaseInterOpt = this._rBaseInterOpt;
            BaseTypes.MultiDataPolicy policy = core._multiDataPolicy;
            // Only multi-data policy tag 1 uses an rBase; under any other policy this returns
            // without touching it.
            if (policy.Tag != 1)
            {
                return;
            }

            // A remembered position is reapplied, which refreshes every node's rBase and the rBase
            // date.
            if (rBaseInterOpt != null)
            {
                tsView.setRBaseByInter(rBaseInterOpt.Value);
                return;
            }

            // Otherwise the default is the last main datum's inter, floored at one unit past the
            // viewport start. With viewFrom 10 the floor is 11, so a last datum at 50 gives 50 and
            // one at 5 gives 11; without main data it stays 11.
            double minInter = this._vpSet._vPort.viewFrom + 1d;
            double rBaseInter = minInter;
            global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.SymbolDataNode> mainData = core._mainData;
            if (mainData != null)
            {
                BaseTypes.SymbolDataNode mainNode = mainData.Value;
                if (mainNode.seriesPair.SerCount > 0)
                {
                    rBaseInter = System.Math.Max(tsView.nodeToIndToInter(mainNode, mainNode.seriesPair.SerCount - 1), minInter);
                }
            }

            // Stored so later calls reuse this position until setData clears it.
            this._rBaseInterOpt = global::Microsoft.FSharp.Core.FSharpOption<double>.Some(rBaseInter);
            tsView.setRBaseByInter(rBaseInter);
        }

        /// <param name="v">
        /// type:BaseTypes.MultiDataPolicy
        /// </param>
        internal void setMultiDataPolicy(BaseTypes.MultiDataPolicy v)
        {
            ViewCore<global::Trading.SeriesData.ChDatum> viewCore = core;
            // The policy is stored before the MDN handlers are reset and the view re-renders.
            // setRBaseIfNeedBe runs last because it reads the new policy.
            viewCore._multiDataPolicy = v;
            viewCore.resetMDNHandlerFromSrc();
            viewCore.resetThenRender();
            this.setRBaseIfNeedBe();
        }

        /// <param name="sInfo">
        /// type:BaseTypes.SymbolInfo
        /// </param>
        internal void setMapper(BaseTypes.SymbolInfo sInfo)
        {
            // Data-type tags 0 and 1 get an in-the-day mapper, and tags 2 to 4 an over-a-day
            // mapper; any other tag throws. Both mapper fields receive the same new instance.
            switch (sInfo.dType.Tag)
            {
                case 0:
                case 1:
                    InTheDayTimeMapper inTheDayMapper = new InTheDayTimeMapper();
                    _tsTMap = inTheDayMapper;
                    _abIMap = inTheDayMapper;
                    break;
                case 2:
                case 3:
                case 4:
                    OverADayTimeMapper overADayMapper = new OverADayTimeMapper();
                    _tsTMap = overADayMapper;
                    _abIMap = overADayMapper;
                    break;
                default:
                    throw new global::System.Exception("unexpected data type");
            }
        }

        /// <param name="sInfo">
        /// type:BaseTypes.SymbolInfo
        /// </param>
        internal BaseTypes.SymbolDataNode setData(BaseTypes.SymbolInfo sInfo)
        {
            global::Trading.Chart.TSView tsView = this;
            // Clearing the stored rBase makes the next setRBaseIfNeedBe derive a fresh one from
            // the new data.
            this._rBaseInterOpt = null;
            BaseTypes.SymbolDataNode node = tsView.toNode(sInfo);
            // chkDType is called with true for main data. Tag 0 keeps the current mapper and
            // passes the previous main node, if any, to TimeMapRemover; any other result installs
            // a mapper for the new data type.
            switch (core.chkDType(node, true).Tag)
            {
                case 0:
                    global::Microsoft.FSharp.Core.OptionModule.Iterate<BaseTypes.SymbolDataNode>(new global::App.Charting.TsViewClosures.TimeMapRemover(this), core._mainData);
                    break;
                default:
                    tsView.setMapper(sInfo);
                    break;
            }

            // The mapper is initialised for this node id with its data type and session info
            // before the core receives the node; removeSubData later removes the entry by the same
            // id.
            _tsTMap.Init(node.identifier.id, sInfo.dType, sInfo.sessionInfo);
            core.setData(node);
            return node;
        }

        /// <param name="sInfo">
        /// type:BaseTypes.SymbolInfo
        /// </param>
        internal BaseTypes.SymbolDataNode addSubData(BaseTypes.SymbolInfo sInfo)
        {
            global::Trading.Chart.TSView tsView = this;
            BaseTypes.SymbolDataNode node = tsView.toNode(sInfo);
            // chkDType is called with false for sub data. Tag 0 keeps the current mapper, tag 1
            // throws before anything is registered, and tag 2 installs a mapper for the node's
            // type first.
            switch (core.chkDType(node, false).Tag)
            {
                case 0:
                    break;
                case 1:
                    throw new global::System.Exception("TSView.Add-SubData:tried to add different type data");
                case 2:
                    tsView.setMapper(sInfo);
                    break;
            }

            _tsTMap.Init(node.identifier.id, sInfo.dType, sInfo.sessionInfo);
            core.addSubData(node);
            return node;
        }

        /// <param name="dNode">
        /// type:BaseTypes.SymbolDataNode
        /// </param>
        internal void removeSubData(BaseTypes.SymbolDataNode dNode)
        {
            string message = string.Concat("TSView.removeSubData:", dNode.ToString());
            global::MisaNo.Log.logF.Invoke(message);
            // The node's mapper entry is removed by id before the core drops the node itself.
            _tsTMap.Remove(dNode.identifier.id);
            core.removeSubData(dNode);
        }
    }

    /// <summary>
    /// Immutable record holding functions that yield the up and down colours, plus a drawing width.
    /// The constructor stores its arguments unchanged, and the properties expose them read-only.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class PFPlot
    {

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> upColorSource;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> downColorSource;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal double plotWidth;

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> UpColorF
        {
            get
            {
                return upColorSource;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> DownColorF
        {
            get
            {
                return downColorSource;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
        public double Width
        {
            get
            {
                return plotWidth;
            }
        }

        public PFPlot(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> upColorF, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> downColorF, double width) : base()
        {
            upColorSource = upColorF;
            downColorSource = downColorF;
            plotWidth = width;
        }
    }
}
