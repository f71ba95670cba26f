using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReplacePanelPageView : AppCommon.Views.OrderPanels.ReplacePanelPageViewBase {
    }
}
