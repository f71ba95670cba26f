/*
 * Code-behind for a XAML view, deriving from a generic base typed on itself, that loads its markup
 * when constructed.
 */
using AppCommon.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml.Internals;

namespace ElnoRex.Views
{
	public partial class NewsCategoryCellView : AppCommon.Views.NewsCategoryCellViewBase<NewsCategoryCellView>
	{
		public NewsCategoryCellView ()
		{
			// Builds the controls declared in the paired XAML; without this call the view has no
			// content.
			InitializeComponent ();
		}
	}
}
