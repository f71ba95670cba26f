/*
 * Code-behind for a ranking page declared in XAML, adding nothing to RankingViewBase except
 * loading its compiled markup.
 */
using System.Net.Mime;
using System.Reactive.Linq;
using System.Reflection.Emit;
using AppCommon;
using static AppCommon.Constants;
using MELSALIN.Common;
using AppCommon.Controls;
using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views.Ranking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Ranking10101View : RankingViewBase
	{
		public Ranking10101View ()
		{
			// Builds the controls declared in the paired XAML.
			InitializeComponent ();
		}
	}
}
