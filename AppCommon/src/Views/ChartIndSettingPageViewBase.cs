/*
 * Abstract base page for a chart setting screen that reports itself as rotatable and keeps its
 * navigation bar when rotated. When bound to a ChartIndSettingVM, it takes the title from the view
 * model and sets a save button bound to SaveCmd in _navBtnSub and a cancel button bound to
 * CloseCmd in _navLBtnSub.
 */
using Xamarin.Forms;
using MELSALIN.Model;

namespace AppCommon.Views
{
    /// <summary>
    /// チャート分析補助線設定ページ
    /// </summary>
    public abstract class ChartIndSettingPageViewBase : PageViewBase, IRotatable
    {
        public override bool HasOriginalCloseBtn
        {
            get { return true; }
        }

        public bool IsRotatable
        {
            get { return true; }
        }

        public bool ShowNavBarWhenRotate
        {
            get { return true; }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var bindingContext = BindingContext as ChartIndSettingVM;
            // Any other binding context leaves the title and buttons unchanged.
            if (bindingContext != null)
            {
                _titleSub.Value = bindingContext.Title;
                _navBtnSub.Value = new NavigateBarButton[]
                {
                    new NavigateBarButton { Text = "保存", Command = bindingContext.SaveCmd }
                };
                _navLBtnSub.Value = new NavigateBarButton[]
                {
                    new NavigateBarButton { Text = "キャンセル", Command = bindingContext.CloseCmd }
                };
            }
        }
    }
}
