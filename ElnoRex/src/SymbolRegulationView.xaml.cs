/*
 * Code-behind view whose constructor builds its layout from the linked XAML file.
 */
using AppCommon.Views;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlFilePath("Views/SymbolRegulationView.xaml")]
	public partial class SymbolRegulationView : SymbolRegulationViewBase
	{
		public SymbolRegulationView()
		{
			// Loads the XAML markup; named elements are unset until this runs.
			InitializeComponent ();
		}
	}
}
