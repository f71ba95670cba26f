/*
 * Holds the x coordinate and the open, high, low and close screen positions of one candle, exposed
 * through get-only properties, with structural equality, hashing and ordering. Ordering and part
 * of typed equality are handed to ChartGlobals.PositionComparers, while hashing and the
 * comparer-taking Equals read the five fields directly. The parameterless GetHashCode feeds the
 * comparer-taking overload with LanguagePrimitives.GenericEqualityComparer. The object overloads
 * of Equals and CompareTo cast and forward to the typed ones.
 */
namespace Trading.Chart
{
    using App.Charting;
    using ChartGlobals = App.Charting;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Diagnostics;

    /// <summary>
    /// Screen positions of one candle; all five values are set once in the constructor and have no
    /// setters.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class YonhonnePositionr : IEquatable<YonhonnePositionr>, IStructuralEquatable, IComparable<YonhonnePositionr>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The five backing fields are internal and not readonly. The constructor is the only place
        /// in this class that assigns them, and the hash and both Equals overloads read them, so
        /// changing one after the object sits in a hashed collection leaves it under its old hash.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double xPos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double openPos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double highPos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double lowPos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double closePos;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double XPos
        {
            get
            {
                return this.xPos;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double OpenPos
        {
            get
            {
                return this.openPos;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public double HighPos
        {
            get
            {
                return this.highPos;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public double LowPos
        {
            get
            {
                return this.lowPos;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public double ClosePos
        {
            get
            {
                return this.closePos;
            }
        }

        /// <summary>
        /// Arguments are stored as given, with no check that high lies above low or that values are
        /// finite, so NaN values reach the equality and hash code below unchanged.
        /// </summary>
        public YonhonnePositionr(double xPos, double openPos, double highPos, double lowPos, double closePos)
        {
            this.xPos = xPos;
            this.openPos = openPos;
            this.highPos = highPos;
            this.lowPos = lowPos;
            this.closePos = closePos;
        }

        /// <summary>
        /// Field comparison goes to ChartGlobals.PositionComparers; a null instance sorts before
        /// any non-null one.
        /// </summary>
        public int CompareTo(YonhonnePositionr obj)
        {
            if (this != null)
            {
                // Passes null as the last argument, and the result comes entirely from
                // CompareOrdered, including the case where obj is null, since this branch does not
                // test obj.
                return ChartGlobals.PositionComparers.CompareOrdered(this, obj, null);
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException for an argument of another type.
            return this.CompareTo((YonhonnePositionr) obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The cast runs before any branch, so an argument of another type throws
            // InvalidCastException here, while a null obj simply casts to null.
            YonhonnePositionr objA = (YonhonnePositionr) obj;
            if (this != null)
            {
                // Unlike CompareTo(YonhonnePositionr), this passes the caller's comparer on to
                // CompareOrderedWith, together with both the untyped argument and its cast form.
                return ChartGlobals.PositionComparers.CompareOrderedWith(comp, this, obj, objA, null);
            }
            if ((YonhonnePositionr) obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Fields are folded in the order close, low, high, open, x, and each step wraps on
        /// overflow, so reordering the steps changes every hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                // With num at 0 the shift term is 0, so the first step gives y = -1640531527 +
                // hash(closePos). Each later step adds the next field's hash to (y << 6) + (y >>
                // 2) plus the same constant, where >> on an int keeps the sign bit.
                int y = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.closePos) + ((num << 6) + (num >> 2)));
                y = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.lowPos) + ((y << 6) + (y >> 2)));
                y = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.highPos) + ((y << 6) + (y >> 2)));
                y = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.openPos) + ((y << 6) + (y >> 2)));
                return (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.xPos) + ((y << 6) + (y >> 2))));
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// This overload uses ==, so a NaN in any field makes two positions unequal, even a
        /// position compared with itself.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                YonhonnePositionr r = obj as YonhonnePositionr;
                if (r != null)
                {
                    // The comp argument is never used here. Fields are compared in the order x,
                    // open, high, low, close, and the first mismatch returns false.
                    if (this.xPos == r.xPos)
                    {
                        if (this.openPos == r.openPos)
                        {
                            if (this.highPos == r.highPos)
                            {
                                if (this.lowPos == r.lowPos)
                                {
                                    if (this.closePos != r.closePos)
                                    {
                                        return false;
                                    }
                                    return true;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return (obj == null);
        }

        public bool Equals(YonhonnePositionr obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    // Only x is tested in this method. The other four fields are left to
                    // PositionComparers.EqualsKeys, which is reached only when the x positions
                    // match or are both NaN.
                    double num = this.xPos;
                    double num2 = obj.xPos;
                    // Here two NaN x positions count as equal, unlike the == test in
                    // Equals(object, IEqualityComparer); num != num is true only for NaN.
                    if (((num != num) && (num2 != num2)) || (num == num2))
                    {
                        return ChartGlobals.PositionComparers.EqualsKeys(this, obj, null);
                    }
                    return false;
                }
                return false;
            }
            return (obj == null);
        }

        /// <summary>
        /// An argument that is not a YonhonnePositionr, including null, gives false.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            YonhonnePositionr r = obj as YonhonnePositionr;
            if (r != null)
            {
                return this.Equals(r);
            }
            return false;
        }
    }
}
