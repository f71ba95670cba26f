/*
 * Page base that copies a bound settings-selection view model's title into the inherited subtitle
 * value.
 */
using Xamarin.Forms;

using static AppCommon.Util.FSharpUtil;
using MELSALIN.Model;
namespace AppCommon.Views.Setting
{
    public class SettengSelectPageViewBase : PageViewBase
    {
        public SettengSelectPageViewBase()
        {
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any other binding context type gives null here, so the subtitle keeps its previous
            // value.
            var vm = this.BindingContext as MELSALIN.Model.SettingUtil.SettingSelectVM;
            if (vm != null)
                _titleSub.Value = vm.Title;
        }
    }
}
