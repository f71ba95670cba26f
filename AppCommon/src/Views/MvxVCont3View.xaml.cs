/*
 * Content view that only loads its XAML-defined layout when constructed.
 */
using Xamarin.Forms;

namespace AppCommon.Views
{
	public partial class MvxVCont3View : ContentView
	{
		public MvxVCont3View()
		{
			InitializeComponent();
		}
	}
}
