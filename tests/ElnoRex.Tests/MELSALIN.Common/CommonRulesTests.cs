/*
 * Checks shared MELSALIN.Common helpers: how Font values order, two non-public rectangle comparers
 * reached by reflection, that asDisposable runs its action only on Dispose, and that a
 * two-argument delegate becomes a curried F# function.
 */
using System;
using MELSALIN.Common;
using MELSALIN.Common.UI;
using Xunit;

namespace ElnoRex.Tests.MELSALINCommon {
    public class CommonRulesTests {
        [Fact]
        public void FontsOrderByFamilyThenStyleThenWeightThenSize() {
            // The second fields differ ("b" < "c"), so this pair must sort by them even though the
            // third fields ("z" vs "a") and the sizes (99 vs 1) point the other way.
            Assert.True(new Font("A", "b", "z", 99).CompareTo(new Font("A", "c", "a", 1)) < 0);
            Assert.True(new Font("A", "b", "c", 99).CompareTo(new Font("A", "b", "d", 1)) < 0);
            // Only the last number differs, and 2 against 1 sorts later.
            Assert.True(new Font("A", "b", "c", 2).CompareTo(new Font("A", "b", "c", 1)) > 0);
            // Ordinal: upper case sorts before lower case.
            Assert.True(new Font("B", "", "", 0).CompareTo(new Font("a", "", "", 0)) < 0);
        }

        [Fact]
        public void RectComparisonsOrderRectsThatDifferOnlyInLeft() {
            // UiComparison is not public, so it is looked up by its full type name and its methods
            // through NonPublic | Static.
            var helpers = typeof(Rect).Assembly.GetType("MELSALIN.Common.UI.UiComparison");
            object a = new Rect(1, 2, 3, 4), b = new Rect(5, 2, 3, 4);
            Assert.True((int)helpers.GetMethod("CompareRect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new[] { a, b, null }) < 0);
            // CompareRectWith takes the comparer first; with b (left 5) before a (left 1), the
            // result must be positive.
            Assert.True((int)helpers.GetMethod("CompareRectWith", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new[] { Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, b, a, null }) > 0);
        }

        [Fact]
        public void AsDisposableRunsTheActionOnDispose() {
            int n = 0;
            IDisposable d = Helper.asDisposable(() => n++);
            Assert.Equal(0, n);
            d.Dispose();
            Assert.Equal(1, n);
        }

        [Fact]
        public void DelegatesBecomeCurriedFSharpFunctions() {
            int sum = 0;
            // Calling with 3 and then 4 gives 3 * 10 + 4 = 34, which shows the arguments keep
            // their order after currying.
            var f = FSharpUtil.CSharpFunc.ToFSharpFunc<int, int>((a, b) => sum = a * 10 + b);
            f.Invoke(3).Invoke(4);
            Assert.Equal(34, sum);
        }
    }
}
