/*
 * Immutable font description holding a face name, a point size and a FontType, compared and hashed
 * by value. Ordering runs name first by ordinal string comparison, then size, then kind, returning
 * at the first difference. A NaN size falls through to the generic comparer in CompareTo and is
 * handled explicitly in Equals(Font). Empty supplies a fresh default 8-point regular font on each
 * read.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
namespace MisaNo.UI.Primitive
{
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Font : System.IEquatable<Font>,
                               System.Collections.IStructuralEquatable,
                               System.IComparable<Font>, System.IComparable,
                               System.Collections.IStructuralComparable
    {
        /// <summary>
        /// All three fields are set once in the constructor; FaceName may be null, which the
        /// hashing and comparison code tolerates.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly string FaceName;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly double PointSize;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal readonly FontType Kind;
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Name { get { return this.FaceName; } }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double Size { get { return this.PointSize; } }
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FontType Type { get { return this.Kind; } }

        /// <summary>
        /// No checks are made: name may be null and size may be any double, including negative
        /// values or NaN.
        /// </summary>
        public Font(string name, double size, FontType type)
        {
            this.FaceName = name;
            this.PointSize = size;
            this.Kind = type;
        }

        /// <summary>
        /// Orders by FaceName, then PointSize, then Kind. For example, ("A", 8) against ("A", 10)
        /// ties on name and returns -1 on size; null sorts before any instance.
        /// </summary>
        public int CompareTo(Font obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num;
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    // CompareOrdinal treats a null name as less than any string and may return any
                    // negative or positive number rather than -1 or 1, so callers should test only
                    // the sign.
                    num = String.CompareOrdinal(this.FaceName, obj.FaceName);
                    if (num < 0)
                    {
                        return num;
                    }
                    else if (num > 0)
                    {
                        return num;
                    }
                    else
                    {
                        genericComparer = LanguagePrimitives.GenericComparer;
                        int num2;
                        double x = this.PointSize;
                        double y = obj.PointSize;
                        int comparisonWithComparerIntrinsic;
                        // If x and y are neither less, greater nor equal, at least one is NaN, and
                        // the result is left to GenericComparisonWithComparerIntrinsic with the
                        // generic comparer.
                        if (x < y) { comparisonWithComparerIntrinsic = -1; }
                        else
                        {
                            if (x > y) { comparisonWithComparerIntrinsic = 1; }
                            else
                            {
                                if(x == y) { comparisonWithComparerIntrinsic=0; }
                                else
                                {
                                    comparisonWithComparerIntrinsic = 
                                        LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, x, y);
                                }
                            }
                        }
                        num2 = comparisonWithComparerIntrinsic;
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        else if (num2 > 0)
                        {
                            return num2;
                        }
                        else
                        {
                            genericComparer = LanguagePrimitives.GenericComparer;
                            // Name and size tie, so Kind breaks the tie through its own
                            // CompareTo(object, IComparer).
                            FontType locala = this.Kind;
                            FontType local = obj.Kind;
                            return locala.CompareTo((object)local, genericComparer);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        public int CompareTo(object obj)
        {
            return this.CompareTo((Font)obj);
        }
        /// <summary>
        /// Follows the same name, size, kind ordering as CompareTo(Font), but the NaN fallback and
        /// the Kind comparison use the supplied comp; a non-Font argument throws
        /// InvalidCastException at the cast.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Font font = (Font)obj;
            if (this != null)
            {
                if ((Font)obj != null)
                {
                    int num;
                    num = String.CompareOrdinal(this.FaceName, font.FaceName);
                    if (num < 0)
                    {
                        return num;
                    }
                    else if (num > 0)
                    {
                        return num;
                    }
                    else
                    {
                        int num2;
                        double x = this.PointSize;
                        double y = font.PointSize;
                        int comparisonWithComparerIntrinsic;
                        if (x < y) { comparisonWithComparerIntrinsic = -1; }
                        else
                        {
                            if (x > y) { comparisonWithComparerIntrinsic= 1; }
                            else
                            {
                                if (x == y) { comparisonWithComparerIntrinsic = 0; }
                                else
                                {
                                    comparisonWithComparerIntrinsic = 
                                        LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x, y);
                                }
                            }
                        }
                        num2 = comparisonWithComparerIntrinsic;
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        else if (num2 > 0)
                        {
                            return num2;
                        }
                        else
                        {
                            FontType local = this.Kind;
                            FontType local2 = font.Kind;
                            return local.CompareTo((object)local2, comp);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if ((Font)obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Folds Kind first, then PointSize through the supplied comparer, then FaceName, with a
        /// null name contributing 0; each step adds the part and a shifted mix of the running value
        /// to the same fixed constant.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                num = -1640531527 + (this.Kind.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.PointSize) + ((num << 6) + (num >> 2)));
                num = -1640531527 + ((this.FaceName != null ? this.FaceName.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
                return num;
            }
            else
            {
                return 0;
            }
        }
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Names are matched with string.Equals, which is ordinal and treats two nulls as equal;
        /// sizes use plain ==, so a NaN size on either side makes the fonts unequal here before
        /// Kind is checked with comp.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                Font font = obj as Font;
                if (font != null)
                {
                    if (string.Equals(this.FaceName, font.FaceName))
                    {
                        if (this.PointSize==font.PointSize)
                        {
                            FontType local = this.Kind;
                            FontType local2 = font.Kind;
                            return local.Equals((object)local2, comp);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return object.ReferenceEquals((object)obj, (object)null);
            }
        }
        /// <summary>
        /// Builds a new 8-point FTRegular font with a fixed face name on every read; it is a fully
        /// populated Font, and two reads are equal by value but not the same reference.
        /// </summary>
        public static Font Empty
        {
            get { return new Font("ＭＳ ゴシック", 8.0, FontType.FTRegular); }
        }

        public bool Equals(Font obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Two null names pass this check, so fonts without a face name can still be
                    // equal.
                    if (String.Equals(this.FaceName, obj.FaceName))
                    {
                        double m = this.PointSize;
                        double n = obj.PointSize;
                        // Two NaN sizes count as equal: with m = n = NaN, m != m is true and !(n
                        // == n) is true, so the test passes. With m = NaN and n = 1, !(n == n) is
                        // false and m == n is false, so the fonts differ.
                        if ((m != m ? !(n == n) : false) ? true : m == n)
                        {
                            return this.Kind.Equals(obj.Kind);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (obj != null) { return false; }
                else { return true; }
            }
        }

        /// <summary>
        /// Non-Font arguments and null give false before the typed Equals is reached.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
                Font font = obj as Font;
                if (font != null)
                {
                    return this.Equals(font);
                }
                else
                {
                    return false;
                }
        }
    }
}
