/*
 * Describes mouse input as two value types and tests events against patterns: MouseEventKey is a
 * three-case union of patterns, and MouseEvent is a record of one event's position, wheel delta,
 * event type, buttons and Alt/Control/Shift flags. The static matchKey links them. It checks an
 * event against a key that tests either the event type alone, the type and buttons, or the type,
 * buttons and all three modifier flags. Both types implement structural equality, ordering and
 * hashing. Each of those members handles nulls itself and passes the field work to
 * MouseEventComparison helpers. Nested debug-view classes set how values appear in the debugger.
 */
namespace MisaNo.UI.Primitive {

  using System;
  using System.Collections;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using Microsoft.FSharp.Core;
  using App.MouseEvents;

  /// <summary>
  /// Abstract base of the union; the three concrete cases are the nested classes below, and the
  /// internal constructor keeps any other assembly from adding cases.
  /// </summary>
  [DebuggerDisplay("{__DebugDisplay(),nq}")]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class MouseEventKey : IEquatable<MouseEventKey>, IStructuralEquatable, IComparable<MouseEventKey>, IComparable, IStructuralComparable {
    /// <summary>
    /// Internal so that only the nested case classes in this assembly can derive from the base.
    /// </summary>
    [DebuggerNonUserCode]
    internal MouseEventKey() {
    }
    /// <summary>
    /// Builds the full key: event type, buttons, then the Alt, Control and Shift flags in that
    /// order, as matchKey reads them.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static MouseEventKey NewMEKey(MouseEventType item1, MouseButtons item2, bool item3, bool item4, bool item5) {
      return new MEKey(item1, item2, item3, item4, item5);
    }
    /// <summary>
    /// Type test against the case class; true only for the full five-field key.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsMEKey {
      [DebuggerNonUserCode]
      get {
        return (object)this is MEKey;
      }
    }
    /// <summary>
    /// Builds a key that matches on event type and buttons but ignores modifier state.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static MouseEventKey NewNoKeysMEKey(MouseEventType item1, MouseButtons item2) {
      return new NoKeysMEKey(item1, item2);
    }
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsNoKeysMEKey {
      [DebuggerNonUserCode]
      get {
        return (object)this is NoKeysMEKey;
      }
    }
    /// <summary>
    /// Builds the loosest key, which matches on event type alone.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static MouseEventKey NewNoBtnKeysMEKey(MouseEventType item) {
      return new NoBtnKeysMEKey(item);
    }
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public bool IsNoBtnKeysMEKey {
      [DebuggerNonUserCode]
      get {
        return (object)this is NoBtnKeysMEKey;
      }
    }
    /// <summary>
    /// Case index used to order keys of different cases and to short-circuit equality: 0 for MEKey,
    /// 1 for NoKeysMEKey, 2 for NoBtnKeysMEKey.
    /// </summary>
    [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public int Tag {
      [DebuggerNonUserCode]
      get {
        int result;
        // Anything that is neither of the two narrower cases is treated as MEKey, so Tag 0 is the
        // fallback.
        if ((object)this is NoBtnKeysMEKey)
          result = 2;
        else
          if ((object)this is NoKeysMEKey)
            result = 1;
          else
            result = 0;
        return result;
      }
    }
    /// <summary>
    /// Renders the value with the F# structured printf formatter; the DebuggerDisplay attributes on
    /// the base and case classes call this for the watch window text.
    /// </summary>
    [SpecialName, DebuggerNonUserCode]
    internal Object __DebugDisplay() {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<MouseEventKey, string>>(new PrintfFormat<FSharpFunc<MouseEventKey, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
    }
    /// <summary>
    /// Keys of different cases order by Tag, so every MEKey sorts before every NoKeysMEKey, which
    /// sorts before every NoBtnKeysMEKey. Keys of the same case are compared field by field by the
    /// helper.
    /// </summary>
    public int CompareTo(MouseEventKey obj) {
      if ((object)this != null) {
        if ((object)obj != null) {
          int thisTag = this.Tag;
          int otherTag = obj.Tag;
          // Tags lie in 0..2, so the subtraction cannot overflow. For example, NoBtnKeysMEKey (2)
          // against MEKey (0) gives 2, a positive result.
          if (thisTag == otherTag)
            return MouseEventComparison.CompareMouseEventKeys(this, obj, null);
          else
            return thisTag - otherTag;
        }
        // A non-null key sorts after null.
        return 1;
      }
      else {
        // Null sorts before any key, and two nulls compare equal.
        if ((object)obj != null)
          return -1;
        else
          return 0;
      }
    }
    /// <summary>
    /// The cast throws InvalidCastException for an object that is not a MouseEventKey; a null
    /// argument passes through and is handled as null above.
    /// </summary>
    public int CompareTo(Object obj) {
      return CompareTo((MouseEventKey)obj);
    }
    /// <summary>
    /// Same ordering as the typed CompareTo (Tag first, then fields) for the structural-comparison
    /// interface; a non-key argument fails at the cast.
    /// </summary>
    public int CompareTo(Object obj, IComparer comp) {
      MouseEventKey other;
      other = (MouseEventKey)obj;
      if ((object)this != null) {
        if ((MouseEventKey)obj != null) {
          int thisTag = this.Tag;
          int otherTag = other.Tag;
          // Only same-case keys reach the field comparison, so the helper never sees two different
          // case classes.
          if (thisTag == otherTag)
            return MouseEventComparison.CompareMouseEventKeyFields(this, other, null);
          else
            return thisTag - otherTag;
        }
        return 1;
      }
      else {
        if ((MouseEventKey)obj != null)
          return -1;
        else
          return 0;
      }
    }
    /// <summary>
    /// Null gives hash 0. Otherwise the hash comes from the shared helper, so it stays consistent
    /// with the helper-based equality.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this != null)
        return MouseEventComparison.GetMouseEventKeyHash(this, null);
      else
        return 0;

    }
    /// <summary>
    /// Routes through the structural overload with the F# generic equality comparer, so both hash
    /// paths give the same value.
    /// </summary>
    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Any object that is not a MouseEventKey (including null) is unequal. Keys of different cases
    /// are rejected by Tag before any fields are compared.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp) {
      if ((object)this != null) {
        MouseEventKey other;
        other = obj as MouseEventKey;
        if (other != null) {
          int thisTag = this.Tag;
          int otherTag = other.Tag;
          // Matching tags mean both values are the same case class, so the helper compares fields
          // of like shapes.
          if (thisTag == otherTag)
            return MouseEventComparison.MouseEventKeysEqual(this, other, null);
          else
            return false;
        }
        return false;
      }
      else
        return obj == null;

    }
    /// <summary>
    /// Typed equality: a null argument is unequal to any key. Otherwise the result comes entirely
    /// from the helper.
    /// </summary>
    public bool Equals(MouseEventKey obj) {
      if ((object)this != null) {
        if ((object)obj != null)
          return MouseEventComparison.MouseEventKeyValuesEqual(this, obj, null);
        else
          return false;
      }
      else
        return obj == null;

    }
    /// <summary>
    /// Non-key objects and null give false; every other argument goes to the typed Equals.
    /// </summary>
    public sealed override bool Equals(Object obj) {
      MouseEventKey other;
      other = obj as MouseEventKey;
      if (other != null)
        return Equals(other);
      else
        return false;
    }
    /// <summary>
    /// Full case carrying five read-only fields; matchKey reads them directly as event type,
    /// buttons, Alt, Control and Shift.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(MEKeyDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class MEKey : MouseEventKey {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MouseEventType item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MouseButtons item2;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool item3;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool item4;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly bool item5;
      /// <summary>
      /// Internal; callers outside the assembly create this case through NewMEKey.
      /// </summary>
      [DebuggerNonUserCode]
      internal MEKey(MouseEventType item1, MouseButtons item2, bool item3, bool item4, bool item5) {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this.item4 = item4;
        this.item5 = item5;
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
      public MouseEventType Item1 {
        [DebuggerNonUserCode]
        get {
          return item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
      public MouseButtons Item2 {
        [DebuggerNonUserCode]
        get {
          return item2;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 2), DebuggerNonUserCode]
      public bool Item3 {
        [DebuggerNonUserCode]
        get {
          return item3;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 3), DebuggerNonUserCode]
      public bool Item4 {
        [DebuggerNonUserCode]
        get {
          return item4;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 4), DebuggerNonUserCode]
      public bool Item5 {
        [DebuggerNonUserCode]
        get {
          return item5;
        }
      }
    }
    /// <summary>
    /// Middle case with event type and buttons only; matchKey accepts any modifier state for it.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(NoKeysMEKeyDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class NoKeysMEKey : MouseEventKey {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MouseEventType item1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MouseButtons item2;
      [DebuggerNonUserCode]
      internal NoKeysMEKey(MouseEventType item1, MouseButtons item2) {
        this.item1 = item1;
        this.item2 = item2;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
      public MouseEventType Item1 {
        [DebuggerNonUserCode]
        get {
          return item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
      public MouseButtons Item2 {
        [DebuggerNonUserCode]
        get {
          return item2;
        }
      }
    }
    /// <summary>
    /// Loosest case with a single event-type field; matchKey accepts any buttons and modifiers for
    /// it.
    /// </summary>
    [SpecialName]
    [DebuggerTypeProxy(typeof(NoBtnKeysMEKeyDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class NoBtnKeysMEKey : MouseEventKey {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly MouseEventType item;
      [DebuggerNonUserCode]
      internal NoBtnKeysMEKey(MouseEventType item) {
        this.item = item;
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
      public MouseEventType Item {
        [DebuggerNonUserCode]
        get {
          return item;
        }
      }
    }
    /// <summary>
    /// Debugger proxy for MEKey that exposes the five hidden fields as named properties; it holds
    /// the wrapped key and does not change it.
    /// </summary>
    [SpecialName]
    internal class MEKeyDebugView {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal MEKey _obj;
      [DebuggerNonUserCode]
      public MEKeyDebugView(MEKey obj) {
        this._obj = obj;
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
      public MouseEventType Item1 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
      public MouseButtons Item2 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item2;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 2), DebuggerNonUserCode]
      public bool Item3 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item3;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 3), DebuggerNonUserCode]
      public bool Item4 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item4;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 0, 4), DebuggerNonUserCode]
      public bool Item5 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item5;
        }
      }
    }
    /// <summary>
    /// Debugger proxy for NoKeysMEKey that exposes its two fields.
    /// </summary>
    [SpecialName]
    internal class NoKeysMEKeyDebugView {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal NoKeysMEKey _obj;
      [DebuggerNonUserCode]
      public NoKeysMEKeyDebugView(NoKeysMEKey obj) {
        this._obj = obj;
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
      public MouseEventType Item1 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item1;
        }
      }
      [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
      public MouseButtons Item2 {
        [DebuggerNonUserCode]
        get {
          return this._obj.item2;
        }
      }
    }
    /// <summary>
    /// Debugger proxy for NoBtnKeysMEKey that exposes its single field.
    /// </summary>
    [SpecialName]
    internal class NoBtnKeysMEKeyDebugView {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal NoBtnKeysMEKey _obj;
      [DebuggerNonUserCode]
      public NoBtnKeysMEKeyDebugView(NoBtnKeysMEKey obj) {
        this._obj = obj;
      }
      [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
      public MouseEventType Item {
        [DebuggerNonUserCode]
        get {
          return this._obj.item;
        }
      }
    }
  }
  /// <summary>
  /// One mouse event as an eight-field record. The public properties only read the fields, and the
  /// constructor sets them in the order X, Y, delta, event type, button, alt, control, shift.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class MouseEvent : IEquatable<MouseEvent>, IStructuralEquatable, IComparable<MouseEvent>, IComparable, IStructuralComparable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double LocationX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal double LocationY;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int WheelDelta;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal MouseEventType EventKind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal MouseButtons PressedButtons;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool AltPressed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool ControlPressed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool ShiftPressed;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public double X {
      get {
        return this.LocationX;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public double Y {
      get {
        return this.LocationY;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public int Delta {
      get {
        return this.WheelDelta;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 3)]
    public MouseEventType EventType {
      get {
        return this.EventKind;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 4)]
    public MouseButtons Button {
      get {
        return this.PressedButtons;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 5)]
    public bool Alt {
      get {
        return this.AltPressed;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 6)]
    public bool Control {
      get {
        return this.ControlPressed;
      }
    }
    [CompilationMapping(SourceConstructFlags.Field, 7)]
    public bool Shift {
      get {
        return this.ShiftPressed;
      }
    }
    /// <summary>
    /// Copies each argument into its field as given, without validation; any double, including NaN,
    /// is accepted for the coordinates.
    /// </summary>
    public MouseEvent(double x, double y, int delta, MouseEventType eventType, MouseButtons button, bool alt, bool control, bool shift) {
      this.LocationX = x;
      this.LocationY = y;
      this.WheelDelta = delta;
      this.EventKind = eventType;
      this.PressedButtons = button;
      this.AltPressed = alt;
      this.ControlPressed = control;
      this.ShiftPressed = shift;
    }
    /// <summary>
    /// Orders by X first; only when X ties are the remaining fields compared by the helper. For
    /// example, X = 3 against X = 5 returns -1 without the helper being called.
    /// </summary>
    public int CompareTo(MouseEvent obj) {
      if ((object)this != null) {
        if ((object)obj != null) {
          IComparer comparer = LanguagePrimitives.GenericComparer;
          int result;
          // The three direct tests cover every pair of ordinary numbers. If either X is NaN, all
          // three are false and the F# generic comparer decides.
          if (this.LocationX < obj.LocationX)
            result = -1;
          else
            if (this.LocationX > obj.LocationX)
              result = 1;
            else
              if (this.LocationX == obj.LocationX)
                result = 0;
              else
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, this.LocationX, obj.LocationX);
          // Any non-zero X result is final; zero passes to the helper for the remaining fields.
          if (result < 0)
            return result;
          else
            if (result > 0)
              return result;
            else
              return MouseEventComparison.CompareMouseEvents(this, obj, null);
        }
        // A non-null event sorts after null, and null before any event, matching the key ordering.
        return 1;
      }
      else {
        if ((object)obj != null)
          return -1;
        else
          return 0;
      }
    }
    /// <summary>
    /// The cast throws InvalidCastException for an object that is not a MouseEvent; null is handled
    /// as null.
    /// </summary>
    public int CompareTo(Object obj) {
      return CompareTo((MouseEvent)obj);
    }
    /// <summary>
    /// Same X-first ordering as the typed overload, but the caller's comparer is used for a NaN X
    /// and passed to the helper for the rest.
    /// </summary>
    public int CompareTo(Object obj, IComparer comp) {
      MouseEvent other;
      other = (MouseEvent)obj;
      if ((object)this != null) {
        if ((MouseEvent)obj != null) {
          int result;
          // The direct tests decide for ordinary numbers; a NaN on either side falls through to
          // the supplied comparer.
          if (this.LocationX < other.LocationX)
            result = -1;
          else
            if (this.LocationX > other.LocationX)
              result = 1;
            else
              if (this.LocationX == other.LocationX)
                result = 0;
              else
                result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, this.LocationX, other.LocationX);
          // Only an X tie defers to the comparer-aware helper.
          if (result < 0)
            return result;
          else
            if (result > 0)
              return result;
            else
              return MouseEventComparison.CompareMouseEventsWith(comp, this, other, null);
        }
        return 1;
      }
      else {
        if ((MouseEvent)obj != null)
          return -1;
        else
          return 0;
      }
    }
    /// <summary>
    /// Null hashes to 0; otherwise the supplied comparer goes to the helper.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      if ((object)this != null)
        return MouseEventComparison.GetMouseEventHash(comp, this, null);
      else
        return 0;

    }
    /// <summary>
    /// Uses the F# generic equality comparer, so default hashing agrees with the structural
    /// overload.
    /// </summary>
    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// Passes the raw object to the helper, which therefore also sees arguments that are not
    /// MouseEvents.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp) {
      if ((object)this != null)
        return MouseEventComparison.MouseEventEquals(this, obj, null);
      else
        return obj == null;

    }
    /// <summary>
    /// Builds a new PointF from X and Y on each read.
    /// </summary>
    public PointF Location {
      get {
        return new PointF(this.LocationX, this.LocationY);
      }
    }
    /// <summary>
    /// Tests the key case by case, narrowest first. NoKeysMEKey needs event type and buttons to
    /// match, NoBtnKeysMEKey needs only the event type, and any other key is read as MEKey and
    /// needs all five fields to match.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    public static bool matchKey(MouseEvent evt, MouseEventKey key) {
      // For example, a right-button down event with Control held matches a NoKeysMEKey of that
      // type and button, because modifiers are not checked here.
      if ((object)key is MouseEventKey.NoKeysMEKey) {
        MouseEventKey.NoKeysMEKey noKeysKey = (MouseEventKey.NoKeysMEKey)key;
        if (evt.EventKind == noKeysKey.item1)
          return evt.PressedButtons == noKeysKey.item2;
        else
          return false;
      }
      // Only the event type matters here, so this key matches any buttons and modifiers.
      if ((object)key is MouseEventKey.NoBtnKeysMEKey) {
        MouseEventKey.NoBtnKeysMEKey noButtonKey = (MouseEventKey.NoBtnKeysMEKey)key;
        return evt.EventKind == noButtonKey.item;
      }
      // Reached only when the key is neither narrower case, so the key is treated as the full
      // five-field case.
      MouseEventKey.MEKey fullKey = (MouseEventKey.MEKey)key;
      // Each conditional with a false branch acts as a logical AND. Event type and buttons must
      // match, then Alt and Control, and Shift decides the result; any mismatch reaches the final
      // false.
      if (evt.EventKind == fullKey.item1 ? evt.PressedButtons == fullKey.item2 : false)
        if (evt.AltPressed == fullKey.item3 ? evt.ControlPressed == fullKey.item4 : false)
          return evt.ShiftPressed == fullKey.item5;
      return false;
    }
    /// <summary>
    /// Typed equality; a null argument is unequal to any event, and every field comparison is done
    /// by the helper.
    /// </summary>
    public bool Equals(MouseEvent obj) {
      if ((object)this != null) {
        if ((object)obj != null)
          return MouseEventComparison.MouseEventsEqual(this, obj, null);
        else
          return false;
      }
      else
        return obj == null;

    }
    /// <summary>
    /// Non-MouseEvent objects and null give false; every other argument uses the typed Equals.
    /// </summary>
    public sealed override bool Equals(Object obj) {
      MouseEvent other;
      other = obj as MouseEvent;
      if (other != null)
        return Equals(other);
      else
        return false;
    }
  }

}
