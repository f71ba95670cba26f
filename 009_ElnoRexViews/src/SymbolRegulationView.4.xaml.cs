namespace ElnoRex.Views
{
    using AppCommon.Effects;
    using AppCommon.Utils;
    using AppCommon.ViewModel;
    using AppCommon.Views;
    using ElnoRex.Common.Utils;
    using ElnoRex.ViewModels;
    using Microsoft.FSharp.Core;
    using PL_ChartWrap;
    using PL_Merlyn.UI.Primitive;
    using PL_Merlyn.UI.Primitive.DropDown;
    using MELSALIN_AppCommon.UI_Scaler;
    using MELSALIN_AppCommon.Utils;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using static PL_Merlyn.UI.Primitive.DropDown.FaceCardSelection;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolRegulationView : SymbolRegulationViewBase
    {
    }
}
