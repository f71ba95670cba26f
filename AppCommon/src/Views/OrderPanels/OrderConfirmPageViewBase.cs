/*
 * Drives an order confirmation page from an OrderConfirmVM. The VM's title and side streams are
 * weakly subscribed to update the page title and bar color, and a popup variant gets a back button
 * that cancels the order. Both subscriptions are kept in fields so that OnClose can cancel the VM
 * and dispose them.
 */
using System;
using Xamarin.Forms;
using AppCommon.Util;
using MELSALIN.Model;
using Microsoft.FSharp.Core;
using static MELSALIN.Model.OrderUtil;
using MELSALIN.Model.BaseDef;

namespace AppCommon.Views.OrderPanels
{
    public abstract class OrderConfirmPageViewBase : PageViewBase, IOnClose
    {
        private IDisposable _titleDisp;
        private IDisposable _sideCDisp;

        public override bool HasOriginalCloseBtn => true;

        public OrderConfirmPageViewBase()
        {

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = (OrderConfirmVM)BindingContext;
            if (vm != null)
            {
                _titleDisp = vm.TitleSub.AsObservable().WeakSubscribe(s => _titleSub.Value = s);
                // A None side leaves the bar color as it was; the color is passed as a function,
                // so it is worked out when that function is called.
                _sideCDisp = vm.SideOptSub.AsObservable().WeakSubscribe(sideOpt =>
                {
                    if (sideOpt.IsSome())
                        _barColorSub.Value = () => (sideOpt.Value == Side.Buy) ? UIUtil.ToColor("OrdBuyTitleColor") : UIUtil.ToColor("OrdSellTitleColor");
                });
                if (vm.AsPopup)
                {
                    _navLBtnSub.Value = new[]
                    {
                        new NavigateBarButton
                        {
                            Icon = (FileImageSource)"back.png",
                            Command = new Command(() => { vm.Cancel(); }),
                        }
                    };
                }

                // The buy color is the default and is replaced only for a Sell side; the side is
                // read once at binding, and later changes do not update it.
                Resources["SBOnBtnColor"] = UIUtil.ToColor("OrdBuyTitleColor");
                if (vm.SideOptSub.Value.IsSome() && vm.SideOptSub.Value.Value == Side.Sell)
                    Resources["SBOnBtnColor"] = UIUtil.ToColor("OrdSellTitleColor");
            }
        }

        public void OnClose()
        {
            var vm = (OrderConfirmVM)BindingContext;
            if (vm != null)
                vm.Cancel();
            DisposeIfNeedBe();
        }

        private void DisposeIfNeedBe()
        {
            _titleDisp?.Dispose(); _titleDisp = null;
            _sideCDisp?.Dispose(); _sideCDisp = null;

        }

        protected void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            if (BindingContext is OrderConfirmVM vm)
                vm.ChkInsiderSub.Value = !vm.ChkInsiderSub.Value;

        }

        /// <summary>
        /// Adds the Y offsets from the button up to prmParent, so a button at Y 10 inside a layout
        /// at Y 40 gives 50. prmParent must be an ancestor; otherwise the walk reaches a null
        /// parent and throws.
        /// </summary>
        private double RelatedY(View prmParent, View button)
        {
            var y = button.Y;

            for (var target = (VisualElement)button.Parent;
                ReferenceEquals(target, prmParent) == false;
                target = (VisualElement)target.Parent)
                y += target.Y;

            return y;
        }
    }
}
