/*
 * Fills three item lists only once they scroll near the visible area, so their contents load
 * lazily. Every layout change or scroll re-runs the check for each list, and each list gets at
 * most one source. Each source comes from a subscription to the view model's BlockD stream, and
 * those subscriptions are disposed when the view closes.
 */
using AppCommon.Controls;
using AppCommon.Views;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShikihoSummaryView : ContentView, IOnClose {
		List<IDisposable> _disposables = new List<IDisposable>();
		public ShikihoSummaryView () {
			InitializeComponent ();
			_scroll.LayoutChanged += (_, __) => {
				ItemsViewBinding (_holdersView, x => x.Holders);
				ItemsViewBinding (_otherHoldersView, x => x.OtherHolders);
				ItemsViewBinding (_exectivesView, x => x.Exectives);
			};
			_scroll.Scrolled += (_, __) => {
				ItemsViewBinding (_holdersView, x => x.Holders);
				ItemsViewBinding (_otherHoldersView, x => x.OtherHolders);
				ItemsViewBinding (_exectivesView, x => x.Exectives);
			};
		}

		public void OnClose () {
			foreach (var item in _disposables) {
				item.Dispose ();
			}
		}

		void ItemsViewBinding (AppCommon.Views.ItemsView itemsView, Func<MELSALIN.Model.BlockD, MELSALIN.Model.Items.ObservableItems<MELSALIN.Model.KVOwner>> getProp) {
			if (itemsView.Source != null) return;
			// Shifting up by a tenth of the viewport starts loading early: with a height of 600, a
			// list at Y 1250 counts as 1190.
			var itemsViewY = itemsView.Y - _scroll.Height / 10;
			// Tests both the unscrolled viewport and the current scroll offset.
			if (itemsViewY < _scroll.Y + _scroll.Height || itemsViewY < _scroll.ScrollY + _scroll.Height) {
				var qvm = BindingContext as MELSALIN.Model.QuarterlyVM;
				// With no QuarterlyVM yet, nothing binds, and a later scroll or layout event
				// retries.
				if (qvm == null) return;

				var disposable =
				qvm.BlockDSub.AsObservable ()
				.Subscribe (blockD => {
					itemsView.Source = getProp (blockD);
				});
				// Kept so OnClose can end the subscription.
				_disposables.Add (disposable);
			}
		}
	}
}
