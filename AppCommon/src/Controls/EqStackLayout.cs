/*
 * Overrides StackLayout arrangement so each visible child gets an equal share of the padded area
 * along the orientation, separated by Spacing, and the full padded size across it.
 */
using Xamarin.Forms;
using System.Linq;

namespace AppCommon.Controls {
    public class EqStackLayout : StackLayout {
        public EqStackLayout() : base() { }

        // 子Viewを等分しStackする
        protected override void LayoutChildren(double x, double y, double width, double height) {
            // 表示対象子View数を取得
            var visibleChildren = Children.Where(c => c.IsVisible == true).ToList();
            var chCnt = visibleChildren.Count;

            // layoutPaddingを考慮した表示領域サイズを取得
            var w = Width - Padding.HorizontalThickness;
            // Uses the current Width and Height, not the arguments, and starts at the padding
            // corner rather than at x and y.
            var h = Height - Padding.VerticalThickness;

            // layout元位置を作成
            if (this.Orientation == StackOrientation.Horizontal) {
                // 横並びを設定
                double spaceSum = Spacing * (chCnt - 1);
                // Example: width 300, spacing 6 and three children give chW (300-12)/3 = 96,
                // placed at 0, 102 and 204 past Padding.Left; with no visible children the loop
                // never runs.
                var chW = (w - spaceSum) / chCnt;
                Rectangle rec = new Rectangle(Padding.Left, Padding.Top, chW, h);

                //  表示対象子Viewをlayout
                for (int i = 0; i < chCnt; i++) {
                    visibleChildren[i].Layout(rec);
                    rec = rec.Offset(chW + Spacing, 0);
                }
            }
            else {
                // 縦並びを設定
                double spaceSum = Spacing * (chCnt - 1);
                var chH = (h - spaceSum) / chCnt;
                Rectangle rec = new Rectangle(Padding.Left, Padding.Top, w, chH);

                // 表示対象子Viewをlayout
                for (int i = 0; i < chCnt; i++) {
                    visibleChildren[i].Layout(rec);
                    rec = rec.Offset(0, chH + Spacing);
                }
            }
        }
    }
}
