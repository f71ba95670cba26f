using System.Reactive.Disposables;

using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using StyleKey = AppCommon.Styles.StyleResourceKeys.Base;

using AppCommon;
using AppCommon.Converters;
using static ElnoRex.Ranking.Ranking301SummaryLinesConverter;
using static ElnoRex.Ranking.FGenTradeViewHelper;
using static Merlyn.Views.ViewHelper;

namespace ElnoRex.Views.Ranking
{
  public partial class Ranking301View : RankingViewBase
  {
  }
}
