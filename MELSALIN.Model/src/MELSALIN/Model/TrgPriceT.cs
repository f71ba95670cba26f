/*
 * Represents a three-case F# union with no payload, Price, NK225 and TOPIX, each available as one
 * shared instance tagged 0, 1 and 2 in that order. Callers pick a case through the static
 * properties and test it with the Is properties or by switching on Tag. Equality, hashing and
 * ordering look only at the tag, so the declared case order is also the sort order: Price, then
 * NK225, then TOPIX. ToString and the debugger view rely on F# structured printing.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MELSALIN.Model
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class TrgPriceT : IEquatable<TrgPriceT>, IStructuralEquatable, IComparable<TrgPriceT>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal readonly int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly TrgPriceT _unique_Price = new TrgPriceT(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly TrgPriceT _unique_NK225 = new TrgPriceT(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [CompilerGenerated]
        internal static readonly TrgPriceT _unique_TOPIX = new TrgPriceT(2);

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static TrgPriceT Price
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return _unique_Price;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPrice
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                // Checks the tag, so the test still holds for an instance that is not the shared
                // one but carries tag 0.
                return Tag == 0;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static TrgPriceT NK225
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return _unique_NK225;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNK225
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static TrgPriceT TOPIX
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return _unique_TOPIX;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTOPIX
        {
            [CompilerGenerated]
            [DebuggerNonUserCode]
            get
            {
                return Tag == 2;
            }
        }

        /// <summary>
        /// Exposes the case number, 0 to 2, so a caller can switch on it instead of running three
        /// Is tests.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        [DebuggerNonUserCode]
        [SpecialName]
        [CompilerGenerated]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TrgPriceT, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        [DebuggerNonUserCode]
        [CompilerGenerated]
        internal TrgPriceT(int _tag)
        {
            this._tag = _tag;
        }

        public override string ToString()
        {
            // Uses F# structured %A printing, which shows the case name rather than the numeric
            // tag.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TrgPriceT, string>, Unit, string, string, TrgPriceT>("%+A")).Invoke(this);
        }

        public int CompareTo(TrgPriceT obj)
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
                    // Returns the raw tag difference, so its size varies: TOPIX against Price
                    // gives 2 - 0 = 2, and Price against NK225 gives -1. With tags between 0 and 2
                    // the subtraction cannot overflow; only the sign carries meaning.
                    return tag - tag2;
                }
                // A non-null value sorts after null, and two nulls compare equal below.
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
            // Throws InvalidCastException for an argument of another type; a null argument reaches
            // the typed overload and yields 1.
            return CompareTo((TrgPriceT)obj);
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(TrgPriceT obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = _tag;
                    int tag2 = obj._tag;
                    // Uses tag equality rather than reference equality, so it agrees with
                    // CompareTo returning 0 and with the tag-based hash.
                    return tag == tag2;
                }
                return false;
            }
            return obj == null;
        }

        public override bool Equals(object obj)
        {
            TrgPriceT trgPriceT = obj as TrgPriceT;
            if (trgPriceT != null)
            {
                return Equals(trgPriceT);
            }
            // Returns false for null or another type instead of throwing.
            return false;
        }

        public int CompareTo(object obj, IComparer comp)
        {
            TrgPriceT trgPriceT = (TrgPriceT)obj;
            if (this != null)
            {
                if ((TrgPriceT)obj != null)
                {
                    int tag = _tag;
                    int tag2 = trgPriceT._tag;
                    if (tag == tag2)
                    {
                        return 0;
                    }
                    // Matches the typed CompareTo exactly, so ordering is the same whichever
                    // interface a sorted collection calls.
                    return tag - tag2;
                }
                return 1;
            }
            if ((TrgPriceT)obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                // Hash values are just 0, 1 and 2, one distinct value for each case, which is
                // enough for dictionaries keyed by the case.
                return _tag;
            }
            return 0;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                TrgPriceT trgPriceT = obj as TrgPriceT;
                if (trgPriceT != null)
                {
                    int tag = _tag;
                    int tag2 = trgPriceT._tag;
                    return tag == tag2;
                }
                return false;
            }
            return obj == null;
        }
    }
}
