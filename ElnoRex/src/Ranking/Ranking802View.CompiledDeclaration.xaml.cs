using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Rx = System.Reactive.Linq.Observable;

namespace ElnoRex.Views.Ranking {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking802View : RankingViewBase {
	}
}
