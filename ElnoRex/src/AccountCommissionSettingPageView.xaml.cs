/*
 * Code-behind for a compiled XAML page that sets a fixed Japanese title text whenever its binding
 * context changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountCommissionSettingPageView : AppCommon.Views.PageViewBase
    {
        public AccountCommissionSettingPageView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Set after the base call, so it is reapplied on every binding context change.
            _titleSub.Value = "手数料・特典適用状況";
        }
    }
}
