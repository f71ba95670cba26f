/*
 * Closure objects that let a tick-by-tick chart view fill F#-style function slots with its own
 * behaviour. Most are small FSharpFunc subclasses that capture a TByTView (as @this), a node or a
 * few values, and forward Invoke to a view member; the rest return constants or do nothing.
 * TickDataRenderer takes a node's tick series and supplies both the price range for a visible span
 * and a deferred draw closure. ProcessEventHandler and AppendRenderHandler share the view's
 * _onAppend flag: the first raises it when data is appended, the second consumes it before
 * re-rendering. XLabelClosure and DayGridClosure are fold steps that carry state from one tick
 * index to the next while drawing x-axis labels and day grid lines.
 */
using MisaNo;
using MisaNo.SeriesData;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Trading.Chart;
using static Trading.Chart.BaseTypes;
using Trading.SeriesData;

namespace Trading.Chart
{
    [ReflectedDefinition]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class TByTViewLib
    {
        /// <summary>
        /// Predicate that is true for values at or below minV, so 5 passes with minV = 5 and 6 does
        /// not.
        /// </summary>
        internal class MinValueFilter : FSharpFunc<int, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int minV;

            internal MinValueFilter(int minV)
            {
                this.minV = minV;
            }

            public override bool Invoke(int v)
            {
                return v <= minV;
            }
        }

        internal class MaxValueFilter : FSharpFunc<int, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int maxV;

            internal MaxValueFilter(int maxV)
            {
                this.maxV = maxV;
            }

            public override bool Invoke(int v)
            {
                // Inclusive bound: with maxV = 10 both 10 and 11 pass, 9 does not.
                return maxV <= v;
            }
        }

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class TickDataRenderer : BaseTypes.INodeRenderer
        {
            /// <summary>
            /// Called at draw time, not at construction, so each render uses whatever plot the view
            /// holds at that moment.
            /// </summary>
            internal FSharpFunc<Unit, TByTPlot> plotF;

            /// <summary>
            /// Converts a series index to the x coordinate used for range filtering and drawing.
            /// </summary>
            internal FSharpFunc<int, double> indToInter;

            internal Series<TickDatum> SeriesSource;
            internal TickDataRenderer(SymbolDataNode node, FSharpFunc<int, double> indToInter, FSharpFunc<Unit, TByTPlot> plotF)
            {
                this.plotF = plotF;
                this.indToInter = indToInter;
                // The series is taken once from the node's series pair when the renderer is built
                // and is shared by every closure that ToRender returns.
                this.SeriesSource = ProcessorBase.toTickSeriesPair(node.seriesPair).series;
            }

            Tuple<double, double> BaseTypes.INodeRenderer.CalcMinMax(Tuple<double, double> fromTo)
            {
                // Price range over the from..to span: every tick is mapped to a (price, price)
                // pair, and indToInter places each index on the same axis as the span bounds.
                return Utils.calcMinMax<TickDatum, double>(SeriesSource, fromTo.Item1, fromTo.Item2, new TickToTupleMapper(), indToInter);
            }

            [CompilationArgumentCounts(new int[] { 1, 1 })]
            FSharpFunc<IGraphics, Unit> INodeRenderer.ToRender(XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF)
            {
                // Returns a closure rather than drawing now; the from/to range is read through
                // fromToF only when the closure runs, so it reflects the viewport at paint time.
                return new RenderTickClosure(this, trans, fromToF);
            }
        }

        internal partial class TickToTupleMapper : FSharpFunc<TickDatum, Tuple<double, double>>
        {
            internal TickToTupleMapper()
            {
            }

            /// <summary>A tick's single price is both its min and its max.</summary>
            public override Tuple<double, double> Invoke(TickDatum d)
            {
                return new Tuple<double, double>(d.price, d.price);
            }
        }

        internal partial class RenderTickClosure : FSharpFunc<IGraphics, Unit>
        {
            public TickDataRenderer @this;

            public XYTransform trans;

            public FSharpFunc<Unit, Tuple<double, double>> fromToF;
            internal RenderTickClosure(TickDataRenderer @this, XYTransform trans, FSharpFunc<Unit, Tuple<double, double>> fromToF)
            {
                this.@this = @this;
                this.trans = trans;
                this.fromToF = fromToF;
            }

            public override Unit Invoke(IGraphics g)
            {
                // Passes the whole series plus the transform and range getter; renderTick decides
                // which ticks fall inside the range.
                TByTViewLib.renderTick(g, @this.SeriesSource, @this.indToInter, trans, @this.plotF.Invoke(null), fromToF);
                return null;
            }
        }
    }
}

