/*
 * Represents a row's price as one of five cases, identified by an integer tag. RPSasi carries a
 * decimal; RPNari, RPOver, RPUnder and RPNone carry nothing, and the public properties for those
 * four each return one shared static instance. Callers build the decimal case through NewRPSasi
 * and test the case through Tag or the Is properties. Ordering sorts by tag first, so RPSasi sorts
 * before RPNari and RPNone sorts last, and only two RPSasi values are ordered by their decimals.
 * Equality and hashing follow the same split: the tags must match, and for RPSasi the decimals
 * must be equal.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace MELSALIN.Model
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public class RowPrice : IEquatable<RowPrice>, IStructuralEquatable, IComparable<RowPrice>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case index from Tags, fixed at construction. Comparison, equality and hashing branch on
        /// it, and their casts rely on a tag of 0 meaning the object is an RPSasi.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>The case indexes.</summary>
        public static class Tags
        {
            /// <summary>
            /// The numeric order of these values is the sort order CompareTo uses, and the
            /// field-less cases hash to them, so renumbering changes both sorting and hashes.
            /// </summary>
            public const int RPSasi = 0;
            public const int RPNari = 1;
            public const int RPOver = 2;
            public const int RPUnder = 3;
            public const int RPNone = 4;
        }

        /// <summary>
        /// Built once when the type loads; the public RPNari property always returns this same
        /// object, and the next three fields work the same way for their cases.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RowPrice _unique_RPNari = new RowPrice(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RowPrice _unique_RPOver = new RowPrice(2);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RowPrice _unique_RPUnder = new RowPrice(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RowPrice _unique_RPNone = new RowPrice(4);

        /// <summary>
        /// Sets only the tag: RPSasi passes 0 here, and the singletons pass 1 to 4.
        /// </summary>
        [DebuggerNonUserCode]
        internal RowPrice(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Each call allocates a new RPSasi, so two calls with 5m give distinct objects that still
        /// test equal and compare as 0.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static RowPrice NewRPSasi(decimal item)
        {
            return new RowPrice.RPSasi(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRPSasi
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RowPrice RPNari
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return RowPrice._unique_RPNari;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRPNari
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 1;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RowPrice RPOver
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get
            {
                return RowPrice._unique_RPOver;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRPOver
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 2;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RowPrice RPUnder
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get
            {
                return RowPrice._unique_RPUnder;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRPUnder
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 3;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static RowPrice RPNone
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get
            {
                return RowPrice._unique_RPNone;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRPNone
        {
            [DebuggerNonUserCode]
            get
            {
                return this.Tag == 4;
            }
        }

        /// <summary>
        /// Exposes _tag; each Is property compares it against a single Tags value.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Debugger text, built by FSharp.Core printf formatting with the %+0.8A format.
        /// </summary>
        [DebuggerNonUserCode]
        [SpecialName]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RowPrice, string>>(new PrintfFormat<FSharpFunc<RowPrice, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<RowPrice, string>>(new PrintfFormat<FSharpFunc<RowPrice, string>, Unit, string, string, RowPrice>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Subclass for case 0, holding the decimal in item. Its base tag is always 0, which is
        /// what lets code that sees Tag == 0 cast to this type.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(RowPrice.RPSasiDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class RPSasi : RowPrice
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly decimal item;

            [DebuggerNonUserCode]
            internal RPSasi(decimal item)
                : base(0)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public decimal Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// What the debugger shows for an RPSasi through DebuggerTypeProxy: only the decimal.
        /// </summary>
        [SpecialName]
        internal class RPSasiDebugView
        {

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal RowPrice.RPSasi _obj;

            [DebuggerNonUserCode]
            public RPSasiDebugView(RowPrice.RPSasi obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCode]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public decimal Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Orders by tag, then by decimal when both values are RPSasi. A null argument sorts below
        /// any instance, giving 1.
        /// </summary>
        public int CompareTo(RowPrice obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    if (tag == tag2)
                    {
                        if (this.Tag == 0)
                        {
                            RowPrice.RPSasi rPSasi = (RowPrice.RPSasi)this;
                            RowPrice.RPSasi rPSasi2 = (RowPrice.RPSasi)obj;
                            // Both tags are 0 here, so both casts succeed. decimal.Compare returns
                            // -1, 0 or 1; for example, 99m against 100.5m gives -1.
                            return decimal.Compare(rPSasi.item, rPSasi2.item);
                        }
                        // Field-less cases with the same tag carry nothing more, so they rank as
                        // equal.
                        return 0;
                    }
                    // Returns the difference of the tags, not just its sign. RPNari (1) against
                    // RPNone (4) yields -3, so RPNari sorts first; callers should test only the
                    // sign.
                    return tag - tag2;
                }
                return 1;
            }
            if (obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Casts and delegates. A null object casts to null and yields 1, while an object of
        /// another type throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((RowPrice)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(RowPrice); comp is not consulted, even for the decimal. A
        /// non-RowPrice obj throws InvalidCastException at the first cast.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            RowPrice rowPrice = (RowPrice)obj;
            if (this != null)
            {
                if ((RowPrice)obj != null)
                {
                    int tag = this._tag;
                    int tag2 = rowPrice._tag;
                    if (tag == tag2)
                    {
                        if (this.Tag == 0)
                        {
                            RowPrice.RPSasi rPSasi = (RowPrice.RPSasi)this;
                            RowPrice.RPSasi rPSasi2 = (RowPrice.RPSasi)rowPrice;
                            return decimal.Compare(rPSasi.item, rPSasi2.item);
                        }
                        return 0;
                    }
                    return tag - tag2;
                }
                return 1;
            }
            if ((RowPrice)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Matches Equals: RPSasi mixes its decimal's hash, taken through comp, with a fixed
        /// constant, and the other cases hash to their tag.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this.Tag == 0)
                {
                    RowPrice.RPSasi rPSasi = (RowPrice.RPSasi)this;
                    num = 0;
                    // num is still 0 here, so the shift terms add nothing and the result is just
                    // the constant plus the decimal's hash.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, rPSasi.item) + ((num << 6) + (num >> 2)));
                    return num;
                }
                else
                {
                    // Field-less cases hash to their tag; RPOver gives 2, for example. Equal tags
                    // mean equal values for these cases, so this agrees with Equals.
                    return this._tag;
                }
            }
            return 0;
        }

        /// <summary>
        /// Delegates to the comparer overload, passing FSharp.Core's generic equality comparer.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// True only when obj is a RowPrice with the same tag and, for RPSasi, a decimal equal by
        /// value, so 1.0m matches 1.00m. comp is not used, and a non-RowPrice obj gives false
        /// rather than throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                RowPrice rowPrice = obj as RowPrice;
                if (rowPrice != null)
                {
                    int tag = this._tag;
                    int tag2 = rowPrice._tag;
                    if (tag == tag2)
                    {
                        if (this.Tag == 0)
                        {
                            RowPrice.RPSasi rPSasi = (RowPrice.RPSasi)this;
                            RowPrice.RPSasi rPSasi2 = (RowPrice.RPSasi)rowPrice;
                            return rPSasi.item == rPSasi2.item;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Typed equality with the same rules; a null argument is unequal to any instance.
        /// </summary>
        public bool Equals(RowPrice obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this._tag;
                    int tag2 = obj._tag;
                    if (tag == tag2)
                    {
                        if (this.Tag == 0)
                        {
                            RowPrice.RPSasi rPSasi = (RowPrice.RPSasi)this;
                            RowPrice.RPSasi rPSasi2 = (RowPrice.RPSasi)obj;
                            return rPSasi.item == rPSasi2.item;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Null or any object that is not a RowPrice is unequal; otherwise the typed overload
        /// decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            RowPrice rowPrice = obj as RowPrice;
            if (rowPrice != null)
            {
                return this.Equals(rowPrice);
            }
            return false;
        }
    }
}
