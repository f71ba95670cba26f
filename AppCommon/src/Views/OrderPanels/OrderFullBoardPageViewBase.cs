using AppCommon.Controls;
using Xamarin.Forms;
using Model = MELSALIN.Model;

namespace AppCommon.Views.OrderPanels
{
    /// <summary>
    /// The full-board order page, the way OrderPanelPageViewBase is the order panel: it binds an
    /// OrderFullBoardVM, takes the page title from it and gives the bar its setting and refresh
    /// buttons. The subclass builds the page and sets the symbol info view, the overwrap view and
    /// the all-prices button, which OnClose releases. ElnoRex's OrderFullBoardPageView derives from
    /// it.
    /// </summary>
    public abstract class OrderFullBoardPageViewBase : PageViewBase, IOnClose
    {
        protected SymbolInfoViewBase sInfoView;
        protected OverwrapView oWrapV;
        protected Button _zenyobineBtn;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vmo = this.BindingContext as Model.OrderFullBoardVM;
            if (vmo != null)
            {
                _titleSub.Value = vmo.Title;
                _navBtnSub.Value = new[] {
                    new NavigateBarButton { Text = "設定", Command = vmo.SettingCmd, Icon = new FileImageSource { File = "setting.png" } },
                    new NavigateBarButton { Command = vmo.RefreshCmd, Icon = new FileImageSource { File = "refresh.png" } },
                };
            }
        }

        public void OnClose()
        {
            sInfoView?.Perge();
            if (sInfoView != null) sInfoView.BindingContext = null;
            oWrapV?.Perge();
            if (oWrapV != null) oWrapV.BindingContext = null;
            _navBtnSub.Value = new NavigateBarButton[0];
        }
    }

    /// <summary>
    /// The full board's row of order controls: the subclass gives the margin (信用) set and the
    /// derivatives (派生) set, both hidden, and the one the bound OrderFullBoardVM's SubCtrlLayout
    /// names is shown; spot (現物) shows neither.
    /// </summary>
    public abstract class OrderFullBoardSubCtrlViewBase : ContentView
    {
        protected abstract View SinyouCtrls { get; }
        protected abstract View HaseiCtrls { get; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var vm = this.BindingContext as Model.OrderFullBoardVM;
            if (vm != null)
            {
                var layout = vm.SubCtrlLayout;
                SinyouCtrls.IsVisible = layout.IsFBSCSinyou;
                HaseiCtrls.IsVisible = layout.IsFBSCHasei;
            }
        }
    }
}
