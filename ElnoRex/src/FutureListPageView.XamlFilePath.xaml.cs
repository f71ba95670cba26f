namespace ElnoRex.Views
{
    using AppCommon.Controls;
    using AppCommon.Views;
    using MisaNo.UI.Primitive;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Views/FutureListPageView.xaml")]
    public partial class FutureListPageView : FutureListPageViewBase
    {
    }
}
