/*
 * Defines three record-style types for trading data: a stock position (PosStock), an order
 * (Ordering) and a position summary (PosSum). Each is filled once through its constructor and
 * exposed through read-only getters. Each gives F#-style equality, hashing and ordering:
 * comparisons check key fields in a fixed order using ordinal string comparison and underlying
 * enum values. PosStock and Ordering hand their remaining ordering, and their hashing and some
 * equality, to ComparisonHelpers, while PosSum does its own equality and hashing. Equals and
 * GetHashCode must cover the same fields, so a field added to one must be added to the other.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using MELSALIN.Model.BaseDef;
using Trading.Orders;

namespace MELSALIN.Model.CommonType
{
    // Common type and function
    [Serializable]
    public sealed class PosStock : IEquatable<PosStock>, IStructuralEquatable, IComparable<PosStock>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The constructor fills these fields and the getters below read them. There is no public
        /// setter, so outside code sees them only through the getters.
        /// </summary>
        internal string positionId;
        internal string fundType;
        internal string fundTypeName;
        internal string fundTypeNameShort;
        internal decimal price;
        internal decimal leavesQty;
        internal decimal holdQty;
        internal decimal sellableQty;

        public string ID
        {
            get { return positionId; }
        }

        public string FundType
        {
            get { return fundType; }
        }

        public string FundTypeName
        {
            get { return fundTypeName; }
        }

        public string FundTypeNameShort
        {
            get { return fundTypeNameShort; }
        }

        public decimal Price
        {
            get { return price; }
        }

        public decimal LeavesQty
        {
            get { return leavesQty; }
        }

        public decimal HoldQty
        {
            get { return holdQty; }
        }

        public decimal SellableQty
        {
            get { return sellableQty; }
        }

        /// <summary>
        /// Stores every argument as given without validation, so null strings and zero or negative
        /// quantities are accepted.
        /// </summary>
        public PosStock(string iD, string fundType, string fundTypeName, string fundTypeNameShort, decimal price, decimal leavesQty, decimal holdQty, decimal sellableQty)
        {
            positionId = iD;
            this.fundType = fundType;
            this.fundTypeName = fundTypeName;
            this.fundTypeNameShort = fundTypeNameShort;
            this.price = price;
            this.leavesQty = leavesQty;
            this.holdQty = holdQty;
            this.sellableQty = sellableQty;
        }

        /// <summary>
        /// Builds an F# printf formatter for "%+A" and applies it to this instance, so the text
        /// comes from F#'s structured printing rather than a hand-written layout.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<PosStock, string>, Unit, string, string, PosStock>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by positionId, then fundType, then fundTypeName, using string.CompareOrdinal,
        /// which compares UTF-16 code units and puts null before any string. For example, "A10"
        /// sorts before "A9" because '1' is below '9'. Only when all three tie does
        /// ComparisonHelpers.ComparePosStock decide. A null argument returns 1, so this instance
        /// sorts after null.
        /// </summary>
        public int CompareTo(PosStock obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(positionId, obj.positionId);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(fundType, obj.fundType);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(fundTypeName, obj.fundTypeName);
            if (result != 0)
            {
                return result;
            }
            return ComparisonHelpers.ComparePosStock(this, obj, null);
        }

        /// <summary>
        /// Casts without a type check: an argument of another type throws InvalidCastException,
        /// while null casts to a null PosStock and returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((PosStock)obj);
        }

        /// <summary>
        /// Takes the same three ordinal steps as CompareTo(PosStock) but ends in
        /// ComparisonHelpers.ComparePosStockDirect, so the two overloads agree only as far as those
        /// helpers do.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            PosStock other = (PosStock)obj;
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(positionId, other.positionId);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(fundType, other.fundType);
            if (result != 0)
            {
                return result;
            }
            result = string.CompareOrdinal(fundTypeName, other.fundTypeName);
            if (result != 0)
            {
                return result;
            }
            return ComparisonHelpers.ComparePosStockDirect(this, other, null);
        }

        /// <summary>
        /// The hash is computed entirely by ComparisonHelpers.HashPosStock with the supplied
        /// comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return ComparisonHelpers.HashPosStock(comp, this, null);
        }

        /// <summary>
        /// Routes through F#'s generic equality comparer so the plain hash matches the
        /// IStructuralEquatable overload.
        /// </summary>
        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Passes the raw object, uncast, to ComparisonHelpers.EqualPosStock, so type and null
        /// checks are left to that helper.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            return ComparisonHelpers.EqualPosStock(this, obj, null);
        }

        /// <summary>
        /// Compares field by field and stops at the first mismatch. Strings use ordinal,
        /// case-sensitive string.Equals, where two nulls count as equal. Decimals compare by
        /// numeric value, so 1.0m equals 1.00m.
        /// </summary>
        public bool Equals(PosStock obj)
        {
            if (obj == null)
            {
                return false;
            }
            return string.Equals(positionId, obj.positionId)
                && string.Equals(fundType, obj.fundType)
                && string.Equals(fundTypeName, obj.fundTypeName)
                && string.Equals(fundTypeNameShort, obj.fundTypeNameShort)
                && price == obj.price
                && leavesQty == obj.leavesQty
                && holdQty == obj.holdQty
                && sellableQty == obj.sellableQty;
        }

        /// <summary>
        /// The as-cast turns null or any other type into false instead of throwing.
        /// </summary>
        public override bool Equals(object obj)
        {
            PosStock other = obj as PosStock;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }

    [Serializable]
    public sealed class Ordering : IEquatable<Ordering>, IStructuralEquatable, IComparable<Ordering>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The order's fields, filled by the constructor and read through the getters.
        /// </summary>
        internal string orderId;
        internal AccountType accountType;
        internal CashMrgn cashMargin;
        internal MarginTerm marginType;
        internal Side side;
        internal PriceT priceType;
        internal decimal orderPrice;
        internal decimal orderQty;
        internal bool isActive;

        public string Id
        {
            get { return orderId; }
        }

        public AccountType AccT
        {
            get { return accountType; }
        }

        public CashMrgn CashMrgn
        {
            get { return cashMargin; }
        }

        public MarginTerm MrgnTT
        {
            get { return marginType; }
        }

        public Side Side
        {
            get { return side; }
        }

        public PriceT PriceType
        {
            get { return priceType; }
        }

        public decimal OrderPrice
        {
            get { return orderPrice; }
        }

        public decimal OrderQty
        {
            get { return orderQty; }
        }

        public bool IsActive
        {
            get { return isActive; }
        }

        /// <summary>
        /// Stores each argument unchanged, with no checks on quantity, price or id.
        /// </summary>
        public Ordering(string id, AccountType accT, CashMrgn cashMrgn, MarginTerm mrgnTT, Side side, PriceT priceType, decimal orderPrice, decimal orderQty, bool isActive)
        {
            orderId = id;
            accountType = accT;
            cashMargin = cashMrgn;
            marginType = mrgnTT;
            this.side = side;
            this.priceType = priceType;
            this.orderPrice = orderPrice;
            this.orderQty = orderQty;
            this.isActive = isActive;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<Ordering, string>, Unit, string, string, Ordering>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders first by orderId, ordinally, then by the underlying values of accountType. If
        /// this account value is lower, accountResult is -1 and is returned at once. A result of 0
        /// or 1 is not returned here. Instead it goes, with both records, to
        /// ComparisonHelpers.CompareOrderingMargins, which produces the final value.
        /// </summary>
        public int CompareTo(Ordering obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(orderId, obj.orderId);
            if (result != 0)
            {
                return result;
            }
            int accountResult = accountType < obj.accountType ? -1 : (accountType > obj.accountType ? 1 : 0);
            if (accountResult < 0)
            {
                return accountResult;
            }
            return ComparisonHelpers.CompareOrderingMargins(this, obj, accountResult, null);
        }

        /// <summary>
        /// A non-Ordering argument throws InvalidCastException; null returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((Ordering)obj);
        }

        /// <summary>
        /// Only orderId is compared here; every later step is left to
        /// ComparisonHelpers.CompareOrderingDirect.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Ordering other = (Ordering)obj;
            if (other == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(orderId, other.orderId);
            if (result != 0)
            {
                return result;
            }
            return ComparisonHelpers.CompareOrderingDirect(this, other, null);
        }

        /// <summary>
        /// The hash is computed entirely by ComparisonHelpers.HashOrdering with the supplied
        /// comparer.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return ComparisonHelpers.HashOrdering(comp, this, null);
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Null or another type yields false before the helper is reached, so
        /// ComparisonHelpers.EqualOrderingDirect only ever receives two non-null records from here.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            Ordering other = obj as Ordering;
            if (other != null)
            {
                return ComparisonHelpers.EqualOrderingDirect(this, other, null);
            }
            return false;
        }

        /// <summary>
        /// Passes obj to ComparisonHelpers.EqualOrdering with no null check, so a null argument is
        /// handled by that helper.
        /// </summary>
        public bool Equals(Ordering obj)
        {
            return ComparisonHelpers.EqualOrdering(this, obj, null);
        }

        /// <summary>
        /// The as-cast turns null or any other type into false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Ordering other = obj as Ordering;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }

    [Serializable]
    // The F# record's mapping, which %A (ToString) reads; without it %A falls back to ToString, over and over.
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PosSum : IEquatable<PosSum>, IStructuralEquatable, IComparable<PosSum>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The summary's seven fields, in the same order as the constructor parameters and the
        /// mapping indexes 0 to 6 below.
        /// </summary>
        internal AccountType accountType;
        internal Side side;
        internal MarginTerm marginType;
        internal decimal leavesQty;
        internal decimal holdQty;
        internal decimal totalPositionVal;
        internal decimal dispAvg;

        /// <summary>
        /// F# reflection reads the index to order the record's fields, for example when %A prints
        /// them. Indexes must stay 0 to 6 in field order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public AccountType AccT
        {
            get { return accountType; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public Side Side
        {
            get { return side; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public MarginTerm MrgnTT
        {
            get { return marginType; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public decimal LeavesQty
        {
            get { return leavesQty; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public decimal HoldQty
        {
            get { return holdQty; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public decimal TotalPositionVal
        {
            get { return totalPositionVal; }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public decimal DispAvg
        {
            get { return dispAvg; }
        }

        /// <summary>
        /// Stores all seven values as given; nothing recomputes dispAvg or totalPositionVal from
        /// the quantities.
        /// </summary>
        public PosSum(AccountType accT, Side side, MarginTerm mrgnTT, decimal leavesQty, decimal holdQty, decimal totalPositionVal, decimal dispAvg)
        {
            accountType = accT;
            this.side = side;
            marginType = mrgnTT;
            this.leavesQty = leavesQty;
            this.holdQty = holdQty;
            this.totalPositionVal = totalPositionVal;
            this.dispAvg = dispAvg;
        }

        /// <summary>
        /// Renders the record with F#'s "%+A" structured printer, which relies on the mapping
        /// attributes above.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<PosSum, string>, Unit, string, string, PosSum>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by the underlying value of accountType, then of side, and leaves the rest to
        /// ComparisonHelpers.ComparePosSum. For example, with equal accounts and side values 1 and
        /// 2, the method returns -1 without calling the helper.
        /// </summary>
        public int CompareTo(PosSum obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = accountType < obj.accountType ? -1 : (accountType > obj.accountType ? 1 : 0);
            if (result != 0)
            {
                return result;
            }
            result = side < obj.side ? -1 : (side > obj.side ? 1 : 0);
            if (result != 0)
            {
                return result;
            }
            return ComparisonHelpers.ComparePosSum(this, obj, null);
        }

        public int CompareTo(object obj)
        {
            return CompareTo((PosSum)obj);
        }

        /// <summary>
        /// Uses the same two enum steps as CompareTo(PosSum) but finishes with
        /// ComparisonHelpers.ComparePosSumDirect. A non-PosSum argument throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            PosSum other = (PosSum)obj;
            if (other == null)
            {
                return 1;
            }
            int result = accountType < other.accountType ? -1 : (accountType > other.accountType ? 1 : 0);
            if (result != 0)
            {
                return result;
            }
            result = side < other.side ? -1 : (side > other.side ? 1 : 0);
            if (result != 0)
            {
                return result;
            }
            return ComparisonHelpers.ComparePosSumDirect(this, other, null);
        }

        /// <summary>
        /// Folds all seven fields into one int, from the last field back to the first. Each step
        /// adds the field's hash and the running hash shifted left 6 and right 2 to a fixed
        /// constant. Starting from 0, the first step gives the constant plus dispAvg's hash. Since
        /// every step reuses the running hash, the field order changes the result. Decimals are
        /// hashed through the supplied comparer, and enums use their underlying int.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            // The sums routinely pass int range; unchecked keeps them wrapping instead of throwing
            // if the build enables overflow checking.
            unchecked
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, dispAvg) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, totalPositionVal) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, holdQty) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<decimal>(comp, leavesQty) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((int)marginType + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((int)side + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + ((int)accountType + ((hash << 6) + (hash >> 2)));
                return hash;
            }
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Applies the same seven-field test as Equals(PosSum), after an as-cast that turns null or
        /// another type into false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            PosSum other = obj as PosSum;
            if (other == null)
            {
                return false;
            }
            return accountType == other.accountType
                && side == other.side
                && marginType == other.marginType
                && leavesQty == other.leavesQty
                && holdQty == other.holdQty
                && totalPositionVal == other.totalPositionVal
                && dispAvg == other.dispAvg;
        }

        /// <summary>
        /// Compares exactly the seven fields the hash mixes, so records that compare equal also
        /// hash equal. Decimals compare by value, so 5m equals 5.00m.
        /// </summary>
        public bool Equals(PosSum obj)
        {
            if (obj == null)
            {
                return false;
            }
            return accountType == obj.accountType
                && side == obj.side
                && marginType == obj.marginType
                && leavesQty == obj.leavesQty
                && holdQty == obj.holdQty
                && totalPositionVal == obj.totalPositionVal
                && dispAvg == obj.dispAvg;
        }

        /// <summary>
        /// The as-cast turns null or another type into false before any field is read.
        /// </summary>
        public override bool Equals(object obj)
        {
            PosSum other = obj as PosSum;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
