/*
 * Represents one of five value kinds as an immutable tag from 0 to 4. One shared instance per kind
 * is exposed through static properties, with matching constants in Tags. Because the constructor
 * is internal, code outside this assembly can only use those five instances. Equality, hashing and
 * ordering all depend on the tag alone.
 */
using System;
using System.Collections;

namespace Trading.Chart
{
    public class TypeOfValue : IEquatable<TypeOfValue>, IStructuralEquatable, IComparable<TypeOfValue>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tag from 0 to 4, matching the Tags constants and the order used by CompareTo.
        /// </summary>
        internal readonly int _tag;

        internal static readonly TypeOfValue _unique_INT = new TypeOfValue(0);
        internal static readonly TypeOfValue _unique_DOUBLE = new TypeOfValue(1);
        internal static readonly TypeOfValue _unique_CHDATUM = new TypeOfValue(2);
        internal static readonly TypeOfValue _unique_TICKDATUM = new TypeOfValue(3);
        internal static readonly TypeOfValue _unique_UNKNOWN = new TypeOfValue(4);

        internal TypeOfValue(int tag)
        {
            this._tag = tag;
        }

        public static class Tags
        {
            public const int INT = 0;
            public const int DOUBLE = 1;
            public const int CHDATUM = 2;
            public const int TICKDATUM = 3;
            public const int UNKNOWN = 4;
        }

        public static TypeOfValue INT
        {
            get
            {
                return _unique_INT;
            }
        }
        public bool IsINT
        {
            get
            {
                return Tag == 0;
            }
        }

        public static TypeOfValue DOUBLE
        {
            get
            {
                return _unique_DOUBLE;
            }
        }
        public bool IsDOUBLE
        {
            get
            {
                return Tag == 1;
            }
        }

        public static TypeOfValue CHDATUM
        {
            get
            {
                return _unique_CHDATUM;
            }
        }
        public bool IsCHDATUM
        {
            get
            {
                return Tag == 2;
            }
        }

        public static TypeOfValue TICKDATUM
        {
            get
            {
                return _unique_TICKDATUM;
            }
        }
        public bool IsTICKDATUM
        {
            get
            {
                return Tag == 3;
            }
        }

        public static TypeOfValue UNKNOWN
        {
            get
            {
                return _unique_UNKNOWN;
            }
        }
        public bool IsUNKNOWN
        {
            get
            {
                return Tag == 4;
            }
        }

        public int Tag
        {
            get
            {
                return _tag;
            }
        }

        /// <summary>
        /// Orders by tag difference, so DOUBLE (1) against TICKDATUM (3) gives -2. A null argument
        /// sorts below any instance and yields 1.
        /// </summary>
        public int CompareTo(TypeOfValue obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return _tag - obj._tag;
        }

        /// <summary>
        /// The cast throws InvalidCastException for an argument that is not a TypeOfValue. A null
        /// argument passes through the cast and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((TypeOfValue)obj);
        }

        /// <summary>
        /// The comparer is ignored, so the ordering is the same tag comparison.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            return CompareTo((TypeOfValue)obj);
        }

        /// <summary>
        /// The hash is the tag itself, consistent with tag-based equality, and the comparer is
        /// ignored.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return _tag;
        }

        public override int GetHashCode()
        {
            return _tag;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as TypeOfValue;
            return other != null && _tag == other._tag;
        }

        public bool Equals(TypeOfValue obj)
        {
            return obj != null && _tag == obj._tag;
        }

        /// <summary>
        /// Returns false for null or any other type instead of throwing, unlike CompareTo(object).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TypeOfValue;
            return other != null && Equals(other);
        }
    }
}
