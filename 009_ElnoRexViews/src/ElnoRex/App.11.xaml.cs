using Xamarin.Forms.Xaml;

namespace ElnoRex
{
	public partial class App : AppCommon.AppBase
	{
	}
}
