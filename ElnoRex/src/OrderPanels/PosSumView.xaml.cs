using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Common;
using MELSALIN.Model;

namespace ElnoRex.Views.OrderPanels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosSumView : ContentView {
    }
}
