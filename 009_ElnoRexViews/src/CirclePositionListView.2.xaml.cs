using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Common;
using DM = MELSALIN.Model.DataModel.Model;
using PL = PL_Trading.Data.DataDefine;
using TACC = MELSALIN.Common;

using MCNV = ElnoRex.Converters;
using AppCommon;
using AppCommon.Views;

namespace ElnoRex.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CirclePositionListView : PageViewBase {
	}
}
