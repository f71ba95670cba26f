/*
 * Keeps the text color of _zenyobineBtn matching IsZenyobine on the bound OrderFullBoardVM. On
 * each binding context change the MessageEvt handler moves from the previous view model's RowsVM
 * to the new one, and every message recolors the button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Model;
using AppCommon.Controls;
using Microsoft.FSharp.Control;
using AppCommon;

namespace ElnoRex.Views.OrderPanels
{
    public partial class OrderFullBoardPageView : AppCommon.Views.OrderPanels.OrderFullBoardPageViewBase
    {
        OrderFullBoardVM _vm;

        public OrderFullBoardPageView()
        {
            InitializeComponent();
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = (OrderFullBoardVM)BindingContext;

            // Detaching from the old RowsVM first stops messages from a view model that is no
            // longer bound from recoloring this view.
            if (_vm != null)
            {
                _vm.RowsVM.MessageEvt -= RowsVM_MessageEvt;
            }

            if (vm != null)
            {
                vm.RowsVM.MessageEvt += RowsVM_MessageEvt;
            }

            SetColor(vm);
            _vm = vm;
        }

        void RowsVM_MessageEvt(object sender, OrderFullBoardMessage args)
        {
            SetColor(BindingContext as OrderFullBoardVM);
        }

        void SetColor(OrderFullBoardVM vm)
        {
            // A null view model falls back to BtnTxtColor.
            _zenyobineBtn.TextColor = (vm != null && vm.IsZenyobine) ?
                UIUtil.ToColor("AccentColor") : UIUtil.ToColor("BtnTxtColor");
        }
    }
}
