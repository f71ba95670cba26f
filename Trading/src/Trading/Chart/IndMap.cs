/*
 * Maps chart dates to positions in an ascending list of day keys, and positions back to dates.
 * toDateInt packs dates into yyyymmdd integers, and setDate keeps those keys sorted and unique in
 * DateIndexStore. Lookups work either by position (NToIndex) or by date (DateToIndex). Both walk
 * the stored positions newest first through find, driven by a pair of filter functions. Each
 * lookup reports a DTIResult case: an exact hit, a gap between two stored entries, a target beyond
 * either end, or an empty store. DTIResult carries structural equality, ordering and hashing, and
 * EnumerateDate replays the stored keys as dates lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MisaNo.SeriesData;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Trading.Chart
{
    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class IndMap
    {
        /// <summary>
        /// Packs the calendar day into one integer, year*10000 + month*100 + day, so 2024-01-31
        /// becomes 20240000 + 100 + 31 = 20240131. The time of day is dropped, so any two moments
        /// on the same day give the same key. Month and day each stay below 100, so comparing keys
        /// as integers orders them the same way as the dates. The largest year, 9999, gives
        /// 99991231, well inside the int range.
        /// </summary>
        public static int toDateInt(DateTime dt)
        {
            return dt.Year * 10000 + dt.Month * 100 + dt.Day;
        }

        /// <summary>
        /// The date of a key made by toDateInt: 20240131 is 2024-01-31 at midnight.
        /// </summary>
        public static DateTime intToDateTime(int dInt)
        {
            // Splits the key back apart by integer division and remainder: 20240131 / 10000 =
            // 2024, 20240131 / 100 % 100 = 1 and 20240131 % 100 = 31. An integer that is not a
            // real date, such as one with month 0 or day 32, makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            return new DateTime(dInt / 10000, dInt / 100 % 100, dInt % 100);
        }

        /// <summary>
        /// Outcome of a store lookup as five cases told apart by _tag: 0 DTIFound, 1 DTIBetween, 2
        /// DTIFuture, 3 DTIPast and 4 DTINoDate. The first four are nested subclasses carrying
        /// dates and indexes; DTINoDate carries nothing and is served as one shared instance.
        /// Callers test the case with the Is* properties or Tag, then cast to the subclass to read
        /// its Item properties. Equality, hashing and ordering look at the tag first and only then
        /// at the fields, through the IndMap helpers further down.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public class DTIResult : IEquatable<DTIResult>, IStructuralEquatable, IComparable<DTIResult>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case number fixed at construction; every Is* property, comparison, equality test and
            /// hash switches on it, so it has to match the subclass that was built.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Gives the debugger display its text by running this value through F# printf with
                // the %A structured format, so a case shows with its name and field values.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DTIResult, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<DTIResult, string>, Microsoft.FSharp.Core.Unit, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Internal, so values can only come from the New* factories, the DTINoDate property or
            /// the nested subclass constructors, each of which passes its own tag.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            internal DTIResult(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Factory for an exact hit: item1 is the stored date and item2 its index in the store.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
            public static DTIResult NewDTIFound(DateTime item1, int item2)
            {
                return new DTIResult.DTIFound(item1, item2);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsDTIFound
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.Tag == 0;
                }
            }

            /// <summary>
            /// Factory for a target lying strictly between two neighbouring entries. find passes
            /// the lower entry's date and index first (item1, item2) and the next higher entry's
            /// date and index last (item3, item4). Because find walks the indexes downward one by
            /// one, item4 is item2 + 1 in the results it builds.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            public static DTIResult NewDTIBetween(DateTime item1, int item2, DateTime item3, int item4)
            {
                return new DTIResult.DTIBetween(item1, item2, item3, item4);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsDTIBetween
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.Tag == 1;
                }
            }

            /// <summary>
            /// Factory for a target later than every stored entry; find fills it with the newest
            /// entry's date and index, the first candidate it visits.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            public static DTIResult NewDTIFuture(DateTime item1, int item2)
            {
                return new DTIResult.DTIFuture(item1, item2);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsDTIFuture
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.Tag == 2;
                }
            }

            /// <summary>
            /// Factory for a target earlier than every stored entry; find fills it with the last
            /// candidate it visited, which is index 0 when the whole list was walked.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
            public static DTIResult NewDTIPast(DateTime item1, int item2)
            {
                return new DTIResult.DTIPast(item1, item2);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsDTIPast
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.Tag == 3;
                }
            }

            /// <summary>
            /// Returns the single cached empty case instead of allocating, so every DTINoDate value
            /// is the same object; both lookups return it for an empty store.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static DTIResult DTINoDate
            {
                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
                get
                {
                    return IndMap.DTIResult._unique_DTINoDate;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsDTINoDate
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.Tag == 4;
                }
            }

            /// <summary>
            /// Shared instance behind DTINoDate, built once with tag 4.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly DTIResult _unique_DTINoDate = new DTIResult(4);

            [System.Diagnostics.DebuggerNonUserCode]
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }

            /// <summary>
            /// Non-generic overload: the cast throws InvalidCastException when obj is not a
            /// DTIResult, while a null obj passes through to the typed overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((DTIResult)obj);
            }
            /// <summary>
            /// Orders first by case: different tags compare by their difference, so Found &lt;
            /// Between &lt; Future &lt; Past &lt; NoDate. For example, a DTIFound against a DTIPast
            /// gives 0 - 3 = -3. Equal tags defer to CompareResults, which compares the fields. A
            /// null obj makes this instance compare greater, returning 1.
            /// </summary>
            public int CompareTo(DTIResult obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var thisTag = this._tag;
                        var otherTag = obj._tag;
                        if (thisTag == otherTag)
                        {
                            return IndMap.CompareResults(this, obj, null);
                        }
                        return thisTag - otherTag;
                    }
                    return 1;
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// Same case-then-fields order as CompareTo(DTIResult), but field dates are compared
            /// through the supplied comparer via CompareResultsWithComparer; this is the
            /// IStructuralComparable entry point.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                var other = (DTIResult)obj;
                if (this != null)
                {
                    if ((DTIResult)obj != null)
                    {
                        var thisTag = this._tag;
                        var otherTag = other._tag;
                        if (thisTag == otherTag)
                        {
                            return IndMap.CompareResultsWithComparer(comp, this, other, null);
                        }
                        return thisTag - otherTag;
                    }
                    return 1;
                }
                else
                {
                    if ((DTIResult)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Hashes through HashResults with the given comparer, so both the case and every field
            /// feed into the value.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    return IndMap.HashResults(comp, this, null);
                }
                return 0;
            }

            /// <summary>
            /// Hashes with F#'s generic equality comparer, so two results with the same case and
            /// the same field values hash alike.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Structural equality: a null obj or another type gives false, and a different tag
            /// gives false without looking at fields. Equal tags compare the fields, with dates
            /// going through the supplied comparer.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    var y = obj as DTIResult;
                    if (y != null)
                    {
                        var thisTag = this._tag;
                        var otherTag = y._tag;
                        if (thisTag == otherTag)
                        {
                            return IndMap.EqualsResultsWithComparer(this, y, comp, null);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Typed equality: false for null or for a differing tag, otherwise field by field
            /// through EqualsResults; two DTINoDate values always come out equal.
            /// </summary>
            public bool Equals(DTIResult obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var thisTag = this._tag;
                        var otherTag = obj._tag;
                        if (thisTag == otherTag)
                        {
                            return IndMap.EqualsResults(this, obj, null);
                        }
                        return false;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// Anything that is not a DTIResult, including null, is unequal; otherwise the typed
            /// Equals decides.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var dtiresult = obj as DTIResult;
                return dtiresult != null && this.Equals(dtiresult);
            }

            /// <summary>
            /// Exact-hit case (tag 0): Item1 is the stored date and Item2 its position in the
            /// store.
            /// </summary>
            [System.Diagnostics.DebuggerTypeProxy(typeof(DTIResult.FoundDebugView))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            [System.Runtime.CompilerServices.SpecialName]
            public class DTIFound : DTIResult
            {
                /// <summary>
                /// The backing fields are read directly by the comparison, hashing and equality
                /// helpers in IndMap, not only through the Item properties.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly DateTime item1;

                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int item2;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                internal DTIFound(DateTime item1, int item2)
                    : base(0)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }

            /// <summary>
            /// Gap case (tag 1): Item1 and Item2 are the date and index of the entry just below the
            /// target, Item3 and Item4 those of the entry just above it. In a store with indexes 0
            /// to 4, NToIndex(2.5) yields Item2 = 2 and Item4 = 3.
            /// </summary>
            [System.Diagnostics.DebuggerTypeProxy(typeof(DTIResult.BetweenDebugView))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            [System.Runtime.CompilerServices.SpecialName]
            public class DTIBetween : DTIResult
            {
                /// <summary>
                /// Comparison and equality read the fields in declaration order, item1, item2,
                /// item3, then item4, while hashing folds them in the reverse order.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly DateTime item1;

                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int item2;

                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly DateTime item3;

                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int item4;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item3
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item3;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 3)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item4
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item4;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                internal DTIBetween(DateTime item1, int item2, DateTime item3, int item4)
                    : base(1)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                    this.item4 = item4;
                }
            }

            /// <summary>
            /// After-newest case (tag 2): the target is later than every stored entry, and the
            /// fields hold the newest entry's date and index.
            /// </summary>
            [System.Diagnostics.DebuggerTypeProxy(typeof(DTIResult.FutureDebugView))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            [System.Runtime.CompilerServices.SpecialName]
            public class DTIFuture : DTIResult
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly DateTime item1;

                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int item2;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                internal DTIFuture(DateTime item1, int item2)
                    : base(2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }

            /// <summary>
            /// Before-oldest case (tag 3): no stored entry is at or below the target, and the
            /// fields hold the oldest entry visited.
            /// </summary>
            [System.Diagnostics.DebuggerTypeProxy(typeof(DTIResult.PastDebugView))]
            [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
            [System.Runtime.CompilerServices.SpecialName]
            public class DTIPast : DTIResult
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly DateTime item1;

                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly int item2;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this.item2;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                internal DTIPast(DateTime item1, int item2)
                    : base(3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }

            /// <summary>
            /// Debugger proxy named by DTIFound's DebuggerTypeProxy: the debugger shows these Item
            /// properties in place of the hidden backing fields.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal class FoundDebugView
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal DTIFound _obj;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                public FoundDebugView(DTIFound obj)
                {
                    this._obj = obj;
                }
            }

            /// <summary>
            /// Debugger proxy for DTIBetween, exposing all four fields in declaration order.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal class BetweenDebugView
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal DTIBetween _obj;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 2)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item3
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item3;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 3)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item4
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item4;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                public BetweenDebugView(DTIBetween obj)
                {
                    this._obj = obj;
                }
            }

            /// <summary>
            /// Debugger proxy for DTIFuture, exposing its date and index.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal class FutureDebugView
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal DTIFuture _obj;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                public FutureDebugView(DTIFuture obj)
                {
                    this._obj = obj;
                }
            }

            /// <summary>
            /// Debugger proxy for DTIPast, exposing its date and index.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            internal class PastDebugView
            {
                [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal DTIPast _obj;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
                [System.Diagnostics.DebuggerNonUserCode]
                public DateTime Item1
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item1;
                    }
                }

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
                [System.Diagnostics.DebuggerNonUserCode]
                public int Item2
                {
                    [System.Diagnostics.DebuggerNonUserCode]
                    get
                    {
                        return this._obj.item2;
                    }
                }

                [System.Diagnostics.DebuggerNonUserCode]
                public PastDebugView(DTIPast obj)
                {
                    this._obj = obj;
                }
            }
        }
        /// <summary>
        /// Field comparison for two results that already share a tag; the casts rely on that and
        /// throw InvalidCastException otherwise. Each case compares its first date, then its index,
        /// and returns the first non-zero result; DTIBetween goes on through its second date and
        /// index in CompareBetweenResults. DTINoDate has no fields, so two of them compare as 0.
        /// Dates go through F#'s default generic comparer.
        /// </summary>
        internal static Int32 CompareResults(DTIResult self, DTIResult other, Microsoft.FSharp.Core.Unit unit)
        {
            if (self.Tag != 0)
            {
                if (self.Tag != 1)
                {
                    if (self.Tag != 2)
                    {
                        if (self.Tag != 3)
                        {
                            return 0;
                        }
                        else
                        {
                            var left = (DTIResult.DTIPast)self;
                            var right = (DTIResult.DTIPast)other;
                            // Date first: a negative or positive date order is returned as it is,
                            // so the index only breaks ties between equal dates.
                            var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, left.item1, right.item1);
                            if (dateOrder < 0)
                            {
                                return dateOrder;
                            }
                            if (dateOrder > 0)
                            {
                                return dateOrder;
                            }
                            var leftIndex = left.item2;
                            var rightIndex = right.item2;
                            int result;
                            // The index tie-break is reduced to -1, 0 or 1 by explicit comparison;
                            // for example, indexes 4 and 7 give -1.
                            if (leftIndex < rightIndex)
                            {
                                result = -1;
                            }
                            else
                            {
                                result = ((leftIndex > rightIndex) ? 1 : 0);
                            }
                            return result;
                        }
                    }
                    else
                    {
                        var left = (DTIResult.DTIFuture)self;
                        var right = (DTIResult.DTIFuture)other;
                        var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, left.item1, right.item1);
                        if (dateOrder < 0)
                        {
                            return dateOrder;
                        }
                        if (dateOrder > 0)
                        {
                            return dateOrder;
                        }
                        var leftIndex = left.item2;
                        var rightIndex = right.item2;
                        int result;
                        if (leftIndex < rightIndex)
                        {
                            result = -1;
                        }
                        else
                        {
                            result = ((leftIndex > rightIndex) ? 1 : 0);
                        }
                        return result;
                    }
                }
                else
                {
                    return CompareBetweenResults(self, other, null);
                }
            }
            else
            {
                var left = (DTIResult.DTIFound)self;
                var right = (DTIResult.DTIFound)other;
                var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, left.item1, right.item1);
                if (dateOrder < 0)
                {
                    return dateOrder;
                }
                if (dateOrder > 0)
                {
                    return dateOrder;
                }
                var leftIndex = left.item2;
                var rightIndex = right.item2;
                int result;
                if (leftIndex < rightIndex)
                {
                    result = -1;
                }
                else
                {
                    result = ((leftIndex > rightIndex) ? 1 : 0);
                }
                return result;
            }
        }

        /// <summary>
        /// Orders two DTIBetween values lexicographically: lower date, lower index, upper date,
        /// then upper index, with the supplied comparer used for the dates. For example,
        /// Between(Jan 3, 1, Jan 5, 2) against Between(Jan 3, 1, Jan 6, 2) ties on the first two
        /// fields. It then returns the negative order of Jan 5 against Jan 6.
        /// </summary>
        internal static Int32 CompareBetweenWithComparer(System.Collections.IComparer comp, DTIResult self, DTIResult objCast, Microsoft.FSharp.Core.Unit unit)
        {
            var left = (DTIResult.DTIBetween)self;
            var right = (DTIResult.DTIBetween)objCast;
            var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1);
            if (dateOrder < 0)
            {
                return dateOrder;
            }
            if (dateOrder > 0)
            {
                return dateOrder;
            }
            var leftIndex = left.item2;
            var rightIndex = right.item2;
            int result;
            if (leftIndex < rightIndex)
            {
                result = -1;
            }
            else
            {
                result = ((leftIndex > rightIndex) ? 1 : 0);
            }
            // Only a tie on the lower index lets the comparison move on to the upper entry's
            // fields.
            if (result < 0)
            {
                return result;
            }
            if (result > 0)
            {
                return result;
            }
            var endDateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, left.item3, right.item3);
            if (endDateOrder < 0)
            {
                return endDateOrder;
            }
            if (endDateOrder > 0)
            {
                return endDateOrder;
            }
            var leftEndIndex = left.item4;
            var rightEndIndex = right.item4;
            if (leftEndIndex < rightEndIndex)
            {
                return -1;
            }
            if (leftEndIndex > rightEndIndex)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Same four-field order as CompareBetweenWithComparer, using F#'s default generic comparer
        /// in place of a supplied one; CompareResults calls it for tag 1.
        /// </summary>
        internal static Int32 CompareBetweenResults(DTIResult self, DTIResult objCast, Microsoft.FSharp.Core.Unit unit)
        {
            var left = (DTIResult.DTIBetween)self;
            var right = (DTIResult.DTIBetween)objCast;
            var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, left.item1, right.item1);
            if (dateOrder < 0)
            {
                return dateOrder;
            }
            if (dateOrder > 0)
            {
                return dateOrder;
            }
            var leftIndex = left.item2;
            var rightIndex = right.item2;
            int result;
            if (leftIndex < rightIndex)
            {
                result = -1;
            }
            else
            {
                result = ((leftIndex > rightIndex) ? 1 : 0);
            }
            if (result < 0)
            {
                return result;
            }
            if (result > 0)
            {
                return result;
            }
            var endDateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, left.item3, right.item3);
            if (endDateOrder < 0)
            {
                return endDateOrder;
            }
            if (endDateOrder > 0)
            {
                return endDateOrder;
            }
            var leftEndIndex = left.item4;
            var rightEndIndex = right.item4;
            if (leftEndIndex < rightEndIndex)
            {
                return -1;
            }
            if (leftEndIndex > rightEndIndex)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Variant of CompareResults for IStructuralComparable: dates compare through comp, indexes
        /// compare as plain ints returning -1, 0 or 1, and tag 4 compares as 0. Both arguments must
        /// already share a tag, which the CompareTo overload checks before calling.
        /// </summary>
        internal static Int32 CompareResultsWithComparer(System.Collections.IComparer comp, DTIResult self, DTIResult objCast, Microsoft.FSharp.Core.Unit unit)
        {
            if (self.Tag != 0)
            {
                if (self.Tag != 1)
                {
                    if (self.Tag != 2)
                    {
                        if (self.Tag != 3)
                        {
                            return 0;
                        }
                        else
                        {
                            var left = (DTIResult.DTIPast)self;
                            var right = (DTIResult.DTIPast)objCast;
                            var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1);
                            if (dateOrder < 0)
                            {
                                return dateOrder;
                            }
                            if (dateOrder > 0)
                            {
                                return dateOrder;
                            }
                            var leftIndex = left.item2;
                            var rightIndex = right.item2;
                            if (leftIndex < rightIndex)
                            {
                                return -1;
                            }
                            if (leftIndex > rightIndex)
                            {
                                return 1;
                            }
                            return 0;
                        }
                    }
                    else
                    {
                        var left = (DTIResult.DTIFuture)self;
                        var right = (DTIResult.DTIFuture)objCast;
                        var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1);
                        if (dateOrder < 0)
                        {
                            return dateOrder;
                        }
                        if (dateOrder > 0)
                        {
                            return dateOrder;
                        }
                        var leftIndex = left.item2;
                        var rightIndex = right.item2;
                        if (leftIndex < rightIndex)
                        {
                            return -1;
                        }
                        if (leftIndex > rightIndex)
                        {
                            return 1;
                        }
                        return 0;
                    }
                }
                else
                {
                    return CompareBetweenWithComparer(comp, self, objCast, null);
                }
            }
            else
            {
                var left = (DTIResult.DTIFound)self;
                var right = (DTIResult.DTIFound)objCast;
                var dateOrder = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1);
                if (dateOrder < 0)
                {
                    return dateOrder;
                }
                if (dateOrder > 0)
                {
                    return dateOrder;
                }
                var leftIndex = left.item2;
                var rightIndex = right.item2;
                if (leftIndex < rightIndex)
                {
                    return -1;
                }
                if (leftIndex > rightIndex)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Starts from the tag and folds the fields in from the last to the first. Each step
        /// computes a fixed constant + (field hash + (result &lt;&lt; 6) + (result &gt;&gt; 2)).
        /// Ints contribute their own value and dates their hash under comp. For DTIFound with index
        /// 5, the first step starts from result = 0, so both shifts are 0 and it simply adds 5 to
        /// the constant before the date is mixed in. DTINoDate hashes to its tag, 4.
        /// </summary>
        internal static Int32 HashResults(System.Collections.IEqualityComparer comp, DTIResult self, Microsoft.FSharp.Core.Unit unit)
        {
            Int32 result;
            if (self.Tag != 0)
            {
                if (self.Tag != 1)
                {
                    if (self.Tag != 2)
                    {
                        if (self.Tag != 3)
                        {
                            result = 4;
                        }
                        else
                        {
                            var past = (DTIResult.DTIPast)self;
                            result = 3;
                            // Each step shifts the running value left by 6 and right by 2 before
                            // adding, so the order in which fields are folded changes the final
                            // hash.
                            result = -1640531527 + (past.item2 + ((result << 6) + (result >> 2)));
                            result = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, past.item1) + ((result << 6) + (result >> 2)));
                        }
                    }
                    else
                    {
                        var future = (DTIResult.DTIFuture)self;
                        result = 2;
                        result = -1640531527 + (future.item2 + ((result << 6) + (result >> 2)));
                        result = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, future.item1) + ((result << 6) + (result >> 2)));
                    }
                }
                else
                {
                    var between = (DTIResult.DTIBetween)self;
                    result = 1;
                    // Four steps for the four fields, in the order item4, item3, item2, item1.
                    result = -1640531527 + (between.item4 + ((result << 6) + (result >> 2)));
                    result = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, between.item3) + ((result << 6) + (result >> 2)));
                    result = -1640531527 + (between.item2 + ((result << 6) + (result >> 2)));
                    result = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, between.item1) + ((result << 6) + (result >> 2)));
                }
            }
            else
            {
                var found = (DTIResult.DTIFound)self;
                result = 0;
                result = -1640531527 + (found.item2 + ((result << 6) + (result >> 2)));
                result = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, found.item1) + ((result << 6) + (result >> 2)));
            }
            return result;
        }

        /// <summary>
        /// Field-wise equality for two results with the same tag: dates go through comp and ints
        /// are compared with ==, and &amp;&amp; stops at the first field that differs. Two
        /// DTINoDate values are equal because there is nothing to compare.
        /// </summary>
        internal static Boolean EqualsResultsWithComparer(DTIResult self, DTIResult that, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unit)
        {
            if (self.Tag != 0)
            {
                if (self.Tag != 1)
                {
                    if (self.Tag != 2)
                    {
                        if (self.Tag != 3)
                        {
                            return true;
                        }
                        else
                        {
                            var left = (DTIResult.DTIPast)self;
                            var right = (DTIResult.DTIPast)that;
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1) && left.item2 == right.item2;
                        }
                    }
                    else
                    {
                        var left = (DTIResult.DTIFuture)self;
                        var right = (DTIResult.DTIFuture)that;
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1) && left.item2 == right.item2;
                    }
                }
                else
                {
                    var left = (DTIResult.DTIBetween)self;
                    var right = (DTIResult.DTIBetween)that;
                    // All four fields must match, so two between results with the same lower entry
                    // but different upper entries are unequal.
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1) && left.item2 == right.item2 && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, left.item3, right.item3) && left.item4 == right.item4;
                }
            }
            else
            {
                var left = (DTIResult.DTIFound)self;
                var right = (DTIResult.DTIFound)that;
                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<DateTime>(comp, left.item1, right.item1) && left.item2 == right.item2;
            }
        }

        /// <summary>
        /// Same field checks as EqualsResultsWithComparer, but dates use F#'s ER generic equality
        /// with no comparer; Equals(DTIResult) reaches it only after the tags have matched.
        /// </summary>
        internal static Boolean EqualsResults(DTIResult self, DTIResult obj, Microsoft.FSharp.Core.Unit unit)
        {
            if (self.Tag != 0)
            {
                if (self.Tag != 1)
                {
                    if (self.Tag != 2)
                    {
                        if (self.Tag != 3)
                        {
                            return true;
                        }
                        else
                        {
                            var left = (DTIResult.DTIPast)self;
                            var right = (DTIResult.DTIPast)obj;
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(left.item1, right.item1) && left.item2 == right.item2;
                        }
                    }
                    else
                    {
                        var left = (DTIResult.DTIFuture)self;
                        var right = (DTIResult.DTIFuture)obj;
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(left.item1, right.item1) && left.item2 == right.item2;
                    }
                }
                else
                {
                    var left = (DTIResult.DTIBetween)self;
                    var right = (DTIResult.DTIBetween)obj;
                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(left.item1, right.item1) && left.item2 == right.item2 && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(left.item3, right.item3) && left.item4 == right.item4;
                }
            }
            else
            {
                var left = (DTIResult.DTIFound)self;
                var right = (DTIResult.DTIFound)obj;
                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(left.item1, right.item1) && left.item2 == right.item2;
            }
        }
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
        public partial class DateIndexStore
        {
            /// <summary>
            /// Day keys made by toDateInt, one per stored day, kept strictly ascending and free of
            /// duplicates by setDate, so each position is the store's index for that day. _cnt is
            /// the number of live entries. Lookups read entries through IndexToDateInt or ToSeq.
            /// </summary>
            internal AppendArray<int> _dIntList;
            /// <summary>
            /// Returns (first date, 0, last date, last index) of the stored range, and throws
            /// instead on an empty store. With keys 20240102, 20240103 and 20240105 it gives
            /// (2024-01-02, 0, 2024-01-05, 2).
            /// </summary>
            public Tuple<DateTime, int, DateTime, int> StartEnd
            {
                get
                {
                    if (this._dIntList._cnt == 0)
                    {
                        throw  new Exception("no date");
                    }

                    var last_i = this._dIntList._cnt - 1;
                    return new Tuple<DateTime, int, DateTime, int>(intToDateTime(IndexToDateInt(0)), 0,
                                              intToDateTime(IndexToDateInt(last_i)), last_i);
                }
            }

            /// <summary>
            /// Looks up a position given as a double. The candidates are the indexes from _cnt - 1
            /// down to 0, and the filters compare the index itself, not the date, with n. With five
            /// entries, n = 3 gives DTIFound at 3 and n = 2.5 gives DTIBetween over 2 and 3. n = 7
            /// gives DTIFuture at 4, since index 4 is already below 7. n = -1 finds nothing below
            /// and gives DTIPast at 0.
            /// </summary>
            public DTIResult NToIndex(double n)
            {
                if (this._dIntList._cnt == 0)
                {
                    return DTIResult.DTINoDate;
                }
                // RangeInt32(_cnt - 1, -1, 0) counts down by one to 0 inclusive, so find sees the
                // newest entry first; the range becomes an F# list because find consumes it head
                // by head.
                return this.find(null, Microsoft.FSharp.Collections.SeqModule.ToList<int>(Microsoft.FSharp.Core.Operators.CreateSequence<int>(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(this._dIntList._cnt - 1, -1, 0))), new BelowValueFilter(n), new EqualsValueFilter(n));

            }
            /// <summary>
            /// Same walk as NToIndex, but the filters compare each stored day key with the key of
            /// dt, so the time of day is ignored. With keys 20240102, 20240103 and 20240105,
            /// 2024-01-04 15:00 becomes 20240104. Index 2 (20240105) is neither equal nor below;
            /// index 1 (20240103) is below, giving DTIBetween(Jan 3, 1, Jan 5, 2). 2024-01-09 gives
            /// DTIFuture at 2, and 2024-01-01 gives DTIPast at 0.
            /// </summary>
            public DTIResult DateToIndex(DateTime dt)
            {
                if (this._dIntList._cnt == 0)
                {
                    return DTIResult.DTINoDate;
                }
                int dInt = toDateInt(dt);
                return this.find(null, Microsoft.FSharp.Collections.SeqModule.ToList<int>(Microsoft.FSharp.Core.Operators.CreateSequence<int>(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(this._dIntList._cnt - 1, -1, 0))), new BelowIndexFilter(dInt), new EqualsIndexFilter(dInt));

            }
            /// <summary>
            /// Only the count is reset. Afterwards StartEnd throws, both lookups return DTINoDate,
            /// and the next setDate takes the empty-store branch.
            /// </summary>
            public void Clear()
            {
                this._dIntList._cnt = 0;
            }
            /// <summary>
            /// Returns a lazy sequence: nothing is read until it is enumerated. Each enumeration
            /// starts its own DateSequenceEnumerator, which walks the keys in ToSeq order as they
            /// are at that time and converts each back to a date.
            /// </summary>
            public IEnumerable<DateTime> EnumerateDate()
            {
                return new DateSequenceEnumerator(this, 0, (System.Collections.Generic.IEnumerator<int>)null, 0, default(DateTime));
            }
            /// <summary>
            /// Only the upper bound is checked. Index count or above throws, while a negative index
            /// goes straight to getByI.
            /// </summary>
            /// <summary>
            /// Walks the candidate indexes newest first, each as (index, date key): the first one
            /// the equality filter accepts is found; the first one below the target puts the target
            /// between it and the index visited before (or after the newest: future); when none is
            /// below, the target lies before the oldest (past). prevOpt is the index visited before.
            /// </summary>
            internal DTIResult find(FSharpOption<int> prevOpt, FSharpList<int> indexes, FSharpFunc<Tuple<int, int>, bool> belowF, FSharpFunc<Tuple<int, int>, bool> equalsF)
            {
                // indexes shrinks by Tail on each pass, so every candidate is visited once, and
                // prevOpt carries the previously visited index forward.
                while (!indexes.IsEmpty)
                {
                    int i = indexes.Head;
                    int dInt = this.IndexToDateInt(i);
                    Tuple<int, int> t = new Tuple<int, int>(i, dInt);
                    // Equality is tested before below, so an exact match wins even though both
                    // filters see the same (index, key) pair.
                    if (equalsF.Invoke(t))
                        return DTIResult.NewDTIFound(intToDateTime(dInt), i);
                    if (belowF.Invoke(t))
                    {
                        // With no earlier visit, the very first candidate, the newest, is already
                        // below the target, so the target lies after everything stored.
                        if (prevOpt == null)
                            return DTIResult.NewDTIFuture(intToDateTime(dInt), i);
                        // The upper neighbour's date is read again from prevOpt's index; in both
                        // lookups that index is i + 1, the entry just above.
                        return DTIResult.NewDTIBetween(intToDateTime(dInt), i, intToDateTime(this.IndexToDateInt(prevOpt.Value)), prevOpt.Value);
                    }
                    prevOpt = FSharpOption<int>.Some(i);
                    indexes = indexes.Tail;
                }
                // Reached only when no candidate matched or fell below. If the list was empty from
                // the start, prevOpt is still null and the result is DTINoDate. Otherwise prevOpt
                // holds the last candidate visited, which is the lowest.
                if (prevOpt == null)
                    return DTIResult.DTINoDate;
                return DTIResult.NewDTIPast(intToDateTime(this.IndexToDateInt(prevOpt.Value)), prevOpt.Value);
            }
            /// <summary>
            /// Reads the day key at position i; StartEnd, find and setDate all read entries through
            /// it.
            /// </summary>
            internal int IndexToDateInt(int i)
            {
                if (this._dIntList._cnt <= i)
                {
                    throw new Exception("invalid index");
                }

                return this._dIntList.getByI(i);
            }
            /// <summary>
            /// Adds the day of dt while keeping the keys strictly ascending and unique. A key above
            /// the newest is appended and false is returned. Otherwise the list is rebuilt: every
            /// copy of the key is filtered out, the key is put in front, and the array is sorted
            /// and copied back. The rebuild returns true even when the key was already there. On an
            /// empty store the key is simply added and true is returned.
            /// </summary>
            internal bool setDate(DateTime dt)
            {
                var dInt = toDateInt(dt);
                if (this._dIntList._cnt > 0)
                {
                    // Fast path: dt's key is later than the current newest key, so appending keeps
                    // the order and no existing index moves.
                    if (this.IndexToDateInt(this._dIntList._cnt - 1) < dInt)
                    {
                        this._dIntList.add(dInt);
                        return false;
                    }
                    else
                    {
                        // With keys 20240102, 20240103, 20240105 and dt on 2024-01-04, others
                        // keeps all three and the new key is consed in front. Sorting gives
                        // 20240102, 20240103, 20240104, 20240105, so the entry for Jan 5 moves
                        // from index 2 to 3. Removing equal keys first means that re-adding Jan 3
                        // leaves a single copy.
                        var others = Microsoft.FSharp.Collections.SeqModule.ToList<int>(Microsoft.FSharp.Collections.SeqModule.Filter<int>(new ExcludeIntFilter(dInt), this._dIntList.ToSeq));
                        this._dIntList.copyFromArray(Microsoft.FSharp.Collections.ArrayModule.Sort<int>(Microsoft.FSharp.Collections.ArrayModule.OfSeq<int>(Microsoft.FSharp.Collections.SeqModule.Append<int>(Microsoft.FSharp.Collections.FSharpList<int>.Cons(dInt, Microsoft.FSharp.Collections.FSharpList<int>.Empty), others))));
                        return true;
                    }
                }
                else
                {
                    this._dIntList.add(dInt);
                    return true;
                }
            }
        }

        /// <summary>
        /// Accepts an (index, day key) pair whose index, widened to double, is strictly less than
        /// threshold; NToIndex passes it to find as the below test.
        /// </summary>
        internal class BelowValueFilter : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Int32, Int32>, Boolean>
        {
            public double threshold;
            internal BelowValueFilter(double threshold)
            {
                this.threshold = threshold;
            }
            public override Boolean Invoke(System.Tuple<Int32, Int32> tupledArg)
            {
                Int32 item1 = tupledArg.Item1;
                return item1 < threshold;
            }
        }

        /// <summary>
        /// Exact double comparison of the index with threshold: a whole number such as 3.0 matches
        /// index 3, while 2.5 never matches. A fractional n therefore always ends in a between,
        /// future or past outcome.
        /// </summary>
        internal class EqualsValueFilter : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Int32, Int32>, Boolean>
        {
            public double threshold;
            internal EqualsValueFilter(double threshold)
            {
                this.threshold = threshold;
            }
            public override Boolean Invoke(System.Tuple<Int32, Int32> tupledArg)
            {
                Int32 item1 = tupledArg.Item1;
                return item1 == threshold;
            }
        }

        /// <summary>
        /// Tests Item2 of the pair, the day key, and accepts keys strictly below limitInt.
        /// DateToIndex passes the target date's key, so 20240103 passes for a limit of 20240104.
        /// </summary>
        internal class BelowIndexFilter : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Int32, Int32>, Boolean>
        {
            public int limitInt;
            internal BelowIndexFilter(int limitInt)
            {
                this.limitInt = limitInt;
            }
            public override Boolean Invoke(System.Tuple<Int32, Int32> tupledArg)
            {
                Int32 item2 = tupledArg.Item2;
                return item2 < limitInt;
            }
        }

        /// <summary>
        /// Accepts a pair whose day key equals targetInt exactly; because keys drop the time of
        /// day, any moment on a stored day counts as a hit.
        /// </summary>
        internal class EqualsIndexFilter : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<Int32, Int32>, Boolean>
        {
            public int targetInt;
            internal EqualsIndexFilter(int targetInt)
            {
                this.targetInt = targetInt;
            }
            public override Boolean Invoke(System.Tuple<Int32, Int32> tupledArg)
            {
                Int32 item2 = tupledArg.Item2;
                return item2 == targetInt;
            }
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed partial class DateSequenceEnumerator : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<DateTime>
        {
            /// <summary>
            /// State machine behind EnumerateDate. state 0 means not started, 1 holds a freshly
            /// opened key enumerator, 2 has just produced a date and 3 is finished. _this is the
            /// store whose keys are read; currentInt and current hold the latest key and its date.
            /// GenerateNext advances one step, and Close releases the key enumerator early.
            /// </summary>
            public DateIndexStore _this;
            public int currentInt;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<int> enumerator;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int state;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public DateTime current;

            internal DateSequenceEnumerator(DateIndexStore _this, int currentInt, System.Collections.Generic.IEnumerator<int> enumerator, int state, DateTime current)
            {
                this._this = _this;
                this.currentInt = currentInt;
                this.enumerator = enumerator;
                this.state = state;
                this.current = current;
            }
            /// <summary>
            /// Returns 1 after placing the next date in current, and 0 once the keys run out or the
            /// sequence has already finished; the ref parameter is left untouched. On the first
            /// call (state 0) it opens the key enumerator from ToSeq; from state 2 it moves on from
            /// the held one. A failed MoveNext falls through to the finishing code.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<DateTime> next)
            {
                if (this.state == 3)
                {
                    this.current = default(DateTime);
                    return 0;
                }
                if (this.state != 1)
                {
                    if (this.state == 2)
                    {
                        // Coming back after a produced date, the held key is cleared before the
                        // enumerator is moved on.
                        this.currentInt = 0;
                    }
                    else
                    {
                        this.enumerator = this._this._dIntList.ToSeq.GetEnumerator();
                        this.state = 1;
                    }
                    if (this.enumerator.MoveNext())
                    {
                        this.currentInt = this.enumerator.Current;
                        this.state = 2;
                        this.current = IndMap.intToDateTime(this.currentInt);
                        return 1;
                    }
                }
                // End of keys: the state is marked finished first, then the key enumerator is
                // disposed and both references are cleared, so later calls return 0 at once.
                this.state = 3;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<int>>(this.enumerator);
                this.enumerator = null;
                this.current = default(DateTime);
                return 0;
            }
            /// <summary>
            /// Forces the machine to state 3, disposing the key enumerator if enumeration had
            /// started. Because state is set to 3 before disposing, the loop ends even when
            /// disposal throws. Such an exception is kept and rethrown afterwards, unwrapped first
            /// if it arrived as a RuntimeWrappedException.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (this.state != 3)
                {
                    try
                    {
                        if (this.state != 0)
                        {
                            this.state = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<int>>(this.enumerator);
                        }
                        this.state = 3;
                        this.current = default(DateTime);
                    }
                    catch (Exception ex)
                    {
                        var wrapped = ex as System.Runtime.CompilerServices.RuntimeWrappedException;
                        error = wrapped != null ? (Exception)wrapped.WrappedException : ex;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }
            /// <summary>
            /// True only while an enumeration is under way (states 1 and 2), which is when Close
            /// has an enumerator to dispose.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.state)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            /// <summary>
            /// The date produced by the latest GenerateNext, or default(DateTime) before the first
            /// one and after the end.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override DateTime LastGenerated
            {
                get
                {
                    return this.current;
                }
            }
            /// <summary>
            /// Builds a new machine over the same store in state 0, so separate enumerations never
            /// share a position or a key enumerator.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<DateTime> GetFreshEnumerator()
            {
                DateIndexStore _this = this._this;
                return new DateSequenceEnumerator(_this, 0, (System.Collections.Generic.IEnumerator<int>)null, 0, default(DateTime));
            }
        }

        /// <summary>
        /// Keeps every value that differs from excludedInt; setDate uses it to strip any copy of
        /// the key being re-added before sorting.
        /// </summary>
        internal class ExcludeIntFilter : Microsoft.FSharp.Core.FSharpFunc<Int32, Boolean>
        {
            public int excludedInt;
            internal ExcludeIntFilter(int excludedInt)
            {
                this.excludedInt = excludedInt;
            }
            public override Boolean Invoke(Int32 y)
            {
                return !(this.excludedInt == y);
            }
        }

        internal partial class DateToIntConverter : Microsoft.FSharp.Core.FSharpFunc<DateTime, Int32>
        {
            internal DateToIntConverter()
            {
            }

            /// <summary>
            /// Exposes toDateInt as an F# function value, so the same yyyymmdd key can be produced
            /// wherever an FSharpFunc&lt;DateTime, int&gt; is expected.
            /// </summary>
            public override Int32 Invoke(DateTime dt)
            {
                return IndMap.toDateInt(dt);
            }
        }
    }
}
