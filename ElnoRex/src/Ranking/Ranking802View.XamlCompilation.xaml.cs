using System.Reactive;
using System.Runtime.CompilerServices;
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
