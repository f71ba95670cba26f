using System.Reactive;
using System.Runtime.CompilerServices;
using ElnoRex._FS.Subsystems.Views;
using ElnoRex._FS.ViewModels;
using ElnoRex.ViewModels.Ranking;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking802View : RankingViewBase
    {
    }
}
