/*
 * Supplies the drawing-item layer of a chart. DItemFacade keeps the drawing items for one key,
 * kept in step with a shared store through an event subscription. It picks the first item that
 * yields a handler at a mouse location and renders the items together with any create, move or
 * hover handler in progress. Most other classes are F# closure objects (FSharpFunc subclasses)
 * whose fields hold the captured values and whose Invoke holds the body; several only read or
 * write the facade's _dIHandle, return its key or forward to pickHandlable. TrendLine builds drag
 * handlers that share a FSharpRef cell, so point getters and the move handler always see the
 * latest line.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using static Trading.Chart.BaseTypes;
using static MisaNo.Util.Util;

namespace Trading.Chart
{
    /// <summary>Provides specific drawing item facility</summary>
    public static partial class DrawingItemLib
    {
        /// <summary>Drawing item facility for the chart</summary>
        public partial class DItemFacade : IMouseHandlerSource
        {
            /// <summary>
            /// Drops the current store subscription, if any; when _registedKey is None the iterate
            /// does nothing, so calling this twice is harmless.
            /// </summary>
            internal void unRegist()
            {
                // UnregisterAction disposes the subscription and resets _registedKey, so after
                // this call the facade no longer reacts to store changes.
                OptionModule.Iterate((FSharpFunc<Tuple<DItemKey, IDisposable>, Unit>)(new UnregisterAction(this)), this._registedKey);
            }
            /// <summary>
            /// Binds the facade to a key: subscribes to store changes for it, loads its items, and
            /// writes back a pruned list when dropOld changed anything.
            /// </summary>
            internal void regist(DItemKey key)
            {
                // Unsubscribing first keeps at most one live subscription, so switching keys never
                // leaves an old handler updating _items.
                this.unRegist();
                {
                    // The subscription is made before the items are read, so a store change that
                    // arrives after the read still reaches ItemsUpdateHandler.
                    IEvent<FSharpHandler<Tuple<DItemKey, FSharpList<IDrawingItem>>>, Tuple<DItemKey, FSharpList<IDrawingItem>>> evt = store._itemChangedEvent.Publish;
                    FSharpFunc<Tuple<DItemKey, FSharpList<IDrawingItem>>, Unit> handler = new ItemsUpdateHandler(this, key);
                    // Keeps the key with its IDisposable so unRegist can dispose exactly this
                    // subscription later.
                    this._registedKey = FSharpOption<Tuple<DItemKey, IDisposable>>.Some(new Tuple<DItemKey, IDisposable>(key, CommonExtensions.SubscribeToObservable((IObservable<Tuple<DItemKey, FSharpList<IDrawingItem>>>)evt, handler)));
                }
                // dropOld prunes the stored list; its result becomes the facade's working list
                // whether or not anything was removed.
                FSharpList<IDrawingItem> a = store.Items(key);
                FSharpList<IDrawingItem> b = dropOld.Invoke(a);
                _items = b;
                // Structural comparison: the store is written back only when pruning changed the
                // list, so an unchanged list triggers no extra update.
                if (!b.Equals((object)a, LanguagePrimitives.GenericEqualityComparer))
                {
                    store.upd_trig(key, b);
                }
            }

            /// <summary>
            /// Returns the first item in _items, in list order, whose ToHandler yields a handler at
            /// loc, paired with that handler; None when no item matches or the list is empty.
            /// </summary>
            internal FSharpOption<Tuple<IDrawingItem, DItemHandler>> pickHandlable(AbXYTransform trans, AbXYRevTransform revTransnot, bool asItem, PointF loc)
            {
                return ListModule.TryPick((FSharpFunc<IDrawingItem, FSharpOption<Tuple<IDrawingItem, DItemHandler>>>)(new PickHandlableClosure(trans, revTransnot, asItem, loc)), this._items);
            }
        }

        /// <summary>
        /// Maps an item to a copy shifted by ShrinkIndex with the captured count, for use with list
        /// mapping.
        /// </summary>
        class ShrinkIndexer : FSharpFunc<IDrawingItem, IDrawingItem>
        {
            public int shCnt;
            internal ShrinkIndexer(int shCnt) { this.shCnt = shCnt; }
            public override IDrawingItem Invoke(IDrawingItem i) { return i.ShrinkIndex(shCnt); }
        }

        partial class DrawItemAction : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AreaInfo aInfo;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IGraphics Graphics;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public AbXYTransform trans;
            public DItemHandler Handler;
            internal DrawItemAction(AreaInfo aInfo, IGraphics g, AbXYTransform trans, DItemHandler h) { this.aInfo = aInfo; this.Graphics = g; this.trans = trans; this.Handler = h; }
            /// <summary>
            /// Forwards the captured area, transform and graphics to the handler's Render function
            /// in one curried call.
            /// </summary>
            public override Unit Invoke(Unit unitVar0) { return FSharpFunc<AreaInfo, AbXYTransform>.InvokeFast(Handler.Render, aInfo, trans, Graphics); }
        }
        /// <summary>
        /// Defers rendering of one item so it can be run through the logging wrapper.
        /// </summary>
        class ItemRenderThunk : FSharpFunc<Unit, Unit>
        {            
            public AreaInfo aInfo;
            public IGraphics Graphics;
            public AbXYTransform trans;
            public IDrawingItem item;
            internal ItemRenderThunk(AreaInfo aInfo, IGraphics g, AbXYTransform trans, IDrawingItem item)
            {
                this.aInfo = aInfo; this.Graphics = g; this.trans = trans; this.item = item;
            }
            public override Unit Invoke(Unit unitVar0) { item.Render(aInfo, trans, Graphics); return null; }
        }
        /// <summary>
        /// Per-item action for indexed iteration; the index is ignored and each item's render is
        /// handed to Utils.try_log_exceptOF as a thunk.
        /// </summary>
        class ItemRenderLogger : OptimizedClosures.FSharpFunc<int, IDrawingItem, Unit>
        {
            public AreaInfo aInfo;            
            public IGraphics Graphics;
            public AbXYTransform trans;
            internal ItemRenderLogger(AreaInfo aInfo, IGraphics g, AbXYTransform trans)
            { this.aInfo = aInfo; this.Graphics = g; this.trans = trans; }
            public override Unit Invoke(int i, IDrawingItem item)
            {
                Utils.try_log_exceptOF(new ItemRenderThunk(aInfo, Graphics, trans, item));
                return null;
            }
        }
        /// <summary>
        /// Applies the captured indexed action to every element of a list, in order.
        /// </summary>
        class ListIterateClosure : FSharpFunc<FSharpList<IDrawingItem>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<int, FSharpFunc<IDrawingItem, Unit>> action;
            internal ListIterateClosure(FSharpFunc<int, FSharpFunc<IDrawingItem, Unit>> action) { this.action = action; }
            public override Unit Invoke(FSharpList<IDrawingItem> list)
            { ListModule.IterateIndexed(action, list); return null; }
        }

        /// <summary>
        /// Predicate that keeps items whose Id differs from orgItem's Id, using F# generic
        /// structural equality.
        /// </summary>
        class DifferentIdFilter : FSharpFunc<IDrawingItem, bool>
        {
            public IDrawingItem orgItem;
            internal DifferentIdFilter(IDrawingItem orgItem) { this.orgItem = orgItem; }
            public override bool Invoke(IDrawingItem item)
            {
                {
                    Id a = item.Id;
                    Id b = orgItem.Id;
                    return !(LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Id>(a, b));
                }
            }
        }

        /// <summary>
        /// Paints the facade's items, choosing what to show from the current _dIHandle state.
        /// </summary>
        class HandleRenderer : FSharpFunc<IGraphics, Unit>
        {
            internal HandleRenderer(DItemFacade @this, AreaInfo aInfo)
            {
                this.@this = @this;
                this.aInfo = aInfo;
            }

            public DItemFacade @this;
            public AreaInfo aInfo;

            public override Unit Invoke(IGraphics g)
            {
                // The UI transform is read once per paint and shared by the handler draw and every
                // item render.
                AbXYTransform trans = this.@this.abUITrans.Invoke(null);

                FSharpFunc<FSharpList<IDrawingItem>, Unit> render;
                {
                    FSharpFunc<int, FSharpFunc<IDrawingItem, Unit>> action = new ItemRenderLogger(aInfo, g, trans);
                    render = new ListIterateClosure(action);
                }

                DItemHandle dHdl = this.@this._dIHandle;
                IDrawingItem item;
                DItemHandler h;

                // While moving, the handler is drawn and the list shown is the new item followed
                // by every stored item except those with the original's Id, so the item appears
                // only at its new place. Example: items [A; B] with B moved to B' renders [B'; A].
                if (dHdl is DItemHandle.DIHMove)
                {
                    DItemHandle.DIHMove move = (DItemHandle.DIHMove)dHdl;
                    item = move.Item2; // origItem
                    IDrawingItem newItem = move.Item1;
                    h = move.Item3;
                    DrawItemSafely(aInfo, g, trans, h);
                    FSharpList<IDrawingItem> items = ListModule.Filter((FSharpFunc<IDrawingItem, bool>)(new DifferentIdFilter(item)), this.@this._items);
                    return render.Invoke(FSharpList<IDrawingItem>.Cons(newItem, items));
                }
                // Any handle other than DIHMove and _DIHNone is cast to DIHCreate; the item being
                // created is put in front of the stored items without being added to them.
                if (!(dHdl is DItemHandle._DIHNone))
                {
                    DItemHandle.DIHCreate create = (DItemHandle.DIHCreate)dHdl;
                    item = create.Item1;
                    h = create.Item2;
                    DrawItemSafely(aInfo, g, trans, h);
                    return render.Invoke(FSharpList<IDrawingItem>.Cons(item, this.@this._items));
                }

                // With no drag in progress, a hover handler (F# None is null) is drawn before the
                // plain item list.
                FSharpOption<DItemHandler> _mOverHandler = this.@this._mOverHandler;
                if (_mOverHandler != null)
                {
                    DrawItemSafely(aInfo, g, trans, _mOverHandler.Value);
                }

                return render.Invoke(this.@this._items);
            }
        }

        /// <summary>
        /// Closure reading the facade's current handle state.
        /// </summary>
        class HandleGetter : FSharpFunc<Unit, DItemHandle>
        {
    internal HandleGetter(DItemFacade @this)
    {
        this.@this = @this;
    }

            public DItemFacade @this;

            public override DItemHandle Invoke(Unit unitVar0)
            {
                return this.@this._dIHandle;
            }
        }

        /// <summary>
        /// Closure replacing the facade's handle state; the new value is used by the next
        /// HandleRenderer paint.
        /// </summary>
        class HandleSetter : FSharpFunc<DItemHandle, Unit>
        {
    internal HandleSetter(DItemFacade @this)
    {
        this.@this = @this;
    }

            public DItemFacade @this;

            public override Unit Invoke(DItemHandle dIHandle)
            {
                this.@this._dIHandle = dIHandle;
                return null;
            }
        }

        /// <summary>
        /// Closure returning the facade's key from toKey at call time, not at construction.
        /// </summary>
        class KeyGetter : FSharpFunc<Unit, DItemKey>
        {
    internal KeyGetter(DItemFacade @this)
    {
        this.@this = @this;
    }

            public DItemFacade @this;

            public override DItemKey Invoke(Unit a)
            {
                return this.@this.toKey();
            }
        }

        class HandleReader : FSharpFunc<Unit, DItemHandle>
        {
    internal HandleReader(DItemFacade @this)
    {
        this.@this = @this;
    }

            public DItemFacade @this;
            public override DItemHandle Invoke(Unit unitVar0)
            {
                return this.@this._dIHandle;
            }
        }

        class HandleWriter : FSharpFunc<DItemHandle, Unit>
        {
    internal HandleWriter(DItemFacade @this)
    {
        this.@this = @this;
    }

            public DItemFacade @this;

            public override Unit Invoke(DItemHandle dIHandle)
            {
                this.@this._dIHandle = dIHandle;
                return null;
            }
        }

        /// <summary>
        /// Curried-function wrapper that lets F# code call the facade's pickHandlable with four
        /// arguments.
        /// </summary>
        class PickHandlableInvoker : OptimizedClosures.FSharpFunc<
            AbXYTransform, AbXYRevTransform, bool, PointF,
            FSharpOption<Tuple<IDrawingItem, DItemHandler>>
            >
        {
            public DItemFacade @this;
            internal PickHandlableInvoker(DItemFacade @this) { this.@this = @this; }
            public override FSharpOption<Tuple<IDrawingItem, DItemHandler>>
                Invoke(AbXYTransform trans, AbXYRevTransform revTransnot, bool asItem, PointF loc)
            { return this.@this.pickHandlable(trans, revTransnot, asItem, loc); }
        }

        class KeyProvider : FSharpFunc<Unit, DItemKey>
        {
    internal KeyProvider(DItemFacade @this)
    {
        this.@this = @this;
    }

            public DItemFacade @this;

            public override DItemKey Invoke(Unit a)
            {
                return this.@this.toKey();
            }
        }

        class PickHandlableForwarder : OptimizedClosures.FSharpFunc<
            AbXYTransform, AbXYRevTransform, bool, PointF,
            FSharpOption<Tuple<IDrawingItem, DItemHandler>>
            >
        {
            public DItemFacade @this;
            internal PickHandlableForwarder(DItemFacade @this) { this.@this = @this; }

            public override FSharpOption<Tuple<IDrawingItem, DItemHandler>>
                Invoke(AbXYTransform trans, AbXYRevTransform revTransnot, bool asItem, PointF loc)
            { return this.@this.pickHandlable(trans, revTransnot, asItem, loc); }
        }
        class KeyResolver : FSharpFunc<Unit, DItemKey>
        {
            internal KeyResolver(DItemFacade @this)
            {
                this.@this = @this;
            }

            public DItemFacade @this;

            public override DItemKey Invoke(Unit a)
            {
                return this.@this.toKey();
            }
        }

        partial class UnregisterAction : FSharpFunc<Tuple<DItemKey, IDisposable>, Unit>
        {
    internal UnregisterAction(DItemFacade @this)
    {
        this.@this = @this;
    }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DItemFacade @this;

            /// <summary>
            /// The key in the tuple is not used; only the subscription is disposed, and
            /// _registedKey is reset to None.
            /// </summary>
            public override Unit Invoke(Tuple<DItemKey, IDisposable> tupledArg)
            {
                DItemKey key = tupledArg.Item1;
                IDisposable key_Registed = tupledArg.Item2;

                key_Registed.Dispose();
                this.@this._registedKey = null;
                return null;
            }
        }

        partial class ItemsUpdateHandler : FSharpFunc<Tuple<DItemKey, FSharpList<IDrawingItem>>, Unit>
        {
    internal ItemsUpdateHandler(DItemFacade @this, DItemKey key)
    {
        this.@this = @this;
        this.key = key;
    }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DItemFacade @this;
            public DItemKey key;

            /// <summary>
            /// Store change callback: replaces the item list only for the registered key.
            /// </summary>
            public override Unit Invoke(Tuple<DItemKey, FSharpList<IDrawingItem>> tupledArg)
            {
                DItemKey a = tupledArg.Item1;
                FSharpList<IDrawingItem> b = tupledArg.Item2;

                // Keys are compared structurally, so an equal but distinct key value still
                // matches.
                if (key.Equals(a, LanguagePrimitives.GenericEqualityComparer))
                {
                    this.@this._items = b;
                }

                // A render is requested for every change event, matching key or not, except while
                // _shrinking is set.
                return ((!this.@this._shrinking) ? this.@this.raiseRender.Invoke(false):null);
            }
        }

        /// <summary>
        /// Pairs a handler with the item that produced it, for use with Option.map.
        /// </summary>
        class ItemHandlerTupler : FSharpFunc<DItemHandler, Tuple<IDrawingItem, DItemHandler>>
        {
            public IDrawingItem item; 

            internal ItemHandlerTupler(IDrawingItem item) { this.item = item; }

            public override Tuple<IDrawingItem, DItemHandler>
                Invoke(DItemHandler h)
            { return new Tuple<IDrawingItem, DItemHandler>(item, h); }
        }

        partial class PickHandlableClosure : FSharpFunc<IDrawingItem, FSharpOption<Tuple<IDrawingItem, DItemHandler>>>
        {
            public AbXYTransform trans;
            public AbXYRevTransform revTransnot;
            public bool asItem;
            public PointF loc;

            internal PickHandlableClosure(AbXYTransform trans, AbXYRevTransform revTransnot, bool asItem, PointF loc)
            { this.trans = trans; this.revTransnot = revTransnot; this.asItem = asItem; this.loc = loc; }
            // The item's handler at loc, paired with the item.
            public override FSharpOption<Tuple<IDrawingItem, DItemHandler>> Invoke(IDrawingItem item)
            { return OptionModule.Map(new ItemHandlerTupler(item), item.ToHandler(trans, revTransnot, asItem, loc)); }
        }

        /// <summary>
        /// Projects a node value to its optional typed value and optional index.
        /// </summary>
        class CandleValueSelector : FSharpFunc<DNodeValFromX, FSharpOption<Tuple<TypedValue, FSharpOption<int>>>>
        {
            internal CandleValueSelector() { }
            public override FSharpOption<Tuple<TypedValue, FSharpOption<int>>> Invoke(DNodeValFromX v)
            { return v.typedValueOpt; }
        }

        /// <summary>
        /// Converts an internal x value to UI space via Utils.xInterToUI with the two captured
        /// values and rect.
        /// </summary>
        class PixelToValueMapper : FSharpFunc<double, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RectangleF rect;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double tupledArg_0;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double tupledArg_1;
            internal PixelToValueMapper(RectangleF rect, double tupledArg_0, double tupledArg_1)
            { this.rect = rect; this.tupledArg_0 = tupledArg_0; this.tupledArg_1 = tupledArg_1; }
            public override double Invoke(double i) { return Utils.xInterToUI(tupledArg_0, tupledArg_1, rect, i); }
        }

        /// <summary>
        /// Projects a node value to its optional internal position.
        /// </summary>
        class CwaSelector : FSharpFunc<DNodeValFromX, FSharpOption<double>>
        {
            internal CwaSelector() { }
            public override FSharpOption<double> Invoke(DNodeValFromX v)
            { return v.interOpt; }
        }

        /// <summary>
        /// Identity on an optional double.
        /// </summary>
        class FirstValueSelector : FSharpFunc<FSharpOption<double>, FSharpOption<double>>
        {
            internal FirstValueSelector() { }
            public override FSharpOption<double> Invoke(FSharpOption<double> x) { return x; }
        }

        /// <summary>
        /// True for Some; F# represents None as null.
        /// </summary>
        class HasValuePredicate : FSharpFunc<FSharpOption<double>, bool>
        {
            internal HasValuePredicate() { }
            public override bool Invoke(FSharpOption<double> option)
            {
                return option != null;
            }
        }

        /// <summary>Line drawing (straight line drawing)</summary>
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class TrendLine : IDrawingItem
        {
            /// <summary>
            /// startPoint, endPoint, width and lineType are used by ToString and copied into moved
            /// lines; the underscored fields are read by hit testing and the point getters.
            /// </summary>
            internal double width;
            internal AbsolutePoint endPoint;
            internal AbsolutePoint startPoint;
            internal DashStyle lineType;
            internal Id dItemId;
            internal bool asHorizontal;
            internal AbsolutePoint _startPoint;
            internal AbsolutePoint _endPoint;
            internal FSharpFunc<Unit, MisaNo.UI.Primitive.Color> _colF;
            internal double _width;
            internal DashStyle _lineType;
      
            /// <summary>
            /// Formats as "tline:(x,y)-(x,y)"; X uses ToString and Y goes through JsOverride.strN
            /// with Some(1).
            /// </summary>
            public override string ToString()
            {
                string res;
                {
                    res = "tline:(" + (startPoint.X.ToString() + ("," + (JsOverride.strN(FSharpOption<int>.Some(1), startPoint.Y) + (")-(" + (endPoint.X.ToString() + ("," + (JsOverride.strN(FSharpOption<int>.Some(1), endPoint.Y) + ")")))))));

                    return res;
                }
            }

            /// <summary>
            /// Hit test: returns a handler for dragging one endpoint or the whole line when pt is
            /// within margin, otherwise None.
            /// </summary>
            FSharpOption<DItemHandler>
                IDrawingItem.ToHandler(AbXYTransform trans, AbXYRevTransform revTrans, bool asItem, PointF pt)
            {
                // The mouse point is converted through revTrans and both endpoints through trans,
                // so all three are compared in the same internal coordinates.
                Tuple<double, double> uiPtTpl = uiPtToI(revTrans, pt);
                Tuple<double, double> pt1Tpl = abPtToI(trans, _startPoint);
                Tuple<double, double> pt2Tpl = abPtToI(trans, _endPoint);

                // margin is converted to internal x and y tolerances; Math.Abs keeps them
                // non-negative even when a range conversion yields a negative value.
                double marginAbX = Math.Abs(revTrans.xUiRangeToInterRangeFn.Invoke(margin));
                double marginAbY = Math.Abs(revTrans.yUiRangeToInterRangeFn.Invoke(margin));
                {
                    // A shared ref cell: the point getters read whatever line it holds, so after a
                    // drag replaces its contents the marks follow the new points.
                    var hItem = new FSharpRef<TrendLine>(this);
                    FSharpFunc<Unit, AbsolutePoint> pt1ptf = new StartPointGetter(hItem);
                    FSharpFunc<Unit, AbsolutePoint> pt2ptf = new EndPointGetter(hItem);


                    // Endpoints are tested only when asItem is false; the start point is tested
                    // first, so on a line shorter than the margin the start point wins.
                    if ((!asItem) && (nearPt(marginAbX, marginAbY, uiPtTpl.Item1, uiPtTpl.Item2, pt1Tpl.Item1, pt1Tpl.Item2)))
                    {
                        // A single mark for the start point, flagged true for highlighting.
                        FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> i = FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(pt1ptf, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty);
                        return CreateTrendLineHandler(this, hItem, new TrendLineEndMover(this), i);
                    }
                    if ((!asItem) && (nearPt(marginAbX, marginAbY, uiPtTpl.Item1, uiPtTpl.Item2, pt2Tpl.Item1, pt2Tpl.Item2)))
                    {
                        // A single highlighted mark for the end point.
                        FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> i = FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(pt2ptf, true), FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty);
                        return CreateTrendLineHandler(this, hItem, new TrendLineStartMover(this), i);
                    }
                    // Body test, reached when asItem is true or neither endpoint is near.
                    if (isOnItem(marginAbX, marginAbY, pt1Tpl.Item1, pt1Tpl.Item2, pt2Tpl.Item1, pt2Tpl.Item2,
                          uiPtTpl.Item1, uiPtTpl.Item2))
                    {
                        // Both endpoints get marks, neither highlighted.
                        FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>> lst =
                        FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(
                            new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(pt1ptf, false),
                            FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Cons(new Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>(pt2ptf, false),
                                                     FSharpList<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>>.Empty));

                        // TrendLineMover captures the transforms and the original mouse and
                        // endpoint positions.
                        return CreateTrendLineHandler(this, hItem, new TrendLineMover(trans, revTrans, uiPtTpl, pt1Tpl, pt2Tpl), lst);
                    }
                    {
                        // No hit; null is F# None, so pickHandlable moves on to the next item.
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the start point of the line currently held in the shared cell.
        /// </summary>
        class StartPointGetter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<TrendLine> hItem;
            internal StartPointGetter(FSharpRef<TrendLine> hItem)
            { this.hItem = hItem; }
            public override AbsolutePoint Invoke(Unit unitVar0)
            { return hItem.contents._startPoint; }
        }

        /// <summary>
        /// Reads the end point of the line currently held in the shared cell.
        /// </summary>
        class EndPointGetter : FSharpFunc<Unit, AbsolutePoint>
        {
            public FSharpRef<TrendLine> hItem;
            internal EndPointGetter(FSharpRef<TrendLine> hItem)
            { this.hItem = hItem; }
            public override AbsolutePoint Invoke(Unit unitVar0)
            { return hItem.contents._endPoint; }
        }

        /// <summary>
        /// Turns a dragged position into a new TrendLine and publishes it through the shared cell.
        /// </summary>
        class TrendLineMoveHandler : FSharpFunc<AbsolutePoint, IDrawingItem>
        {
            internal TrendLineMoveHandler(TrendLine @this, FSharpRef<TrendLine> hItem, FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF)
            {
                this.@this = @this;
                this.newPTF = newPTF;
                this.hItem = hItem;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TrendLine @this;
            public FSharpFunc<AbsolutePoint, Tuple<AbsolutePoint, AbsolutePoint>> newPTF;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpRef<TrendLine> hItem;

            public override IDrawingItem Invoke(AbsolutePoint abPt)
            {                  
                // newPTF maps the pointer position to the new start and end points.
                Tuple<AbsolutePoint, AbsolutePoint> pts = newPTF.Invoke(abPt);
                AbsolutePoint pt2 = pts.Item2;
                AbsolutePoint pt1 = pts.Item1;
                // Id, line type, colour function, width and horizontal flag come from the line the
                // handler was built on, so each drag step keeps the original style.
                TrendLine _TrendLine = new TrendLine(@this.dItemId, pt1, pt2, @this.lineType, @this._colF, @this.width,
            @this.asHorizontal);
                // Updating the cell lets StartPointGetter and EndPointGetter return the new points
                // on the next mark draw.
                hItem.contents = _TrendLine;
                object result = _TrendLine;
                return (IDrawingItem)result;
            }
        }

        /// <summary>
        /// Draws one point mark, reading the point from its getter at draw time and highlighting it
        /// when the flag is true.
        /// </summary>
        class MarkRenderer : FSharpFunc<Tuple<FSharpFunc<Unit, AbsolutePoint>, bool>, Unit>
        {
            public AbXYTransform trans;
            public IGraphics g;
            internal MarkRenderer(AbXYTransform trans, IGraphics g)
            { this.trans = trans; this.g = g; }
            public override Unit Invoke(Tuple<FSharpFunc<Unit, AbsolutePoint>, bool> tupledArg)
            {                
                FSharpFunc<Unit, AbsolutePoint> ptf = tupledArg.Item1;
                bool hLgt = tupledArg.Item2;
                drawPtMark(g, trans, hLgt, ptf.Invoke(null));
                return null;
            }
        }
    }
}
