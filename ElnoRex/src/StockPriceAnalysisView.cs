/*
 * Shows one of two sub-views in the _content area, chosen by SpaType values from the
 * StockPriceAnalysisVM. Each sub-view is built on first selection and reused afterward, and
 * OnClose ends the subscription that drives the switching.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN;
using MELSALIN.Model;
using Trading;
using AppCommon.Views;
using AppCommon;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockPriceAnalysisView : PageViewBase, IOnClose
    {
        IDisposable _typeDisp;

        Dictionary<SpaType, Lazy<View>> _contents = new Dictionary<SpaType, Lazy<View>>();

        //-------------------------------------------------------------------------------------------------
        public StockPriceAnalysisView()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = this.BindingContext as StockPriceAnalysisVM;
            if (vm == null)
                return;

            // Rebuilt for each new view model, so the sub-views built for an earlier binding
            // context are not reused.
            _contents = new Dictionary<SpaType, Lazy<View>>
            {
                [SpaType.Analise] = new Lazy<View>(() => new StockPriceAnalysisAnaliseView()),
                [SpaType.Compare] = new Lazy<View>(() => new StockPriceAnalysisCompareView())
            };

            _typeDisp = vm.SPATypeSub.AsObservable().WeakSubscribe(t =>
            {
                // Only Analise and Compare have entries, so any other SpaType value makes this
                // indexer throw KeyNotFoundException.
                _content.Content = _contents[t].Value;
            });
        }


        Xamarin.Forms.GridLength GetWidth(decimal per)
        {
            // A zero share gives an absolute width of 0, and anything else becomes a proportional
            // star width, e.g. 2 gives 2*.
            return new GridLength((double)per, per == 0 ? GridUnitType.Absolute : GridUnitType.Star);
        }

        //-------------------------------------------------------------------------------------------------
        public void OnClose()
        {
            DisposeIfNeedBe();
        }

        void DisposeIfNeedBe()
        {
            // The null check and the reset to null let OnClose run twice, or run before any
            // binding, without error.
            _typeDisp?.Dispose();
            _typeDisp = null;
        }
    }
}
