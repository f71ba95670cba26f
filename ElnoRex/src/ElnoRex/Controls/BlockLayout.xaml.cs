/*
 * Lays out the views of a PanLayout side by side in equal-width columns. When there are fewer
 * items than PaneCount, the overrides switch together to a compact mode. In that mode indexes wrap
 * modulo the item count, the relative index list holds one entry per item, and panes widen to
 * Width divided by the item count. Otherwise each override defers to the base class or to the
 * PaneCount arithmetic in GetPaneRect.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlockLayout : PanLayout
    {
        public BlockLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resetting TranslationX stops a leftover pan offset from being added on top of the newly
        /// laid-out rectangle.
        /// </summary>
        public override void Adjust(int index, View view, bool fTranslation = true)
        {
            view.Layout(GetPaneRect(index));
            if (fTranslation) view.TranslationX = 0;
        }

        protected override int AdjustViewIndex(int ind)
        {
            // With 3 items and 5 panes, index 4 wraps to 1, while -1 stays -1 because the C#
            // remainder keeps the sign.
            if (ItemSource.Count < PaneCount) {
                return ind % ItemSource.Count;
            }
            return base.AdjustViewIndex(ind);
        }

        /// <summary>
        /// 現在のインデックスから相対的に指定される要素インデックスリストを返す
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        protected override int[] GetRelativeIdxs(int count)
        {
            // The count argument is ignored here. The list holds one offset per item starting at
            // -CenterIndex, so CenterIndex 1 with 3 items gives [-1, 0, 1].
            if (ItemSource.Count < PaneCount) {
                var idx = new int[ItemSource.Count];
                var sp = CenterIndex * -1;
                for (int i = 0; i < ItemSource.Count; i++) {
                    idx[i] = sp + i;
                }
                return idx;
            }
            return base.GetRelativeIdxs(count);
        }

        /// <summary>
        /// 基本indexは，ClippingLayoutのオブジェクトリスト上でのインデックスなので，GetPaneViewIndexを使用して解決する
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override Rectangle GetPaneRect(int index)
        {
            var pw = GetPaneWidth();
            // A lone item skips this branch and uses the PaneCount arithmetic below. In compact
            // mode x is the item's position in the relative list times pw: Width 300 with list
            // [-1, 0, 1] gives pw 100, so index 0 lands at x 100.
            if (ItemSource.Count != 1 && ItemSource.Count < PaneCount) {
                //previousViewの位置に画面外にいるべきオブジェクトが位置することはあり得ない(Countが指定数より少ないので未表示となるオブジェクトは無い)
                //ここで対象となるのは[0]にいるべき[1]以降と[last]にいるべき[last-1]以前
                var idxLs = GetRelativeIdxs(PaneCount).ToList();
                var prevIdx = idxLs.IndexOf(index);//対象indexの相対Idx位置
                if (prevIdx != -1)//表示要素の中なら
                {
                    return new Rectangle(pw * prevIdx, 0, pw, Height);
                }
                else if (prevIdx < 0)//非表示要素で左
                {
                    return new Rectangle(pw * -1, 0, pw, Height);
                }
                //非表示要素で右
                return new Rectangle(Width, 0, pw, Height);
            }
            //位置決め(Index=0)から見たIndex自身のずれ　*　Paneの幅で絶対位置算出
            //そこから更にViewの数=Paneの数とかじゃなくて最大Viewの数の半分を足す初期補正
            var basePos = index * pw + (pw * (PaneCount / 2));
            return new Rectangle(basePos, 0, pw, Height);
        }

        /// <summary>
        /// 左右のパネルのいずれかに位置するオブジェクトの幅
        /// </summary>
        public override int GetPaneWidth()
        {
            if (ItemSource.Count < PaneCount && ItemSource.Count != 1) {
                // The cast and division truncate, so Width 301 with 3 items gives a pane width of
                // 100 and the spare pixel is not distributed.
                return (int)Width / ItemSource.Count;
            }
            return (int)Width / PaneCount;
        }

        /// <summary>
        /// 要素の配置数が2以下なら切り替え不可
        /// </summary>
        public override bool IsEnablePane
        {
            get
            {
                return ItemSource.Count > 2;
            }
        }
    }
}
