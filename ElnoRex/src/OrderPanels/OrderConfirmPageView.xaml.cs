/*
 * Code-behind for an order confirmation view that colors a resource by the order side when its
 * binding context changes and drops focus from passEntry on tap.
 */
using System;
using AppCommon;
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels
{
    public partial class OrderConfirmPageView : AppCommon.Views.OrderPanels.OrderConfirmPageViewBase
    {
        public OrderConfirmPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the base handler with new and only forwards to it.
        /// </summary>
        protected new void TapGestureRecognizer_OnTapped(object sender, System.EventArgs e)
        {
            base.TapGestureRecognizer_OnTapped(sender, e);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A direct cast, so another context type throws and null skips the block.
            var bindCtx = (OrderUtil.OrderConfirmVM)BindingContext;
            if (bindCtx != null) {
                // Any side other than Buy gets the sell color.
                this.Resources["DoneOnBtnColor"] = bindCtx.SideOptSub.Value.Value == BaseDef.Side.Buy
                ? AppCommon.UIUtil.ToColor("OrdBuyAccentColor")
                : AppCommon.UIUtil.ToColor("OrdSellAccentColor");
            }
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (passEntry.IsFocused)
            {
                passEntry.Unfocus();
            }
        }
    }
}
