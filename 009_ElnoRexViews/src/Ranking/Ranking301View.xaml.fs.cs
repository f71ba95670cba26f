using Microsoft.FSharp.Core;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking301View : RankingViewBase
	{
		/// <summary>
		/// Base constructor runs first, so shared ranking setup precedes compiled layout loading.
		/// </summary>
		public Ranking301View():base()
		{
			InitializeComponent ();
		}
	}
}
