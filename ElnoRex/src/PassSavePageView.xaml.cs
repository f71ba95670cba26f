/*
 * Code-behind for a page that, once its binding context is a PassSaveVM, fills the base page's
 * title and navigation-bar button values from that view model's text and commands.
 */
using MELSALIN.Common;
using MELSALIN.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PassSavePageView : AppCommon.Views.PassSavePageViewBase
    {
        public PassSavePageView ()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            // Any other binding context, including null, leaves the previously set title and
            // buttons unchanged.
            if (this.BindingContext is PassSaveVM pvm) {
                this._titleSub.Value = $"{pvm.ExecPassStr}保存";
                this._navBtnSub.Value = new[] { new AppCommon.Views.NavigateBarButton { Text = "完了", Command = pvm.ComplCmd } };
                this._navLBtnSub.Value = new[] { new AppCommon.Views.NavigateBarButton { Text = "キャンセル", Command = pvm.CloseCmd } };
            }
        }
    }
}
