/*
 * Code-behind for a compiled XAML view; construction only builds the element tree defined in
 * markup.
 */
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppCommon.Controls;
using AppCommon.Views;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FutureListDetailView : FutureListDetailViewBase
	{
		public FutureListDetailView () {
			// Named XAML elements stay null until this call builds them.
			InitializeComponent ();
		}
	}
}
