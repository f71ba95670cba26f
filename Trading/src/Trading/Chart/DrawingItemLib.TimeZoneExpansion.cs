/*
 * Builds the interactive side of three two-anchor chart drawings: a time-zone item, an expansion
 * item and a fan item. When the pointer goes down, ToHandler turns it and both anchors into
 * internal coordinates. It then checks the first anchor, the second anchor and the body, in that
 * order, and picks a function that maps a new absolute point to a new anchor pair. The handler,
 * the mark drawers and the point getters share one FSharpRef cell. Each rebuild stores a fresh
 * immutable item in that cell, and the getters read it back, so marks follow the latest item
 * during a drag. FiboFan also supplies Render, Clone, ShrinkIndex and Id.
 */
using System;
using Microsoft.FSharp.Core;

namespace Trading.Chart
{
    using MisaNo;
    using MisaNo.Util;
    using MisaNo.UI;
    using System.Diagnostics;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using MisaNo.UI.Primitive;
    using Color = MisaNo.UI.Primitive.Color;
    using PointF = MisaNo.UI.Primitive.PointF;
    using RectangleF = MisaNo.UI.Primitive.RectangleF;
    using UIPrim = MisaNo.UI.Primitive;
    using Microsoft.FSharp.Core;
    using Tuple = System.Tuple;

    public static partial class DrawingItemLib
    {
        /// <summary>
        /// Turns one pointer position into a rebuilt time-zone item. newPTF produces the anchor
        /// pair, and every other setting comes from the item captured at construction.
        /// </summary>
        internal class FiboTimeZoneMoveHandler : FSharpFunc<BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem> {
            internal FiboTimeZoneMoveHandler(DrawingItemLib.FiboTimeZone @this, FSharpRef<DrawingItemLib.FiboTimeZone> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DrawingItemLib.FiboTimeZone @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<DrawingItemLib.FiboTimeZone> hItem;
            public FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF;
            /// <summary>
            /// Decomposes the pair from newPTF into first and second anchor, then builds the
            /// replacement item from them.
            /// </summary>
            public override BaseTypes.IDrawingItem Invoke(BaseTypes.AbsolutePoint abPt) {
                    Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> ptsTuple = this.newPTF.Invoke(abPt);
                    BaseTypes.AbsolutePoint item2 = ptsTuple.Item2;
                    BaseTypes.AbsolutePoint item1 = ptsTuple.Item1;

                    // Keeps the captured dItemId, so the rebuilt item has the same identity as the
                    // one being dragged. The result is written into hItem so the getters that
                    // share this cell see the new anchors on the next paint.
                    this.hItem.contents = new DrawingItemLib.FiboTimeZone(this.@this.dItemId, item1, item2, this.@this.lineType, this.@this._lineCol, this.@this.width, this.@this.fontF, this.@this.lines, this.@this._view);
                    return this.hItem.contents;
            }
        }
        /// <summary>
        /// Draws one selection dot from a (getter, flag) pair. The getter is called at draw time
        /// rather than at construction, so the dot tracks whatever item the shared cell holds at
        /// that moment.
        /// </summary>
        internal class PointMarkDrawer2 : FSharpFunc<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>, Unit> {
            public BaseTypes.AbXYTransform trans;
            public IGraphics g;
            internal PointMarkDrawer2(BaseTypes.AbXYTransform trans, IGraphics g) {
                    this.trans = trans;
                    this.g = g;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool> tupledArg) {
                    FSharpFunc<Unit, BaseTypes.AbsolutePoint> item = tupledArg.Item1;
                    bool item2 = tupledArg.Item2;
                    // F# represents Unit as null, so passing null is the ordinary way to call a
                    // Unit-taking function. The boolean from the pair is forwarded unchanged as
                    // drawPtMark's third argument.
                    DrawingItemLib.drawPtMark(this.g, this.trans, item2, item.Invoke(null));
                    return null;
            }
        }
        /// <summary>
        /// Paints the selection decoration for a time-zone item. It reads both anchors from the
        /// shared cell and then walks the point list built by the caller.
        /// </summary>
        internal class FiboTimeZonePointsGetter : OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.AbXYTransform, IGraphics, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<DrawingItemLib.FiboTimeZone> hItem;
            /// <summary>
            /// Holds one entry for a single grabbed anchor, or two entries when the whole item is
            /// dragged; the flag in each entry is what PointMarkDrawer2 forwards.
            /// </summary>
            public FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList;
            internal FiboTimeZonePointsGetter(FSharpRef<DrawingItemLib.FiboTimeZone> hItem, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList) {
                    this.hItem = hItem;
                    this.ptList = ptList;
            }

