/*
 * Models pointer input as record-like classes (points, per-pointer samples, taps, single-pointer
 * and two-finger gestures) with F#-style structural equality, ordering and hashing, and turns raw
 * press, move, release and cancel calls into events carrying those values. PointerEventManager
 * keeps an immutable F# map from pointer id to a PEInner tracking entry and reassigns the whole
 * map on each change. A press starts a single-pointer gesture, or a two-finger gesture when a
 * second touch joins one tracked touch. Moves feed the tracked entry's Move event, or Hover when
 * nothing is tracked. A release raises Tap or Release, and onCancel ends every tracked pointer.
 * Moves and releases for ids that are not in the map have no effect, apart from Hover while the
 * map is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Trading.Chart;
using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace Trading.Chart {
  [AutoOpen()]
  public static partial class Primitive {

  /// <summary>
  /// Folds one field hash into an accumulator as hash + acc*64 + (acc &gt;&gt; 2) plus a fixed
  /// constant, with overflow wrapping. The result depends on the order of the calls: from acc 0 and
  /// hash 1 it gives -1640531526, and the next field is mixed into that value.
  /// </summary>
  internal static int CombineHash(int acc, int hash) {
    return unchecked(-1640531527 + (hash + ((acc << 6) + (acc >> 2))));
  }

  /// <summary>
  /// a != a holds only for NaN, so two NaNs count as equal here, while NaN against any number is
  /// false. SameDouble(NaN, NaN) is true and SameDouble(1, NaN) is false.
  /// </summary>
  internal static bool SameDouble(double a, double b) {
    return (a != a && b != b) || a == b;
  }

  /// <summary>
  /// The three ordinary comparisons are all false only when at least one value is NaN, so the final
  /// line runs only for NaN and leaves that ordering to F# generic comparison with the given
  /// comparer.
  /// </summary>
  internal static int CompareDouble(double a, double b, IComparer comp) {
    if (a < b) {
      return -1;
    }
    if (a > b) {
      return 1;
    }
    if (a == b) {
      return 0;
    }
    return HashCompare.GenericComparisonWithComparerIntrinsic(comp, a, b);
  }

  /// <summary>
  /// false orders before true: CompareBool(false, true) gives -1.
  /// </summary>
  internal static int CompareBool(bool a, bool b) {
    if (a == b) {
      return 0;
    }
    return a ? 1 : -1;
  }

  /// <summary>
  /// Orders by the enum's numeric value, so Pen (0) &lt; Touch (1) &lt; Mouse (2).
  /// </summary>
  internal static int CompareDevice(PointerDeviceType a, PointerDeviceType b) {
    if ((int)a < (int)b) {
      return -1;
    }
    return (int)a > (int)b ? 1 : 0;
  }

  /// <summary>
  /// Ordering is lexicographic on X, then Y. Hashing folds Y first and then X, which is the reverse
  /// of the comparison order.
  /// </summary>
  public sealed class Point : IEquatable<Point>, IStructuralEquatable, IComparable<Point>, IComparable, IStructuralComparable {
    internal double xCoord;
    internal double yCoord;

    public double X { get { return xCoord; } }
    public double Y { get { return yCoord; } }

    public Point(double x, double y) {
      xCoord = x;
      yCoord = y;
    }

    /// <summary>
    /// Builds a new instance on every read, so two reads are equal but are not the same reference.
    /// </summary>
    public static Point Zero { get { return new Point(0d, 0d); } }

    /// <summary>
    /// Componentwise difference: (5,7) - (2,3) gives (3,4).
    /// </summary>
    public static Point operator -(Point pt1, Point pt2) {
      return new Point(pt1.xCoord - pt2.xCoord, pt1.yCoord - pt2.yCoord);
    }

    public static Point operator +(Point pt1, Point pt2) {
      return new Point(pt1.xCoord + pt2.xCoord, pt1.yCoord + pt2.yCoord);
    }

    /// <summary>
    /// Uses F#'s default generic comparer, so only NaN ordering depends on that choice.
    /// </summary>
    public int CompareTo(Point obj) {
      return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
    }

    /// <summary>
    /// A non-Point argument throws InvalidCastException at the cast. A null argument casts to a
    /// null Point and ends as 1 in the three-argument overload.
    /// </summary>
    public int CompareTo(object obj) {
      return CompareTo((Point)obj);
    }

    /// <summary>
    /// Any Point sorts after null. Otherwise X decides first: (1,5) against (2,0) gives -1 without
    /// looking at Y, and (1,5) against (1,3) gives 1 from Y.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      Point other = (Point)obj;
      if (other == null) {
        return 1;
      }
      int result = CompareDouble(xCoord, other.xCoord, comp);
      if (result != 0) {
        return result;
      }
      return CompareDouble(yCoord, other.yCoord, comp);
    }

    /// <summary>
    /// comp is used only for the two double hashes, which are combined Y first and then X through
    /// CombineHash.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, yCoord));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, xCoord));
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Compares coordinates with ==, so a NaN coordinate never matches here, although Equals(Point)
    /// treats NaN as equal to NaN. comp is not consulted for the doubles.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      Point other = obj as Point;
      return other != null && xCoord == other.xCoord && yCoord == other.yCoord;
    }

    public bool Equals(Point obj) {
      // Both coordinates go through SameDouble, so (NaN, 1) equals (NaN, 1).
      return obj != null && SameDouble(xCoord, obj.xCoord) && SameDouble(yCoord, obj.yCoord);
    }

    public sealed override bool Equals(object obj) {
      Point other = obj as Point;
      // A non-Point or null gives false, and otherwise the typed overload decides.
      return other != null && Equals(other);
    }
  }

  /// <summary>
  /// Ordering goes by device, then Point, then OrgPoint, then left button, then right button. Both
  /// Point fields must be non-null for comparison, hashing and equality, because those members call
  /// into them.
  /// </summary>
  public sealed class TapPointerValue : IEquatable<TapPointerValue>, IStructuralEquatable, IComparable<TapPointerValue>, IComparable, IStructuralComparable {
    internal PointerDeviceType pointerDevice;
    internal Point pointPosition;
    internal Point originPosition;
    internal bool leftButtonDown;
    internal bool rightButtonDown;

    public PointerDeviceType DeviceType { get { return pointerDevice; } }
    public Point Point { get { return pointPosition; } }
    public Point OrgPoint { get { return originPosition; } }
    public bool IsLButtonPressed { get { return leftButtonDown; } }
    public bool IsRButtonPressed { get { return rightButtonDown; } }

    public TapPointerValue(PointerDeviceType deviceType, Point point, Point orgPoint, bool isLButtonPressed, bool isRButtonPressed) {
      pointerDevice = deviceType;
      pointPosition = point;
      originPosition = orgPoint;
      leftButtonDown = isLButtonPressed;
      rightButtonDown = isRButtonPressed;
    }

    public int CompareTo(TapPointerValue obj) {
      return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
    }

    public int CompareTo(object obj) {
      // A non-TapPointerValue throws at the cast, and null ends as 1.
      return CompareTo((TapPointerValue)obj);
    }

    /// <summary>
    /// Each step returns as soon as it finds a difference. A Pen tap therefore sorts before any
    /// Touch tap, whatever the positions.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      TapPointerValue other = (TapPointerValue)obj;
      if (other == null) {
        return 1;
      }
      int result = CompareDevice(pointerDevice, other.pointerDevice);
      if (result != 0) {
        return result;
      }
      result = pointPosition.CompareTo((object)other.pointPosition, comp);
      if (result != 0) {
        return result;
      }
      result = originPosition.CompareTo((object)other.originPosition, comp);
      if (result != 0) {
        return result;
      }
      result = CompareBool(leftButtonDown, other.leftButtonDown);
      if (result != 0) {
        return result;
      }
      return CompareBool(rightButtonDown, other.rightButtonDown);
    }

    /// <summary>
    /// Folds the fields in reverse declaration order: buttons as 0/1, both points through their own
    /// comparer-aware hash, and the device as its enum number last.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = CombineHash(hash, rightButtonDown ? 1 : 0);
      hash = CombineHash(hash, leftButtonDown ? 1 : 0);
      hash = CombineHash(hash, originPosition.GetHashCode(comp));
      hash = CombineHash(hash, pointPosition.GetHashCode(comp));
      hash = CombineHash(hash, (int)pointerDevice);
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// The comparer is passed down to the nested Point equality, whose doubles are compared with
    /// ==.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      TapPointerValue other = obj as TapPointerValue;
      return other != null
        && pointerDevice == other.pointerDevice
        && pointPosition.Equals((object)other.pointPosition, comp)
        && originPosition.Equals((object)other.originPosition, comp)
        && leftButtonDown == other.leftButtonDown
        && rightButtonDown == other.rightButtonDown;
    }

    public bool Equals(TapPointerValue obj) {
      // Nested points use Point.Equals(Point), so NaN coordinates match here.
      return obj != null
        && pointerDevice == obj.pointerDevice
        && pointPosition.Equals(obj.pointPosition)
        && originPosition.Equals(obj.originPosition)
        && leftButtonDown == obj.leftButtonDown
        && rightButtonDown == obj.rightButtonDown;
    }

    public sealed override bool Equals(object obj) {
      TapPointerValue other = obj as TapPointerValue;
      return other != null && Equals(other);
    }
  }

  /// <summary>
  /// A per-pointer sample: the position, OrgPoint, barrel and mouse button flags, and pressure. The
  /// manager keeps the last one per tracked pointer to detect barrel presses and to fill gesture
  /// start points.
  /// </summary>
  public sealed class PointerValue : IEquatable<PointerValue>, IStructuralEquatable, IComparable<PointerValue>, IComparable, IStructuralComparable {
    internal Point pointPosition;
    internal Point originPosition;
    internal bool barrelPressed;
    internal bool leftButtonDown;
    internal bool rightButtonDown;
    internal double pressureLevel;

    public Point Point { get { return pointPosition; } }
    public Point OrgPoint { get { return originPosition; } }
    public bool IsBarellPressed { get { return barrelPressed; } }
    public bool IsLButtonPressed { get { return leftButtonDown; } }
    public bool IsRButtonPressed { get { return rightButtonDown; } }
    public double Pressure { get { return pressureLevel; } }

    public PointerValue(Point point, Point orgPoint, bool isBarellPressed, bool isLButtonPressed, bool isRButtonPressed, double pressure) {
      pointPosition = point;
      originPosition = orgPoint;
      barrelPressed = isBarellPressed;
      leftButtonDown = isLButtonPressed;
      rightButtonDown = isRButtonPressed;
      pressureLevel = pressure;
    }

    public int CompareTo(PointerValue obj) {
      return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
    }

    public int CompareTo(object obj) {
      return CompareTo((PointerValue)obj);
    }

    /// <summary>
    /// Lexicographic over Point, OrgPoint, barrel, left button, right button and then pressure. Two
    /// samples at the same place with the same buttons are ordered by pressure.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      PointerValue other = (PointerValue)obj;
      if (other == null) {
        return 1;
      }
      int result = pointPosition.CompareTo((object)other.pointPosition, comp);
      if (result != 0) {
        return result;
      }
      result = originPosition.CompareTo((object)other.originPosition, comp);
      if (result != 0) {
        return result;
      }
      result = CompareBool(barrelPressed, other.barrelPressed);
      if (result != 0) {
        return result;
      }
      result = CompareBool(leftButtonDown, other.leftButtonDown);
      if (result != 0) {
        return result;
      }
      result = CompareBool(rightButtonDown, other.rightButtonDown);
      if (result != 0) {
        return result;
      }
      return CompareDouble(pressureLevel, other.pressureLevel, comp);
    }

    /// <summary>
    /// Pressure is hashed with the comparer and the flags as 0/1, in reverse field order.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, pressureLevel));
      hash = CombineHash(hash, rightButtonDown ? 1 : 0);
      hash = CombineHash(hash, leftButtonDown ? 1 : 0);
      hash = CombineHash(hash, barrelPressed ? 1 : 0);
      hash = CombineHash(hash, originPosition.GetHashCode(comp));
      hash = CombineHash(hash, pointPosition.GetHashCode(comp));
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      PointerValue other = obj as PointerValue;
      return other != null
        && pointPosition.Equals((object)other.pointPosition, comp)
        && originPosition.Equals((object)other.originPosition, comp)
        && barrelPressed == other.barrelPressed
        && leftButtonDown == other.leftButtonDown
        && rightButtonDown == other.rightButtonDown
        && pressureLevel == other.pressureLevel;
    }

    public bool Equals(PointerValue obj) {
      // Pressure is compared with SameDouble, so NaN pressures match in this overload but not in
      // the comparer overload above.
      return obj != null
        && pointPosition.Equals(obj.pointPosition)
        && originPosition.Equals(obj.originPosition)
        && barrelPressed == obj.barrelPressed
        && leftButtonDown == obj.leftButtonDown
        && rightButtonDown == obj.rightButtonDown
        && SameDouble(pressureLevel, obj.pressureLevel);
    }

    public sealed override bool Equals(object obj) {
      PointerValue other = obj as PointerValue;
      return other != null && Equals(other);
    }
  }

  /// <summary>
  /// A single-pointer gesture as seen by subscribers: the device and start sample, plus the events
  /// that follow it. It has equality and hashing but no ordering, and its events are compared and
  /// hashed with F# generic equality and hashing.
  /// </summary>
  public sealed class PointerEvent : IEquatable<PointerEvent>, IStructuralEquatable {
    internal PointerDeviceType pointerDevice;
    internal PointerValue startPoint;
    internal IEvent<FSharpHandler<PointerValue>, PointerValue> moveEvent;
    internal IEvent<FSharpHandler<PointerValue>, PointerValue> releaseEvent;
    internal IEvent<FSharpHandler<Unit>, Unit> cancelEvent;
    internal IEvent<FSharpHandler<Unit>, Unit> barrelPressEvent;

    public PointerDeviceType DeviceType { get { return pointerDevice; } }
    public PointerValue StartPoint { get { return startPoint; } }
    public IEvent<FSharpHandler<PointerValue>, PointerValue> Move { get { return moveEvent; } }
    public IEvent<FSharpHandler<PointerValue>, PointerValue> Release { get { return releaseEvent; } }
    public IEvent<FSharpHandler<Unit>, Unit> Cancel { get { return cancelEvent; } }
    public IEvent<FSharpHandler<Unit>, Unit> BarellPress { get { return barrelPressEvent; } }

    public PointerEvent(PointerDeviceType deviceType, PointerValue startPoint, IEvent<FSharpHandler<PointerValue>, PointerValue> move, IEvent<FSharpHandler<PointerValue>, PointerValue> release, IEvent<FSharpHandler<Unit>, Unit> cancel, IEvent<FSharpHandler<Unit>, Unit> barellPress) {
      pointerDevice = deviceType;
      this.startPoint = startPoint;
      moveEvent = move;
      releaseEvent = release;
      cancelEvent = cancel;
      barrelPressEvent = barellPress;
    }

    /// <summary>
    /// Same reverse-order fold as the value types, with each event hashed through the comparer.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, barrelPressEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, cancelEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, releaseEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, moveEvent));
      hash = CombineHash(hash, startPoint.GetHashCode(comp));
      hash = CombineHash(hash, (int)pointerDevice);
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      PointerEvent other = obj as PointerEvent;
      return other != null
        && pointerDevice == other.pointerDevice
        && startPoint.Equals((object)other.startPoint, comp)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, moveEvent, other.moveEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, releaseEvent, other.releaseEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, cancelEvent, other.cancelEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, barrelPressEvent, other.barrelPressEvent);
    }

    public bool Equals(PointerEvent obj) {
      return obj != null
        && pointerDevice == obj.pointerDevice
        && startPoint.Equals(obj.startPoint)
        && HashCompare.GenericEqualityERIntrinsic(moveEvent, obj.moveEvent)
        && HashCompare.GenericEqualityERIntrinsic(releaseEvent, obj.releaseEvent)
        && HashCompare.GenericEqualityERIntrinsic(cancelEvent, obj.cancelEvent)
        && HashCompare.GenericEqualityERIntrinsic(barrelPressEvent, obj.barrelPressEvent);
    }

    public sealed override bool Equals(object obj) {
      PointerEvent other = obj as PointerEvent;
      return other != null && Equals(other);
    }
  }

  /// <summary>
  /// A two-finger gesture: one start sample and Move event for each finger, plus one Release and
  /// one Cancel event shared by both. The manager builds these shared events.
  /// </summary>
  public sealed class Multi2PointerEvent : IEquatable<Multi2PointerEvent>, IStructuralEquatable {
    internal PointerValue firstStartPoint;
    internal IEvent<FSharpHandler<PointerValue>, PointerValue> firstMoveEvent;
    internal PointerValue secondStartPoint;
    internal IEvent<FSharpHandler<PointerValue>, PointerValue> secondMoveEvent;
    internal IEvent<FSharpHandler<Unit>, Unit> releaseEvent;
    internal IEvent<FSharpHandler<Unit>, Unit> cancelEvent;

    public PointerValue StartPoint1 { get { return firstStartPoint; } }
    public IEvent<FSharpHandler<PointerValue>, PointerValue> Move1 { get { return firstMoveEvent; } }
    public PointerValue StartPoint2 { get { return secondStartPoint; } }
    public IEvent<FSharpHandler<PointerValue>, PointerValue> Move2 { get { return secondMoveEvent; } }
    public IEvent<FSharpHandler<Unit>, Unit> Release { get { return releaseEvent; } }
    public IEvent<FSharpHandler<Unit>, Unit> Cancel { get { return cancelEvent; } }

    public Multi2PointerEvent(PointerValue startPoint1, IEvent<FSharpHandler<PointerValue>, PointerValue> move1, PointerValue startPoint2, IEvent<FSharpHandler<PointerValue>, PointerValue> move2, IEvent<FSharpHandler<Unit>, Unit> release, IEvent<FSharpHandler<Unit>, Unit> cancel) {
      firstStartPoint = startPoint1;
      firstMoveEvent = move1;
      secondStartPoint = startPoint2;
      secondMoveEvent = move2;
      releaseEvent = release;
      cancelEvent = cancel;
    }

    /// <summary>
    /// Fields are folded from the last to the first, like the other hashes in this file.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, cancelEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, releaseEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, secondMoveEvent));
      hash = CombineHash(hash, secondStartPoint.GetHashCode(comp));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, firstMoveEvent));
      hash = CombineHash(hash, firstStartPoint.GetHashCode(comp));
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      Multi2PointerEvent other = obj as Multi2PointerEvent;
      return other != null
        && firstStartPoint.Equals((object)other.firstStartPoint, comp)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, firstMoveEvent, other.firstMoveEvent)
        && secondStartPoint.Equals((object)other.secondStartPoint, comp)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, secondMoveEvent, other.secondMoveEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, releaseEvent, other.releaseEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, cancelEvent, other.cancelEvent);
    }

    public bool Equals(Multi2PointerEvent obj) {
      return obj != null
        && firstStartPoint.Equals(obj.firstStartPoint)
        && HashCompare.GenericEqualityERIntrinsic(firstMoveEvent, obj.firstMoveEvent)
        && secondStartPoint.Equals(obj.secondStartPoint)
        && HashCompare.GenericEqualityERIntrinsic(secondMoveEvent, obj.secondMoveEvent)
        && HashCompare.GenericEqualityERIntrinsic(releaseEvent, obj.releaseEvent)
        && HashCompare.GenericEqualityERIntrinsic(cancelEvent, obj.cancelEvent);
    }

    public sealed override bool Equals(object obj) {
      Multi2PointerEvent other = obj as Multi2PointerEvent;
      return other != null && Equals(other);
    }
  }

  /// <summary>
  /// Mutable-free tracking entry for one pressed pointer. onMove replaces it with a new instance
  /// that shares the same four FSharpEvent objects, so subscribers who got the published events
  /// keep receiving them.
  /// </summary>
  internal sealed class PEInner : IEquatable<PEInner>, IStructuralEquatable {
    internal PointerDeviceType pointerDevice;
    /// <summary>
    /// The OrgPoint at press time, which the tap-margin test measures against.
    /// </summary>
    internal Point startOrgPoint;
    /// <summary>
    /// Starts true and, once false, stays false for the rest of the press.
    /// </summary>
    internal bool withinTapMargin;
    internal PointerValue lastPoint;
    /// <summary>
    /// Set at press time and copied unchanged by onMove, so onPress's two-second age test counts
    /// from the press, not from the last move.
    /// </summary>
    internal DateTime lastTimestamp;
    internal FSharpEvent<PointerValue> moveEvent;
    internal FSharpEvent<PointerValue> releaseEvent;
    internal FSharpEvent<Unit> cancelEvent;
    internal FSharpEvent<Unit> barrelPressEvent;

    internal PointerDeviceType DeviceType { get { return pointerDevice; } }
    internal Point StartOrgPoint { get { return startOrgPoint; } }
    internal bool WithInTapMargin { get { return withinTapMargin; } }
    internal PointerValue LastPointValue { get { return lastPoint; } }
    internal DateTime LastTime { get { return lastTimestamp; } }
    internal FSharpEvent<PointerValue> Move { get { return moveEvent; } }
    internal FSharpEvent<PointerValue> Release { get { return releaseEvent; } }
    internal FSharpEvent<Unit> Cancel { get { return cancelEvent; } }
    internal FSharpEvent<Unit> BarellPress { get { return barrelPressEvent; } }

    internal PEInner(PointerDeviceType deviceType, Point startOrgPoint, bool withInTapMargin, PointerValue lastPointValue, DateTime lastTime, FSharpEvent<PointerValue> move, FSharpEvent<PointerValue> release, FSharpEvent<Unit> cancel, FSharpEvent<Unit> barellPress) {
      pointerDevice = deviceType;
      this.startOrgPoint = startOrgPoint;
      withinTapMargin = withInTapMargin;
      lastPoint = lastPointValue;
      lastTimestamp = lastTime;
      moveEvent = move;
      releaseEvent = release;
      cancelEvent = cancel;
      barrelPressEvent = barellPress;
    }

    public int GetHashCode(IEqualityComparer comp) {
      int hash = 0;
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, barrelPressEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, cancelEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, releaseEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, moveEvent));
      hash = CombineHash(hash, HashCompare.GenericHashWithComparerIntrinsic(comp, lastTimestamp));
      hash = CombineHash(hash, lastPoint.GetHashCode(comp));
      hash = CombineHash(hash, withinTapMargin ? 1 : 0);
      hash = CombineHash(hash, startOrgPoint.GetHashCode(comp));
      hash = CombineHash(hash, (int)pointerDevice);
      return hash;
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public bool Equals(object obj, IEqualityComparer comp) {
      PEInner other = obj as PEInner;
      return other != null
        && pointerDevice == other.pointerDevice
        && startOrgPoint.Equals((object)other.startOrgPoint, comp)
        && withinTapMargin == other.withinTapMargin
        && lastPoint.Equals((object)other.lastPoint, comp)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, lastTimestamp, other.lastTimestamp)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, moveEvent, other.moveEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, releaseEvent, other.releaseEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, cancelEvent, other.cancelEvent)
        && HashCompare.GenericEqualityWithComparerIntrinsic(comp, barrelPressEvent, other.barrelPressEvent);
    }

    public bool Equals(PEInner obj) {
      return obj != null
        && pointerDevice == obj.pointerDevice
        && startOrgPoint.Equals(obj.startOrgPoint)
        && withinTapMargin == obj.withinTapMargin
        && lastPoint.Equals(obj.lastPoint)
        && HashCompare.GenericEqualityERIntrinsic(lastTimestamp, obj.lastTimestamp)
        && HashCompare.GenericEqualityERIntrinsic(moveEvent, obj.moveEvent)
        && HashCompare.GenericEqualityERIntrinsic(releaseEvent, obj.releaseEvent)
        && HashCompare.GenericEqualityERIntrinsic(cancelEvent, obj.cancelEvent)
        && HashCompare.GenericEqualityERIntrinsic(barrelPressEvent, obj.barrelPressEvent);
    }

    public sealed override bool Equals(object obj) {
      PEInner other = obj as PEInner;
      return other != null && Equals(other);
    }
  }

  public partial class PointerEventManager : IPointerEventSet {
    /// <summary>
    /// _hoverE, _pointerE, _multi2E and tapSource are the sources behind the four published events
    /// of IPointerEventSet.
    /// </summary>
    internal FSharpEvent<PointerValue> _hoverE;
    internal FSharpEvent<PointerEvent> _pointerE;
    internal FSharpEvent<Multi2PointerEvent> _multi2E;
    internal FSharpEvent<TapPointerValue> tapSource;
    /// <summary>
    /// Tracked pointers keyed by pointer id. Because the F# map is immutable, a foreach over it
    /// keeps seeing the old map even if a handler it triggers reassigns the field.
    /// </summary>
    internal FSharpMap<uint, PEInner> _pIdToEMap;
    /// <summary>
    /// Defaults to 0 until TapMargin is set. With 0, the first move always leaves the tap margin,
    /// but a press followed by a release with no move in between still counts as a tap.
    /// </summary>
    internal double _tapMargin;

    public PointerEventManager() {
      _hoverE = new FSharpEvent<PointerValue>();
      _pointerE = new FSharpEvent<PointerEvent>();
      _multi2E = new FSharpEvent<Multi2PointerEvent>();
      tapSource = new FSharpEvent<TapPointerValue>();
      _pIdToEMap = MapModule.Empty<uint, PEInner>();
    }

    /// <summary>
    /// Write-only setter; the value is only read by onMove's margin test.
    /// </summary>
    double IPointerEventSet.TapMargin { set { _tapMargin = value; } }
    IEvent<FSharpHandler<PointerValue>, PointerValue> IPointerEventSet.Hover { get { return _hoverE.Publish; } }
    IEvent<FSharpHandler<PointerEvent>, PointerEvent> IPointerEventSet.PointerEvent { get { return _pointerE.Publish; } }
    IEvent<FSharpHandler<Multi2PointerEvent>, Multi2PointerEvent> IPointerEventSet.Multi2Event { get { return _multi2E.Publish; } }
    IEvent<FSharpHandler<TapPointerValue>, TapPointerValue> IPointerEventSet.Tap { get { return tapSource.Publish; } }

    /// <summary>
    /// The tracking entry of a pointer that has just gone down at pv: still within the tap
    /// margin, with new events for its moves, release, cancel and barrel press.
    /// </summary>
    internal PEInner newTrackedPointer(PointerDeviceType dType, PointerValue pv, Unit unitVar) {
      return new PEInner(dType, pv.originPosition, true, pv, DateTime.UtcNow, new FSharpEvent<PointerValue>(), new FSharpEvent<PointerValue>(), new FSharpEvent<Unit>(), new FSharpEvent<Unit>());
    }

    /// <summary>The public gesture of a tracked pointer.</summary>
    internal PointerEvent toPointerEvent(PEInner inner) {
      // StartPoint is the entry's lastPoint at the moment of the call, which is the press sample
      // only for a freshly created entry.
      return new PointerEvent(inner.pointerDevice, inner.lastPoint, inner.moveEvent.Publish, inner.releaseEvent.Publish, inner.cancelEvent.Publish, inner.barrelPressEvent.Publish);
    }

    /// <summary>
    /// First drops stale entries, then decides what the new press starts from how many pointers are
    /// still tracked.
    /// </summary>
    internal void onPress(PointerDeviceType dType, uint id, PointerValue pv) {
      FSharpMap<uint, PEInner> recent = MapModule.Empty<uint, PEInner>();
      List<PEInner> stale = new List<PEInner>();
      foreach (KeyValuePair<uint, PEInner> entry in _pIdToEMap) {
        // The age is measured from each entry's press time. For example, an entry pressed 2.5
        // seconds earlier fails the test (2.5 < 2 is false), has its Cancel raised and is dropped,
        // so the new press can start a fresh single-pointer gesture.
        if ((DateTime.UtcNow - entry.Value.lastTimestamp).TotalSeconds < 2d) {
          recent = recent.Add(entry.Key, entry.Value);
        } else {
          stale.Add(entry.Value);
        }
      }
      // Stale entries are collected first and cancelled afterwards, and the pruned map replaces
      // the field only after all those Cancel handlers have run.
      foreach (PEInner inner in stale) {
        inner.cancelEvent.Trigger(null);
      }
      _pIdToEMap = recent;

      PEInner first;
      switch (_pIdToEMap.Count) {
      case 0:
        // With no live entries, the press is tracked and published as a new single-pointer
        // gesture.
        first = newTrackedPointer(dType, pv, null);
        _pIdToEMap = _pIdToEMap.Add(id, first);
        _pointerE.Trigger(toPointerEvent(first));
        return;
      case 1:
        // With exactly one live entry, only a touch joining a touch is tracked. Any other
        // combination falls through to return, so that pointer's later moves and release are
        // ignored.
        first = _pIdToEMap.First().Value;
        if (dType == PointerDeviceType.Touch && first.pointerDevice == PointerDeviceType.Touch) {
          PEInner second = newTrackedPointer(dType, pv, null);
          _pIdToEMap = _pIdToEMap.Add(id, second);
          // releaseAll and cancelAll fire every time either finger's Release or Cancel fires. A
          // two-finger gesture can therefore see them more than once, for example Release for the
          // first finger lifted and Cancel for the second if the second then ends as a tap.
          FSharpEvent<Unit> releaseAll = new FSharpEvent<Unit>();
          FSharpEvent<Unit> cancelAll = new FSharpEvent<Unit>();
          first.releaseEvent.Publish.AddHandler((sender, value) => releaseAll.Trigger(null));
          second.releaseEvent.Publish.AddHandler((sender, value) => releaseAll.Trigger(null));
          first.cancelEvent.Publish.AddHandler((sender, value) => cancelAll.Trigger(null));
          second.cancelEvent.Publish.AddHandler((sender, value) => cancelAll.Trigger(null));
          // The first finger's start sample is its lastPoint, which is already its latest moved
          // position if it moved before the second touch arrived.
          _multi2E.Trigger(new Multi2PointerEvent(first.lastPoint, first.moveEvent.Publish, second.lastPoint, second.moveEvent.Publish, releaseAll.Publish, cancelAll.Publish));
        }
        return;
      default:
        // With two or more live entries, further presses are not tracked.
        return;
      }
    }

    /// <summary>
    /// With nothing tracked, every move is reported as Hover, whatever its id. With pointers
    /// tracked, moves for untracked ids do nothing.
    /// </summary>
    internal void onMove<TDevice>(TDevice dType, uint id, PointerValue pv) {
      if (_pIdToEMap.IsEmpty) {
        _hoverE.Trigger(pv);
        return;
      }
      FSharpOption<PEInner> found = _pIdToEMap.TryFind(id);
      if (found != null) {
        PEInner inner = found.Value;
        PointerValue previous = inner.lastPoint;
        // Move is raised before the barrel check, so subscribers see the new sample before any
        // BarellPress for it.
        inner.moveEvent.Trigger(pv);
        // Fires only on a false-to-true change against the previous sample, so holding the barrel
        // down raises it once.
        if (!previous.barrelPressed && pv.barrelPressed) {
          inner.barrelPressEvent.Trigger(null);
        }
        // Both axes must stay strictly inside the margin, measured on OrgPoint. With margin 5 and
        // a start at (100,100), a move to (104,96) stays inside, while (105,100) fails because 5 >
        // 5 is false, and the flag cannot turn true again.
        bool stillWithinTapMargin = inner.withinTapMargin
          && _tapMargin > Math.Abs(pv.originPosition.xCoord - inner.startOrgPoint.xCoord)
          && _tapMargin > Math.Abs(pv.originPosition.yCoord - inner.startOrgPoint.yCoord);
        // The entry keeps its press timestamp and events; only lastPoint and the margin flag
        // change.
        PEInner updated = new PEInner(inner.pointerDevice, inner.startOrgPoint, stillWithinTapMargin, pv, inner.lastTimestamp, inner.moveEvent, inner.releaseEvent, inner.cancelEvent, inner.barrelPressEvent);
        _pIdToEMap = _pIdToEMap.Add(id, updated);
      }
    }

    /// <summary>
    /// A release is a tap only when this pointer is the only one tracked and never left the tap
    /// margin. In a two-finger gesture, the first finger's release always goes to Release, and the
    /// second finger may still end as a tap.
    /// </summary>
    internal void onRelease(PointerDeviceType dType, uint id, PointerValue pv) {
      FSharpOption<PEInner> found = _pIdToEMap.TryFind(id);
      if (found != null) {
        PEInner inner = found.Value;
        if (_pIdToEMap.Count == 1 && inner.withinTapMargin) {
          // Cancel is raised on the gesture before Tap, and the tap carries the dType argument and
          // the release sample's positions and buttons.
          inner.cancelEvent.Trigger(null);
          tapSource.Trigger(new TapPointerValue(dType, pv.pointPosition, pv.originPosition, pv.leftButtonDown, pv.rightButtonDown));
        } else {
          inner.releaseEvent.Trigger(pv);
        }
      }
      // Runs whether or not the id was tracked; removing an absent id leaves the map unchanged.
      _pIdToEMap = _pIdToEMap.Remove(id);
    }

    /// <summary>
    /// Cancels every tracked pointer, then empties the map even if a handler added entries in the
    /// meantime.
    /// </summary>
    internal void onCancel() {
      foreach (KeyValuePair<uint, PEInner> entry in _pIdToEMap) {
        entry.Value.cancelEvent.Trigger(null);
      }
      _pIdToEMap = MapModule.Empty<uint, PEInner>();
    }
  }

  /// <summary>
  /// The surface subscribers use: a write-only tap margin and the four published event streams.
  /// </summary>
  public interface IPointerEventSet  {
    double TapMargin { set; }
    IEvent<FSharpHandler<PointerValue>, PointerValue> Hover { get; } 
    IEvent<FSharpHandler<PointerEvent>, PointerEvent> PointerEvent { get; } 
    IEvent<FSharpHandler<Multi2PointerEvent>, Multi2PointerEvent> Multi2Event { get; }
    IEvent<FSharpHandler<TapPointerValue>, TapPointerValue> Tap { get; }
  }

  /// <summary>
  /// The numeric values set the device order used by CompareDevice and the value mixed into the
  /// hashes.
  /// </summary>
  public enum PointerDeviceType : int {
    Pen = 0,
    Touch = 1,
    Mouse = 2,
  }

  }
}
