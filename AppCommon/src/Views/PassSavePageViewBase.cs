/*
 * Base page for the save settings of a pass. Once bound to a PassSaveVM, it sets the title from
 * ExecPassStr and adds a done button bound to ComplCmd and a cancel button bound to CloseCmd.
 */
using Xamarin.Forms;
using MELSALIN.Common;
using MELSALIN.Model;

namespace AppCommon.Views
{
    public abstract class PassSavePageViewBase : PageViewBase
    {
        public override bool HasOriginalCloseBtn { get { return true; } }

        public PassSavePageViewBase() : base() { }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var vm = BindingContext as PassSaveVM;
            // A binding context of any other type leaves the title and buttons as they were.
            if (vm != null)
            {
                this._titleSub.Value = $"{vm.ExecPassStr}の保存設定";

                this._navBtnSub.Value = new[] {
                    new NavigateBarButton() { Text="完了", Command = vm.ComplCmd }
                };

                this._navLBtnSub.Value = new[] {
                    new NavigateBarButton() { Text="キャンセル", Command = vm.CloseCmd }
                };
            }
        }
    }
}
