/*
 * Builds the heading text for an order board from the commodity, side and cash/margin choice. It
 * also defines three immutable record types: one for saved board settings, one for the selected
 * ticket with optional settlement parameters, and one that pairs those two. Each record has
 * structural equality, hashing and ordering that compare fields in a fixed order.
 * OrderFullBoardSer delegates every comparison, equality and hash step to its two parts, and
 * OrderFullBoardSaveData finishes its ordering in kbk. A static flag property reads and writes
 * state kept in Trading.Orders.OrderBoardAsync rather than in this module.
 */
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using System;
using System.Collections;
using System.Diagnostics;


namespace MELSALIN.Model
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class OrderFullBoardUtil
    {
        /// <summary>
        /// Picks the label in two levels: first by commodity, then by a second key. Genbutsu uses
        /// only side and ignores cMrgn; Sinyou, Sakimono and Option use only cMrgn and ignore side.
        /// Example: (Sinyou, Side.Sell, CashMrgn.Hensai) returns the Sinyou/Hensai label, and Sell
        /// has no effect. Any pair with no matching case returns an empty string, never null, so
        /// callers can display the result directly.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static string orderNaviTitle(Commodity com, Side side, CashMrgn cMrgn)
        {
            // Every branch returns from inside its own block, so no case falls through to the next
            // one.
            switch (com)
            {
                case Commodity.Genbutsu:
                    {
                        // For cash trades only Sell and Buy have labels. Any other Side value
                        // reaches the default and gives "".
                        switch (side)
                        {
                            case Side.Sell:
                                {
                                    return "現物売";
                                }
                            case Side.Buy:
                                {
                                    return "現物買";
                                }
                            default:
                                {
                                    // An empty string here means "no label", not an error. The
                                    // same rule applies to each inner default below.
                                    return "";
                                }
                        }
                    }
                case Commodity.Sinyou:
                    {
                        // Margin trades are labelled by new versus settle (Sinki/Hensai), so side
                        // plays no part here.
                        switch (cMrgn)
                        {
                            case CashMrgn.Sinki:
                                {
                                    return "信用新規";
                                }
                            case CashMrgn.Hensai:
                                {
                                    return "信用返済";
                                }
                            default:
                                {
                                    return "";
                                }
                        }
                    }
                case Commodity.Sakimono:
                    {
                        // The Hensai case appears before Sinki here, unlike the other branches.
                        // Order does not matter in a switch, because each case matches exactly one
                        // value.
                        switch (cMrgn)
                        {
                            case CashMrgn.Hensai:
                                {
                                    return "先物返済";
                                }
                            case CashMrgn.Sinki:
                                {
                                    return "先物新規";
                                }
                            default:
                                {
                                    return "";
                                }
                        }
                    }
                case Commodity.Option:
                    {
                        switch (cMrgn)
                        {
                            case CashMrgn.Sinki:
                                {
                                    return "OP新規";
                                }
                            case CashMrgn.Hensai:
                                {
                                    return "OP返済";
                                }
                            default:
                                {
                                    return "";
                                }
                        }
                    }
                // A commodity outside these four also yields "" instead of throwing.
                default:
                    {
                        return "";
                    }
            }
        }
        /// <summary>
        /// Immutable record of saved board settings. Equality and hashing use all six fields.
        /// Ordering compares numOpt, then isKakudai, then hands the rest to kbk (isZenyobine,
        /// omitConfirm, cashMrgn, seidoIppan). A change to the field list has to be mirrored in
        /// Equals, both GetHashCode overloads, both CompareTo overloads and kbk, or the contracts
        /// drift apart.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class OrderFullBoardSaveData : IEquatable<OrderFullBoardSaveData>, IStructuralEquatable, IComparable<OrderFullBoardSaveData>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<decimal> numOpt;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool isKakudai;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool isZenyobine;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool omitConfirm;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly CashMrgn cashMrgn;
            /// <summary>
            /// Plain int with no range check anywhere in this type. It is the last field compared
            /// and the first one folded into the hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int seidoIppan;

            /// <summary>
            /// The index gives the field's position in the record. F# reflection and printing use
            /// this position, so it should stay in step with the constructor's argument order.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public FSharpOption<decimal> NumOpt
            {
                get
                {
                    return numOpt;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public bool IsKakudai
            {
                get
                {
                    return isKakudai;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public bool IsZenyobine
            {
                get
                {
                    return isZenyobine;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool OmitConfirm
            {
                get
                {
                    return omitConfirm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public CashMrgn CashMrgn
            {
                get
                {
                    return cashMrgn;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public int SeidoIppan
            {
                get
                {
                    return seidoIppan;
                }
            }

            /// <summary>
            /// Stores its arguments as given, with no validation. Null numOpt (None) and any int or
            /// enum value are accepted.
            /// </summary>
            public OrderFullBoardSaveData(FSharpOption<decimal> numOpt, bool isKakudai, bool isZenyobine, bool omitConfirm, CashMrgn cashMrgn, int seidoIppan)
            {
                this.numOpt = numOpt;
                this.isKakudai = isKakudai;
                this.isZenyobine = isZenyobine;
                this.omitConfirm = omitConfirm;
                this.cashMrgn = cashMrgn;
                this.seidoIppan = seidoIppan;
            }

            public override String ToString()
            {
                // Formats the record with F#'s "%+A" structured printer, which writes field names
                // and values. The output is for display and debugging, not for parsing.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderFullBoardSaveData, String>>(new PrintfFormat<FSharpFunc<OrderFullBoardSaveData, String>, Unit, String, String, OrderFullBoardSaveData>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Uses lexicographic order. The first field that differs decides the result, so later
            /// fields only break ties. The same reference gives 0, and any instance sorts after
            /// null (returns 1).
            /// </summary>
            public int CompareTo(OrderFullBoardSaveData obj)
            {
                if ((object)this == (object)obj)
                {
                    return 0;
                }
                else if (obj == null)
                {
                    return 1;
                }
                else
                {
                    // F# generic comparison on the option puts None before any Some. Two Some
                    // values compare by decimal value, so Some 1.5 sorts before Some 2.
                    Int32 numCmp = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(LanguagePrimitives.GenericComparer, this.numOpt, obj.numOpt);
                    if (numCmp != 0)
                    {
                        return numCmp;
                    }
                    else
                    {
                        Int32 kakudaiCmp;
                        {
                            IComparer comparer = LanguagePrimitives.GenericComparer;
                            Boolean thisKakudai = this.isKakudai;
                            Boolean otherKakudai = obj.isKakudai;
                            Int32 result;
                            // Booleans are mapped to 0/1, so false sorts before true. Example:
                            // this.isKakudai=false and obj.isKakudai=true gives -1.
                            if ((thisKakudai ? 1 : 0) < (otherKakudai ? 1 : 0))
                            {
                                result = -1;
                            }
                            else
                            {
                                result = (thisKakudai ? 1 : 0) > (otherKakudai ? 1 : 0) ? 1 : 0;
                            }
                            kakudaiCmp = result;
                        }
                        if (kakudaiCmp != 0)
                        {
                            return kakudaiCmp;
                        }
                        else
                        {
                            // Only reached when numOpt and isKakudai tie. kbk compares the
                            // remaining four fields in declaration order.
                            return OrderFullBoardUtil.kbk(this, obj, null);
                        }
                    }
                }
            }

            /// <summary>
            /// Casts directly, so a non-null object of another type throws InvalidCastException. A
            /// null obj becomes a typed null and returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((OrderFullBoardSaveData)obj);
            }

            /// <summary>
            /// Overload used by structural comparison, for example when a parent record compares
            /// this one. It matches the typed CompareTo except that the supplied comparer is used
            /// for numOpt.
            /// </summary>
            public Int32 CompareTo(object obj, IComparer comp)
            {
                OrderFullBoardSaveData other = (OrderFullBoardSaveData)obj;
                if ((object)this == (object)obj)
                {
                    return 0;
                }
                else if (other == null)
                {
                    return 1;
                }
                else
                {
                    // Only numOpt goes through comp. The bool and kbk steps compare primitives, so
                    // a custom comparer cannot change their outcome.
                    Int32 numCmp = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.numOpt, other.numOpt);
                    if (numCmp != 0)
                    {
                        return numCmp;
                    }
                    else
                    {
                        Int32 kakudaiCmp;
                        {
                            Boolean thisKakudai = this.isKakudai;
                            Boolean otherKakudai = other.isKakudai;
                            Int32 result;
                            if ((thisKakudai ? 1 : 0) < (otherKakudai ? 1 : 0))
                            {
                                result = -1;
                            }
                            else
                            {
                                result = (thisKakudai ? 1 : 0) > (otherKakudai ? 1 : 0) ? 1 : 0;
                            }
                            kakudaiCmp = result;
                        }
                        if (kakudaiCmp != 0)
                        {
                            return kakudaiCmp;
                        }
                        else
                        {
                            // kbl gives the same result as kbk. The comparer is not passed on
                            // because the remaining fields are primitives.
                            return OrderFullBoardUtil.kbl(this, other, null);
                        }
                    }
                }
            }

            /// <summary>
            /// Folds fields in the reverse of their declaration order. Each step adds the fixed
            /// constant, the field's value and a shifted copy of the running hash. Fields that are
            /// equal under Equals give equal hashes, which Dictionary and HashSet rely on. Integer
            /// overflow wraps silently in the default unchecked context.
            /// </summary>
            public Int32 GetHashCode(IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    Int32 hash = 0;
                    // Worked step: the hash starts at 0, so with seidoIppan = 3 the shifts add
                    // nothing and the result is -1640531527 + 3 = -1640531524.
                    hash = -1640531527 + (this.seidoIppan + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((Int32)this.cashMrgn + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.omitConfirm ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.isZenyobine ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((this.isKakudai ? 1 : 0) + ((hash << 6) + (hash >> 2)));
                    // numOpt is hashed through comp, so None and each Some value hash the way the
                    // comparer defines. It is folded last, which gives it the least further
                    // mixing.
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.numOpt) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
            }

            /// <summary>
            /// Uses F#'s generic equality comparer, so it agrees with the structural Equals that
            /// uses the same comparer.
            /// </summary>
            public sealed override Int32 GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false for null or any non-OrderFullBoardSaveData object. Checks stop at the
            /// first field that differs, in declaration order.
            /// </summary>
            public Boolean Equals(object obj, IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return (object)obj == null;
                }
                else
                {
                    OrderFullBoardSaveData other = obj as OrderFullBoardSaveData;
                    if (other != null)
                    {
                        // numOpt is compared first and through comp. The remaining fields use
                        // plain ==, since they are bools, an enum and an int.
                        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<decimal>>(comp, this.numOpt, other.numOpt))
                        {
                            if (this.isKakudai == other.isKakudai)
                            {
                                if (this.isZenyobine == other.isZenyobine)
                                {
                                    if (this.omitConfirm == other.omitConfirm)
                                    {
                                        if (this.cashMrgn == other.cashMrgn)
                                        {
                                            return this.seidoIppan == other.seidoIppan;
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
            /// Typed equality over all six fields, checked in the same order as the comparer
            /// overload. A null argument gives false.
            /// </summary>
            public Boolean Equals(OrderFullBoardSaveData obj)
            {
                if ((object)this == null)
                {
                    return (object)obj == null;
                }
                else if ((object)obj != null)
                {
                    // Uses F# equivalence-relation equality for the option. For decimals this
                    // gives the same answer as ordinary value equality.
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<decimal>>(this.numOpt, obj.numOpt))
                    {
                        if (this.isKakudai == obj.isKakudai)
                        {
                            if (this.isZenyobine == obj.isZenyobine)
                            {
                                if (this.omitConfirm == obj.omitConfirm)
                                {
                                    if (this.cashMrgn == obj.cashMrgn)
                                    {
                                        return this.seidoIppan == obj.seidoIppan;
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

            /// <summary>
            /// Reduces to the typed Equals, so boxed and typed comparisons agree. Objects of any
            /// other type are never equal.
            /// </summary>
            public sealed override Boolean Equals(object obj)
            {
                OrderFullBoardSaveData other = obj as OrderFullBoardSaveData;
                if (other != null)
                {
                    return this.Equals(other);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>OrderBoardで選択された銘柄</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class OrderFullBoardPrm : IEquatable<OrderFullBoardPrm>, IStructuralEquatable, IComparable<OrderFullBoardPrm>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Commodity chosen on the board. It is compared by its underlying int value, so enum
            /// member order decides sorting.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Commodity commodity;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string ticket;
            /// <summary>
            /// Optional pair of account type and margin term. It is None when no settlement
            /// parameters are present, and it is compared and hashed as a whole tuple.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<Tuple<AccountType, MarginTerm>> hensaiPrmOpt;

            /// <summary>種別</summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Commodity Commodity
            {
                get
                {
                    return commodity;
                }
            }

            /// <summary>ストリーミング銘柄ストリング</summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public string Ticket
            {
                get
                {
                    return ticket;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public FSharpOption<Tuple<AccountType, MarginTerm>> HensaiPrmOpt
            {
                get
                {
                    return hensaiPrmOpt;
                }
            }

            /// <summary>
            /// Stores its arguments unchecked. ticket may be null, and the equality and hash code
            /// below handle that case.
            /// </summary>
            public OrderFullBoardPrm(Commodity commodity, string ticket, FSharpOption<Tuple<AccountType, MarginTerm>> hensaiPrmOpt)
            {
                this.commodity = commodity;
                this.ticket = ticket;
                this.hensaiPrmOpt = hensaiPrmOpt;
            }

            public override String ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderFullBoardPrm, String>>(new PrintfFormat<FSharpFunc<OrderFullBoardPrm, String>, Unit, String, String, OrderFullBoardPrm>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by commodity, then ticket, then hensaiPrmOpt. The same reference gives 0, and
            /// a null argument gives 1.
            /// </summary>
            public int CompareTo(OrderFullBoardPrm obj)
            {
                if ((object)this == (object)obj)
                {
                    return 0;
                }
                else if (obj == null)
                {
                    return 1;
                }
                else
                {
                    Int32 commodityCmp;
                    {
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        Commodity thisCommodity = this.commodity;
                        Commodity otherCommodity = obj.commodity;
                        Int32 result;
                        // Compares the enum's int values. Example: if Genbutsu's value is below
                        // Option's, every Genbutsu entry sorts first regardless of ticket.
                        if ((int)thisCommodity < (int)otherCommodity)
                        {
                            result = -1;
                        }
                        else
                        {
                            result = (int)thisCommodity > (int)otherCommodity ? 1 : 0;
                        }
                        commodityCmp = result;
                    }
                    if (commodityCmp != 0)
                    {
                        return commodityCmp;
                    }
                    else
                    {
                        Int32 ticketCmp;
                        {
                            IComparer comparer = LanguagePrimitives.GenericComparer;
                            String thisTicket = this.ticket;
                            String otherTicket = obj.ticket;
                            // Ordinal comparison uses character codes, not culture rules. A null
                            // ticket sorts before any non-null one, and two nulls tie.
                            ticketCmp = String.CompareOrdinal(thisTicket, otherTicket);
                        }
                        if (ticketCmp != 0)
                        {
                            return ticketCmp;
                        }
                        else
                        {
                            // With F# generic comparison, None sorts before Some. Two Some tuples
                            // compare element by element: account type first, then margin term.
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<AccountType, MarginTerm>>>(LanguagePrimitives.GenericComparer, this.hensaiPrmOpt, obj.hensaiPrmOpt);
                        }
                    }
                }
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((OrderFullBoardPrm)obj);
            }

            /// <summary>
            /// Same order as the typed overload, but hensaiPrmOpt is compared with the supplied
            /// comparer. OrderFullBoardSer uses this overload.
            /// </summary>
            public Int32 CompareTo(object obj, IComparer comp)
            {
                OrderFullBoardPrm other = (OrderFullBoardPrm)obj;
                if ((object)this == (object)obj)
                {
                    return 0;
                }
                else if (other == null)
                {
                    return 1;
                }
                else
                {
                    Int32 commodityCmp;
                    {
                        Commodity thisCommodity = this.commodity;
                        Commodity otherCommodity = other.commodity;
                        Int32 result;
                        if ((int)thisCommodity < (int)otherCommodity)
                        {
                            result = -1;
                        }
                        else
                        {
                            result = (int)thisCommodity > (int)otherCommodity ? 1 : 0;
                        }
                        commodityCmp = result;
                    }
                    if (commodityCmp != 0)
                    {
                        return commodityCmp;
                    }
                    else
                    {
                        Int32 ticketCmp;
                        {
                            String thisTicket = this.ticket;
                            String otherTicket = other.ticket;
                            ticketCmp = String.CompareOrdinal(thisTicket, otherTicket);
                        }
                        if (ticketCmp != 0)
                        {
                            return ticketCmp;
                        }
                        else
                        {
                            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Tuple<AccountType, MarginTerm>>>(comp, this.hensaiPrmOpt, other.hensaiPrmOpt);
                        }
                    }
                }
            }

            /// <summary>
            /// Folds hensaiPrmOpt, then ticket, then commodity, the reverse of declaration order.
            /// Values that are equal under Equals always produce the same hash.
            /// </summary>
            public Int32 GetHashCode(IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    Int32 hash = 0;
                    hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Tuple<AccountType, MarginTerm>>>(comp, this.hensaiPrmOpt) + ((hash << 6) + (hash >> 2)));
                    // A null ticket contributes 0, so a null ticket does not throw while hashing.
                    hash = -1640531527 + ((this.ticket != null ? this.ticket.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + ((Int32)this.commodity + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
            }

            public sealed override Int32 GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false for null or a different type. Otherwise it requires equal commodity,
            /// equal ticket, and hensaiPrmOpt equal under comp.
            /// </summary>
            public Boolean Equals(object obj, IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return (object)obj == null;
                }
                else
                {
                    OrderFullBoardPrm other = obj as OrderFullBoardPrm;
                    if (other != null)
                    {
                        if (this.commodity == other.commodity)
                        {
                            // The ticket check treats null as equal only to null. A non-null
                            // ticket uses string.Equals, which compares characters ordinally and
                            // returns false for a null argument.
                            if ((this.ticket != null) ? this.ticket.Equals(other.ticket) : other.ticket == null)
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Tuple<AccountType, MarginTerm>>>(comp, this.hensaiPrmOpt, other.hensaiPrmOpt);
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

            public Boolean Equals(OrderFullBoardPrm obj)
            {
                if ((object)this == null)
                {
                    return (object)obj == null;
                }
                else if ((object)obj != null)
                {
                    if (this.commodity == obj.commodity)
                    {
                        if ((this.ticket != null) ? this.ticket.Equals(obj.ticket) : obj.ticket == null)
                        {
                            // The option of a tuple is compared structurally, so two separately
                            // built Some tuples with the same elements are equal.
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Tuple<AccountType, MarginTerm>>>(this.hensaiPrmOpt, obj.hensaiPrmOpt);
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

            public sealed override Boolean Equals(object obj)
            {
                OrderFullBoardPrm other = obj as OrderFullBoardPrm;
                if (other != null)
                {
                    return this.Equals(other);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Pairs the selected-ticket parameters with the saved settings as one record. Every
        /// comparison, equality and hash step is delegated to prm first and then to save. Both
        /// parts are dereferenced without null checks, so an instance holding a null prm or save
        /// throws NullReferenceException in these members.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class OrderFullBoardSer : IEquatable<OrderFullBoardSer>, IStructuralEquatable, IComparable<OrderFullBoardSer>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly OrderFullBoardPrm prm;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly OrderFullBoardSaveData save;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public OrderFullBoardPrm Prm
            {
                get
                {
                    return prm;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public OrderFullBoardSaveData Save
            {
                get
                {
                    return save;
                }
            }

            public OrderFullBoardSer(OrderFullBoardPrm prm, OrderFullBoardSaveData save)
            {
                this.prm = prm;
                this.save = save;
            }

            public override String ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OrderFullBoardSer, String>>(new PrintfFormat<FSharpFunc<OrderFullBoardSer, String>, Unit, String, String, OrderFullBoardSer>("%+A")).Invoke(this);
            }

            public int CompareTo(OrderFullBoardSer obj)
            {
                if ((object)this == (object)obj)
                {
                    return 0;
                }
                else if (obj == null)
                {
                    return 1;
                }
                else
                {
                    Int32 prmCmp;
                    {
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        OrderFullBoardPrm thisPrm = this.prm;
                        OrderFullBoardPrm otherPrm = obj.prm;
                        // Calls OrderFullBoardPrm's comparer overload with F#'s generic comparer.
                        // The result is the same as its typed CompareTo.
                        prmCmp = thisPrm.CompareTo((object)otherPrm, comparer);
                    }
                    if (prmCmp != 0)
                    {
                        return prmCmp;
                    }
                    else
                    {
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        OrderFullBoardSaveData thisSave = this.save;
                        OrderFullBoardSaveData otherSave = obj.save;
                        // Only reached when the prm values tie. The settings then decide the
                        // order, starting from numOpt.
                        return thisSave.CompareTo((object)otherSave, comparer);
                    }
                }
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((OrderFullBoardSer)obj);
            }

            public Int32 CompareTo(object obj, IComparer comp)
            {
                OrderFullBoardSer other = (OrderFullBoardSer)obj;
                if ((object)this == (object)obj)
                {
                    return 0;
                }
                else if (other == null)
                {
                    return 1;
                }
                else
                {
                    Int32 prmCmp;
                    {
                        OrderFullBoardPrm thisPrm = this.prm;
                        OrderFullBoardPrm otherPrm = other.prm;
                        // Passes the caller's comparer down, so a custom comparer reaches the
                        // option fields of both parts.
                        prmCmp = thisPrm.CompareTo((object)otherPrm, comp);
                    }
                    if (prmCmp != 0)
                    {
                        return prmCmp;
                    }
                    else
                    {
                        OrderFullBoardSaveData thisSave = this.save;
                        OrderFullBoardSaveData otherSave = other.save;
                        return thisSave.CompareTo((object)otherSave, comp);
                    }
                }
            }

            /// <summary>
            /// Hashes save first, then prm, reusing each part's comparer-aware hash so that equal
            /// pairs hash equally.
            /// </summary>
            public Int32 GetHashCode(IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return 0;
                }
                else
                {
                    Int32 hash = 0;
                    // A null save throws here rather than contributing 0, unlike the null ticket
                    // handling in OrderFullBoardPrm.
                    hash = -1640531527 + (this.save.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.prm.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
            }

            public sealed override Int32 GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Short-circuits: save is compared only when the prm values are equal under comp.
            /// </summary>
            public Boolean Equals(object obj, IEqualityComparer comp)
            {
                if ((object)this == null)
                {
                    return (object)obj == null;
                }
                else
                {
                    OrderFullBoardSer other = obj as OrderFullBoardSer;
                    if (other != null)
                    {
                        OrderFullBoardPrm thisPrm = this.prm;
                        OrderFullBoardPrm otherPrm = other.prm;
                        if (thisPrm.Equals((object)otherPrm, comp))
                        {
                            OrderFullBoardSaveData thisSave = this.save;
                            OrderFullBoardSaveData otherSave = other.save;
                            return thisSave.Equals((object)otherSave, comp);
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
            /// Typed equality delegates to each part's typed Equals. It agrees with the comparer
            /// overload when that overload is given the generic comparer.
            /// </summary>
            public Boolean Equals(OrderFullBoardSer obj)
            {
                if ((object)this == null)
                {
                    return (object)obj == null;
                }
                else if ((object)obj != null)
                {
                    if (this.prm.Equals(obj.prm))
                    {
                        return this.save.Equals(obj.save);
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

            public sealed override Boolean Equals(object obj)
            {
                OrderFullBoardSer other = obj as OrderFullBoardSer;
                if (other != null)
                {
                    return this.Equals(other);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Has no backing field of its own. Both get and set go straight to the static IsEnabled of
        /// Trading.Orders.OrderBoardAsync, so a write here is seen by every reader of that
        /// property.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static bool _allowRepMultiOrds { get { return global::Trading.Orders.OrderBoardAsync.IsEnabled; } set { global::Trading.Orders.OrderBoardAsync.IsEnabled = value; } }

        /// <summary>OrderFullBoardSaveData after numOpt and isKakudai: isZenyobine, omitConfirm, cashMrgn, seidoIppan.</summary>
        internal static int kbk(OrderFullBoardSaveData _this, OrderFullBoardSaveData obj, Unit unitVar)
        {
            // Compares the four fields that OrderFullBoardSaveData's CompareTo leaves after numOpt
            // and isKakudai, returning the first nonzero result. Booleans order false before true,
            // cashMrgn orders by its int value, and seidoIppan by numeric value. Example: with
            // isZenyobine and omitConfirm equal but cashMrgn values 0 and 1, the result is
            // negative. The unit argument is unused, and both arguments must be non-null.
            int n;
            if ((n = _this.isZenyobine.CompareTo(obj.isZenyobine)) != 0) return n;
            if ((n = _this.omitConfirm.CompareTo(obj.omitConfirm)) != 0) return n;
            if ((n = ((int)_this.cashMrgn).CompareTo((int)obj.cashMrgn)) != 0) return n;
            return _this.seidoIppan.CompareTo(obj.seidoIppan);
        }

        /// <summary>The same tail for the comparer overload (the fields hold no nested values).</summary>
        internal static int kbl(OrderFullBoardSaveData _this, OrderFullBoardSaveData obj, Unit unitVar)
        {
            // Keeps the comparer-overload path identical to the typed path by forwarding to kbk.
            // None of these fields nests a value that a custom comparer could change.
            return kbk(_this, obj, null);
        }
    }
}
