/*
 * Switches between a theme list and a result view, driven by a KantanThemeSearchVM binding context
 * whose SwitchSub emits true for the result and false for the list. Tapping an item hands its
 * ThemeObj to the view model's ToResult, and OnClose disposes the subscription.
 */
using System;
using System.Reactive.Subjects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using AppCommon;
using FFImageLoading.Forms;
using AppCommon.Views;
using MELSALIN.Model;

namespace ElnoRex.Views.Kantan {
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class KantanThemeSearchView : ContentView, IOnClose {
		/// <summary>
		/// Subscription to SwitchSub, released by OnClose.
		/// </summary>
		IDisposable _typeDisp;

		public KantanThemeSearchView() {
			InitializeComponent();
		}

		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();
			var bindctx =
				BindingContext as KantanThemeSearchVM;
			if(bindctx == null)return;
			_typeDisp = bindctx.SwitchSub
				.AsObservable()
				.WeakSubscribe(
					t => {
						if(t)
						   _switchView.CurrentView = _result;
						else
						   _switchView.CurrentView = _list;
					}
				);
		}

		public void OnClose() {
			DisposeIfNeedBe();
		}

		void DisposeIfNeedBe() {
			_typeDisp?.Dispose();
			// Nulling the field makes a second OnClose call a no-op.
			_typeDisp = null;
		}

		void ToResult(object sender, EventArgs e) {
			var viewmodel =
				BindingContext as KantanThemeSearchVM;
			var th =
				((View)sender).BindingContext as ThemeObj;
			// Does nothing unless both the view and the tapped element carry the expected
			// contexts.
			if(viewmodel == null || th == null)return;
			viewmodel.ToResult(th);
		}

		protected override void OnSizeAllocated(double width, double height) {
			base.OnSizeAllocated(width, height);
			// Rows are half the view width: a width of 401.7 is truncated to 401, giving a row
			// height of 200.
			_list.RowHeight = (int)Width / 2;
		}
	}
}
