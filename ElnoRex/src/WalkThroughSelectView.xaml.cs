/*
 * Page code-behind whose constructor loads its compiled XAML layout on top of WalkThroughViewBase.
 */
using AppCommon;
using AppCommon.Views;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkThroughSelectView : WalkThroughViewBase
    {
        public WalkThroughSelectView() { InitializeComponent(); }
    }
}
