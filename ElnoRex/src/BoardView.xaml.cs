/*
 * Shows a board list and hides or shows a cover grid according to whether the current user is an
 * acc user. When the color pattern changes, the row template and the nari row's binding are
 * rebuilt. When the binding context is a BoardVM, the view listens to its rows view-model's
 * messages and scrolls the list to the requested row. Dispose detaches the static color-pattern
 * handler.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.FSharp.Control;

using MELSALIN.Model;
using static MELSALIN.Model.CommonServices;
using static MELSALIN.Services;
using MELSALIN.Common;
using AppCommon;
using AppCommon.Controls;
using AppCommon.Utils;
using ElnoRex.Controls;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BoardView : ContentView
	{
        /// <summary>
        /// Handle of the current-user subscription made in the constructor.
        /// </summary>
        IDisposable _userD;
        BoardRowsVM _vm;

		public BoardView ()
		{
			InitializeComponent ();
            var loginMgr = resolve<ILoginMgr>();

            // LoginView制御
            _userD = loginMgr.CurrentUserOb.WeakSubscribe(user =>
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Runs on the main thread because it changes a UI element; the cover is shown
                    // only when the user is not an acc user.
                    var acc = user.IsAccUser;
                    Log.debug($"### NeedLogCV:acc={acc}");
                    coverGrid.IsVisible = !acc;
                }));
            ColorPatternUtil.ColorPatternChanged += ColorPatternUtil_ColorPatternChanged;
        }

        void ColorPatternUtil_ColorPatternChanged(string name, Dictionary<string, Color> pattern)
        {
            if (_boardRowListView != null)
            {
                _boardRowListView.BeginRefresh();
                // Setting null first makes the assignment a real change, so the rows are rebuilt
                // with the new pattern's colors.
                _boardRowListView.ItemTemplate = null;
                _boardRowListView.ItemTemplate = Resources["boadRowTempl"] as DataTemplate;
                _boardRowListView.EndRefresh();

                // The same null-then-reassign step makes the nari row re-read its bindings.
                _boardNariRow.BindingContext = null;
                _boardNariRow.BindingContext = _vm?.NariRowVM;
            }
        }
        public void Dispose()
        {
            // The static event would otherwise keep a reference to this view.
            ColorPatternUtil.ColorPatternChanged -= ColorPatternUtil_ColorPatternChanged;
        }

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged ();
            // Unhook the previous rows view-model first, so a replaced context no longer scrolls
            // this view.
            if (_vm != null)
            {
                _vm.MessageEvt -= OnMessageEvt;
                _vm = null;
            }
			var board = BindingContext as BoardVM;
			if (board != null)
			{
				_vm = (BindingContext as BoardVM).RowsVM;
                _vm.MessageEvt += OnMessageEvt;
			}
		}

        void OnMessageEvt(object sender, OrderFullBoardMessage msg)
        {
            var m = msg;
            // Collection rows are one ahead of model rows: rowIndex 4 scrolls to Collection[5],
            // and any rowIndex at or beyond Count - 1 is ignored.
            var viewIdx = m.rowIndex + 1;
            if (0 <= viewIdx && viewIdx < _vm.Collection.Count)
            {
                if (_boardRowListView != null)
                {
                    var row = _vm.Collection[viewIdx];
                    try
                    {
                        _boardRowListView.ScrollTo( row, ScrollToPosition.Center, m.anim);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // The exception is logged and dropped, so a failed scroll leaves the list
                        // where it is.
                        Log.warn("ignore ArgOutOfRangeEx.I don't know why this happens.");
                    }
                }
            }
        }
    }
}