            public override Unit Invoke(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, IGraphics g) {
                    // drawItemMark runs before the iteration, so the per-point marks are painted
                    // on top of the item mark. aInfo is accepted but not used here.
                    DrawingItemLib.drawItemMark(g, trans, this.hItem.contents._pt1, this.hItem.contents._pt2);
                    ListModule.Iterate<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>>(new DrawingItemLib.PointMarkDrawer2(trans, g), this.ptList);
                    return null;
            }
        }
        /// <summary>
        /// Keeps the second anchor fixed at the value the item had when this function was created,
        /// and replaces the first. For example, with _pt2 = B, a drag to P yields (P, B).
        /// </summary>
        internal class PairWithSecondPoint : FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> {
            internal PairWithSecondPoint(DrawingItemLib.FiboTimeZone @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.FiboTimeZone @this;

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt) {
                    return Tuple.Create<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(abPt, this.@this._pt2);
            }
        }
        /// <summary>
        /// Mirror of PairWithSecondPoint: the first anchor stays at its captured value and the new
        /// point becomes the second. With _pt1 = A, a drag to P yields (A, P).
        /// </summary>
        internal class PairWithFirstPoint : FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> {
            internal PairWithFirstPoint(DrawingItemLib.FiboTimeZone @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.FiboTimeZone @this;
            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt) {
                    return Tuple.Create<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(this.@this._pt1, abPt);
            }
        }
        /// <summary>
        /// Body-drag mapping. It stores both anchors and the grab position as internal-coordinate
        /// pairs taken at pointer-down, so every later move is measured from that fixed start.
        /// </summary>
        internal class TimeZoneMoveFunc : FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> {
            public BaseTypes.AbXYTransform trans;
            public BaseTypes.AbXYRevTransform revTrans;
            public Tuple<double, double> pt;
            public Tuple<double, double> pt1;
            public Tuple<double, double> pt2;
            internal TimeZoneMoveFunc(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2) {
                    this.trans = trans;
                    this.revTrans = revTrans;
                    this.pt = pt;
                    this.pt1 = pt1;
                    this.pt2 = pt2;
            }

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt) {
                    // Argument order for moveItem is: both transforms, first anchor x,y, second
                    // anchor x,y, grab position x,y, then the current absolute point. Reordering
                    // the stored tuples would change which point moveItem treats as the grab
                    // origin.
                    return DrawingItemLib.moveItem(this.trans, this.revTrans, this.pt1.Item1, this.pt1.Item2, this.pt2.Item1, this.pt2.Item2, this.pt.Item1, this.pt.Item2, abPt);
            }
        }

