/*
 * Describes a pen as a color and a float width. Equality, hashing and ordering all work on these
 * two fields rather than on reference identity. Ordering compares the color first and looks at the
 * width only when the colors tie, while hashing folds in the width before the color. The
 * parameterless Equals, GetHashCode and CompareTo pass through to the typed or comparer-taking
 * overloads, and ToString uses F# structured formatting.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;

namespace MELSALIN.Common.UI
{
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Pen : IEquatable<Pen>, IComparable, IComparable<Pen>, IStructuralEquatable, IStructuralComparable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Color Color => _color;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public float Width => _width;

        /// <summary>
        /// Stores the arguments as given with no validation, so a negative or NaN width is
        /// accepted.
        /// </summary>
        public Pen(Color color, float width)
        {
            _color = color;
            _width = width;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Pen, string>>(new PrintfFormat<FSharpFunc<Pen, string>, Unit, string, string, Pen>("%+A")).Invoke(this);
        }

        public int CompareTo(Pen obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    // Compares the colors through F#'s generic comparer; a nonzero result settles
                    // the order without looking at the width.
                    num = _color.CompareTo(obj._color, LanguagePrimitives.GenericComparer);
                    if (num < 0)
                    {
                        return num;
                    }

                    if (num > 0)
                    {
                        return num;
                    }

                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    float num2 = _width;
                    float other = obj._width;
                    // Widths use ordinary float ordering: 1.5 against 2.0 gives -1, 2.0 against
                    // 1.5 gives 1, and equal widths give 0.
                    if (num2 < other)
                    {
                        return -1;
                    }

                    if (num2 > other)
                    {
                        return 1;
                    }

                    if (num2 == other)
                    {
                        return 0;
                    }

                    // Reached only when a width is NaN, because <, > and == are then all false.
                    // The outcome is left to the generic comparison with the comparer captured
                    // above.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer, num2, other);
                }

                // A non-null pen ranks above null, and two nulls rank equal.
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
            // A null argument yields 1, while a non-Pen argument makes the cast throw
            // InvalidCastException.
            return CompareTo((Pen)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            Pen obj2 = (Pen)obj;
            if (this != null)
            {
                if ((Pen)obj != null)
                {
                    int num;
                    // Follows the same steps as CompareTo(Pen), but both the color comparison and
                    // the NaN-width fallback use the supplied comparer.
                    num = _color.CompareTo(obj2._color, comp);
                    if (num < 0)
                    {
                        return num;
                    }

                    if (num > 0)
                    {
                        return num;
                    }

                    float num2 = _width;
                    float other = obj2._width;
                    if (num2 < other)
                    {
                        return -1;
                    }

                    if (num2 > other)
                    {
                        return 1;
                    }

                    if (num2 == other)
                    {
                        return 0;
                    }

                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, num2, other);
                }

                return 1;
            }

            if ((Pen)obj != null)
            {
                return -1;
            }

            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // Hashes the width first through comp, then folds in the color hash. Each step
                // adds the constant, the field hash and the running value shifted left 6 plus
                // shifted right 2. Starting from 0, num after this step is the constant plus the
                // width hash.
                num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _width) + ((num << 6) + (num >> 2))));
                return -1640531527 + (_color.GetHashCode(comp) + ((num << 6) + (num >> 2)));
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
                Pen pen = obj as Pen;
                // Passes the comparer on to the color, but the width below is checked with ==.
                if (pen != null && _color.Equals(pen._color, comp))
                {
                    // Uses plain float equality, so NaN widths make two pens unequal here, even
                    // though Equals(Pen) treats them as equal.
                    return _width == pen._width;
                }

                return false;
            }

            return !(obj != null);
        }

        public bool Equals(Pen obj)
        {
            if (this != null)
            {
                if (obj != null && _color.Equals(obj._color))
                {
                    float num = _width;
                    float num2 = obj._width;
                    // When == fails, a NaN width on this pen (num != num) still matches a NaN
                    // width on the other, so pens with NaN widths count as equal here.
                    if (!(num == num2))
                    {
                        if (num != num)
                        {
                            return !(num2 == num2);
                        }

                        return false;
                    }

                    return true;
                }

                return false;
            }

            return !(obj != null);
        }

        public sealed override bool Equals(object obj)
        {
            // null or a non-Pen object is unequal; otherwise the typed Equals decides.
            Pen pen = obj as Pen;
            if (pen != null)
            {
                return Equals(pen);
            }

            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Color _color;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float _width;
    }
}
