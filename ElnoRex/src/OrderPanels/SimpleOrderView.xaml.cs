using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.OrderPanels {
    /// <summary>
    /// The simple-mode order popup (App.SetVMToView: FS.SimpleOrderVM); everything comes from the
    /// binding context.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleOrderView : ContentView {
        public SimpleOrderView() {
            InitializeComponent();
        }
    }
}
