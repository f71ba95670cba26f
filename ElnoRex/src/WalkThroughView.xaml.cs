/*
 * Walkthrough page code-behind; its constructor only loads the compiled XAML layout over
 * WalkThroughViewBase.
 */
using AppCommon.Views;
using Xamarin.Forms.Xaml;

namespace ElnoRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkThroughView : WalkThroughViewBase
    {
        public WalkThroughView() { InitializeComponent(); }
    }
}
