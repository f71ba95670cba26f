using ElnoRex.LogicFX;
using ElnoRex.ModelFX.RankingInfo;
using System.Reactive.Linq;
using MELSALIN.Common.Service.Ranking;
using MELSALIN.Common.Service.Ranking.Query;
using MELSALIN.Common.Service.Ranking.Source;
using MELSALIN.Model.BuySell;
using MELSALIN.Model.Cols;
using MELSALIN.Model.Common;
using MELSALIN.Model.RankingInfo;
using MELSALIN.Model.RankingInfo.Validation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ranking601View : RankingViewBase
    {
    }
}
