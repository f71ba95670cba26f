using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking501View : RankingViewBase
    {
    }
}
