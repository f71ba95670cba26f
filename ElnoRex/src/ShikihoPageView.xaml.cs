/*
 * Shows quarterly company data on a Xamarin.Forms page. For US stock securities it shows one US
 * view and hides the tab buttons. Otherwise it starts on the summary view and swaps among lazily
 * built summary, finance and corporate-action views whenever the view model's category emits. The
 * parameterless constructor also hides a cover grid for account users. OnClose disposes both
 * subscriptions and closes any created child view that implements IOnClose.
 */
using System;
using System.Collections.Generic;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using AppCommon.Views;
using System.Reactive;
using AppCommon;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MELSALIN.Model.CommonServices;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShikihoPageView : PageViewBase, IOnClose
    {
        IDisposable _ctgrDisp;
        /// <summary>
        /// Each view is built on first selection and then reused. A category missing from this map
        /// throws on lookup.
        /// </summary>
        Dictionary<QuarterlyCtgr, Lazy<View>> _ctgrToLViewDic = new Dictionary<QuarterlyCtgr, Lazy<View>>() {
                    {QuarterlyCtgr.Summary, new Lazy<View>(()=> new ShikihoSummaryView()) }
                    , {QuarterlyCtgr.Finance, new Lazy<View>(() => new ShikihoFinanceView()) }
                    , {QuarterlyCtgr.CorpAct, new Lazy<View>(() => new ShikihoCorpActView()) }
                };
        IDisposable _userD;
        public ShikihoPageView ()
        {
			InitializeComponent ();

            var usMgr = MELSALIN.Services.resolve<ILoginMgr>();
            _userD = usMgr.CurrentUserOb.WeakSubscribe((user) =>
            {
                // Moves the visibility change onto the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var isAccUser = ModelCommonUtil.isAccUser(user);
                    coverGrid.IsVisible = !isAccUser;
                });
            });
        }

        public ShikihoPageView(string title)
        {
            InitializeComponent();
            _titleSub.Value = title;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = this.BindingContext as QuarterlyVM;
            if (vm == null)
                return;

            if (vm.SecTSub.Value == BaseDef.SecT.US_Kabushiki)
            {
                _contentView.Content = new ShikihoUSView();
                _tabBtnGrid.IsVisible = false;
            }
            else {
                // The summary view is shown until the category observable first emits.
                _contentView.Content = _ctgrToLViewDic[QuarterlyCtgr.Summary].Value;
                _ctgrDisp = vm.CategorySub.AsObservable().WeakSubscribe((c) =>
                {
                    _contentView.Content = _ctgrToLViewDic[c].Value;
                });
                _tabBtnGrid.IsVisible = true;
            }
        }

        public void OnClose()
        {
            DisposeIfNeedBe();
        }

        void DisposeIfNeedBe()
        {
            _ctgrDisp?.Dispose();
            // Nulling the fields makes a repeated close a no-op for the subscriptions.
            _ctgrDisp = null;
            _userD?.Dispose();
            _userD = null;
            foreach (var l in _ctgrToLViewDic.Values)
            {
                // Checking IsValueCreated avoids building views that were never shown just to
                // close them.
                if (l.IsValueCreated)
                {
                    (l.Value as IOnClose)?.OnClose();
                }
            }
        }
    }
}
