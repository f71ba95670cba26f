using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Application;
using Ord = MELSALIN.Model.Order;
using PosDt = MELSALIN.Model.PosDt;
using ElnoRex.ViewModels.OrdVMs;
using ElnoRex.Utils;
using MELSALIN.Common;
using Merlyn;
using ChartWrap;
using LibT.Model;
using MELSALIN.Model;

namespace ElnoRex.Views.OrderPanels {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosSumView : ContentView {
    }
}
