/*
 * Builds the per-gesture pieces for trend lines, FiboReTracement and FiboTimeZone items on a
 * chart. These pieces are function objects that create a TrendLine from a second point, validate
 * it, move either anchor or the whole shape, and draw selection marks. Each item's ToHandler
 * hit-tests a UI point in intermediate coordinates, checking the start anchor first, then the end
 * anchor, then the body, and passes the matching mover and a list of point getters to a handler
 * factory. A shared FSharpRef cell holds the current item: getters and drawers read its contents
 * at call time, and FiboPointUpdater replaces those contents with a rebuilt item. Movers return a
 * (start, end) pair of absolute points, which an updater turns into a new item.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        /// <summary>
        /// Draw callback for a selected TrendLine. It draws the item mark between the current start
        /// and end points, then one mark for each ptList entry, and returns null as the Unit value.
        /// </summary>
        internal class TrendLineDrawer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.AbXYTransform, MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Invoke reads this cell's contents on every call, so a TrendLine stored into it later
            /// is drawn on the next call instead of the one present at construction.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.TrendLine> hItem;

            /// <summary>
            /// Each entry pairs a getter for an anchor point with a highlight flag and is handed to
            /// MarkRenderer in list order.
            /// </summary>
            public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>> ptList;

            internal TrendLineDrawer(global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.TrendLine> hItem, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>> ptList)
            {
                this.hItem = hItem;
                this.ptList = ptList;
            }

            /// <summary>
            /// Draws the item mark first and the point marks after it; aInfo is not used.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, MisaNo.UI.IGraphics g)
            {
                DrawingItemLib.drawItemMark(g, trans, this.hItem.contents._startPoint, this.hItem.contents._endPoint);
                // ListModule.Iterate applies one MarkRenderer, built for this trans and g, to
                // every entry; an empty ptList draws only the item mark.
                Microsoft.FSharp.Collections.ListModule.Iterate<global::System.Tuple<FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>>(new DrawingItemLib.MarkRenderer(trans, g), this.ptList);
                return null;
            }
        }

        /// <summary>
        /// Move function for TrendLine. It maps a dragged absolute point to a new (start, end) pair
        /// in which the captured item's _endPoint stays fixed.
        /// </summary>
        internal class TrendLineEndMover : global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>>
        {
            internal TrendLineEndMover(DrawingItemLib.TrendLine @this)
            {
                this.@this = @this;
            }

            /// <summary>
            /// The TrendLine whose points were current when this mover was built; the mover never
            /// re-reads a shared cell.
            /// </summary>
            public DrawingItemLib.TrendLine @this;

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt)
            {
                // Item1 is setSameValOnShift applied to the fixed _endPoint, the dragged abPt and
                // asHorizontal; Item2 is _endPoint unchanged.
                return new Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(DrawingItemLib.setSameValOnShift(this.@this._endPoint, abPt, this.@this.asHorizontal), this.@this._endPoint);
            }
        }

        /// <summary>
        /// Counterpart of TrendLineEndMover that keeps _startPoint as Item1 and derives Item2 from
        /// setSameValOnShift(_startPoint, abPt, asHorizontal).
        /// </summary>
        internal class TrendLineStartMover : global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>>
        {
            internal TrendLineStartMover(DrawingItemLib.TrendLine @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.TrendLine @this;

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt)
            {
                return new Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>(this.@this._startPoint, DrawingItemLib.setSameValOnShift(this.@this._startPoint, abPt, this.@this.asHorizontal));
            }
        }

        /// <summary>
        /// Whole-item move function for TrendLine. Every input except the dragged point is fixed at
        /// construction, so each call works from the original positions and not from the previous
        /// call's result.
        /// </summary>
        internal class TrendLineMover : global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>>
        {
            public BaseTypes.AbXYTransform trans;

            public BaseTypes.AbXYRevTransform revTrans;

            /// <summary>
            /// pt is the first tuple the constructor takes, yet moveItem receives it after pt1 and
            /// pt2; keep that order in step when editing either side.
            /// </summary>
            public Tuple<double, double> pt;

            public Tuple<double, double> pt1;

            public Tuple<double, double> pt2;

            internal TrendLineMover(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
            {
                this.trans = trans;
                this.revTrans = revTrans;
                this.pt = pt;
                this.pt1 = pt1;
                this.pt2 = pt2;
            }

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt)
            {
                // Unpacks the three tuples into six doubles in the order pt1, pt2, pt, then
                // appends the dragged abPt; moveItem returns the new (start, end) pair.
                return DrawingItemLib.moveItem(this.trans, this.revTrans, this.pt1.Item1, this.pt1.Item2, this.pt2.Item1, this.pt2.Item2, this.pt.Item1, this.pt.Item2, abPt);
            }
        }

        /// <summary>
        /// Creation function for the second point of a TrendLine. It snaps the given point to a
        /// nearby candle point, converts that back to absolute coordinates and builds the line from
        /// revp to it.
        /// </summary>
        internal class TrendLineCreator : global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem>
        {
            public MisaNo.UI.DashStyle lType;

            public FSharpFunc<Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> col;

            public double width;

            public bool[] sticks;

            public BaseTypes.IView view;

            public bool asHorizontal;

            public BaseTypes.AbXYTransform xyTrans;

            public BaseTypes.AbXYRevTransform revTrans;

            /// <summary>
            /// Fixed first anchor of the line being created; it becomes the start point, and the
            /// end point is derived relative to it.
            /// </summary>
            public BaseTypes.AbsolutePoint revp;

            /// <summary>
            /// Because the id is fixed here, every Invoke on the same creator yields a TrendLine
            /// with the same id.
            /// </summary>
            public MisaNo.Util.Util.Id newId;

            internal TrendLineCreator(MisaNo.UI.DashStyle lType, global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> col, double width, bool[] sticks, BaseTypes.IView view, bool asHorizontal, BaseTypes.AbXYTransform xyTrans, BaseTypes.AbXYRevTransform revTrans, BaseTypes.AbsolutePoint revp, MisaNo.Util.Util.Id newId)
            {
                this.lType = lType;
                this.col = col;
                this.width = width;
                this.sticks = sticks;
                this.view = view;
                this.asHorizontal = asHorizontal;
                this.xyTrans = xyTrans;
                this.revTrans = revTrans;
                this.revp = revp;
                this.newId = newId;
            }

            public override BaseTypes.IDrawingItem Invoke(BaseTypes.AbsolutePoint pt2)
            {
                // getNearCandlePoint returns a UI-space PointF, so the next two lines undo the
                // transform one axis at a time.
                MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(this.sticks, this.view, this.xyTrans, pt2, false);
                // X goes UI → intermediate → AbsoluteX through the reverse transform, so the
                // stored X is in absolute chart terms and not in pixels.
                BaseTypes.AbsoluteX absoluteX = this.revTrans.interToAbXFn.Invoke(this.revTrans.xUiToInterFn.Invoke(pointF.X));
                // Y takes the same two-step route but ends as a plain double value.
                double d2 = this.revTrans.interToValFn.Invoke(this.revTrans.yUiToInterFn.Invoke(pointF.Y));
                BaseTypes.AbsolutePoint abPt = new BaseTypes.AbsolutePoint(absoluteX, d2);
                // The end point is setSameValOnShift(revp, abPt, asHorizontal) rather than abPt
                // itself, the same call the TrendLine movers use, so creation and dragging derive
                // the free point the same way.
                return new TrendLine(this.newId, this.revp, DrawingItemLib.setSameValOnShift(this.revp, abPt, this.asHorizontal), this.lType, this.col, this.width, this.asHorizontal);
            }
        }

        /// <summary>
        /// No-op draw callback: Invoke ignores all three arguments and returns the Unit value.
        /// </summary>
        internal class EmptyItemDrawer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.AbXYTransform, MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>
        {
            internal EmptyItemDrawer()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, MisaNo.UI.IGraphics g)
            {
                return null;
            }
        }

        /// <summary>
        /// Creation function like TrendLineCreator but without candle snapping: the given point is
        /// used as is, apart from the setSameValOnShift step against the fixed abPt.
        /// </summary>
        internal class TrendLineFromPointCreator : global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem>
        {
            public MisaNo.UI.DashStyle lType;

            public FSharpFunc<Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Color> col;

            public double width;

            public bool asHorizontal;

            /// <summary>
            /// First anchor of the line being created, used unchanged as its start point.
            /// </summary>
            public BaseTypes.AbsolutePoint abPt;

            public MisaNo.Util.Util.Id newId;

            internal TrendLineFromPointCreator(MisaNo.UI.DashStyle lType, FSharpFunc<Microsoft.FSharp.Core.Unit, MisaNo.UI.Primitive.Color> col, double width, bool asHorizontal, BaseTypes.AbsolutePoint abPt, MisaNo.Util.Util.Id newId)
            {
                this.lType = lType;
                this.col = col;
                this.width = width;
                this.asHorizontal = asHorizontal;
                this.abPt = abPt;
                this.newId = newId;
            }

            public override BaseTypes.IDrawingItem Invoke(BaseTypes.AbsolutePoint pt2)
            {
                // Only the end point goes through setSameValOnShift; the start is exactly the abPt
                // captured at construction.
                return new TrendLine(this.newId, this.abPt, DrawingItemLib.setSameValOnShift(this.abPt, pt2, this.asHorizontal), this.lType, this.col, this.width, this.asHorizontal);
            }
        }

        /// <summary>
        /// Same behavior as EmptyItemDrawer, provided as a separate type.
        /// </summary>
        internal class EmptyDrawTarget : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.AbXYTransform, MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>
        {
            internal EmptyDrawTarget()
            {
            }

            // Draws nothing.
            public override Microsoft.FSharp.Core.Unit Invoke(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, MisaNo.UI.IGraphics g)
            {
                return null;
            }
        }

        /// <summary>
        /// Predicate that accepts a drawing item only when it is a TrendLine whose start and end
        /// points both satisfy validPtF.
        /// </summary>
        internal class TrendLineValidator : global::Microsoft.FSharp.Core.FSharpFunc<BaseTypes.IDrawingItem, bool>
        {
            public FSharpFunc<BaseTypes.AbsolutePoint, bool> validPtF;

            internal TrendLineValidator(FSharpFunc<BaseTypes.AbsolutePoint, bool> validPtF)
            {
                this.validPtF = validPtF;
            }

            public override bool Invoke(BaseTypes.IDrawingItem dItem)
            {
                // The as-cast yields null both for any other item type and for a null dItem, and
                // either case ends in false.
                TrendLine trendLine = dItem as TrendLine;
                if (trendLine != null)
                {
                    var _arg = trendLine;
                    // The start point is checked first, and when it fails validPtF is not called
                    // for the end. Example: an invalid start gives false after one call; a valid
                    // start with an invalid end gives false after two calls.
                    if (this.validPtF.Invoke(_arg._startPoint))
                    {
                        return this.validPtF.Invoke(_arg._endPoint);
                    }
                    return false;
                }
                return false;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public partial class FiboReTracement : BaseTypes.IDrawingItem
        {
            /// <summary>
            /// FiboPointUpdater passes width, not _width, when it rebuilds the item.
            /// </summary>
            internal double width;

            internal BaseTypes.AbsolutePoint pt2;

            /// <summary>
            /// pt1 and pt2 feed ToString only; hit testing, the getters and the movers use _pt1 and
            /// _pt2.
            /// </summary>
            internal BaseTypes.AbsolutePoint pt1;

            /// <summary>
            /// Passed unchanged to every item FiboPointUpdater rebuilds.
            /// </summary>
            internal double[] lines;

            internal MisaNo.UI.DashStyle lineType;

            /// <summary>
            /// FiboPointUpdater passes _lineColor, not lcolor, to rebuilt items.
            /// </summary>
            internal MisaNo.UI.Primitive.Color lcolor;

            /// <summary>
            /// Holds a font getter rather than a font; FiboPointUpdater hands the function itself
            /// on, so a font is produced wherever it is invoked.
            /// </summary>
            internal FSharpFunc<Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Font> fontF;

            /// <summary>
            /// Carried into every rebuilt item, so moving the retracement keeps its id.
            /// </summary>
            internal MisaNo.Util.Util.Id dItemId;

            /// <summary>
            /// Start anchor: used for hit testing, returned by FiboStartPointGetter, and kept
            /// unchanged by FiboEndMover.
            /// </summary>
            internal BaseTypes.AbsolutePoint _pt1;

            /// <summary>
            /// End anchor: used for hit testing, returned by FiboEndPointGetter, and kept unchanged
            /// by FiboStartMover.
            /// </summary>
            internal BaseTypes.AbsolutePoint _pt2;

            internal MisaNo.UI.Primitive.Color _lineColor;

            internal double _width;

            internal MisaNo.UI.DashStyle _lineType;

            /// <summary>
            /// Passed on to rebuilt items by FiboPointUpdater.
            /// </summary>
            internal BaseTypes.IView _view;

            /// <summary>
            /// Formats as Fibo-Retracement:(x1,y1)-(x2,y2) from pt1 and pt2. Each X uses its own
            /// ToString, and each Y goes through JsOverride.strN with Some(1).
            /// </summary>
            public override string ToString()
            {
                return string.Concat(new object[]
                {
                    "Fibo-Retracement:(" + this.pt1.X.ToString(),
                    ",",
                    global::System.JsOverride.strN(global::Microsoft.FSharp.Core.FSharpOption<int>.Some(1), this.pt1.Y),
                    ")-(",
                    this.pt2.X.ToString(),
                    ",",
                    global::System.JsOverride.strN(global::Microsoft.FSharp.Core.FSharpOption<int>.Some(1), this.pt2.Y),
                    ")"
                });
            }

            /// <summary>
            /// Hit test that turns a UI point into a handler for the part under it, or null (the F#
            /// None) when nothing is hit. The start anchor takes precedence over the end anchor,
            /// and both take precedence over the body, so a click near an anchor that also touches
            /// the body edits that anchor. With asItem true both anchor tests are skipped and only
            /// the body test can match.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
            global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.DItemHandler> BaseTypes.IDrawingItem.ToHandler(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, bool asItem, MisaNo.UI.Primitive.PointF pt)
            {
                // All comparisons take place in intermediate coordinates: the click is converted
                // through revTrans, and both anchors through trans.
                Tuple<double, double> tuple = DrawingItemLib.uiPtToI(revTrans, pt);
                Tuple<double, double> tuple2 = DrawingItemLib.abPtToI(trans, this._pt1);
                Tuple<double, double> tuple3 = DrawingItemLib.abPtToI(trans, this._pt2);
                // DrawingItemLib.margin is a UI-space distance. Each axis converts it to an
                // intermediate span, and Math.Abs keeps the result non-negative whatever sign the
                // conversion gives.
                double x_margin = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(DrawingItemLib.margin));
                double y_margin = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(DrawingItemLib.margin));
                // One cell is shared by both getters and the handler built below; storing a
                // rebuilt item into it makes the getters return the new points.
                FSharpRef<DrawingItemLib.FiboReTracement> hItem = new FSharpRef<DrawingItemLib.FiboReTracement>(this);
                FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint> f = new DrawingItemLib.FiboStartPointGetter(hItem);
                FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint> f2 = new DrawingItemLib.FiboEndPointGetter(hItem);
                bool flag;
                // The flag is forced to false in item mode, so nearPt runs only when anchor edits
                // are allowed.
                if (!asItem)
                {
                    flag = DrawingItemLib.nearPt(x_margin, y_margin, tuple.Item1, tuple.Item2, tuple2.Item1, tuple2.Item2);
                }
                else
                {
                    flag = false;
                }
                bool flag2 = flag;
                if (flag2)
                {
                    // Start-anchor hit: FiboStartMover replaces only the start, and the single
                    // mark entry reads the start point with its highlight flag set to true.
                    return DrawingItemLib.CreateFiboReTracementHandler(this, hItem, new DrawingItemLib.FiboStartMover(this), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f, true), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Empty));
                }
                bool flag3;
                if (!asItem)
                {
                    flag3 = DrawingItemLib.nearPt(x_margin, y_margin, tuple.Item1, tuple.Item2, tuple3.Item1, tuple3.Item2);
                }
                else
                {
                    flag3 = false;
                }
                bool flag4 = flag3;
                if (flag4)
                {
                    // End-anchor hit: mirror of the start case, using FiboEndMover and the end
                    // getter highlighted.
                    return DrawingItemLib.CreateFiboReTracementHandler(this, hItem, new DrawingItemLib.FiboEndMover(this), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f2, true), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Empty));
                }
                // Body test: isOnItem receives both anchors, then the click, using the same
                // margins as the anchor tests.
                if (DrawingItemLib.isOnItem(x_margin, y_margin, tuple2.Item1, tuple2.Item2, tuple3.Item1, tuple3.Item2, tuple.Item1, tuple.Item2))
                {
                    // Body hit: FiboItemMover gets the click as pt and the anchors as pt1 and pt2,
                    // and both anchor marks are listed, start first, neither highlighted.
                    return DrawingItemLib.CreateFiboReTracementHandler(this, hItem, new DrawingItemLib.FiboItemMover(trans, revTrans, tuple, tuple2, tuple3), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f, false), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f2, false), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Empty)));
                }
                // Returning null gives the None option, which tells the caller this item does not
                // claim the point.
                return null;
            }
        }

        /// <summary>
        /// Reads the start point from the shared cell on every call, not from the item that existed
        /// when the getter was made.
        /// </summary>
        internal class FiboStartPointGetter : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>
        {
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboReTracement> hItem;

            internal FiboStartPointGetter(FSharpRef<DrawingItemLib.FiboReTracement> hItem)
            {
                this.hItem = hItem;
            }

            public override global::Trading.Chart.BaseTypes.AbsolutePoint Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return this.hItem.contents._pt1;
            }
        }

        /// <summary>
        /// End-point counterpart of FiboStartPointGetter, reading _pt2 from the shared cell.
        /// </summary>
        internal class FiboEndPointGetter : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>
        {
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboReTracement> hItem;

            internal FiboEndPointGetter(FSharpRef<DrawingItemLib.FiboReTracement> hItem)
            {
                this.hItem = hItem;
            }

            public override global::Trading.Chart.BaseTypes.AbsolutePoint Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return this.hItem.contents._pt2;
            }
        }

        /// <summary>
        /// Applies a move to a FiboReTracement. It runs newPTF on the dragged point, builds a new
        /// item from the resulting pair and the captured item's style, stores that item in the
        /// shared cell and returns it.
        /// </summary>
        internal class FiboPointUpdater : global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem>
        {
            internal FiboPointUpdater(DrawingItemLib.FiboReTracement @this, global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboReTracement> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public DrawingItemLib.FiboReTracement @this;

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboReTracement> hItem;

            /// <summary>
            /// Maps the dragged point to a (start, end) pair, the shape that FiboStartMover,
            /// FiboEndMover and FiboItemMover return.
            /// </summary>
            public FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF;

            public override BaseTypes.IDrawingItem Invoke(BaseTypes.AbsolutePoint abPt)
            {
                Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> tuple = this.newPTF.Invoke(abPt);
                // The local names are crossed: _pt2 holds Item1 (the start) and _pt holds Item2
                // (the end). The constructor receives Item1 first, then Item2.
                BaseTypes.AbsolutePoint _pt = tuple.Item2;
                BaseTypes.AbsolutePoint _pt2 = tuple.Item1;
                // Assigning to hItem.contents is what lets the getters and FiboItemDrawer show the
                // moved points on their next call.
                this.hItem.contents = new DrawingItemLib.FiboReTracement(this.@this.dItemId, _pt2, _pt, this.@this.lineType, this.@this._lineColor, this.@this.width, this.@this.fontF, this.@this.lines, this.@this._view);
                return (BaseTypes.IDrawingItem)this.hItem.contents;
            }
        }
        /// <summary>
        /// Per-entry step for a mark list. It calls the entry's getter at draw time, so the mark
        /// lands on the current point, and passes the entry's highlight flag to drawPtMark.
        /// </summary>
        internal class PointMarkDrawer : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>, Microsoft.FSharp.Core.Unit>
        {
            public global::Trading.Chart.BaseTypes.AbXYTransform trans;

            public global::MisaNo.UI.IGraphics g;

            internal PointMarkDrawer(BaseTypes.AbXYTransform trans, MisaNo.UI.IGraphics g)
            {
                this.trans = trans;
                this.g = g;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(global::System.Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool> tupledArg)
            {
                FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint> _tabParameter = tupledArg.Item1;
                bool _hilited = tupledArg.Item2;
                // The getter takes Unit, which is passed here as null.
                DrawingItemLib.drawPtMark(this.g, this.trans, _hilited, _tabParameter.Invoke((Microsoft.FSharp.Core.Unit)null));
                return null;
            }
        }
        /// <summary>
        /// Draw callback for a selected FiboReTracement: the same pattern as TrendLineDrawer, but
        /// reading _pt1 and _pt2 and using PointMarkDrawer for the point marks.
        /// </summary>
        internal class FiboItemDrawer : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.AbXYTransform, MisaNo.UI.IGraphics, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboReTracement> hItem;

            public global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>> ptList;

            internal FiboItemDrawer(global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboReTracement> hItem, global::Microsoft.FSharp.Collections.FSharpList<global::System.Tuple<FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>> ptList)
            {
                this.hItem = hItem;
                this.ptList = ptList;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, MisaNo.UI.IGraphics g)
            {
                // Both anchors are read from the cell at draw time, so once FiboPointUpdater
                // stores a moved item, the item mark follows it.
                DrawingItemLib.drawItemMark(g, trans, this.hItem.contents._pt1, this.hItem.contents._pt2);
                Microsoft.FSharp.Collections.ListModule.Iterate<global::System.Tuple<FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>, bool>>(new DrawingItemLib.PointMarkDrawer(trans, g), this.ptList);
                return null;
            }
        }

        /// <summary>
        /// Start-anchor move: the dragged point becomes the start as is, with no setSameValOnShift
        /// step, and the end is the captured item's _pt2.
        /// </summary>
        internal class FiboStartMover : global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>>
        {
            internal FiboStartMover(DrawingItemLib.FiboReTracement @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.FiboReTracement @this;

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt)
            {
                // _pt2 comes from the item captured when this mover was built, so the end stays
                // there even if the shared cell later holds a newer item.
                return new Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(abPt, this.@this._pt2);
            }
        }

        /// <summary>
        /// Mirror of FiboStartMover: keeps the captured _pt1 as the start and uses the dragged
        /// point as the end.
        /// </summary>
        internal class FiboEndMover : global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>>
        {
            internal FiboEndMover(DrawingItemLib.FiboReTracement @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.FiboReTracement @this;

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt)
            {
                return new Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(this.@this._pt1, abPt);
            }
        }

        /// <summary>
        /// Whole-item move for FiboReTracement, with the same fields and the same moveItem call as
        /// TrendLineMover.
        /// </summary>
        internal class FiboItemMover : global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, global::Trading.Chart.BaseTypes.AbsolutePoint>>
        {
            public BaseTypes.AbXYTransform trans;

            public BaseTypes.AbXYRevTransform revTrans;

            public Tuple<double, double> pt;

            public Tuple<double, double> pt1;

            public Tuple<double, double> pt2;

            internal FiboItemMover(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
            {
                this.trans = trans;
                this.revTrans = revTrans;
                this.pt = pt;
                this.pt1 = pt1;
                this.pt2 = pt2;
            }

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt)
            {
                // Example of the argument order: with pt = (5, 7), pt1 = (1, 2) and pt2 = (3, 4),
                // moveItem receives 1, 2, 3, 4, 5, 7 and then abPt.
                return DrawingItemLib.moveItem(this.trans, this.revTrans, this.pt1.Item1, this.pt1.Item2, this.pt2.Item1, this.pt2.Item2, this.pt.Item1, this.pt.Item2, abPt);
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public partial class FiboTimeZone : BaseTypes.IDrawingItem
        {
            internal double width;

            internal BaseTypes.AbsolutePoint pt2;

            /// <summary>
            /// pt1 and pt2 feed ToString; ToHandler and the time-zone getters use _pt1 and _pt2
            /// instead.
            /// </summary>
            internal BaseTypes.AbsolutePoint pt1;

            internal double[] lines;

            internal MisaNo.UI.DashStyle lineType;

            internal MisaNo.UI.Primitive.Color lineColor;

            internal FSharpFunc<Microsoft.FSharp.Core.Unit, global::MisaNo.UI.Primitive.Font> fontF;

            /// <summary>
            /// Identifier of this time-zone item, kept in a field separate from the points and
            /// style.
            /// </summary>
            internal MisaNo.Util.Util.Id dItemId;

            internal BaseTypes.AbsolutePoint _pt1;

            internal BaseTypes.AbsolutePoint _pt2;

            internal MisaNo.UI.Primitive.Color _lineCol;

            internal double _width;

            internal MisaNo.UI.DashStyle _lineType;

            internal BaseTypes.IView _view;

            /// <summary>
            /// Same format as FiboReTracement.ToString, but with the Fibo-Timezone: prefix.
            /// </summary>
            public override string ToString()
            {
                return string.Concat(new object[]
                {
                    "Fibo-Timezone:(" + this.pt1.X.ToString(),
                    ",",
                    global::System.JsOverride.strN(global::Microsoft.FSharp.Core.FSharpOption<int>.Some(1), this.pt1.Y),
                    ")-(",
                    this.pt2.X.ToString(),
                    ",",
                    global::System.JsOverride.strN(global::Microsoft.FSharp.Core.FSharpOption<int>.Some(1), this.pt2.Y),
                    ")"
                });
            }

            /// <summary>
            /// Same hit-test order, coordinate conversion and margins as FiboReTracement's
            /// ToHandler, with the handler built by CreateFiboTimeZoneHandler. A start-anchor hit
            /// uses PairWithSecondPoint(this) as the mover, an end-anchor hit uses
            /// PairWithFirstPoint(this), and a body hit uses TimeZoneMoveFunc with the click and
            /// both anchors.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
            global::Microsoft.FSharp.Core.FSharpOption<BaseTypes.DItemHandler> BaseTypes.IDrawingItem.ToHandler(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, bool asItem, MisaNo.UI.Primitive.PointF pt)
            {
                Tuple<double, double> tuple = DrawingItemLib.uiPtToI(revTrans, pt);
                Tuple<double, double> tuple2 = DrawingItemLib.abPtToI(trans, this._pt1);
                Tuple<double, double> tuple3 = DrawingItemLib.abPtToI(trans, this._pt2);
                double x_margin = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(DrawingItemLib.margin));
                double y_margin = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(DrawingItemLib.margin));
                // Shared cell read by both time-zone getters and passed to the handler factory
                // with each mover.
                FSharpRef<DrawingItemLib.FiboTimeZone> hItem = new FSharpRef<DrawingItemLib.FiboTimeZone>(this);
                FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint> f = new DrawingItemLib.TimeZoneStartPointGetter(hItem);
                FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint> f2 = new DrawingItemLib.TimeZoneEndPointGetter(hItem);
                bool flag;
                // In item mode the anchor tests are skipped, leaving only the body test.
                if (!asItem)
                {
                    flag = DrawingItemLib.nearPt(x_margin, y_margin, tuple.Item1, tuple.Item2, tuple2.Item1, tuple2.Item2);
                }
                else
                {
                    flag = false;
                }
                bool flag2 = flag;
                if (flag2)
                {
                    return DrawingItemLib.CreateFiboTimeZoneHandler(this, hItem, new DrawingItemLib.PairWithSecondPoint(this), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f, true), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Empty));
                }
                bool flag3;
                if (!asItem)
                {
                    flag3 = DrawingItemLib.nearPt(x_margin, y_margin, tuple.Item1, tuple.Item2, tuple3.Item1, tuple3.Item2);
                }
                else
                {
                    flag3 = false;
                }
                bool flag4 = flag3;
                if (flag4)
                {
                    return DrawingItemLib.CreateFiboTimeZoneHandler(this, hItem, new DrawingItemLib.PairWithFirstPoint(this), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f2, true), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Empty));
                }
                if (DrawingItemLib.isOnItem(x_margin, y_margin, tuple2.Item1, tuple2.Item2, tuple3.Item1, tuple3.Item2, tuple.Item1, tuple.Item2))
                {
                    // Both anchor marks are listed, start first, with highlight off, matching the
                    // retracement's body case.
                    return DrawingItemLib.CreateFiboTimeZoneHandler(this, hItem, new DrawingItemLib.TimeZoneMoveFunc(trans, revTrans, tuple, tuple2, tuple3), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f, false), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>(f2, false), FSharpList<Tuple<FSharpFunc<Microsoft.FSharp.Core.Unit, BaseTypes.AbsolutePoint>, bool>>.Empty)));
                }
                // None: the point lies outside both anchor margins and off the body.
                return null;
            }
        }

        /// <summary>
        /// Reads _pt1 from the shared FiboTimeZone cell on every call, so it reflects whatever item
        /// the cell holds at that moment.
        /// </summary>
        internal class TimeZoneStartPointGetter : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>
        {
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboTimeZone> hItem;

            internal TimeZoneStartPointGetter(FSharpRef<DrawingItemLib.FiboTimeZone> hItem)
            {
                this.hItem = hItem;
            }

            public override global::Trading.Chart.BaseTypes.AbsolutePoint Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return this.hItem.contents._pt1;
            }
        }

        /// <summary>
        /// Reads _pt2 from the shared FiboTimeZone cell on every call.
        /// </summary>
        internal class TimeZoneEndPointGetter : global::Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbsolutePoint>
        {
            public global::Microsoft.FSharp.Core.FSharpRef<DrawingItemLib.FiboTimeZone> hItem;

            internal TimeZoneEndPointGetter(FSharpRef<DrawingItemLib.FiboTimeZone> hItem)
            {
                this.hItem = hItem;
            }

            public override global::Trading.Chart.BaseTypes.AbsolutePoint Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                return this.hItem.contents._pt2;
            }
        }
    }
}
