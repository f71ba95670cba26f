using Xamarin.Forms.Xaml;

namespace ElnoRex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : AppCommon.AppBase
	{
	}
}
