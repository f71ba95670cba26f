/*
 * Defines data-free marker types that stand for a comparison (less than or equal), signs (plus,
 * minus, plus-minus), a trigger and an empty case. PlusMinus, Plus, Minus, Trigger2 and
 * EmptyMarker each keep one shared instance behind a static Value property, created through an
 * internal constructor. Where equality and ordering are shown, all non-null instances of one type
 * count as the same value: equality tests only the type, hash codes are a constant zero, and
 * comparison gives 0 against any non-null instance and 1 against null. ToString returns the same
 * text for every type, so printed output does not tell the cases apart.
 */
using System;
using System.Collections;

namespace MELSALIN.Model
{
    public static partial class ModelCommonUtil
    {
        public sealed partial class LessThanOrEqual : IEquatable<LessThanOrEqual>, IStructuralEquatable, IComparable<LessThanOrEqual>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The text carries no case name, so logs cannot tell this type from the other markers
            /// by ToString alone.
            /// </summary>
            public override string ToString()
            {
                return "Value";
            }

            public int CompareTo(LessThanOrEqual obj)
            {
                // With no state to order by, every non-null instance ties with this one; null
                // gives 1, which places it before this instance.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                // A null argument casts to null and yields 1, while an object of any other type
                // makes the cast throw InvalidCastException instead of returning a result.
                return CompareTo((LessThanOrEqual)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // The comparer is ignored because there is no field to pass it to, so this gives
                // the same result as the plain overload.
                return CompareTo((LessThanOrEqual)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // Zero matches Equals, which treats every instance as equal, so equal objects
                // share a hash code as hashing collections require.
                return 0;
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Only the type is checked: null or any other type gives false, and the comparer
                // is unused.
                return obj is LessThanOrEqual;
            }

            public bool Equals(LessThanOrEqual obj)
            {
                // A distinct object of this type still counts as equal, because only null is
                // rejected.
                return obj != null;
            }

            public override bool Equals(object obj)
            {
                return obj is LessThanOrEqual;
            }
        }

        public sealed class PlusMinus : IEquatable<PlusMinus>, IStructuralEquatable, IComparable<PlusMinus>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The one instance handed out by Value, created when the type is initialised.
            /// </summary>
            internal static readonly PlusMinus _unique_PlusMinus = new PlusMinus();

            /// <summary>
            /// Because the constructor is internal, only this assembly can create instances;
            /// equality does not depend on reference identity, so any extra instance still equals
            /// the shared one.
            /// </summary>
            internal PlusMinus()
            {
            }

            public static PlusMinus Value
            {
                get { return _unique_PlusMinus; }
            }

            public int Tag
            {
                // The tag is the constant 0 for every instance, so code that switches on Tag
                // cannot separate instances of this type.
                get { return 0; }
            }

            public override string ToString()
            {
                return "Value";
            }

            public int CompareTo(PlusMinus obj)
            {
                // Same ordering rule as the other markers: a non-null argument gives 0 and null
                // gives 1.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                // A wrong-typed argument makes the cast throw InvalidCastException rather than
                // return a comparison result.
                return CompareTo((PlusMinus)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((PlusMinus)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return 0;
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is PlusMinus;
            }

            public bool Equals(PlusMinus obj)
            {
                return obj != null;
            }

            public override bool Equals(object obj)
            {
                // True for any PlusMinus instance, not only the shared one.
                return obj is PlusMinus;
            }
        }

        public sealed class Plus : IEquatable<Plus>, IStructuralEquatable, IComparable<Plus>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The shared instance returned by Value; the other markers in this file follow the
            /// same pattern.
            /// </summary>
            internal static readonly Plus _unique_Plus = new Plus();

            internal Plus()
            {
            }

            public static Plus Value
            {
                get { return _unique_Plus; }
            }

            public int Tag
            {
                get { return 0; }
            }

            public override string ToString()
            {
                return "Value";
            }

            public int CompareTo(Plus obj)
            {
                // Every non-null Plus ties with this one, and null gives 1.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Plus)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((Plus)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return 0;
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is Plus;
            }

            public bool Equals(Plus obj)
            {
                // Any non-null Plus is equal, which keeps this consistent with the constant hash
                // code.
                return obj != null;
            }

            public override bool Equals(object obj)
            {
                return obj is Plus;
            }
        }

        public sealed class Minus : IEquatable<Minus>, IStructuralEquatable, IComparable<Minus>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The instance returned by Minus.Value, created once when the type is initialised.
            /// </summary>
            internal static readonly Minus _unique_Minus = new Minus();

            internal Minus()
            {
            }

            public static Minus Value
            {
                get { return _unique_Minus; }
            }

            public int Tag
            {
                get { return 0; }
            }

            public override string ToString()
            {
                return "Value";
            }

            public int CompareTo(Minus obj)
            {
                // As with Plus, a non-null argument gives 0 and null gives 1.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Minus)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((Minus)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return 0;
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is Minus;
            }

            public bool Equals(Minus obj)
            {
                return obj != null;
            }

            public override bool Equals(object obj)
            {
                // The type test alone decides the result, so null gives false.
                return obj is Minus;
            }
        }

        public sealed class Trigger2 : IEquatable<Trigger2>, IStructuralEquatable, IComparable<Trigger2>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The single instance exposed through Trigger2.Value.
            /// </summary>
            internal static readonly Trigger2 _unique_Trg = new Trigger2();

            internal Trigger2()
            {
            }

            public static Trigger2 Value
            {
                get { return _unique_Trg; }
            }

            public int Tag
            {
                get { return 0; }
            }

            public override string ToString()
            {
                return "Value";
            }

            public int CompareTo(Trigger2 obj)
            {
                // With no state to compare, any non-null Trigger2 ties and null gives 1.
                return obj != null ? 0 : 1;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((Trigger2)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                return CompareTo((Trigger2)obj);
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                return 0;
            }

            public override int GetHashCode()
            {
                return 0;
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                return obj is Trigger2;
            }

            public bool Equals(Trigger2 obj)
            {
                // A distinct Trigger2 object still counts as equal when it is not null.
                return obj != null;
            }

            public override bool Equals(object obj)
            {
                return obj is Trigger2;
            }
        }

        public sealed partial class EmptyMarker : IEquatable<EmptyMarker>, IStructuralEquatable, IComparable<EmptyMarker>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The instance that EmptyMarker.Value returns, held in a readonly static field so it
            /// cannot be replaced.
            /// </summary>
            internal static readonly EmptyMarker _unique_Rikaku = new EmptyMarker();

            internal EmptyMarker()
            {
            }

            public static EmptyMarker Value
            {
                get { return _unique_Rikaku; }
            }

            public int Tag
            {
                // Fixed at 0, as in the other markers.
                get { return 0; }
            }

            public override string ToString()
            {
                // Returns the same text as every other marker here, so the empty case does not
                // show up differently when printed.
                return "Value";
            }
        }
    }
}
