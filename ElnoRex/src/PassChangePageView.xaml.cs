/*
 * Code-behind for a compiled XAML page that loads its layout, then sets a fixed subtitle each time
 * its binding context changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PassChangePageView : AppCommon.Views.PageViewBase {
        public PassChangePageView() {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            // The base handler runs before the subtitle is assigned.
            base.OnBindingContextChanged();
            _titleSub.Value = "取引暗証番号再設定";
        }
    }
}
