using MELSALIN.Model;
using MELSALIN.Common;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    public partial class SymbolRegulationView : SymbolRegulationViewBase
    {

    }
}
