using Xamarin.Forms;

#if __ANDROID__
using ElnoRex._Android.Controls;
#endif
using ElnoRex.Abstractions;
using ElnoRex.Common;
using Xamarin.Forms.Xaml;
using ElnoRex.Model;
using AppCommon.Views;
using MELSALIN.DF.Model.Interfaces;
using MELSALIN.DF.Common.Models;
using ElnoRex.Controls.Tables;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeHistoryPageView : TradeHistoryPageViewBase
    {
    }
}
