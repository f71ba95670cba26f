/*
 * A board list page that hands its XAML list to the shared base class and refreshes it when the
 * global color pattern changes. The constructor subscribes to a static event and Dispose
 * unsubscribes, so the static event holds this page until Dispose runs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using AppCommon.Utils;

namespace ElnoRex.Views
{
    public partial class BoardListView : AppCommon.Views.BoardListViewBase, IDisposable
    {
        /// <summary>
        /// The base class reaches the XAML-generated list through this override.
        /// </summary>
        protected override ListView _boardRowListView
        {
            get { return boardRowListView; }
        }

        public BoardListView()
        {
            InitializeComponent();

            // ■カラーパターン変更通知受信
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }

        /// <summary>
        /// カラーパターン変更イベント
        /// </summary>
        /// <param name="name">カラーパターン名</param>
        /// <param name="pattern">カラーパターン</param>
        void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
        {
            // リスト色情報再取得
            if (_boardRowListView != null)
            {
                // Calling BeginRefresh then EndRefresh at once makes the rows fetch their colors
                // again; the name and pattern arguments go unused.
                _boardRowListView.BeginRefresh();
                _boardRowListView.EndRefresh();
            }
        }
        #region IDisposable メンバ

        public void Dispose()
        {
            // ■カラーパターン変更通知解除
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }

        #endregion

    }
}
