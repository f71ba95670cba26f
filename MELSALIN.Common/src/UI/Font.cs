/*
 * Defines a font value made of family, style and weight strings plus a float size. Equality,
 * hashing and ordering all depend on these four fields rather than on reference identity. The
 * parameterless Equals, GetHashCode and CompareTo pass through to the typed or comparer-taking
 * overloads. Past the null checks, ordering is handed to UiComparison, and ToString uses F#
 * structured formatting.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;

namespace MELSALIN.Common.UI
{
    [CompilationMapping(SourceConstructFlags.RecordType)]
    [Serializable]
    public sealed class Font : IEquatable<Font>, IComparable, IComparable<Font>, IStructuralEquatable, IStructuralComparable
    {
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Family => _family;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Style => _style;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string Weight => _weight;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public float Size => _size;

        /// <summary>
        /// Stores the arguments as given with no checks, so null strings and negative or NaN sizes
        /// are accepted; the equality and hashing below tolerate null strings.
        /// </summary>
        public Font(string family, string style, string weight, float size)
        {
            _family = family;
            _style = style;
            _weight = weight;
            _size = size;
        }

        public override string ToString()
        {
            // Formats the record with F# %+A structured formatting, which lists each field name
            // with its value.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Font, string>>(new PrintfFormat<FSharpFunc<Font, string>, Unit, string, string, Font>("%+A")).Invoke(this);
        }

        public int CompareTo(Font obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // The field-by-field ordering is delegated to UiComparison.CompareFont; this
                    // method only settles the null cases, ranking a null below any instance.
                    return UiComparison.CompareFont(this, obj, null);
                }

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
            // A null argument casts to null and yields 1, while an object of another type makes
            // the cast throw InvalidCastException.
            return CompareTo((Font)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            Font obj2 = (Font)obj;
            if (this != null)
            {
                if ((Font)obj != null)
                {
                    // Uses the same null ordering as CompareTo(Font), but passes the supplied
                    // comparer on to the field comparison.
                    return UiComparison.CompareFontWith(comp, this, obj2, null);
                }

                return 1;
            }

            if ((Font)obj != null)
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
                // Fields are folded in reverse order, size first. Each step adds the constant, the
                // field hash and the running value shifted left 6 plus shifted right 2. On this
                // first step num is 0, so the result is the constant plus the size hash. Only the
                // size goes through comp; the strings use their own GetHashCode, with null
                // counting as 0.
                num = (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _size) + ((num << 6) + (num >> 2))));
                num = (-1640531527 + ((_weight != null) ? _weight.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + ((_style != null) ? _style.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
                return -1640531527 + ((_family != null) ? _family.GetHashCode() : 0) + ((num << 6) + (num >> 2));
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
                Font font = obj as Font;
                // string.Equals is ordinal and case-sensitive, and two nulls match.
                if (font != null && string.Equals(_family, font._family) && string.Equals(_style, font._style) && string.Equals(_weight, font._weight))
                {
                    // Uses plain float equality, so two NaN sizes are unequal here, unlike in
                    // Equals(Font).
                    return _size == font._size;
                }

                return false;
            }

            return !(obj != null);
        }

        public bool Equals(Font obj)
        {
            if (this != null)
            {
                if (obj != null && string.Equals(_family, obj._family) && string.Equals(_style, obj._style) && string.Equals(_weight, obj._weight))
                {
                    float num = _size;
                    float num2 = obj._size;
                    // When == fails, a NaN size on this font (num != num) still matches if the
                    // other size is also NaN, so fonts with NaN sizes compare equal here.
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
            // null or any non-Font object is unequal; otherwise the typed Equals decides.
            Font font = obj as Font;
            if (font != null)
            {
                return Equals(font);
            }

            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _family;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _style;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _weight;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal float _size;
    }
}
