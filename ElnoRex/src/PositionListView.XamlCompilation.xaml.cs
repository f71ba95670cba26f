using AppCommon;
using AppCommon.Views;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELSALIN.Common;
using MisaNo.UI.Primitive;
using FFImageLoading;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositionListView : PositionListViewBase, IOnClose
    {
    }
}
