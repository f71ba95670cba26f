/*
 * Checks the value semantics of drawing primitives. RectangleF and Color compare field by field in
 * declaration order, and RectangleF equality treats NaN as equal to itself. BatchDraw union values
 * are equal, and hash alike, only when both the case and the contents match.
 */
using Microsoft.FSharp.Collections;
using MisaNo.UI;
using MisaNo.UI.Primitive;
using Xunit;

namespace ElnoRex.Tests.MisaNo {
    public class ShapeRulesTests {
        /// <summary>
        /// Minimal Pen that implements only DashStyle; one instance is used for every batch, so the
        /// pen never differs between them.
        /// </summary>
        class TestPen : Pen { public override DashStyle DashStyle { get; set; } }

        [Fact]
        public void RectanglesOrderFieldByFieldAndEqualThemselvesEvenWithNaN() {
            // The second field decides (2 < 3) although the first rectangle's width and height are
            // larger, so later fields only count on ties.
            Assert.True(new RectangleF(1, 2, 9, 9).CompareTo(new RectangleF(1, 3, 0, 0)) < 0);
            Assert.True(new RectangleF(1, 2, 3, 5).CompareTo(new RectangleF(1, 2, 3, 4)) > 0);
            Assert.Equal(0, new RectangleF(1, 2, 3, 4).CompareTo(new RectangleF(1, 2, 3, 4)));
            Assert.True(new RectangleF(double.NaN, 0, 1, 1).Equals(new RectangleF(double.NaN, 0, 1, 1)));
            // The first component settles it, 0 < 1, whatever the remaining components are.
            Assert.True(new Color(0, 255, 255, 255).CompareTo(new Color(1, 0, 0, 0)) < 0);
        }

        [Fact]
        public void BatchesAreEqualOnlyForTheSameCaseWithEqualContents() {
            var pen = new TestPen();
            FSharpList<RectangleF> Rs() => ListModule.OfArray(new[] { new RectangleF(0, 0, 2, 2) });
            var a = BatchDraw.NewBDDrawRectangles(pen, Rs());
            Assert.Equal(a, BatchDraw.NewBDDrawRectangles(pen, Rs()));
            Assert.Equal(a.GetHashCode(), BatchDraw.NewBDDrawRectangles(pen, Rs()).GetHashCode());
            Assert.NotEqual(a, BatchDraw.NewBDDrawEllipses(pen, Rs()));
            Assert.Equal(BatchDraw.Tags.DrawEllipses, BatchDraw.NewBDDrawEllipses(pen, Rs()).Tag);
        }
    }
}
