/*
 * Orders, hashes and tests for equality `ChartWrapStyle` values field by field. Ordering is a
 * chain of tie-breakers: `CompareVisibility` looks at the grid flags and margin size, then hands
 * off to `CompareSizes`, `CompareFonts` and `CompareCoordinates`, each returning at the first
 * non-zero result. The With variants walk the same chain with a caller-supplied `IComparer`.
 * `ComputeStyleHash` folds in exactly the fields `AreSettingsEqual` checks. `IsSameVisual` and
 * `IsSameFontAndValues` form a separate equality that skips the axis-enable and border flags and
 * treats two NaNs as equal.
 */
namespace App.Charting
{
    internal static class ChartStyleComparison
    {
        /// <summary>
        /// Added at every step of `CombineHash`, so even a zero value moves the running hash; the
        /// addition is unchecked, so it wraps instead of throwing.
        /// </summary>
        private const int HashSeed = -1640531527;

        /// <summary>
        /// Set to `Solid` by the static constructor.
        /// </summary>
        internal static global::MisaNo.UI.DashStyle DefaultDashStyle;
        /// <summary>
        /// Holds 1.0 once the static constructor has run.
        /// </summary>
        internal static double DefaultLineWidth;
        /// <summary>
        /// Never assigned in this class, so it keeps int's default of 0.
        /// </summary>
        internal static int DefaultOrder;

