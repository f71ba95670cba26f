using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MELSALIN.Common;
using TACC = MELSALIN.Common;

using MCNV = ElnoRex.Converters;
using AppCommon;
using AppCommon.Views;

namespace ElnoRex.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CirclePositionListView : PageViewBase {
	}
}
