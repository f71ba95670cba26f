/*
 * A ranking page whose layout is defined in its paired XAML markup.
 */
namespace ElnoRex.Views.Ranking
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking10301View : RankingViewBase
	{
		public Ranking10301View()
		{
			// Loads the XAML-declared controls; named elements stay null until this runs.
			this.InitializeComponent();
		}
	}
}
