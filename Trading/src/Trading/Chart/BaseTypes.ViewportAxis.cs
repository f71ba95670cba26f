/*
 * Defines the value types a chart uses to describe its ranges and axis settings, each with
 * by-value equality, hashing and ordering so instances can be compared, sorted and used as keys.
 * MinMax orders and hashes a pair of doubles. Viewport holds seven doubles for the visible window,
 * its bounds and its margins, and exposes derived ranges. Adjust and AdjustByFrom build a new
 * Viewport whose From/To window is slid back inside the margin-extended bounds without changing
 * its width. TSAxisInfo wraps one flag, TSDataPolicy has a single case whose non-null instances
 * all compare equal, and AxisValType tells an automatic axis apart from a manually set value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;


namespace Trading.Chart
{
    /// <summary>
    /// Extra types used among the package
    /// </summary>
    public static partial class BaseTypes
    {
        /// <summary>
        /// Minimum and Maximum; a range defining user-related value pair which is influenced by data,
        /// but extended by some additional attributes
        /// </summary>
        public sealed partial class MinMax : System.IEquatable<BaseTypes.MinMax>, System.Collections.IStructuralEquatable, System.IComparable<BaseTypes.MinMax>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Orders two MinMax values by their max value first and uses the min value only to
            /// break a tie. For example, (min 1, max 5) against (min 0, max 5) ties on max, and 1
            /// &gt; 0 on min gives 1. The comparer is consulted only for pairs the ordinary
            /// operators cannot order.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                BaseTypes.MinMax coerced_obj;
                // A direct cast, not "as": an argument of another type throws InvalidCastException
                // here, while null passes the cast and is handled below.
                coerced_obj = ((BaseTypes.MinMax)(obj));
                if ((object)this == null)
                {
                    if ((object)coerced_obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    // A null argument sorts before any existing instance, so this side reports 1.
                    if ((object)coerced_obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        int num;
                        {
                            double arg00_ = this.interMaxValue;

                            double arg10_ = coerced_obj.interMaxValue;

                            int num2;
                            if (arg00_ < arg10_)
                            {
                                num2 = -1;
                            }
                            else
                            {
                                if (arg00_ > arg10_)
                                {
                                    num2 = 1;
                                }
                                else
                                {
                                    if (arg00_ == arg10_)
                                    {
                                        num2 = 0;
                                    }
                                    else
                                    {
                                        // Reached only when at least one side is NaN, because <, >
                                        // and == are all false then; the ordering of that pair is
                                        // left to the supplied comparer.
                                        num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, arg00_, arg10_);
                                    }
                                }
                            }
                            num = num2;
                        }
                        // A nonzero result on max decides the order; only an exact tie on max
                        // moves on to compare the min values.
                        if ((num != 0))
                        {
                            return num;
                        }
                        else
                        {
                            double arg00_2 = this.interMinValue;

                            double arg10_2 = coerced_obj.interMinValue;

                            if (arg00_2 < arg10_2)
                            {
                                return -1;
                            }
                            else
                            {
                                if (arg00_2 > arg10_2)
                                {
                                    return 1;
                                }
                                else
                                {
                                    if (arg00_2 == arg10_2)
                                    {
                                        return 0;
                                    }
                                    else
                                    {
                                        // Same NaN case as for max: all three operators failed, so
                                        // the supplied comparer decides.
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, arg00_2, arg10_2);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Builds the hash from min and then max, each hashed through the supplied comparer and
            /// mixed into a running value. The mixing order differs from the compare order (max
            /// first), which does not matter because only equal values need equal hashes.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    int num;
                    num = 0;
                    // Each step adds the field hash, a fixed constant and two shifted copies of
                    // the running value, so swapping min and max normally gives a different hash.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.interMinValue) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.interMaxValue) + ((num << 6) + (num >> 2)));
                    return num;
                }
            }

            /// <summary>
            /// Routes the plain hash through the F# generic equality comparer, so it agrees with
            /// the structural overload above.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return (this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares max and then min with plain ==, so a NaN field makes two instances unequal
            /// on this path, unlike Equals(MinMax) below, which treats NaN as equal to NaN. The
            /// comparer argument is not consulted.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    BaseTypes.MinMax other;
                    // "as" yields null for any other type, which leads to false rather than an
                    // exception.
                    other = obj as BaseTypes.MinMax;
                    if ((object)other != null)
                    {
                        if (this.interMaxValue == other.interMaxValue)
                        {
                            return this.interMinValue == other.interMinValue;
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
            }

            /// <summary>
            /// Empty range
            /// </summary>
            public static BaseTypes.MinMax Empty
            {
                // Returns a new instance on each call, with min at double.MinValue and max at
                // double.MaxValue, so it spans the whole double range; instances compare by value,
                // so every result equals the others.
                get
                {
                    return new BaseTypes.MinMax(double.MinValue, double.MaxValue);
                }
            }

            /// <summary>
            /// MinMax equality
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public bool Equals(BaseTypes.MinMax obj)
            {
                // Typed equality that treats NaN as equal to NaN, field by field: max first, then
                // min, stopping at the first mismatch.
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    if ((object)obj != null)
                    {
                        double one00_ = this.interMaxValue;

                        double other00_ = obj.interMaxValue;

                        bool flag00_ = false;
                        // x != x holds only for NaN, so flag00_ is true only when both max values
                        // are NaN.
                        if (one00_ != one00_)
                        {
                            if (other00_ != other00_)
                            {
                                flag00_ = true;
                            }
                            else
                            {
                                flag00_ = false;
                            }
                        }
                        else
                        {
                            flag00_ = false;
                        }

                        bool flag01_;
                        // If both are NaN the pair counts as equal; otherwise ordinary == decides,
                        // so NaN against a number stays unequal.
                        if ((!flag00_))
                        {
                            flag01_ = (one00_ == other00_);
                        }
                        else
                        {
                            flag01_ = true;
                        }

                        if ((flag01_))
                        {
                            double one10_ = this.interMinValue;

                            double other10_ = obj.interMinValue;

                            bool flag10_ = false;
                            // Same NaN test for the min values; a pair of NaN mins returns true
                            // directly.
                            if (one10_ != one10_)
                            {
                                if (other10_ != other10_)
                                {
                                    flag10_ = true;
                                }
                                else
                                {
                                    flag10_ = false;
                                }
                            }
                            else
                            {
                                flag10_ = false;
                            }

                            if ((flag10_))
                            {
                                return true;
                            }
                            else
                            {
                                return (one10_ == other10_);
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
            }

            /// <summary>
            /// Non-MinMax arguments become null through "as" and so compare unequal instead of
            /// throwing.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return this.Equals(obj as BaseTypes.MinMax);
            }
        }

        /// <summary>
        /// Recordtype that sets the borders and dimensions for a particular chart-canvas
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Viewport : System.IEquatable<BaseTypes.Viewport>, System.Collections.IStructuralEquatable, System.IComparable<BaseTypes.Viewport>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing fields of the record. Only the constructor writes them, so a Viewport does
            /// not change after it is built, and AdjustByFrom returns a new instance instead of
            /// editing one.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewFrom;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewTo;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewMin;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewMax;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewMargin;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewLeftMargin;

            /// <summary>
            /// Stored as given. Empty sets it to 1 so that code dividing by it has a nonzero
            /// default.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal double viewDatumWidth;

            /// <summary>
            /// From boundary
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public double From
            {
                get
                {
                    return this.viewFrom;
                }
            }

            /// <summary>
            /// To boundary
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public double To
            {
                get
                {
                    return this.viewTo;
                }
            }

            /// <summary>
            /// Minimum chart value
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public double Min
            {
                get
                {
                    return this.viewMin;
                }
            }

            /// <summary>
            /// Maximum chart value
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double Max
            {
                get
                {
                    return this.viewMax;
                }
            }

            /// <summary>
            /// Bottom margin
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public double Margin
            {
                get
                {
                    return this.viewMargin;
                }
            }

            /// <summary>
            /// Left margin
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public double LeftMargin
            {
                get
                {
                    return this.viewLeftMargin;
                }
            }

            /// <summary>
            /// Width of one data element on which the time line is scaled
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public double DatumWidth
            {
                get
                {
                    return this.viewDatumWidth;
                }
            }

            /// <summary>
            /// Copies all seven values as given, without checks: From may exceed To and Min may
            /// exceed Max; the derived ranges then come out negative.
            /// </summary>
            public Viewport(double from, double to, double min, double max, double margin, double leftMargin, double datumWidth)
            {
                this.viewFrom = from;
                this.viewTo = to;
                this.viewMin = min;
                this.viewMax = max;
                this.viewMargin = margin;
                this.viewLeftMargin = leftMargin;
                this.viewDatumWidth = datumWidth;
            }

            /// <summary>
            /// Orders viewports by From, then To, and passes anything further to
            /// BaseTypes.CompareViewportTail. Each double step uses &lt;, &gt; and == first and
            /// falls back to the F# generic comparer only when one side is NaN.
            /// </summary>
            public int CompareTo(BaseTypes.Viewport obj)
            {
                if ((object)this == null)
                {
                    if ((object)obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        int num;
                        // Compare from
                        {
                            double arg00_ = this.viewFrom;

                            double arg10_ = obj.viewFrom;

                            int num2;
                            if (arg00_ < arg10_)
                            {
                                num2 = -1;
                            }
                            else
                            {
                                if (arg00_ > arg10_)
                                {
                                    num2 = 1;
                                }
                                else
                                {
                                    if (arg00_ == arg10_)
                                    {
                                        num2 = 0;
                                    }
                                    else
                                    {
                                        // Only NaN gets here; the default F# generic comparer
                                        // orders the pair.
                                        num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, arg00_, arg10_);
                                    }
                                }
                            }
                            num = num2;
                        }
                        // A difference in From settles the order before To is read.
                        if ((num != 0))
                        {
                            return num;
                        }
                        else
                        {
                            // Compare to
                            {
                                double arg00_2 = this.viewTo;

                                double arg10_2 = obj.viewTo;

                                int num3;
                                if (arg00_2 < arg10_2)
                                {
                                    num3 = -1;
                                }
                                else
                                {
                                    if (arg00_2 > arg10_2)
                                    {
                                        num3 = 1;
                                    }
                                    else
                                    {
                                        if (arg00_2 == arg10_2)
                                        {
                                            num3 = 0;
                                        }
                                        else
                                        {
                                            num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(LanguagePrimitives.GenericComparer, arg00_2, arg10_2);
                                        }
                                    }
                                }
                                num = num3;
                            }
                            // A negative To comparison returns at once; any other result (zero or
                            // positive) is handed on with both records to CompareViewportTail,
                            // which produces the final value.
                            if ((num < 0))
                            {
                                return num;
                            }
                            else
                            {
                                return BaseTypes.CompareViewportTail(this, obj, num, null);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Casts directly, so an argument of another type throws InvalidCastException; null
            /// reaches the typed overload and sorts first.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((BaseTypes.Viewport)obj);
            }

            /// <summary>
            /// Same order as the typed CompareTo (From, To, then the tail helper), except that the
            /// caller's comparer handles NaN pairs and is also handed to
            /// CompareViewportTailWithComparer.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                BaseTypes.Viewport coerced_obj;
                coerced_obj = ((BaseTypes.Viewport)(obj));
                if ((object)this == null)
                {
                    if ((object)coerced_obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)coerced_obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        int num;
                        // Compare from
                        {
                            double arg00_ = this.viewFrom;

                            double arg10_ = coerced_obj.viewFrom;

                            int num2;
                            if (arg00_ < arg10_)
                            {
                                num2 = -1;
                            }
                            else
                            {
                                if (arg00_ > arg10_)
                                {
                                    num2 = 1;
                                }
                                else
                                {
                                    if (arg00_ == arg10_)
                                    {
                                        num2 = 0;
                                    }
                                    else
                                    {
                                        num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, arg00_, arg10_);
                                    }
                                }
                            }
                            num = num2;
                        }
                        if ((num != 0))
                        {
                            return num;
                        }
                        else
                        {
                            // Compare to
                            {
                                double arg00_2 = this.viewTo;

                                double arg10_2 = coerced_obj.viewTo;

                                int num3;
                                if (arg00_2 < arg10_2)
                                {
                                    num3 = -1;
                                }
                                else
                                {
                                    if (arg00_2 > arg10_2)
                                    {
                                        num3 = 1;
                                    }
                                    else
                                    {
                                        if (arg00_2 == arg10_2)
                                        {
                                            num3 = 0;
                                        }
                                        else
                                        {
                                            num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, arg00_2, arg10_2);
                                        }
                                    }
                                }
                                num = num3;
                            }
                            // As in the typed overload, only a negative To result returns here;
                            // otherwise the running result goes to the comparer-aware tail helper.
                            if ((num < 0))
                            {
                                return num;
                            }
                            else
                            {
                                return BaseTypes.CompareViewportTailWithComparer(comp, this, coerced_obj, num, null);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The hash itself comes from BaseTypes.ViewportHashCode with the supplied comparer;
            /// this method only supplies the null case.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    return BaseTypes.ViewportHashCode(comp, this, null);
                }
            }

            /// <summary>
            /// Uses the F# generic equality comparer, so it agrees with the structural overload.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return (this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Checks all seven fields with == in declaration order (From, To, Min, Max, Margin,
            /// LeftMargin, DatumWidth) and returns false at the first mismatch. Because it uses
            /// plain ==, any NaN field makes the result false; the comparer argument is not
            /// consulted.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    BaseTypes.Viewport other;
                    // Non-Viewport arguments become null through "as" and fall through to false.
                    other = obj as BaseTypes.Viewport;
                    if ((object)other != null)
                    {
                        if (this.viewFrom == other.viewFrom)
                        {
                            if (this.viewTo == other.viewTo)
                            {
                                if (this.viewMin == other.viewMin)
                                {
                                    if (this.viewMax == other.viewMax)
                                    {
                                        if (this.viewMargin == other.viewMargin)
                                        {
                                            if (this.viewLeftMargin == other.viewLeftMargin)
                                            {
                                                return this.viewDatumWidth == other.viewDatumWidth;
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
                        return false;
                    }
                }
            }

            /// <summary>
            /// Get a range of values
            /// </summary>
            public double TotalRange
            {
                // Algebraically equals TotalMax - TotalMin. With Min 100, Max 500, Margin 20 and
                // LeftMargin 10: (500 - 100) + 20 + 10 = 430, and TotalMax 520 minus TotalMin 90
                // is also 430.
                get
                {
                    return ((this.viewMax - this.viewMin) + this.viewMargin) + this.viewLeftMargin;
                }
            }

            /// <summary>
            /// Get a difference of from and to boundaries
            /// </summary>
            public double FromToRange
            {
                get
                {
                    // Width of the visible From/To window; it is negative if To lies below From.
                    // AdjustByFrom keeps this width unchanged.
                    return (this.viewTo - this.viewFrom);
                }
            }

            /// <summary>
            /// Top plus margin
            /// </summary>
            public double TotalMax
            {
                get
                {
                    // Upper clamp used by AdjustByFrom: no adjusted To goes past Max plus Margin.
                    return (this.viewMax + this.viewMargin);
                }
            }

            /// <summary>
            /// Bottom minus left margin
            /// </summary>
            public double TotalMin
            {
                get
                {
                    // Lower clamp used by AdjustByFrom for the requested start.
                    return (this.viewMin - this.viewLeftMargin);
                }
            }

            /// <summary>
            /// Get a range of values
            /// </summary>
            public double DataRange
            {
                get
                {
                    // Range between Min and Max without either margin, e.g. 400 for Min 100 and
                    // Max 500.
                    return (this.viewMax - this.viewMin);
                }
            }

            /// <summary>
            /// Left and right time values
            /// </summary>
            public System.Tuple<double, double> FromTo
            {
                get
                {
                    // A new tuple on each read, holding From and To in that order.
                    return new System.Tuple<double, double>(this.viewFrom, this.viewTo);
                }
            }

            /// <summary>
            /// Return min and max in a tuple structural format
            /// </summary>
            public System.Tuple<double, double> MinMax
            {
                get
                {
                    // Despite the shared name, this is a plain (Min, Max) tuple, not a
                    // BaseTypes.MinMax instance.
                    return new System.Tuple<double, double>(this.viewMin, this.viewMax);
                }
            }

            /// <summary>
            /// Zero values with a unit range; the datum width is one to avoid dividing by zero
            /// </summary>
            public static BaseTypes.Viewport Empty
            {
                get
                {
                    // From 0 to 1 with all bounds and margins at zero. Traced through Adjust:
                    // realFrom = max(0, 0 - 0) = 0, to = min(0 + 0, 0 + 1) = 0, so the result runs
                    // from -1 to 0 and keeps the width of 1.
                    return new BaseTypes.Viewport(0, 1, 0, 0, 0, 0, 1);
                }
            }

            /// <summary>
            /// Adjust Timeline to the chart-data boundaries by specifying where the TS should start and what time frame it should cover
            /// </summary>
            /// <param name="vp"></param>
            /// <param name="from"></param>
            /// <param name="ftDiff"></param>
            /// <returns></returns>
            [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
            public static BaseTypes.Viewport AdjustByFrom(BaseTypes.Viewport vp, double from, double ftDiff)
            {
                // Clamps the requested start to at least Min - LeftMargin, caps the end at Max +
                // Margin, and then derives From back from the end so the window is always ftDiff
                // wide. The other five fields are copied unchanged into a new Viewport.
                double realFrom;
                // Lower clamp. With Min 100 and LeftMargin 10, a request from 50 becomes 90, while
                // a request from 400 is kept.
                realFrom = System.Math.Max(from, vp.viewMin - vp.viewLeftMargin);
                double to;
                // Upper clamp. With Max 500 and Margin 20, from 90 and width 200 gives min(520,
                // 290) = 290; from 400 gives min(520, 600) = 520.
                to = System.Math.Min(vp.viewMax + vp.viewMargin, realFrom + ftDiff);
                // Computing From as to - ftDiff slides the window left when the end was capped:
                // 520 - 200 = 320, not 400. If ftDiff is wider than TotalRange, this From drops
                // below TotalMin, because only the end stays clamped.
                return new BaseTypes.Viewport(to - ftDiff, to, vp.viewMin, vp.viewMax, vp.viewMargin, vp.viewLeftMargin, vp.viewDatumWidth);
            }

            /// <summary>
            /// Adjust the viewport keeping its own start and time frame
            /// </summary>
            /// <param name="vp"></param>
            /// <returns></returns>
            public static BaseTypes.Viewport Adjust(BaseTypes.Viewport vp)
            {
                // Re-clamps the viewport at its own start and width (To - From), so an already
                // fitting window comes back with the same values and an overhanging one is shifted
                // inward.
                return BaseTypes.Viewport.AdjustByFrom(vp, vp.viewFrom, vp.viewTo - vp.viewFrom);
            }

            /// <summary>
            /// Get maximum shift of adjust result
            /// </summary>
            public static double MaxAdjustShift
            {
                get
                {
                    // A fixed value of 1, independent of any viewport.
                    return 1;
                }
            }

            /// <summary>
            /// Typed equality that treats NaN as equal to NaN for From, To and Min, checked in that
            /// order, and passes the remaining fields to BaseTypes.EqualsViewportTail once those
            /// three match.
            /// </summary>
            public bool Equals(BaseTypes.Viewport obj)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    if ((object)obj != null)
                    {
                        double one00_ = this.viewFrom;

                        double other00_ = obj.viewFrom;

                        bool flag00_ = false;
                        // x != x is true only for NaN, so the flag is set only when both From
                        // values are NaN.
                        if (one00_ != one00_)
                        {
                            if (other00_ != other00_)
                            {
                                flag00_ = true;
                            }
                            else
                            {
                                flag00_ = false;
                            }
                        }
                        else
                        {
                            flag00_ = false;
                        }

                        bool flag01_;
                        // A shared NaN counts as a match; otherwise ordinary == decides, so NaN
                        // against a number is unequal.
                        if ((!flag00_))
                        {
                            flag01_ = (one00_ == other00_);
                        }
                        else
                        {
                            flag01_ = true;
                        }

                        if ((flag01_))
                        {
                            double one10_ = this.viewTo;

                            double other10_ = obj.viewTo;

                            bool flag10_ = false;
                            if (one10_ != one10_)
                            {
                                if (other10_ != other10_)
                                {
                                    flag10_ = true;
                                }
                                else
                                {
                                    flag10_ = false;
                                }
                            }
                            else
                            {
                                flag10_ = false;
                            }

                            bool flag20_;
                            if ((!flag10_))
                            {
                                flag20_ = (one10_ == other10_);
                            }
                            else
                            {
                                flag20_ = true;
                            }

                            if ((flag20_))
                            {
                                double one20_ = this.viewMin;

                                double other20_ = obj.viewMin;

                                bool flag30_ = false;
                                if (one20_ != one20_)
                                {
                                    if (other20_ != other20_)
                                    {
                                        flag30_ = true;
                                    }
                                    else
                                    {
                                        flag30_ = false;
                                    }
                                }
                                else
                                {
                                    flag30_ = false;
                                }

                                // The NaN test and the == test are folded into one condition for
                                // Min before the tail helper runs.
                                if ((flag30_ || (one20_ == other20_)))
                                {
                                    // The first three fields matched; the result now depends only
                                    // on EqualsViewportTail.
                                    return BaseTypes.EqualsViewportTail(this, obj, null);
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
                        return false;
                    }
                }
            }

            /// <summary>
            /// Arguments of other types become null through "as" and so compare unequal instead of
            /// throwing.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return this.Equals(obj as BaseTypes.Viewport);
            }
        }

        /// <summary>
        /// Record with a single flag. Its ordering maps false to 0 and true to 1, so false sorts
        /// before true; equality and hashing depend only on that flag.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class TSAxisInfo : System.IEquatable<BaseTypes.TSAxisInfo>, System.Collections.IStructuralEquatable, System.IComparable<BaseTypes.TSAxisInfo>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Backing field, set only by the constructor.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool upsideDown;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool UpsideDown
            {
                get
                {
                    return this.upsideDown;
                }
            }

            public TSAxisInfo(bool upsideDown)
            {
                this.upsideDown = upsideDown;
            }

            /// <summary>
            /// Non-null instances compare by the flag alone: false against true gives -1, true
            /// against false gives 1, and equal flags give 0. A null argument sorts first.
            /// </summary>
            public int CompareTo(BaseTypes.TSAxisInfo obj)
            {
                if ((object)this == null)
                {
                    if ((object)obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        bool left00_;
                        left00_ = this.upsideDown;

                        bool right00_;
                        right00_ = obj.upsideDown;

                        // Converting each flag to 0 or 1 makes the integer < and > give the
                        // false-before-true order.
                        if ((((left00_ == true) ? 1 : 0) < ((right00_ == true) ? 1 : 0)))
                        {
                            return -1;
                        }
                        else
                        {
                            if ((((left00_ == true) ? 1 : 0) > ((right00_ == true) ? 1 : 0)))
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                }
            }

            public int CompareTo(object obj)
            {
                // Casts directly, so arguments of other types throw InvalidCastException; null
                // goes on to the typed overload.
                return this.CompareTo((BaseTypes.TSAxisInfo)obj);
            }

            /// <summary>
            /// Same order as the typed overload; the comparer argument is not used because a flag
            /// needs no NaN handling.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                BaseTypes.TSAxisInfo coerced_obj;
                coerced_obj = ((BaseTypes.TSAxisInfo)(obj));
                if ((object)this == null)
                {
                    if ((object)coerced_obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)coerced_obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        bool left00_;
                        left00_ = this.upsideDown;

                        bool right00_;
                        right00_ = coerced_obj.upsideDown;

                        if ((((left00_ == true) ? 1 : 0) < ((right00_ == true) ? 1 : 0)))
                        {
                            return -1;
                        }
                        else
                        {
                            if ((((left00_ == true) ? 1 : 0) > ((right00_ == true) ? 1 : 0)))
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Mixes 0 or 1 into a running value that starts at zero, so there are only two
            /// possible hash values, one for each flag setting.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    int num;
                    num = 0;
                    // With num at 0 both shift terms are 0, so the hash is the fixed constant plus
                    // 1 when the flag is set, or plus 0 when it is not.
                    num = -1640531527 + (((this.upsideDown == true) ? 1 : 0) + ((num << 6) + (num >> 2)));
                    return num;
                }
            }

            public sealed override int GetHashCode()
            {
                return (this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares only the flag; arguments of other types become null through "as" and give
            /// false. The comparer is not consulted.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    BaseTypes.TSAxisInfo other;
                    other = obj as BaseTypes.TSAxisInfo;
                    if ((object)other != null)
                    {
                        return this.upsideDown == other.upsideDown;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Typed equality: any two non-null instances with the same flag are equal.
            /// </summary>
            public bool Equals(BaseTypes.TSAxisInfo obj)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    if ((object)obj != null)
                    {
                        return this.upsideDown == obj.upsideDown;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            public sealed override bool Equals(object obj)
            {
                return this.Equals(obj as BaseTypes.TSAxisInfo);
            }
        }

        /// <summary>
        /// Data policy of a time-series chart
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public class TSDataPolicy : System.IEquatable<BaseTypes.TSDataPolicy>, System.Collections.IStructuralEquatable, System.IComparable<BaseTypes.TSDataPolicy>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Single shared instance of the only case; DPAbsoluteCommon always returns this
            /// object.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly BaseTypes.TSDataPolicy _unique_DPAbsoluteCommon = new BaseTypes.TSDataPolicy();

            /// <summary>
            /// Internal, so outside code gets instances only through DPAbsoluteCommon.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal TSDataPolicy()
            {
            }

            /// <summary>
            /// Single common absolute values
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static BaseTypes.TSDataPolicy DPAbsoluteCommon
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    // Returns the same cached object on every read rather than a new one.
                    return _unique_DPAbsoluteCommon;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // The only case has tag 0, so this is a constant.
                    return 0;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Builds the debugger display text with F# structured %A formatting of this value.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BaseTypes.TSDataPolicy, string>>(new PrintfFormat<FSharpFunc<BaseTypes.TSDataPolicy, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// With a single case there is nothing to order: any two non-null instances give 0, and
            /// only a null argument changes the result (1).
            /// </summary>
            public int CompareTo(BaseTypes.TSDataPolicy obj)
            {
                if ((object)this == null)
                {
                    if ((object)obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            public int CompareTo(object obj)
            {
                // Casts directly, so arguments of another type throw InvalidCastException.
                return this.CompareTo((BaseTypes.TSDataPolicy)obj);
            }

            /// <summary>
            /// Same result as the typed overload; the comparer argument is not needed with no
            /// fields.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                BaseTypes.TSDataPolicy coerced_obj;
                coerced_obj = ((BaseTypes.TSDataPolicy)(obj));
                if ((object)this == null)
                {
                    if ((object)coerced_obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)coerced_obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Every non-null instance hashes to 0, which matches equality treating them all as
            /// equal.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    int num;
                    num = 0;
                    return num;
                }
            }

            public sealed override int GetHashCode()
            {
                return (this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns true for any TSDataPolicy argument and false for null or other types; no
            /// field takes part.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    if (obj is BaseTypes.TSDataPolicy)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Any non-null TSDataPolicy is equal to this one, since the type carries no data.
            /// </summary>
            public bool Equals(BaseTypes.TSDataPolicy obj)
            {
                if ((object)this == null)
                {
                    return ((object)obj) == null;
                }
                else
                {
                    if ((object)obj != null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            public sealed override bool Equals(object obj)
            {
                // "as" turns other types into null, which gives false.
                return this.Equals(obj as BaseTypes.TSDataPolicy);
            }
        }

        /// <summary>
        /// Sets the way a time-series chart deals with Y-measure values
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class AxisValType : System.IEquatable<BaseTypes.AxisValType>, System.Collections.IStructuralEquatable, System.IComparable<BaseTypes.AxisValType>, System.IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Automatic axis calculation
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly BaseTypes.AxisValType _unique_AVTAuto = new BaseTypes.AxisValType._AVTAuto();

            /// <summary>
            /// Internal constructor: only the nested case types derive from this class, so every
            /// instance is either the automatic case or AVTManual.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal AxisValType()
            {
            }

            /// <summary>
            /// Automatic axis calculation
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static BaseTypes.AxisValType AVTAuto
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    // Returns the single shared automatic instance, so all automatic values are
                    // the same object.
                    return _unique_AVTAuto;
                }
            }

            /// <summary>
            /// Indicates whether the union case is AVTAuto
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsAVTAuto
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // The check is by runtime type, so it holds for the shared instance.
                    return ((object)this) is _AVTAuto;
                }
            }

            /// <summary>
            /// Manually set axis value
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static BaseTypes.AxisValType NewAVTManual(double item)
            {
                // Builds a new AVTManual holding the given value on each call; two calls with the
                // same value give different objects that still compare equal by value.
                return new BaseTypes.AxisValType.AVTManual(item);
            }

            /// <summary>
            /// Indicates whether the union case is AVTManual
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsAVTManual
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // A type check, false for the automatic case.
                    return ((object)this) is AVTManual;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // AVTManual maps to 1 and every other case to 0; CompareTo relies on these
                    // numbers to order the cases.
                    if (((object)this) is AVTManual)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Builds the debugger display text with F# structured %A formatting, including the
                // manual value when present.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BaseTypes.AxisValType, string>>(new PrintfFormat<FSharpFunc<BaseTypes.AxisValType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Orders by case first (automatic before manual), then orders two manual values by
            /// their stored doubles. Two automatic values compare as 0. A null argument sorts
            /// first.
            /// </summary>
            public int CompareTo(BaseTypes.AxisValType obj)
            {
                if ((object)this == null)
                {
                    if ((object)obj == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if ((object)obj == null)
                    {
                        return 1;
                    }
                    else
                    {
                        int tag1;
                        tag1 = (this.Tag);

                        int tag2;
                        tag2 = (obj.Tag);

                        // Only when both sides are the same case can their contents be compared; a
                        // tag mismatch is settled at the end.
                        if ((tag1 == tag2))
                        {
                            // Equal tags plus this check mean both sides are AVTManual, so both
                            // casts below succeed.
                            if ((object)this is BaseTypes.AxisValType.AVTManual)
                            {
                                BaseTypes.AxisValType.AVTManual coerced_obj;
                                coerced_obj = ((BaseTypes.AxisValType.AVTManual)(this));

                                BaseTypes.AxisValType.AVTManual coerced_obj2;
                                coerced_obj2 = ((BaseTypes.AxisValType.AVTManual)(obj));

                                // The default F# generic comparer, used only if the stored values
                                // include a NaN.
                                System.Collections.IComparer comp = LanguagePrimitives.GenericComparer;

                                double arg00_ = coerced_obj.item;

                                double arg10_ = coerced_obj2.item;

                                // For example, manual 2.5 against manual 3.0 returns -1.
                                if (arg00_ < arg10_)
                                {
                                    return -1;
                                }
                                else
                                {
                                    if (arg00_ > arg10_)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        if (arg00_ == arg10_)
                                        {
                                            return 0;
                                        }
                                        else
                                        {
                                            // Reached only when a NaN is involved, since <, > and
                                            // == all failed.
                                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, arg00_, arg10_);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Both sides are the automatic case, which has no data, so they
                                // are equal.
                                return 0;
                            }
                        }
                        else
                        {
                            // The tag difference decides: automatic (0) against manual (1) gives
                            // -1, and the reverse gives 1.
                            return tag1 - tag2;
                        }
                    }
                }
            }

            /// <summary>
            /// Casts directly, so arguments of another type throw InvalidCastException; null
            /// reaches the typed overload and sorts first.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((BaseTypes.AxisValType)obj);
            }
        }
    }
}
