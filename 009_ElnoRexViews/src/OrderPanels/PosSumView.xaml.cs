using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ord = MELSALIN.Model.Order;
using MELSALIN.Common;
using MELSALIN.Model;

namespace ElnoRex.Views.OrderPanels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosSumView : ContentView {
    }
}
