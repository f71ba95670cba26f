/*
 * Represents a line style as one of five cases, each identified by an integer tag from 0 to 4,
 * with one shared instance per case held in static fields. The static properties return those
 * shared instances, and the Is properties test the tag. Equality, hashing and ordering all work on
 * the tag alone, so any two objects with the same tag behave as the same value. Ordering follows
 * the tag, which matches the order in which the cases are declared. Text for ToString and for the
 * debugger display comes from F# structured formatting.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MELSALIN.Common.UI
{
    /// <summary>
    /// DebuggerDisplay calls __DebugDisplay, so the debugger shows the formatted case instead of
    /// the type name.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LineType : IEquatable<LineType>, IComparable, IComparable<LineType>, IStructuralEquatable, IStructuralComparable
    {
        [DebuggerNonUserCode]
        internal LineType(int _tag)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LineType LTSolid
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                // Returns the same shared instance on every call, yet Equals still compares tags
                // rather than references.
                return _unique_LTSolid;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLTSolid
        {
            [DebuggerNonUserCode]
            get
            {
                // Tests the tag rather than the reference, so this is also true for any other
                // instance built with tag 0.
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LineType LTDast
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_LTDast;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLTDast
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LineType LTDot
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get
            {
                return _unique_LTDot;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLTDot
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LineType LTDashDot
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get
            {
                return _unique_LTDashDot;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLTDashDot
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 3;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LineType LTDashDotDot
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get
            {
                return _unique_LTDashDotDot;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsLTDashDotDot
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 4;
            }
        }

        /// <summary>
        /// Tags follow case order: LTSolid 0, LTDast 1, LTDot 2, LTDashDot 3, LTDashDotDot 4.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Feeds the DebuggerDisplay attribute; the nq specifier there shows the returned text
            // without surrounding quotes.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LineType, string>>(new PrintfFormat<FSharpFunc<LineType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // Formats with F# %+A, which renders a case with no fields as its case name.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LineType, string>>(new PrintfFormat<FSharpFunc<LineType, string>, Unit, string, string, LineType>("%+A")).Invoke(this);
        }

        public int CompareTo(LineType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }

                    // Returns the signed tag difference rather than -1 or 1. For example, LTDot
                    // (2) against LTSolid (0) gives 2, and LTSolid against LTDashDotDot (4) gives
                    // -4. Callers should therefore test only the sign.
                    return tag - tag2;
                }

                // A non-null instance ranks above null, and two nulls rank equal.
                return 1;
            }

            if (obj != null)
            {
                return -1;
            }

            return 0;
        }

        public int CompareTo(object obj)
        {
            // A null argument yields 1, while a non-LineType argument makes the cast throw
            // InvalidCastException.
            return CompareTo((LineType)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The result depends only on the two tags, the same as in CompareTo(LineType).
            LineType obj2 = (LineType)obj;
            if (this != null)
            {
                if ((LineType)obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj2._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }

                    return tag - tag2;
                }

                return 1;
            }

            if ((LineType)obj != null)
            {
                return -1;
            }

            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                // The tag itself is the hash, so the five cases hash to 0 through 4, and equal
                // tags always hash alike.
                return _tag;
            }

            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                LineType lineType = obj as LineType;
                if (lineType != null)
                {
                    int tag = _tag;
                    int tag2 = lineType._tag;
                    // Compares only the tags, so distinct objects built with the same tag are
                    // equal.
                    return tag == tag2;
                }

                return false;
            }

            return !(obj != null);
        }

        public bool Equals(LineType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    return tag == tag2;
                }

                return false;
            }

            return !(obj != null);
        }

        public sealed override bool Equals(object obj)
        {
            // null or a non-LineType object is unequal; otherwise the tag test in Equals(LineType)
            // decides.
            LineType lineType = obj as LineType;
            if (lineType != null)
            {
                return Equals(lineType);
            }

            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// One instance per case is created when the type initializes; the static case properties
        /// return these instances.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LineType _unique_LTSolid = new LineType(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LineType _unique_LTDast = new LineType(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LineType _unique_LTDot = new LineType(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LineType _unique_LTDashDot = new LineType(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LineType _unique_LTDashDotDot = new LineType(4);
    }
}
