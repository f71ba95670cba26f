using System.Runtime.CompilerServices;
using global::System.Runtime.CompilerServices;
using AppCommon;
using AppCommon.Views;
using MisaNo.UI.Primitive;
using Trading.Chart;
using MELSALIN.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElnoRex.Views
{
    public partial class SymbolSearchView : PageViewBase
    {
    }
}
