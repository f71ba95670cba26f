using AppCommon.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class AccountAssetSummaryPageView : PageViewBase
    {
    }
}