      [CompilationMapping(SourceConstructFlags.ObjectType)]
      public partial class FiboExpansion : BaseTypes.IDrawingItem
      {
        internal double width;
        internal BaseTypes.AbsolutePoint pt2;
        internal BaseTypes.AbsolutePoint pt1;
        internal double[] lines;
        internal DashStyle lineType;
        internal Color lineColor;
        internal FSharpFunc<Unit, Font> fontF;
        internal MisaNo.Util.Util.Id dItemId;
        internal BaseTypes.AbsolutePoint _pt1;
        internal BaseTypes.AbsolutePoint _pt2;
        internal Color _lineColor;
        internal double _width;
        internal DashStyle _lineType;
        internal BaseTypes.IView _view;
        public override string ToString()
        {

          // X is formatted with plain ToString, while Y goes through JsOverride.strN with Some(1).
          // The text is built from pt1/pt2, not from the underscore fields used elsewhere.
          return (((("Fibo-Expansion:(" + pt1.X.ToString()) + ",") + JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y)) + ")-(" + pt2.X.ToString()) + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
        }
        /// <summary>
        /// Hit-tests a pointer position against this item. It returns a handler option for the
        /// first matching region, or null (F#'s None) when the pointer is on neither anchor nor
        /// body.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
        FSharpOption<BaseTypes.DItemHandler> BaseTypes.IDrawingItem.ToHandler(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, bool asItem, PointF pt)
        {
            // Both the pointer (through revTrans) and the anchors (through trans) are put into the
            // same internal coordinate space, so the comparisons below measure like with like.
            Tuple<double, double> uPt = uiPtToI(revTrans, pt);
            Tuple<double, double> ptt = abPtToI(trans, this._pt1);
            Tuple<double, double> ptt1 = abPtToI(trans, this._pt2);
            // The fixed UI margin is converted separately per axis, because the x and y scales
            // differ. Math.Abs keeps each tolerance non-negative even if a conversion returns a
            // negative span.
            double hMargin = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
            double vMargin = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
            // A single mutable cell shared by the getters and by the handler built from this call.
            // It starts out holding this item, and every rebuild during the drag replaces its
            // contents.
            FSharpRef<DrawingItemLib.FiboExpansion> hItem = new FSharpRef<DrawingItemLib.FiboExpansion>(this);

            {
           // Both getters read through hItem rather than capturing this, so they report the
           // anchors of the most recently rebuilt item.
           FSharpFunc<Unit, BaseTypes.AbsolutePoint> getPt = new DrawingItemLib.FirstPointGetter(hItem);

           FSharpFunc<Unit, BaseTypes.AbsolutePoint> getPt1 = new DrawingItemLib.SecondPointGetter(hItem);
           // Anchor grabs are tried only when asItem is false; when it is true, only the body test
           // can match. The first anchor is tested before the second, so if both lie within the
           // margin (anchors very close together), the first anchor wins. A first-anchor grab
           // marks just that point, with flag true.
           if (!asItem && nearPt(hMargin, vMargin, uPt.Item1, uPt.Item2, ptt.Item1, ptt.Item2))
           return DrawingItemLib.CreateFiboExpansionHandler(this, hItem, new ExpansionPairWithSecondPoint(this), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt, true), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Empty));
           else if (!asItem && nearPt(hMargin, vMargin, uPt.Item1, uPt.Item2, ptt1.Item1, ptt1.Item2))
           return DrawingItemLib.CreateFiboExpansionHandler(this, hItem, new DrawingItemLib.ExpansionPairWithFirstPoint(this), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt1, true), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Empty));
           else if (isOnItem(hMargin, vMargin, ptt.Item1, ptt.Item2, ptt1.Item1, ptt1.Item2, uPt.Item1, uPt.Item2))
           return DrawingItemLib.CreateFiboExpansionHandler(this, hItem, new DrawingItemLib.ExpansionMoveFunc(trans, revTrans, uPt, ptt, ptt1), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt, false), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt1, false), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Empty)));

           // Reached when no region matched, which the caller receives as an empty option.
           return null;
           };
        }
      }

        /// <summary>
        /// Reads the first anchor of whatever expansion item the shared cell currently holds, so it
        /// is evaluated lazily, each time it is called.
        /// </summary>
        internal class FirstPointGetter : FSharpFunc<Unit, BaseTypes.AbsolutePoint> {
            public FSharpRef<DrawingItemLib.FiboExpansion> hItem;
            internal FirstPointGetter(FSharpRef<DrawingItemLib.FiboExpansion> hItem) {
                    this.hItem = hItem;
            }

            public override BaseTypes.AbsolutePoint Invoke(Unit unitVar0) {
                    return this.hItem.contents._pt1;
            }
        }
        /// <summary>
        /// Same as FirstPointGetter but for the second anchor; the body-drag list pairs both
        /// getters with flag false.
        /// </summary>
        internal class SecondPointGetter : FSharpFunc<Unit, BaseTypes.AbsolutePoint> {
            public FSharpRef<DrawingItemLib.FiboExpansion> hItem;
            internal SecondPointGetter(FSharpRef<DrawingItemLib.FiboExpansion> hItem) {
                    this.hItem = hItem;
            }

            public override BaseTypes.AbsolutePoint Invoke(Unit unitVar0) {
                    return this.hItem.contents._pt2;
            }
        }
        /// <summary>
        /// Expansion counterpart of FiboTimeZoneMoveHandler. Style, levels, font and view are
        /// copied from the item captured at pointer-down, not from the cell, so every rebuild
        /// starts from the same base and only the anchors vary.
        /// </summary>
        internal class ExpansionRebuilder : FSharpFunc<BaseTypes.AbsolutePoint, BaseTypes.IDrawingItem> {
            internal ExpansionRebuilder(DrawingItemLib.FiboExpansion @this, FSharpRef<DrawingItemLib.FiboExpansion> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.hItem = hItem;
                this.newPTF = newPTF;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DrawingItemLib.FiboExpansion @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<DrawingItemLib.FiboExpansion> hItem;
            public FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF;
            public override BaseTypes.IDrawingItem Invoke(BaseTypes.AbsolutePoint abPt) {
                Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> ptsTuple = this.newPTF.Invoke(abPt);
                BaseTypes.AbsolutePoint item2 = ptsTuple.Item2;
                BaseTypes.AbsolutePoint item1 = ptsTuple.Item1;

                // Storing into hItem before returning is what lets ExpansionMarkRenderer and the
                // getters draw the new anchors. If this assignment were dropped, the marks would
                // stay at the old position while the returned item moved.
                this.hItem.contents = new DrawingItemLib.FiboExpansion(this.@this.dItemId, item1, item2, this.@this.lineType, this.@this.lineColor, this.@this.width, this.@this.fontF, this.@this.lines, this.@this._view);
                return this.hItem.contents;
            }
        }
        /// <summary>
        /// Draws one point mark for the expansion item from a (getter, flag) pair, calling the
        /// getter with Unit (null) at draw time.
        /// </summary>
        internal class ExpansionPointMarkDrawer : FSharpFunc<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>, Unit> {
            public BaseTypes.AbXYTransform trans;
            public IGraphics g;
            internal ExpansionPointMarkDrawer(BaseTypes.AbXYTransform trans, IGraphics g) {
                this.trans = trans;
                this.g = g;
            }

            public override Unit Invoke(Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool> tupledArg) {
                FSharpFunc<Unit, BaseTypes.AbsolutePoint> item = tupledArg.Item1;
                bool item2 = tupledArg.Item2;
                DrawingItemLib.drawPtMark(this.g, this.trans, item2, item.Invoke(null));
                return null;
            }
        }
        /// <summary>
        /// Paints the expansion's item mark from the shared cell and then each entry of ptList on
        /// top. The list and the cell come from the same ToHandler call.
        /// </summary>
        internal class ExpansionMarkRenderer : OptimizedClosures.FSharpFunc<BaseTypes.AreaInfo, BaseTypes.AbXYTransform, IGraphics, Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<DrawingItemLib.FiboExpansion> hItem;
            public FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList;
            internal ExpansionMarkRenderer(FSharpRef<DrawingItemLib.FiboExpansion> hItem, FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList) {
                this.hItem = hItem;
                this.ptList = ptList;
            }

            public override Unit Invoke(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, IGraphics g) {
                DrawingItemLib.drawItemMark(g, trans, this.hItem.contents._pt1, this.hItem.contents._pt2);
                ListModule.Iterate<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>>(new DrawingItemLib.ExpansionPointMarkDrawer(trans, g), this.ptList);
                return null;
            }
        }
        /// <summary>
        /// Used when the first anchor is grabbed: the new point replaces it, and _pt2 stays as
        /// captured from the item at pointer-down.
        /// </summary>
        internal class ExpansionPairWithSecondPoint : FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> {
            internal ExpansionPairWithSecondPoint(DrawingItemLib.FiboExpansion @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.FiboExpansion @this;
            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt) {
                return Tuple.Create<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(abPt, this.@this._pt2);
            }
        }
        /// <summary>
        /// Used when the second anchor is grabbed: _pt1 stays as captured, and the new point
        /// becomes the second anchor.
        /// </summary>
        internal class ExpansionPairWithFirstPoint : FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> {
            internal ExpansionPairWithFirstPoint(DrawingItemLib.FiboExpansion @this)
            {
                this.@this = @this;
            }

            public DrawingItemLib.FiboExpansion @this;
            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt) {
                    return Tuple.Create<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>(this.@this._pt1, abPt);
            }
        }
        /// <summary>
        /// Body-drag mapping for the expansion. The fields are set from (uPt, ptt, ptt1), so pt is
        /// the grab position and pt1/pt2 are the anchors, all in internal coordinates.
        /// </summary>
        internal class ExpansionMoveFunc : FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> {
            public BaseTypes.AbXYTransform trans;
            public BaseTypes.AbXYRevTransform revTrans;
            public Tuple<double, double> pt;
            public Tuple<double, double> pt1;
            public Tuple<double, double> pt2;
            internal ExpansionMoveFunc(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, Tuple<double, double> pt, Tuple<double, double> pt1, Tuple<double, double> pt2) {
                    this.trans = trans;
                    this.revTrans = revTrans;
                    this.pt = pt;
                    this.pt1 = pt1;
                    this.pt2 = pt2;
            }

            public override Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint> Invoke(BaseTypes.AbsolutePoint abPt) {
                    return DrawingItemLib.moveItem(this.trans, this.revTrans, this.pt1.Item1, this.pt1.Item2, this.pt2.Item1, this.pt2.Item2, this.pt.Item1, this.pt.Item2, abPt);
            }
        }

      [CompilationMapping(SourceConstructFlags.ObjectType)]
      public partial class FiboFan : BaseTypes.IDrawingItem
      {
        internal double width;
        internal BaseTypes.AbsolutePoint pt2;
        internal BaseTypes.AbsolutePoint pt1;
        internal DashStyle lineType;
        internal Color lineColor;
        internal FSharpFunc<Unit, Font> fontF;
        internal MisaNo.Util.Util.Id dItemId;
        internal BaseTypes.AbsolutePoint _pt1;
        internal BaseTypes.AbsolutePoint _pt2;
        internal Color _lineColor;
        internal double _width;
        internal DashStyle _lineType;
        internal BaseTypes.IView _view;
        /// <summary>
        /// Read-only view of the current anchors; it exposes _pt1 and _pt2, not pt1 and pt2.
        /// </summary>
        public BaseTypes.AbsolutePoint Point1
        {
            get
            {
                return this._pt1;
            }
        }

        public BaseTypes.AbsolutePoint Point2
        {
            get
            {
                return this._pt2;
            }
        }

        public DashStyle LineType
        {
            get
            {
                return this._lineType;
            }
        }

        /// <summary>
        /// Returns lineColor, while Clone and ShrinkIndex pass _lineColor on to the new item.
        /// </summary>
        public Color Color
        {
            get
            {
                return this.lineColor;
            }
        }

        public double Width
        {
            get
            {
                return  this._width;
            }
        }

        /// <summary>
        /// Exposes the font factory itself rather than a Font, so callers decide when to create
        /// one.
        /// </summary>
        public FSharpFunc<Unit, Font> FontF { get{ return this.fontF;}}

        public override string ToString()
        {

            return (((("Fibo-fan:(" + pt1.X.ToString()) + ",") + JsOverride.strN(FSharpOption<int>.Some(1), pt1.Y)) + ")-(" + pt2.X.ToString()) + "," + JsOverride.strN(FSharpOption<int>.Some(1), pt2.Y) + ")";
        }

        /// <summary>
        /// Renders by projecting both anchors to screen points with ptFromAb and handing them to
        /// drawFiboFan. aInfo is not consulted.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1})]
        void BaseTypes.IDrawingItem.Render(BaseTypes.AreaInfo aInfo, BaseTypes.AbXYTransform trans, IGraphics g)
        {
                DrawingItemLib.FiboFan _this = this;

          // fontF is invoked on every render, so each paint gets the font the factory produces at
          // that time.
          _this.drawFiboFan(g, DrawingItemLib.ptFromAb(trans, this._pt1), DrawingItemLib.ptFromAb(trans, this._pt2), this.fontF.Invoke(null));
        }

        /// <summary>
        /// Same hit-test order as the expansion item: first anchor, then second anchor, then body.
        /// Each branch differs only in the pair-mapping function and the point list handed to
        /// CreateFiboFanHandler.
        /// </summary>
        [CompilationArgumentCounts(new int[] {1, 1, 1, 1})]
        FSharpOption<BaseTypes.DItemHandler> BaseTypes.IDrawingItem.ToHandler(BaseTypes.AbXYTransform trans, BaseTypes.AbXYRevTransform revTrans, bool asItem, PointF pt)
        {

           Tuple<double, double> uPt = uiPtToI(revTrans, pt);
            Tuple<double, double> ptt = abPtToI(trans, this._pt1);
            Tuple<double, double> ptt1 = abPtToI(trans, this._pt2);
            double hMargin = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
            double vMargin = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
            FSharpRef<DrawingItemLib.FiboFan> hItem = new FSharpRef<DrawingItemLib.FiboFan>(this);

            {
           FSharpFunc<Unit, BaseTypes.AbsolutePoint> getPt = new FanFirstPointGetter(hItem);
 
           FSharpFunc<Unit, BaseTypes.AbsolutePoint> getPt1 = new FanSecondPointGetter(hItem);
           // Anchor tests are skipped when asItem is true. A first-anchor hit wins over a
           // second-anchor hit when both are within the margin.
           if (!asItem && nearPt(hMargin, vMargin, uPt.Item1, uPt.Item2, ptt.Item1, ptt.Item2))
           return DrawingItemLib.CreateFiboFanHandler(this, hItem, new FanPairWithSecondPoint(this), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt, true), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Empty));
          else if (!asItem && nearPt(hMargin, vMargin, uPt.Item1, uPt.Item2, ptt1.Item1, ptt1.Item2))
          return DrawingItemLib.CreateFiboFanHandler(this, hItem, new FanPairWithFirstPoint(this), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt1, true), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Empty));
          else if (isOnItem(hMargin, vMargin, ptt.Item1, ptt.Item2, ptt1.Item1, ptt1.Item2, uPt.Item1, uPt.Item2))
          return DrawingItemLib.CreateFiboFanHandler(this, hItem, new FanMoveFunc(trans, revTrans, uPt, ptt, ptt1), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt, false), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Cons(Tuple.Create<FSharpFunc<Unit,BaseTypes.AbsolutePoint>, bool>(getPt1, false), FSharpList<Tuple<FSharpFunc<Unit,BaseTypes.AbsolutePoint>,bool>>.Empty)));

                // No region matched; null is the F# None for the option result.
                return null;
           };
        }
        /// <summary>
        /// Takes the current global counter as the new Id and then advances the counter by one. For
        /// example, CurrentId 41 gives the clone Id 41 and leaves the counter at 42, so the clone
        /// never shares dItemId with this item.
        /// </summary>
        BaseTypes.IDrawingItem BaseTypes.IDrawingItem.Clone() {
                int freshId = MisaNo.Util.Util.CurrentId;
                MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
                return new DrawingItemLib.FiboFan(new MisaNo.Util.Util.Id(freshId), this._pt1, this._pt2, this._lineType, this._lineColor, this._width, this.fontF, this._view);
        }
        /// <summary>
        /// Keeps dItemId, unlike Clone, and passes both anchors through shrinkIndex with the same
        /// shCnt. Style, font and view are carried over unchanged.
        /// </summary>
        BaseTypes.IDrawingItem BaseTypes.IDrawingItem.ShrinkIndex(int shCnt) {
                return new DrawingItemLib.FiboFan(this.dItemId, DrawingItemLib.shrinkIndex(shCnt, this._pt1), DrawingItemLib.shrinkIndex(shCnt, this._pt2), this._lineType, this._lineColor, this._width, this.fontF, this._view);
        }
        
        /// <summary>
        /// Returns the identity fixed at construction; rebuilds during a drag and ShrinkIndex
        /// preserve it.
        /// </summary>
        MisaNo.Util.Util.Id BaseTypes.IDrawingItem.Id {
                get {
                    return this.dItemId;
                }
        }
      }

        /// <summary>
        /// Reads the first anchor of the fan currently held in the shared cell, so marks follow
        /// each rebuilt fan.
        /// </summary>
        internal class FanFirstPointGetter : FSharpFunc<Unit, BaseTypes.AbsolutePoint> {
            public FSharpRef<DrawingItemLib.FiboFan> hItem;
            internal FanFirstPointGetter(FSharpRef<DrawingItemLib.FiboFan> hItem) {
                    this.hItem = hItem;
            }

            public override BaseTypes.AbsolutePoint Invoke(Unit unitVar0) {
                    return this.hItem.contents._pt1;
            }
        }
        /// <summary>
        /// Second-anchor counterpart of FanFirstPointGetter; used alone for a second-anchor grab
        /// and together with it, flagged false, for a body drag.
        /// </summary>
        internal class FanSecondPointGetter : FSharpFunc<Unit, BaseTypes.AbsolutePoint> {
            public FSharpRef<DrawingItemLib.FiboFan> hItem;
            internal FanSecondPointGetter(FSharpRef<DrawingItemLib.FiboFan> hItem) {
                    this.hItem = hItem;
            }

            public override BaseTypes.AbsolutePoint Invoke(Unit unitVar0) {
                    return this.hItem.contents._pt2;
            }
        }
    }
}
