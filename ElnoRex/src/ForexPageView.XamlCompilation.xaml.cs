namespace ElnoRex.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using MELSALIN.Common;
    using AppCommon.Views;

    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ForexPageView : ForexPageViewBase
    {
    }
}
