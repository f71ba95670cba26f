/*
 * Models the outcome of handling one mouse event, and implements three drag-style IMouseHandler
 * classes. MouseHandleResult has two cases: MHRHandled carries a Cursor, and MHRNotHandled is a
 * single shared instance. Each handler records the pointer location on a left-button Down in
 * lastPoint. On a left-button Move it passes that stored point, with either an offset or the
 * current point, to a callback together with the MouseHandleContext. Two of the handlers also
 * report Up events. Every path in the three OnMouseEvent methods returns MHRHandled with the
 * cursor chosen by cursorF, so Down must come before Move or Up for lastPoint to hold a press
 * location.
 */
using System;
using System.Collections.Generic;

namespace MisaNo.UI.Primitive
{
    /// <summary>
    /// マウスイベントのハンドルの結果
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class MouseHandleResult : IEquatable<MouseHandleResult>, System.Collections.IStructuralEquatable, IComparable<MouseHandleResult>, IComparable, System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Factory for the handled case; the cursor is stored as given.
        /// </summary>
        public static MouseHandleResult NewMHRHandled (Cursor item) { return new MHRHandled (item); }
        /// <summary>
        /// Handled case: the event was consumed, and Item is the cursor to show.
        /// </summary>
        [System.Diagnostics.DebuggerTypeProxy(typeof(MHRHandledDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class MHRHandled: MouseHandleResult {
            internal readonly Cursor item;
            internal MHRHandled (Cursor item) {
                this.item = item; 
            } 
            public Cursor Item { get { return item;} } }
        /// <summary>
        /// Not-handled case. It carries no data, and its only instance is _unique_MHRNotHandled.
        /// </summary>
        [System.Diagnostics.DebuggerTypeProxy(typeof(MHRNotHandledDebugView))]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _MHRNotHandled: MouseHandleResult {
            internal _MHRNotHandled () {} }
        /// <summary>
        /// Debugger proxies that show each case's contents in the watch window.
        /// </summary>
        internal class MHRHandledDebugView {
            internal MHRHandled _obj;
            public MHRHandledDebugView (MHRHandled obj) {
                _obj = obj;
            }
            public Cursor Item { get { return _obj.item; } } }
        internal class MHRNotHandledDebugView {
            internal _MHRNotHandled _obj;
            public MHRNotHandledDebugView (_MHRNotHandled obj) {
                _obj = obj;
            } }
        internal static readonly MouseHandleResult _unique_MHRNotHandled = new _MHRNotHandled ();   
        internal MouseHandleResult () {} 
        /// <summary>
        /// Returns true if this values is MHRHandled
        /// </summary>
        public bool IsMHRHandled {get {
            return (this is MHRHandled);}}        
        /// <summary>
        /// Always returns the same shared instance, so all not-handled values are one object.
        /// </summary>
        public static MouseHandleResult MHRNotHandled { get { return _unique_MHRNotHandled; }}  
        /// <summary>
        /// Returns true if this values is MHRNotHandled
        /// </summary>
        public bool IsMHRNotHandled {get {
            return (this is _MHRNotHandled);}}    
        /// <summary>
        /// Helper for generated code to access the tags. You can also use this programmatically to get the tag associated with a value, or use the tags to generate your own code for pattern matching.
        /// </summary>
        public int Tag {get {
            // MHRHandled is tag 0; any other instance is tag 1.
            return (this is MHRHandled)? 0 : 1;}}       
        internal object __DebugDisplay () {             
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<MouseHandleResult,string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<MouseHandleResult,string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Orders handled values before not-handled ones (0 - 1 = -1). Two handled values are
        /// ordered by their cursors through the generic comparer, and two not-handled values
        /// compare as 0. A null argument ranks below any instance.
        /// </summary>
        public int CompareTo (MouseHandleResult obj) { if (this != null) { if (obj != null) { var i = this.Tag; var j = obj.Tag; if (i == j) { if (this is MHRHandled) { var x = (MHRHandled)this; var y = (MHRHandled)obj; return x.item.CompareTo((object)y.item, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer); }  return 0; }  return i - j; }  else { return 1; }  }  else { return obj == null? 0 : -1; }  }
        public int CompareTo (object obj) { return CompareTo((MouseHandleResult)obj); }
        /// <summary>
        /// Same ordering, but cursor comparison uses the supplied comparer.
        /// </summary>
        public int CompareTo (object obj, System.Collections.IComparer comp) { var obj0 = (MouseHandleResult)obj; if (this != null) { if (obj0 != null) { var i = this.Tag; var j = obj0.Tag; if (i == j) { if (this is MHRHandled) { var x = (MHRHandled)this; var y = (MHRHandled)obj0; return x.item.CompareTo((object)y.item, comp); }  return 0; }  else { return i - j; }  }  else { return 1; }  }  else { return (obj0 == null)? 0 : -1; }  }
        /// <summary>
        /// The not-handled case hashes to 1. The handled case mixes the cursor's hash with a fixed
        /// constant, so equal cursors give equal hashes, as Equals requires.
        /// </summary>
        public int GetHashCode (System.Collections.IEqualityComparer comp) { if (this != null) { int n; if (this is MHRHandled) { var x = (MHRHandled)this; n = 0; n = -1640531527 + (x.item.GetHashCode(comp) + ((n <<6) + (n >>2))); }  else { n = 1; }  return n; }  else { return 0; }  }
        public sealed override int GetHashCode () { return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer); }
        /// <summary>
        /// Two handled values are equal when their cursors are equal under the given comparer, and
        /// all not-handled values are equal. A differing tag, null or a non-MouseHandleResult
        /// argument gives false.
        /// </summary>
        public bool Equals (object obj, System.Collections.IEqualityComparer comp) { if (this != null) { var x = obj as MouseHandleResult; if (x != null) { var i = this.Tag; var j = x.Tag; if (i == j) { if (this is MHRHandled) { var x0 = (MHRHandled)this; var y = (MHRHandled)x; return x0.item.Equals((object)y.item, comp); }  return true; }  return false; }  return false; }  else { return obj == null; }  }
        /// <summary>
        /// Same as above, but cursors are compared with their own Equals.
        /// </summary>
        public bool Equals (MouseHandleResult obj) { if (this != null) { if (obj != null) {  var i = this.Tag; var j = obj.Tag; if (i == j) { if (this is MHRHandled) { var x = (MHRHandled)this; var y = (MHRHandled)obj; return x.item.Equals(y.item); }  return true; }  return false; }  else { return false; }  }  else { return obj == null; }  }
        public sealed override bool Equals (object obj) { var o = obj as MouseHandleResult; if (o != null) { return this.Equals(o); }  return false; }
    }


    /// <summary>
    /// Drag handler without an Up callback. On a left-button Move it passes the press point and an
    /// (x, y) offset from Sub to dragHandler. Its fields are assigned outside this class.
    /// </summary>
    public class MouseHandlerBase : IMouseHandler
    {
        internal Microsoft.FSharp.Core.FSharpFunc<PointF,Microsoft.FSharp.Core.FSharpFunc<System.Tuple<double,double>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>>> dragHandler;
        internal Microsoft.FSharp.Core.FSharpFunc<MouseEvent,Cursor> cursorF;
        /// <summary>
        /// Set only on a left-button Down and never moved by Move events. Each offset is therefore
        /// measured from the press point, not from the previous move.
        /// </summary>
        internal PointF lastPoint;
        /// <summary>
        /// A non-left Down, a Move without the left button, and Up or any other event all fall
        /// through to the final return. They still report handled, using cursorF's cursor.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{1, 1})]
        MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent me, MouseHandleContext ctx) { switch (me.EventKind) { case MouseEventType.Down: if (me.PressedButtons == MouseButtons.Left) { this.lastPoint = new PointF(me.LocationX,me.LocationY); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  break; }  switch (me.EventKind) { case MouseEventType.Move: if (me.PressedButtons == MouseButtons.Left) { var pt = new PointF(me.LocationX,me.LocationY).Sub(this.lastPoint); Microsoft.FSharp.Core.FSharpFunc<PointF,System.Tuple<double,double>>.InvokeFast<MouseHandleContext,Microsoft.FSharp.Core.Unit>(this.dragHandler,this.lastPoint,new System.Tuple<double,double>(pt.xCoord,pt.yCoord),ctx); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  break; }  return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }
    }

    /// <summary>
    /// Like MouseHandlerBase, but Up events also go to upHandler with the press point and an
    /// offset.
    /// </summary>
    public class MouseHandlerBaseMoveUp : IMouseHandler
    {
        internal Microsoft.FSharp.Core.FSharpFunc<PointF,Microsoft.FSharp.Core.FSharpFunc<System.Tuple<double,double>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>>> upHandler;
        internal Microsoft.FSharp.Core.FSharpFunc<PointF,Microsoft.FSharp.Core.FSharpFunc<System.Tuple<double,double>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>>> moveF;
        internal Microsoft.FSharp.Core.FSharpFunc<MouseEvent,Cursor> cursorF;
        /// <summary>
        /// Note the argument order: the move callback comes first and the Up callback second, even
        /// though the fields are declared the other way round.
        /// </summary>
        public MouseHandlerBaseMoveUp(Microsoft.FSharp.Core.FSharpFunc<PointF,Microsoft.FSharp.Core.FSharpFunc<System.Tuple<double,double>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>>> moveF, Microsoft.FSharp.Core.FSharpFunc<PointF,Microsoft.FSharp.Core.FSharpFunc<System.Tuple<double,double>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>>> upHandler, Microsoft.FSharp.Core.FSharpFunc<MouseEvent,Cursor> cursorF) { this.moveF = moveF; this.upHandler = upHandler; this.cursorF = cursorF; }
        /// <summary>
        /// Example: after a Down at (10,20), two later Moves and the Up all use (10,20) as the
        /// anchor. The same holds in MouseHandlerBaseByPt.
        /// </summary>
        internal PointF lastPoint;
        /// <summary>
        /// Up is handled whatever buttons are pressed, and moveF is not called for it. A non-left
        /// Down or Move goes to the default branch.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{1, 1})]
        MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent me, MouseHandleContext ctx) { switch (me.EventKind) { case MouseEventType.Down: if (me.PressedButtons == MouseButtons.Left) { this.lastPoint = new PointF(me.LocationX,me.LocationY); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  break; }  switch (me.EventKind) { case MouseEventType.Move: if (me.PressedButtons == MouseButtons.Left) { var pt = new PointF(me.LocationX,me.LocationY).Sub(this.lastPoint); Microsoft.FSharp.Core.FSharpFunc<PointF,System.Tuple<double,double>>.InvokeFast<MouseHandleContext,Microsoft.FSharp.Core.Unit>(this.moveF,this.lastPoint,new System.Tuple<double,double>(pt.xCoord,pt.yCoord),ctx); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  break; }  switch (me.EventKind) { case MouseEventType.Up: var pt = new PointF(me.LocationX,me.LocationY).Sub(this.lastPoint); Microsoft.FSharp.Core.FSharpFunc<PointF,System.Tuple<double,double>>.InvokeFast<MouseHandleContext,Microsoft.FSharp.Core.Unit>(this.upHandler,this.lastPoint,new System.Tuple<double,double>(pt.xCoord,pt.yCoord),ctx); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); default: return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  }
    }

    /// <summary>
    /// Variant whose callbacks get the press point and the current point as a tuple, with no offset
    /// computed.
    /// </summary>
    public class MouseHandlerBaseByPt : IMouseHandler
    {
        internal Microsoft.FSharp.Core.FSharpFunc<System.Tuple<PointF,PointF>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>> upHandler;
        internal Microsoft.FSharp.Core.FSharpFunc<System.Tuple<PointF,PointF>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>> moveF;
        internal Microsoft.FSharp.Core.FSharpFunc<MouseEvent,Cursor> cursorF;
        /// <summary>
        /// The move callback is the first argument and the Up callback the second, as in
        /// MouseHandlerBaseMoveUp.
        /// </summary>
        public MouseHandlerBaseByPt(Microsoft.FSharp.Core.FSharpFunc<System.Tuple<PointF,PointF>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>> moveF, Microsoft.FSharp.Core.FSharpFunc<System.Tuple<PointF,PointF>, Microsoft.FSharp.Core.FSharpFunc<MouseHandleContext,Microsoft.FSharp.Core.Unit>> upHandler, Microsoft.FSharp.Core.FSharpFunc<MouseEvent,Cursor> cursorF) { this.moveF = moveF; this.upHandler = upHandler; this.cursorF = cursorF; }
        /// <summary>
        /// Written only on a left-button Down. Without a preceding Down, Move and Up report
        /// whatever it held before.
        /// </summary>
        internal PointF lastPoint;
        /// <summary>
        /// Move requires the left button, but Up does not. Both pass (lastPoint, current location)
        /// and then return handled with cursorF's cursor.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[]{1, 1})]
        MouseHandleResult IMouseHandler.OnMouseEvent(MouseEvent me, MouseHandleContext ctx) { switch (me.EventKind) { case MouseEventType.Down: if (me.PressedButtons == MouseButtons.Left) { this.lastPoint = new PointF(me.LocationX,me.LocationY); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  break; }  switch (me.EventKind) { case MouseEventType.Move: if (me.PressedButtons == MouseButtons.Left) { Microsoft.FSharp.Core.FSharpFunc<System.Tuple<PointF,PointF>,MouseHandleContext>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.moveF,new System.Tuple<PointF,PointF>(this.lastPoint,new PointF(me.LocationX,me.LocationY)),ctx); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  break; }  switch (me.EventKind) { case MouseEventType.Up: Microsoft.FSharp.Core.FSharpFunc<System.Tuple<PointF,PointF>,MouseHandleContext>.InvokeFast<Microsoft.FSharp.Core.Unit>(this.upHandler,new System.Tuple<PointF,PointF>(this.lastPoint,new PointF(me.LocationX,me.LocationY)),ctx); return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); default: return MouseHandleResult.NewMHRHandled(this.cursorF.Invoke(me)); }  }
    }
}
