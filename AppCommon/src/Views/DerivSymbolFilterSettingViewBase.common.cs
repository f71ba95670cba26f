/*
 * Base for a display-settings page view. The constructor sets the title. Whenever the binding
 * context becomes a DerivSymbolFilterSettingVM, the right nav-bar button is bound to its
 * RegistCmd, and the left one, with a back icon, to its CancelCmd.
 */
using Xamarin.Forms;
using System.Reactive;
using System.Reactive.Subjects;

using MELSALIN.Model;
#pragma warning disable 0168, 0219
namespace AppCommon.Views {
    public abstract class DerivSymbolFilterSettingViewBase : PageViewBase {
        public DerivSymbolFilterSettingViewBase() {
            _titleSub.Value = "表示設定";
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            var vm = BindingContext as DerivSymbolFilterSettingVM;
            // Any other binding context leaves the buttons as they were.
            if (vm == null) return;
            _navBtnSub.Value = new NavigateBarButton[] {
                    new NavigateBarButton {
                        Text = "完了",
                        Command = vm.RegistCmd,
                    },
            };
            _navLBtnSub.Value = new NavigateBarButton[] {
                    new NavigateBarButton {
                        Text = "キャンセル",
                        Command = vm.CancelCmd,
                        Icon = new FileImageSource { File = "back.png" },
                    },
            };
        }
        public override bool HasOriginalCloseBtn => true;
    }
}
