namespace ElnoRex.Views
{
	using AppCommon.Views;

	using AppCommon.Utils;




	using Xamarin.Forms;

	using MELSALIN.Common;


	using MisaNo.UI.Primitive;

	[Xamarin.Forms.Xaml.XamlCompilation( Xamarin.Forms.Xaml.XamlCompilationOptions.Compile )]
	public partial class SymbolRegulationView : SymbolRegulationViewBase
	{


	}
}