namespace App.Charting
{
    internal static partial class TByTClosureFactory
    {
        internal class WhiteColorProvider : FSharpFunc<Unit, Color>
        {
            internal WhiteColorProvider()
            {
            }

            public override Color Invoke(Unit _arg1)
            {
                // All four channels are 255, so the colour is opaque white whatever their order.
                return new Color(255, 255, 255, 255);
            }
        }

        internal class ViewCoreProvider : FSharpFunc<Unit, ViewCore<TickDatum>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            public override ViewCore<TickDatum> Invoke(Unit a)
            {
                return @this._vCore();
            }
        }

        internal class IndexedCbaMapper : OptimizedClosures.FSharpFunc<int, TickDatum, Tuple<double, double>>
        {
            internal IndexedCbaMapper()
            {
            }

            /// <summary>
            /// Two-argument form so ArrayModule.MapIndexed can call it directly; the x value is the
            /// tick's array position, not its time.
            /// </summary>
            public override Tuple<double, double> Invoke(int i, TickDatum datum)
            {
                // Example: index 3 with price 101.25 gives (3.0, 101.25).
                return new Tuple<double, double>(i, datum.price);
            }
        }

        internal class MainDataPointsProvider : FSharpFunc<Unit, Tuple<double, double>[]>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            public override Tuple<double, double>[] Invoke(Unit unitVar0)
            {
                FSharpOption<SymbolDataNode> _mainData = @this.CoreView._mainData;
                // A null FSharpOption is None, meaning the view has no main data yet.
                if (_mainData != null)
                {
                    SymbolDataNode value = _mainData.Value;
                    Series<TickDatum> series = ProcessorBase.toTickSeriesPair(value.seriesPair).series;
                    FSharpFunc<int, FSharpFunc<TickDatum, Tuple<double, double>>> mapping = new IndexedCbaMapper();
                    // Yields one (index, price) point per tick in series order, so the points for
                    // prices [10.5, 10.6] are [(0, 10.5), (1, 10.6)].
                    return ArrayModule.MapIndexed<TickDatum, Tuple<double, double>>(mapping, series._values.ToArray());
                }
                // With no main data, callers get an empty array rather than null.
                return new Tuple<double, double>[0];
            }
        }

        internal class EmptyOptionalDoubleProvider : FSharpFunc<Unit, FSharpOption<double>>
        {
            internal EmptyOptionalDoubleProvider()
            {
            }

            public override FSharpOption<double> Invoke(Unit unitVar0)
            {
                // Null is how None is represented for FSharpOption, so callers see "no value".
                return null;
            }
        }

        internal class DoubleSink : FSharpFunc<double, Unit>
        {
            internal DoubleSink()
            {
            }

            public override Unit Invoke(double _arg3)
            {
                return null;
            }
        }

        internal class UnitNoOp : FSharpFunc<Unit, Unit>
        {
            internal UnitNoOp()
            {
            }

            public override Unit Invoke(Unit unitVar0)
            {
                return null;
            }
        }

        internal class EmptyStringProvider : FSharpFunc<Unit, string>
        {
            internal EmptyStringProvider()
            {
            }

            public override string Invoke(Unit unitVar0)
            {
                return "";
            }
        }

        internal class FalseProvider : FSharpFunc<Unit, bool>
        {
            internal FalseProvider()
            {
            }

            public override bool Invoke(Unit unitVar0)
            {
                return false;
            }
        }

        internal class ProcessEventHandler : FSharpFunc<Tuple<int, Processor.ProcessType>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            /// <summary>
            /// Only ProcData events change the view; every other ProcessType, and the integer in
            /// the tuple, are ignored and the handler returns unit.
            /// </summary>
            public override Unit Invoke(Tuple<int, Processor.ProcessType> tupledArg)
            {
                Processor.ProcessType processType = tupledArg.Item2;
                if (processType is Processor.ProcessType.ProcData)
                {
                    Processor.ProcessType.ProcData procData = (Processor.ProcessType.ProcData)processType;
                    Processor.ProcessDataType item = procData.item;
                    switch (item.Tag)
                    {
                        // Resets the viewport to span index 0 through the view's current xMax.
                        case 0:
                        {
                            double xmax = @this.xMax();
                            @this._vpSet.SetOnInitial(0d, xmax);
                            break;
                        }
                        case 1:
                        // These tags need no viewport change but still reach SetDataStateIfNeedBe
                        // below.
                        case 4:
                        {
                            break;
                        }
                        case 2:
                        {
                            // Only raises a flag; the viewport is adjusted later in
                            // AppendRenderHandler, on the next render callback.
                            @this._onAppend = true;
                            break;
                        }
                        case 3:
                        {
                            // The drawing-item index keys are shifted by the shrink count before
                            // the viewport is recomputed, so the items keep pointing at the same
                            // ticks once the leading data is gone.
                            Processor.ProcessDataType.ProcShrink procShrink = (Processor.ProcessDataType.ProcShrink)item;
                            int _shrinkCnt = procShrink._shrinkCnt;
                            @this.CoreView._dItemFacade.ShrinkIndKey(_shrinkCnt);
                            double xmax2 = @this.xMax();
                            // The shrink count is passed as well, so the viewport set can move its
                            // range by the number of removed ticks.
                            @this._vpSet.SetOnShrink(0d, xmax2, _shrinkCnt);
                            break;
                        }
                    }
                    // Runs after every ProcData tag, including those that do nothing in the
                    // switch.
                    @this.CoreView.SetDataStateIfNeedBe();
                }
                return null;
            }
        }

        internal class AppendRenderHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            public override Unit Invoke(Unit _arg4)
            {
                // The flag set by ProcessEventHandler makes the append adjustment happen once per
                // append, on the following render.
                if (@this._onAppend)
                {
                    double xmax = @this.xMax();
                    @this._vpSet.SetOnAppend(0d, xmax);
                    // Cleared so that later renders without new data leave the viewport alone.
                    @this._onAppend = false;
                }
                // Set on every call, whether or not data was appended, so the next render
                // recomputes the y range.
                @this.CoreView._needCalcMinMax = true;
                @this.CoreView.raiseRender(false);
                return null;
            }
        }

        internal class NodeIndexToInterMapper : OptimizedClosures.FSharpFunc<SymbolDataNode, int, double>
        {
            public TByTView @this;
            internal NodeIndexToInterMapper(TByTView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Uncurried two-argument form of the view's node-to-x mapping, which saves building an
            /// intermediate closure per call.
            /// </summary>
            public override double Invoke(SymbolDataNode d, int ind)
            {
                return @this.nodeToIndToInter(d, ind);
            }
        }

        internal class RenderPipeline : FSharpFunc<IGraphics, Unit>
        {
            public TByTView @this;
            internal RenderPipeline(TByTView @this)
            {
                this.@this = @this;
            }

            public override Unit Invoke(IGraphics g)
            {
                // Calls the core renderer as a curried function of three arguments (pre-render
                // list, post-render list, graphics) in one step; the lists are read from _sVCommon
                // on each paint.
                return FSharpFunc<FSharpList<FSharpFunc<IGraphics, Unit>>, FSharpList<FSharpFunc<IGraphics, Unit>>>.InvokeFast<IGraphics, Unit>(@this.CoreView.Renderer,
                    @this._sVCommon.PreRender,
                    @this._sVCommon.PostRender, g);
            }
        }

        internal class TickDatumToTypedValue : FSharpFunc<TickDatum, TypedValue>
        {
            internal TickDatumToTypedValue()
            {
            }

            public override TypedValue Invoke(TickDatum arg0)
            {
                return TypedValue.NewTickDatumValue(arg0);
            }
        }

        internal partial class NodeIndToInterClosure : FSharpFunc<int, double>
        {
            public TByTView @this;

            /// <summary>
            /// The node is fixed at construction, turning the view's two-argument mapping into an
            /// index-only function for that node.
            /// </summary>
            public SymbolDataNode Node;
            internal NodeIndToInterClosure(TByTView @this, SymbolDataNode Node)
            {
                this.@this = @this;
                this.Node = Node;
            }

            public override double Invoke(int ind)
            {
                return @this.nodeToIndToInter(Node, ind);
            }
        }

        internal class NodeToSeriesTuple : FSharpFunc<SymbolDataNode, Tuple<SymbolDataNode, FSharpFunc<TickDatum, TypedValue>, Series<TickDatum>, FSharpFunc<int, double>>>
        {
            public TByTView @this;
            internal NodeToSeriesTuple(TByTView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Packs everything needed to read a node's ticks: the node, a converter to TypedValue,
            /// its tick series and an index-to-x function bound to that node.
            /// </summary>
            public override Tuple<SymbolDataNode, FSharpFunc<TickDatum, TypedValue>, Series<TickDatum>, FSharpFunc<int, double>> Invoke(SymbolDataNode d)
            {
                FSharpFunc<TickDatum, TypedValue> toTypedValue = new TickDatumToTypedValue();
                FSharpFunc<int, double> indToInter = new NodeIndToInterClosure(this.@this, d);

                return new Tuple<SymbolDataNode, FSharpFunc<TickDatum, TypedValue>, Series<TickDatum>, FSharpFunc<int, double>>(d, toTypedValue,
                    ProcessorBase.toTickSeriesPair(d.seriesPair).series, indToInter);
            }
        }

        internal class SameDayPointFilter : FSharpFunc<AbsolutePoint, bool>
        {
            public int curSDay;

            internal SameDayPointFilter(int curSDay)
            {
                this.curSDay = curSDay;
            }

            /// <summary>
            /// Only index-based x positions are checked; the point passes when its second item
            /// equals the captured day number.
            /// </summary>
            public override bool Invoke(AbsolutePoint pt)
            {
                AbsoluteX absoluteX = pt.X;
                if (absoluteX is AbsoluteX.IndexAbsoluteX)
                {
                    AbsoluteX.IndexAbsoluteX indAbX = (AbsoluteX.IndexAbsoluteX)absoluteX;
                    return indAbX.item2 == curSDay;
                }
                // Any other kind of x position is rejected, so such points never count as the
                // current day.
                return false;
            }
        }

        internal partial class NodeIndexInterpolator : FSharpFunc<int, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            public SymbolDataNode node;
            internal NodeIndexInterpolator(TByTView @this, SymbolDataNode node)
            {
                this.@this = @this;
                this.node = node;
            }

            public override double Invoke(int ind)
            {
                return @this.nodeToIndToInter(node, ind);
            }
        }

        internal partial class PlotProvider : FSharpFunc<Unit, TByTPlot>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;
            internal PlotProvider(TByTView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Reads the field on each call, so a plot replaced on the view is seen by renderers
            /// built earlier.
            /// </summary>
            public override TByTPlot Invoke(Unit unitVar0)
            {
                return @this._plot;
            }
        }

        internal class TickRendererFactory : OptimizedClosures.FSharpFunc<SymbolDataNode, bool, INodeRenderer>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;
            internal TickRendererFactory(TByTView @this)
            {
                this.@this = @this;
            }

            public override INodeRenderer Invoke(SymbolDataNode node, bool asMain)
            {
                // Every renderer gets its own interpolator bound to its node but shares the view
                // through PlotProvider; the asMain argument is not used here.
                return new TByTViewLib.TickDataRenderer(node, new NodeIndexInterpolator(this.@this, node), new PlotProvider(this.@this));
            }
        }

        internal class NodeInterpolator : OptimizedClosures.FSharpFunc<SymbolDataNode, int, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;
            internal NodeInterpolator(TByTView @this)
            {
                this.@this = @this;
            }

            public override double Invoke(SymbolDataNode d, int ind)
            {
                return @this.nodeToIndToInter(d, ind);
            }
        }

        internal class TimeToInterNotImplemented : FSharpFunc<DateTime, double>
        {
            internal TimeToInterNotImplemented()
            {
            }

            public override double Invoke(DateTime _arg2)
            {
                throw new Exception("TByTView:TimeToInter isn't implemented");
            }
        }

        internal class DateTimeMinTupleMapper : FSharpFunc<double, Tuple<DateTime, double>>
        {
            internal DateTimeMinTupleMapper()
            {
            }

            /// <summary>
            /// The input is ignored and every value maps to the same (dateTimeMin, 0) pair.
            /// </summary>
            public override Tuple<DateTime, double> Invoke(double i)
            {
                return new Tuple<DateTime, double>(JsOverride.dateTimeMin, 0d);
            }
        }

        internal class ViewportProvider : FSharpFunc<Unit, Viewport>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;
            internal ViewportProvider(TByTView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Returns the viewport current at call time, not the one present when the closure was
            /// made.
            /// </summary>
            public override Viewport Invoke(Unit unitVar0)
            {
                return @this._vpSet.curViewport();
            }
        }

        internal class AbsoluteXToInter : FSharpFunc<AbsoluteX, double>
        {
            internal AbsoluteXToInter()
            {
            }

            public override double Invoke(AbsoluteX abX)
            {
                return Utils.indAbToInter(abX);
            }
        }

        internal class InterToAbsoluteX : FSharpFunc<double, AbsoluteX>
        {
            internal InterToAbsoluteX()
            {
            }

            public override AbsoluteX Invoke(double i)
            {
                // The day is read from the environment's reference cell on every call, so the
                // result carries the system day at conversion time, matching what
                // SameDayPointFilter compares against.
                return AbsoluteX.NewIndAbX(i, Trading.Chart.Environment._systemDayF.contents.Invoke(null));
            }
        }

        internal class DrawXAdapter : OptimizedClosures.FSharpFunc<XAxisUtil.DrawXPrm, AreaInfo, IGraphics, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;
            internal DrawXAdapter(TByTView @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// Adapts the three-argument delegate to the view's drawXImpl and returns unit.
            /// </summary>
            public override Unit Invoke(XAxisUtil.DrawXPrm drawXPrm, AreaInfo aInfo, IGraphics g)
            {
                @this.drawXImpl(drawXPrm, aInfo, g);
                return null;
            }
        }

        internal class EmptyTupleListProvider : FSharpFunc<Unit, FSharpList<Tuple<double, double>>>
        {
            internal EmptyTupleListProvider()
            {
            }

            public override FSharpList<Tuple<double, double>> Invoke(Unit unitVar0)
            {
                return FSharpList<Tuple<double, double>>.Empty;
            }
        }

        internal class IndKeyFactory : FSharpFunc<string, DItemKey>
        {
            internal IndKeyFactory()
            {
            }

            public override DItemKey Invoke(string str)
            {
                // Each key combines the given string with the literal view tag and the Tick data
                // type.
                return DItemKey.NewDIIndKey(new DIIndKeyValue(str, "TByTView", DataType.Tick));
            }
        }

        internal class DrawingItemFilter : FSharpFunc<FSharpList<IDrawingItem>, FSharpList<IDrawingItem>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;
            internal DrawingItemFilter(TByTView @this)
            {
                this.@this = @this;
            }

            public override FSharpList<IDrawingItem> Invoke(FSharpList<IDrawingItem> dItemList)
            {
                return @this.dItemFilter(dItemList);
            }
        }

        internal class XLabelClosure : OptimizedClosures.FSharpFunc<double, int, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            public XAxisUtil.DrawXPrm drawXPrm;

            public AreaInfo aInfo;

            public IGraphics g;

            public TickDatum[] values;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public XYTransform Transform;

            public Pen belowPen;

            public Pen pen;

            public SolidBrush brush;

            /// <summary>
            /// Fold step over tick indices: l is the accumulated bound that a new label's right
            /// edge must stay left of, i is the tick index, and the return value becomes the bound
            /// for the next step.
            /// </summary>
            public override double Invoke(double l, int i)
            {
                DateTime realTime = values[i].realTime;
                double x = Transform.ctm.Invoke(i);
                // The sub-grid line is drawn at the tick's true x even when no label is drawn or
                // the label is shifted.
                if (this.@this._subGrid)
                {
                    RenderUtil.drawXGridLine(g, aInfo, x, pen);
                }
                // With labels off the bound passes through unchanged, so only grid lines are
                // drawn.
                if (!drawXPrm.showLabels)
                {
                    return l;
                }
                string text = XAxisUtil.ToHourMinuteText(realTime);
                SizeF size = @this.uiIntera.strToSizeFn.Invoke(new Tuple<string, Font>(text,
                    this.@this.LazyCoreView.Value._style.XMainFont));
                double halfWidth = size.Width / 2.0;
                // Clamping keeps a label near the left edge from being cut off: with text 40 wide
                // at x = 10, labelX becomes 20 so its left edge sits at 0.
                double labelX = Math.Max(x, halfWidth);
                // Labels that would overlap the previous one are skipped. Example: x = 100, width
                // 40 gives halfWidth 20, so the label is drawn only if l exceeds 120.
                if (l > labelX + halfWidth)
                {
                    RenderUtil.drawXGridLineBelow(g, aInfo, x, belowPen, 3.0);
                    RenderUtil.drawXLabel(g, text, this.@this.LazyCoreView.Value._style.XMainFont, brush, aInfo, labelX, size, 3.0);
                    // The new bound is the label's left edge less a 5-unit gap: for the example
                    // above, 100 - 20 - 5 = 75.
                    return -5.0 + labelX - halfWidth;
                }
                return l;
            }
        }

        internal class InRangeFilter : FSharpFunc<int, bool>
        {
            public double t;

            public double from;

            internal InRangeFilter(double t, double from)
            {
                this.t = t;
                this.from = from;
            }

            /// <summary>
            /// The int index is widened to double before checking it against the from..t range.
            /// </summary>
            public override bool Invoke(int x)
            {
                return Utils.inRange<double>(from, t, x);
            }
        }

        internal class DayGridClosure : OptimizedClosures.FSharpFunc<int, int, int>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TByTView @this;

            public AreaInfo aInfo;

            public IGraphics g;

            public TickDatum[] values;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public XYTransform Transform;

            public double t;

            public double from;

            public Pen dPen;

            /// <summary>
            /// Fold step: dInt is the date of the previous tick and the return value is this tick's
            /// date, so a line marks the first tick of each new day.
            /// </summary>
            public override int Invoke(int dInt, int i)
            {
                DateTime realTime = values[i].realTime;
                double x = Transform.ctm.Invoke(i);
                int dateInt = XAxisUtil.toDateInt(realTime);
                bool dayChanged;
                if (this.@this._dayGrid)
                {
                    // With the day grid turned off no line is ever drawn, but the date is still
                    // returned so the fold keeps its state.
                    dayChanged = dateInt != dInt;
                }
                else
                {
                    dayChanged = false;
                }
                bool inRange;
                if (dayChanged)
                {
                    // The range test is done only for ticks that start a new day, so lines fall
                    // only inside the from..t span.
                    inRange = Utils.inRange<double>(from, t, i);
                }
                else
                {
                    inRange = false;
                }
                if (inRange)
                {
                    RenderUtil.drawXGridLine(g, aInfo, x, dPen);
                }
                // Always returns this tick's date so the next step compares against it, whether or
                // not a line was drawn.
                return dateInt;
            }
        }

        internal class MaxSerCountReducer : OptimizedClosures.FSharpFunc<double, SymbolDataNode, double>
        {
            internal MaxSerCountReducer()
            {
            }

            public override double Invoke(double maxV, SymbolDataNode node)
            {
                // Keeps the largest last index seen. Example: seed 0 with nodes of 10 and 25 items
                // gives 24; an empty series contributes -1 and leaves the accumulator unchanged.
                return Math.Max(maxV, node.seriesPair.SerCount - 1);
            }
        }
    }
}
