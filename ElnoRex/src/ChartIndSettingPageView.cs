/*
 * Xamarin.Forms view whose constructor does nothing beyond calling InitializeComponent to build
 * its layout.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ElnoRex.Views
{
	public partial class ChartIndSettingPageView : global::AppCommon.Views.ChartIndSettingPageViewBase
	{
		public ChartIndSettingPageView ()
		{
			InitializeComponent ();
		}
	}
}
