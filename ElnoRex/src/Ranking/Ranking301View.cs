using Microsoft.FSharp.Core;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
	public partial class Ranking301View : RankingViewBase
	{
	}
}
