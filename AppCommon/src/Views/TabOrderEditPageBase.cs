/*
 * Gives a tab-order editing page its title and a pair of navigation-bar buttons, which are bound
 * to the OK and Cancel commands of its view model whenever the binding context changes.
 */
namespace AppCommon.Views
{
    public abstract class TabOrderEditPageBase : PageViewBase
    {
        public override bool HasOriginalCloseBtn => true;
        public TabOrderEditPageBase()
        {
            _titleSub.Value = "メニュー配置変更";
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A direct cast, so a non-null BindingContext of any other type throws, while null
            // skips the button setup.
            var vm = (TabOrderEditVM)BindingContext;
            if( vm != null)
            {
                _navBtnSub.Value = new[] { new NavigateBarButton { Text = "完了", Command = vm.OkCommand} };
                _navLBtnSub.Value = new[] { new NavigateBarButton { Text = "キャンセル", Command = vm.CancelCommand} };
            }

        }
    }
}
