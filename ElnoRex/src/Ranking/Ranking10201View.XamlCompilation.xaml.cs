using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking10201View : RankingViewBase
    {
    }
}
