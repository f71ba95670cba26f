/*
 * Colours a cell's value label by trade side: when the binding context becomes a CRSide, buys take
 * the "UpColor" colour and every other side takes "DownColor".
 */
using AppCommon;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CRSide = MELSALIN.Model.OrderUtil.ConfirmRowVM.CRSide;

namespace ElnoRex.Views.OrderPanels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CRSideCell : ViewCell
    {
        public CRSideCell()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other context, including null, leaves the colour as last set.
            if (BindingContext is CRSide c)
            {
                _value.TextColor = c.isBuy ? UIUtil.ToColor("UpColor") : UIUtil.ToColor("DownColor");
            }
        }
    }
}
