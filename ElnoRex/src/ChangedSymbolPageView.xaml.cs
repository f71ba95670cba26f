/*
 * Shows a page whose content area swaps among views for kinds of symbol change, picked by values
 * pushed from the bound view model. A dictionary maps each kind to a lazily built view, so each
 * view is created on first selection and reused after. On every binding context change the page
 * resets to the IPO view, drops its old subscription and subscribes to the new view model; OnClose
 * drops the subscription.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using AppCommon;
using AppCommon.Views;
using MELSALIN.Common;
using MELSALIN.Model;
using ElnoRex.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangedSymbolPageView : ChangedSymbolPageViewBase, IOnClose
	{
		/// <summary>
		/// Current subscription to the view model's kind stream, or null when no compatible view
		/// model is bound.
		/// </summary>
		IDisposable _disp;
		/// <summary>
		/// Lazy delays building each view until its kind is first shown and returns that same
		/// instance on later switches.
		/// </summary>
		Dictionary<ChgSymApiT, Lazy<View>> _apiTToLViewDic = new Dictionary<ChgSymApiT, Lazy<View>>(){
			{ChgSymApiT.IPO, new Lazy<View>(() => new ChangedSymbol.IPOSymbolView()) },
			{ChgSymApiT.ExTran, new Lazy<View>(() => new ChangedSymbol.StockExchangeTransferView()) },
			{ChgSymApiT.Finance, new Lazy<View>(() => new ChangedSymbol.ChangedFinanceSymbolView()) },
			{ChgSymApiT.Stable, new Lazy<View>(() => new ChangedSymbol.StableSymbolView()) },
			{ChgSymApiT.Mergered, new Lazy<View>(() => new ChangedSymbol.MergeredSymbolView()) },
			{ChgSymApiT.Capital, new Lazy<View>(() => new ChangedSymbol.ChangedCapitalSymbolView()) },
			{ChgSymApiT.ChangedUnit, new Lazy<View>(() => new ChangedSymbol.ChangedUnitSymbolView()) },
			{ChgSymApiT.Listing, new Lazy<View>(() => new ChangedSymbol.ChangedListingSymbolView()) },
			{ChgSymApiT.ListSuspension, new Lazy<View>(() => new ChangedSymbol.ListingSuspensionSymbolView()) },
			{ChgSymApiT.ListDelay, new Lazy<View>(() => new ChangedSymbol.ListingDelaySymbolView()) },
			{ChgSymApiT.BizName, new Lazy<View>(() => new ChangedSymbol.ChangedBusinessNameSymbolView()) },
			{ChgSymApiT.Delist, new Lazy<View>(() => new ChangedSymbol.DelistedSymbolView()) },
			{ChgSymApiT.Supervis, new Lazy<View>(() => new ChangedSymbol.SupervisionSymbolView()) },
			{ChgSymApiT.CodeChange, new Lazy<View>(() => new ChangedSymbol.SymbolCodeChangeView()) },
			{ChgSymApiT.SpinOff, new Lazy<View>(() => new ChangedSymbol.SpinOffSymbolView()) },
			{ChgSymApiT.DivStocks, new Lazy<View>(() => new ChangedSymbol.DividendStocksView()) },
			{ChgSymApiT.NewMergered, new Lazy<View>(() => new ChangedSymbol.NewMergeredSymbolView()) },

		};

		public ChangedSymbolPageView(string title) : base(title)
		{
			InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// Resetting first means a context that isn't a ChangedSymbolVMBase still shows the IPO
			// view.
			_switchView.CurrentView = _apiTToLViewDic[ChgSymApiT.IPO].Value;
			// Disposing the earlier subscription stops a previous view model from still switching
			// views.
			_disp?.Dispose();
			_disp = null;
			if (this.BindingContext is ChangedSymbolVMBase vm)
			{
				_disp = vm.ChgSymApiTSub.AsObservable().Subscribe((t) =>
				{
					// A kind with no entry leaves the current view in place and is only logged.
					if (_apiTToLViewDic.ContainsKey(t))
						_switchView.CurrentView = _apiTToLViewDic[t].Value;
					else
						Log.error("unknown ChgSymApiT:" + t.ToString());
				});
			}
		}


		protected new void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			base.ItemSelected(sender, e);
		}

		public new void OnClose()
		{
			// A later binding context change subscribes again.
			_disp?.Dispose();
			_disp = null;
		}
	}
}
