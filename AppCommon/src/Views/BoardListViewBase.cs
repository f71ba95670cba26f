/*
 * Base view for a board row list that scrolls the subclass's ListView to the row named by each
 * message from its BoardRowsVM. The subscription follows the binding context: the previous view
 * model is unsubscribed before a new one is attached, so only the current one drives scrolling.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Xamarin.Forms;
using MELSALIN.Model;
using MELSALIN.Common;

namespace AppCommon.Views
{
    public abstract class BoardListViewBase : ContentView
    {
        private BoardRowsVM _vm;

        // サブクラスで実装する．
        protected virtual ListView _boardRowListView { get; }

        private void OnMessageEvt(object sender, OrderFullBoardMessage msg)
        {
            // The message index is shifted by one before lookup. A message with rowIndex 0 centers
            // Collection[1], and rowIndex -1 centers the first row.
            var rowIndex = msg.rowIndex + 1; // なぜか2本しか表示されないのは何故か？
            // Indices outside the collection, or a subclass with no ListView, are ignored without
            // scrolling.
            if (0 <= rowIndex && rowIndex < _vm.Collection.Count && _boardRowListView != null)
            {
                // iPadでは，（MainThread上でも，BackGroundからでも）
                // _boardRowListView.ScrollToはなぜか画面が更新されることがない．
                // ただし，_boardRowListView.ItemsSource <- _vm.Collectionのタイミングでは
                // 1フレームだけ画像が最新になるので，やはり_boardRowListView.ScrollTo
                // の後に画面が更新されないだけのようだ．
                // （ほんの数msec遅れて2回目が来るからかACキャッチできた．あと絶対スクロールで）
                var rowVM = _vm.Collection[rowIndex];
                try
                {
                    // The scroll is queued to the main thread from a thread-pool task, so it runs
                    // after this handler has returned, against the row view model captured here.
                    Task.Run(() =>
                        Device.BeginInvokeOnMainThread(() =>
                            _boardRowListView.ScrollTo(rowVM, ScrollToPosition.Center, false)));
                }
                catch (ArgumentOutOfRangeException)
                {
                    Log.warn("ignore ArgOutOfRangeEx.I don't know why this happens.");
                }
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (_vm != null)
            {
                // Unsubscribing before switching stops the old view model from scrolling this list
                // after the context changes.
                _vm.MessageEvt -= new FSharpHandler<OrderFullBoardMessage>(OnMessageEvt);
                _vm = null;
            }
            var vm = BindingContext as BoardRowsVM;
            if (vm != null)
            {
                _vm = vm;
                _vm.MessageEvt += new FSharpHandler<OrderFullBoardMessage>(OnMessageEvt);
            }
        }
    }
}
