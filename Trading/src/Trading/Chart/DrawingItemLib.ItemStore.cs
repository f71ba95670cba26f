/*
 * Keeps a chart's drawing items grouped by key in an immutable F# map, hands out fixed snapshots
 * of those groups, and empties every group by passing each key an empty list through upd_trig.
 * ItemStore.Enumerate pulls the (key, list) tuples through ItemStoreEnumerator, a state machine
 * that walks the map once and disposes its map enumerator at the end or on Close. DItemHandle is a
 * three-case union: create, move or none. Small function objects test items by equality or by Id
 * and clear one key. The create functions place the clicked point on the chart, take a fresh id
 * from the shared counter, and return a new zero-length item with the handler that goes on
 * building it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Linq.RuntimeHelpers;
namespace Trading.Chart
{
    public static partial class DrawingItemLib
    {
        public partial class ItemStore
        {
            /// <summary>
            /// Maps each key to its list of drawing items; being an FSharpMap, it is never changed
            /// in place, so any update means assigning a new map to this field.
            /// </summary>
            internal FSharpMap<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> _keyToItems;

            /// <summary>
            /// Event whose argument pairs a key with an item list, the same tuple shape Enumerate
            /// yields.
            /// </summary>
            internal Microsoft.FSharp.Control.FSharpEvent<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>> _itemChangedEvent;

            /// <summary>
            /// Returns every (key, item list) pair in the store, in the map's ascending key order;
            /// an empty map gives an empty sequence.
            /// </summary>
            public IEnumerable<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>> Enumerate()
            {
                ItemStore _this = this;
                // Default pair used only as the enumerator's starting CurrentPair; it is
                // overwritten before any tuple is produced.
                KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> kv = default(KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>);
                // ToList drains the new enumerator (state 0, no open enumerator) straight away, so
                // the caller gets a fixed list of the pairs held in _keyToItems at this call; a
                // later change to the store doesn't show in it, and enumerating it twice gives the
                // same pairs.
                return Microsoft.FSharp.Core.Operators.CreateSequence<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>(((System.Collections.Generic.IEnumerable<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>)Microsoft.FSharp.Collections.SeqModule.ToList<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>(((System.Collections.Generic.IEnumerable<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>)(new DrawingItemLib.ItemStoreEnumerator(_this, kv, ((System.Collections.Generic.IEnumerator<KeyValuePair<DItemKey, FSharpList<BaseTypes.IDrawingItem>>>)null), 0, ((Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>)null)))))));
            }

            internal void clearAll()
            {
                // The current map is read into a local before iterating, so if upd_trig assigns a
                // new map to _keyToItems during the loop, the loop still walks the keys that
                // existed when clearAll began.
                Microsoft.FSharp.Collections.FSharpMap<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> table = _keyToItems;
                // Calls ClearKeyAction once per key, which passes that key an empty list; keys
                // stay in the map with empty lists rather than being removed here, and an empty
                // map leads to no calls.
                Microsoft.FSharp.Collections.SeqModule.Iterate<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>(new ClearKeyAction(this), ((System.Collections.Generic.IEnumerable<KeyValuePair<DItemKey, FSharpList<BaseTypes.IDrawingItem>>>)table));
            }
        }

        internal sealed partial class ItemStoreEnumerator : GeneratedSequenceBase<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>
        {
            /// <summary>
            /// Stores the full enumeration state; a new enumerator is built with StateIndex 0, a
            /// null map enumerator and a null current value.
            /// </summary>
            internal ItemStoreEnumerator(ItemStore @this, KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> CurrentPair, IEnumerator<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>> @enum, int StateIndex, Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> current)
            {
                this.@this = @this;
                this.CurrentPair = CurrentPair;
                this.@enum = @enum;
                this.StateIndex = StateIndex;
                this.current = current;
            }

          /// <summary>
          /// Store whose map is read when enumeration starts, not when this object is built.
          /// </summary>
          public ItemStore @this;
          /// <summary>
          /// Pair from the map enumerator's last MoveNext; reset to default when the next step
          /// begins.
          /// </summary>
          public KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> CurrentPair;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public IEnumerator<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>> @enum;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public int StateIndex;
          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> current;

          /// <summary>
          /// Advances one step and returns 1 when current holds a new tuple or 0 when the sequence
          /// has ended; it never returns any other value.
          /// </summary>
          public override int GenerateNext(ref IEnumerable<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>> next)
          {
            // Once finished, each later call keeps returning 0 and clears current.
            if (this.StateIndex == 3)
            {
              this.current = (Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>) null;
              return 0;
            }
            // State 1 on entry jumps to the finishing steps; it can only remain if the previous
            // call opened the enumerator but reached neither state 2 nor state 3.
            if (this.StateIndex != 1)
            {
              if (this.StateIndex == 2)
              {
                // Coming back after a yield, the old pair is dropped before MoveNext fetches the
                // next one.
                this.CurrentPair = default(KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>);
              }
              else
              {
                // First step: opens an enumerator on the map held by the store at this moment. For
                // keys A and B this yields (A, listA), then (B, listB), then returns 0.
                this.@enum = ((IEnumerable<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>) this.@this._keyToItems).GetEnumerator();
                this.StateIndex = 1;
              }
              if (this.@enum.MoveNext())
              {
                this.CurrentPair = this.@enum.Current;
                this.StateIndex = 2;
                // The tuple copies the key and list out of the pair, so LastGenerated returns it
                // even after CurrentPair is reset on the next call.
                this.current = new Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>(this.CurrentPair.Key, this.CurrentPair.Value);
                return 1;
              }
            }
            // Reached when MoveNext finds no more pairs, or from state 1. The enumerator is
            // disposed and nulled and the state set to 3, so later calls and Close do nothing
            // more.
            this.StateIndex = 3;
            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>>(this.@enum);
            this.@enum = (IEnumerator<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>) null;
            this.StateIndex = 3;
            this.current = (Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>) null;
            return 0;
          }

          /// <summary>
          /// Disposes an open map enumerator when iteration stops early; an exception from Dispose
          /// is kept and rethrown after the state reaches 3.
          /// </summary>
          public override void Close()
          {
            Exception ex = (Exception) null;
            // Each pass sets state 3 before the work that could throw, so the loop runs at most
            // once even when Dispose fails.
            while (this.StateIndex != 3)
            {
              try
              {
                // In state 0 no map enumerator has been opened yet, so there is nothing to
                // dispose.
                if (this.StateIndex != 0)
                {
                  this.StateIndex = 3;
                  Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>>(this.@enum);
                }
                this.StateIndex = 3;
                this.current = (Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>) null;
              }
              catch (Exception ex1)
              {
                // A thrown object that is not an Exception reaches the catch wrapped in
                // RuntimeWrappedException; it is unwrapped so the rethrown value is the one that
                // was thrown.
                object obj = ex1 is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException) ex1).WrappedException : (object) ex1;
                Exception ex2 = (Exception) obj;
                ex = ex2;
              }
            }
            // Rethrown only after the state is final, so a second Close finds state 3 and does
            // nothing.
            if (ex != null)
              throw ex;
          }

          /// <summary>
          /// True only in states 1 and 2, the states in which a map enumerator may be open and
          /// Close has work to do.
          /// </summary>
          public override bool CheckClose
          {
            get
            {
              switch (this.StateIndex)
              {
                case 0:
                case 3:
                  return false;
                default:
                  return true;
              }
            }
          }

          /// <summary>
          /// Read by the sequence machinery right after GenerateNext returns 1.
          /// </summary>
          public override Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> LastGenerated
          {
            [DebuggerNonUserCode]
            get
            {
              return this.current;
            }
          }

          /// <summary>
          /// Each fresh enumerator starts at state 0 on the same store, so it opens its own map
          /// enumerator and reads whatever map the store holds when it begins.
          /// </summary>
          [DebuggerNonUserCode]
          public override IEnumerator<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>> GetFreshEnumerator()
          {
            ItemStore _this = this.@this;
            KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> kv = default (KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>);
            return (IEnumerator<Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>) new DrawingItemLib.ItemStoreEnumerator(_this, kv, (IEnumerator<KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>>) null, 0, (Tuple<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>>) null);
          }
        }

        internal partial class ItemEqualsPredicate : FSharpFunc<BaseTypes.IDrawingItem, bool>
        {
            /// <summary>
            /// Item that each candidate is compared with.
            /// </summary>
            public BaseTypes.IDrawingItem item;

            internal ItemEqualsPredicate(BaseTypes.IDrawingItem item)
            {
                this.item = item;
            }

            /// <summary>
            /// Uses F# generic equality rather than reference identity, so the item type's own
            /// Equals decides whether x matches.
            /// </summary>
            public override bool Invoke(BaseTypes.IDrawingItem x)
            {
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<BaseTypes.IDrawingItem>(x, item);
            }
        }

        internal partial class OrgItemMatchPredicate : FSharpFunc<BaseTypes.IDrawingItem, bool>
        {
            /// <summary>
            /// Item whose Id is looked for; Invoke reads only its Id, nothing else of it.
            /// </summary>
            public BaseTypes.IDrawingItem orgItem;

            internal OrgItemMatchPredicate(BaseTypes.IDrawingItem orgItem)
            {
                this.orgItem = orgItem;
            }

            // A moved copy keeps the original's id, so the id finds the stored original.
            public override bool Invoke(BaseTypes.IDrawingItem x)
            {
                return x.Id.Equals(orgItem.Id);
            }
        }

        internal partial class ClearKeyAction : FSharpFunc<System.Collections.Generic.KeyValuePair<DItemKey, FSharpList<BaseTypes.IDrawingItem>>, Unit>
        {
            /// <summary>
            /// Holds the store so that each call can pass its key back to that store's upd_trig.
            /// </summary>
            internal ClearKeyAction(ItemStore @this)
            {
                this.@this = @this;
            }

          [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
          public ItemStore @this;

          /// <summary>
          /// Called once per map entry by clearAll; kv.Value is ignored, because every key gets the
          /// same empty list.
          /// </summary>
          public override Unit Invoke(KeyValuePair<DItemKey, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>> kv)
          {
              this.@this.upd_trig(kv.Key, Microsoft.FSharp.Collections.FSharpList<BaseTypes.IDrawingItem>.Empty);

            // F# represents the unit value () as null, so null is the normal result here.
            return null;
          }
        }

        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class DItemHandle
        {
            /// <summary>
            /// Single shared instance of the none case, which the DIHNone property returns each
            /// time.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly DrawingItemLib.DItemHandle _unique_DIHNone = (DrawingItemLib.DItemHandle)new DrawingItemLib.DItemHandle._DIHNone();

            /// <summary>
            /// Internal, so no type outside this assembly can derive from the handle and add a
            /// case.
            /// </summary>
            [DebuggerNonUserCode]
            internal DItemHandle()
            {
            }

            /// <summary>
            /// Case 0: an item together with its handler.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static DItemHandle NewDIHCreate(BaseTypes.IDrawingItem item1, BaseTypes.DItemHandler item2)
            {
                return (DItemHandle)new DrawingItemLib.DItemHandle.DIHCreate(item1, item2);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIHCreate
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is DrawingItemLib.DItemHandle.DIHCreate;
                }
            }

            /// <summary>
            /// Case 1: two items with one handler; OrgItemMatchPredicate matches an item by Id
            /// alone, so two items with the same Id count as the same drawing.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static DItemHandle NewDIHMove(BaseTypes.IDrawingItem item1, BaseTypes.IDrawingItem item2, BaseTypes.DItemHandler item3)
            {
                return (DItemHandle)new DrawingItemLib.DItemHandle.DIHMove(item1, item2, item3);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIHMove
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is DrawingItemLib.DItemHandle.DIHMove;
                }
            }

            /// <summary>
            /// Returns the shared instance instead of allocating a new one each time.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static DItemHandle DIHNone
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return DItemHandle._unique_DIHNone;
                }
            }

            /// <summary>
            /// Tests the type rather than comparing with the shared instance, so any none instance
            /// counts.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsDIHNone
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is DrawingItemLib.DItemHandle._DIHNone;
                }
            }

            /// <summary>
            /// Case number: DIHMove gives 1 and DIHNone gives 2, and every other instance
            /// (DIHCreate) falls through to 0.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    if (this is DrawingItemLib.DItemHandle.DIHMove)
                        return 1;
                    if (this is DrawingItemLib.DItemHandle._DIHNone)
                        return 2;
                    return 0;
                }
            }

          [DebuggerNonUserCode]
          [System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                // Formats the value with F#'s %A structured printer, and that text is what the
                // debugger shows for a handle.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DrawingItemLib.DItemHandle, string>>((Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DrawingItemLib.DItemHandle, string>, Unit, string, string>)new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DrawingItemLib.DItemHandle, string>, Unit, string, string, string>("%+0.8A")).Invoke((DrawingItemLib.DItemHandle)this);
            }
        }

        #region CreateItems

        /// <summary>
        /// Starts a Fibonacci fan at the clicked point. Returns the new item with both anchor
        /// points equal, paired with a handler that holds everything needed to go on building it.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createFiboFan(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, FSharpFunc<Unit, MisaNo.UI.Primitive.Font> fontF, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
      {
            // Both transform functions are called once here, and the values they return are stored
            // in the handler; a later change to what absTrans or revTrans would return is not seen
            // by this item's creation.
            BaseTypes.AbXYTransform transform = absTrans.Invoke((Unit)null);
            BaseTypes.AbXYRevTransform transform1 = revTrans.Invoke((Unit)null);
            // The clicked absolute point is run through getNearCandlePoint with the sticks flags
            // and comes back as a UI point, which the next lines turn back into absolute units.
            MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(sticks, view, transform, abPt, false);
            // UI X goes to internal units and then to an AbsoluteX; UI Y takes the matching path
            // to a price value, so abPt1 is the placed point in chart coordinates.
            BaseTypes.AbsoluteX absoluteX = transform1.interToAbXFn.Invoke(transform1.xUiToInterFn.Invoke(pointF.X));
            double num = transform1.interToValFn.Invoke(transform1.yUiToInterFn.Invoke(pointF.Y));
            BaseTypes.AbsolutePoint abPt1 = new BaseTypes.AbsolutePoint(absoluteX, num);
            MisaNo.Util.Util.Id id;
            // Takes the next id from the shared counter and advances it, so a counter at 41 gives
            // this item Id(41) and leaves 42. The id is taken only after placement succeeds.
            int num1 = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
            id = new MisaNo.Util.Util.Id(num1);
            // Start and end are both abPt1, which makes a zero-length fan until the handler moves
            // the second point.
            DrawingItemLib.FiboFan t1 = new DrawingItemLib.FiboFan(id, abPt1, abPt1, lType, col, width, fontF, view);
        // The handler's first part gets the same placement inputs, the evaluated transforms, the
        // start point and the id; the second part is a fresh event sink.
        return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>((BaseTypes.IDrawingItem)t1, new BaseTypes.DItemHandler(new FiboFanCreator(lType, col, width, fontF, sticks, view, transform, transform1, abPt1, id), new FiboFanEventSink()));
    }

        /// <summary>
        /// Same steps as createFiboFan, but builds a Fibonacci arc with its own creator and event
        /// sink.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createFiboArc(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, FSharpFunc<Unit, MisaNo.UI.Primitive.Font> fontF, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
      {
        BaseTypes.AbXYTransform transform = absTrans.Invoke((Unit)null);
            BaseTypes.AbXYRevTransform transform1 = revTrans.Invoke((Unit)null);
            MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(sticks, view, transform, abPt, false);
        BaseTypes.AbsoluteX absoluteX =  transform1.interToAbXFn.Invoke(transform1.xUiToInterFn.Invoke(pointF.X));
        double num = transform1.interToValFn.Invoke(transform1.yUiToInterFn.Invoke(pointF.Y));
        BaseTypes.AbsolutePoint abPt1 = new BaseTypes.AbsolutePoint(absoluteX, num);
            MisaNo.Util.Util.Id id;
            int num1 = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
            id = new MisaNo.Util.Util.Id(num1);
            DrawingItemLib.FiboArc t1 = new DrawingItemLib.FiboArc(id, abPt1, abPt1, lType, col, width, fontF, view);
        return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>((BaseTypes.IDrawingItem) t1, new BaseTypes.DItemHandler(new FiboArcCreator(lType, col, width, fontF, sticks, view, transform, transform1, abPt1, id), new FiboArcEventSink()));
    }

        /// <summary>
        /// Same steps as createFiboFan, except that a lines array replaces the font function and
        /// goes to both the GannFan item and its factory.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createGannFan(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, double[] lines, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
      {
            BaseTypes.AbXYTransform transform = absTrans.Invoke((Unit)null);
            BaseTypes.AbXYRevTransform transform1 = revTrans.Invoke((Unit)null);
            MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(sticks, view, transform, abPt, false);
            BaseTypes.AbsoluteX absoluteX = transform1.interToAbXFn.Invoke(transform1.xUiToInterFn.Invoke(pointF.X));
            double num = transform1.interToValFn.Invoke(transform1.yUiToInterFn.Invoke(pointF.Y));
            BaseTypes.AbsolutePoint abPt1 = new BaseTypes.AbsolutePoint(absoluteX, num);
            MisaNo.Util.Util.Id id;
            int num1 = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
            id = new MisaNo.Util.Util.Id(num1);
            // The item receives lines directly, with the same array also held by the factory.
            DrawingItemLib.GannFan t1 = new DrawingItemLib.GannFan(id, abPt1, abPt1, lType, col, width, lines, view);
        return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>((BaseTypes.IDrawingItem) t1, new BaseTypes.DItemHandler(new GannFanFactory(lType, col, width, lines, sticks, view, transform, transform1, abPt1, id), new GannFanEventSink()));
    }

        /// <summary>
        /// Same steps again for a Gann grid, which takes neither a font nor a lines array.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createGannGrid(MisaNo.UI.DashStyle lType, MisaNo.UI.Primitive.Color col, double width, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
      {
            BaseTypes.AbXYTransform transform = absTrans.Invoke((Unit)null);
            BaseTypes.AbXYRevTransform transform1 = revTrans.Invoke((Unit)null);
            MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(sticks, view, transform, abPt, false);
            BaseTypes.AbsoluteX absoluteX = transform1.interToAbXFn.Invoke(transform1.xUiToInterFn.Invoke(pointF.X));
            double num = transform1.interToValFn.Invoke(transform1.yUiToInterFn.Invoke(pointF.Y));
            BaseTypes.AbsolutePoint abPt1 = new BaseTypes.AbsolutePoint(absoluteX, num);
            MisaNo.Util.Util.Id id;
            int num1 = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
            id = new MisaNo.Util.Util.Id(num1);
            // Start and end are equal, as with the other shapes.
            DrawingItemLib.GannGrid t1 = new DrawingItemLib.GannGrid(id, abPt1, abPt1, lType, col, width, view);
        return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>((BaseTypes.IDrawingItem) t1, new BaseTypes.DItemHandler(new GannGridFactory(lType, col, width, sticks, view, transform, transform1, abPt1, id), new GannGridEventSink()));
    }

        /// <summary>
        /// Always returns Some: the dragger gets the line, its ref cell hItem and newPTF, and the
        /// selector gets the line and ptList.
        /// </summary>
        internal static FSharpOption<BaseTypes.DItemHandler> CreateInfiniteTrendLineHandler(DrawingItemLib.InfiniteTrendLine _this, FSharpRef<DrawingItemLib.InfiniteTrendLine> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, Microsoft.FSharp.Collections.FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
      {
            // ptList pairs a function that yields a point on demand with a flag; it is passed on
            // untouched.
            return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new InfiniteTrendLineDragger(_this, hItem, newPTF), new InfiniteTrendLineSelector(_this, ptList)));
        }

        /// <summary>
        /// Same shape as the trend-line builder: a move handler with hItem and newPTF, and a
        /// renderer with ptList.
        /// </summary>
        internal static FSharpOption<BaseTypes.DItemHandler> CreateInfiniteHLineHandler(DrawingItemLib.InfiniteHLine _this, FSharpRef<DrawingItemLib.InfiniteHLine> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, Microsoft.FSharp.Collections.FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
      {
            return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new HLineMoveHandler(_this, hItem, newPTF), new HLineRenderer(_this, ptList)));
        }

        /// <summary>
        /// Always returns Some; unlike the two builders above, the second part receives the ref
        /// cell hItem instead of _this.
        /// </summary>
        internal static FSharpOption<BaseTypes.DItemHandler> CreateParallelLineHandler(DrawingItemLib.ParallelLine _this, FSharpRef<DrawingItemLib.ParallelLine> hItem, FSharpFunc<BaseTypes.AbsolutePoint, Tuple<BaseTypes.AbsolutePoint, BaseTypes.AbsolutePoint>> newPTF, Microsoft.FSharp.Collections.FSharpList<Tuple<FSharpFunc<Unit, BaseTypes.AbsolutePoint>, bool>> ptList)
      {
            // Only the dragger gets _this directly; both parts share the same hItem cell.
            return FSharpOption<BaseTypes.DItemHandler>.Some(new BaseTypes.DItemHandler(new ParallelLineDragger(_this, hItem, newPTF), new DrawItemMarksAction(hItem, ptList)));
        }

        /// <summary>
        /// Starts an infinite trend line. The colour is passed as a function, so it is not read
        /// here and goes to the item and handler as is.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createInfiniteTrendLine(MisaNo.UI.DashStyle lType, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> col, double width, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
      {
            // Here the id is taken before the transforms run, so the counter advances even if
            // placement later throws.
            MisaNo.Util.Util.Id id;
            int num = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
            id = new MisaNo.Util.Util.Id(num);
            BaseTypes.AbXYTransform transform = absTrans.Invoke((Unit)null);
            BaseTypes.AbXYRevTransform transform1 = revTrans.Invoke((Unit)null);
            MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(sticks, view, transform, abPt, false);
            BaseTypes.AbsoluteX absoluteX = transform1.interToAbXFn.Invoke(transform1.xUiToInterFn.Invoke(pointF.X));
            double num1 = transform1.interToValFn.Invoke(transform1.yUiToInterFn.Invoke(pointF.Y));
            BaseTypes.AbsolutePoint abPt1 = new BaseTypes.AbsolutePoint(absoluteX, num1);
            // Both anchor points equal abPt1, so the line has no direction until the handler moves
            // the second point.
            DrawingItemLib.InfiniteTrendLine t1 = new DrawingItemLib.InfiniteTrendLine(id, abPt1, abPt1, lType, col, width, view);
            return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>((BaseTypes.IDrawingItem) t1, new BaseTypes.DItemHandler(new InfiniteTrendLinePointUpdater(lType, col, width, sticks, view, id, transform, transform1, abPt1), new InfiniteTrendLineEventSink()));
    }

        /// <summary>
        /// Same steps as createInfiniteTrendLine, but builds a horizontal line with its own factory
        /// and event sink.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1, 1, 1, 1 })]
        public static Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler> createInfiniteHLine(MisaNo.UI.DashStyle lType, FSharpFunc<Unit, MisaNo.UI.Primitive.Color> col, double width, bool[] sticks, BaseTypes.IView view, FSharpFunc<Unit, BaseTypes.AbXYTransform> absTrans, FSharpFunc<Unit, BaseTypes.AbXYRevTransform> revTrans, BaseTypes.AbsolutePoint abPt)
      {
            // As in the trend-line case, the counter advances before any placement work.
            MisaNo.Util.Util.Id id;
            int num = MisaNo.Util.Util.CurrentId;
            MisaNo.Util.Util.CurrentId = MisaNo.Util.Util.CurrentId + 1;
            id = new MisaNo.Util.Util.Id(num);
            BaseTypes.AbXYTransform transform = absTrans.Invoke((Unit)null);
            BaseTypes.AbXYRevTransform transform1 = revTrans.Invoke((Unit)null);
            MisaNo.UI.Primitive.PointF pointF = DrawingItemLib.getNearCandlePoint(sticks, view, transform, abPt, false);
            BaseTypes.AbsoluteX absoluteX = transform1.interToAbXFn.Invoke(transform1.xUiToInterFn.Invoke(pointF.X));
            double num1 = transform1.interToValFn.Invoke(transform1.yUiToInterFn.Invoke(pointF.Y));
            BaseTypes.AbsolutePoint abPt1 = new BaseTypes.AbsolutePoint(absoluteX, num1);
            DrawingItemLib.InfiniteHLine t1 = new DrawingItemLib.InfiniteHLine(id, abPt1, abPt1, lType, col, width, view);
            // The factory gets the id and the evaluated transforms in the same argument order as
            // the trend-line updater, with id placed before the transforms.
            return new Tuple<BaseTypes.IDrawingItem, BaseTypes.DItemHandler>((BaseTypes.IDrawingItem) t1, new BaseTypes.DItemHandler(new HorizontalLineFactory(lType, col, width, sticks, view, id, transform, transform1, abPt1), new InfiniteHLineEventSink()));
    }

        #endregion
    }
}
