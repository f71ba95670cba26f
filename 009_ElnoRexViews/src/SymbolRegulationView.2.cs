namespace ElnoRex.Views
{
	using AppCommon.Views;

	using PLVisualWrapper;
	using AppCommon.Utils;
	using PLControllerWrapper;




	using Xamarin.Forms;

	using PL.Util;
	using PL.Common;
	using PL.Logs;
	using MELSALIN.Controller;
	using MELSALIN.Common;

	using RuleModel = MELSALIN.Model.RuleModel;
	using SymbolModel = MELSALIN.Model.SymbolModel;
	using PL.UI.WIN;
	using AppCommon.Utils.Utils;

	using PL.UI.Primitive;

	[Xamarin.Forms.Xaml.XamlCompilation( Xamarin.Forms.Xaml.XamlCompilationOptions.Compile )]
	public partial class SymbolRegulationView : SymbolRegulationViewBase
	{


	}
}
