/*
 * Provides ordering and equality for the UI values Color, Rect and Font. Each method compares
 * fields in a fixed order and returns as soon as one field differs. The trailing Unit parameters
 * are never read. Color fields go through CompareBytes, so color results are always -1, 0 or 1.
 * Float fields go through CompareFloats, which uses ordinary operators and falls back to an F#
 * comparer only when a NaN makes all three tests false. The methods ending in With take that
 * comparer from the caller, and the others use LanguagePrimitives.GenericComparer.
 */
using System.Collections;
using Microsoft.FSharp.Core;

namespace MELSALIN.Common.UI
{
    internal static class UiComparison
    {
        /// <summary>
        /// Lexicographic on R, G, B, then A. For example, (10,20,30,255) against (10,25,0,0) has
        /// equal R, then 20 &lt; 25 gives -1, and blue and alpha are never read.
        /// </summary>
        internal static int CompareColor(Color @this, Color obj, Unit unitVar)
        {
            int result = CompareBytes(@this.R, obj.R);
            if (result < 0) return result;
            if (result > 0) return result;

            int green = CompareBytes(@this.G, obj.G);
            if (green < 0) return green;
            if (green > 0) return green;

            int blue = CompareBytes(@this.B, obj.B);
            if (blue < 0) return blue;
            if (blue > 0) return blue;

            return CompareBytes(@this.A, obj.A);
        }

        /// <summary>
        /// Same field order and same results as CompareColor.
        /// </summary>
        internal static int CompareColorObject(Color @this, Color objTemp, Unit unitVar)
        {
            int result = CompareBytes(@this.R, objTemp.R);
            if (result < 0) return result;
            if (result > 0) return result;

            int green = CompareBytes(@this.G, objTemp.G);
            if (green < 0) return green;
            if (green > 0) return green;

            int blue = CompareBytes(@this.B, objTemp.B);
            if (blue < 0) return blue;
            if (blue > 0) return blue;

            return CompareBytes(@this.A, objTemp.A);
        }

        /// <summary>
        /// Orders by Left, then Top, then Width, then Height, the fields EqualsRect compares.
        /// </summary>
        internal static int CompareRect(Rect @this, Rect obj, Unit unitVar)
        {
            // The comparer is re-read before each field but is consulted only when a field
            // comparison involves NaN.
            IComparer comp = LanguagePrimitives.GenericComparer;
            int result = CompareFloats(comp, @this.Left, obj.Left);
            if (result < 0) return result;
            if (result > 0) return result;

            comp = LanguagePrimitives.GenericComparer;
            result = CompareFloats(comp, @this.Top, obj.Top);
            if (result < 0) return result;
            if (result > 0) return result;

            comp = LanguagePrimitives.GenericComparer;
            int second = CompareFloats(comp, @this.Width, obj.Width);
            if (second < 0) return second;
            if (second > 0) return second;

            comp = LanguagePrimitives.GenericComparer;
            return CompareFloats(comp, @this.Height, obj.Height);
        }

        /// <summary>
        /// Same ordering as CompareRect, but with the caller's comparer, which affects the result
        /// only when a field comparison involves NaN.
        /// </summary>
        internal static int CompareRectWith(IComparer comp, Rect @this, Rect objTemp, Unit unitVar)
        {
            int result = CompareFloats(comp, @this.Left, objTemp.Left);
            if (result < 0) return result;
            if (result > 0) return result;

            result = CompareFloats(comp, @this.Top, objTemp.Top);
            if (result < 0) return result;
            if (result > 0) return result;

            int second = CompareFloats(comp, @this.Width, objTemp.Width);
            if (second < 0) return second;
            if (second > 0) return second;

            return CompareFloats(comp, @this.Height, objTemp.Height);
        }

        /// <summary>
        /// Compares each field with FloatEquals, so a NaN field equals a NaN field in the other
        /// rect, and 0 equals -0.
        /// </summary>
        internal static bool EqualsRect(Rect @this, Rect obj, Unit unitVar)
        {
            if (!FloatEquals(@this.Left, obj.Left)) return false;
            if (!FloatEquals(@this.Top, obj.Top)) return false;
            if (!FloatEquals(@this.Width, obj.Width)) return false;
            return FloatEquals(@this.Height, obj.Height);
        }

        /// <summary>
        /// Family, Style and Weight are compared with ordinal string comparison, so case matters
        /// and the order is by UTF-16 code unit, not by culture; Size breaks ties last.
        /// </summary>
        internal static int CompareFont(Font @this, Font obj, Unit unitVar)
        {
            // comp is assigned before every field, but only the Size comparison uses it.
            IComparer comp = LanguagePrimitives.GenericComparer;
            // CompareOrdinal may return any negative or positive number, not just -1 or 1, so
            // callers must test only the sign. A null string sorts before any non-null one.
            int result = string.CompareOrdinal(@this.Family, obj.Family);
            if (result < 0) return result;
            if (result > 0) return result;

            comp = LanguagePrimitives.GenericComparer;
            int alignment = string.CompareOrdinal(@this.Style, obj.Style);
            if (alignment < 0) return alignment;
            if (alignment > 0) return alignment;

            comp = LanguagePrimitives.GenericComparer;
            int style = string.CompareOrdinal(@this.Weight, obj.Weight);
            if (style < 0) return style;
            if (style > 0) return style;

            comp = LanguagePrimitives.GenericComparer;
            return CompareFloats(comp, @this.Size, obj.Size);
        }

        /// <summary>
        /// Same ordering as CompareFont. The supplied comparer reaches only the Size comparison.
        /// </summary>
        internal static int CompareFontWith(IComparer comp, Font @this, Font objTemp, Unit unitVar)
        {
            int result = string.CompareOrdinal(@this.Family, objTemp.Family);
            if (result < 0) return result;
            if (result > 0) return result;

            int alignment = string.CompareOrdinal(@this.Style, objTemp.Style);
            if (alignment < 0) return alignment;
            if (alignment > 0) return alignment;

            int style = string.CompareOrdinal(@this.Weight, objTemp.Weight);
            if (style < 0) return style;
            if (style > 0) return style;

            return CompareFloats(comp, @this.Size, objTemp.Size);
        }

        private static int CompareBytes(byte left, byte right)
        {
            // Maps byte order onto -1, 0 or 1 rather than subtracting the bytes.
            if (left < right) return -1;
            return left > right ? 1 : 0;
        }

        private static int CompareFloats(IComparer comp, float left, float right)
        {
            // For ordinary numbers, one of these three tests decides.
            if (left < right) return -1;
            if (left > right) return 1;
            if (left == right) return 0;
            // Reached only when left or right is NaN, because every comparison with NaN is false.
            // For example, 3 against NaN fails <, > and ==, so the comparer decides.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<float>(comp, left, right);
        }

        private static bool FloatEquals(float left, float right)
        {
            // Unlike ==, this treats two NaNs as equal. left != left is true only for NaN, so NaN
            // against NaN gives true and NaN against 1 gives false.
            if (left == right) return true;
            if (left != left) return !(right == right);
            // Here left is a number and either differs from right or right is NaN, so the values
            // are unequal.
            return false;
        }
    }
}
