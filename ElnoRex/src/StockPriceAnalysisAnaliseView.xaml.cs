/*
 * Splits a bar into buy and sell shares: when a StockPriceAnalysisVM becomes the binding context,
 * each buy percentage from BuyPercentageSub sizes the buy column, and the sell column takes 100
 * minus it. OnClose disposes the subscription.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Model;

using XForms = Xamarin.Forms;
using AppCommon.Views;
using System.Reactive.Linq;
using AppCommon;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StockPriceAnalysisAnaliseView :ContentView, IOnClose
	{
        private IDisposable _buyWDisp;

        public StockPriceAnalysisAnaliseView()
		{
            InitializeComponent();

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var tvm = BindingContext as StockPriceAnalysisVM;
            if (tvm == null) return;

            _buyWDisp = tvm.BuyPercentageSub.AsObservable().WeakSubscribe(bPer =>
            {
                _buyPercentageWidth.Width = GetWidth(bPer);
                _sellPercentageWidth.Width = GetWidth(100 - bPer);
            });

        }

        GridLength GetWidth(decimal per)
        {
            // Zero gives an absolute width of 0 and collapses the column; other values are star
            // weights, so 30 gives 30* against 70*.
            return new GridLength((double)per, (per == 0 ? GridUnitType.Absolute : GridUnitType.Star));
        }

        public void OnClose()
        {
            DisposeIfNeedBe();
        }

        private void DisposeIfNeedBe()
        {
            // Clearing the field makes a repeated OnClose do nothing.
            _buyWDisp?.Dispose();  _buyWDisp = null;
        }
    }
}
