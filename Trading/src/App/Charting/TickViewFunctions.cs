/*
 * Static helpers and small F# function objects let a TickView's chart core, renderers, mapper and
 * input handlers call back into the view. Most wrappers store the TickView and read its fields
 * only when invoked, so they see later replacements of _valueDic, _plot, _vPort or core state.
 * ProcessDataHandler is where data enters: for the main node it rebuilds or extends the
 * FixTimeMapper and the nested value map through setDatum and discardOldDic. Renderers from
 * TickDataRendererFactory then read that map through ValueDicGetter. RendererComposer and
 * XGridLabelRenderer drive drawing, and the remaining classes are selectors and formatters used in
 * queries over that map and over session ranges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MisaNo.SeriesData;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;

namespace App.Charting {

    internal static partial class TickViewFunctions {
        /// <summary>
        /// Lookup from int key to Color, built once from TickViewLib.ColorList when the class is
        /// first initialised.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpMap<int, Color> ColorByIndexMap =
            MisaNo.Util.Util.toMap<int, Color>(TickViewLib.ColorList);
        /// <summary>
        /// Two index/colour pairs, with key 1 first and key 0 second; the byte arguments go
        /// straight to the Color constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<Tuple<int, Color>> ColorPairList =
            FSharpList<Tuple<int, Color>>.Cons(new Tuple<int, Color>(1, new Color(((byte) 255), ((byte) 80), ((byte) 80), ((byte) 255))), FSharpList<Tuple<int, Color>>.Cons(new Tuple<int, Color>(0, new Color(((byte) 255), ((byte) 255), ((byte) 80), ((byte) 80))), FSharpList<Tuple<int, Color>>.Empty));
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int CurrentIndex;

        /// <summary>
        /// Returns a predicate that keeps points at or after baseDt, as decided by
        /// AfterBaseDatePredicate.
        /// </summary>
        internal static FSharpFunc<AbsolutePoint, bool> CreateBaseDateFilter(DateTime baseDt) {
            return new AfterBaseDatePredicate(baseDt);
        }

        /// <summary>
        /// Registers the handler sources as one list in a fixed order: the core's cup sources
        /// first, then the given list, then the view's optional sources, because Append(a, b) puts
        /// a before b.
        /// </summary>
        internal static void RegisterHandlerSources(TickView @this, FSharpList<IMouseHandlerSource> list) {
            @this._handlerSrcSet.RegistHandlerSrcs(ListModule.Append(@this.core._prop.cup, ListModule.Append(list, @this._optionalMHSrcs)));
        }

        /// <summary>
        /// Builds a Real-typed ChDatum from one OHLC bar, copying its time, real time, open, high,
        /// low and close, and setting the four trailing numeric fields to 0.
        /// </summary>
        internal static ChDatum ToChDatum(TickViewLib.OHLC v) {
            return new ChDatum(v.BarTime, v.BarRealTime, DatumType.Real, v.BarOpen, v.BarHigh, v.BarLow, v.BarClose, 0d, 0d, 0d, 0d);
        }

        /// <summary>
        /// Formats a time as hour and minute text by delegating to XAxisUtil.ToHourMinuteText.
        /// </summary>
        internal class ToHourMinuteLabel : FSharpFunc<DateTime, string> {
            internal ToHourMinuteLabel() {
            }
            public override string Invoke(DateTime t) {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Formats in the same way as ToHourMinuteLabel, using XAxisUtil.ToHourMinuteText.
        /// </summary>
        internal class ToHourMinuteAxisLabel : FSharpFunc<DateTime, string> {
            internal ToHourMinuteAxisLabel() {
            }
            public override string Invoke(DateTime t) {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Formats in the same way as ToHourMinuteLabel, using XAxisUtil.ToHourMinuteText.
        /// </summary>
        internal class ToHourMinuteTickLabel : FSharpFunc<DateTime, string> {
            internal ToHourMinuteTickLabel() {
            }
            public override string Invoke(DateTime t) {
                return XAxisUtil.ToHourMinuteText(t);
            }
        }

        /// <summary>
        /// Calls _vCore() on every invocation instead of caching its result, so callers always get
        /// the view's core as it is at that moment.
        /// </summary>
        internal class ViewCoreGetter : FSharpFunc<Unit, ViewCore<TickDatum>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public override ViewCore<TickDatum> Invoke(Unit a) {
                return this.@this._vCore();
            }
        }

        /// <summary>
        /// Returns null, which is how F# represents the unit value, so the function does nothing.
        /// </summary>
        internal class NoOpAction : FSharpFunc<Unit, Unit> {
            internal NoOpAction() {
            }
            public override Unit Invoke(Unit unitVar0) {
                return null;
            }
        }

        internal class MainAreaRectGetter : FSharpFunc<Unit, RectangleF> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            /// <summary>
            /// Reads the main area's bounds at call time, so a later layout change is reflected
            /// without rebuilding this object.
            /// </summary>
            public override RectangleF Invoke(Unit unitVar0) {
                return this.@this.core._mAInfo.Bounds;
            }
        }

        internal class MainTransformGetter : FSharpFunc<Unit, XYRevTransform> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            /// <summary>
            /// Builds a new reverse transform on each call by applying _mATransSetF to the current
            /// main area info and then invoking the resulting factory with unit (null).
            /// </summary>
            public override XYRevTransform Invoke(Unit unitVar0) {
                ViewCore<TickDatum> self = this.@this.core;
                return self._mATransSetF.Invoke(self._mAInfo).xyRevTransformFactory.Invoke(null);
            }
        }

        internal class LoupeSetter : FSharpFunc<LoupeType, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            /// <summary>
            /// Stores the new loupe before resetThenRender runs, so the reset and render pass works
            /// with the new value.
            /// </summary>
            public override Unit Invoke(LoupeType l) {
                ViewCore<TickDatum> self = this.@this.core;
                self._loupe = l;
                self.resetThenRender();
                return null;
            }
        }

        internal partial class SetDatumFolder : OptimizedClosures.FSharpFunc<FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>, TickDatum, FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal SetDatumFolder(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Fold step over the nested value map: it passes the accumulated map and one datum to
            /// setDatum and returns the map setDatum produces, so an empty series leaves the
            /// starting map unchanged.
            /// </summary>
            public override FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>> Invoke(FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>> map, TickDatum d) {
                return @this.setDatum(map, d);
            }
        }

        internal class ProcessDataHandler : FSharpFunc<Tuple<int, Trading.Chart.Processor.ProcessType>, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            /// <summary>
            /// Handles a (render target id, process type) message and acts only when a main node
            /// exists and its id matches the target; any other message returns without changing
            /// anything.
            /// </summary>
            public override Unit Invoke(Tuple<int, Trading.Chart.Processor.ProcessType> tupledArg) {
                int renderTargetIndex = tupledArg.Item1;
                Trading.Chart.Processor.ProcessType processType = tupledArg.Item2;
                FSharpOption<SymbolDataNode> mainData = @this.core._mainData;
                // FSharpOption None is null in .NET, so this null check is how the option is
                // tested.
                if (mainData != null) {
                    SymbolDataNode data = mainData.Value;
                    if (data.identifier.id == renderTargetIndex) {
                        Series<TickDatum> ser = Trading.Chart.ProcessorBase.toTickSeriesPair(data.seriesPair).series;
                        // Only ProcData messages change the mapper and value map, but
                        // SetDataStateIfNeedBe below still runs for any message aimed at the main
                        // node.
                        Trading.Chart.Processor.ProcessType.ProcData procData = processType as Trading.Chart.Processor.ProcessType.ProcData;
                        if (procData != null) {
                            switch (procData.item.Tag) {
                                // Tags 0 and 3 rebuild everything from the whole series.
                                case 0:
                                case 3:
                                    FixTimeMapper mapper = @this._mapper;
                                    // Re-initialises the mapper with its own current margin count,
                                    // bar type and session info, clearing its time state before
                                    // all times are set again.
                                    mapper.init(mapper._marginCnt, mapper._barType, mapper._sessionInfo);
                                    // Collects each datum's realTime in series order; for a series
                                    // of three ticks this gives a three-element array passed to
                                    // setTimeAll.
                                    DateTime[] times = ArrayModule.Map(FSharpFunc<TickDatum, DateTime>.FromConverter(t => t.realTime), ser._values.ToArray());
                                    @this._mapper.setTimeAll(times);
                                    // Folds every datum into a map that starts empty, so earlier
                                    // contents of _valueDic are dropped, and then trims the result
                                    // with discardOldDic before storing it.
                                    @this._valueDic = @this.discardOldDic<FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>(ArrayModule.Fold<TickDatum, FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>>(new SetDatumFolder(@this), MapModule.Empty<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>(), ser._values.ToArray()));
                                    break;
                                // Tag 2 is incremental: only ser.item(0) is added, in the same
                                // order as the rebuild, time first and then the datum.
                                case 2:
                                    // An empty series would make item(0) invalid, so it is
                                    // skipped.
                                    if (ser.count() > 0) {
                                        @this._mapper.setTime(ser.item(0).realTime);
                                        // Starts from the current _valueDic, unlike the rebuild,
                                        // so earlier entries are kept until discardOldDic trims
                                        // them.
                                        FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>> processed = @this.setDatum(@this._valueDic, ser.item(0));
                                        @this._valueDic = @this.discardOldDic<FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>(processed);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Runs after any update of the map, so the core's data state is decided
                        // from the new contents.
                        @this.core.SetDataStateIfNeedBe();
                        return null;
                    }
                }
                return null;
            }
        }

        internal class MinMaxRefreshHandler : FSharpFunc<Unit, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public override Unit Invoke(Unit _arg3) {
                // Recomputes main and sub min/max values before asking for a render, so the redraw
                // uses the new range.
                @this.core.calcMinMax_MainSub();
                @this.core.raiseRender(false);
                return null;
            }
        }

        internal class ViewportSetupHandler : FSharpFunc<Unit, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public override Unit Invoke(Unit _arg4) {
                // Rebuilds the view's viewport through setVPort.
                @this.setVPort();
                return null;
            }
        }

        internal class ReLayoutHandler : FSharpFunc<Unit, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public override Unit Invoke(Unit unitVar0) {
                // Lays out the core first, then runs doAfterLayout, which follows the finished
                // layout.
                @this.core.reLayout();
                @this.doAfterLayout();
                return null;
            }
        }

        /// <summary>
        /// Adapts the move-Y min/max handler's Render method into a function that takes a graphics
        /// context.
        /// </summary>
        internal class MoveYMinMaxRenderer : FSharpFunc<IGraphics, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MoveYMinMaxPtHandlerSrc<TickDatum> objectArg;
            internal MoveYMinMaxRenderer(MoveYMinMaxPtHandlerSrc<TickDatum> objectArg) {
                this.objectArg = objectArg;
            }
            public override Unit Invoke(IGraphics arg00) {
                this.objectArg.Render(arg00);
                return null;
            }
        }

        /// <summary>
        /// Adapts the loupe handler's Render method into a function that takes a graphics context.
        /// </summary>
        internal class LoupeRenderer : FSharpFunc<IGraphics, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public LoupeHandlerSrc objectArg;
            internal LoupeRenderer(LoupeHandlerSrc objectArg) {
                this.objectArg = objectArg;
            }
            public override Unit Invoke(IGraphics arg00) {
                this.objectArg.Render(arg00);
                return null;
            }
        }

        internal class RendererComposer : FSharpFunc<IGraphics, Unit> {
            public TickView @this;
            internal RendererComposer(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Calls setDrawXSubParam before every render pass, ahead of the core renderer.
            /// </summary>
            public override Unit Invoke(IGraphics g) {
                this.@this.setDrawXSubParam();
                FSharpFunc<FSharpList<FSharpFunc<IGraphics, Unit>>, FSharpFunc<FSharpList<FSharpFunc<IGraphics, Unit>>, FSharpFunc<IGraphics, Unit>>> renderer = this.@this.core.Renderer;
                // Overlays given as the second renderer list: the move-Y min/max handler first,
                // then the loupe handler.
                FSharpList<FSharpFunc<IGraphics, Unit>> extraRenderers =
                    FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new MoveYMinMaxRenderer(this.@this._moveYMinMaxPMH),
                        FSharpList<FSharpFunc<IGraphics, Unit>>.Cons(new LoupeRenderer(this.@this._loupeMH), FSharpList<FSharpFunc<IGraphics, Unit>>.Empty));
                // Applies the core's curried renderer to an empty first list, the overlay list and
                // the graphics context in one call.
                return FSharpFunc<FSharpList<FSharpFunc<IGraphics, Unit>>, FSharpList<FSharpFunc<IGraphics, Unit>>>.InvokeFast<IGraphics, Unit>(renderer, FSharpList<FSharpFunc<IGraphics, Unit>>.Empty, extraRenderers, g);
            }
        }

        internal class AfterBaseDatePredicate : FSharpFunc<AbsolutePoint, bool> {
            public DateTime baseDt;
            internal AfterBaseDatePredicate(DateTime baseDt) {
                this.baseDt = baseDt;
            }
            /// <summary>
            /// Only time-series X positions can pass, and the comparison is inclusive: with a base
            /// of 09:00, a point at 09:00 is kept and one at 08:59 is not. Any other AbsoluteX kind
            /// returns false.
            /// </summary>
            public override bool Invoke(AbsolutePoint pt) {
                AbsoluteX.TimeSeriesAbsoluteX timeSeriesX = pt.X as AbsoluteX.TimeSeriesAbsoluteX;
                if (timeSeriesX != null) {
                    return this.baseDt <= timeSeriesX.item1;
                }
                else {
                    return false;
                }
            }
        }

        internal class SessionRangeStartSelector : FSharpFunc<Trading.Chart.MapperLib.SessionRange, DateTime> {
            internal SessionRangeStartSelector() {
            }
            /// <summary>
            /// Selects the start time of a session range.
            /// </summary>
            public override DateTime Invoke(Trading.Chart.MapperLib.SessionRange sr) {
                return sr.fromTime;
            }
        }

        internal class SessionRangeListSelector : FSharpFunc<Tuple<int, FSharpList<Trading.Chart.MapperLib.SessionRange>>, FSharpList<Trading.Chart.MapperLib.SessionRange>> {
            internal SessionRangeListSelector() {
            }
            /// <summary>
            /// Returns the list part of an (int, session range list) pair and drops the int.
            /// </summary>
            public override FSharpList<Trading.Chart.MapperLib.SessionRange> Invoke(Tuple<int, FSharpList<Trading.Chart.MapperLib.SessionRange>> tuple) {
                return tuple.Item2;
            }
        }

        internal partial class ValueDicGetter : FSharpFunc<Unit, FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal ValueDicGetter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Returns _valueDic as it is at call time, so renderers see every map that
            /// ProcessDataHandler stores later.
            /// </summary>
            public override FSharpMap<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>> Invoke(Unit unitVar0) {
                return @this._valueDic;
            }
        }

        internal partial class NodeIndexToInterMapper : FSharpFunc<int, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public SymbolDataNode node;
            internal NodeIndexToInterMapper(TickView @this, SymbolDataNode node)
            {
                this.@this = @this;
                this.node = node;
            }
            /// <summary>
            /// Converts a data index of the captured node to an x inter value through the view's
            /// nodeToIndToInter.
            /// </summary>
            public override double Invoke(int ind) {
                return @this.nodeToIndToInter(node, ind);
            }
        }

        internal partial class PlotGetter : FSharpFunc<Unit, TickDataPlot> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal PlotGetter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Returns the view's current _plot each time it is invoked.
            /// </summary>
            public override TickDataPlot Invoke(Unit unitVar0) {
                return @this._plot;
            }
        }

        internal class TickDataRendererFactory : OptimizedClosures.FSharpFunc<SymbolDataNode, bool, INodeRenderer> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal TickDataRendererFactory(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// The asMain flag is ignored: every node gets a TickDataRenderer wired to getters for
            /// the value map, the node's index-to-x conversion and the plot, and not to snapshots
            /// of them.
            /// </summary>
            public override INodeRenderer Invoke(SymbolDataNode node, bool asMain) {
                return (INodeRenderer) new TickViewLib.TickDataRenderer(new ValueDicGetter(@this), new NodeIndexToInterMapper(@this, node), new PlotGetter(@this));
            }
        }

        internal class NodeToInterConverter : OptimizedClosures.FSharpFunc<SymbolDataNode, int, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal NodeToInterConverter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Two-argument form of nodeToIndToInter, taking the node with each call instead of
            /// capturing it.
            /// </summary>
            public override double Invoke(SymbolDataNode d, int ind) {
                return this.@this.nodeToIndToInter(d, ind);
            }
        }

        internal class TimeToInterNotImplemented : FSharpFunc<DateTime, double> {
            internal TimeToInterNotImplemented() {
            }
            /// <summary>
            /// Throws an Exception with a fixed message on every call instead of mapping a time.
            /// </summary>
            public override double Invoke(DateTime _arg2) {
                throw new Exception("TickView:TimeToInter isn't implemented");
            }
        }

        internal class InterToTimeConverter : FSharpFunc<double, Tuple<DateTime, double>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FixTimeMapper objectArg;
            internal InterToTimeConverter(FixTimeMapper objectArg) {
                this.objectArg = objectArg;
            }
            /// <summary>
            /// Forwards to the mapper's _toTimeN function, returning its DateTime and double pair
            /// unchanged.
            /// </summary>
            public override Tuple<DateTime, double> Invoke(double arg00) {
                return this.objectArg._toTimeN.Invoke(arg00);
            }
        }

        internal class ViewportGetter : FSharpFunc<Unit, Viewport> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal ViewportGetter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Returns the view's current viewport, read when invoked.
            /// </summary>
            public override Viewport Invoke(Unit unitVar0) {
                return this.@this._vPort;
            }
        }

        internal class AbsoluteToInterMapper : FSharpFunc<AbsoluteX, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IAbXInterMapper objectArg;
            internal AbsoluteToInterMapper(IAbXInterMapper objectArg) {
                this.objectArg = objectArg;
            }
            /// <summary>
            /// Adapts IAbXInterMapper.AbToInter into a function from an absolute X to an inter
            /// value.
            /// </summary>
            public override double Invoke(AbsoluteX arg00) {
                return this.objectArg.AbToInter(arg00);
            }
        }

        internal class InterToAbsoluteMapper : FSharpFunc<double, AbsoluteX> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IAbXInterMapper objectArg;
            internal InterToAbsoluteMapper(IAbXInterMapper objectArg) {
                this.objectArg = objectArg;
            }
            /// <summary>
            /// Adapts IAbXInterMapper.InterToAb, the reverse direction of AbsoluteToInterMapper.
            /// </summary>
            public override AbsoluteX Invoke(double arg00) {
                return this.objectArg.InterToAb(arg00);
            }
        }

        internal class DrawXRenderer : OptimizedClosures.FSharpFunc<XAxisUtil.DrawXPrm, AreaInfo, IGraphics, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal DrawXRenderer(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Three-argument form that forwards the x axis parameters, area info and graphics to
            /// drawXImpl.
            /// </summary>
            public override Unit Invoke(XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g) {
                this.@this.drawXImpl(drawXPrm, aInfo, g);
                return null;
            }
        }

        internal class RangeListGetter : FSharpFunc<Unit, FSharpList<Tuple<double, double>>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal RangeListGetter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Returns the mapper's RangeListRev as it is when invoked.
            /// </summary>
            public override FSharpList<Tuple<double, double>> Invoke(Unit unitVar0) {
                return this.@this._mapper.RangeListRev;
            }
        }

        internal class DrawingItemKeyFactory : FSharpFunc<string, DItemKey> {
            internal DrawingItemKeyFactory() {
            }
            /// <summary>
            /// Builds a DITS key pairing the given string with the fixed second value "TickView",
            /// so two keys from this view differ only by the string.
            /// </summary>
            public override DItemKey Invoke(string str) {
                return DItemKey.NewDITSKey(new DITSKeyValue(str, "TickView"));
            }
        }

        internal class DrawingItemFilter : FSharpFunc<FSharpList<IDrawingItem>, FSharpList<IDrawingItem>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal DrawingItemFilter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Forwards the drawing item list to the view's dItemFilter and returns its result.
            /// </summary>
            public override FSharpList<IDrawingItem> Invoke(FSharpList<IDrawingItem> dItemList) {
                return @this.dItemFilter(dItemList);
            }
        }

        internal partial class NodeIndexConverter : FSharpFunc<int, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public SymbolDataNode node;
            internal NodeIndexConverter(TickView @this, SymbolDataNode node)
            {
                this.@this = @this;
                this.node = node;
            }
            /// <summary>
            /// Same conversion as NodeIndexToInterMapper: an index of the captured node becomes an
            /// x inter value through nodeToIndToInter.
            /// </summary>
            public override double Invoke(int ind) {
                return @this.nodeToIndToInter(node, ind);
            }
        }

        internal partial class TimeToInterConverter : FSharpFunc<DateTime, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal TimeToInterConverter(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Converts a time to an x inter value through the view's toInter.
            /// </summary>
            public override double Invoke(DateTime t) {
                return @this.toInter(t);
            }
        }

        internal class XGridLabelRenderer : FSharpFunc<SymbolDataNode, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            /// <summary>
            /// The x axis parameters, area and graphics are captured once, so a single instance can
            /// be applied to each node in turn during one draw.
            /// </summary>
            public XAxisUtil.DrawXPrm drawXPrm;
            public AreaInfo aInfo;
            public IGraphics g;
            internal XGridLabelRenderer(TickView @this, XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g)
            {
                this.@this = @this;
                this.drawXPrm = drawXPrm;
                this.aInfo = aInfo;
                this.g = g;
            }
            public override Unit Invoke(SymbolDataNode node) {
                // Builds the index-to-x conversion for this node, so grid labels are placed
                // against that node's own data.
                FSharpFunc<int, double> nodeToX = new NodeIndexConverter(@this, node);
                // Unpacks the stored five-part sub-parameter: a list of (time, flag) pairs, a list
                // of times and three time formatters, passed on in that order.
                Tuple<FSharpList<Tuple<DateTime, bool>>, FSharpList<DateTime>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>, FSharpFunc<DateTime, string>> tupledArg = @this._drawXSubParam;
                // Reading lazyCore.Value forces the core to be created if it does not exist yet,
                // and the style is taken from it.
                XAxisUtil.renderXGridLabel(drawXPrm, aInfo, g, tupledArg.Item1, tupledArg.Item2, tupledArg.Item3, tupledArg.Item4, tupledArg.Item5, nodeToX, new TimeToInterConverter(@this), @this.uiIntera, @this.lazyCore.Value._style, false);
                return null;
            }
        }

        internal class KeyValueToTuple<a> : FSharpFunc<KeyValuePair<int, a>, Tuple<int, a>> {
            internal KeyValueToTuple() {
            }
            /// <summary>
            /// Turns a map entry into an (int key, value) tuple.
            /// </summary>
            public override Tuple<int, a> Invoke(KeyValuePair<int, a> kv) {
                return new Tuple<int, a>(kv.Key, kv.Value);
            }
        }

        internal class NegatedKeySelector<a> : FSharpFunc<KeyValuePair<int, a>, int> {
            internal NegatedKeySelector() {
            }
            /// <summary>
            /// Negates the key so that ordering by this value ascending puts larger keys first, for
            /// example keys 1, 3 and 2 sort as 3, 2, 1. In an unchecked context, int.MinValue
            /// negates to itself.
            /// </summary>
            public override int Invoke(KeyValuePair<int, a> kv) {
                return -(kv.Key);
            }
        }

        internal class TimeToInterMapper : FSharpFunc<DateTime, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            internal TimeToInterMapper(TickView @this)
            {
                this.@this = @this;
            }
            /// <summary>
            /// Converts a time to an x inter value through toInter, the same conversion as
            /// TimeToInterConverter.
            /// </summary>
            public override double Invoke(DateTime t) {
                return @this.toInter(t);
            }
        }

        internal class HourLabelFormatter : FSharpFunc<DateTime, string> {
            internal HourLabelFormatter() {
            }
            /// <summary>
            /// Formats only the hour without padding, so 09:30 becomes "9" and 23:05 becomes "23".
            /// </summary>
            public override string Invoke(DateTime t) {
                return t.Hour.ToString();
            }
        }

        internal class HourTextFormatter : FSharpFunc<DateTime, string> {
            internal HourTextFormatter() {
            }
            /// <summary>
            /// Same output as HourLabelFormatter: the bare hour number from 0 to 23.
            /// </summary>
            public override string Invoke(DateTime t) {
                return t.Hour.ToString();
            }
        }

        internal class HourStringFormatter : FSharpFunc<DateTime, string> {
            internal HourStringFormatter() {
            }
            /// <summary>
            /// Same output as HourLabelFormatter: the bare hour number from 0 to 23.
            /// </summary>
            public override string Invoke(DateTime t) {
                return t.Hour.ToString();
            }
        }

        internal class ChDatumValueSelector : FSharpFunc<KeyValuePair<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>, Tuple<TypedValue, FSharpOption<int>>> {
            public SymbolDataNode d;
            internal ChDatumValueSelector(SymbolDataNode d) {
                this.d = d;
            }
            /// <summary>
            /// Keeps only the OHLC of the entry, converted by ToChDatum, and pairs it with the
            /// node's optional decimal count; the double key and the set of doubles are dropped.
            /// </summary>
            public override Tuple<TypedValue, FSharpOption<int>> Invoke(KeyValuePair<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>> kv) {
                return new Tuple<TypedValue, FSharpOption<int>>(TypedValue.NewChDatumValue(ToChDatum(kv.Value.Item1)), d.symbolDetail.decimalOpt);
            }
        }

        internal class XInterRangeFilter : FSharpFunc<KeyValuePair<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>, bool> {
            public double xInter;
            internal XInterRangeFilter(double xInter) {
                this.xInter = xInter;
            }
            /// <summary>
            /// Keeps entries whose double key lies within 0.5 of xInter; for xInter 12 that is keys
            /// from 11.5 to 12.5, and inRange decides whether the ends count.
            /// </summary>
            public override bool Invoke(KeyValuePair<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>> kv) {
                return Trading.Chart.Utils.inRange<double>(this.xInter - 0.5, this.xInter + 0.5, kv.Key);
            }
        }

        internal class MapValueSelector : FSharpFunc<KeyValuePair<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>>, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>> {
            internal MapValueSelector() {
            }
            public override FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>> Invoke(KeyValuePair<int, FSharpMap<double, Tuple<TickViewLib.OHLC, FSharpSet<double>>>> kv) {
                // Drops the int key and returns the inner map keyed by double.
                return kv.Value;
            }
        }

        internal class NodeLevelToInterConverter : FSharpFunc<int, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TickView @this;
            public SymbolDataNode d;
            internal NodeLevelToInterConverter(TickView @this, SymbolDataNode d)
            {
                this.@this = @this;
                this.d = d;
            }
            /// <summary>
            /// Converts an index of the captured node to an x inter value through nodeToIndToInter.
            /// </summary>
            public override double Invoke(int ind) {
                return @this.nodeToIndToInter(d, ind);
            }
        }

        internal class IdentityConverter : FSharpFunc<double, double> {
            internal IdentityConverter() {
            }
            /// <summary>
            /// Returns its input unchanged, for callers that need an x conversion which leaves
            /// values as they are.
            /// </summary>
            public override double Invoke(double x) {
                return x;
            }
        }
    }
}
