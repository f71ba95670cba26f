namespace ElnoRex.Views
{
    using AppCommon.Effects;
    using AppCommon.Utils;
    using AppCommon.Views;
    using Microsoft.FSharp.Core;
    using MisaNo.UI.Primitive;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using static PL_Merlyn.UI.Primitive.DropDown.FaceCardSelection;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SymbolRegulationView : SymbolRegulationViewBase
    {
    }
}
