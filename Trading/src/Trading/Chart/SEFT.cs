/*
 * Holds the function objects that MapperLibInner passes to F# list and array operations, plus the
 * two record types those operations work on. StartSelector is the sort key used in
 * sessionsToSEFTMatchBaseList, IsAfterDayPredicate finds a pair ending past midnight, and
 * MatchContainsPredicate is the half-open window test in FindFirstMatch. SEFT and SEFTMatch are
 * immutable records with structural equality, hashing and ordering. SEFT clamps a time into its
 * start and end range, and SEFTMatch shifts a time back by its start day offset.
 */
namespace Trading.Chart
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;

    public static partial class MapperLibInner
    {
        /// <summary>
        /// Sort key for (start, end) second pairs: the start, so sessions sort by when they open.
        /// </summary>
        internal class StartSelector : FSharpFunc<Tuple<int, int>, int>
        {
            public override int Invoke(Tuple<int, int> tuple)
            {
                return tuple.Item1;
            }
        }

        /// <summary>
        /// True only when a pair's end exceeds 86400 seconds, so an end of exactly 86400 does not
        /// count as crossing midnight.
        /// </summary>
        internal class IsAfterDayPredicate : FSharpFunc<Tuple<int, int>, bool>
        {
            public override bool Invoke(Tuple<int, int> tupledArg)
            {
                int num = tupledArg.Item1;
                int num2 = tupledArg.Item2;
                return (num2 > 0x15180);
            }
        }

        /// <summary>
        /// Captures one time in seconds and tests each SEFTMatch window against it.
        /// </summary>
        internal class MatchContainsPredicate : FSharpFunc<MapperLibInner.SEFTMatch, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int hmsSec;

            internal MatchContainsPredicate(int hmsSec)
            {
                this.hmsSec = hmsSec;
            }

            public override bool Invoke(MapperLibInner.SEFTMatch sm)
            {
                // Half-open window: with fromSec 32400 and toSec 54000, 32400 matches and 54000
                // does not, so windows that share an edge never both match one time.
                if (sm.fromSec <= this.hmsSec)
                {
                    return (this.hmsSec < sm.toSec);
                }
                return false;
            }
        }

        /// <summary>
        /// Immutable six-field record. Equality and hashing use all six fields, and ordering starts
        /// from the first three.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SEFT : IEquatable<MapperLibInner.SEFT>, IStructuralEquatable, IComparable<MapperLibInner.SEFT>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Lower bound for AdjustHMSSec.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int startSec;
            /// <summary>
            /// Upper bound for AdjustHMSSec; it is not checked against startSec.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int endSec;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int fromDay;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int toDay;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int windowSecs;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal double addNDays;

            /// <summary>
            /// Stores its arguments as given, with no range or order checks.
            /// </summary>
            public SEFT(int start, int end, int from, int to, int secs, double addN)
            {
                this.startSec = start;
                this.endSec = end;
                this.fromDay = from;
                this.toDay = to;
                this.windowSecs = secs;
                this.addNDays = addN;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int Start
            {
                get
                {
                    return this.startSec;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int End
            {
                get
                {
                    return this.endSec;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int From
            {
                get
                {
                    return this.fromDay;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int To
            {
                get
                {
                    return this.toDay;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public int Secs
            {
                get
                {
                    return this.windowSecs;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public double AddN
            {
                get
                {
                    return this.addNDays;
                }
            }

            /// <summary>
            /// Orders by startSec, then endSec, then fromDay. A negative fromDay result is returned
            /// at once; an equal or greater one goes with both records to CompareSeftRemainder. A
            /// null argument sorts after this record, giving 1.
            /// </summary>
            public int CompareTo(MapperLibInner.SEFT obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        MapperLibInner.SEFT right = obj;
                        int num = this.startSec.CompareTo(right.startSec);
                        if (num != 0)
                        {
                            return num;
                        }
                        int num2 = this.endSec.CompareTo(right.endSec);
                        if (num2 != 0)
                        {
                            return num2;
                        }
                        int num3 = this.fromDay.CompareTo(right.fromDay);
                        if (num3 < 0)
                        {
                            return num3;
                        }
                        return MapperLibInner.CompareSeftRemainder(this, right, num3, null);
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
                // A non-SEFT argument makes the cast throw InvalidCastException.
                return this.CompareTo((MapperLibInner.SEFT)obj);
            }

            /// <summary>
            /// Same order as CompareTo(SEFT), but the remaining comparison goes to
            /// CompareSeftRemainderWithComparer together with comp.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                MapperLibInner.SEFT right = (MapperLibInner.SEFT)obj;
                if (this != null)
                {
                    if ((MapperLibInner.SEFT)obj != null)
                    {
                        int num = this.startSec.CompareTo(right.startSec);
                        if (num != 0)
                        {
                            return num;
                        }
                        int num2 = this.endSec.CompareTo(right.endSec);
                        if (num2 != 0)
                        {
                            return num2;
                        }
                        int num3 = this.fromDay.CompareTo(right.fromDay);
                        if (num3 < 0)
                        {
                            return num3;
                        }
                        return MapperLibInner.CompareSeftRemainderWithComparer(comp, this, right, num3, null);
                    }
                    return 1;
                }
                if ((MapperLibInner.SEFT)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds the fields in from addNDays back to startSec, each step adding a constant and
            /// a shifted copy of the running value. addNDays is hashed through comp, while the int
            /// fields are added directly.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hashcode = 0;
                    hashcode = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.addNDays) + ((hashcode << 6) + (hashcode >> 2)));
                    hashcode = -1640531527 + (this.windowSecs + ((hashcode << 6) + (hashcode >> 2)));
                    hashcode = -1640531527 + (this.toDay + ((hashcode << 6) + (hashcode >> 2)));
                    hashcode = -1640531527 + (this.fromDay + ((hashcode << 6) + (hashcode >> 2)));
                    hashcode = -1640531527 + (this.endSec + ((hashcode << 6) + (hashcode >> 2)));
                    return (-1640531527 + (this.startSec + ((hashcode << 6) + (hashcode >> 2))));
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // Uses F#'s generic equality comparer, so the plain and structural hashes agree.
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only when all six fields match and obj is a SEFT. Here addNDays uses plain ==,
            /// so two NaN values differ, whereas Equals(SEFT) counts them as equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    MapperLibInner.SEFT that = obj as MapperLibInner.SEFT;
                    if (that != null)
                    {
                        if (this.startSec == that.startSec)
                        {
                            if (this.endSec == that.endSec)
                            {
                                if (this.fromDay == that.fromDay)
                                {
                                    if (this.toDay == that.toDay)
                                    {
                                        if (this.windowSecs == that.windowSecs)
                                        {
                                            return (this.addNDays == that.addNDays);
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
                    return false;
                }
                return (null == obj);
            }

            /// <summary>
            /// Clamps hmsSec into [startSec, endSec]. With 32400 and 54000, 30000 gives 32400,
            /// 60000 gives 54000, and 40000 is unchanged. If startSec exceeds endSec the result is
            /// always endSec, because the upper bound is applied last.
            /// </summary>
            public int AdjustHMSSec(int hmsSec)
            {
                int end = this.endSec;
                int num2 = this.startSec;
                int num3 = (num2 < hmsSec) ? hmsSec : num2;
                return ((end < num3) ? end : num3);
            }

            public bool Equals(MapperLibInner.SEFT obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        MapperLibInner.SEFT that = obj;
                        if (this.startSec == that.startSec)
                        {
                            if (this.endSec == that.endSec)
                            {
                                if (this.fromDay == that.fromDay)
                                {
                                    if (this.toDay == that.toDay)
                                    {
                                        if (this.windowSecs != that.windowSecs)
                                        {
                                            return false;
                                        }
                                        double x = this.addNDays;
                                        double y = that.addNDays;
                                        // Two NaN values count as equal here, since x != x holds
                                        // only for NaN.
                                        return ((x == y) || (((x != x) && (y != y)) || (x == y)));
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
                return (null == obj);
            }

            /// <summary>
            /// Null or any other type gives false; otherwise the typed Equals decides, with its NaN
            /// rule.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                MapperLibInner.SEFT that = obj as MapperLibInner.SEFT;
                if (that != null)
                {
                    return this.Equals(that);
                }
                return false;
            }
        }

        /// <summary>
        /// Immutable record of a seconds window, fromSec inclusive and toSec exclusive as
        /// MatchContainsPredicate tests it, plus two day offsets. All four fields take part in
        /// equality and hashing.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SEFTMatch : IEquatable<MapperLibInner.SEFTMatch>, IStructuralEquatable, IComparable<MapperLibInner.SEFTMatch>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int fromSec;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int toSec;
            /// <summary>
            /// Whole days that AdjustOverADay subtracts from a time.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int startAddDay;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int endAddDay;

            /// <summary>
            /// Stores its arguments with no check that from is below to.
            /// </summary>
            public SEFTMatch(int from, int to, int startAddDay, int endAddDay)
            {
                this.fromSec = from;
                this.toSec = to;
                this.startAddDay = startAddDay;
                this.endAddDay = endAddDay;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int From
            {
                get
                {
                    return this.fromSec;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int To
            {
                get
                {
                    return this.toSec;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int StartAddDay
            {
                get
                {
                    return this.startAddDay;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int EndAddDay
            {
                get
                {
                    return this.endAddDay;
                }
            }

            /// <summary>
            /// Non-null pairs are ordered by CompareSeftMatch; a null argument sorts after this
            /// record, giving 1.
            /// </summary>
            public int CompareTo(MapperLibInner.SEFTMatch obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return MapperLibInner.CompareSeftMatch(this, obj, null);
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
                // A non-SEFTMatch argument makes the cast throw InvalidCastException.
                return this.CompareTo((MapperLibInner.SEFTMatch)obj);
            }

            /// <summary>
            /// Null handling matches CompareTo(SEFTMatch); non-null pairs go to
            /// CompareSeftMatchWithComparer with null as the third argument.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                MapperLibInner.SEFTMatch right = (MapperLibInner.SEFTMatch)obj;
                if (this != null)
                {
                    if ((MapperLibInner.SEFTMatch)obj != null)
                    {
                        return MapperLibInner.CompareSeftMatchWithComparer(this, right, null);
                    }
                    return 1;
                }
                if ((MapperLibInner.SEFTMatch)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Folds in endAddDay, startAddDay, toSec and fromSec in that order, with the same
            /// mixing step as SEFT's hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hashcode = 0;
                    hashcode = -1640531527 + (this.endAddDay + ((hashcode << 6) + (hashcode >> 2)));
                    hashcode = -1640531527 + (this.startAddDay + ((hashcode << 6) + (hashcode >> 2)));
                    hashcode = -1640531527 + (this.toSec + ((hashcode << 6) + (hashcode >> 2)));
                    return (-1640531527 + (this.fromSec + ((hashcode << 6) + (hashcode >> 2))));
                }
                return 0;
            }

            /// <summary>
            /// Uses F#'s generic equality comparer, so the plain and structural hashes agree.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal only when obj is a SEFTMatch and all four int fields match.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    MapperLibInner.SEFTMatch that = obj as MapperLibInner.SEFTMatch;
                    if (that != null)
                    {
                        if (this.fromSec == that.fromSec)
                        {
                            if (this.toSec == that.toSec)
                            {
                                if (this.startAddDay == that.startAddDay)
                                {
                                    return (this.endAddDay == that.endAddDay);
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return (null == obj);
            }

            /// <summary>
            /// Takes startAddDay whole days of seconds (24 * 3600 each) off hmsSec: with
            /// startAddDay 1, 90000 becomes 3600. A negative startAddDay adds days instead.
            /// </summary>
            public int AdjustOverADay(int hmsSec)
            {
                return (hmsSec + ((-this.startAddDay * 0x18) * 0xe10));
            }

            /// <summary>
            /// Field-by-field match of all four ints; a null argument gives false.
            /// </summary>
            public bool Equals(MapperLibInner.SEFTMatch obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        MapperLibInner.SEFTMatch that = obj;
                        if (this.fromSec == that.fromSec)
                        {
                            if (this.toSec == that.toSec)
                            {
                                if (this.startAddDay == that.startAddDay)
                                {
                                    return (this.endAddDay == that.endAddDay);
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return (null == obj);
            }

            /// <summary>
            /// Null or any other type gives false; otherwise the typed Equals decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                MapperLibInner.SEFTMatch that = obj as MapperLibInner.SEFTMatch;
                if (that != null)
                {
                    return this.Equals(that);
                }
                return false;
            }
        }
    }
}
