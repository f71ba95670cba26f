/*
 * Immutable record of a replace order's trigger condition, held mostly as display strings: order
 * condition, type, price, unit and session, trigger type, element, price, unit and sign, plus
 * afterOrdCondS and a PriceT afterPriceT. Values are set only by the constructor. Comparison and
 * equality test ordCondS, ordType and, in some overloads, ordPrice here with ordinal string checks
 * and hand the remaining fields to ReplaceOrderHelpers; hashing goes entirely to
 * ReplaceOrderHelpers.HashOrdCond. Records that test equal need equal hashes, so the checks here
 * and the helpers change together.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using Trading.Orders;

namespace MELSALIN.Model
{
    [Serializable]
    [CompilationMappingAttribute(SourceConstructFlags.RecordType)]
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class RepTrgOrdCond : IEquatable<RepTrgOrdCond>, IComparable<RepTrgOrdCond>, IComparable, IStructuralEquatable, IStructuralComparable
    {
        /// <summary>
        /// All fields are written only by the constructor and hidden from the debugger's member
        /// view; DebuggerDisplay shows the ToString output instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string ordCondS;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string ordType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string ordPrice;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string ordPriceUnit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string ordSession;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string trgType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string trgElem;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string trgPrice;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string trgPriceUnit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string trgSign;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string afterOrdCondS;

        /// <summary>
        /// The only field that is not a string, so none of the ordinal string checks here read it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseDef.PriceT afterPriceT;

        /// <summary>
        /// The Field index on each property gives its record position, matching constructor
        /// parameter order from 0 to 11; %+A formatting in ToString lists the fields in this order.
        /// </summary>
        [CompilationMappingAttribute(SourceConstructFlags.Field, 0)]
        public string OrdCondS => ordCondS;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 1)]
        public string OrdType => ordType;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 2)]
        public string OrdPrice => ordPrice;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 3)]
        public string OrdPriceUnit => ordPriceUnit;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 4)]
        public string OrdSession => ordSession;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 5)]
        public string TrgType => trgType;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 6)]
        public string TrgElem => trgElem;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 7)]
        public string TrgPrice => trgPrice;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 8)]
        public string TrgPriceUnit => trgPriceUnit;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 9)]
        public string TrgSign => trgSign;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 10)]
        public string AfterOrdCondS => afterOrdCondS;

        [CompilationMappingAttribute(SourceConstructFlags.Field, 11)]
        public BaseDef.PriceT AfterPriceT => afterPriceT;

        /// <summary>
        /// Stores each argument as given with no checks; null strings are accepted, and
        /// CompareOrdinal and string.Equals treat two nulls as equal and sort null before any
        /// string.
        /// </summary>
        public RepTrgOrdCond(string ordCondS, string ordType, string ordPrice, string ordPriceUnit, string ordSession, string trgType, string trgElem, string trgPrice, string trgPriceUnit, string trgSign, string afterOrdCondS, BaseDef.PriceT afterPriceT)
        {
            this.ordCondS = ordCondS;
            this.ordType = ordType;
            this.ordPrice = ordPrice;
            this.ordPriceUnit = ordPriceUnit;
            this.ordSession = ordSession;
            this.trgType = trgType;
            this.trgElem = trgElem;
            this.trgPrice = trgPrice;
            this.trgPriceUnit = trgPriceUnit;
            this.trgSign = trgSign;
            this.afterOrdCondS = afterOrdCondS;
            this.afterPriceT = afterPriceT;
        }

        public override string ToString()
        {
            // %+A prints every field with its name; the DebuggerDisplay attribute calls this, so
            // the text is rebuilt on each debugger display.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<RepTrgOrdCond, string>, Unit, string, string, RepTrgOrdCond>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by ordCondS, then ordType, with ordinal comparison, returning at the first
        /// difference; a null obj sorts before this instance and yields 1.
        /// </summary>
        public int CompareTo(RepTrgOrdCond obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    IComparer genericComparer = LanguagePrimitives.GenericComparer;
                    // With ordCondS "A" against "B", CompareOrdinal gives a negative number that
                    // is returned as-is, so callers must test the sign rather than compare with
                    // -1.
                    int num = string.CompareOrdinal(ordCondS, obj.ordCondS);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    genericComparer = LanguagePrimitives.GenericComparer;
                    int num2 = string.CompareOrdinal(ordType, obj.ordType);
                    if (num2 < 0)
                    {
                        return num2;
                    }
                    if (num2 > 0)
                    {
                        return num2;
                    }
                    genericComparer = LanguagePrimitives.GenericComparer;
                    // Only a negative ordPrice result returns here; zero and positive results both
                    // reach CompareOrdCondWithSeq with num3, so the helper alone settles those
                    // cases.
                    int num3 = string.CompareOrdinal(ordPrice, obj.ordPrice);
                    if (num3 < 0)
                    {
                        return num3;
                    }
                    return ReplaceOrderHelpers.CompareOrdCondWithSeq(this, obj, num3, null);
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
            // A null obj casts to null and yields 1; a non-null object of another type throws
            // InvalidCastException.
            return CompareTo((RepTrgOrdCond)obj);
        }

        /// <summary>
        /// Same leading ordinal steps as the typed CompareTo, but the remaining comparison goes to
        /// ReplaceOrderHelpers.CompareOrdCondSeqOrdinal; the cast runs before the null checks, so
        /// an object of another type throws before any field is read.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            RepTrgOrdCond repTrgOrdCond = (RepTrgOrdCond)obj;
            if (this != null)
            {
                if ((RepTrgOrdCond)obj != null)
                {
                    int num = string.CompareOrdinal(ordCondS, repTrgOrdCond.ordCondS);
                    if (num < 0)
                    {
                        return num;
                    }
                    if (num > 0)
                    {
                        return num;
                    }
                    int num2 = string.CompareOrdinal(ordType, repTrgOrdCond.ordType);
                    if (num2 < 0)
                    {
                        return num2;
                    }
                    if (num2 > 0)
                    {
                        return num2;
                    }
                    int num3 = string.CompareOrdinal(ordPrice, repTrgOrdCond.ordPrice);
                    if (num3 < 0)
                    {
                        return num3;
                    }
                    return ReplaceOrderHelpers.CompareOrdCondSeqOrdinal(this, repTrgOrdCond, num3, null);
                }
                return 1;
            }
            if ((RepTrgOrdCond)obj != null)
            {
                return -1;
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                // The hash comes wholly from ReplaceOrderHelpers.HashOrdCond; no field is mixed in
                // here.
                return ReplaceOrderHelpers.HashOrdCond(this, null);
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            // Routes through the structural overload, so both hashing paths give the same value.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Requires ordCondS, ordType and ordPrice to match with ordinal string equality before
        /// ReplaceOrderHelpers.EqualsOrdCondAll checks the rest; obj of another type gives false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                RepTrgOrdCond repTrgOrdCond = obj as RepTrgOrdCond;
                if (repTrgOrdCond != null)
                {
                    if (string.Equals(ordCondS, repTrgOrdCond.ordCondS))
                    {
                        if (string.Equals(ordType, repTrgOrdCond.ordType))
                        {
                            if (string.Equals(ordPrice, repTrgOrdCond.ordPrice))
                            {
                                return ReplaceOrderHelpers.EqualsOrdCondAll(this, repTrgOrdCond, null);
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Checks only ordCondS and ordType here and leaves every other field to
        /// ReplaceOrderHelpers.EqualsOrdCondExt, whereas the structural overload also tests
        /// ordPrice itself.
        /// </summary>
        public bool Equals(RepTrgOrdCond obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(ordCondS, obj.ordCondS))
                    {
                        if (string.Equals(ordType, obj.ordType))
                        {
                            return ReplaceOrderHelpers.EqualsOrdCondExt(this, obj, null);
                        }
                        return false;
                    }
                    return false;
                }
                // A null argument is never equal to an existing instance.
                return false;
            }
            return !(obj != null);
        }

        public sealed override bool Equals(object obj)
        {
            // The as cast makes a null or other-typed obj return false instead of throwing, then
            // the typed Equals decides.
            RepTrgOrdCond repTrgOrdCond = obj as RepTrgOrdCond;
            if (repTrgOrdCond != null)
            {
                return Equals(repTrgOrdCond);
            }
            return false;
        }
    }
}
