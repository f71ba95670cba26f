/*
 * Base page for theme search results, driven by SymbolSearchThemeResultVM. Each binding first ends
 * any earlier subscriptions, then subscribes to Mode to switch between the list grid and the
 * detail grid. It also subscribes to RelatedThemeCntSub to choose the one-theme grid, the
 * two-theme grid or the related-themes button. A refine button bound to RefineViewShowCmd is
 * placed in the navigation bar. OnClose ends both subscriptions.
 */
using System;
using Xamarin.Forms;
using MELSALIN.Model;

using System.Reactive.Disposables;

namespace AppCommon.Views
{
	public abstract class SymbolSearchThemeResultPageViewBase : PageViewBase ,IOnClose
	{
		/// <summary>
		/// Subscription handles, released and set to null by Dispose, so calling Dispose twice does
		/// nothing the second time.
		/// </summary>
		private IDisposable _modeDisp;
		private IDisposable _relatedThemeCntDisp;

		SwitchView _switchView => this.FindByName<SwitchView>("_switchView");
		Grid _list => this.FindByName<Grid>("_list");
		Grid _detail => this.FindByName<Grid>("_detail");


		SwitchView _switchViewTheme => this.FindByName<SwitchView>("_switchViewTheme");
		Grid _oneTheme => this.FindByName<Grid>("_oneTheme");
		Grid _twoThemes => this.FindByName<Grid>("_twoThemes");

		Button _relatedThemes => this.FindByName<Button>("_relatedThemes");

		public SymbolSearchThemeResultPageViewBase() { }
		public SymbolSearchThemeResultPageViewBase(String title)
		{
			this._titleSub.Value = title;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (!(this.BindingContext is SymbolSearchThemeResultVM vm)) return;

			// Ends the subscriptions from an earlier binding before new ones are made, so only the
			// current view model drives the views.
			this.Dispose();
			// 検索結果の「表示モード」
			this._modeDisp = vm.Mode.AsObservable().WeakSubscribe(mode =>
			{
				// Mode 0 shows the list grid; any other value, such as 1, shows the detail grid.
				this._switchView.CurrentView = mode == 0 ? this._list : this._detail;
			});


			this._relatedThemeCntDisp = vm.RelatedThemeCntSub.AsObservable().WeakSubscribe(cnt =>
			{
				switch (cnt)
				{
					// A count of zero leaves the theme area showing whatever it showed before.
					case 0:
						break;
					case 1:
						this._switchViewTheme.CurrentView = this._oneTheme;
						break;
					case 2:
						this._switchViewTheme.CurrentView = this._twoThemes;
						break;
					// Counts of 3 or more, and any negative count, show the related-themes button
					// instead of a grid.
					default:
						this._switchViewTheme.CurrentView = this._relatedThemes;
						break;

				}
			});

			this._navBtnSub.Value = new NavigateBarButton[]{new NavigateBarButton
						{
							Command = vm.RefineViewShowCmd,
							Icon = new FileImageSource { File = "refine.png" }
						}
			};
		}

		protected void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem;
			if (item == null) return;
			if (this.BindingContext is SymbolSearchThemeResultVM vm && e.SelectedItem is KVOwner kv)
			{
				vm.ToSymbolDetail(kv);
			}
			((ListView)sender).SelectedItem = null;
		}

		private void Dispose()
		{
			this._modeDisp?.Dispose();
			this._modeDisp = null;
			this._relatedThemeCntDisp?.Dispose();
			this._relatedThemeCntDisp = null;
		}
		public void OnClose()
		{
			this.Dispose();
		}
	}
}
