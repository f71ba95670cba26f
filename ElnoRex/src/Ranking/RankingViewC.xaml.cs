/*
 * Code-behind that loads this page's XAML and passes list item selection on to the base handler.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
	public partial class RankingViewC : AppCommon.Views.Ranking.RankingViewCBase
	{
		public RankingViewC ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Being `new`, this hides rather than overrides the base method, so calls through a
		/// base-typed reference skip it.
		/// </summary>
		protected new void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			base.ItemSelected (sender, e);
		}
	}
}
