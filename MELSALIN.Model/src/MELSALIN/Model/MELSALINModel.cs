/*
 * Defines three model types that do not call one another. OPanelInfo holds order-panel settings
 * for one symbol, set once in its constructor and exposed through read-only properties; its
 * ordering, hashing and part of its equality are delegated to OrderPanelHelper. ChoiceSType is a
 * two-case union holding either a plain string or a Subject<string>, with hand-written tag-based
 * equality and hashing. SetVMPrm bundles two callbacks that each take a NumBoxVM.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
    /// <summary>
    /// Value-like settings object: two instances are equal when their contents match, not when they
    /// are the same reference, so it can be used as a dictionary key or sorted.
    /// </summary>
    [Serializable]
    public sealed class OPanelInfo : IEquatable<OPanelInfo>, IStructuralEquatable, IComparable<OPanelInfo>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Fields are hidden from the debugger; the public properties below expose each one under a
        /// readable name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal OrderUtil.OrderSymbolInfo2 info;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tuple<string, BaseDef.ExchangeCode>[] exInfos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tuple<string, int, bool>[] expDays;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseDef.SecT secT;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool cashSym;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal decimal stdPrice;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tuple<decimal, decimal> priceLimit;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tuple<bool, bool, bool, bool> mrgn;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseDef.MarginTerm[] sellMrgnTTs;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal BaseDef.MarginTerm[] buyMrgnTTs;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int timeTrgInitHHMM;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Tuple<decimal, decimal> tTSB;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal decimal marketOrderMarginPer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal decimal holdPriceMarginPer;

        public OrderUtil.OrderSymbolInfo2 Info { get { return info; } }
        public Tuple<string, BaseDef.ExchangeCode>[] ExInfos { get { return exInfos; } }
        public Tuple<string, int, bool>[] ExpDays { get { return expDays; } }
        public BaseDef.SecT SecT { get { return secT; } }
        public bool CashSym { get { return cashSym; } }
        public decimal StdPrice { get { return stdPrice; } }
        public Tuple<decimal, decimal> PriceLimit { get { return priceLimit; } }
        /// <summary>
        /// Exposes the mrgn field under a different name; equality and the helpers still see the
        /// field itself.
        /// </summary>
        public Tuple<bool, bool, bool, bool> MarginFlags { get { return mrgn; } }
        public BaseDef.MarginTerm[] SellMrgnTTs { get { return sellMrgnTTs; } }
        public BaseDef.MarginTerm[] BuyMrgnTTs { get { return buyMrgnTTs; } }
        public int TimeTrgInitHHMM { get { return timeTrgInitHHMM; } }
        public Tuple<decimal, decimal> TtsbRange { get { return tTSB; } }
        public decimal MarketOrderMarginPer { get { return marketOrderMarginPer; } }
        public decimal HoldPriceMarginPer { get { return holdPriceMarginPer; } }

        /// <summary>
        /// Arrays and tuples are stored as passed. A caller that later mutates one of the arrays
        /// also changes this object's equality and hash result.
        /// </summary>
        public OPanelInfo(OrderUtil.OrderSymbolInfo2 info, Tuple<string, BaseDef.ExchangeCode>[] exInfos, Tuple<string, int, bool>[] expDays, BaseDef.SecT secT, bool cashSym, decimal stdPrice, Tuple<decimal, decimal> priceLimit, Tuple<bool, bool, bool, bool> mrgn, BaseDef.MarginTerm[] sellMrgnTTs, BaseDef.MarginTerm[] buyMrgnTTs, int timeTrgInitHHMM, Tuple<decimal, decimal> tTSB, decimal marketOrderMarginPer, decimal holdPriceMarginPer)
        {
            this.info = info;
            this.exInfos = exInfos;
            this.expDays = expDays;
            this.secT = secT;
            this.cashSym = cashSym;
            this.stdPrice = stdPrice;
            this.priceLimit = priceLimit;
            this.mrgn = mrgn;
            this.sellMrgnTTs = sellMrgnTTs;
            this.buyMrgnTTs = buyMrgnTTs;
            this.timeTrgInitHHMM = timeTrgInitHHMM;
            this.tTSB = tTSB;
            this.marketOrderMarginPer = marketOrderMarginPer;
            this.holdPriceMarginPer = holdPriceMarginPer;
        }

        /// <summary>
        /// Uses F# structured "%A" formatting, so the text lists every field, including nested
        /// arrays and tuples.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OPanelInfo, string>>(
                new PrintfFormat<FSharpFunc<OPanelInfo, string>, Unit, string, string, OPanelInfo>("%+A")).Invoke(this);
        }

        /// <summary>
        /// A null argument returns 1, so a non-null instance sorts after null. Otherwise the
        /// field-by-field ordering comes from OrderPanelHelper.CompareFullOrder.
        /// </summary>
        public int CompareTo(OPanelInfo obj)
        {
            if (obj != null)
            {
                return OrderPanelHelper.CompareFullOrder(this, obj, null);
            }
            return 1;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for objects of another type. A null passes
        /// the cast and yields 1 through the typed overload.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((OPanelInfo)obj);
        }

        /// <summary>
        /// Structural comparison used by F# and IStructuralComparable callers. The supplied
        /// comparer is forwarded to the helper; it works the same way for null and for non-matching
        /// types as the overload above.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            OPanelInfo other = (OPanelInfo)obj;
            if (other != null)
            {
                return OrderPanelHelper.CompareFullOrderWith(comp, this, other, null);
            }
            return 1;
        }

        /// <summary>
        /// The hash is computed entirely by OrderPanelHelper.ComputeOrderHash with the caller's
        /// comparer. It must stay consistent with the equality methods below so that hashed
        /// collections work.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return OrderPanelHelper.ComputeOrderHash(comp, this, null);
        }

        /// <summary>
        /// Default hash uses F#'s generic equality comparer, matching what Equals(object) uses.
        /// </summary>
        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Unlike CompareTo(object, IComparer), this uses "as", so an object of another type gives
        /// false instead of throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            OPanelInfo other = obj as OPanelInfo;
            if (other != null)
            {
                return OrderPanelHelper.EqualsFullOrder(this, other, comp, null);
            }
            return false;
        }

        /// <summary>
        /// Reference-typed null compares unequal. Otherwise the checks below run in order and stop
        /// at the first mismatch.
        /// </summary>
        public bool Equals(OPanelInfo obj)
        {
            if (obj == null)
            {
                return false;
            }
            // F# generic equality compares the exInfos and expDays arrays element by element
            // rather than by reference. The final check is delegated to
            // OrderPanelHelper.IsSameOrderInfo.
            return info.Equals(obj.info)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(exInfos, obj.exInfos)
                && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(expDays, obj.expDays)
                && secT == obj.secT
                && OrderPanelHelper.IsSameOrderInfo(this, obj, null);
        }

        /// <summary>
        /// Routes to the typed Equals, so both overloads give the same answer for OPanelInfo
        /// arguments.
        /// </summary>
        public override bool Equals(object obj)
        {
            OPanelInfo other = obj as OPanelInfo;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }

    /// <summary>
    /// Closed two-case union: StringCase has tag 0 and Sub has tag 1. The equality and hash code
    /// below switch on the runtime case.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class ChoiceSType : IEquatable<ChoiceSType>, IStructuralEquatable
    {
        /// <summary>
        /// The internal constructor keeps code outside this assembly from adding cases. Instances
        /// are built through NewS and NewSub.
        /// </summary>
        internal ChoiceSType()
        {
        }

        public static ChoiceSType NewS(string item)
        {
            return new StringCase(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsText
        {
            // True for StringCase instances, even when the wrapped string is null.
            get { return this is StringCase; }
        }

        public static ChoiceSType NewSub(MELSALIN.Common.CommonUtil.Subject<string> item)
        {
            return new Sub(item);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSub
        {
            get { return this is Sub; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            // Any instance that is not Sub reports 0. Equals relies on this to reject a mismatched
            // pair before casting.
            get { return this is Sub ? 1 : 0; }
        }

        /// <summary>
        /// Called by the DebuggerDisplay attributes on this type and its cases to render a short
        /// one-line preview.
        /// </summary>
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChoiceSType, string>>(
                new PrintfFormat<FSharpFunc<ChoiceSType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ChoiceSType, string>>(
                new PrintfFormat<FSharpFunc<ChoiceSType, string>, Unit, string, string, ChoiceSType>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Mixes a per-case seed into the item's hash, so equal items in different cases usually
        /// hash differently.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int hash;
            StringCase text = this as StringCase;
            if (text != null)
            {
                hash = 0;
                // A null string hashes as 0. This path uses string.GetHashCode directly and does
                // not use the passed comparer.
                int itemHash = text.item != null ? text.item.GetHashCode() : 0;
                // With seed 0 the shift term is 0, so the result is the constant plus itemHash; a
                // null item gives exactly -1640531527.
                hash = -1640531527 + (itemHash + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            Sub subject = (Sub)this;
            hash = 1;
            // With seed 1 the shift term is (1<<6)+(1>>2) = 64+0 = 64, so the result is the
            // constant plus the subject's hash plus 64.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, subject.item) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Rejects null, other types and a different tag first, so the casts below cannot fail.
        /// Subject items are compared with the supplied comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            ChoiceSType other = obj as ChoiceSType;
            if (other == null || Tag != other.Tag)
            {
                return false;
            }
            StringCase text = this as StringCase;
            if (text != null)
            {
                // Ordinal string comparison; two null strings are equal.
                return string.Equals(text.item, ((StringCase)other).item);
            }
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ((Sub)this).item, ((Sub)other).item);
        }

        /// <summary>
        /// Same shape as the comparer overload, but Subject items use F# generic equality instead
        /// of a passed comparer.
        /// </summary>
        public bool Equals(ChoiceSType obj)
        {
            if (obj == null || Tag != obj.Tag)
            {
                return false;
            }
            StringCase text = this as StringCase;
            if (text != null)
            {
                return string.Equals(text.item, ((StringCase)obj).item);
            }
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(((Sub)this).item, ((Sub)obj).item);
        }

        /// <summary>
        /// Non-ChoiceSType objects, including null, give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ChoiceSType other = obj as ChoiceSType;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Case holding a string. The DebuggerTypeProxy shows its Item instead of the hidden field.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(StringCaseView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class StringCase : ChoiceSType
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string item;

            internal StringCase(string item)
            {
                this.item = item;
            }

            public string Item
            {
                get { return item; }
            }
        }

        /// <summary>
        /// Case holding a Subject&lt;string&gt;, displayed in the debugger through SubjectCaseView.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(SubjectCaseView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Sub : ChoiceSType
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly MELSALIN.Common.CommonUtil.Subject<string> item;

            internal Sub(MELSALIN.Common.CommonUtil.Subject<string> item)
            {
                this.item = item;
            }

            public MELSALIN.Common.CommonUtil.Subject<string> Item
            {
                get { return item; }
            }
        }

        /// <summary>
        /// Debugger proxy views: each one wraps a case instance and re-exposes its hidden item
        /// field as a browsable Item property.
        /// </summary>
        internal class StringCaseView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal StringCase _obj;

            public StringCaseView(StringCase obj)
            {
                _obj = obj;
            }

            public string Item
            {
                get { return _obj.item; }
            }
        }

        internal class SubjectCaseView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Sub _obj;

            public SubjectCaseView(Sub obj)
            {
                _obj = obj;
            }

            public MELSALIN.Common.CommonUtil.Subject<string> Item
            {
                get { return _obj.item; }
            }
        }
    }

    /// <summary>
    /// Pairs two callbacks that are each given a NumBoxVM. No equality or hashing is defined here,
    /// so instances compare by reference.
    /// </summary>
    [Serializable]
    public sealed class SetVMPrm
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<ModelCommonUtil.NumBoxVM, Unit> setOrdNBox;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal FSharpFunc<ModelCommonUtil.NumBoxVM, Unit> setTrgNBox;

        public FSharpFunc<ModelCommonUtil.NumBoxVM, Unit> SetOrdNBox
        {
            get { return setOrdNBox; }
        }

        public FSharpFunc<ModelCommonUtil.NumBoxVM, Unit> SetTrgNBox
        {
            get { return setTrgNBox; }
        }

        public SetVMPrm(FSharpFunc<ModelCommonUtil.NumBoxVM, Unit> setOrdNBox, FSharpFunc<ModelCommonUtil.NumBoxVM, Unit> setTrgNBox)
        {
            this.setOrdNBox = setOrdNBox;
            this.setTrgNBox = setTrgNBox;
        }

        /// <summary>
        /// F# "%A" formatting of a record holding functions prints the function values, not their
        /// behaviour.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SetVMPrm, string>>(
                new PrintfFormat<FSharpFunc<SetVMPrm, string>, Unit, string, string, SetVMPrm>("%+A")).Invoke(this);
        }
    }
}
