namespace ElnoRex.Views
{
	using AppCommon.Views;

	using AppCommon.Utils;




	using Xamarin.Forms;

	using MELSALIN.Common;

	using RuleModel = MELSALIN.Model.RuleModel;
	using SymbolModel = MELSALIN.Model.SymbolModel;

	using MisaNo.UI.Primitive;

	[Xamarin.Forms.Xaml.XamlCompilation( Xamarin.Forms.Xaml.XamlCompilationOptions.Compile )]
	public partial class SymbolRegulationView : SymbolRegulationViewBase
	{


	}
}
