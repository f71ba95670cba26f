/*
 * Builds the drag and paint handlers for three two-point chart drawings: a Fibonacci fan, a
 * Fibonacci arc and a Gann fan, each written as an F# function object. Hit-testing in ToHandler
 * converts the pointer and the item's endpoints into one internal coordinate space, then picks
 * either an endpoint drag or a whole-item move. Every handler shares one FSharpRef cell holding
 * the current item. The move handler replaces the cell's contents with a rebuilt item, while the
 * point getters and drawers read it back at paint time, so marks follow the drag. The pair and
 * move functions shown here work from values captured when the drag started, so they do not build
 * on their own earlier results.
 */
using System;

using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;
using Util = MisaNo.Util.Util;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        internal partial class FiboFanMoveHandler : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            internal FiboFanMoveHandler(FiboFan @this, FSharpRef<FiboFan> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            public FiboFan @this;
            public FSharpRef<FiboFan> hItem;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {
                var newPts = newPTF.Invoke(abPt);
                // Id, style, font function and view are copied from the original @this rather than
                // from hItem.contents, so only the endpoints change. Storing the result in hItem
                // lets the drawer and the point getters see the moved fan on the next paint.
                hItem.contents = new FiboFan(@this.dItemId, newPts.Item1, newPts.Item2, @this.lineType, @this.lineColor, @this.width, @this.fontF, @this._view);
                // Returns the instance just stored, so the caller and the ref cell hold the same
                // item.
                return hItem.contents;
            }
        }

        /// <summary>
        /// Draws one endpoint mark from a (getter, selected) pair; a drawer iterates its point list
        /// with this as the per-element action.
        /// </summary>
        internal class FiboFanPtMarkDrawer : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
        {
            public AbXYTransform trans;
            public IGraphics g;

            internal FiboFanPtMarkDrawer(AbXYTransform trans, IGraphics g)
            {
                this.trans = trans;
                this.g = g;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> ptInfo)
            {
                var ptF = ptInfo.Item1;
                var isSelected = ptInfo.Item2;
                // The getter runs now, at paint time, so the mark uses the endpoint currently in
                // the ref cell rather than the one seen at hit-test time. Passing null supplies
                // the F# unit argument.
                drawPtMark(g, trans, isSelected, ptF.Invoke(null));
                // Null is the F# unit value, which is the declared result.
                return null;
            }
        }

        /// <summary>
        /// Paint callback for a fan under a handler. The AreaInfo argument is not used here.
        /// </summary>
        internal class FiboFanDrawer : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            public FSharpRef<FiboFan> hItem;
            public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;

            internal FiboFanDrawer(FSharpRef<FiboFan> hItem, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
            {
                this.hItem = hItem;
                this.ptList = ptList;
            }

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                // Reads both endpoints from hItem on every paint, so after a move-handler call the
                // item mark appears at the new position.
                drawItemMark(g, trans, hItem.contents._pt1, hItem.contents._pt2);
                // Endpoint marks are drawn after the item mark. There is one entry per listed
                // point, each carrying its own selected flag.
                ListModule.Iterate(new FiboFanPtMarkDrawer(trans, g), ptList);
                return null;
            }
        }

        internal partial class FanPairWithSecondPoint : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            /// <summary>
            /// Endpoint-drag mapping: the dragged position becomes the new first point, and the
            /// second point stays as the original item's _pt2.
            /// </summary>
            internal FanPairWithSecondPoint(FiboFan @this)
            {
                this.@this = @this;
            }

            public FiboFan @this;

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                // _pt2 comes from the captured @this, not from the ref cell, so every call returns
                // the same fixed end whatever earlier drag steps produced.
                return new Tuple<AbsolutePoint, AbsolutePoint>(abPt, @this._pt2);
            }
        }

        internal partial class FanPairWithFirstPoint : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            /// <summary>
            /// Mirror of FanPairWithSecondPoint: keeps the original _pt1 and takes the dragged
            /// position as the new second point.
            /// </summary>
            internal FanPairWithFirstPoint(FiboFan @this)
            {
                this.@this = @this;
            }

            public FiboFan @this;

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return new Tuple<AbsolutePoint, AbsolutePoint>(@this._pt1, abPt);
            }
        }

        /// <summary>
        /// Whole-item move mapping. It holds both transforms plus the grab point and both
        /// endpoints, already converted to internal coordinates when the drag started.
        /// </summary>
        internal class FanMoveFunc : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            public AbXYTransform trans;
            public AbXYRevTransform revTrans;
            /// <summary>
            /// pt is the pointer position where the drag began; pt1 and pt2 are the item's
            /// endpoints. All three are (x, y) in internal coordinates.
            /// </summary>
            public Tuple<double, double> pt;
            public Tuple<double, double> pt1;
            public Tuple<double, double> pt2;

            internal FanMoveFunc(AbXYTransform trans, AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
            {
                this.trans = trans;
                this.revTrans = revTrans;
                this.pt = pt;
                this.pt1 = pt1;
                this.pt2 = pt2;
            }

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                // The captured geometry is the same on every call, and only abPt varies between
                // calls.
                return moveItem(trans, revTrans, pt1.Item1, pt1.Item2, pt2.Item1, pt2.Item2, pt.Item1, pt.Item2, abPt);
            }
        }


        public partial class FiboArc : IDrawingItem
        {
            /// <summary>
            /// There are two sets of endpoint fields. pt1 and pt2 feed ToString, while _pt1 and
            /// _pt2 are the ones read by hit-testing, the point getters and the drawer.
            /// </summary>
            internal double width;
            internal AbsolutePoint pt2;
            internal AbsolutePoint pt1;
            internal DashStyle lineType;
            internal Color lineColor;
            internal FSharpFunc<Unit, Font> fontF;
            /// <summary>
            /// The id is passed unchanged into every rebuilt arc, so a moved arc keeps the same id.
            /// </summary>
            internal MisaNo.Util.Util.Id dItemId;
            internal AbsolutePoint _pt1;
            internal AbsolutePoint _pt2;
            internal Color _lineColor;
            internal double _width;
            internal DashStyle _lineType;
            internal IView _view;
            public override string ToString()
            {
                // X is printed with its default ToString, and Y goes through strN with the option
                // Some(1).
                return "Fibo-arc:(" + pt1.X.ToString() + "," + System.JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y) + ")-(" + pt2.X.ToString() + "," + System.JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
            }
            /// <summary>
            /// Returns None when pt misses the arc. Otherwise it returns a handler that drags the
            /// first point, the second point or the whole arc, tested in that order. When asItem is
            /// true both endpoint tests are skipped, so only a whole-item move can be chosen.
            /// </summary>
            FSharpOption<DItemHandler> IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, PointF pt)
            {
                // pt is a UI position and the endpoints are absolute chart points, so all three go
                // into the same internal space before any distance test.
                var uiPt = uiPtToI(revTrans, pt);
                var itemPt1 = abPtToI(trans, _pt1);
                var itemPt2 = abPtToI(trans, _pt2);
                // margin is a UI-space tolerance converted separately for each axis into internal
                // units. Math.Abs keeps it non-negative even if a conversion returns a negative
                // range.
                var mg_x = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
                var mg_y = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));

                // One ref cell per handler. Its contents start as this arc and are replaced by
                // FiboArcMoveHandler as the drag proceeds.
                var hItem = new Microsoft.FSharp.Core.FSharpRef<FiboArc>(this);
                // The getters read the cell lazily, so marks drawn later show the current
                // endpoints instead of these.
                FSharpFunc<Unit, AbsolutePoint> _pt1F = new FiboArcPt1Getter(hItem);
                FSharpFunc<Unit, AbsolutePoint> _pt2F = new FiboArcPt2Getter(hItem);
                // The first endpoint wins when the pointer is within margin of both, for example
                // when the two endpoints lie closer together than the tolerance.
                if (!asItem && nearPt(mg_x, mg_y, uiPt.Item1, uiPt.Item2, itemPt1.Item1, itemPt1.Item2))
                {
                    // First-point drag: only pt1's mark is listed, and it is flagged as selected.
                    return CreateFiboArcHandler(this, hItem, new FiboArcFirstPointPair(this), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt1F, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));
                }
                else if (!asItem && nearPt(mg_x, mg_y, uiPt.Item1, uiPt.Item2, itemPt2.Item1, itemPt2.Item2))
                {
                    // Second-point drag, with only pt2's mark listed and selected.
                    return CreateFiboArcHandler(this, hItem, new FiboArcSecondPointPair(this), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt2F, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));
                }
                else if (isOnItem(mg_x, mg_y, itemPt1.Item1, itemPt1.Item2, itemPt2.Item1, itemPt2.Item2, uiPt.Item1, uiPt.Item2))
                {

                    // Whole-item move: both marks are listed unselected, and the move closure
                    // captures the grab point and both endpoints in internal coordinates.
                    return CreateFiboArcHandler(this, hItem, new FiboArcMoveClosure(trans, revTrans, uiPt, itemPt1, itemPt2), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt1F, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt2F, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty)));
                }
                // Null is how F# represents None for FSharpOption, meaning there is no handler at
                // this pointer position.
                return null;
            }
        }

        /// <summary>
        /// Returns _pt1 of whichever arc the ref cell holds at call time, not necessarily the arc
        /// that created the getter.
        /// </summary>
        internal class FiboArcPt1Getter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<FiboArc> hItem;

            internal FiboArcPt1Getter(FSharpRef<FiboArc> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit unitVar)
            {
                return hItem.contents._pt1;
            }
        }

        /// <summary>
        /// Same as FiboArcPt1Getter but for _pt2.
        /// </summary>
        internal class FiboArcPt2Getter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<FiboArc> hItem;

            internal FiboArcPt2Getter(FSharpRef<FiboArc> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit unitVar)
            {
                return hItem.contents._pt2;
            }
        }

        internal partial class FiboArcMoveHandler : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            /// <summary>
            /// Same roles as in FiboFanMoveHandler: the original arc, the shared cell and the
            /// endpoint mapping.
            /// </summary>
            internal FiboArcMoveHandler(FiboArc @this, FSharpRef<FiboArc> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            public FiboArc @this;
            public FSharpRef<FiboArc> hItem;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {
                var movedPts = newPTF.Invoke(abPt);
                var startPt = movedPts.Item1;
                var endPt = movedPts.Item2;
                // Everything except the two points comes from the original arc, so a drag never
                // alters style, font function or view.
                hItem.contents = new FiboArc(@this.dItemId, startPt, endPt, @this.lineType, @this.lineColor, @this.width, @this.fontF, @this._view);
                return hItem.contents;
            }
        }

        /// <summary>
        /// Per-point mark drawer for arcs, applied to each entry of the handler's point list.
        /// </summary>
        internal class FiboArcPtMarkDrawer : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
        {
            public AbXYTransform trans;
            public IGraphics g;

            internal FiboArcPtMarkDrawer(AbXYTransform trans, IGraphics g)
            {
                this.trans = trans;
                this.g = g;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> markInfo)
            {
                // Item2 is the selected flag and Item1 the endpoint getter, which is evaluated at
                // paint time.
                drawPtMark(g, trans, markInfo.Item2, markInfo.Item1.Invoke(null));
                return null;
            }
        }

        /// <summary>
        /// Paint callback for an arc under a handler. AreaInfo is unused.
        /// </summary>
        internal class FiboArcDrawer : OptimizedClosures.FSharpFunc<AreaInfo, AbXYTransform, IGraphics, Unit>
        {
            public FSharpRef<FiboArc> hItem;
            public FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList;

            internal FiboArcDrawer(FSharpRef<FiboArc> hItem, FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> ptList)
            {
                this.hItem = hItem;
                this.ptList = ptList;
            }

            public override Unit Invoke(AreaInfo aInfo, AbXYTransform trans, IGraphics g)
            {
                // Reading the cell once means both endpoints come from the same arc instance, even
                // if the cell were replaced during the call.
                var item = hItem.contents;
                drawItemMark(g, trans, item._pt1, item._pt2);
                ListModule.Iterate(new FiboArcPtMarkDrawer(trans, g), ptList);
                return null;
            }
        }

        internal partial class FiboArcFirstPointPair : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            /// <summary>
            /// First-point drag mapping: the new position with the original arc's _pt2.
            /// </summary>
            internal FiboArcFirstPointPair(FiboArc @this)
            {
                this.@this = @this;
            }

            public FiboArc @this;

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return new Tuple<AbsolutePoint, AbsolutePoint>(abPt, @this._pt2);
            }
        }

        internal partial class FiboArcSecondPointPair : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            /// <summary>
            /// Second-point drag mapping: the original arc's _pt1 with the new position.
            /// </summary>
            internal FiboArcSecondPointPair(FiboArc @this)
            {
                this.@this = @this;
            }

            public FiboArc @this;

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                return new Tuple<AbsolutePoint, AbsolutePoint>(@this._pt1, abPt);
            }
        }

        /// <summary>
        /// Whole-arc move mapping, built with the same captured values as FanMoveFunc.
        /// </summary>
        internal class FiboArcMoveClosure : FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>>
        {
            public AbXYTransform trans;
            public AbXYRevTransform revTrans;
            public Tuple<double, double> pt;
            public Tuple<double, double> pt1;
            public Tuple<double, double> pt2;

            internal FiboArcMoveClosure(AbXYTransform trans, AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2)
            {
                this.trans = trans;
                this.revTrans = revTrans;
                this.pt = pt;
                this.pt1 = pt1;
                this.pt2 = pt2;
            }

            public override Tuple<AbsolutePoint, AbsolutePoint> Invoke(AbsolutePoint abPt)
            {
                // cursor is the start-of-drag grab point, not the current pointer; the current
                // position arrives as abPt.
                var cursor = pt;
                return moveItem(trans, revTrans, pt1.Item1, pt1.Item2, pt2.Item1, pt2.Item2, cursor.Item1, cursor.Item2, abPt);
            }
        }



        public partial class GannFan : IDrawingItem
        {
            /// <summary>
            /// Same field layout as FiboArc except for lines, which is carried into every rebuilt
            /// Gann fan and has no font function.
            /// </summary>
            internal double width;
            internal AbsolutePoint pt2;
            internal AbsolutePoint pt1;
            internal double[] lines;
            internal DashStyle lineType;
            internal Color lineColor;
            internal MisaNo.Util.Util.Id dItemId;
            internal AbsolutePoint _pt1;
            internal AbsolutePoint _pt2;
            internal Color _lineColor;
            internal double _width;
            internal DashStyle _lineType;
            internal IView _view;
            public override string ToString()
            {
                return "gann-fan:(" + pt1.X.ToString() + "," + System.JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y) + ")-(" + pt2.X.ToString() + "," + System.JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
            }
            /// <summary>
            /// Same hit-test flow as the FiboArc version: first point, then second point, then the
            /// whole item, otherwise None.
            /// </summary>
            FSharpOption<DItemHandler> IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, PointF pt)
            {
                Tuple<double, double> uiPt = uiPtToI(revTrans, pt);
                Tuple<double, double> itemPt1 = abPtToI(trans, _pt1);
                Tuple<double, double> itemPt2 = abPtToI(trans, _pt2);
                double mg_x = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
                double mg_y = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));

                var hItem = new Microsoft.FSharp.Core.FSharpRef<GannFan>(this);
                FSharpFunc<Unit, AbsolutePoint> _pt1F = new GannFanPt1Getter(hItem);
                FSharpFunc<Unit, AbsolutePoint> _pt2F = new GannFanPt2Getter(hItem);
                // The endpoint tests are skipped when asItem is true. If both endpoints are within
                // margin, pt1 is chosen.
                if (!asItem && nearPt(mg_x, mg_y, uiPt.Item1, uiPt.Item2, itemPt1.Item1, itemPt1.Item2))
                {
                    // First-point drag, with only pt1's mark listed and selected.
                    return CreateGannFanHandler(this, hItem, new GannFanEndPairer(this), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt1F, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));
                }
                else if (!asItem && nearPt(mg_x, mg_y, uiPt.Item1, uiPt.Item2, itemPt2.Item1, itemPt2.Item2))
                {
                    // Second-point drag, with only pt2's mark listed and selected.
                    return CreateGannFanHandler(this, hItem, new GannFanStartPairer(this), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt2F, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));
                }
                else if (isOnItem(mg_x, mg_y, itemPt1.Item1, itemPt1.Item2, itemPt2.Item1, itemPt2.Item2, uiPt.Item1, uiPt.Item2))
                {

                    // Whole-item move, with both marks unselected and the geometry captured at hit
                    // time.
                    return CreateGannFanHandler(this, hItem, new ItemMoveMapper(trans, revTrans, uiPt, itemPt1, itemPt2), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt1F, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(_pt2F, false), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty)));
                }
                // No handler (None) at this pointer position.
                return null;
            }
        }

        /// <summary>
        /// Reads _pt1 from the cell at call time, so its mark tracks the fan as it moves.
        /// </summary>
        internal class GannFanPt1Getter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<GannFan> hItem;

            internal GannFanPt1Getter(FSharpRef<GannFan> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit unitVar)
            {
                return hItem.contents._pt1;
            }
        }

        /// <summary>
        /// Reads _pt2 from the cell at call time.
        /// </summary>
        internal class GannFanPt2Getter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<GannFan> hItem;

            internal GannFanPt2Getter(FSharpRef<GannFan> hItem)
            {
                this.hItem = hItem;
            }

            public override AbsolutePoint Invoke(Unit unitVar)
            {
                return hItem.contents._pt2;
            }
        }

        internal partial class GannFanMoveHandler : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            /// <summary>
            /// Captures the original Gann fan, the shared cell and the endpoint mapping.
            /// </summary>
            internal GannFanMoveHandler(GannFan @this, FSharpRef<GannFan> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            public GannFan @this;
            public FSharpRef<GannFan> hItem;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {
                var newPts = newPTF.Invoke(abPt);
                var source = @this;
                // The constructor order differs from the Fibonacci items: the original fan's lines
                // take the place of a font function.
                hItem.contents = new GannFan(source.dItemId, newPts.Item1, newPts.Item2, source.lineType, source.lineColor, source.width, source.lines, source._view);
                return hItem.contents;
            }
        }

        /// <summary>
        /// Per-point mark drawer for Gann fans.
        /// </summary>
        internal class GannFanPtMarkDrawer : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
        {
            public AbXYTransform trans;
            public IGraphics g;

            internal GannFanPtMarkDrawer(AbXYTransform trans, IGraphics g)
            {
                this.trans = trans;
                this.g = g;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> ptEntry)
            {
                var getPoint = ptEntry.Item1;
                // The getter runs at paint time, so the mark reflects the current contents of the
                // ref cell.
                drawPtMark(g, trans, ptEntry.Item2, getPoint.Invoke(null));
                return null;
            }
        }
    }
}
