using System.Reactive;

using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    public partial class Ranking201View : RankingViewBase
    {
    }
}