        /// <summary>
        /// Last link of the ordering chain: compares `xAxisHeightValue`, then `main1SubRatioValue`,
        /// then `fillByArea`. `unitVar` is not read, and callers in the chain pass null. Both
        /// styles are dereferenced directly, so neither may be null.
        /// </summary>
        internal static int CompareCoordinates(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a;
            // The comparer is consulted only in the NaN case below; ordinary doubles never reach
            // it.
            global::System.Collections.IComparer b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            double c = @this.xAxisHeightValue;
            double d = obj.xAxisHeightValue;
            // The three plain tests settle any pair of non-NaN doubles; only when c or d is NaN do
            // all three fail and the comparer decide. Example: 2.5 against 3.0 gives -1 at the
            // first test.
            a = c < d ? -1 : c > d ? 1 : c == d ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(b, c, d);
            int i = a;
            // Any non-zero result is final; only a tie moves on to the next field.
            if (i < 0)
                return i;
            if (i > 0)
                return i;
            b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            c = @this.main1SubRatioValue;
            d = obj.main1SubRatioValue;
            a = c < d ? -1 : c > d ? 1 : c == d ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(b, c, d);
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            bool e = @this.fillByArea;
            bool f = obj.fillByArea;
            // Booleans are mapped to 0 and 1, so false sorts before true: false against true gives
            // -1, true against false gives 1, and equal flags give 0.
            return (e ? 1 : 0) < (f ? 1 : 0) ? -1 : (e ? 1 : 0) > (f ? 1 : 0) ? 1 : 0;
        }
        /// <summary>
        /// Third link: compares `mainXFont`, `subXFont`, `yLabelFontValue` and `yUnitFontValue` in
        /// that order through each font's comparer-aware `CompareTo`, then falls through to
        /// `CompareCoordinates` only when all four tie.
        /// </summary>
        internal static int CompareFonts(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a;
            global::System.Collections.IComparer b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            // The other font is passed as object because this `CompareTo` overload takes an object
            // plus a comparer.
            a = @this.mainXFont.CompareTo((object)obj.mainXFont, b);
            int i = a;
            if (i < 0)
                return i;
            if (i > 0)
                return i;
            b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            a = @this.subXFont.CompareTo((object)obj.subXFont, b);
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            a = @this.yLabelFontValue.CompareTo((object)obj.yLabelFontValue, b);
            int k = a;
            if (k < 0)
                return k;
            if (k > 0)
                return k;
            b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            a = @this.yUnitFontValue.CompareTo((object)obj.yUnitFontValue, b);
            int l = a;
            if (l < 0)
                return l;
            if (l > 0)
                return l;
            return ChartStyleComparison.CompareCoordinates(@this, obj, null);
        }
        /// <summary>
        /// Second link, reached from `CompareVisibility` with n holding the `marginSize` result.
        /// That caller has already returned any negative n, so n arrives as zero or positive. A
        /// positive n is returned at once; a zero means the margins tie, so `rightMarginExtra` and
        /// `yLabelMinWidth` are compared before moving on to `CompareFonts`.
        /// </summary>
        internal static int CompareSizes(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle obj, int n, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int i = n;
            // Example: `marginSize` 4.0 against 2.0 gives n = 1, which is returned unchanged as
            // the final result.
            if (i > 0)
                return i;
            int a;
            global::System.Collections.IComparer b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            double c = @this.rightMarginExtra;
            double d = obj.rightMarginExtra;
            a = c < d ? -1 : c > d ? 1 : c == d ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(b, c, d);
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            c = @this.yLabelMinWidth;
            d = obj.yLabelMinWidth;
            a = c < d ? -1 : c > d ? 1 : c == d ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(b, c, d);
            int k = a;
            if (k < 0)
                return k;
            if (k > 0)
                return k;
            return ChartStyleComparison.CompareFonts(@this, obj, null);
        }
        /// <summary>
        /// Entry point of the ordering: `xGridDrawn`, then `yGridDrawn`, then `marginSize`, then
        /// the rest of the chain. `xAxisEnables`, `yAxisEnabled` and `borderDrawn` take no part, so
        /// two styles differing only there compare as 0.
        /// </summary>
        internal static int CompareVisibility(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a;
            bool c = @this.xGridDrawn;
            bool d = obj.xGridDrawn;
            // Example: `xGridDrawn` false against true gives -1, so a style without the x grid
            // sorts first.
            a = (c ? 1 : 0) < (d ? 1 : 0) ? -1 : (c ? 1 : 0) > (d ? 1 : 0) ? 1 : 0;
            int i = a;
            if (i < 0)
                return i;
            if (i > 0)
                return i;
            c = @this.yGridDrawn;
            d = obj.yGridDrawn;
            a = (c ? 1 : 0) < (d ? 1 : 0) ? -1 : (c ? 1 : 0) > (d ? 1 : 0) ? 1 : 0;
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            global::System.Collections.IComparer b = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
            double e = @this.marginSize;
            double f = obj.marginSize;
            // The `marginSize` result is split: a negative code returns here, while zero or
            // positive goes to `CompareSizes`. That method returns a positive code itself and
            // continues down the chain only on zero.
            int code = e < f ? -1 : e > f ? 1 : e == f ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(b, e, f);
            if (code < 0)
                return code;
            return ChartStyleComparison.CompareSizes(@this, obj, code, null);
        }
        /// <summary>
        /// Same steps and order as `CompareCoordinates`, but the NaN fallback uses the caller's
        /// comp instead of the F# `GenericComparer`.
        /// </summary>
        internal static int CompareCoordinatesWith(global::System.Collections.IComparer comp, global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle objTemp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a;
            double b = @this.xAxisHeightValue;
            double c = objTemp.xAxisHeightValue;
            a = b < c ? -1 : b > c ? 1 : b == c ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, b, c);
            int i = a;
            if (i < 0)
                return i;
            if (i > 0)
                return i;
            b = @this.main1SubRatioValue;
            c = objTemp.main1SubRatioValue;
            a = b < c ? -1 : b > c ? 1 : b == c ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, b, c);
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            bool d = @this.fillByArea;
            bool e = objTemp.fillByArea;
            return (d ? 1 : 0) < (e ? 1 : 0) ? -1 : (d ? 1 : 0) > (e ? 1 : 0) ? 1 : 0;
        }
        /// <summary>
        /// Same field order as `CompareFonts`, passing comp into each font's `CompareTo` and on to
        /// `CompareCoordinatesWith` when all four fonts tie.
        /// </summary>
        internal static int CompareFontsWith(global::System.Collections.IComparer comp, global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle objTemp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a;
            a = @this.mainXFont.CompareTo((object)objTemp.mainXFont, comp);
            int i = a;
            if (i < 0)
                return i;
            if (i > 0)
                return i;
            a = @this.subXFont.CompareTo((object)objTemp.subXFont, comp);
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            a = @this.yLabelFontValue.CompareTo((object)objTemp.yLabelFontValue, comp);
            int k = a;
            if (k < 0)
                return k;
            if (k > 0)
                return k;
            a = @this.yUnitFontValue.CompareTo((object)objTemp.yUnitFontValue, comp);
            int l = a;
            if (l < 0)
                return l;
            if (l > 0)
                return l;
            return ChartStyleComparison.CompareCoordinatesWith(comp, @this, objTemp, null);
        }
        /// <summary>
        /// Same as `CompareSizes` with comp threaded through; n is the `marginSize` result from
        /// `CompareVisibilityWith` and is therefore zero or positive.
        /// </summary>
        internal static int CompareSizesWith(global::System.Collections.IComparer comp, global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle objTemp, int n, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int i = n;
            if (i > 0)
                return i;
            int a;
            double b = @this.rightMarginExtra;
            double c = objTemp.rightMarginExtra;
            a = b < c ? -1 : b > c ? 1 : b == c ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, b, c);
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            b = @this.yLabelMinWidth;
            c = objTemp.yLabelMinWidth;
            a = b < c ? -1 : b > c ? 1 : b == c ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, b, c);
            int k = a;
            if (k < 0)
                return k;
            if (k > 0)
                return k;
            return ChartStyleComparison.CompareFontsWith(comp, @this, objTemp, null);
        }
        /// <summary>
        /// Entry point of the comparer-aware chain. It visits fields in the same order as
        /// `CompareVisibility`, so the two entry points can differ only where comp is used: NaN
        /// doubles and the fonts.
        /// </summary>
        internal static int CompareVisibilityWith(global::System.Collections.IComparer comp, global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle objTemp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a;
            bool b = @this.xGridDrawn;
            bool c = objTemp.xGridDrawn;
            a = (b ? 1 : 0) < (c ? 1 : 0) ? -1 : (b ? 1 : 0) > (c ? 1 : 0) ? 1 : 0;
            int i = a;
            if (i < 0)
                return i;
            if (i > 0)
                return i;
            b = @this.yGridDrawn;
            c = objTemp.yGridDrawn;
            a = (b ? 1 : 0) < (c ? 1 : 0) ? -1 : (b ? 1 : 0) > (c ? 1 : 0) ? 1 : 0;
            int j = a;
            if (j < 0)
                return j;
            if (j > 0)
                return j;
            double d = @this.marginSize;
            double e = objTemp.marginSize;
            // As in `CompareVisibility`, only a negative code returns here; zero or positive is
            // handed to `CompareSizesWith`.
            int code = d < e ? -1 : d > e ? 1 : d == e ? 0 : global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, d, e);
            if (code < 0)
                return code;
            return ChartStyleComparison.CompareSizesWith(comp, @this, objTemp, code, null);
        }
        /// <summary>
        /// Builds the hash by folding one field at a time through `CombineHash`, starting from 0.
        /// Doubles and fonts are hashed through comp, and bools contribute 1 or 0. Each step shifts
        /// the running hash before adding, so reordering these lines changes every resulting hash.
        /// </summary>
        internal static int ComputeStyleHash(global::System.Collections.IEqualityComparer comp, global::Trading.Chart.Proto.ChartWrapStyle @this, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            int a = 0;
            // Example: from a = 0 with `fillByArea` true, CombineHash(0, 1) is HashSeed + 1 + 0 +
            // 0, which is -1640531526.
            a = CombineHash(a, @this.fillByArea ? 1 : 0);
            a = CombineHash(a, global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.main1SubRatioValue));
            a = CombineHash(a, global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.xAxisHeightValue));
            a = CombineHash(a, @this.yUnitFontValue.GetHashCode(comp));
            a = CombineHash(a, @this.yLabelFontValue.GetHashCode(comp));
            a = CombineHash(a, @this.subXFont.GetHashCode(comp));
            a = CombineHash(a, @this.mainXFont.GetHashCode(comp));
            a = CombineHash(a, global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.yLabelMinWidth));
            a = CombineHash(a, global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.rightMarginExtra));
            a = CombineHash(a, global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.marginSize));
            a = CombineHash(a, @this.yGridDrawn ? 1 : 0);
            a = CombineHash(a, @this.xGridDrawn ? 1 : 0);
            a = CombineHash(a, @this.borderDrawn ? 1 : 0);
            a = CombineHash(a, @this.yAxisEnabled ? 1 : 0);

            global::System.Tuple<bool, bool> tupledArg = @this.xAxisEnables;
            int first = tupledArg.Item1 ? 1 : 0;
            int second = tupledArg.Item2 ? 1 : 0;
            // The pair is packed into one value as first times 33, xor second. That gives 0 for
            // (false,false), 1 for (false,true), 33 for (true,false) and 32 for (true,true), so
            // the four pairs stay distinct.
            a = CombineHash(a, unchecked(((first << 5) + first) ^ second));
            return a;
        }
        /// <summary>
        /// Mixes one value into the running hash by adding the hash shifted left 6, the hash
        /// shifted right 2 (arithmetic, so a negative hash stays negative), the value and the seed,
        /// wrapping on overflow. Example: hash 1 and value 0 give HashSeed + 64 + 0 + 0.
        /// </summary>
        private static int CombineHash(int hash, int value)
        {
            return unchecked(HashSeed + (value + ((hash << 6) + (hash >> 2))));
        }
        /// <summary>
        /// Tail of `AreSettingsEqual`: the fonts are compared through their comparer-aware
        /// `Equals`, then the two doubles and `fillByArea`. The doubles use ==, so a NaN in either
        /// field gives false even when both sides hold NaN, unlike `IsSameNumber`.
        /// </summary>
        internal static bool AreFontsAndValuesEqual(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle that, global::System.Collections.IEqualityComparer comp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            if (!@this.mainXFont.Equals((object)that.mainXFont, comp))
                return false;
            if (!@this.subXFont.Equals((object)that.subXFont, comp))
                return false;
            if (!@this.yLabelFontValue.Equals((object)that.yLabelFontValue, comp))
                return false;
            if (!@this.yUnitFontValue.Equals((object)that.yUnitFontValue, comp))
                return false;
            if (!(@this.xAxisHeightValue == that.xAxisHeightValue))
                return false;
            if (!(@this.main1SubRatioValue == that.main1SubRatioValue))
                return false;
            return @this.fillByArea == that.fillByArea;
        }
        /// <summary>
        /// Equality over the same fields `ComputeStyleHash` reads, returning false at the first
        /// mismatch: axis flags, border and grid flags, margin and width doubles, then
        /// `AreFontsAndValuesEqual`.
        /// </summary>
        internal static bool AreSettingsEqual(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle that, global::System.Collections.IEqualityComparer comp, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            global::System.Tuple<bool, bool> tupledArg = @this.xAxisEnables;
            global::System.Tuple<bool, bool> tupledArg1 = that.xAxisEnables;

            // Both tuple items must match one for one; (true,false) against (false,true) fails on
            // `Item1`.
            bool pattern_matching_result = tupledArg.Item1 == tupledArg1.Item1 && tupledArg.Item2 == tupledArg1.Item2;
            if (!pattern_matching_result)
                return false;
            if (!(@this.yAxisEnabled == that.yAxisEnabled))
                return false;
            if (!(@this.borderDrawn == that.borderDrawn))
                return false;
            if (!(@this.xGridDrawn == that.xGridDrawn))
                return false;
            if (!(@this.yGridDrawn == that.yGridDrawn))
                return false;
            if (!(@this.marginSize == that.marginSize))
                return false;
            if (!(@this.rightMarginExtra == that.rightMarginExtra))
                return false;
            if (!(@this.yLabelMinWidth == that.yLabelMinWidth))
                return false;
            return ChartStyleComparison.AreFontsAndValuesEqual(@this, that, comp, null);
        }
        /// <summary>
        /// Font and value part of `IsSameVisual`. Fonts go through their one-argument `Equals` with
        /// no comparer, and doubles go through `IsSameNumber`, so two NaNs count as equal.
        /// </summary>
        internal static bool IsSameFontAndValues(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            if (!@this.mainXFont.Equals(obj.mainXFont))
                return false;
            if (!@this.subXFont.Equals(obj.subXFont))
                return false;
            if (!@this.yLabelFontValue.Equals(obj.yLabelFontValue))
                return false;
            if (!@this.yUnitFontValue.Equals(obj.yUnitFontValue))
                return false;
            if (!IsSameNumber(@this.xAxisHeightValue, obj.xAxisHeightValue))
                return false;
            if (!IsSameNumber(@this.main1SubRatioValue, obj.main1SubRatioValue))
                return false;
            return @this.fillByArea == obj.fillByArea;
        }
        /// <summary>
        /// Looser equality than `AreSettingsEqual`: it checks the grid flags, the three size
        /// doubles, then fonts and values. It never looks at `xAxisEnables`, `yAxisEnabled` or
        /// `borderDrawn`, so styles differing only there count as the same.
        /// </summary>
        internal static bool IsSameVisual(global::Trading.Chart.Proto.ChartWrapStyle @this, global::Trading.Chart.Proto.ChartWrapStyle obj, global::Microsoft.FSharp.Core.Unit unitVar)
        {
            if (!(@this.xGridDrawn == obj.xGridDrawn))
                return false;
            if (!(@this.yGridDrawn == obj.yGridDrawn))
                return false;
            if (!IsSameNumber(@this.marginSize, obj.marginSize))
                return false;
            if (!IsSameNumber(@this.rightMarginExtra, obj.rightMarginExtra))
                return false;
            if (!IsSameNumber(@this.yLabelMinWidth, obj.yLabelMinWidth))
                return false;
            return ChartStyleComparison.IsSameFontAndValues(@this, obj, null);
        }
        /// <summary>
        /// Double equality that treats NaN as equal to NaN. a0 != a0 is true only for NaN, and !(b0
        /// == b0) likewise, so `bothNaN` holds only when both are NaN; otherwise plain == decides,
        /// which also makes 0.0 and -0.0 equal.
        /// </summary>
        private static bool IsSameNumber(double a0, double b0)
        {
            bool bothNaN = a0 != a0 && !(b0 == b0);
            return bothNaN || a0 == b0;
        }
        /// <summary>
        /// Runs once before the class is first used, setting the dash style and line width;
        /// `DefaultOrder` is left at 0.
        /// </summary>
        static ChartStyleComparison()
        {
            ChartStyleComparison.DefaultDashStyle = global::MisaNo.UI.DashStyle.Solid;
            ChartStyleComparison.DefaultLineWidth = 1.0;
        }
    }
}
