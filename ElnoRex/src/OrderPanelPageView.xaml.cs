/*
 * Sets the DoneOnBtnColor resource to the buy or sell accent color whenever the view's binding
 * context becomes an OrderPanelVM, choosing by the view model's selected side.
 */
using MELSALIN.Model;
using BaseDef = MELSALIN.Model.BaseDef;
using Xamarin.Forms;
using AppCommon.Views;

namespace ElnoRex.Views
{
    public partial class OrderPanelPageView : OrderPanelPageViewBase
    {
        public OrderPanelPageView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast throws if the context is another type; a null context skips the update.
            var vm = (OrderPanelVM)BindingContext;
            if (vm != null) {

                // Any side other than Buy gets the sell accent color.
                Resources["DoneOnBtnColor"] = vm.SideOptSub.Value.Value == BaseDef.Side.Buy ?
                    AppCommon.UIUtil.ToColor("OrdBuyAccentColor") : AppCommon.UIUtil.ToColor("OrdSellAccentColor");
            }
        }
    }
}
