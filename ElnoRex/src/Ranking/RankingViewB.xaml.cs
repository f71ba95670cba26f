/*
 * Code-behind for a ranking page that loads its XAML layout and forwards list item selection to
 * its base class.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Views;
using AppCommon.Views.Ranking;

namespace ElnoRex.Views.Ranking
{
	public partial class RankingViewB : RankingViewBBase
	{
		public RankingViewB ()
		{
			InitializeComponent ();
		}
		protected void ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// The base implementation does all the selection handling.
			base.ItemSelected (sender, e);
		}
	}
}
