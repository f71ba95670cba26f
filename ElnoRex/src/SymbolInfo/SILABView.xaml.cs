/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;

using MELSALIN.Common;

using MisaNo.UI.Primitive;

using ElnoRex;

namespace ElnoRex.Views.SymbolInfo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SILABView : ContentView
	{
		public SILABView()
		{
			// Builds the XAML layout; named child elements are unset until this runs.
			InitializeComponent();
		}
	}
}
