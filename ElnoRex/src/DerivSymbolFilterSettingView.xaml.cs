/*
 * Xamarin.Forms view whose layout is compiled from XAML at build time; its behavior comes from its
 * base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DerivSymbolFilterSettingView : AppCommon.Views.DerivSymbolFilterSettingViewBase {

        public DerivSymbolFilterSettingView() {
            // Builds the XAML-declared controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
