/*
 * Content view that only builds its compiled XAML layout and holds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TestNeedLoginView : ContentView
	{
		public TestNeedLoginView()
		{
			InitializeComponent();
		}
	}
}
