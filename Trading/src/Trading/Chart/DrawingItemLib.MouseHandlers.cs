/*
 * Turns mouse gestures over a chart into inserting, deleting, moving or copying drawing items.
 * DItemFacade checks whether the pointer is inside its main area and then builds one of three
 * IMouseHandler objects, chosen by its current DrawingItemOperation. Each handler is given
 * functions rather than values, so the handle state, transforms and store key are read fresh on
 * every event. The insert and move handlers follow Down, then Move, then Up: Down puts a DIHCreate
 * or DIHMove handle in place, Move rebuilds it from the pointer, and Up writes the result to the
 * shared store under toKey and resets the handle to DIHNone. A Move or Up that finds the wrong
 * handle case logs a warning and returns MHRNotHandled.
 */
namespace Trading.Chart {
  using System;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Control;
  using Microsoft.FSharp.Collections;
  public static partial class DrawingItemLib {
    public abstract partial class DItemHandle {
      /// <summary>
      /// Handle state while an item is being inserted. It holds the item as last built and the
      /// handler that rebuilds it. Only DIOpInsMHandler reads or writes this case.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreateDebugView))]
      public class DIHCreate : global::Trading.Chart.DrawingItemLib.DItemHandle {
        /// <summary>
        /// The item as last built from the pointer. On Up, the insert handler adds exactly this
        /// item to the store.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Trading.Chart.BaseTypes.IDrawingItem item1;
        /// <summary>
        /// Builds a new item from an absolute point through createItem. It is carried from one Move
        /// to the next, so every rebuild uses the handler that beginF returned on Down.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Trading.Chart.BaseTypes.DItemHandler item2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal DIHCreate(global::Trading.Chart.BaseTypes.IDrawingItem item1, global::Trading.Chart.BaseTypes.DItemHandler item2) {
          this.item1 = item1;
          this.item2 = item2;
        }
        /// <summary>
        /// The mapping marks this property as field 0 of union case 0, so F# code sees it as the
        /// first field of DIHCreate.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public global::Trading.Chart.BaseTypes.IDrawingItem Item1 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item1;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        public global::Trading.Chart.BaseTypes.DItemHandler Item2 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item2;
          }
        }
      }
    
      /// <summary>
      /// Handle state while an existing item is dragged. It holds the dragged state, the item as it
      /// was when pressed, and that item's handler. Only DIOpMovMHandler reads this case.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMoveDebugView))]
      public class DIHMove : global::Trading.Chart.DrawingItemLib.DItemHandle {
        /// <summary>
        /// The current dragged state. On Up it replaces item2 in the store.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Trading.Chart.BaseTypes.IDrawingItem item1;
        /// <summary>
        /// The item as it stood at the press. Move passes this item, not item1, to
        /// SetMoveHandleFromMouse, so each drag step starts from the pressed item. It is also the
        /// entry that Up looks for when replacing in the store.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Trading.Chart.BaseTypes.IDrawingItem item2;
        /// <summary>
        /// Handler of the picked or resolved item. It is passed on, unchanged, with item2 on every
        /// Move.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly global::Trading.Chart.BaseTypes.DItemHandler item3;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal DIHMove(global::Trading.Chart.BaseTypes.IDrawingItem item1, global::Trading.Chart.BaseTypes.IDrawingItem item2, global::Trading.Chart.BaseTypes.DItemHandler item3) {
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
        }
        /// <summary>
        /// The mapping tags for DIHMove use case 1 with field indexes 0 to 2, in the same order as
        /// the constructor arguments.
        /// </summary>
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public global::Trading.Chart.BaseTypes.IDrawingItem Item1 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item1;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public global::Trading.Chart.BaseTypes.IDrawingItem Item2 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item2;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
        public global::Trading.Chart.BaseTypes.DItemHandler Item3 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this.item3;
          }
        }
      }
    
      /// <summary>
      /// The case with no data, meaning no gesture is in progress. Both Up paths reset the handle
      /// to it through DIHNone.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
      [global::System.Diagnostics.DebuggerTypeProxyAttribute(typeof(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHNoneDebugView))]
      internal class _DIHNone : global::Trading.Chart.DrawingItemLib.DItemHandle {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal _DIHNone() {
        }
      }

      /// <summary>
      /// The debugger shows this view in place of a DIHCreate, as named by its DebuggerTypeProxy
      /// attribute. It reads the internal fields straight from the wrapped object.
      /// </summary>
      internal class DIHCreateDebugView {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreate _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public DIHCreateDebugView(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreate obj) {
          this._obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
        public global::Trading.Chart.BaseTypes.IDrawingItem Item1 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item1;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
        public global::Trading.Chart.BaseTypes.DItemHandler Item2 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item2;
          }
        }
      }

      /// <summary>
      /// Debugger view for DIHMove. It shows all three fields in constructor order.
      /// </summary>
      internal class DIHMoveDebugView {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMove _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public DIHMoveDebugView(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMove obj) {
          this._obj = obj;
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
        public global::Trading.Chart.BaseTypes.IDrawingItem Item1 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item1;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
        public global::Trading.Chart.BaseTypes.IDrawingItem Item2 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item2;
          }
        }
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
        public global::Trading.Chart.BaseTypes.DItemHandler Item3 {
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
          get {
            return this._obj.item3;
          }
        }
      }

      /// <summary>
      /// Debugger view for the case with no data. It wraps the object and shows no members.
      /// </summary>
      internal class DIHNoneDebugView {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal global::Trading.Chart.DrawingItemLib.DItemHandle._DIHNone _obj;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public DIHNoneDebugView(global::Trading.Chart.DrawingItemLib.DItemHandle._DIHNone obj) {
          this._obj = obj;
        }
      }
    }

    /// <summary>
    /// Handles one insert gesture. Down starts a new item at the pointer, each Move rebuilds it,
    /// and Up commits it to the store. It keeps no state of its own; the handle lives wherever
    /// getDIHandle and setDIHandle reach.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class DIOpInsMHandler : global::MisaNo.UI.Primitive.IMouseHandler {
        /// <summary>
        /// The facade passes reader and writer objects for its own handle, the insert operation's
        /// begin function, its reverse transform and a key provider. Every function that takes unit
        /// is called again on each event.
        /// </summary>
        internal DIOpInsMHandler(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DrawingItemLib.DItemHandle> getDIHandle, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.DrawingItemLib.DItemHandle, global::Microsoft.FSharp.Core.Unit> setDIHandle, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>> beginF, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DItemKey> toKey)
        {
            this.toKey = toKey;
            this.setDIHandle = setDIHandle;
            this.getDIHandle = getDIHandle;
            this.beginF = beginF;
            this.abUIRevTrans = abUIRevTrans;
        }

      /// <summary>
      /// Gives the store key that Up adds the finished item under.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DItemKey> toKey;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.DrawingItemLib.DItemHandle, global::Microsoft.FSharp.Core.Unit> setDIHandle;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DrawingItemLib.DItemHandle> getDIHandle;
      /// <summary>
      /// Creates the first item and its handler from the absolute point where the press happened.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>> beginF;
      /// <summary>
      /// Gives the current transform from UI to absolute coordinates. It is fetched on each event,
      /// so a view that changed between events is honoured.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans;
      /// <summary>
      /// Down starts the gesture, Move updates it and Up commits it. Any other event type is left
      /// to other handlers.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
      global::MisaNo.UI.Primitive.MouseHandleResult global::MisaNo.UI.Primitive.IMouseHandler.OnMouseEvent(global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx) {
        switch (me.EventType) {
          // Move is only meaningful after Down has put a DIHCreate in place. Any other handle logs
          // a warning and is not handled.
          case global::MisaNo.UI.Primitive.MouseEventType.Move: {
            global::Trading.Chart.DrawingItemLib.DItemHandle handle = this.getDIHandle.Invoke(null);
            global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreate creating = handle as global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreate;
            if (creating != null) {
              global::Trading.Chart.BaseTypes.DItemHandler handler = creating.item2;
              // Maps pointer pixels to an absolute chart point through the reverse transform that
              // is current at this moment.
              global::Trading.Chart.BaseTypes.AbsolutePoint point = global::Trading.Chart.BaseTypes.AbsolutePoint.FromPointF(this.abUIRevTrans.Invoke(null), new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y));
              // createItem gets only the current point. Anything kept from the press must
              // therefore already be held by the handler. The handler is stored again alongside
              // the new item, so the next Move uses it too.
              this.setDIHandle.Invoke(global::Trading.Chart.DrawingItemLib.DItemHandle.NewDIHCreate(handler.createItem.Invoke(point), handler));
              // The item changed shape, so a redraw is requested.
              ctx.SetNeedRender(true);
              return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
            }
            global::MisaNo.Log.logF.Invoke(string.Concat("[Warn]", "_dIHandle must be DIHCreate"));
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
          }
          // Down does not look at the existing handle. Any earlier state is overwritten by the new
          // DIHCreate.
          case global::MisaNo.UI.Primitive.MouseEventType.Down: {
            global::Trading.Chart.BaseTypes.AbsolutePoint point = global::Trading.Chart.BaseTypes.AbsolutePoint.FromPointF(this.abUIRevTrans.Invoke(null), new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y));
            global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.DrawingItemLib.DItemHandle, global::Microsoft.FSharp.Core.Unit> setHandle = this.setDIHandle;
            // beginF returns the starting item and the handler that later Move events use to
            // rebuild it.
            global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler> begun = this.beginF.Invoke(point);
            setHandle.Invoke(global::Trading.Chart.DrawingItemLib.DItemHandle.NewDIHCreate(begun.Item1, begun.Item2));
            ctx.SetNeedRender(true);
            return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
          }
          // Up commits only when a DIHCreate is present. Otherwise it logs a warning and is not
          // handled.
          case global::MisaNo.UI.Primitive.MouseEventType.Up: {
            global::Trading.Chart.DrawingItemLib.DItemHandle handle = this.getDIHandle.Invoke(null);
            global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreate creating = handle as global::Trading.Chart.DrawingItemLib.DItemHandle.DIHCreate;
            if (creating != null) {
              global::Trading.Chart.BaseTypes.IDrawingItem item = creating.item1;
              // Adds the last built item under the key taken at release time. The handler is not
              // stored.
              global::Trading.Chart.DrawingItemLib.store.Add(this.toKey.Invoke(null), item);
              // Clears the handle so the next Down starts fresh and a stray Move now hits the
              // warning path.
              this.setDIHandle.Invoke(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHNone);
              return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
            }
            global::MisaNo.Log.logF.Invoke(string.Concat("[Warn]", "_dIHandle must be DIHCreate"));
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
          }
          // Wheel or other event types are not claimed, so they can reach other handlers.
          default:
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
        }
      }
    }

    /// <summary>
    /// Deletes the drawing item under the pointer on a press. It keeps no handle state, so Move and
    /// Up only report themselves as handled with the default cursor.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class DIOpDelMHandler : global::MisaNo.UI.Primitive.IMouseHandler {
        /// <summary>
        /// pickHandlable is curried. It takes the transform, the reverse transform, a flag and a UI
        /// point, and returns an option of the item and handler found there.
        /// </summary>
        internal DIOpDelMHandler(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abUITrans, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYTransform, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYRevTransform, global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>>>>>> pickHandlable, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DItemKey> toKey)
        {
            this.toKey = toKey;
            this.pickHandlable = pickHandlable;
            this.abUITrans = abUITrans;
            this.abUIRevTrans = abUIRevTrans;
        }

      /// <summary>
      /// Gives the store key that a picked item is removed from.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DItemKey> toKey;
      /// <summary>
      /// The picker. It is called through InvokeFast with all four arguments at once.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYTransform, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYRevTransform, global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>>>>>> pickHandlable;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abUITrans;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans;
      [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
      global::MisaNo.UI.Primitive.MouseHandleResult global::MisaNo.UI.Primitive.IMouseHandler.OnMouseEvent(global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx) {
        switch (me.EventType) {
          // Move is claimed so that nothing else reacts while in delete mode. Nothing changes.
          case global::MisaNo.UI.Primitive.MouseEventType.Move:
            return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
          case global::MisaNo.UI.Primitive.MouseEventType.Down: {
            // Both transforms are fetched for this press only and handed to the picker.
            global::Trading.Chart.BaseTypes.AbXYTransform trans = this.abUITrans.Invoke(null);
            global::Trading.Chart.BaseTypes.AbXYRevTransform revTrans = this.abUIRevTrans.Invoke(null);
            // Passes true as the picker flag, where the move handler passes its asCopy value
            // instead.
            global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>> picked = global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYTransform, global::Trading.Chart.BaseTypes.AbXYRevTransform>.InvokeFast<bool, global::MisaNo.UI.Primitive.PointF, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>>>(this.pickHandlable, trans, revTrans, true, new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y));
            // F# None is represented as null, so a null result means nothing was found under the
            // pointer. In that case Down is still reported as handled, nothing is removed and no
            // redraw is requested.
            if (picked != null) {
              global::Trading.Chart.BaseTypes.IDrawingItem item = picked.Value.Item1;
              // Removes the picked item under the current key. The handler part of the pick is not
              // used.
              global::Trading.Chart.DrawingItemLib.store.Remove(this.toKey.Invoke(null), item);
              ctx.SetNeedRender(true);
            }
            return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
          }
          // Up is claimed with no effect, because the delete happens entirely on Down.
          case global::MisaNo.UI.Primitive.MouseEventType.Up:
            return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
          default:
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
        }
      }
    }

    /// <summary>
    /// Drags an item that already exists, or a copy of it when asCopy is set. Down picks and
    /// resolves the target, Move recomputes the DIHMove handle from the pointer, and Up swaps the
    /// pressed item for its dragged state in the store.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public class DIOpMovMHandler : global::MisaNo.UI.Primitive.IMouseHandler {
        /// <summary>
        /// Takes the same kind of providers as the other handlers. asCopy is fixed for the life of
        /// this handler and is used as the picker's flag on Down.
        /// </summary>
        internal DIOpMovMHandler(global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DrawingItemLib.DItemHandle> getDIHandle, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.DrawingItemLib.DItemHandle, global::Microsoft.FSharp.Core.Unit> setDIHandle, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abUITrans, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYTransform, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYRevTransform, global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>>>>>> pickHandlable, global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DItemKey> toKey, bool asCopy)
        {
            this.toKey = toKey;
            this.setDIHandle = setDIHandle;
            this.pickHandlable = pickHandlable;
            this.getDIHandle = getDIHandle;
            this.asCopy = asCopy;
            this.abUITrans = abUITrans;
            this.abUIRevTrans = abUIRevTrans;
        }

      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DItemKey> toKey;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.DrawingItemLib.DItemHandle, global::Microsoft.FSharp.Core.Unit> setDIHandle;
      /// <summary>
      /// Same curried picker as in the delete handler. It returns an option of the item and handler
      /// under a UI point.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYTransform, global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYRevTransform, global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.FSharpFunc<global::MisaNo.UI.Primitive.PointF, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>>>>>> pickHandlable;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.DrawingItemLib.DItemHandle> getDIHandle;
      /// <summary>
      /// Copy mode, taken from the DIOpMove operation when the facade built this handler.
      /// </summary>
      internal bool asCopy;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abUITrans;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans;
      [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
      global::MisaNo.UI.Primitive.MouseHandleResult global::MisaNo.UI.Primitive.IMouseHandler.OnMouseEvent(global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx) {
        // The UI context is read from the shared reference cell on every event, even though only
        // Down uses it.
        global::MisaNo.UI.IUIContext uiContext = global::Trading.Chart.Environment._uiContext.contents;
        switch (me.EventType) {
          // Move needs the DIHMove that Down set. Otherwise it logs a warning and returns
          // MHRNotHandled.
          case global::MisaNo.UI.Primitive.MouseEventType.Move: {
            global::Trading.Chart.DrawingItemLib.DItemHandle handle = this.getDIHandle.Invoke(null);
            global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMove moving = handle as global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMove;
            if (moving != null) {
              global::Trading.Chart.BaseTypes.IDrawingItem item = moving.item2;
              global::Trading.Chart.BaseTypes.DItemHandler handler = moving.item3;
              // Rebuilds the move handle from the pressed item, its handler and the current
              // reverse transform. This handler is passed in as well.
              global::Trading.Chart.DrawingItemLib.SetMoveHandleFromMouse(this, me, item, handler, this.abUIRevTrans.Invoke(null));
              ctx.SetNeedRender(true);
              // The hand cursor shows that a drag is in progress.
              return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurHand);
            }
            global::MisaNo.Log.logF.Invoke(string.Concat("[Warn]", "_dIHandle must be DIHMove"));
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
          }
          // Down fetches both transforms once and uses them for both the pick and the target
          // resolution, so the two steps agree on the view.
          case global::MisaNo.UI.Primitive.MouseEventType.Down: {
            global::Trading.Chart.BaseTypes.AbXYTransform trans = this.abUITrans.Invoke(null);
            global::Trading.Chart.BaseTypes.AbXYRevTransform revTrans = this.abUIRevTrans.Invoke(null);
            // The flag given to the picker is asCopy, where the delete handler always passes true.
            global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>> picked = global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbXYTransform, global::Trading.Chart.BaseTypes.AbXYRevTransform>.InvokeFast<bool, global::MisaNo.UI.Primitive.PointF, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>>>(this.pickHandlable, trans, revTrans, this.asCopy, new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y));
            if (picked != null) {
              global::Trading.Chart.BaseTypes.IDrawingItem item = picked.Value.Item1;
              global::Trading.Chart.BaseTypes.DItemHandler handler = picked.Value.Item2;
              // The picked pair goes through ResolveCopyOrMoveTarget together with the UI context,
              // both transforms and the pointer. The item that is then dragged is the pair it
              // returns, not necessarily the pair that was picked.
              global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler> target = global::Trading.Chart.DrawingItemLib.ResolveCopyOrMoveTarget(this, uiContext, item, handler, trans, revTrans, new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y));
              global::Trading.Chart.BaseTypes.IDrawingItem targetItem = target.Item1;
              global::Trading.Chart.BaseTypes.DItemHandler targetHandler = target.Item2;
              // Starts the drag state from the resolved target, using the same reverse transform
              // as the pick.
              global::Trading.Chart.DrawingItemLib.SetMoveHandleFromMouse(this, me, targetItem, targetHandler, revTrans);
              ctx.SetNeedRender(true);
              return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurHand);
            }
            // A press with no pick result logs a warning and is not handled. This differs from the
            // delete handler, which still claims the press.
            global::MisaNo.Log.logF.Invoke(string.Concat("[Warn]", "pickHandlable should return Some"));
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
          }
          case global::MisaNo.UI.Primitive.MouseEventType.Up: {
            // Up commits only when a DIHMove is present. Otherwise it logs a warning and returns
            // MHRNotHandled.
            global::Trading.Chart.DrawingItemLib.DItemHandle handle = this.getDIHandle.Invoke(null);
            global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMove moving = handle as global::Trading.Chart.DrawingItemLib.DItemHandle.DIHMove;
            if (moving != null) {
              global::Trading.Chart.BaseTypes.IDrawingItem movedItem = moving.item1;
              global::Trading.Chart.BaseTypes.IDrawingItem originalItem = moving.item2;
              // On release, the item taken at the press (item2) is swapped in the store for its
              // dragged state (item1) under the current key; the handle is then cleared so the
              // next gesture starts from DIHNone.
              global::Trading.Chart.DrawingItemLib.store.Replace(this.toKey.Invoke(null), originalItem, movedItem);
              this.setDIHandle.Invoke(global::Trading.Chart.DrawingItemLib.DItemHandle.DIHNone);
              return global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurHand);
            }
            global::MisaNo.Log.logF.Invoke(string.Concat("[Warn]", "_dIHandle must be DIHMove"));
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
          }
          default:
            return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
        }
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    public partial class DItemFacade : global::MisaNo.UI.Primitive.IMouseHandlerSource {
      /// <summary>
      /// Callback taking a flag. It is not called in this code.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<bool, global::Microsoft.FSharp.Core.Unit> raiseRender;
      /// <summary>
      /// Gives the main chart area. Its bounds decide whether Match and Handler respond to a
      /// pointer position.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AreaInfo> mainArea;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Collections.FSharpList<global::Trading.Chart.BaseTypes.IDrawingItem>, global::Microsoft.FSharp.Collections.FSharpList<global::Trading.Chart.BaseTypes.IDrawingItem>> dropOld;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYTransform> abUITrans;
      internal global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit, global::Trading.Chart.BaseTypes.AbXYRevTransform> abUIRevTrans;
      /// <summary>
      /// The current drawing items. ShrinkIndKey maps over this list to build the replacement it
      /// sends to the store.
      /// </summary>
      internal global::Microsoft.FSharp.Collections.FSharpList<global::Trading.Chart.BaseTypes.IDrawingItem> _items;
      /// <summary>
      /// Holds a key and its IDisposable when a key is registered. While it is None, Match never
      /// claims a pointer, even inside the main area.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Trading.Chart.DItemKey, global::System.IDisposable>> _registedKey;
      /// <summary>
      /// The active operation. It decides which of the three handlers Handler builds and how Match
      /// behaves inside the area.
      /// </summary>
      internal global::Trading.Chart.BaseTypes.DrawingItemOperation _op;
      /// <summary>
      /// The gesture state shared with the handlers. They reach it only through the reader and
      /// writer objects that Handler passes them.
      /// </summary>
      internal global::Trading.Chart.DrawingItemLib.DItemHandle _dIHandle;
      /// <summary>
      /// Handler currently under the cursor, or None. It is cleared by ClearMatchState.
      /// </summary>
      internal global::Microsoft.FSharp.Core.FSharpOption<global::Trading.Chart.BaseTypes.DItemHandler> _mOverHandler;
      /// <summary>
      /// True only while ShrinkIndKey is pushing re-indexed items through store.upd_trig.
      /// </summary>
      internal bool _shrinking;
      /// <summary>
      /// Each item is mapped through ShrinkIndexer with shCnt before the flag is raised. The
      /// finally then resets the flag even if upd_trig throws, so it cannot stay set after a failed
      /// update.
      /// </summary>
      public void ShrinkIndKey(int shCnt) {
        global::Microsoft.FSharp.Collections.FSharpList<global::Trading.Chart.BaseTypes.IDrawingItem> fixed_items = global::Microsoft.FSharp.Collections.ListModule.Map<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.IDrawingItem>(new global::Trading.Chart.DrawingItemLib.ShrinkIndexer(shCnt), this._items);
        try {
        this._shrinking = true;
          global::Trading.Chart.DrawingItemLib.store.upd_trig(this.toKey(), fixed_items);
        }
        finally {
          this._shrinking = false;
        }
      }
      [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
      public void Render(global::Trading.Chart.BaseTypes.AreaInfo aInfo, global::MisaNo.UI.IGraphics g) {
        global::Trading.Chart.RenderUtil.clip(g, new global::Trading.Chart.DrawingItemLib.HandleRenderer(this, aInfo), aInfo.Bounds);
      }
      [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1 })]
      global::MisaNo.UI.Primitive.MouseHandleResult global::MisaNo.UI.Primitive.IMouseHandlerSource.Match(global::MisaNo.UI.Primitive.MouseEvent me, global::MisaNo.UI.Primitive.MouseHandleContext ctx) {
        bool inArea;
        if (this._registedKey != null) {
        inArea = this.mainArea.Invoke(null).Bounds.Contains(new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y));
        }
        else {
        inArea = false;
        }
        if (inArea) {
        // Move and delete modes defer to HoverOverHandle so the result reflects what lies under
        // the cursor. Any other operation, such as insert, claims the pointer with the default
        // cursor.
        return (this._op is global::Trading.Chart.BaseTypes.DrawingItemOperation.DIOpMove) ? global::Trading.Chart.DrawingItemLib.HoverOverHandle(this, me, null) : (this._op is global::Trading.Chart.BaseTypes.DrawingItemOperation._DIOpDelete) ? global::Trading.Chart.DrawingItemLib.HoverOverHandle(this, me, null) : global::MisaNo.UI.Primitive.MouseHandleResult.NewMHRHandled(global::MisaNo.UI.Primitive.Cursor.CurDefault);
        }
        else {
          return global::MisaNo.UI.Primitive.MouseHandleResult.MHRNotHandled;
        }
      }
      // Leaving the items drops the handler under the cursor and redraws its marks away.
      void global::MisaNo.UI.Primitive.IMouseHandlerSource.ClearMatchState(global::MisaNo.UI.Primitive.MouseHandleContext ctx) {
        // A render is requested only when something was hovered. Repeated clears with nothing
        // hovered therefore cost nothing.
        if (this._mOverHandler != null) {
          this._mOverHandler = null;
          ctx.SetNeedRender(true);
        }
      }
      /// <summary>
      /// Builds a fresh handler for each call. It passes the facade's reader and writer objects so
      /// that every handler works on this facade's single _dIHandle and store key. Unlike Match, it
      /// does not look at _registedKey.
      /// </summary>
      global::MisaNo.UI.Primitive.IMouseHandler global::MisaNo.UI.Primitive.IMouseHandlerSource.Handler(global::MisaNo.UI.Primitive.MouseEvent me) {
        if (this.mainArea.Invoke(null).Bounds.Contains(new global::MisaNo.UI.Primitive.PointF(@me.X, @me.Y))) {
          global::Trading.Chart.BaseTypes.DrawingItemOperation op = this._op;
          global::Trading.Chart.BaseTypes.DrawingItemOperation.DIOpMove moveOp = op as global::Trading.Chart.BaseTypes.DrawingItemOperation.DIOpMove;
          if (moveOp != null) {
            // The copy flag comes from the move operation itself and is fixed for the handler
            // built here.
            bool asCopy = moveOp._asCopy;
            return new global::Trading.Chart.DrawingItemLib.DIOpMovMHandler(new global::Trading.Chart.DrawingItemLib.HandleReader(this), new global::Trading.Chart.DrawingItemLib.HandleWriter(this), this.abUITrans, this.abUIRevTrans, new global::Trading.Chart.DrawingItemLib.PickHandlableInvoker(this), new global::Trading.Chart.DrawingItemLib.KeyProvider(this), asCopy);
          }
          if (op is global::Trading.Chart.BaseTypes.DrawingItemOperation._DIOpDelete) {
            // The delete handler gets no handle reader or writer, because it keeps no gesture
            // state.
            return new global::Trading.Chart.DrawingItemLib.DIOpDelMHandler(this.abUITrans, this.abUIRevTrans, new global::Trading.Chart.DrawingItemLib.PickHandlableForwarder(this), new global::Trading.Chart.DrawingItemLib.KeyResolver(this));
          }
          // Any operation that is neither move nor delete is cast to DIOpInsert. A different case
          // would make this cast throw InvalidCastException.
          global::Trading.Chart.BaseTypes.DrawingItemOperation.DIOpInsert insertOp = (global::Trading.Chart.BaseTypes.DrawingItemOperation.DIOpInsert)op;
          // The insert operation carries the begin function that the handler calls on Down.
          global::Microsoft.FSharp.Core.FSharpFunc<global::Trading.Chart.BaseTypes.AbsolutePoint, global::System.Tuple<global::Trading.Chart.BaseTypes.IDrawingItem, global::Trading.Chart.BaseTypes.DItemHandler>> beginF = insertOp.item;
          return new global::Trading.Chart.DrawingItemLib.DIOpInsMHandler(new global::Trading.Chart.DrawingItemLib.HandleGetter(this), new global::Trading.Chart.DrawingItemLib.HandleSetter(this), beginF, this.abUIRevTrans, new global::Trading.Chart.DrawingItemLib.KeyGetter(this));
        }
        else {
          // Reaching here means the caller asked for a handler at a point outside the main area,
          // which Match would not have claimed.
          throw new global::System.Exception("out of mainArea");
        }
      }
    }
  }
}
