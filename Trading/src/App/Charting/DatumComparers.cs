/*
 * Orders, compares and hashes ChDatum and TickDatum values field by field for F# structural
 * comparison and equality. ChDatum ordering runs as a chain. The full step checks open, high and
 * low, then hands off to the middle step for close and volume. The middle step hands off to the
 * tail step for vwap and the two margin fields. The parameterless entry points start the chain
 * with LanguagePrimitives.GenericComparer. Equality comes in a form where NaN matches NaN and a
 * form using plain ==, and hashing folds the fields through one shared mixing step.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using Trading.SeriesData;

namespace App.Charting
{
    /// <summary>
    /// Structural comparison, equality and hashing of chart and tick datums.
    /// </summary>
    internal static class DatumComparers
    {
        /// <summary>
        /// Returns -1, 1 or 0 from the plain operators; the last call is reached only when a NaN
        /// made all three tests false, so how NaN orders is left to the supplied comparer.
        /// </summary>
        private static int CompareDouble(IComparer comp, double x, double y)
        {
            if (x < y) return -1;
            if (x > y) return 1;
            if (x == y) return 0;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, x, y);
        }

        /// <summary>
        /// Equality where two NaN values count as equal.
        /// </summary>
        private static bool DoubleEqualsER(double x, double y)
        {
            return (double.IsNaN(x) && double.IsNaN(y)) || x == y;
        }

        /// <summary>
        /// Mixes the running hash with the next field hash in unchecked int arithmetic, where hash
        /// &gt;&gt; 2 keeps the sign. Example: hash 0 and value 5 give -1640531527 + 5 =
        /// -1640531522.
        /// </summary>
        private static int CombineHash(int hash, int value)
        {
            return -1640531527 + (value + ((hash << 6) + (hash >> 2)));
        }

        /// <summary>
        /// Each entry point starts its chain with LanguagePrimitives.GenericComparer.
        /// </summary>
        internal static int CompareChDatumTail(ChDatum @this, ChDatum obj, Unit unitVar)
        {
            return CompareChDatumTailWith(LanguagePrimitives.GenericComparer, @this, obj, null);
        }

        internal static int CompareChDatumMiddle(ChDatum @this, ChDatum obj, int n, Unit unitVar)
        {
            return CompareChDatumMiddleWith(LanguagePrimitives.GenericComparer, @this, obj, n, null);
        }

        internal static int CompareChDatumFull(ChDatum @this, ChDatum obj, Unit unitVar)
        {
            return CompareChDatumFullWith(LanguagePrimitives.GenericComparer, @this, obj, null);
        }

        internal static int CompareChDatumTailWith(IComparer comp, ChDatum @this, ChDatum objTemp, Unit unitVar)
        {
            int result = CompareDouble(comp, @this.vwap, objTemp.vwap);
            if (result != 0) return result;
            result = CompareDouble(comp, @this.marginBuying, objTemp.marginBuying);
            if (result != 0) return result;
            return CompareDouble(comp, @this.marginSelling, objTemp.marginSelling);
        }

        /// <summary>
        /// n carries an earlier result: a positive n is returned at once, while 0 or a negative n
        /// lets close, volume and then the tail fields decide.
        /// </summary>
        internal static int CompareChDatumMiddleWith(IComparer comp, ChDatum @this, ChDatum objTemp, int n, Unit unitVar)
        {
            if (n > 0) return n;
            int result = CompareDouble(comp, @this.close, objTemp.close);
            if (result != 0) return result;
            result = CompareDouble(comp, @this.volume, objTemp.volume);
            if (result != 0) return result;
            return CompareChDatumTailWith(comp, @this, objTemp, null);
        }

        /// <summary>
        /// Only a negative low result returns here; a positive one reaches the middle step as n and
        /// comes straight back, and 0 goes on to close. Example: equal open and high with lows 2.0
        /// and 1.0 give 1, returned through the middle step.
        /// </summary>
        internal static int CompareChDatumFullWith(IComparer comp, ChDatum @this, ChDatum objTemp, Unit unitVar)
        {
            int result = CompareDouble(comp, @this.open, objTemp.open);
            if (result != 0) return result;
            result = CompareDouble(comp, @this.high, objTemp.high);
            if (result != 0) return result;
            result = CompareDouble(comp, @this.low, objTemp.low);
            if (result < 0) return result;
            return CompareChDatumMiddleWith(comp, @this, objTemp, result, null);
        }

        /// <summary>
        /// Folds the doubles in reverse of the comparison order, then datumType and both DateTime
        /// fields, which none of the compare methods read; the result depends on the call order, so
        /// reordering the calls changes every hash.
        /// </summary>
        internal static int ChDatumHashCode(IEqualityComparer comp, ChDatum @this, Unit unitVar)
        {
            int hash = 0;
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.marginSelling));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.marginBuying));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.vwap));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.volume));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.close));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.low));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.high));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.open));
            hash = CombineHash(hash, (int)@this.datumType);
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, @this.realTime));
            hash = CombineHash(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, @this.datumTime));
            return hash;
        }

        /// <summary>
        /// Uses plain ==, so a NaN in any field makes the datums unequal, unlike the NaN-tolerant
        /// checks below; it checks datumType but not the DateTime fields.
        /// </summary>
        internal static bool ChDatumValuesEqual(ChDatum @this, ChDatum that, Unit unitVar)
        {
            return @this.datumType == that.datumType
                && @this.open == that.open
                && @this.high == that.high
                && @this.low == that.low
                && @this.close == that.close
                && @this.volume == that.volume
                && @this.vwap == that.vwap
                && @this.marginBuying == that.marginBuying
                && @this.marginSelling == that.marginSelling;
        }

        /// <summary>
        /// Unlike the compare tail, this tail also covers volume.
        /// </summary>
        internal static bool ChDatumTailEquals(ChDatum @this, ChDatum obj, Unit unitVar)
        {
            return DoubleEqualsER(@this.volume, obj.volume)
                && DoubleEqualsER(@this.vwap, obj.vwap)
                && DoubleEqualsER(@this.marginBuying, obj.marginBuying)
                && DoubleEqualsER(@this.marginSelling, obj.marginSelling);
        }

        /// <summary>
        /// Checks the four price fields, then the tail, and ignores datumType and both DateTime
        /// fields.
        /// </summary>
        internal static bool ChDatumFullEquals(ChDatum @this, ChDatum obj, Unit unitVar)
        {
            return DoubleEqualsER(@this.open, obj.open)
                && DoubleEqualsER(@this.high, obj.high)
                && DoubleEqualsER(@this.low, obj.low)
                && DoubleEqualsER(@this.close, obj.close)
                && ChDatumTailEquals(@this, obj, null);
        }

        internal static int CompareTickDatum(TickDatum @this, TickDatum obj, Unit unitVar)
        {
            return CompareTickDatumWith(LanguagePrimitives.GenericComparer, @this, obj, null);
        }

        /// <summary>
        /// Orders by price, then volume, then vwap; datumType and realTime take no part in
        /// ordering.
        /// </summary>
        internal static int CompareTickDatumWith(IComparer comp, TickDatum @this, TickDatum objTemp, Unit unitVar)
        {
            int result = CompareDouble(comp, @this.price, objTemp.price);
            if (result != 0) return result;
            result = CompareDouble(comp, @this.volume, objTemp.volume);
            if (result != 0) return result;
            return CompareDouble(comp, @this.vwap, objTemp.vwap);
        }

        /// <summary>
        /// Stricter than ordering: realTime and datumType must also match, while NaN in price,
        /// volume or vwap matches NaN.
        /// </summary>
        internal static bool TickDatumEquals(TickDatum @this, TickDatum obj, Unit unitVar)
        {
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime>(@this.realTime, obj.realTime)
                && @this.datumType == obj.datumType
                && DoubleEqualsER(@this.price, obj.price)
                && DoubleEqualsER(@this.volume, obj.volume)
                && DoubleEqualsER(@this.vwap, obj.vwap);
        }
    }
}
