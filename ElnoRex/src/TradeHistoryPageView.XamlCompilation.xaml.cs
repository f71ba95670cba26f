using Xamarin.Forms;

#if __ANDROID__
#endif
using Xamarin.Forms.Xaml;
using AppCommon.Views;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeHistoryPageView : TradeHistoryPageViewBase
    {
    }
}
