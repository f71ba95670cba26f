using ElnoRex.FS.OrderCore;
using ElnoRex.FS.Session;
using _TACUI.Primitive;
using AppCommon;
using AppCommon.Background;
using AppCommon.Parts;
using AppCommon.UX;
using AppCommon.Views;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Common.Chart.Line;
using MELSALIN.Common.Timing;
using MELSALIN.Common;
using PL_Merlyn.UI.Primitive;
using PL_ChartWrap.Primitive;
using Model.BarPlay;
using PL_ChartWrap.Chart.Dependents;
using PL_ChartWrap;
using FFImageLoading;
using AppCommon.Parts.OperationParts;
using Operation;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositionListView : PositionListViewBase, IOnClose
    {
    }
}
