/*
 * Builds and edits chart drawing items: Gann fan and Gann grid factories, an infinite trend line,
 * an infinite horizontal line, and the fields of a parallel line. Each factory takes the second
 * clicked point, snaps it to the nearest candle, maps it back to absolute chart coordinates and
 * returns a new item that shares the factory's first point. ToHandler hit-tests a UI point against
 * an item and, on a hit, returns a handler built from a mover and a list of point getters. The
 * handler's dragger calls the mover to get the new point pair, rebuilds the item and stores it in
 * a shared ref cell, so the getters always read the latest item. The renderers draw each line
 * across the first chart area and then a mark for each getter in the list.
 */
using System;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.OptimizedClosures;
using Microsoft.FSharp.Collections;
using MisaNo.UI.Primitive;
using MisaNo.UI;
using MisaNo.Util;
using static Trading.Chart.BaseTypes;
using Util = MisaNo.Util.Util;
using d = System.Double;

namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        #region GannFan / GannGrid

        internal partial class FiboArcEventSink : FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            /// <summary>
            /// Draws nothing; F# unit is returned as null to interop callers.
            /// </summary>
            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                return null; // Unit
            }
        }

        /// <summary>
        /// Closure that completes a Gann fan once its second point is known; every other input is
        /// captured in the constructor.
        /// </summary>
        internal class GannFanFactory : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            public DashStyle lType;
            public Color col;
            public double width;
            /// <summary>
            /// Passed to the GannFan unchanged; this factory never reads or checks it.
            /// </summary>
            public double[] lines;
            public bool[] sticks;
            public IView view;
            public AbXYTransform xyTrans;
            public AbXYRevTransform revTrans;
            /// <summary>
            /// First point of the fan, passed to the GannFan as is with no snapping here.
            /// </summary>
            public AbsolutePoint revp;
            public MisaNo.Util.Util.Id newId;

            internal GannFanFactory(DashStyle lType, Color col, double width, double[] lines, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, MisaNo.Util.Util.Id newId)
            {
                this.lType = lType;
                this.col = col;
                this.width = width;
                this.lines = lines;
                this.sticks = sticks;
                this.view = view;
                this.xyTrans = xyTrans;
                this.revTrans = revTrans;
                this.revp = revp;
                this.newId = newId;
            }

            /// <summary>
            /// Snaps pt2 to a candle in UI coordinates, then maps it back through revTrans so the
            /// stored point is in absolute X and value units rather than pixels.
            /// </summary>
            public override IDrawingItem Invoke(AbsolutePoint pt2)
            {
                // snap to the nearest candle
                PointF candlePt = getNearCandlePoint(sticks, view, xyTrans, pt2, false);
                // Both axes take two steps, UI to intermediate and then intermediate to absolute;
                // skipping the first step would treat a pixel as an intermediate value.
                AbsoluteX absX = revTrans.interToAbXFn.Invoke(revTrans.xUiToInterFn.Invoke(candlePt.X));
                double absY = revTrans.interToValFn.Invoke(revTrans.yUiToInterFn.Invoke(candlePt.Y));
                AbsolutePoint newPt = new AbsolutePoint(absX, absY);
                // Reuses the preallocated newId, so each factory instance gives the same id to
                // every item it returns.
                return new GannFan(newId, revp, newPt, lType, col, width, lines, view);
            }
        }

        /// <summary>
        /// Draws nothing while a Gann fan is placed; returning null stands for F# unit.
        /// </summary>
        internal class GannFanEventSink : FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            internal GannFanEventSink()
            {
            }

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                return null; // Unit
            }
        }

        /// <summary>
        /// Same flow as GannFanFactory but builds a GannGrid, which takes no line levels.
        /// </summary>
        internal class GannGridFactory : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            public DashStyle lType;
            public Color col;
            public double width;
            public bool[] sticks;
            public IView view;
            public AbXYTransform xyTrans;
            public AbXYRevTransform revTrans;
            public AbsolutePoint revp;
            public MisaNo.Util.Util.Id newId;

            internal GannGridFactory(DashStyle lType, Color col, double width, bool[] sticks, IView view, AbXYTransform xyTrans, AbXYRevTransform revTrans, AbsolutePoint revp, MisaNo.Util.Util.Id newId)
            {
                this.lType = lType;
                this.col = col;
                this.width = width;
                this.sticks = sticks;
                this.view = view;
                this.xyTrans = xyTrans;
                this.revTrans = revTrans;
                this.revp = revp;
                this.newId = newId;
            }

            /// <summary>
            /// Snaps and converts exactly as GannFanFactory.Invoke does before building the grid.
            /// </summary>
            public override IDrawingItem Invoke(AbsolutePoint pt2)
            {
                // snap to the nearest candle
                PointF candlePt = getNearCandlePoint(sticks, view, xyTrans, pt2, false);
                AbsoluteX absX = revTrans.interToAbXFn.Invoke(revTrans.xUiToInterFn.Invoke(candlePt.X));
                double absY = revTrans.interToValFn.Invoke(revTrans.yUiToInterFn.Invoke(candlePt.Y));
                AbsolutePoint newPt = new AbsolutePoint(absX, absY);
                return new GannGrid(newId, revp, newPt, lType, col, width, view);
            }
        }

        /// <summary>
        /// Draws nothing while a Gann grid is placed; returning null stands for F# unit.
        /// </summary>
        internal class GannGridEventSink : FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            internal GannGridEventSink()
            {
            }

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                return null; // Unit
            }
        }

        #endregion

        #region InfiniteTrendLine

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class InfiniteTrendLine : IDrawingItem
        {
            /// <summary>
            /// Id kept unchanged when a drag rebuilds the line, so the rebuilt item stands for the
            /// same drawing.
            /// </summary>
            internal MisaNo.Util.Util.Id dItemId;
            internal double width;
            internal DashStyle lineType;
            /// <summary>
            /// ToString reads pt1 and pt2, while hit-testing, getters and rendering read _pt1 and
            /// _pt2.
            /// </summary>
            internal AbsolutePoint pt1;
            internal AbsolutePoint pt2;
            internal AbsolutePoint _pt1;
            internal AbsolutePoint _pt2;
            /// <summary>
            /// Colour is held as a function, so the colour is read each time it is called rather
            /// than fixed here.
            /// </summary>
            internal FSharpFunc<Unit, Color> _colF;
            internal double _width;
            internal DashStyle _lineType;
            internal IView _view;
            /// <summary>
            /// Formats as "tline:(X,Y)-(X,Y)" from pt1 and pt2; each Y goes through JsOverride.strN
            /// with Some(1), while X is concatenated directly.
            /// </summary>
            public override string ToString()
            {
                return "tline:" +
                    "(" + pt1.X + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y) + ")" + 
                    "-" +
                    "(" + pt2.X + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
            }
            /// <summary>
            /// Hit-tests in this order: the first point, then the second point, then the line body.
            /// The first match wins, so a click near an endpoint resizes instead of moving the
            /// line. Returns None when nothing is hit.
            /// </summary>
            FSharpOption<DItemHandler> IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, PointF pt)
            {
                var @this = this;
                // internal functions...
                var uiPt = uiPtToI(revTrans, pt);
                // Endpoints and the UI point are all converted to intermediate coordinates, so
                // distance checks compare like units.
                var ptt1 = abPtToI(trans, this._pt1);
                var ptt2 = abPtToI(trans, this._pt2);
                // The pixel margin is converted into an intermediate-range tolerance for each
                // axis; Math.Abs keeps it non-negative whichever way an axis runs.
                var marginX = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
                var marginY = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
                // local functions..
                var hItem = new FSharpRef<InfiniteTrendLine>(this);
                FSharpFunc<Unit, AbsolutePoint> ppt1ptf = new FirstPointGetter2(hItem);
                FSharpFunc<Unit, AbsolutePoint> ppt2ptf = new SecondPointGetter2(hItem);
                // match points...
                if (!asItem &&
                    nearPt(marginX, marginY, uiPt.Item1, uiPt.Item2, ptt1.Item1, ptt1.Item2)
                    )
                {
                    // Near the first point and not asItem: TrendLineSecondPointMover swaps the
                    // dragged point in as the new first point and keeps _pt2, and only the first
                    // point's getter is listed, with true.
                    return CreateInfiniteTrendLineHandler(
                            this,
                            hItem,
                            new TrendLineSecondPointMover { @this = this },
                            FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(ppt1ptf, true),
                                FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty)
                            );
                }
                // Endpoint grabs are skipped when asItem is true, so the item can then only be
                // caught by its body.
                if (!asItem && 
                    nearPt(marginX, marginY, uiPt.Item1, uiPt.Item2, ptt2.Item1, ptt2.Item2)
                    )
                {
                    // Near the second point: TrendLineFirstPointMover keeps _pt1 and takes the
                    // dragged point as the second point; only the second point's getter is listed.
                    return CreateInfiniteTrendLineHandler(this,
                        hItem,
                        new TrendLineFirstPointMover { @this = this },
                        FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(ppt2ptf, true),
                            FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty)
                        );
                }
                // Unpacks the intermediate tuples into plain doubles for isOnItem.
                double pt1X = ptt1.Item1, pt1Y = ptt1.Item2, pt2X = ptt2.Item1, pt2Y = ptt2.Item2, ptX = uiPt.Item1, ptY = uiPt.Item2;
                // Body test from isOnItem using both margins and both endpoints; it runs only
                // after both endpoint tests have failed.
                if (@this.isOnItem(
                    marginX, marginY, pt1X, pt1Y, pt2X, pt2Y, ptX, ptY
                    ))
                {
                    // Body drag: both getters are listed with false, and TrendLineBodyMover keeps
                    // the press point and original endpoints so that moveItem can work out the
                    // offset.
                    return CreateInfiniteTrendLineHandler(this,
                        hItem,
                        new TrendLineBodyMover(trans, revTrans, uiPt, ptt1, ptt2),
                        FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(ppt1ptf, false), 
                                FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(ppt2ptf, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty))
                        );
                }
                // Nothing within the margins: the caller gets no handler for this item.
                return FSharpOption<DItemHandler>.None;
            }
        }

        /// <summary>
        /// Reads _pt1 from the ref cell's current contents at call time, not from the item that
        /// existed when the handler was built.
        /// </summary>
        internal class FirstPointGetter2 : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<InfiniteTrendLine> hItem;

            internal FirstPointGetter2(FSharpRef<InfiniteTrendLine> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit u)
            {
                return hItem.contents._pt1;
            }
        }

        /// <summary>
        /// Reads _pt2 through the ref cell, so after a drag it returns the rebuilt line's second
        /// point.
        /// </summary>
        internal class SecondPointGetter2 : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<InfiniteTrendLine> hItem;

            internal SecondPointGetter2(FSharpRef<InfiniteTrendLine> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit u)
            {
                return hItem.contents._pt2;
            }
        }

        /// <summary>
        /// Turns a dragged absolute point into a rebuilt InfiniteTrendLine, then publishes it
        /// through hItem.
        /// </summary>
        internal class InfiniteTrendLineDragger : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            internal InfiniteTrendLineDragger(InfiniteTrendLine @this, FSharpRef<InfiniteTrendLine> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            public InfiniteTrendLine @this;
            public FSharpRef<InfiniteTrendLine> hItem;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {
                var ptt = newPTF.Invoke(abPt);
                var pt2 = ptt.Item2;
                var pt1 = ptt.Item1;
                // Writing hItem.contents must happen before the return so the point getters used
                // for marks see the new points.
                hItem.contents = new InfiniteTrendLine(this.@this.dItemId, pt1, pt2, this.@this.lineType, this.@this._colF, this.@this.width, this.@this._view);
                return hItem.contents; // as IDrawingItem
            }
        }

        /// <summary>
        /// Despite its name, it returns the dragged point as the first point and keeps the current
        /// _pt2; it is used when the first point is grabbed.
        /// </summary>
        internal class TrendLineSecondPointMover : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            public InfiniteTrendLine @this;

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return new Tuple<AbsolutePoint, AbsolutePoint>(abPt, this.@this._pt2);
            }
        }

        /// <summary>
        /// Keeps the current _pt1 and puts the dragged point second; it is used when the second
        /// point is grabbed.
        /// </summary>
        internal class TrendLineFirstPointMover : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            public InfiniteTrendLine @this;

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return new Tuple<AbsolutePoint, AbsolutePoint>(this.@this._pt1, abPt);
            }
        }

        /// <summary>
        /// Body-drag mover; every captured tuple is in intermediate coordinates from the moment of
        /// the press.
        /// </summary>
        internal class TrendLineBodyMover : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            public AbXYTransform trans;
            public AbXYRevTransform revTrans;
            /// <summary>
            /// UI press point converted by uiPtToI; moveItem receives it together with the original
            /// endpoints and the current drag point.
            /// </summary>
            public Tuple<double, double> pt;
            public Tuple<double, double> pt1;
            public Tuple<double, double> pt2;

            internal TrendLineBodyMover(AbXYTransform trans, AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
            {
                this.trans = trans;
                this.revTrans = revTrans;
                this.pt = pt;
                this.pt1 = pt1;
                this.pt2 = pt2;
            }

            /// <summary>
            /// Delegates to moveItem with the original endpoints and press point. The inputs come
            /// from press time, not from the previous drag step.
            /// </summary>
            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return moveItem(trans, revTrans, pt1.Item1, pt1.Item2, pt2.Item1, pt2.Item2, pt.Item1, pt.Item2, abPt);
            }
        }

        #endregion

        #region InfiniteHLine

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class InfiniteHLine : IDrawingItem
        {
            /// <summary>
            /// Same id, style and colour fields as InfiniteTrendLine. Hit-testing and rendering
            /// read only _pt1, and ToString prints pt1 and pt2.
            /// </summary>
            internal MisaNo.Util.Util.Id dItemId;
            internal double width;
            internal DashStyle lineType;
            internal AbsolutePoint pt1;
            internal AbsolutePoint pt2;
            internal FSharpFunc<Unit, Color> _colF;
            internal double _width;
            internal DashStyle _lineType;
            internal IView _view;
            internal AbsolutePoint _pt1;
            /// <summary>
            /// Uses the same "tline:" prefix as InfiniteTrendLine, so the text alone does not tell
            /// a horizontal line from a trend line.
            /// </summary>
            public override string ToString()
            {
                return "tline:" +
                    "(" + pt1.X + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y) + ")" +
                    "-" +
                    "(" + pt2.X + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
            }
            /// <summary>
            /// Only one hit test: the line body near _pt1's level via isOnHLine. asItem is not
            /// checked, so a hit returns a handler in both modes.
            /// </summary>
            FSharpOption<DItemHandler> IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, PointF pt)
            {
                var @this = this;
                // internal functions...
                var uiPt = uiPtToI(revTrans, pt);
                var pttY = abPtToI(trans, _pt1);
                // Despite the name, this tolerance is built from the Y range conversion of margin,
                // because only vertical distance matters for a horizontal line.
                var marginX = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
                // local functions..
                var hItem = new FSharpRef<InfiniteHLine>(this);
                // Getter read through the ref cell, so the mark follows the line after each drag.
                FSharpFunc<Unit, AbsolutePoint> ppt1ptf = new HLinePointGetter(hItem);
                // match points...
                if (@this.isOnHLine<double, double>(marginX, pttY.Item1, pttY.Item2, uiPt.Item1, uiPt.Item2))
                {
                    // One getter with false, and HLineBodyMover moves both points to the drag
                    // point.
                    return CreateInfiniteHLineHandler(
                            this,
                            hItem,
                            new HLineBodyMover(),
                            FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(ppt1ptf, false),
                                FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty)
                            );
                }
                // Outside the vertical margin: no handler for this line.
                return FSharpOption<DItemHandler>.None;
            }
        }

        /// <summary>
        /// Returns _pt1 of the ref cell's current line at call time.
        /// </summary>
        internal class HLinePointGetter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<InfiniteHLine> hItem;

            internal HLinePointGetter(FSharpRef<InfiniteHLine> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit u)
            {
                return hItem.contents._pt1;
            }
        }

        /// <summary>
        /// Same role as InfiniteTrendLineDragger for horizontal lines: it rebuilds from the
        /// original's id and style and stores the result in hItem.
        /// </summary>
        internal class HLineMoveHandler : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            internal HLineMoveHandler(InfiniteHLine @this, FSharpRef<InfiniteHLine> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            public InfiniteHLine @this;
            public FSharpRef<InfiniteHLine> hItem;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {
                var ptt = newPTF.Invoke(abPt);
                var pt2 = ptt.Item2;
                var pt1 = ptt.Item1;
                // Stores before returning so HLinePointGetter sees the new point on the next mark
                // draw.
                hItem.contents = new InfiniteHLine(this.@this.dItemId, pt1, pt2, this.@this.lineType, this.@this._colF, this.@this.width, this.@this._view);
                return hItem.contents; // as IDrawingItem
            }
        }

        /// <summary>
        /// Drag mover for horizontal lines; it needs no captured state.
        /// </summary>
        internal class HLineBodyMover : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            internal HLineBodyMover()
            {
            }

            /// <summary>
            /// Both points become the dragged point. For example, dragging to value 105.0 gives pt1
            /// = pt2 = that point, and the renderer uses only the first one's Y.
            /// </summary>
            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return new Tuple<AbsolutePoint, AbsolutePoint>(abPt, abPt);
            }
        }

        #endregion

        #region drawingFunction

        // g is IGraphics

        internal class PointMarkDrawer4 : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
        {
            /// <summary>
            /// Transform and graphics captured so the instance can be passed to ListModule.Iterate
            /// as a one-argument function.
            /// </summary>
            public AbXYTransform trans;
            public IGraphics g;

            internal PointMarkDrawer4(AbXYTransform trans, IGraphics g)
            {
                this.trans = trans;
                this.g = g;
            }

            /// <summary>
            /// Calls the getter with null (F# unit) to get the current absolute point, then passes
            /// the bool flag on to drawPtMark.
            /// </summary>
            public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> tupleArg)
            {
                FSharpFunc<Unit, AbsolutePoint> absPtf = tupleArg.Item1;
                bool asmark = tupleArg.Item2;
                drawPtMark(g, trans, asmark, absPtf.Invoke(null));
                return null; // Unit
            }
        }

        /// <summary>
        /// Renders the trend line as an infinite line across the first chart area, then the point
        /// marks in ptList.
        /// </summary>
        internal class InfiniteTrendLineSelector : FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            internal InfiniteTrendLineSelector(InfiniteTrendLine @this, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
            {
                this.@this = @this;
                this.ptList = ptList;
            }

            public InfiniteTrendLine @this;
            public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                // draw line
                Tuple<AreaInfo, FSharpList<AreaInfo>, FSharpList<AreaInfo>> areaInfos = this.@this._view.AllAreaInfos;
                // Endpoints are mapped to UI pixels first; slope and intercept below are in pixel
                // space.
                var p1 = ptFromAb(trans, this.@this._pt1);
                var p2 = ptFromAb(trans, this.@this._pt2);
                // Slope in pixels. For example, p1 = (10,20) and p2 = (30,60) give m = 40/20 = 2.
                var m = (p2.Y - p1.Y) / (p2.X - p1.X);
                // Despite its name, this is the Y where the line crosses X = 0. For the example, 2
                // * -10 + 20 = 0.
                var x0 = m * (-1 * p1.X) + p1.Y;
                Tuple<AreaInfo, FSharpList<AreaInfo>, FSharpList<AreaInfo>> areaInfos1 = this.@this._view.AllAreaInfos;
                var areaInfo = areaInfos1.Item1;
                double right;
                {
                    // The right end is the right edge of the first AreaInfo in the view's
                    // AllAreaInfos, not of the aInfo argument.
                    var rect = areaInfo.Bounds;
                    right = rect.Left + rect.Width;
                }

                // Y of the line at the right edge. With right = 110 in the example, 2 * (110 - 10)
                // + 20 = 220.
                var line1Y = m * (right - 1 * p1.X) + p1.Y;
                // The segment runs from pixel X 0 to the right edge, so it spans the area from the
                // left side of the drawing surface.
                PointF line1Pt1 = new PointF(0, x0);
                PointF line1Pt2 = new PointF(right, line1Y);
                // The line is drawn before the marks, so the marks are painted on top of it.
                this.@this.drawInfiniteLineMark(g, line1Pt1, line1Pt2);
                // draw marks
                ListModule.Iterate(new PointMarkDrawer4(trans, g), ptList);
                // Null stands for F# unit.
                return null; // Unit
            }
        }

        /// <summary>
        /// Same as PointMarkDrawer4, kept for horizontal lines: evaluates each getter and draws its
        /// mark with the given flag.
        /// </summary>
        internal class HLinePointMarkDrawer : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
        {
            public AbXYTransform trans;
            public IGraphics g;

            internal HLinePointMarkDrawer(AbXYTransform trans, IGraphics g)
            {
                this.trans = trans;
                this.g = g;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> tupleArg)
            {
                FSharpFunc<Unit, AbsolutePoint> absPtf = tupleArg.Item1;
                bool asmark = tupleArg.Item2;
                drawPtMark(g, trans, asmark, absPtf.Invoke(null));
                return null; // Unit
            }
        }

        /// <summary>
        /// Renders the horizontal line at _pt1's pixel Y across the first area, with end marks and
        /// then getter marks.
        /// </summary>
        internal class HLineRenderer : FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            internal HLineRenderer(InfiniteHLine @this, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
            {
                this.@this = @this;
                this.ptList = ptList;
            }

            public InfiniteHLine @this;
            public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                // draw line
                Tuple<AreaInfo, FSharpList<AreaInfo>, FSharpList<AreaInfo>> areaInfos = this.@this._view.AllAreaInfos;
                var areaInfo1 = areaInfos.Item1;
                PointF p1 = ptFromAb(trans, this.@this._pt1);
                // Starts at pixel X 0, matching the trend line renderer.
                PointF line1Pt1 = new PointF(0, p1.Y);
                PointF line1Pt2;
                {
                    var rect = areaInfo1.Bounds;
                    // The right end is the first area's Left + Width, at the same Y, so the line
                    // stays level.
                    line1Pt2 = new PointF(rect.Left + rect.Width, p1.Y);
                }
                this.@this.drawHLineItemMark(g, line1Pt1, line1Pt2);
                // Both ends always get a mark with true, in addition to any marks from ptList
                // below.
                this.@this.drawHLinePtMark(g, true, line1Pt1);
                this.@this.drawHLinePtMark(g, true, line1Pt2);
                // draw marks
                ListModule.Iterate(new HLinePointMarkDrawer(trans, g), ptList);
                return null; // Unit
            }
        }
        #endregion

        #region ParallelLine

        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class ParallelLine : IDrawingItem
        {
            /// <summary>
            /// Holds only state here. ToString reads pt1 and pt2; FirstPoint, SecondPoint, _dValue,
            /// _pt3 and _pt4 are not read anywhere shown.
            /// </summary>
            internal MisaNo.Util.Util.Id dItemId;
            internal double width;
            internal DashStyle lineType;
            internal AbsolutePoint pt1;
            internal AbsolutePoint pt2;
            internal FSharpFunc<Unit, Color> _colF;
            internal double _width;
            internal DashStyle _lineType;
            internal IView _view;
            internal AbsolutePoint FirstPoint;
            internal AbsolutePoint SecondPoint;
            internal double _dValue;
            internal AbsolutePoint _pt3;
            internal AbsolutePoint _pt4;
            /// <summary>
            /// Same format as the trend line, but with a "ParallelLine:" prefix, and it prints only
            /// pt1 and pt2.
            /// </summary>
            public override string ToString()
            {
                return "ParallelLine:" +
                    "(" + pt1.X + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y) + ")" +
                    "-" +
                    "(" + pt2.X + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
            }
        }

        #endregion
    }
}
